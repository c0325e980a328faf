// Stand-in for the Unity engine: time, input, screen, application, log, coroutines' yield types,
// scene loading, and the plain components.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance()
        {
            // Unlike Unity, where deltaTime is the measured length of the last frame, this stub
            // always steps a fixed 1/30 of a second times timeScale, so with timeScale 0.5 each
            // frame adds about 0.0167 to time.
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { deltaTime = 0; time = 0; timeScale = 1; }
    }

    /// <summary>The pointer, as the host sets it: down and up last one frame.</summary>
    public static class Input
    {
        static bool down, up;
        public static Vector3 mousePosition { get; set; }

        public static void Press(bool isDown) { if (isDown) down = true; else up = true; }

        /// <summary>
        /// Only button 0 is ever reported in this stub, while Unity also answers for buttons 1 and
        /// 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Clear() { down = false; up = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, unlike Unity, which gives the real
        /// screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>The folder GAME_DATA_DIR names, else PlayerData under the working folder.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d != "" ? d : Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
        /// <summary>
        /// This stub gives the same folder as persistentDataPath, while in Unity the streaming
        /// assets folder is a separate, read-only place.
        /// </summary>
        public static string streamingAssetsPath => persistentDataPath;
        /// <summary>Reachable unless a test says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = 30;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); Console.Out.Flush(); }
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int lastFrame;
        internal Func<bool> wait;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool loaded;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// This stub gives the first Camera it finds, while Unity gives the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>Screen = world here.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public sealed class Collider2D : Behaviour
    {
        internal Rect WorldRect => ((RectTransform)transform).WorldRect;
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Nothing is played in this stub, while Unity's Animator switches to the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>What it was last told to play (Play or PlayOneShot).</summary>
        public AudioClip lastPlayed;

        public void Play() => lastPlayed = clip;
        public void Stop() { }
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's roots are destroyed and scene <paramref name="sceneName"/> is built.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestSceneAsync(sceneName);
    }
}

namespace UnityEngine.Video
{
    /// <summary>Named by a using directive of the game; nothing of it is called.</summary>
    public sealed class VideoPlayer : Behaviour { }
}
