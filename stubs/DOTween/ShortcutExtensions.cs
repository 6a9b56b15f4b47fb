// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions) that the game calls on transforms.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here; DOTween rounds to whole numbers when it is set.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = new Tweener(target, duration, () => target.position, v => target.position = v, s => endValue - s);
            DOTween.Add(t);
            return t;
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var t = new Tweener(target, duration, () => target.localPosition,
                v => { Vector3 p = target.localPosition; p.y = v.y; target.localPosition = p; },
                s => new Vector3(0f, endValue - s.y, 0f));
            DOTween.Add(t);
            return t;
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = new Tweener(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, s =>
            {
                // WorldAxisAdd adds to the local Euler angles here, like LocalAxisAdd, whereas
                // DOTween rotates around world axes.
                if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd) return endValue;
                if (mode == RotateMode.FastBeyond360) return endValue - s;
                return new Vector3(Mathf.DeltaAngle(s.x, endValue.x), Mathf.DeltaAngle(s.y, endValue.y), Mathf.DeltaAngle(s.z, endValue.z));
            });
            DOTween.Add(t);
            return t;
        }

        // Plays the paused tweens of this target; returns how many were started.
        public static int DOPlay(this Component target)
        {
            int n = 0;
            foreach (Tween t in DOTween.All)
                if (t.active && !t.playing && ReferenceEquals(t.target, target)) { t.playing = true; n++; }
            return n;
        }
    }
}
