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
        /// <summary>The inspector's void call on an event of any arity (UnityEditor's UnityEventTools.AddVoidPersistentListener).</summary>
        public void AddVoidPersistentListener(UnityAction call) { Add(call); }
        /// <summary>The inspector's call with a fixed string argument (UnityEditor's UnityEventTools.AddStringPersistentListener); the event's own argument is ignored.</summary>
        public void AddStringPersistentListener(UnityAction<string> call, string argument) { Add((UnityAction)new ArgumentCall(call, argument).Invoke); }
        /// <summary>The inspector's call with a fixed int argument (UnityEditor's UnityEventTools.AddIntPersistentListener).</summary>
        public void AddIntPersistentListener(UnityAction<int> call, int argument) { Add((UnityAction)new ArgumentCall(call, argument).Invoke); }
        /// <summary>The inspector's call with a fixed bool argument (UnityEditor's UnityEventTools.AddBoolPersistentListener).</summary>
        public void AddBoolPersistentListener(UnityAction<bool> call, bool argument) { Add((UnityAction)new ArgumentCall(call, argument).Invoke); }
        /// <summary>The inspector's call with a fixed float argument (UnityEditor's UnityEventTools.AddFloatPersistentListener).</summary>
        public void AddFloatPersistentListener(UnityAction<float> call, float argument) { Add((UnityAction)new ArgumentCall(call, argument).Invoke); }
        public int GetPersistentEventCount() { return persistent.Count; }

        sealed class ArgumentCall
        {
            readonly Delegate call; readonly object argument;
            public ArgumentCall(Delegate call, object argument) { this.call = call; this.argument = argument; }
            public void Invoke()
            {
                try { call.DynamicInvoke(argument); }
                catch (System.Reflection.TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
            public Delegate CloneFor(Dictionary<object, object> map) { return (UnityAction)new ArgumentCall(Retarget(call, map), argument).Invoke; }
        }
        protected void Fire(params object[] args)
        {
            foreach (Delegate d in persistent.Concat(runtime).ToList())
            {
                try { d.DynamicInvoke(d is UnityAction ? new object[0] : args); }   // a void inspector call ignores the event's argument
                catch (System.Reflection.TargetInvocationException ex) { Engine.Report(ex.InnerException); }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in persistent) copy.persistent.Add(d.Target is ArgumentCall a ? a.CloneFor(map) : Retarget(d, map));
            return copy;
        }

        /// <summary>The same call on the clone of its target, where the target was cloned.</summary>
        static Delegate Retarget(Delegate d, Dictionary<object, object> map)
        {
            return d.Target is Object o && map.TryGetValue(o, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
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
