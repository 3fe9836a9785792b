// Stand-in for the Unity engine's AnimationState (legacy animation): the playback state of one
// clip inside an Animation component - enabled, weight, time, speed, layer, blend mode, mixing
// transforms. Its owner (Animation) moves time and weight fades each frame. It does not do:
// sampling poses onto transforms (mixing transforms are only kept), animation events, wrap modes
// other than "once" (the state stops - disabled, rewound, weight 0 - when it runs off either end
// of the clip).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1,
    }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation owner;
        internal bool removed;
        internal readonly List<Transform> mixingTransforms = new List<Transform>();
        internal readonly List<bool> mixingRecursive = new List<bool>();

        float weightValue;
        // A running fade (Blend): weight moves toward fadeTarget at fadeRate per second.
        internal bool fading;
        internal float fadeTarget;
        internal float fadeRate;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
        }

        internal override bool Gone { get { return removed || (!ReferenceEquals(owner, null) && owner.destroyed); } }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; } = AnimationBlendMode.Blend;

        /// <summary>Setting the weight by hand ends any fade in progress.</summary>
        public float weight
        {
            get { return weightValue; }
            set { weightValue = value; fading = false; }
        }

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }

        public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
        public void AddMixingTransform(Transform mix, bool recursive)
        {
            mixingTransforms.Add(mix);
            mixingRecursive.Add(recursive);
        }

        internal void FadeTo(float target, float fadeLength)
        {
            if (fadeLength <= 0f || weightValue == target)
            {
                weightValue = target;
                fading = false;
                return;
            }
            fading = true;
            fadeTarget = target;
            fadeRate = Mathf.Abs(target - weightValue) / fadeLength;
        }

        // Stopped: disabled, rewound, no weight, no fade.
        internal void Stop()
        {
            enabled = false;
            time = 0f;
            weightValue = 0f;
            fading = false;
        }

        // One frame: time first, then the fade, then "once" playback ends at either end of the clip.
        internal void Tick(float dt)
        {
            if (!enabled) return;
            time += dt * speed;
            if (fading)
            {
                weightValue = Mathf.MoveTowards(weightValue, fadeTarget, fadeRate * dt);
                if (weightValue == fadeTarget) fading = false;
            }
            if ((speed > 0f && time >= length) || (speed < 0f && time <= 0f)) Stop();
        }

        // A copy for a cloned Animation; mixing transforms are mapped by the caller.
        internal AnimationState CopyFor(Animation newOwner)
        {
            var s = new AnimationState(newOwner, clip, name)
            {
                enabled = enabled, time = time, speed = speed, layer = layer, blendMode = blendMode,
            };
            s.weightValue = weightValue;
            s.fading = fading; s.fadeTarget = fadeTarget; s.fadeRate = fadeRate;
            return s;
        }
    }
}
