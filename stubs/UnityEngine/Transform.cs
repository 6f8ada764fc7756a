// Stand-in for Unity's UnityEngine.Transform and RectTransform (the engine is not on this machine): hierarchy and plain stored placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Placement is kept plain: world position = parent's world position + localPosition (rotation and scale do not compose).
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.position + localPos; }
            set { localPos = parentTr == null ? value : value - parentTr.position; }
        }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTr)) return;
            for (var t = p; t != null; t = t.parentTr)
                if (t == this) { Debug.LogError("Cannot make a transform its own ancestor: " + name); return; }
            Vector3 world = position;
            Detach();
            parentTr = p;
            if (p == null) { if (!go.isAsset) Engine.roots.Add(go); }
            else p.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.Refresh(go);
        }

        internal void Detach()
        {
            if (parentTr != null) parentTr.children.Remove(this);
            else Engine.roots.Remove(go);
            parentTr = null;
        }

        // Unity: searches direct children (inactive too); a '/' separated path walks down.
        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentTr) if (t == p) return true;
            return false;
        }

        List<Transform> Siblings { get { return parentTr != null ? parentTr.children : Engine.RootTransforms(go); } }
        public int GetSiblingIndex() { return Siblings.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A root object is left where it is here, while Unity also reorders root objects
            // within their scene.
            if (parentTr == null) return;
            var s = parentTr.children;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }

        /// <summary>
        /// Adds straight to localPosition, while Unity's Translate by default moves along the
        /// transform's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) { localPos += translation; }

        // AddComponent<RectTransform>() on a plain Transform swaps it in place, as Unity does.
        internal void ReplaceWith(Transform n)
        {
            n.localPos = localPos; n.localRot = localRot; n.localScl = localScl;
            n.parentTr = parentTr;
            n.children = children;
            foreach (var c in children) c.parentTr = n;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = n;
            n.go = go;
            go.components[go.components.IndexOf(this)] = n;
            go.tr = n;
            destroyed = true;
        }
    }

    // Anchors and pivot are taken as centred: anchoredPosition is localPosition's x and y.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Rect rect { get { var s = sizeDelta; return new Rect(-s.x * pivot.x, -s.y * pivot.y, s.x, s.y); } }
        /// <summary>
        /// Plain stored values here that move and size nothing, while Unity derives them from
        /// anchors, position and sizeDelta and changes those when they are set.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
