// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons keep their tracks; an animation, blank as all
// art here, lasts a fixed time, then Complete fires and, when it does not loop, End; as in the runtime, an
// entry that is replaced or cleared ends too. The events of a skeleton's animations are its data, given on
// its line of the prefab file as {animation:event@seconds ...}; each fires as the track passes its time.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name;
        /// <summary>
        /// Every animation lasts 1.2 s whatever its name, whereas the runtime reads durations from
        /// skeleton data.
        /// </summary>
        public float duration = Unity.SkeletonAnimation.BlankLength;
        public string Name { get { return name; } }
    }

    public class EventData
    {
        public string name;
        public string Name { get { return name; } }
    }

    public class Event
    {
        public EventData data;
        public EventData Data { get { return data; } }
        internal string animation;
        internal float time;

        // A skeleton's events, "animation:event@seconds" apart by spaces.
        internal static Event[] Parse(string events)
        {
            if (string.IsNullOrEmpty(events)) return System.Array.Empty<Event>();
            return events.Split(' ').Select(ev => ev.Split(':', '@')).Select(p => new Event
            {
                animation = p[0],
                data = new EventData { name = p[1] },
                time = float.Parse(p[2], CultureInfo.InvariantCulture),
            }).ToArray();
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        public float trackTime;
        public Animation Animation { get { return animation; } }
        public bool Loop { get { return loop; } set { loop = value; } }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        internal TrackEntry current;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // trackIndex is ignored and one entry serves all tracks, unlike the runtime, which
            // keeps an entry per track.
            ClearTracks();
            var entry = new TrackEntry { animation = new Animation { name = animationName }, loop = loop };
            current = entry;
            if (Start != null) Start(entry);
            return entry;
        }

        public void ClearTracks()
        {
            TrackEntry old = current;
            current = null;
            if (old != null && End != null) End(old);
        }

        public TrackEntry GetCurrent(int trackIndex) { return current; }

        internal void Update(float dt, Event[] events)
        {
            TrackEntry e = current;
            if (e == null) return;
            float from = e.trackTime;
            e.trackTime += dt;
            foreach (Event ev in events)
            {
                if (ev.animation == e.animation.name && from < ev.time && ev.time <= e.trackTime && Event != null) Event(e, ev);
                if (current != e) return;
            }
            if (e.trackTime < e.animation.duration) return;
            if (e.loop) e.trackTime -= e.animation.duration;
            else current = null;
            if (Complete != null) Complete(e);
            if (!e.loop && End != null) End(e);
        }
    }

    public class Skeleton
    {
        public bool flipX;
        /// <summary>
        /// Both methods do nothing here; the runtime resets the skeleton to its setup pose.
        /// </summary>
        public void SetToSetupPose() { }
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    // The one track that SkeletonAnimation and SkeletonGraphic run, on scaled time.
    internal static class Track
    {
        internal static void Name(Spine.AnimationState state, string value, bool loop)
        {
            if (value == (state.current == null ? null : state.current.animation.name)) return;
            if (string.IsNullOrEmpty(value)) state.ClearTracks();
            else state.SetAnimation(0, value, loop);
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public const float BlankLength = 1.2f;
        public Spine.AnimationState state = new Spine.AnimationState();
        public Skeleton skeleton = new Skeleton();
        public bool loop;
        public float timeScale = 1f;
        public string events;
        Spine.Event[] parsed;

        public Spine.AnimationState AnimationState { get { return state; } }
        public Skeleton Skeleton { get { return skeleton; } }

        public string AnimationName
        {
            get { return state.current == null ? null : state.current.animation.name; }
            set { Track.Name(state, value, loop); }
        }

        void Update()
        {
            if (parsed == null) parsed = Spine.Event.Parse(events);
            state.Update(UnityEngine.Time.deltaTime * timeScale, parsed);
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public Spine.AnimationState state = new Spine.AnimationState();
        public Skeleton skeleton = new Skeleton();
        public bool startingLoop;
        public float timeScale = 1f;

        public Spine.AnimationState AnimationState { get { return state; } }
        public Skeleton Skeleton { get { return skeleton; } }

        /// <summary>
        /// No event data is passed, so SkeletonGraphic never raises Event, unlike the runtime.
        /// </summary>
        void Update() { state.Update(UnityEngine.Time.deltaTime * timeScale, System.Array.Empty<Spine.Event>()); }
    }
}
