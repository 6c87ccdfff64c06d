// Stand-in for Unity's engine, not the engine: the built-in components, assets and inspector
// attributes that the game's scripts use, with only the members that they, the example and the tests call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float farClipPlane = 1000f;
        public float fieldOfView = 60f;
    }

    // The engine moves a body that is not kinematic by its velocity each fixed step.
    public class Rigidbody : Component
    {
        private bool kinematic;
        public Vector3 velocity, angularVelocity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (value)
                    velocity = angularVelocity = Vector3.zero;
            }
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.GetValueOrDefault(name); }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.GetValueOrDefault(name); }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    // Legacy animation: clips added by name; the one last played or faded to is playing.
    public class Animation : Component
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private string playing;

        /// <summary>
        /// A name never added throws here, unlike Unity, which gives null.
        /// </summary>
        public AnimationState this[string name] { get { return states[name]; } }

        public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }
        public AnimationClip GetClip(string name) { return states[name].clip; }
        public void Play(string animation) { playing = animation; }
        /// <summary>
        /// Switches at once in this stub, while Unity fades over 0.3 s by default and plays both
        /// clips meanwhile.
        /// </summary>
        public void CrossFade(string animation) { playing = animation; }
        public bool IsPlaying(string name) { return playing == name; }
    }

    public class AnimationState
    {
        public float speed = 1f;
        internal AnimationClip clip;
    }

    public class AnimationClip
    {
        public float length;
    }

    // Mecanim: a bool parameter set true makes the animator, at its next update, start a transition to the
    // state of its name, which ends at the update after; stateLengths holds those states' lengths.
    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state = string.Empty, nextState = string.Empty, wanted = string.Empty;
        public readonly Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        public float speed = 1f;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value)
                wanted = name;
        }

        public bool GetBool(string name) { return bools.GetValueOrDefault(name); }

        public bool IsInTransition(int layerIndex) { return nextState != string.Empty; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = stateLengths.GetValueOrDefault(state) };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = stateLengths.GetValueOrDefault(nextState) };
        }

        internal void update()
        {
            if (nextState != string.Empty)
                (state, nextState) = (nextState, string.Empty);
            if (wanted != state)
                nextState = wanted;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class AnimationCurve
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
