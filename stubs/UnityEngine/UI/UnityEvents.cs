// Small working replacement for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>), written from src's calls.
// Listeners added in code and persistent calls (what the inspector wires; the host adds them) run on Invoke.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Plain data, so Instantiate copies them with the event and re-points targets inside the clone.
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        // Listeners added in code are not serialized: a clone starts without them, as in Unity.
        [NonSerialized]
        private List<Delegate> runtimeCalls;

        /// <summary>
        /// Host-facing: wires a call as the inspector does, a public method of target by name, run on every
        /// Invoke before the listeners added in code. With an argument the method takes that fixed value;
        /// without one it takes the event's own arguments if it has a matching parameter list, else none.
        /// Throws if target has no public method of that name.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            if (ReferenceEquals(target, null)
                || !Array.Exists(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == methodName))
            {
                throw new ArgumentException("No public method " + methodName + " on " + (ReferenceEquals(target, null) ? "null" : target.GetType().Name));
            }
            if (persistentCalls == null)
            {
                persistentCalls = new List<PersistentCall>();
            }
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void AddCall(Delegate call)
        {
            if (runtimeCalls == null)
            {
                runtimeCalls = new List<Delegate>();
            }
            runtimeCalls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (runtimeCalls != null)
            {
                runtimeCalls.RemoveAll(d => d.Equals(call));
            }
        }

        /// <summary>
        /// Runs the persistent calls, then returns a snapshot of the listeners added in code, so that a
        /// listener added or removed during Invoke changes only the next Invoke.
        /// </summary>
        protected Delegate[] PrepareInvoke(object[] args)
        {
            if (persistentCalls != null)
            {
                foreach (PersistentCall call in persistentCalls.ToArray())
                {
                    call.Invoke(args);
                }
            }
            return runtimeCalls == null ? Array.Empty<Delegate>() : runtimeCalls.ToArray();
        }

        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;

            public void Invoke(object[] args)
            {
                // A destroyed target is skipped, as in Unity.
                if (target == null)
                {
                    return;
                }
                foreach (object[] candidate in new[] { argument != null ? new[] { argument } : null, args, Array.Empty<object>() })
                {
                    if (candidate == null)
                    {
                        continue;
                    }
                    foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    {
                        object[] values = method.Name == methodName ? Convert(method.GetParameters(), candidate) : null;
                        if (values != null)
                        {
                            try
                            {
                                method.Invoke(target, values);
                            }
                            catch (TargetInvocationException e)
                            {
                                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                            }
                            return;
                        }
                    }
                }
                throw new InvalidOperationException("No matching method " + methodName + " on " + target.GetType().Name);
            }

            private static object[] Convert(ParameterInfo[] parameters, object[] values)
            {
                if (parameters.Length != values.Length)
                {
                    return null;
                }
                object[] result = new object[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    if (values[i] == null ? !type.IsValueType : type.IsInstanceOfType(values[i]))
                    {
                        result[i] = values[i];
                    }
                    else if (type.IsPrimitive && values[i] is IConvertible)
                    {
                        result[i] = System.Convert.ChangeType(values[i], type);
                    }
                    else
                    {
                        return null;
                    }
                }
                return result;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke(Array.Empty<object>()))
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke(new object[] { arg0 }))
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
