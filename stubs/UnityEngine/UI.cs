// Stand-in for Unity's UnityEngine.UI (Graphic, Image, RawImage, Text, Selectable, Button, Toggle, ToggleGroup,
// Slider, Scrollbar, InputField, ScrollRect, GraphicRaycaster, layout groups) and Canvas/CanvasGroup: not Unity's
// code, written from the game's calls. Nothing is drawn and no layout is computed: graphics hold their state;
// buttons, toggles and sliders keep their values and fire their events as Unity's do.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        internal override void OnHierarchyActivated() { gameObject.EnsureRectTransform(); base.OnHierarchyActivated(); }
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        // read by Selectable (interactable) and the raycasts (blocksRaycasts) for every object below
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // The point where the ray through the screen point (from cam, or straight into the screen without one)
        // meets the rectangle's plane; false when the ray runs parallel to it or points away.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            var normal = (rect.rotation * Vector3.back).normalized;
            float dot = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(dot, 0f)) return false;
            float dist = Vector3.Dot(rect.position - ray.origin, normal) / dot;
            if (dist <= 0f) return false;
            worldPoint = ray.GetPoint(dist);
            return true;
        }
    }

    public sealed partial class GameObject
    {
        // Unity replaces a plain Transform by a RectTransform when a UI component is added; the old one is gone.
        internal void EnsureRectTransform()
        {
            if (m_Transform is RectTransform || m_Destroyed) return;
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this, m_Awoken = old.m_Awoken };
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.TakePlaceOf(old);
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }
    }

    public partial class Transform
    {
        internal void TakePlaceOf(Transform old)
        {
            m_Parent = old.m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            foreach (var c in old.m_Children) { c.m_Parent = this; m_Children.Add(c); }
            old.m_Children.Clear();
            old.m_Parent = null;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;
        internal override bool NeedsRect => true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        internal override bool NeedsRect => true;

        // false also when an enabled CanvasGroup on this object or above is not interactable
        internal bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_Components)
                    if (c is CanvasGroup g && !g.m_Destroyed && g.enabled && !g.interactable) return false;
            return true;
        }
        // Unity's IPointerClickHandler: the object that takes a click (see StandIn.HostInput.Click)
        internal virtual bool HandlesClick => false;
        internal virtual void OnPointerClick() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        internal override bool HandlesClick => true;
        internal override void OnPointerClick() { if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        ToggleGroup m_Group;
        ToggleEvent m_OnValueChanged = new ToggleEvent();
        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public ToggleGroup group { get => m_Group; set => SetToggleGroup(value, true); }

        internal override bool HandlesClick => true;
        internal override void OnPointerClick() { if (isActiveAndEnabled && IsInteractable()) isOn = !isOn; }

        protected override void OnEnable() => SetToggleGroup(m_Group, false);
        protected override void OnDisable() => SetToggleGroup(null, false);

        void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_Group != null) m_Group.m_Toggles.Remove(this);
            if (setMember) m_Group = newGroup;
            if (newGroup != null && isActiveAndEnabled) newGroup.Register(this);
            if (newGroup != null && m_IsOn && isActiveAndEnabled) newGroup.NotifyToggleOn(this, true);
        }

        // In a group that allows no switch-off the last toggle on stays on (and reports true).
        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled
                && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) m_OnValueChanged.Invoke(m_IsOn);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        protected override void OnEnable() => EnsureValidState();
        void Start() => EnsureValidState();

        internal void Register(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.Set(false, sendCallback);
        }
        void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0], true);
            }
            var on = m_Toggles.Where(t => t.isOn).ToArray();
            for (int i = 1; i < on.Length; i++) on[i].isOn = false;
        }
        // the members register themselves when enabled; a clone starts with none
        internal override void CopyFrom(Component src, Func<object, object> remap) { base.CopyFrom(src, remap); m_Toggles = new List<Toggle>(); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        /// <summary>
        /// No minValue, maxValue or wholeNumbers setters here, so the range stays 0..1 and values
        /// are never rounded; Unity's Slider lets all three be set.
        /// </summary>
        float m_MinValue, m_MaxValue = 1f, m_Value;
        bool m_WholeNumbers;
        SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float value { get => m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; set => Set(value); }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = (float)Math.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        float m_Value, m_Size = 0.2f;
        ScrollEvent m_OnValueChanged = new ScrollEvent();
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        // not clamped, as in Unity (a ScrollRect pulled past its end reports values beyond 0..1)
        public float value { get => m_Value; set { if (m_Value == value) return; m_Value = value; m_OnValueChanged.Invoke(value); } }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        // a click focuses the field (focus is not modelled) and goes no further up, as in Unity
        internal override bool HandlesClick => true;
    }

    public class ScrollRect : UIBehaviour
    {
        Scrollbar m_VerticalScrollbar;
        internal override bool NeedsRect => true;
        // On a host-made placeholder a missing scrollbar is made as a blank placeholder child, as its prefab would hold one.
        public Scrollbar verticalScrollbar
        {
            get
            {
                if (m_VerticalScrollbar == null && gameObject.isPlaceholder)
                    m_VerticalScrollbar = (Scrollbar)Engine.Placeholder(transform, "Scrollbar Vertical", typeof(Scrollbar));
                return m_VerticalScrollbar;
            }
            set => m_VerticalScrollbar = value;
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        internal override bool NeedsRect => true;
        // The graphics of this raycaster's canvas (those whose nearest Canvas/GraphicRaycaster holder is this
        // object) under eventData.position, topmost first, appended to the list.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) =>
            UIHits.Append(eventData.position, gameObject, resultAppendList);
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        internal override bool NeedsRect => true;
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public static class LayoutRebuilder
    {
        // The stand-in computes no layout (children keep the positions they are given): nothing to rebuild.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
