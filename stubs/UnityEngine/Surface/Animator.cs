// Stands in for the Unity engine: Animator, its state info, clips, controllers and StateMachineBehaviour.
// An Animator records its parameters and Play()ed state; when a scene builder describes states with
// UnityEngine.StandIn.AnimatorSetup, it moves between them from Time.time (triggers, state ends, events).
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Director;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        string _name;
        float _length;
        float _normalizedTime;
        float _speed;

        internal AnimatorStateInfo(string name, float length, float normalizedTime, float speed)
        {
            _name = name;
            _length = length;
            _normalizedTime = normalizedTime;
            _speed = speed;
        }

        /// Matches the state name or a "Layer.State" path ending in it.
        public bool IsName(string name)
        {
            if (_name == null || name == null) return false;
            return name == _name || name.EndsWith("." + _name, StringComparison.Ordinal);
        }

        public float length { get { return _length; } }
        public float normalizedTime { get { return _normalizedTime; } }
        public float speed { get { return _speed; } }
        /// <summary>
        /// speedMultiplier is always 1 in this stub, whereas Unity reports the speed multiplier of
        /// the current state.
        /// </summary>
        public float speedMultiplier { get { return 1f; } }
        /// <summary>
        /// loop is always false in this stub, whereas Unity reports whether the current state's
        /// motion loops.
        /// </summary>
        public bool loop { get { return false; } }
        public int shortNameHash { get { return Animator.StringToHash(_name); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + _name); } }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        readonly List<int> _triggers = new List<int>();
        internal AnimatorSetup.Description _setup;
        string _state;
        float _stateTime;
        float _lastTime;
        int _cycle;
        int _nextEvent;
        bool _advancing;
        bool _wasInactive;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

        /// Unity's id of a parameter or state name (CRC-32 of the UTF-8 bytes).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            int id = (int)~crc;
            lock (_names) _names[id] = name;
            return id;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            Advance();
            if (!_triggers.Contains(id)) _triggers.Add(id);
        }

        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return _parameters.TryGetValue(id, out v) && v is bool && (bool)v; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _parameters[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { object v; return _parameters.TryGetValue(id, out v) && v is int ? (int)v : 0; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Advance(); _parameters[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { object v; return _parameters.TryGetValue(id, out v) && v is float ? (float)v : 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _parameters[id] = value; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash) { Play(NameOf(stateNameHash), -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(NameOf(stateNameHash), layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play(NameOf(stateNameHash), layer, normalizedTime); }

        static string NameOf(int id) { string n; lock (_names) return _names.TryGetValue(id, out n) ? n : id.ToString(); }

        /// <summary>
        /// The layer argument is ignored and the one state kept for the whole animator changes at
        /// once, whereas Unity plays the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Advance();
            if (_state == stateName && float.IsNegativeInfinity(normalizedTime)) return;
            Enter(stateName);
            if (!float.IsNegativeInfinity(normalizedTime)) _stateTime = normalizedTime * StateLength(stateName);
        }

        /// <summary>
        /// transitionDuration is ignored and the state switches at once through Play, whereas Unity
        /// blends from the current state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        /// <summary>
        /// layerIndex is ignored and the single tracked state is returned for any layer, whereas
        /// Unity gives the state playing on that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return Info();
        }

        /// <summary>
        /// Rebind does nothing in this stub, so parameters and the current state are kept, whereas
        /// Unity rebinds the animated properties and mesh data.
        /// </summary>
        public void Rebind() { }
        public void SetTime(double time) { }
        /// <summary>
        /// deltaTime is ignored and the animator is brought up to Time.time instead, whereas Unity
        /// evaluates it forward by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { Advance(); }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            if (_setup != null)
                foreach (KeyValuePair<string, List<StateMachineBehaviour>> e in _setup.behaviours)
                    foreach (StateMachineBehaviour b in e.Value)
                        if (b is T) return (T)b;
            return null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            if (_setup != null)
                foreach (KeyValuePair<string, List<StateMachineBehaviour>> e in _setup.behaviours)
                    foreach (StateMachineBehaviour b in e.Value)
                        if (b is T) found.Add((T)b);
            return found.ToArray();
        }

        AnimatorStateInfo Info()
        {
            float length = StateLength(_state);
            return new AnimatorStateInfo(_state, length, length > 0f ? _stateTime / length : 0f, speed);
        }

        float StateLength(string state)
        {
            AnimatorSetup.StateDescription d;
            return state != null && _setup != null && _setup.states.TryGetValue(state, out d) ? d.length : 0f;
        }

        /// Leaves the current state (OnStateExit) and enters the named one (OnStateEnter).
        void Enter(string stateName)
        {
            List<StateMachineBehaviour> list;
            if (_state != null && _setup != null && _setup.behaviours.TryGetValue(_state, out list))
            {
                AnimatorStateInfo old = Info();
                foreach (StateMachineBehaviour b in list.ToArray()) b.OnStateExit(this, old, 0);
            }
            _state = stateName;
            _stateTime = 0f;
            _cycle = 0;
            _nextEvent = 0;
            _lastTime = Time.time;
            if (_setup != null && _setup.behaviours.TryGetValue(stateName, out list))
            {
                AnimatorStateInfo info = Info();
                foreach (StateMachineBehaviour b in list.ToArray())
                {
                    b.OnStateEnter(this, info, 0);
                    b.OnStateEnter(this, info, 0, null);
                }
            }
        }

        /// Brings a described animator up to Time.time: trigger transitions, events, ends of states.
        internal void Advance()
        {
            if (_setup == null || _advancing) return;
            _advancing = true;
            try
            {
                float now = Time.time;
                if (!isActiveAndEnabled)
                {
                    _wasInactive = true;
                    _lastTime = now;
                    return;
                }
                if (_state == null || _wasInactive)
                {
                    _wasInactive = false;
                    if (_setup.defaultState == null) return;
                    Enter(_setup.defaultState);
                }
                _stateTime += (now - _lastTime) * speed;
                _lastTime = now;
                for (int guard = 0; guard < 1000; guard++)
                {
                    AnimatorSetup.Transition tr = _setup.transitions.Find(t => (t.trigger ? _triggers.Contains(t.parameter) : GetInteger(t.parameter) == t.value && t.toState != _state) && (t.fromState == null || t.fromState == _state));
                    if (tr != null)
                    {
                        if (tr.trigger) _triggers.Remove(tr.parameter);
                        Enter(tr.toState);
                        continue;
                    }
                    AnimatorSetup.StateDescription d;
                    if (!_setup.states.TryGetValue(_state, out d)) break;
                    float cycleStart = _cycle * d.length;
                    if (_nextEvent < d.events.Count && cycleStart + d.events[_nextEvent].Item1 <= _stateTime)
                    {
                        string evt = d.events[_nextEvent++].Item2;
                        if (evt != null) Engine.SendMessage(gameObject, evt);
                        continue;
                    }
                    if (d.length <= 0f || _stateTime < cycleStart + d.length) break;
                    string next;
                    if (_setup.afterEnd.TryGetValue(_state, out next))
                    {
                        float carry = _stateTime - d.length;
                        Enter(next);
                        _stateTime = carry;
                        continue;
                    }
                    _cycle++;
                    _nextEvent = 0;
                }
            }
            finally
            {
                _advancing = false;
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        /// <summary>
        /// This stub calls only OnStateEnter and OnStateExit, never OnStateUpdate, OnStateMove,
        /// OnStateIK or the state machine callbacks, whereas Unity calls OnStateUpdate on each
        /// frame a state runs.
        /// </summary>
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
    }
}

namespace UnityEngine.Experimental.Director
{
    /// The 5.x playable handed to StateMachineBehaviour overloads; the stand-in passes null.
    public class AnimatorControllerPlayable
    {
    }
}

namespace UnityEngine.StandIn
{
    /// Describes an Animator's states for the stand-in (the art's state machine is not in the repo).
    public static class AnimatorSetup
    {
        internal class StateDescription
        {
            internal float length;
            internal List<(float, string)> events = new List<(float, string)>();
        }

        internal class Transition
        {
            internal bool trigger;      // else the integer parameter equal to value
            internal int parameter;
            internal int value;
            internal string fromState;
            internal string toState;
        }

        internal class Description
        {
            internal string defaultState;
            internal Dictionary<string, StateDescription> states = new Dictionary<string, StateDescription>();
            internal List<Transition> transitions = new List<Transition>();
            internal Dictionary<string, string> afterEnd = new Dictionary<string, string>();
            internal Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        }

        static readonly List<Animator> _described = new List<Animator>();
        /// Clones of described animators (Engine.Clone), ticked once active.
        internal static readonly List<Animator> _cloned = new List<Animator>();

        static Description Of(Animator a)
        {
            if (a._setup == null)
            {
                a._setup = new Description();
                _described.Add(a);
            }
            return a._setup;
        }

        /// A state of the given length (seconds) whose events (method names) are sent to the animator's
        /// GameObject at the given times; a state with no AfterEnd loops.
        public static void State(Animator a, string name, float length, params (float time, string evt)[] events)
        {
            StateDescription d = new StateDescription();
            d.length = length;
            foreach ((float time, string evt) e in events) d.events.Add((e.time, e.evt));
            d.events.Sort((x, y) => x.Item1.CompareTo(y.Item1));
            Of(a).states[name] = d;
        }

        /// Setting trigger moves fromState (null = any state) to toState.
        public static void Trigger(Animator a, string trigger, string fromState, string toState)
        {
            Of(a).transitions.Add(new Transition { trigger = true, parameter = Animator.StringToHash(trigger), fromState = fromState, toState = toState });
        }

        /// The integer parameter set to value moves fromState (null = any other state) to toState.
        public static void Condition(Animator a, string parameter, int value, string fromState, string toState)
        {
            Of(a).transitions.Add(new Transition { parameter = Animator.StringToHash(parameter), value = value, fromState = fromState, toState = toState });
        }

        /// The entry state.
        public static void Default(Animator a, string state) { Of(a).defaultState = state; }

        /// fromState moves on to toState when its length has run.
        public static void AfterEnd(Animator a, string fromState, string toState) { Of(a).afterEnd[fromState] = toState; }

        /// A StateMachineBehaviour on a state: OnStateEnter/OnStateExit as the state is entered and left.
        public static void Behaviour(Animator a, string state, StateMachineBehaviour smb)
        {
            List<StateMachineBehaviour> list;
            if (!Of(a).behaviours.TryGetValue(state, out list)) Of(a).behaviours[state] = list = new List<StateMachineBehaviour>();
            list.Add(smb);
        }

        /// Brings every described animator up to the current time: without it they advance when asked
        /// (GetCurrentAnimatorStateInfo, SetTrigger, Play); the frame loop may call it once a frame.
        internal static void Tick()
        {
            _cloned.RemoveAll(a => a._destroyed);
            foreach (Animator a in _cloned.FindAll(c => c.gameObject.activeInHierarchy))
            {
                _cloned.Remove(a);
                if (!_described.Contains(a)) _described.Add(a);
            }
            _described.RemoveAll(a => a._destroyed);
            foreach (Animator a in _described.ToArray()) a.Advance();
        }
    }
}
