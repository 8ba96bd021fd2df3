// Stand-in for the Spine runtime's AnimationState (Spine): numbered tracks each playing one animation by name on the
// time it is given; Complete is raised when an animation that does not loop reaches its duration, and at the end of
// each loop of one that does. No bones move.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(string animationName, bool loop, float duration)
        {
            AnimationName = animationName;
            Loop = loop;
            Duration = duration;
        }

        public string AnimationName { get; private set; }

        public bool Loop { get; private set; }

        // seconds, from the skeleton data
        public float Duration { get; private set; }

        // seconds played
        public float Time { get; internal set; }

        internal int CompletedCount;
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        /// <summary>
        /// Spine also has Start, End and Event events; only Complete exists here.
        /// </summary>
        public event CompleteDelegate Complete;

        private readonly Func<string, float> _durationOf;
        private readonly SortedDictionary<int, TrackEntry> _tracks = new SortedDictionary<int, TrackEntry>();

        // durationOf gives an animation's length in seconds by its name
        internal AnimationState(Func<string, float> durationOf)
        {
            _durationOf = durationOf;
        }

        // starts the animation on the track from its beginning, replacing what the track played
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(animationName, loop, _durationOf(animationName));
            _tracks[trackIndex] = entry;
            return entry;
        }

        // what the track plays, or null
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return _tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }

        // advances every track; a Complete handler may set or clear tracks, which ends the old entry's turn
        public void Update(float delta)
        {
            foreach (var trackIndex in new List<int>(_tracks.Keys))
            {
                var entry = GetCurrent(trackIndex);
                if (entry == null)
                {
                    continue;
                }
                entry.Time += delta;
                var target = CompletionsBy(entry);
                while (entry.CompletedCount < target && GetCurrent(trackIndex) == entry)
                {
                    entry.CompletedCount++;
                    var handler = Complete;
                    if (handler != null)
                    {
                        handler(this, trackIndex, entry.CompletedCount);
                    }
                }
            }
        }

        // how many times the entry has completed by its time: once for one that does not loop, once a loop for one
        // that does (an empty looping animation completes once an update)
        private static int CompletionsBy(TrackEntry entry)
        {
            if (!entry.Loop)
            {
                return entry.Time >= entry.Duration ? 1 : 0;
            }
            if (entry.Duration <= 0f)
            {
                return entry.CompletedCount + 1;
            }
            return (int) (entry.Time / entry.Duration);
        }
    }
}
