// Stand-in for the Unity engine's legacy Animation component: clips held by name, one
// AnimationState each, Play / Blend and the per-frame playback of those states (time advanced by
// speed, weight fades, "once" states stopping at the end of their clip), run by the stand-in's
// frame loop. It does not do: sampling poses onto transforms, animation events, wrap modes other
// than "once", automatic play on start, culling, CrossFade/Stop/queues (the game does not call them).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable, IEngineTick
    {
        // In the order the clips were added; the first one is the default clip that Play() plays.
        List<AnimationState> states = new List<AnimationState>();

        public Animation() { }

        /// <summary>The state of the clip added under that name, or null.</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                return null;
            }
        }

        /// <summary>True while any enabled state has a weight above zero.</summary>
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states) if (s.enabled && s.weight > 0f) return true;
                return false;
            }
        }

        /// <summary>Adds the clip under the name; a clip already under that name is replaced.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: the clip is null."); return; }
            var state = new AnimationState(this, clip, newName);
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].name != newName) continue;
                states[i].removed = true;
                states[i] = state;
                return;
            }
            states.Add(state);
        }

        /// <summary>Plays the default clip (the first one added); false when there is none.</summary>
        public bool Play()
        {
            if (states.Count == 0) return false;
            PlayState(states[0]);
            return true;
        }

        /// <summary>Plays the named clip at full weight, stopping the others in its layer; false for an unknown name.</summary>
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            PlayState(s);
            return true;
        }

        void PlayState(AnimationState target)
        {
            foreach (AnimationState s in states)
                if (s != target && s.layer == target.layer && s.enabled) s.Stop();
            if (!target.enabled) target.time = 0f;   // a running state goes on from where it is
            target.enabled = true;
            target.weight = 1f;
        }

        /// <summary>Enables the named state and fades its weight to targetWeight over fadeLength seconds.</summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = this[animation];
            if (s == null) { Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
            s.enabled = true;
            s.FadeTo(targetWeight, fadeLength);
        }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        void IEngineTick.EngineTick(float dt)
        {
            foreach (AnimationState s in states.ToArray()) s.Tick(dt);
        }

        // Instantiate copied the states list shallowly: give the copy states of its own, with
        // mixing transforms inside the original's hierarchy mapped to the same place in the copy.
        internal override void OnCloned()
        {
            var copies = new List<AnimationState>();
            foreach (AnimationState s in states)
            {
                AnimationState c = s.CopyFor(this);
                for (int i = 0; i < s.mixingTransforms.Count; i++)
                    c.AddMixingTransform(MapTransform(s.owner, s.mixingTransforms[i]), s.mixingRecursive[i]);
                copies.Add(c);
            }
            states = copies;
        }

        Transform MapTransform(Animation original, Transform t)
        {
            if (original == null || t == null || ReferenceEquals(original, this)) return t;
            var path = new List<int>();
            Transform root = original.transform;
            Transform at = t;
            while (at != null && at != root)
            {
                Transform p = at.parent;
                if (p == null) return t;    // outside the copied hierarchy: keep the reference
                path.Add(p.children.IndexOf(at));
                at = p;
            }
            if (at == null) return t;
            Transform mapped = transform;
            for (int i = path.Count - 1; i >= 0; i--)
            {
                if (path[i] < 0 || path[i] >= mapped.childCount) return t;
                mapped = mapped.GetChild(path[i]);
            }
            return mapped;
        }
    }
}
