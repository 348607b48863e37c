// Stand-in for the Spine runtime (Spine, Spine.Unity): the animation player takes the calls and
// plays nothing.
using System;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
        }

        public void ClearTrack(int trackIndex)
        {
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
