// Stand-in for UnityEngine.Events: UnityEvent and UnityAction. Listeners added while a scene or
// prefab is being built count as the inspector's (persistent): Instantiate copies them, pointed at
// the clone's objects. Listeners added at run time are not copied. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> persistent = new List<Delegate>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        protected void Add(Delegate d) { (Engine.building > 0 ? persistent : runtime).Add(d); }
        protected void Remove(Delegate d)
        {
            int i = runtime.FindLastIndex(x => x.Equals(d));
            if (i >= 0) runtime.RemoveAt(i);
            else { i = persistent.FindLastIndex(x => x.Equals(d)); if (i >= 0) persistent.RemoveAt(i); }
        }
        public void RemoveAllListeners() { runtime.Clear(); }
        public int GetPersistentEventCount() { return persistent.Count; }
        protected void Fire(params object[] args)
        {
            foreach (Delegate d in persistent.Concat(runtime).ToList())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException ex) { Engine.Report(ex.InnerException); }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in persistent)
            {
                if (d.Target is Object o && map.TryGetValue(o, out object target))
                    copy.persistent.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else copy.persistent.Add(d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Fire(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Fire(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Fire(arg0, arg1); }
    }
}
