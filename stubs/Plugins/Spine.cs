// Stands in for the skeletal-animation runtime whose namespace the project renamed to
// LordeLix.QuaroTra.Spine (src/QuaroTra/Spine holds the few runtime files that came with the game).
// Only AnimationState plays: one entry per track, queued entries begin when the current one has
// run its duration (1 s for every animation) plus its delay, scaled by TimeScale. The other
// types are named by the kept interfaces and are never used.
using System.Collections.Generic;

namespace LordeLix.QuaroTra.Spine
{
    public class Skeleton { }
    public class Skin { }
    public class Slot { }
    public class Event { }
    public class AtlasPage { }
    public class RegionAttachment { }
    public class MeshAttachment { }
    public class WeightedMeshAttachment { }
    public class BoundingBoxAttachment { }
    public class ExposedList<T> : List<T> { }

    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay;

        public Animation Animation { get; internal set; }
        /// <summary>
        /// Seconds this entry has played, already scaled by TimeScale.
        /// </summary>
        public float Time { get; internal set; }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        /// <summary>
        /// Raised when an entry becomes a track's current one.
        /// </summary>
        public event StartEndDelegate Start;

        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();
        private float _lastTime = UnityEngine.Time.time;

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Advance();
            TrackEntry entry = NewEntry(animationName, 0f);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues after the last entry of the track; on an empty track the entry begins at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Advance();
            TrackEntry entry = NewEntry(animationName, delay);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            Advance();
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        /// <summary>
        /// Moves every track on by the time passed since the last call; the runtime's component
        /// calls it each frame.
        /// </summary>
        public void Update()
        {
            Advance();
        }

        private TrackEntry NewEntry(string animationName, float delay)
        {
            return new TrackEntry { Animation = new Animation(animationName, 1f), delay = delay };
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            _tracks[trackIndex] = entry;
            if (Start != null)
            {
                Start(this, trackIndex);
            }
        }

        private void Advance()
        {
            float delta = (UnityEngine.Time.time - _lastTime) * TimeScale;
            _lastTime = UnityEngine.Time.time;
            for (int i = 0; i < _tracks.Count; i++)
            {
                float remaining = delta;
                TrackEntry current = _tracks[i];
                while (current != null)
                {
                    current.Time += remaining;
                    TrackEntry next = current.next;
                    float end = current.Animation.Duration + (next != null ? next.delay : 0f);
                    if (next == null || current.Time < end)
                    {
                        break;
                    }
                    remaining = current.Time - end;
                    SetCurrent(i, next);
                    if (_tracks[i] != next)
                    {
                        break;
                    }
                    current = next;
                }
            }
        }
    }
}

namespace LordeLix.QuaroTra.Spine.Unity
{
    /// <summary>
    /// The runtime's animated-skeleton component; here it only owns and advances its state.
    /// </summary>
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public LordeLix.QuaroTra.Spine.AnimationState state = new LordeLix.QuaroTra.Spine.AnimationState();

        protected void Update()
        {
            state.Update();
        }
    }
}

namespace LordeLix.QuaroTra.Spine.Unity.MeshGeneration
{
    public struct SubmeshInstruction { }
    public class SubmeshedMeshInstruction { }
    public struct MeshAndMaterials { }
}
