// Stand-in for UnityEngine's Animator: a state machine of named states, parameters, transitions and animation events; no curves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal class State { public string name, next; public float length; }
        internal class Transition { public string from, to, trigger, boolName; public bool boolValue; }
        internal class AnimEvent { public string state, method; public float every, at; }
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();
        internal readonly List<AnimEvent> events = new List<AnimEvent>();

        public RuntimeAnimatorController(string name = null) { this.name = name; }

        // host hook: the first state added is the entry state; with length > 0 and next it moves on to next after length seconds
        public RuntimeAnimatorController AddState(string name, float length = 0, string next = null)
        {
            states.Add(new State { name = name, length = length, next = next });
            return this;
        }

        // host hook: from may be "Any"; with neither trigger nor bool it is taken at the end of the state's length
        public RuntimeAnimatorController AddTransition(string from, string to, string trigger = null, string boolName = null, bool boolValue = true)
        {
            transitions.Add(new Transition { from = from, to = to, trigger = trigger, boolName = boolName, boolValue = boolValue });
            return this;
        }

        // host hook: calls method on the object's scripts when the state is entered, or every `every` seconds while in it, or once `at` seconds into it
        public RuntimeAnimatorController AddEvent(string state, string method, float every = 0, float at = 0)
        {
            events.Add(new AnimEvent { state = state, method = method, every = every, at = at });
            return this;
        }

        internal State Find(string name) => states.Find(s => s.name == name);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state != null && (name == state || name == "Base Layer." + state);
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        List<string> bools = new List<string>(), triggers = new List<string>();
        string state;
        float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; state = null; }
        }

        /// <summary>
        /// Any name is accepted and stored here, while Unity logs a warning for a parameter the
        /// controller does not define.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools.Remove(name);
            if (value) bools.Add(name);
        }

        public bool GetBool(string name) => bools.Contains(name);

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
        }

        /// <summary>
        /// layer is ignored because there is one layer, and before the first Update the entry state
        /// is reported.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(state ?? (controller != null && controller.states.Count > 0 ? controller.states[0].name : null));
        }

        public void Rebind()
        {
            state = null;
            bools.Clear();
            triggers.Clear();
        }

        void Update()
        {
            if (!enabled || controller == null || controller.states.Count == 0) return;
            if (state == null) Enter(controller.states[0].name);
            float t0 = stateTime;
            stateTime += Time.deltaTime;
            string current = state;
            foreach (var e in controller.events)
                if (e.state == current && e.every > 0)
                    for (int n = (int)(stateTime / e.every) - (int)(t0 / e.every); n > 0 && state == current; n--) Call(e.method);
                else if (e.state == current && e.at > 0 && t0 < e.at && stateTime >= e.at) Call(e.method);
            if (state != current) return;
            RuntimeAnimatorController.State s = controller.Find(state);
            foreach (var tr in controller.transitions)
            {
                if (tr.from != state && !(tr.from == "Any" && tr.to != state)) continue;
                bool go = tr.trigger != null || tr.boolName != null
                    ? (tr.trigger == null || triggers.Contains(tr.trigger)) && (tr.boolName == null || GetBool(tr.boolName) == tr.boolValue)
                    : s == null || stateTime >= s.length;
                if (!go) continue;
                if (tr.trigger != null) triggers.Remove(tr.trigger);
                // The state changes at once with no blend time, unlike Unity's transitions that
                // have a duration.
                Enter(tr.to);
                return;
            }
            if (s != null && s.next != null && s.length > 0 && stateTime >= s.length) Enter(s.next);
        }

        void Enter(string name)
        {
            state = name;
            stateTime = 0;
            foreach (var e in controller.events)
                if (e.state == name && e.every <= 0 && e.at <= 0 && state == name) Call(e.method);
        }

        void Call(string method)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                if (!mb.destroyed) Engine.Call(mb, method);
        }
    }
}
