// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent (runtime listeners, and persistent ones that the host adds
// as the Inspector wires them; Instantiate carries the persistent ones into a clone, bound to the clone's counterpart of their target).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    public abstract class UnityEventBase<TAction> where TAction : System.Delegate
    {
        protected readonly List<TAction> listeners = new List<TAction>();
        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public void AddListener(TAction call) => listeners.Add(call);
        public void RemoveListener(TAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        // Host only: what Unity's editor does with UnityEventTools.AddPersistentListener (the call's target is an Object)
        public void AddPersistentListener(TAction call) =>
            persistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });

        // As Unity does, the persistent calls first, then the runtime ones
        protected TAction[] calls => persistentCalls
            .Select(x => (TAction)System.Delegate.CreateDelegate(typeof(TAction), x.target, x.methodName))
            .Concat(listeners).ToArray();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var call in calls) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in calls) call(arg0);
        }
    }
}
