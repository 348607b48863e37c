// Stand-in for the Spine runtime (Spine, Spine.Unity): the animation player only records the
// animation set on each track.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public Dictionary<int, string> tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
        }

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : Behaviour
    {
        [NonSerialized]
        private AnimationState state;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState()); }
        }
    }
}
