// Replacement for DOTween's shortcut extensions (Demigiant; ShortcutExtensions and the UI/Sprite modules): not its
// code, written from the game's calls. Each shortcut tweens one property of its target (the target of the tween)
// from the value it has when the tween starts; an X/Y/Z shortcut moves that axis only and leaves the others free.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.position, v => target.position = v, 0, endValue, duration, snapping);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Move(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition, v => target.localPosition = v, 2, endValue, duration, snapping);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Move(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration, false);
        /// <summary>
        /// mode is ignored in this stub, unlike DOTween, which uses RotateMode (FastBeyond360, for
        /// one, turns more than 360 degrees); DOLocalRotate below ignores it too.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(target, duration, () => DOTween.Rotation(() => target.rotation, q => target.rotation = q, endValue));
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(target, duration, () => DOTween.Rotation(() => target.localRotation, q => target.localRotation = q, endValue));

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            new Tweener(target, duration, () => { var s = target.color; return e => target.color = Color.LerpUnclamped(s, endValue, e); });
        public static Tweener DOColor(this Image target, Color endValue, float duration) =>
            new Tweener(target, duration, () => { var s = target.color; return e => target.color = Color.LerpUnclamped(s, endValue, e); });

        // Types endValue over the text there was: the first characters of endValue, then what is left of the old
        // text (shortened in proportion when it was longer), as DOTween's string tween does (no rich text tags).
        public static Tweener DOText(this Text target, string endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                string s = target.text ?? "", end = endValue ?? "";
                return e =>
                {
                    int len = Math.Max(0, Math.Min(end.Length, (int)Math.Round(end.Length * e)));
                    int rest = s.Length - (s.Length > end.Length ? (int)(s.Length * (end.Length == 0 ? e : (float)len / end.Length)) : len);
                    string text = end.Substring(0, len);
                    if (len < end.Length && len < s.Length) text += s.Substring(len, Math.Max(0, Math.Min(rest, s.Length - len)));
                    target.text = text;
                };
            });

        /// <summary>Completes the tweens whose target is this component (their OnComplete fires); gives how many.</summary>
        public static int DOComplete(this Component target) => TweenManager.Complete(target);

        static Tweener Move(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping) =>
            new Tweener(target, duration, () => { var s = get(); return e => set(Snap(Vector3.LerpUnclamped(s, end, e), snapping)); });
        static Tweener Axis(Transform target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snapping) =>
            new Tweener(target, duration, () =>
            {
                float s = Get(get(), axis);
                return e =>
                {
                    var v = get();
                    float x = s + (end - s) * e;
                    set(With(v, axis, snapping ? (float)Math.Round(x) : x));
                };
            });
        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        static Vector3 With(Vector3 v, int axis, float x) { if (axis == 0) v.x = x; else if (axis == 1) v.y = x; else v.z = x; return v; }
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
    }
}
