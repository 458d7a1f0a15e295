// Stands in for the Spine 3.x runtime classes (spine-csharp, spine-unity) that src/Spine, GachaView and SpineAnimator name. Nothing is drawn,
// but AnimationState plays its tracks on the frame time: Start when an entry starts, Complete at the end of each pass, End when
// the entry is replaced or reaches its TrackEnd (a non-looping entry's TrackEnd defaults to its duration, 1 s for every animation).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class AtlasPage { }
    public class Skin { }
    public class RegionAttachment { }
    public class MeshAttachment { }
    public class BoundingBoxAttachment { }
    public class PathAttachment { }
    public class Skeleton { }
    public class Event { }
    public class ExposedList<T> { }

    public class Animation
    {
        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; }
    }

    public class AnimationStateData
    {
        /// <summary>
        /// This stub stores the value but never reads it, so animations never crossfade, whereas
        /// Spine mixes between animations over this time.
        /// </summary>
        public float DefaultMix { get; set; }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop, completed;
        internal float delay, trackTime;
        internal TrackEntry next;

        public Animation Animation => animation;
        public float TrackEnd { get; set; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class AnimationState
    {
        internal const float DefaultDuration = 1f;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) => Data = data;

        public AnimationStateData Data { get; }
        public event TrackEntryDelegate Start, End, Complete;

        /// <summary>
        /// This stub accepts any name and gives it a 1 s duration, whereas Spine looks the name up
        /// in the skeleton data and throws for an unknown one.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => SetCurrent(trackIndex, NewEntry(new Animation(animationName, DefaultDuration), loop));

        /// <summary>
        /// The mix duration is ignored here, so the empty entry replaces the current one at once,
        /// whereas Spine fades the previous animation out over that time.
        /// </summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
            => SetCurrent(trackIndex, NewEntry(new Animation("<empty>", 0), false));

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = NewEntry(new Animation(animationName, DefaultDuration), loop);
            var last = trackIndex < tracks.Count ? tracks[trackIndex] : null;
            if (last == null) return SetCurrent(trackIndex, entry);
            while (last.next != null) last = last.next;
            float d = last.animation.Duration;
            // Like Spine, a delay of 0 or less counts from the end of the previous entry's current pass.
            if (delay <= 0) delay += d <= 0 ? last.trackTime : last.loop ? d * (1 + (int)(last.trackTime / d)) : System.Math.Max(d, last.trackTime);
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                tracks[i] = null;
                if (entry != null) End?.Invoke(entry);
            }
        }

        static TrackEntry NewEntry(Animation animation, bool loop)
            => new TrackEntry { animation = animation, loop = loop, TrackEnd = loop ? float.MaxValue : animation.Duration };

        TrackEntry SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var previous = tracks[trackIndex];
            tracks[trackIndex] = entry;
            Start?.Invoke(entry);
            if (previous != null) End?.Invoke(previous);
            return entry;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null) continue;
                float last = entry.trackTime, d = entry.animation.Duration;
                entry.trackTime += delta;
                int passes = entry.loop ? (d > 0 ? (int)(entry.trackTime / d) - (int)(last / d) : 0)
                    : !entry.completed && entry.trackTime >= d ? 1 : 0;
                entry.completed |= passes > 0;
                for (int p = 0; p < passes && tracks[i] == entry; p++) Complete?.Invoke(entry);
                if (tracks[i] != entry) continue;
                if (entry.next != null)
                {
                    if (entry.trackTime >= entry.next.delay) SetCurrent(i, entry.next);
                }
                else if (entry.trackTime >= entry.TrackEnd)
                {
                    tracks[i] = null;
                    End?.Invoke(entry);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset { }

    public class SkeletonGraphic : MaskableGraphic
    {
        AnimationState state;

        public AnimationState AnimationState => state ?? (state = new AnimationState(new AnimationStateData()));

        // spine-unity advances the state in Update, so it runs while the graphic is active.
        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
