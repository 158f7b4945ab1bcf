// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, local and world position, rotation
// and scale. A RectTransform's anchoredPosition is its local x and y.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;

        internal void CopyFrom(Transform old)
        {
            localPositionField = old.localPositionField;
            localRotationField = old.localRotationField;
            localScaleField = old.localScaleField;
            parentField = old.parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var child in children) child.parentField = this;
        }

        internal virtual void CopyLocal(Transform from)
        {
            localPositionField = from.localPositionField;
            localRotationField = from.localRotationField;
            localScaleField = from.localScaleField;
        }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }
        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }

        public Vector3 localEulerAngles { get { return localRotationField.eulerAngles; } set { localRotationField = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentField) return;
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (parentField != null) parentField.children.Remove(this); else Engine.RemoveRoot(go);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this); else Engine.AddRoot(go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (wasActive != go.activeInHierarchy) Engine.HierarchyActiveChanged(go, !wasActive);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var child in current.children) if (child.name == part && !child.destroyed) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        /// <summary>
        /// A root object always reports 0 here, and SetSiblingIndex leaves it in place. In Unity,
        /// root objects keep an order among the scene's roots, and these calls read and change that
        /// order.
        /// </summary>
        public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            var list = parentField.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            var delta = new Vector3(x, y, z);
            position += relativeTo == Space.Self ? rotation * delta : delta;
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 sizeDeltaField;
        /// <summary>
        /// These are plain fields that move and resize nothing, and the anchors default to (0, 0).
        /// In Unity a new RectTransform has both anchors at (0.5, 0.5), and offsetMin and offsetMax
        /// are derived from anchoredPosition and sizeDelta, so setting them changes the rect.
        /// </summary>
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f), offsetMin, offsetMax;

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (!(from is RectTransform r)) return;
            sizeDeltaField = r.sizeDeltaField; anchorMin = r.anchorMin; anchorMax = r.anchorMax;
            pivot = r.pivot; offsetMin = r.offsetMin; offsetMax = r.offsetMax;
        }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaField; }
            set
            {
                if (sizeDeltaField == value) return;
                sizeDeltaField = value;
                foreach (var c in gameObject.components)
                    if (c is EventSystems.UIBehaviour ui && ui.isActiveAndEnabled) ui.DimensionsChanged();
            }
        }

        /// <summary>
        /// The size is sizeDelta alone, and the anchors are ignored. In Unity the rect's size is
        /// sizeDelta plus the anchor spread times the parent's size, so the two agree only when
        /// anchorMin equals anchorMax.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDeltaField.x, -pivot.y * sizeDeltaField.y, sizeDeltaField.x, sizeDeltaField.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDeltaField.y) : new Vector2(sizeDeltaField.x, size);
        }
    }
}
