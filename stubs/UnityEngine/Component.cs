// Stand-in for the Unity engine (not the engine): Component, Behaviour, MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;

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
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
    }

    // Nothing disables a component here, so enabled stays true.
    public class Behaviour : Component
    {
        /// <summary>
        /// Unity's Behaviour.enabled can also be set, and a disabled behaviour gets OnDisable and
        /// no more Update calls. This property has no setter, so neither can happen here.
        /// </summary>
        public bool enabled { get; } = true;

        public bool isActiveAndEnabled => enabled && !(gameObject is null) && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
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
    }

    public sealed class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    // Counts unscaled time from the first time it is asked (when the coroutine yields it).
    public class WaitForSecondsRealtime
    {
        private double _deadline = -1.0;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; }

        public bool keepWaiting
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
                _deadline = -1.0;
                return false;
            }
        }
    }

    // A running coroutine and what it waits for: null (next frame), WaitForSeconds or WaitForSecondsRealtime.
    public sealed class Coroutine
    {
        private readonly IEnumerator _routine;
        private object _wait;
        private int _resumeFrame;
        private double _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _routine = routine;
        }

        internal MonoBehaviour Owner { get; }
        internal bool IsDone { get; private set; }

        internal void Stop()
        {
            IsDone = true;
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
                case WaitForSecondsRealtime realtime:
                    return !realtime.keepWaiting;
                // Any other yielded value, including a Coroutine or a nested IEnumerator, only
                // resumes the routine on the next frame here. Unity instead waits for a yielded
                // coroutine or enumerator to finish.
                default:
                    return true;
            }
        }

        // Runs the coroutine until it yields something to wait for, ends, or is stopped.
        internal void Step()
        {
            if (IsDone)
            {
                return;
            }
            bool moved;
            try
            {
                moved = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
                return;
            }
            if (IsDone)
            {
                return;
            }
            if (!moved)
            {
                Stop();
                return;
            }
            Wait(_routine.Current);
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
                case WaitForSecondsRealtime realtime:
                    // Asking once starts its timer at the moment of the yield.
                    _ = realtime.keepWaiting;
                    break;
            }
        }
    }
}
