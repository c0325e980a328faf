// The scene builder: what each unwritten Unity scene holds. Each scene is a
// method marked [Scene("name")] in a file of its own; Build finds it by name.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Marks a static method of Scenes as the builder of the named scene.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
sealed class SceneAttribute : Attribute
{
    public readonly string Name;
    public SceneAttribute(string name) { Name = name; }
}

static partial class Scenes
{
    /// <summary>The screen's centre: where a canvas sits (screen = world).</summary>
    public static readonly Vector3 Center = new Vector3(540, 960, 0);

    public static void Build(string name)
    {
        // Both public and private methods are searched. If two carry the same name, which one is
        // found is not defined, because reflection order is not guaranteed.
        var scene = typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .FirstOrDefault(m => m.GetCustomAttribute<SceneAttribute>()?.Name == name);
        // An unknown name throws before anything is created.
        if (scene == null) throw new ArgumentException("no scene " + name);
        // Common runs first, so the scene method and the game code it starts find the EventSystem
        // and AudioAi already there.
        Common();
        scene.Invoke(null, null);
    }

    /// <summary>What every scene has in Unity: an EventSystem and AudioAi's object.</summary>
    static void Common()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("AudioAi").AddComponent<AudioAi>().error_AudioClip = Resources.Load<AudioClip>("Mp3/Effect/error");
    }

    /// <summary>A screen-sized Canvas with Canvas, GraphicRaycaster and CanvasScaler.</summary>
    public static GameObject Canvas()
    {
        var canvas = new GameObject("Canvas");
        // At Center the canvas covers the screen exactly, so screen points equal world points.
        canvas.transform.localPosition = Center;
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        canvas.AddComponent<CanvasScaler>();
        return canvas;
    }

    /// <summary>The child at that path, placed (local position) and sized.</summary>
    public static Transform At(Transform parent, string path, float x, float y, float w = 100, float h = 100)
    {
        // The child must exist under parent. Position and size are set on the RectTransform.
        var t = parent.Find(path);
        t.localPosition = new Vector3(x, y, 0);
        ((RectTransform)t).sizeDelta = new Vector2(w, h);
        return t;
    }

    /// <summary>A MyButton wired as the inspector would.</summary>
    public static MyButton Button(Transform t, UnityAction onClick = null)
    {
        // Each call adds another MyButton, so calling this twice on the same object gives it two.
        var b = t.gameObject.AddComponent<MyButton>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }
}
