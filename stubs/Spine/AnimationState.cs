// Stand-in for the Spine runtime (spine-csharp 3.6: Spine.AnimationState, TrackEntry, Animation, Skeleton,
// SkeletonData, Skin, ExposedList): not Esoteric Software's code, a stand-in written from the game's calls.
// Nothing is posed or drawn. A placeholder skeleton has no real data: its animations exist for any name asked
// (or only those the host lists in StandIn.HostSpine.Animations) and last StandIn.HostSpine's duration for
// their name. Track entries run on the owner's frame time: Start fires when an entry becomes current, Complete
// at the end of its animation (at the end of each loop for a looping one), End when it is replaced or cleared.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = Array.Empty<T>();
        public int Count;

        // Sized to its content, as loaded skeleton data is (trimmed after loading).
        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Count + 1);
            Items[Count++] = item;
        }
        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Animation
    {
        readonly string name;
        internal Animation(string name) { this.name = name ?? throw new ArgumentNullException(nameof(name), "name cannot be null."); }
        public string Name => name;
        // No timelines to measure: the host's duration for this name (StandIn.HostSpine).
        public float Duration => HostSpine.DurationOf(name);
        public override string ToString() => name;
    }

    public class Skin
    {
        readonly string name;
        internal Skin(string name) { this.name = name; }
        public string Name => name;
        public override string ToString() => name;
    }

    public class SkeletonData
    {
        readonly ExposedList<Animation> animations = new ExposedList<Animation>();
        readonly ExposedList<Skin> skins = new ExposedList<Skin>();

        internal SkeletonData(string name) { Name = name; }
        public string Name { get; }
        public ExposedList<Animation> Animations { get { AddHostAnimations(); return animations; } }

        // Any name asked is an animation of the placeholder data, unless the host lists this data's animations.
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName), "animationName cannot be null.");
            AddHostAnimations();
            foreach (var a in animations) if (a.Name == animationName) return a;
            if (Name != null && HostSpine.Animations.ContainsKey(Name)) return null;
            var made = new Animation(animationName);
            animations.Add(made);
            return made;
        }

        internal Skin FindSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException(nameof(skinName), "skinName cannot be null.");
            foreach (var s in skins) if (s.Name == skinName) return s;
            var made = new Skin(skinName);
            skins.Add(made);
            return made;
        }

        void AddHostAnimations()
        {
            if (Name == null || !HostSpine.Animations.TryGetValue(Name, out var names) || names == null) return;
            foreach (var n in names)
            {
                bool has = false;
                foreach (var a in animations) if (a.Name == n) { has = true; break; }
                if (!has) animations.Add(new Animation(n));
            }
        }
    }

    public class Skeleton
    {
        internal Skeleton(SkeletonData data) { Data = data ?? throw new ArgumentNullException(nameof(data), "data cannot be null."); }
        public SkeletonData Data { get; }
        /// <summary>Null for the default skin.</summary>
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }

        public void SetSkin(string skinName)
        {
            var skin = Data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            Skin = skin;
        }
    }

    public class TrackEntry
    {
        internal float trackTime, trackLast = -1f, nextTrackLast = -1f, trackEnd = float.MaxValue;
        internal float animationEnd, animationLast = -1f, nextAnimationLast = -1f;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
            animationEnd = animation.Duration;
        }

        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;

        // The animation's own time: wrapped for a looping entry, held at the end for a finished one.
        internal float AnimationTime
        {
            get
            {
                if (Loop) return animationEnd == 0f ? 0f : trackTime % animationEnd;
                return Math.Min(trackTime, animationEnd);
            }
        }

        internal void Fire(AnimationState.EventType type)
        {
            switch (type)
            {
                case AnimationState.EventType.Start: Start?.Invoke(this); break;
                case AnimationState.EventType.End: End?.Invoke(this); break;
                case AnimationState.EventType.Complete: Complete?.Invoke(this); break;
            }
        }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Start, End, Complete;

        internal enum EventType { Start, End, Complete }

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<(EventType type, TrackEntry entry)> queue = new List<(EventType, TrackEntry)>();
        bool drainDisabled;

        internal AnimationState(SkeletonData data) { this.data = data ?? throw new ArgumentNullException(nameof(data), "data cannot be null."); }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);

        internal TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var entry = new TrackEntry(animation, loop);
            SetCurrent(trackIndex, entry);
            Drain();
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count) return;
            var current = tracks[trackIndex];
            if (current == null) return;
            tracks[trackIndex] = null;
            Queue(EventType.End, current);
            Drain();
        }

        Animation Find(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName), "animationName cannot be null.");
            return data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
        }

        TrackEntry ExpandToIndex(int index)
        {
            while (tracks.Count <= index) tracks.Add(null);
            return tracks[index];
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            var from = ExpandToIndex(index);
            tracks[index] = entry;
            if (from != null) Queue(EventType.End, from);
            Queue(EventType.Start, entry);
        }

        // One frame of the owning component: advance the tracks, then raise what happened.
        internal void Step(float delta)
        {
            Update(delta);
            Apply();
        }

        void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var current = tracks[i];
                if (current == null) continue;
                current.animationLast = current.nextAnimationLast;
                current.trackLast = current.nextTrackLast;
                float currentDelta = delta * current.TimeScale;
                if (current.trackLast >= current.trackEnd)
                {
                    tracks[i] = null;
                    Queue(EventType.End, current);
                    continue;
                }
                current.trackTime += currentDelta;
            }
            Drain();
        }

        void Apply()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var current = tracks[i];
                if (current == null) continue;
                float animationTime = current.AnimationTime;
                float duration = current.animationEnd;
                bool complete = current.Loop
                    ? duration == 0f || current.trackLast % duration > current.trackTime % duration
                    : animationTime >= duration && current.animationLast < duration;
                if (complete) Queue(EventType.Complete, current);
                current.nextAnimationLast = animationTime;
                current.nextTrackLast = current.trackTime;
            }
            Drain();
        }

        void Queue(EventType type, TrackEntry entry) => queue.Add((type, entry));

        // Raises the queued events in order: the entry's listeners, then the state's. Events queued by a
        // listener (a SetAnimation in a Complete handler) are raised in the same pass.
        void Drain()
        {
            if (drainDisabled) return;
            drainDisabled = true;
            try
            {
                while (queue.Count > 0)
                {
                    var (type, entry) = queue[0];
                    queue.RemoveAt(0);
                    entry.Fire(type);
                    switch (type)
                    {
                        case EventType.Start: Start?.Invoke(entry); break;
                        case EventType.End: End?.Invoke(entry); break;
                        case EventType.Complete: Complete?.Invoke(entry); break;
                    }
                }
            }
            finally { drainDisabled = false; }
        }
    }
}
