// Stand-in of the maker's aspect library (Ixtarex.Aspects): what the woven fast-access code calls, and the aspect attributes (markers only).
using System;

namespace Ixtarex.Aspects
{
    public interface IFastAccess
    {
        void SetFastValue(int token, int level, object value);

        object GetFastValue(int token, int level);
    }

    public struct FastTokenKey : IEquatable<FastTokenKey>
    {
        public FastTokenKey(string type, string member)
        {
            Type = type;
            Member = member;
        }

        public string Type { get; }
        public string Member { get; }

        public bool Equals(FastTokenKey other)
        {
            return Type == other.Type && Member == other.Member;
        }

        public override bool Equals(object obj)
        {
            return obj is FastTokenKey other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Type, Member);
        }

        public override string ToString()
        {
            return Type + "::" + Member;
        }
    }

    public class FastAccessException : Exception
    {
        public FastAccessException(int token) : base($"No fast access member for token {token}")
        {
            Token = token;
        }

        public int Token { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FastAccessAttribute : Attribute
    {
        public FastAccessAttribute()
        {
        }

        public FastAccessAttribute(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
        public string Name { get; set; }
        public int Token { get; set; }
        public Type[] Dependents { get; set; }
        public string[] PropertyName { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class WeaveAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class Go0Attribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class NativeClassStartAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AccessedThroughAttribute : Attribute
    {
        public AccessedThroughAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AspectFastTokenAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AddTrackingAttribute : Attribute
    {
    }

    public enum ModifiesAccessMode
    {
        Replace,
        Extend,
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ModifiesAccessAttribute : Attribute
    {
        public ModifiesAccessAttribute(ModifiesAccessMode mode)
        {
            Mode = mode;
        }

        public ModifiesAccessMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class NeedsParentEntityAccessAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FastAccessProviderAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FastAccessOverrideAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FastAccessInitializerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FastAccessFieldsAttribute : Attribute
    {
        public FastAccessFieldsAttribute(string fields)
        {
            Fields = fields;
        }

        public string Fields { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ImplementsAttribute : Attribute
    {
        public ImplementsAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class AspectAttribute : Attribute
    {
        public AspectAttribute()
        {
        }

        public AspectAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public static class Aspect
    {
        [AttributeUsage(AttributeTargets.All)]
        public class ReplacementTargetAttribute : Attribute
        {
            public ReplacementTargetAttribute(Type type)
            {
                Type = type;
            }

            public Type Type { get; }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PropertiesAttribute : Attribute
    {
        public string Attributes { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class IFastAccessAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AllowNullLiteralAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HasFastAccessAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AsLinkAttribute : Attribute
    {
        public AsLinkAttribute(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AllowBindUpdatePropertiesOnAwakeAttribute : Attribute
    {
    }
    [AttributeUsage(AttributeTargets.All)]
    public class GoAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FastAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class InjectAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class BindAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DuplicateModifyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ComponentTemplateAttribute : Attribute
    {
        public ComponentTemplateAttribute(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; }
    }
}
