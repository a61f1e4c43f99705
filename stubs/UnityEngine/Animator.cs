// Stands in for the Unity engine: the animator, with a small table in place of the controller asset, and the
// renderer and audio components. Nothing is drawn; a sound played is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class State
        {
            public float length;
            public string next;
        }

        class Transition
        {
            public string from, parameter, to;
            public int? value;
        }

        public float speed = 1;
        readonly Dictionary<string, State> states = new Dictionary<string, State>();
        readonly List<Transition> transitions = new List<Transition>();
        Dictionary<string, int> integers = new Dictionary<string, int>();
        HashSet<string> triggers = new HashSet<string>();
        string current;
        float time;

        /// <summary>The host's table: a state's length and the state that follows when it ends. The first is the entry.</summary>
        public void AddState(string name, float length, string next = null)
        {
            states[name] = new State { length = length, next = next };
            current ??= name;
        }

        /// <summary>The state that a trigger leads to, from a state or, with from null, from any other.</summary>
        public void AddTransition(string from, string trigger, string to) =>
            transitions.Add(new Transition { from = from, parameter = trigger, to = to });

        /// <summary>The state that an int parameter's value leads to.</summary>
        public void AddTransition(string from, string parameter, int value, string to) =>
            transitions.Add(new Transition { from = from, parameter = parameter, value = value, to = to });

        public void SetInteger(string name, int value) => integers[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            current = stateName;
            time = normalizedTime * Length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(current, Length, time / Length);

        float Length => current != null && states.TryGetValue(current, out var state) ? state.length : 1;

        /// <summary>Takes a transition whose condition holds, then advances by deltaTime times speed.</summary>
        internal void Advance()
        {
            var taken = transitions.FirstOrDefault(t => (t.from == null ? t.to != current : t.from == current)
                && (t.value == null ? triggers.Contains(t.parameter) : integers.TryGetValue(t.parameter, out int v) && v == t.value));
            if (taken != null)
            {
                if (taken.value == null) triggers.Remove(taken.parameter);
                current = taken.to;
                time = 0;
            }
            time += Time.deltaTime * speed;
            if (current != null && states.TryGetValue(current, out var state) && state.next != null && time >= state.length)
            {
                current = state.next;
                time -= state.length;
            }
        }

        internal override void Copied()
        {
            integers = new Dictionary<string, int>();
            triggers = new HashSet<string>();
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public float length { get; }
        public float normalizedTime { get; }

        internal AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            this.name = name;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name) => this.name == name;
    }

    public class SpriteRenderer : Behaviour { }

    public class AudioClip : Object { }

    /// <summary>Stands in for the speakers: a sound played is printed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[sound] {clip?.name}");
    }
}
