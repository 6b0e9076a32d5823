// Stand-in for the Unity engine (UnityEngine.Events): plain replacement so the game's scripts run; not a rebuild.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time, called in the order added.</summary>
    public abstract class UnityEventBase
    {
        readonly List<Delegate> _calls = new List<Delegate>();

        public void RemoveAllListeners() => _calls.Clear();
        protected void Add(Delegate call) => _calls.Add(call);
        protected void Remove(Delegate call) => _calls.RemoveAll(c => c.Equals(call));
        /// <summary>A copy, so listeners added or removed during Invoke take effect from the next one.</summary>
        protected Delegate[] Calls() => _calls.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}
