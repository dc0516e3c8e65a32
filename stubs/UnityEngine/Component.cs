// Stand-in for the Unity engine (not the engine): Component, Behaviour, MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        // Lifecycle bookkeeping driven by EngineHost.
        internal bool Awoken { get; set; }
        internal bool EnableDelivered { get; set; }
        internal bool Started { get; set; }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
        }

        internal override string GetName() => _gameObject is null ? "" : _gameObject.name;

        internal override void SetName(string value)
        {
            if (!(_gameObject is null))
            {
                _gameObject.name = value;
            }
        }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineHost.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && !(gameObject is null) && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null.");
                return null;
            }
            if (IsDestroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineHost.AddCoroutine(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.Owner, this))
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    // Counts unscaled time from the first time it is asked (when the coroutine yields it).
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double _deadline = -1.0;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_deadline < 0.0)
                {
                    _deadline = Time.UnscaledTimeExact + waitTime;
                }
                if (Time.UnscaledTimeExact < _deadline)
                {
                    return true;
                }
                Reset();
                return false;
            }
        }

        public override void Reset()
        {
            _deadline = -1.0;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inline) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _resumeFrame;
        private double _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }
        internal IEnumerator Routine { get; }
        internal bool IsDone { get; private set; }

        internal bool IsReadyAtEndOfFrame() => !IsDone && _wait is WaitForEndOfFrame && Time.frameCount >= _resumeFrame;

        internal void Stop()
        {
            IsDone = true;
            _stack.Clear();
            _wait = null;
        }

        internal bool IsReady()
        {
            if (IsDone || Time.frameCount < _resumeFrame)
            {
                return false;
            }
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.TimeExact >= _resumeTime;
                case WaitForEndOfFrame _:
                    return false;
                case Coroutine other:
                    return other.IsDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return true;
            }
        }

        // Runs the coroutine until it yields something to wait for, ends, or is stopped.
        internal void Step()
        {
            while (!IsDone)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, Owner);
                    Stop();
                    return;
                }
                if (IsDone)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                Wait(yielded);
                return;
            }
        }

        private void Wait(object yielded)
        {
            _wait = yielded;
            _resumeFrame = Time.frameCount + 1;
            switch (yielded)
            {
                case WaitForSeconds seconds:
                    _resumeTime = Time.TimeExact + seconds.Seconds;
                    break;
                case WaitForEndOfFrame _:
                    _resumeFrame = Time.frameCount;
                    break;
                case CustomYieldInstruction custom:
                    // Asking once starts timers such as WaitForSecondsRealtime's at the moment of the yield.
                    _ = custom.keepWaiting;
                    break;
            }
        }
    }
}
