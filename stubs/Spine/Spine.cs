// Stands in for the Spine runtime (spine-csharp and spine-unity): a skeleton's animations and skin
// kept as state (names and track times); there is no skeleton data and nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        class Entry
        {
            public string name;
            public float delay;
        }

        class Track
        {
            public Entry current;
            public float time;
            public readonly Queue<Entry> queue = new Queue<Entry>();
        }

        internal readonly Unity.SkeletonAnimation owner;
        readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();

        internal AnimationState(Unity.SkeletonAnimation owner)
        {
            this.owner = owner;
        }

        // Replaces the track's animation at once and drops what was queued on it.
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track track = GetTrack(trackIndex);
            track.queue.Clear();
            track.current = new Entry { name = animationName };
            track.time = 0f;
        }

        // Queues an animation to start when the one before it has played delay seconds. Without
        // skeleton data there are no durations, so a delay of 0 or less starts it at the next update.
        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            GetTrack(trackIndex).queue.Enqueue(new Entry { name = animationName, delay = delay });
        }

        internal string CurrentName(int trackIndex)
        {
            Track track;
            return tracks.TryGetValue(trackIndex, out track) && track.current != null ? track.current.name : null;
        }

        internal void Update(float deltaTime)
        {
            foreach (Track track in tracks.Values)
            {
                track.time += deltaTime;
                while (track.queue.Count > 0 && track.time >= track.queue.Peek().delay)
                {
                    Entry next = track.queue.Dequeue();
                    track.time -= System.Math.Max(next.delay, 0f);
                    track.current = next;
                }
            }
        }

        Track GetTrack(int trackIndex)
        {
            Track track;
            if (!tracks.TryGetValue(trackIndex, out track))
            {
                track = new Track();
                tracks.Add(trackIndex, track);
            }
            return track;
        }
    }

    public class Skeleton
    {
        internal readonly Unity.SkeletonAnimation owner;

        internal Skeleton(Unity.SkeletonAnimation owner)
        {
            this.owner = owner;
        }

        // Without skeleton data there is no skin to change, and nothing draws one.
        public void SetSkin(string skinName)
        {
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // The skin the skeleton is built with; a built skeleton changes skin only through Skeleton.SetSkin.
        public string initialSkinName = "default";

        Spine.AnimationState state;
        Skeleton skeleton;

        // The state and the skeleton belong to this component: a copy made by Instantiate builds its own.
        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null || !ReferenceEquals(state.owner, this))
                {
                    state = new Spine.AnimationState(this);
                }
                return state;
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                if (skeleton == null || !ReferenceEquals(skeleton.owner, this))
                {
                    skeleton = new Skeleton(this);
                }
                return skeleton;
            }
        }

        // The animation playing on track 0 (null when none was set), for the start's show.
        public string AnimationName
        {
            get { return AnimationState.CurrentName(0); }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
