// Stand-in for Unity's Animator and its state types: keeps the parameters set on it by name; no animation is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Runtime state, as in Unity: a copy starts without the parameters set on the original.
        [NonSerialized] Dictionary<string, object> parameters;

        Dictionary<string, object> Parameters => parameters ??= new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Nothing is animated, so root motion never moves anything.
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        public float GetFloat(string name) => Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetFloat(string name, float value) => Parameters[name] = value;
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        // A trigger stays set until ResetTrigger: there is no state machine here to consume it.
        public void SetTrigger(string name) => Parameters[name] = true;
        public void ResetTrigger(string name) => Parameters[name] = false;

        public void Play(string stateName, int layer, float normalizedTime) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
    }

    public struct AnimatorStateInfo
    {
        // No state machine runs, so no state carries a tag.
        public bool IsTag(string tag) => false;
    }

    public enum AvatarIKGoal { LeftHand, RightHand }

    public class RuntimeAnimatorController : Object { }
}
