// Stand-in for the Unity engine: Transform and RectTransform. 2-D: rotation about z only.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTrf;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => new Vector3(0, 0, localRotation.angle);
            set => localRotation = Quaternion.Euler(value);
        }

        public Transform parent { get => parentTrf; set => SetParent(value, true); }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        internal float worldAngle => (parentTrf == null ? 0 : parentTrf.worldAngle) + localRotation.angle;

        internal Vector3 lossyScale
        {
            get
            {
                if (parentTrf == null) return localScale;
                var p = parentTrf.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentTrf == null) return localPosition;
                var s = parentTrf.lossyScale;
                var v = Rotate(new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z), parentTrf.worldAngle);
                return parentTrf.position + v;
            }
            set
            {
                if (parentTrf == null) { localPosition = value; return; }
                var v = Rotate(value - parentTrf.position, -parentTrf.worldAngle);
                var s = parentTrf.lossyScale;
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            if (degrees == 0) return v;
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTrf) return;
            var world = position;
            bool wasLive = go.Live;
            if (parentTrf != null) parentTrf.children.Remove(this);
            else Engine.RemoveRoot(go);
            parentTrf = p;
            if (p != null) p.children.Add(this);
            else if (!go.isAsset) Engine.AddRoot(go);
            if (worldPositionStays) position = world;
            bool live = go.Live;
            if (!wasLive && live) Engine.Enable(go);
            else if (wasLive && !live) Engine.Disable(go);
        }

        /// <summary>
        /// A root always gives 0 in this stub, and setting a root's sibling index does nothing,
        /// while Unity orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parentTrf == null ? 0 : parentTrf.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTrf == null) return;
            parentTrf.children.Remove(this);
            parentTrf.children.Insert(Mathf.Clamp(index, 0, parentTrf.children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        /// <summary>Scenes and prefabs are not written: a child the code names and that is missing is made here (active, with a RectTransform).</summary>
        public Transform Find(string n)
        {
            // Unity's Find returns null for a missing path, so code that checks for null never
            // sees that case in this stub.
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var next = t.children.Find(c => c.go.name == part && !c.destroyed);
                if (next == null)
                {
                    var child = new GameObject(part, true) { isAsset = go.isAsset };
                    child.transform.SetParent(t, false);
                    next = child.transform;
                }
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta / 2;
            set
            {
                var min = anchoredPosition - sizeDelta / 2;
                sizeDelta = value - min;
                anchoredPosition = min + sizeDelta / 2;
            }
        }

        /// <summary>The rect on the screen: world position ± sizeDelta/2 × scale.</summary>
        internal Rect WorldRect
        {
            get
            {
                var s = lossyScale;
                float w = Mathf.Abs(sizeDelta.x * s.x), h = Mathf.Abs(sizeDelta.y * s.y);
                var p = position;
                return new Rect(p.x - w / 2, p.y - h / 2, w, h);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.WorldRect.Contains(screenPoint);

        /// <summary>
        /// The camera argument is ignored in this stub, while Unity uses it to map the screen point
        /// into the rect's space.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) => rect.WorldRect.Contains(screenPoint);
    }
}
