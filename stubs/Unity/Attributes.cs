// Stand-in for Unity's inspector and component attributes used by the scripts ([SerializeField], [Range], [Header], [RequireComponent]).
using System;

namespace UnityEngine
{
    /// <summary>Serialize this member even though it is not public. (The scripts also put it on properties.)</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Base of the attributes that only change how the inspector draws a field.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    /// <summary>The inspector shows the field as a slider between min and max; nothing is enforced at run time.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>The component needs these components on its GameObject.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
        }
        /// <summary>The required types that were given, in order.</summary>
        public Type[] types
        {
            get
            {
                var list = new System.Collections.Generic.List<Type>();
                if (m_Type0 != null) list.Add(m_Type0);
                if (m_Type1 != null) list.Add(m_Type1);
                if (m_Type2 != null) list.Add(m_Type2);
                return list.ToArray();
            }
        }
    }
}
