// Stand-in for the Unity engine (not the engine): UnityAction delegates and UnityEvent with inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        private sealed class PersistentCall
        {
            public Object Target;
            public string MethodName;
            public object Argument;
            public MethodInfo Method;
            public bool Resolved;
        }

        public int GetPersistentEventCount() => _persistentCalls.Count;

        // Stand-in only: a call wired in the inspector (a method by name with 0 or 1 parameter on target).
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            _persistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName, Argument = argument });
        }

        // Runs the persistent calls whose target still exists; a 1-parameter method gets the stored argument.
        protected void InvokePersistent()
        {
            foreach (PersistentCall call in _persistentCalls.ToArray())
            {
                if (call.Target == null)
                {
                    continue;
                }
                if (!call.Resolved)
                {
                    call.Method = Resolve(call);
                    call.Resolved = true;
                }
                if (call.Method == null)
                {
                    Debug.LogWarning("UnityEvent: no method '" + call.MethodName + "' with 0 or 1 parameter on " + call.Target.GetType().Name + ".");
                    continue;
                }
                ParameterInfo[] parameters = call.Method.GetParameters();
                object[] args = null;
                if (parameters.Length == 1)
                {
                    Type parameterType = parameters[0].ParameterType;
                    object value = call.Argument;
                    if (value == null && parameterType.IsValueType)
                    {
                        value = Activator.CreateInstance(parameterType);
                    }
                    args = new[] { value };
                }
                try
                {
                    call.Method.Invoke(call.Target, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo Resolve(PersistentCall call)
        {
            MethodInfo withoutArgument = null;
            MethodInfo withArgument = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = call.Target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != call.MethodName || method.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0)
                    {
                        withoutArgument ??= method;
                    }
                    else if (parameters.Length == 1 && withArgument == null && (call.Argument == null || parameters[0].ParameterType.IsInstanceOfType(call.Argument)))
                    {
                        withArgument = method;
                    }
                }
            }
            return call.Argument != null ? withArgument ?? withoutArgument : withoutArgument ?? withArgument;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null)
            {
                _listeners.Add(call);
            }
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.RemoveAll(l => l == call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            if (call != null)
            {
                _listeners.Add(call);
            }
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        /// <summary>
        /// Unity's UnityEvent&lt;T0&gt;.Invoke also runs persistent calls set in the inspector;
        /// this one runs only runtime listeners, so persistent calls added to it never fire.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
