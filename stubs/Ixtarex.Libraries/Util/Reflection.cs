// Stand-in of the maker's general library (Ixtarex.Util): reflection helpers.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public static class SuperActivator
    {
        public static object CreateInstance(Type type, params object[] args)
        {
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }
    }

    public static class MoreReflection
    {
        public static string GetCaller([CallerMemberName] string member = "")
        {
            return member;
        }

        public static FieldOrPropertyInfo[] GetFieldsOrProperties(Type type, BindingFlags flags)
        {
            return type.GetFields(flags).Select(f => new FieldOrPropertyInfo(f))
                .Concat(type.GetProperties(flags).Select(p => new FieldOrPropertyInfo(p))).ToArray();
        }

        public static FieldOrPropertyInfo GetFieldOrProperty(Type type, string name, BindingFlags flags)
        {
            // tween settings name members in lower camel case ("alpha", "scaleX")
            flags |= BindingFlags.IgnoreCase;
            // and Flash's "rotation", which turns about the Z axis
            if (string.Equals(name, "rotation", StringComparison.OrdinalIgnoreCase) && type.GetProperty("RotationZ", flags) != null)
                name = "RotationZ";
            var propertyInfo = type.GetProperty(name, flags);
            if (propertyInfo != null)
                return new FieldOrPropertyInfo(propertyInfo);
            var fieldInfo = type.GetField(name, flags);
            // A name the type lacks gives an info that reads null and writes nothing (tween settings may name no member of the target).
            return new FieldOrPropertyInfo(fieldInfo);
        }
    }

    /// <summary>A fieldInfo or a propertyInfo, read and written the same way.</summary>
    public class FieldOrPropertyInfo
    {
        private readonly FieldInfo fieldInfo;
        private readonly PropertyInfo propertyInfo;

        public FieldOrPropertyInfo(FieldInfo fieldInfo)
        {
            this.fieldInfo = fieldInfo;
        }

        public FieldOrPropertyInfo(PropertyInfo propertyInfo)
        {
            this.propertyInfo = propertyInfo;
        }

        public MemberInfo Member => (MemberInfo)propertyInfo ?? fieldInfo;
        public string Name => Member?.Name;
        public bool IsProperty => propertyInfo != null;
        public Type FieldOrPropertyType => propertyInfo != null ? propertyInfo.PropertyType : fieldInfo?.FieldType ?? typeof(object);

        public object GetValue(object target)
        {
            return propertyInfo != null ? propertyInfo.GetValue(target) : fieldInfo?.GetValue(target);
        }

        public void SetValue(object target, object value)
        {
            // A number written to a member of another simple type (a flag, an integer) is converted to it.
            if (value is IConvertible && FieldOrPropertyType.IsPrimitive && value.GetType() != FieldOrPropertyType)
                value = Convert.ChangeType(value, FieldOrPropertyType);
            if (propertyInfo != null)
                propertyInfo.SetValue(target, value);
            else
                fieldInfo?.SetValue(target, value);
        }

        public override bool Equals(object obj)
        {
            return obj is FieldOrPropertyInfo other && Equals(Member, other.Member);
        }

        public override int GetHashCode()
        {
            return Member.GetHashCode();
        }
    }

    /// <summary>A node that raises routed events (the sender of a routed event).</summary>
    public interface IRoutedEventNode
    {
    }
}
