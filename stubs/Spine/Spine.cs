// Stand-in for the Spine runtime (Esoteric Software), spine-csharp and spine-unity: a SkeletonGraphic whose
// AnimationState records the animation set on each track. Nothing is drawn or animated.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        // Public field with the lower-case name the game reads (spine-csharp keeps it internal behind Name).
        public string name;

        public Animation(string name)
        {
            this.name = name;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        // The entry playing on the track, or null when none was set (as in Spine).
        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        // Read-only, so a copy made by Instantiate gets a state of its own.
        readonly Spine.AnimationState state = new Spine.AnimationState();

        public Spine.AnimationState AnimationState => state;
    }
}
