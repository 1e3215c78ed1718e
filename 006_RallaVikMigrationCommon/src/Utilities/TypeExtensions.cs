using System;
using System.Reflection;
using System.Windows;

namespace RallaVik.Migration.Common.Utilities
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The dependency property held in the type's public static field of that name.
        /// </summary>
        public static DependencyProperty GetDependencyProperty(this Type type, string fieldName)
        {
            return type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as DependencyProperty;
        }
    }
}
