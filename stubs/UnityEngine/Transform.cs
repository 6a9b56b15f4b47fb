// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, positions (world = parent world + local), rect layout.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;
        protected Vector3 local;
        private Vector3 localEuler;
        private Vector3 scale = Vector3.one;

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public virtual Vector3 localPosition { get => local; set => local = value; }
        public Vector3 position
        {
            // World position is only the parent's world position plus the local position, ignoring
            // parent rotation and scale, unlike Unity, which applies both.
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 lossyScale => parentValue == null ? scale : Vector3.Scale(parentValue.lossyScale, scale);
        public Vector3 localEulerAngles { get => localEuler; set => localEuler = Quaternion.Norm(value); }
        public Quaternion localRotation { get => Quaternion.Euler(localEuler); set => localEuler = value.eulerAngles; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Quaternion rotation
        {
            // World rotation adds parent and local Euler angles component by component, unlike
            // Unity, which multiplies the quaternions, so the two agree only for rotation about
            // one axis.
            get => parentValue == null ? localRotation : Quaternion.Euler(parentValue.eulerAngles + localEuler);
            set => localEuler = Quaternion.Norm(parentValue == null ? value.eulerAngles : value.eulerAngles - parentValue.eulerAngles);
        }
        public void Rotate(Vector3 euler) => localEulerAngles = localEuler + euler;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        /// <summary>
        /// Only the world position is subtracted here; Unity also undoes rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;

        internal virtual void CopyFrom(Transform t)
        {
            local = t.local;
            localEuler = t.localEuler;
            scale = t.scale;
        }
    }

    public sealed class RectTransform : Transform
    {
        // Anchored position is kept; local position follows from the anchors and the parent's rect.
        private Vector2 anchored;
        private Vector2 size = new Vector2(100, 100);
        private Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), pivotValue = new Vector2(0.5f, 0.5f);

        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            Vector2 a = min + Vector2.Scale(max - min, pivotValue);
            return r.min + Vector2.Scale(r.size, a);
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference() + anchored; return new Vector3(p.x, p.y, local.z); }
            set { anchored = (Vector2)value - AnchorReference(); local.z = value.z; }
        }
        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 anchorMin { get => min; set => min = value; }
        public Vector2 anchorMax { get => max; set => max = value; }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }
        public Rect rect
        {
            get
            {
                Vector2 s = size;
                if (parent is RectTransform p) s += Vector2.Scale(p.rect.size, max - min);
                return new Rect(-pivotValue.x * s.x, -pivotValue.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchored - Vector2.Scale(size, pivotValue);
            set
            {
                Vector2 offset = value - offsetMin;
                size -= offset;
                anchored += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }
        public Vector2 offsetMax
        {
            get => anchored + Vector2.Scale(size, Vector2.one - pivotValue);
            set
            {
                Vector2 offset = value - offsetMax;
                size += offset;
                anchored += Vector2.Scale(offset, pivotValue);
            }
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            Vector3 p = position;
            // Corners are the rect offset from the world position, without the rotation and scale
            // Unity applies.
            corners[0] = p + new Vector3(r.xMin, r.yMin);
            corners[1] = p + new Vector3(r.xMin, r.yMax);
            corners[2] = p + new Vector3(r.xMax, r.yMax);
            corners[3] = p + new Vector3(r.xMax, r.yMin);
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            var r = (RectTransform)t;
            anchored = r.anchored;
            size = r.size;
            min = r.min;
            max = r.max;
            pivotValue = r.pivotValue;
        }
    }
}
