// Stand-in of the Unity engine, not the engine: the animator with the controller's states, particles and materials.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;

        public bool IsName(string name) => this.name == name;
    }

    public class Animator : Behaviour
    {
        class State
        {
            public int layer;
            public string name, trigger;
            public float length;
            public (float time, string method)[] events;
        }

        readonly List<State> states = new List<State>();
        readonly Dictionary<int, string> entry = new Dictionary<int, string>(), current = new Dictionary<int, string>();
        readonly Dictionary<int, float> timeInState = new Dictionary<int, float>(), layerWeights = new Dictionary<int, float>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Stand-in only, the controller's part: a state of a layer with its clip length (0: it never ends),
        /// the trigger that leads to it, and its events (a time and a method sent to the scripts on this
        /// object). The first state added to a layer is its entry state.
        /// </summary>
        public void AddState(int layer, string name, float length = 0f, string trigger = null, params (float, string)[] events)
        {
            states.Add(new State { layer = layer, name = name, length = length, trigger = trigger, events = events });
            if (entry.TryAdd(layer, name)) Enter(layer, name);
        }

        void Enter(int layer, string name, float time = 0f)
        {
            current[layer] = name;
            timeInState[layer] = time;
        }

        State Current(int layer) => states.Find(s => s.layer == layer && s.name == current.GetValueOrDefault(layer));

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value ? 1f : 0f;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name) != 0f;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        /// <summary>Enters the states this trigger leads to, unless they are playing.</summary>
        public void SetTrigger(string name)
        {
            foreach (State state in states.Where(s => s.trigger == name && current[s.layer] != s.name)) Enter(state.layer, state.name);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = 0) => Enter(layer, stateName);

        public void Play(string stateName, int layer, float normalizedTime) =>
            Enter(layer, stateName, normalizedTime * (states.Find(s => s.layer == layer && s.name == stateName)?.length ?? 0f));

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            State state = Current(layerIndex);
            float length = state?.length ?? 0f;
            return new AnimatorStateInfo { name = current.GetValueOrDefault(layerIndex), normalizedTime = length > 0f ? timeInState[layerIndex] / length : 0f };
        }

        /// <summary>Plays each layer on: fires the events passed, and goes back to the entry state at the clip's end.</summary>
        internal void Advance(float deltaTime)
        {
            foreach (int layer in current.Keys.ToList())
            {
                State state = Current(layer);
                if (state == null || state.length <= 0f) continue;
                float before = timeInState[layer], after = timeInState[layer] = before + deltaTime;
                bool Playing() => current[layer] == state.name && timeInState[layer] == after;
                foreach (var (time, method) in state.events)
                    if (time > before && time <= after && Playing()) gameObject.Send(method);
                if (Playing() && after >= state.length) Enter(layer, entry[layer]);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.GetValueOrDefault(nameID);
        public void SetVector(int nameID, Vector4 value) => vectors[nameID] = value;
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name) => ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count + 1;
    }
}
