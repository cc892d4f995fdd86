// Stand-in for Spine's UI skeleton (Spine.Unity.SkeletonGraphic) and its AnimationState (plain: records the
// animation set on each track and the ones queued after it; nothing plays and no Spine event fires).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        private readonly Dictionary<int, List<string>> tracks = new Dictionary<int, List<string>>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = new List<string> { animationName };
        }

        public void AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            List<string> queue;
            if (!tracks.TryGetValue(trackIndex, out queue))
            {
                queue = new List<string>();
                tracks[trackIndex] = queue;
            }
            queue.Add(animationName);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        private AnimationState animationState;

        public AnimationState AnimationState
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new AnimationState();
                }
                return animationState;
            }
        }
    }
}
