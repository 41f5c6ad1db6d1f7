// Stand-in for the Unity engine, which can't run here: the built-in components the scripts use,
// reduced to the state they read and write. No sound, no light, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A sphere around its object's position, with the radius the host gives.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public float radius { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var part = transform; part != null; part = part.parent)
                {
                    var body = part.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        internal void Move(float deltaTime)
        {
            if (useGravity)
                velocity -= new Vector3(0, 9.81f * deltaTime, 0);
            transform.position += velocity * deltaTime;
            // Bodies stop at y = 0 with no floor collider in this stub; in Unity a body with
            // gravity and nothing below it keeps falling.
            if (useGravity && transform.position.y < 0)
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                velocity = new Vector3(velocity.x, 0, velocity.z);
            }
        }
    }

    // One current state for every layer. A state lasts the length the host gave its name in
    // Engine.StateLengths, then the animator goes back to Engine.DefaultState.
    public class Animator : Behaviour
    {
        string State = Engine.DefaultState;
        double Since;
        Dictionary<string, float> Floats = new Dictionary<string, float>();
        Dictionary<string, int> Integers = new Dictionary<string, int>();

        /// <summary>
        /// Only stored: state lengths here ignore speed, while Unity's speed scales how fast states
        /// play.
        /// </summary>
        public float speed { get; set; } = 1;

        public void Play(string stateName)
        {
            State = stateName;
            Since = Engine.Now;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (Engine.StateLengths.TryGetValue(State, out var length) && Engine.Now - Since >= length - 1e-6)
                State = Engine.DefaultState;
            return new AnimatorStateInfo(State);
        }

        public void SetFloat(string name, float value) => Floats[name] = value;
        public float GetFloat(string name) => Floats.GetValueOrDefault(name);
        public void SetInteger(string name, int value) => Integers[name] = value;
        public int GetInteger(string name) => Integers.GetValueOrDefault(name);

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.Floats = new Dictionary<string, float>(Floats);
            copy.Integers = new Dictionary<string, int>(Integers);
            return copy;
        }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// Unity's AnimatorStateInfo has no name property, only hashes and IsName; here the state's
        /// name is kept as given.
        /// </summary>
        public string name { get; }
        public AnimatorStateInfo(string name) => this.name = name;
        public bool IsName(string stateName) => name == stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // A source of its own, which goes when the clip ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var oneShot = new GameObject("One shot audio");
            oneShot.transform.position = position;
            var source = oneShot.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(oneShot, clip.length);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Light : Behaviour
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped here; in Unity, adding the script also adds the required component.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
