// Stand-in for Unity's Transform and RectTransform: not Unity's code, written from the game's calls.
// The hierarchy (parent, children, sibling order, Find by path) and position/rotation/scale composed
// through the parents. RectTransform keeps anchoredPosition, sizeDelta, pivot and anchors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;


        // ---- hierarchy ----------------------------------------------------------------------
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => GetChildren().Count;
        public Transform GetChild(int index)
        {
            var children = GetChildren();
            // On a host placeholder, a missing index is filled with new placeholder children named
            // "Child" plus their index, so the call returns one where Unity would throw; a
            // negative index still throws.
            if (index >= children.Count && gameObject.isPlaceholder && index >= 0)
                for (int i = children.Count; i <= index; i++) Engine.AddPlaceholderChild(this, "Child" + i);
            children = GetChildren();
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        List<Transform> GetChildren() { m_Children.RemoveAll(c => c.m_Destroyed); return m_Children; }
        public IEnumerator GetEnumerator() => GetChildren().ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            DetachFromParent();
            AttachTo(p);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) gameObject.Activate();
            else if (wasActive && !nowActive) gameObject.Deactivate();
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        internal void AttachTo(Transform p)
        {
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            Engine.RootChanged(gameObject, p == null);
        }
        internal void DetachFromParent()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = null;
            Engine.RootChanged(gameObject, true);
        }

        public int GetSiblingIndex() => m_Parent == null ? Engine.Roots().ToList().IndexOf(gameObject) : m_Parent.GetChildren().IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike Unity, which reorders the scene's root
            // objects.
            if (m_Parent == null) return;
            var list = m_Parent.GetChildren();
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                var next = part == ".." ? t.m_Parent : t.GetChildren().FirstOrDefault(c => c.name == part);
                // On a host placeholder, a missing name is created as a placeholder child and the
                // walk goes on; Unity returns null when a name is not found.
                if (next == null && t.gameObject.isPlaceholder && part != "..") next = Engine.AddPlaceholderChild(t, part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // ---- space --------------------------------------------------------------------------
        public Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value; } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            var s = (Transform)src;
            m_LocalPosition = s.m_LocalPosition; m_LocalRotation = s.m_LocalRotation; m_LocalScale = s.m_LocalScale;
            CopyExtra(s);
        }
        internal virtual void CopyExtra(Transform src) { }
    }

    public partial class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // Anchors are taken as one point at the parent's centre: anchoredPosition is the local x/y.
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public void SetSizeWithCurrentAnchors(Axis axis, float size) => sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        internal override void CopyExtra(Transform src)
        {
            var s = (RectTransform)src;
            anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot; sizeDelta = s.sizeDelta;
        }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}
