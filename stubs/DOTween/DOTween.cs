// Stand-in for DOTween (Demigiant): the static DOTween and DOVirtual entry points.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Kills the tweens of this target (completing them first when asked; infinite loops cannot complete).
        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = TweenManager.WithTarget(targetOrId);
            foreach (Tween t in list)
            {
                if (complete && t.loops >= 0 && !t.completed) t.Goto(t.Span, true);
                TweenManager.Kill(t);
            }
            return list.Count;
        }

        // No caller gives tweens an id, so an id string matches nothing here.
        public static int Pause(object targetOrId)
        {
            var list = TweenManager.WithTarget(targetOrId);
            foreach (Tween t in list) t.isPlaying = false;
            return list.Count;
        }

        public static int Play(object targetOrId)
        {
            var list = TweenManager.WithTarget(targetOrId);
            foreach (Tween t in list) t.isPlaying = true;
            return list.Count;
        }

        public static bool IsTweening(object targetOrId) => TweenManager.WithTarget(targetOrId).Count > 0;

        public static Sequence Sequence() => TweenManager.Add(new Sequence());
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Tweener(null, delay, null, null) { ease = Ease.Linear, onComplete = callback, ignoreTimeScale = ignoreTimeScale };
            return TweenManager.Add(t);
        }
    }
}
