// Stand-in for Unity's UnityEvent and UnityAction: listeners added in code, called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not part of the serialized event (Unity does not copy them either).
        [NonSerialized] private List<UnityAction> calls;

        public void AddListener(UnityAction call)
        {
            if (calls == null)
                calls = new List<UnityAction>();
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            if (calls != null)
                calls.Clear();
        }

        // A copy, so listeners added or removed while invoking take effect on the next Invoke.
        public void Invoke()
        {
            if (calls == null)
                return;
            foreach (UnityAction call in calls.ToArray())
                call?.Invoke();
        }
    }
}
