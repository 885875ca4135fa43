using System;

namespace priletix
{
	/// <summary>
	/// Static members to retrieve the different versions of PrileTix
	/// </summary>
	public static class LSVersion
	{
		/// <summary>
		/// A single global attribute block is fetched in the static initializer, so the native
		/// library is loaded on first use of any member of this class.
		/// </summary>
		private static readonly IntPtr AttrsPtr = EntryPoint.LsGlobals();

		/// <summary>
		/// Returns the major version number.
		/// </summary>
		public static int GetMajorVersionNumber()
		{
			// None of these members check a handle, because they need no solver instance.
			return EntryPoint.LsAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("majorVersion"));
		}
		
		/// <summary>
		/// Major version number.
		/// </summary>
		public static int MajorVersionNumber => GetMajorVersionNumber();

		/// <summary>
		/// Returns the minor version number.
		/// </summary>
		public static int GetMinorVersionNumber()
		{
			return EntryPoint.LsAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("minorVersion"));
		}
		
		/// <summary>
		/// Minor version number.
		/// </summary>
		public static int MinorVersionNumber => GetMinorVersionNumber();
		
		/// <summary>
		/// Returns the compilation date.
		/// </summary>
		public static int GetBuildDate()
		{
			return EntryPoint.LsAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("buildDate"));
		}
		
		/// <summary>
		/// Compilation date.
		/// </summary>
		public static int BuildDate => GetBuildDate();
		
		/// <summary>
		/// Returns the target platform of the binary.
		/// </summary>
		public static string GetPlatform()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("platform"));
		}
		
		/// <summary>
		/// Target platform of the binary.
		/// </summary>
		public static string Platform => GetPlatform();

		/// <summary>
		/// Returns the full version string.
		/// </summary>
		public static string GetVersion()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("version"));
		}
		
		/// <summary>
		/// Full version string.
		/// </summary>
		public static string Version => GetVersion();

		/// <summary>
		/// Returns the version as an integer code.
		/// </summary>
		public static int GetVersionCode()
		{
			// Comes from its own native call, not from the global attribute block.
			return EntryPoint.LsVersionCode();
		}
		
		/// <summary>
		/// Version as an integer code.
		/// </summary>
		public static int VersionCode => GetVersionCode();

		/// <summary>
		/// Returns the copyright line.
		/// </summary>
		public static string GetCopyright()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("copyright"));
		}
		
		/// <summary>
		/// Copyright line.
		/// </summary>
		public static string Copyright => GetCopyright();
		
		/// <summary>
		/// Returns a string containing compilation info.
		/// </summary>
		public static string GetInfo()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, AttrsPtr, EntryPoint.EncodeString("info"));
		}
		
		/// <summary>
		/// String containing compilation info.
		/// </summary>
		public static string Info => GetInfo();

		/// <summary>
		/// Returns the current license path.
		/// </summary>
		public static string GetLicensePath()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, AttrsPtr,
				EntryPoint.EncodeString("licensePath"));
		}

		/// <summary>
		/// Sets the current license path.
		/// </summary>
		public static void SetLicensePath(string licensePath)
		{
			// Null is encoded with EncodeStringNoNull rather than EncodeString, because native
			// code receives a string even when the caller passes null.
			EntryPoint.LsAttrsSetString(AttrsPtr, EntryPoint.EncodeString("licensePath"),
				EntryPoint.EncodeStringNoNull(licensePath));
		}
		
		/// <summary>
		/// License path.
		/// </summary>
		public static string LicensePath
		{
			get => GetLicensePath();
			// Setting the property writes the global attribute straight away and affects every
			// later use of the library.
			set => SetLicensePath(value);
		}

		/// <summary>
		/// Returns the current license content.
		/// </summary>
		public static string GetLicenseContent()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsAttrsGetString, AttrsPtr,
				EntryPoint.EncodeString("licenseContent"));
		}

		/// <summary>
		/// Sets the current license content.
		/// </summary>
		public static void SetLicenseContent(string licenseContent)
		{
			// Same encoding rule as SetLicensePath, so null input still reaches native code as a
			// string.
			EntryPoint.LsAttrsSetString(AttrsPtr, EntryPoint.EncodeString("licenseContent"),
				EntryPoint.EncodeStringNoNull(licenseContent));
		}

		public static string LicenseContent
		{
			get => GetLicenseContent();
			set => SetLicenseContent(value);
		}
	}
}
