// Stand-in for Unity's UnityEvent and UnityAction: listeners added in code, called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not part of the serialized event (Unity does not copy them either).
        [NonSerialized] private List<Delegate> calls;

        protected void AddCall(Delegate call)
        {
            if (calls == null)
                calls = new List<Delegate>();
            calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (calls != null)
                calls.RemoveAll(c => c != null && c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            if (calls != null)
                calls.Clear();
        }

        // A copy, so listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] Calls()
        {
            return calls == null ? new Delegate[0] : calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
                ((UnityAction)call)?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
                ((UnityAction<T0>)call)?.Invoke(arg0);
        }
    }
}
