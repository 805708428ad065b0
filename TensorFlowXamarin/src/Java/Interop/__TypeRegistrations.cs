/*
 * Registers no Java packages with the type manager, and maps a Java type name to a .NET Type
 * through a string mapping table.
 */
using System.Runtime.CompilerServices;

namespace Java.Interop {
	internal class __TypeRegistrations {
		public static void RegisterPackages()
		{
			global::Java.Interop.TypeManager.RegisterPackages (
					new string[]{ },
					new global::System.Converter<string, global::System.Type>[]{ });
		}

		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			var type = global::Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
			// When the table has no entry for the Java type, null is returned before Type.GetType
			// is ever called.
			if (type == null)
				return null;

			return global::System.Type.GetType (type);
		}
	}
}
