// Stand-in for the Unity engine's Motion and AnimationClip: a clip is only a named asset with a
// length in seconds, which the host sets when it makes the clip in code. It holds no curves, no
// animation events and no wrap mode; nothing is ever sampled from it.
namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        public AnimationClip() { }

        /// <summary>Length in seconds (set by whoever makes the clip).</summary>
        public float length { get; set; }
    }
}
