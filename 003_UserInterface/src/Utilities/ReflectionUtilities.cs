using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Looks up and calls members by name, for commands written as text (tutorial steps) and for
    /// lists built from constants.
    /// </summary>
    public static class ReflectionUtilities
    {
        /// <summary>
        /// The public or private instance or static method of that name on the type named
        /// typeName (searched in this assembly); null when either is missing.
        /// </summary>
        public static MethodInfo GetMethodInfo(string typeName, string methodName)
        {
            if (string.IsNullOrEmpty(typeName) || string.IsNullOrEmpty(methodName))
            {
                return null;
            }
            Type type = typeof(ReflectionUtilities).Assembly.GetType(typeName) ?? Type.GetType(typeName);
            return type?.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        /// <summary>
        /// Calls method on target with the text arguments turned into the parameter types (enums by
        /// name, numbers in invariant culture). A missing argument takes the parameter's default
        /// value; extra arguments are ignored.
        /// </summary>
        public static object InvokeMethod(object target, MethodInfo method, string[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args == null || i >= args.Length)
                {
                    values[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (type.IsValueType ? Activator.CreateInstance(type) : null);
                }
                else if (type == typeof(string) || type == typeof(object))
                {
                    values[i] = args[i];
                }
                else if (type.IsEnum)
                {
                    values[i] = Enum.Parse(type, args[i], true);
                }
                else
                {
                    values[i] = Convert.ChangeType(args[i], Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
                }
            }
            return method.Invoke(method.IsStatic ? null : target, values);
        }

        /// <summary>
        /// The values of the constants of type T declared on type, in declaration order.
        /// </summary>
        public static List<T> GetConstantsValues<T>(Type type)
        {
            List<T> values = new List<T>();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if (field.IsLiteral && !field.IsInitOnly && field.FieldType == typeof(T))
                {
                    values.Add((T)field.GetRawConstantValue());
                }
            }
            return values;
        }
    }
}
