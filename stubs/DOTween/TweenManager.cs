// Stand-in for DOTween (Demigiant): the list of playing tweens and the hidden "[DOTween]" object whose Update moves them.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => TweenManager.Update();
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                // A runner that was there and is now destroyed went with its player loop (PlayerLoop.Reset): so do its tweens.
                if (runner is not null) tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        // A tween whose target object was destroyed (Unity null) is killed without a word.
        internal static bool TargetGone(object target) => target is Object o && o == null;

        internal static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (TargetGone(t.target)) { Kill(t); continue; }
                if (!t.isPlaying) continue;
                float dt = t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                try { t.Goto(t.position + dt); }
                catch (Exception e) { Debug.LogException(e); t.completed = true; }
                if (t.completed) Kill(t);
            }
        }

        internal static void Kill(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        // The playing root tweens whose target is the given object.
        internal static List<Tween> WithTarget(object target) => tweens.FindAll(t => t.active && t.target != null && ReferenceEquals(t.target, target));
    }
}
