/*
 * Maps Java class names in one Java package to managed types for TypeManager. RegisterPackages
 * hands TypeManager the package name and a converter; on each call the converter builds its
 * mapping table if needed and resolves the class name through Lookup.
 */
#pragma warning disable 1591

using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {
		static string[] package_com_talranor_cytara_ralvelia_springfabmenu_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages(
					new string[]{
						"com/talranor/cytara/ralvelia/springfabmenu",
					},
					new Converter<string, Type>[]{
						new Converter <string, Type> (lookup_com_talranor_cytara_ralvelia_springfabmenu_package),
					}
			);
		}

		static Type
		Lookup (string[] mappings, string javaType)
		{
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			// No mapping found yields null, which also avoids passing null to Type.GetType, which
			// would throw.
			if (t == null)
				return null;
			return Type.GetType (t);
		}

		static Type
		lookup_com_talranor_cytara_ralvelia_springfabmenu_package (string klass)
		{
			// The table is built on the first lookup and reused afterwards.
			if (package_com_talranor_cytara_ralvelia_springfabmenu_mappings == null) {
				package_com_talranor_cytara_ralvelia_springfabmenu_mappings = new string[] {
					"com/talranor/cytara/ralvelia/springfabmenu/SpringFabMenu:Talranor.Cytara.Ralvelia.Lib.SpringFabMenu",
					"com/talranor/cytara/ralvelia/springfabmenu/SpringFabMenu$SpringFabMenuBehavior:Talranor.Cytara.Ralvelia.Lib.SpringFabMenu/SpringFabMenuBehavior",
				};
			}
			return Lookup (package_com_talranor_cytara_ralvelia_springfabmenu_mappings, klass);
		}
	}
}
