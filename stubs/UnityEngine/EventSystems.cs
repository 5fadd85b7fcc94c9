// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, PointerEventData, RaycastResult,
// BaseRaycaster): not Unity's code, written from the game's calls. The screen is taken as one screen-space
// overlay canvas: a UI object's world x/y are screen pixels. Raycasts find the active raycast-target
// Graphics whose RectTransform contains the point, topmost (drawn last) first. StandIn.HostInput.Click
// is the host's click, sent as Unity's input module sends pointer down/up/click.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        // UI components require a RectTransform: Unity replaces a plain Transform when one is added.
        internal virtual bool NeedsRect => false;
        internal override void OnHierarchyActivated()
        {
            if (NeedsRect) gameObject.EnsureRectTransform();
            base.OnHierarchyActivated();
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        // As in Unity: the first enabled EventSystem still enabled, null when there is none.
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() => systems.Remove(this);
        internal static void Reset() => systems.Clear();

        // -1 (and -2, -3) are the mouse buttons: Input.mousePosition; others are touch finger ids.
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 p;
            if (pointerId < 0) p = Input.mousePosition;
            else
            {
                var touches = Input.touches.Where(t => t.fingerId == pointerId).ToArray();
                if (touches.Length == 0) return false;
                p = touches[0].position;
            }
            return UIHits.Under(p, null).Count > 0;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            UIHits.Append(eventData.position, null, raycastResults);
        }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public float index;
        public int depth;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    static class UIHits
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += EventSystem.Reset;

        // Every active raycast-target Graphic containing the screen point, topmost first, with its draw depth.
        // Drawn later is on top: a child over its parent, a later sibling (and its children) over an earlier one.
        // owner: only the graphics of that raycaster's object (nearest Canvas/GraphicRaycaster holder above them).
        internal static List<(Graphic g, int depth)> Under(Vector2 p, GameObject owner)
        {
            var drawn = new List<Graphic>();
            foreach (var root in Engine.Roots()) Collect(root, drawn);
            var hits = new List<(Graphic, int)>();
            for (int i = drawn.Count - 1; i >= 0; i--)
                if ((owner == null || Owner(drawn[i].gameObject) == owner) && Contains(drawn[i], p)) hits.Add((drawn[i], i));
            return hits;
        }

        internal static void Append(Vector2 p, GameObject owner, List<RaycastResult> results)
        {
            foreach (var (g, depth) in Under(p, owner))
            {
                var holder = Owner(g.gameObject);
                results.Add(new RaycastResult
                {
                    gameObject = g.gameObject, depth = depth, index = results.Count,
                    module = holder == null ? null : holder.GetComponents<GraphicRaycaster>().FirstOrDefault(),
                });
            }
        }

        static void Collect(GameObject go, List<Graphic> list)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf) return;
            foreach (var c in go.m_Components) if (c is Graphic g && !g.m_Destroyed) list.Add(g);
            foreach (var t in go.transform.m_Children.ToArray()) Collect(t.gameObject, list);
        }

        static GameObject Owner(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.m_Components.Any(c => !c.m_Destroyed && (c is Canvas || c is GraphicRaycaster))) return t.gameObject;
            return null;
        }

        static bool Contains(Graphic g, Vector2 p)
        {
            if (!g.enabled || !g.raycastTarget) return false;
            g.gameObject.EnsureRectTransform();
            var rt = (RectTransform)g.transform;
            var s = rt.lossyScale;
            if (s.x == 0 || s.y == 0) return false;
            var local = rt.InverseTransformPoint(new Vector3(p.x, p.y, rt.position.z));
            var r = rt.rect;
            if (local.x < r.xMin || local.x > r.xMax || local.y < r.yMin || local.y > r.yMax) return false;
            // a CanvasGroup with blocksRaycasts off (enabled, on the object or above) lets the pointer through
            for (var t = g.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.m_Components)
                    if (c is CanvasGroup cg && !cg.m_Destroyed && cg.enabled && !cg.blocksRaycasts) return false;
            return true;
        }

        // The host's click as Unity's input module makes it: pointer down goes to the first object (from the
        // target up its parents) with an enabled Selectable; the click is sent when that same object is the
        // first one with a click handler (Button, Toggle, InputField).
        internal static void Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return;
            GameObject press = Find(target, s => true), handler = Find(target, s => s.HandlesClick);
            if (handler == null || press != handler) return;
            foreach (var s in handler.GetComponents<Selectable>())
                if (s.isActiveAndEnabled && s.HandlesClick) s.OnPointerClick();
        }
        static GameObject Find(GameObject from, System.Func<Selectable, bool> which)
        {
            for (var t = from.transform; t != null; t = t.parent)
                if (t.gameObject.m_Components.Any(c => c is Selectable s && !s.m_Destroyed && s.isActiveAndEnabled && which(s))) return t.gameObject;
            return null;
        }
    }
}

namespace StandIn
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public static partial class HostInput
    {
        /// <summary>Clicks a UI object: pointer down, up and click sent from it up its parents as Unity does
        /// (a Button's onClick if it is active and interactable, a Toggle flips isOn).</summary>
        public static void Click(GameObject target) => UIHits.Click(target);
    }
}
