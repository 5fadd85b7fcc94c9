// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): not Unity's code. Listeners added
// at run time are called in order on Invoke; a clone made by Instantiate starts with none, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        protected void Call(Action<Delegate> invoke)
        {
            foreach (var l in listeners.ToArray())
            {
                try { invoke(l); }
                catch (Exception ex) { StandIn.Engine.Report(ex); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Call(l => ((UnityAction)l)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => Call(l => ((UnityAction<T0>)l)(arg0));
    }
}
