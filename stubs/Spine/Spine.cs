// Stand-in for the Spine runtime (Esoteric Software), spine-csharp and spine-unity: a SkeletonGraphic whose
// AnimationState records the animation set on each track and whose Skeleton keeps its skin and the attachment set on
// each slot. Nothing is drawn or animated.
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

    public class Skeleton
    {
        readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
        public string Skin { get; private set; }

        public void SetSkin(string skinName) => Skin = skinName;
        public void SetAttachment(string slotName, string attachmentName) => attachments[slotName] = attachmentName;
        public string GetAttachment(string slotName) => attachments.TryGetValue(slotName, out var a) ? a : null;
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
        readonly Spine.Skeleton skeleton = new Spine.Skeleton();

        public Spine.AnimationState AnimationState => state;
        public Spine.Skeleton Skeleton => skeleton;
        public Color color = Color.white;
    }
}
