// Stand-in for the Unity engine (not Unity's code): an Animator that keeps its state, parameters and state time
// and calls the events of the state's clip by method name, written from the callers in src. A state plays the
// controller's clip of the same name (else it lasts 1 s); when a clip that does not loop ends, the state moves
// on to the one the controller's exits name; a parameter not set yet has the controller's default value. An enabled
// animator with no state enters the controller's default state; a bool set true moves it to the state the
// controller's transitions name for it. A clip's curves move a transform below the animator from one value to
// another over the clip. The host gives a controller its clips, events, exits, parameters, default state and
// transitions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public string tag = "";
        public bool loop;
        public AnimationEvent[] events = new AnimationEvent[0];
        public TransformCurve[] curves = new TransformCurve[0];
    }

    // A curve of a clip: the local position, euler angles or scale of the transform at path (below the animator).
    public sealed class TransformCurve
    {
        public string path = "";
        public string property = "localPosition";
        public Vector3 from;
        public Vector3 to;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public Dictionary<string, string> exits = new Dictionary<string, string>();
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string defaultState;
        public Dictionary<string, string> transitions = new Dictionary<string, string>();
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        internal string tag;
        internal float time;

        public int tagHash
        {
            get { return Animator.StringToHash(tag ?? ""); }
        }

        public float length { get; internal set; }

        public int shortNameHash
        {
            get { return Animator.StringToHash(name ?? ""); }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
        }

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private string state;
        private float stateTime;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name)
            {
                crc = Png.Crc(crc, ch);
            }
            return (int)~crc;
        }

        private AnimationClip Clip(string name)
        {
            if (runtimeAnimatorController != null && name != null)
            {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (clip.name == name)
                    {
                        return clip;
                    }
                }
            }
            return null;
        }

        private string NameOf(int hash)
        {
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                {
                    if (StringToHash(clip.name) == hash)
                    {
                        return clip.name;
                    }
                }
            }
            return "#" + hash;
        }

        private float Length(string name)
        {
            AnimationClip clip = Clip(name);
            return clip == null ? 1f : clip.length;
        }

        /// <summary>
        /// The layer argument is ignored because this stub keeps a single state; Unity plays the
        /// state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            state = stateName;
            stateTime = normalizedTime * Length(stateName);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            Play(NameOf(stateNameHash), layer, normalizedTime);
        }

        /// <summary>
        /// This overload switches to the state at once, as Play does, and ignores the transition
        /// duration; Unity blends from the current state over that many seconds.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            Play(stateName);
        }

        /// <summary>
        /// The duration and the layer are ignored here too, and the state starts at once at
        /// fixedTimeOffset seconds; Unity blends over the duration on the given layer.
        /// </summary>
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            Play(NameOf(stateHashName));
            stateTime = fixedTimeOffset;
        }

        /// <summary>
        /// This always returns false because no state change blends here; Unity returns true while
        /// a transition on that layer is under way.
        /// </summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        /// <summary>
        /// layerIndex is ignored and the one state is reported; Unity reports the current state of
        /// the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = Clip(state);
            return new AnimatorStateInfo { name = state, tag = clip == null ? "" : clip.tag, time = stateTime, length = clip == null ? 1f : clip.length };
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
            if (value && runtimeAnimatorController != null)
            {
                foreach (KeyValuePair<string, string> t in runtimeAnimatorController.transitions)
                {
                    if (StringToHash(t.Key) == id)
                    {
                        Play(t.Value);
                    }
                }
            }
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            object v;
            return Value(id, out v) && (bool)v;
        }

        public void SetFloat(string name, float value)
        {
            parameters[StringToHash(name)] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            object v;
            return Value(id, out v) ? (float)v : 0f;
        }

        private bool Value(int id, out object v)
        {
            if (parameters.TryGetValue(id, out v))
            {
                return true;
            }
            if (runtimeAnimatorController != null)
            {
                foreach (KeyValuePair<string, object> p in runtimeAnimatorController.parameters)
                {
                    if (StringToHash(p.Key) == id)
                    {
                        v = p.Value;
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetInteger(string name, int value)
        {
            parameters[StringToHash(name)] = value;
        }

        public void SetInteger(int id, int value)
        {
            parameters[id] = value;
        }

        /// <summary>
        /// The trigger is only stored: no transition fires and it stays set, whereas in Unity a
        /// transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[StringToHash(name)] = true;
        }

        // Advances the state time and calls the clip's events passed in this frame.
        private void Update()
        {
            if (state == null && runtimeAnimatorController != null && runtimeAnimatorController.defaultState != null)
            {
                Play(runtimeAnimatorController.defaultState);
            }
            if (state == null)
            {
                return;
            }
            AnimationClip clip = Clip(state);
            float from = stateTime;
            stateTime += Time.deltaTime * speed;
            if (clip == null)
            {
                return;
            }
            float length = clip.length;
            foreach (TransformCurve curve in clip.curves)
            {
                Transform target = curve.path == "" ? transform : transform.Find(curve.path);
                Vector3 value = Vector3.Lerp(curve.from, curve.to, length > 0f ? stateTime / length : 1f);
                if (curve.property == "localEulerAngles")
                {
                    target.localEulerAngles = value;
                }
                else if (curve.property == "localScale")
                {
                    target.localScale = value;
                }
                else
                {
                    target.localPosition = value;
                }
            }
            string exit;
            if (!clip.loop && stateTime >= length && runtimeAnimatorController.exits.TryGetValue(state, out exit))
            {
                float rest = stateTime - length;
                Play(exit);
                stateTime = rest;
            }
            foreach (AnimationEvent e in clip.events)
            {
                float at = e.time;
                bool passed = from <= at && at < stateTime || clip.loop && length > 0f && Mathf.Floor((stateTime - at) / length) > Mathf.Floor((from - at) / length);
                if (passed && (clip.loop || from <= length))
                {
                    Engine.SendToScripts(gameObject, e.functionName);
                }
            }
        }
    }
}
