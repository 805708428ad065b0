// Stand-in for Xamarin.Android's Java.Interop.TypeManager (Mono.Android), which NuGet does not serve.
using System;
using System.Collections.Generic;

namespace Java.Interop
{
    /// <summary>Maps Java type names to managed types.</summary>
    public static class TypeManager
    {
        static readonly Dictionary<string, List<Converter<string, Type>>> packageLookup =
            new Dictionary<string, List<Converter<string, Type>>>(StringComparer.Ordinal);

        /// <summary>
        /// Registers, for each JNI package name (e.g. "org/tensorflow"), the converter that turns a
        /// JNI class name in that package into a managed type. packages[i] goes with lookups[i].
        /// </summary>
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (packageLookup) {
                for (int i = 0; i < packages.Length; i++) {
                    if (!packageLookup.TryGetValue(packages[i], out var list))
                        packageLookup.Add(packages[i], list = new List<Converter<string, Type>>());
                    list.Add(lookups[i]);
                }
            }
        }

        /// <summary>
        /// Finds javaType in mappings, an array of "javaType:ManagedTypeName, Assembly" entries sorted
        /// by javaType (ordinal), by binary search. Returns the part after the ':' or null.
        /// </summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            int lo = 0, hi = mappings.Length - 1;
            while (lo <= hi) {
                int mid = lo + (hi - lo) / 2;
                string entry = mappings[mid];
                int sep = entry.IndexOf(':');
                if (sep < 0)
                    throw new ArgumentException($"Mapping '{entry}' has no ':' separator.", nameof(mappings));

                int cmp = string.CompareOrdinal(entry.Substring(0, sep), javaType);
                if (cmp == 0)
                    return entry.Substring(sep + 1);
                if (cmp < 0)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return null;
        }
    }
}
