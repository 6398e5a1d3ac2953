/*
 * Builds the product version string from static parts and separately reads the assembly's file
 * version.
 */
using System.Reflection;
using System.Diagnostics;

namespace Talberen.Composer {
	public class ComposerVersion {
		public static string version = "11.0.1";
		public static string revision = "80682";
		public static string suffix = " - GA Hotfix 4";

		public static string GetVersion() {
			// The suffix is appended without a separator and carries its own leading space.
			return version + "." + revision + suffix;
		}

		public static string GetAssemblyFileVersion() {
			return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
		}
	}
}
