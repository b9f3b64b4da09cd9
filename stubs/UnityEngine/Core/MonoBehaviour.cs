// Stands in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the things a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started, _onEnabled;
        internal MethodInfo _update, _lateUpdate;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)Engine.Call(this, methodName), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if ((object)_go == null || !_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            _coroutines.Add(c);
            Engine._routines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine._owner == this) routine.Stop(); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._root == routine) c.Stop();
        }

        // Only stops coroutines that were started by name.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines() { foreach (Coroutine c in _coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { Engine._invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time._time + time }); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone is fixed at true in this stub, so anything that polls it sees the operation as
        /// finished at once. Unity keeps it false until the operation has actually completed.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs inline) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Poll, Child }

        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly string _methodName;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        readonly List<Coroutine> _waiters = new List<Coroutine>();
        internal bool _done;
        internal Wait _wait;
        internal int _frame;
        internal long _mark;
        internal double _until;
        internal Func<bool> _keepWaiting;
        internal Coroutine _child;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            _owner = owner;
            _root = root;
            _methodName = methodName;
            _stack.Push(root);
        }

        // Whether the frame loop may resume it now (endOfFrame: the WaitForEndOfFrame pass).
        internal bool Ready(bool endOfFrame)
        {
            if (_done || endOfFrame != (_wait == Wait.EndOfFrame)) return false;
            switch (_wait)
            {
                case Wait.EndOfFrame: return _mark < Engine._endOfFramePass;
                case Wait.Child: return _child._done;
                case Wait.Seconds: return Time.frameCount > _frame && Time._time >= _until - 1e-6;
                case Wait.Poll:
                    if (Time.frameCount <= _frame) return false;
                    try { return !_keepWaiting(); }
                    catch (Exception e) { Debug.LogException(e); Stop(); return false; }
                default: return Time.frameCount > _frame;
            }
        }

        internal void Advance()
        {
            while (!_done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (_done) return;
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Finish(); return; }
                    continue;
                }
                if (Yielded(top.Current)) return;
            }
        }

        // Records what was yielded; false when the coroutine goes on at once.
        bool Yielded(object y)
        {
            _frame = Time.frameCount;
            _wait = Wait.NextFrame;
            if (y == null) return true;
            if (y is WaitForSeconds w) { _wait = Wait.Seconds; _until = Time._time + w._seconds; return true; }
            if (y is WaitForEndOfFrame) { _wait = Wait.EndOfFrame; _mark = Engine._endOfFramePass; return true; }
            if (y is Coroutine c)
            {
                if (c._done) return false;
                _wait = Wait.Child;
                _child = c;
                c._waiters.Add(this);
                return true;
            }
            Func<bool> keep = Engine.KeepWaiting(y);
            if (keep != null)
            {
                try { if (!keep()) return false; }
                catch (Exception e) { Debug.LogException(e); Finish(); return true; }
                _wait = Wait.Poll;
                _keepWaiting = keep;
                return true;
            }
            if (y is IEnumerator nested) { _stack.Push(nested); return false; }
            return true;
        }

        void Finish()
        {
            Stop();
            foreach (Coroutine w in _waiters.ToArray())
                if (!w._done && w._wait == Wait.Child && w._child == this) { w._wait = Wait.NextFrame; w.Advance(); }
        }

        internal void Stop()
        {
            _done = true;
            _owner._coroutines.Remove(this);
        }
    }
}
