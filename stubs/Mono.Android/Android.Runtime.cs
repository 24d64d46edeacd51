// Stand-in for the Android runtime's Android.Runtime namespace: the Java name that a binding class
// is registered under, and the type manager that keeps the bindings' package tables and turns a
// Java class name into its managed binding type.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool DoNotGenerateAcw { get; set; }
    }

    public static class TypeManager
    {
        private static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
            {
                for (var i = 0; i < packages.Length; i++)
                    TypeManager.packages[packages[i]] = lookups[i];
            }
        }

        /// <summary>
        /// An entry is "java/name:Managed.Name", a nested type's outer and inner names joined by
        /// '/'. Gives the managed name as Type.GetType reads it, or null for a name not in the table.
        /// </summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
            {
                var colon = mapping.IndexOf(':');
                if (colon == javaType.Length && mapping.StartsWith(javaType, StringComparison.Ordinal))
                    return mapping.Substring(colon + 1).Replace('/', '+');
            }

            return null;
        }

        /// <summary>
        /// The managed type of a Java class, through the table registered for its package; null
        /// where no table or entry has it.
        /// </summary>
        public static Type FindManagedType(string javaType)
        {
            var slash = javaType.LastIndexOf('/');
            Converter<string, Type> lookup;
            lock (packages)
            {
                if (slash < 0 || !packages.TryGetValue(javaType.Substring(0, slash), out lookup))
                    return null;
            }

            return lookup(javaType);
        }
    }
}
