using System;
using System.Runtime.CompilerServices;
namespace Garlera.Optimizer
{
    /// <summary>  
    /// Version of Garlera.    
    /// </summary>
    public static class HxVersion
    {
        /// <summary>  
        /// Retrieve the value of the major version number.  
        /// </summary>  
        public static int GetMajorVersionNumber()
        {
            // Each call queries the native attributes anew; no value is cached on the managed
            // side, so a value changed natively is seen on the next read.
            return EntryPoint.HxAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("majorVersion"));
        }

        /// <summary>  
        /// Retrieve the value of the minor version number.  
        /// </summary>  
        public static int GetMinorVersionNumber()
        {
            return EntryPoint.HxAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("minorVersion"));
        }

        /// <summary>  
        /// Retrieve the build date.
        /// </summary>  
        public static int GetBuildDate()
        {
            return EntryPoint.HxAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("buildDate"));
        }

        /// <summary>  
        /// Retrieve the platform name. 
        /// </summary>  
        public static string GetPlatform()
        {
            // String attributes go through RetrieveString with the native getter passed as a
            // delegate, instead of calling HxAttrsGetString directly as the integer reads call
            // HxAttrsGetInt.
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, AttrsPtr, EntryPoint.EncodeString("platform"));
        }

        /// <summary>  
        /// Retrieve the version string. 
        /// </summary>  
        public static string GetVersion()
        {
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, AttrsPtr, EntryPoint.EncodeString("version"));
        }

        /// <summary>  
        /// Retrieve the version code.
        /// </summary>  
        public static int GetVersionCode()
        {
            // This is the only reader that calls a dedicated native function instead of looking up
            // a named attribute on the global handle.
            return EntryPoint.HxVersionCode();
        }

        /// <summary>  
        /// Retrieve the copyright string.  
        /// </summary>  
        public static string GetCopyright()
        {
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, AttrsPtr, EntryPoint.EncodeString("copyright"));
        }

        /// <summary>  
        /// Retrieve the version description string.  
        /// </summary>  
        public static string GetInfo()
        {
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, AttrsPtr, EntryPoint.EncodeString("info"));
        }

        /// <summary>  
        /// Provides the path to the license file.  
        /// The default value is null.  
        /// This value is ignored if you provide a license content with the property #licenseContent. 
        /// </summary>  
        public static string GetLicensePath()
        {
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, AttrsPtr, EntryPoint.EncodeString("licensePath"));
        }

        /// <summary>  
        /// Provides the path to the license file.  
        /// The default value is null.  
        /// This value is ignored if you provide a license content with the property #licenseContent.  
        /// If #licensePath is set to a non-null value then :  
        /// * The solver looks first in the current working directory for the license file.  
        /// * If not found in the current working directory then the solver will look in the installation directory.  
        /// </summary>  
        public static void SetLicensePath(string licensePath)
        {
            // The attribute name goes through EncodeString while the value goes through
            // EncodeStringNoNull, so a null path is passed on rather than rejected here. Per the
            // summary, this path has no effect once a license content is set.
            EntryPoint.HxAttrsSetString(AttrsPtr, EntryPoint.EncodeString("licensePath"), EntryPoint.EncodeStringNoNull(licensePath));
        }

        /// <summary>  
        /// Retrieve the license content.  
        /// </summary>  
        public static string GetLicenseContent()
        {
            return EntryPoint.RetrieveString(EntryPoint.HxAttrsGetString, AttrsPtr, EntryPoint.EncodeString("licenseContent"));
        }

        /// <summary>  
        /// You can provide the content of the license, instead of providing a path to the license.    
        /// This option can be handy when you run garlera from a file that is not related to a local directory, for instance when running from cplex's interface or from a file transfer protocol (ssh, ftp,...).  
        /// You need to add the content of the license file (your readable_license.txt) as the value of #setLicenseContent.  
        /// If you need to change the content of the license later on during the resolution, you can still override the value of the content again. This is useful if you need to change the version of the license on the fly.  
        /// When setting a non-null content, the license path is set to null.  
        /// </summary>  
        public static void SetLicenseContent(string licenseContent)
        {
            // EncodeStringNoNull is used here, unlike the attribute name, so that a null argument
            // still reaches the native setter as an encoded value. Per the summary, a non-null
            // content clears the license path, so setting the content after the path makes the
            // path irrelevant.
            EntryPoint.HxAttrsSetString(AttrsPtr, EntryPoint.EncodeString("licenseContent"), EntryPoint.EncodeStringNoNull(licenseContent));
        }

        /// <summary>  
        /// Retrieve the maximum supported version code of the license.  
        /// </summary>  
        public static int GetLicenseMaxVersionCode()
        {
            // Compare this value with the version code to check whether the license covers the
            // running solver.
            return EntryPoint.HxAttrsGetInt(AttrsPtr, EntryPoint.EncodeString("licenseMaxVersionCode"));
        }

        /// <summary>  
        /// Retrieve the expiration date of the license.  
        /// </summary>  
        public static DateTime GetLicenseExpirationDate()
        {
            // The native value is read as a count of whole seconds since the Unix epoch; it is
            // widened to long so the seconds-to-ticks multiplication below works in 64 bits.
            long expirationDateTimestamp = EntryPoint.HxAttrsGetLong(AttrsPtr, EntryPoint.EncodeString("licenseExpirationDate"));
            // The epoch is built with Local kind, so the result is labelled local time rather than
            // UTC and no time zone offset is applied to the stored seconds.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Local);
            // Seconds are scaled to ticks before adding, e.g. 86400 seconds becomes 864000000000
            // ticks, which is exactly one day after the epoch. AddTicks throws if the result falls
            // outside the DateTime range.
            return dt.AddTicks(expirationDateTimestamp * TimeSpan.TicksPerSecond);
        }

        /// <summary>  
        /// Property version of #GetMajorVersionNumber.  
        /// </summary>  
        public static int MajorVersionNumber { get { return GetMajorVersionNumber(); } }

        /// <summary>  
        /// Property version of #GetMinorVersionNumber.  
        /// </summary>  
        public static int MinorVersionNumber { get { return GetMinorVersionNumber(); } }

        /// <summary>  
        /// Property version of #GetBuildDate.  
        /// </summary>  
        public static int BuildDate { get { return GetBuildDate(); } }

        /// <summary>  
        /// Property version of #GetPlatform.  
        /// </summary>  
        public static string Platform { get { return GetPlatform(); } }

        /// <summary>  
        /// Property version of #GetVersion.  
        /// </summary>  
        public static string Version { get { return GetVersion(); } }

        /// <summary>  
        /// Property version of #GetVersionCode.  
        /// </summary>  
        public static int VersionCode { get { return GetVersionCode(); } }

        /// <summary>  
        /// Property version of #GetCopyright.  
        /// </summary>  
        public static string Copyright { get { return GetCopyright(); } }

        /// <summary>  
        /// Property version of #GetInfo.  
        /// </summary>  
        public static string Info { get { return GetInfo(); } }

        /// <summary>  
        /// Property version of #GetLicensePath and #SetLicensePath.  
        /// </summary>  
        public static string LicensePath { get { return GetLicensePath(); } set { SetLicensePath(value); } }

        /// <summary>   
        /// Property version of #GetLicenseContent and #SetLicenseContent.  
        /// </summary>  
        public static string LicenseContent { get { return GetLicenseContent(); } set { SetLicenseContent(value); } }

        /// <summary>  
        /// Property version of #GetLicenseMaxVersionCode.  
        /// </summary>  
        public static int LicenseMaxVersionCode { get { return GetLicenseMaxVersionCode(); } }

        /// <summary>  
        /// Property version of #GetLicenseExpirationDate.  
        /// </summary>  
        public static DateTime LicenseExpirationDate { get { return GetLicenseExpirationDate(); } }

        /// <summary>
        /// Every accessor in this class reads or writes through this one handle, fetched once when
        /// the class is first used; all getters and setters therefore share the same process-wide
        /// attribute set.
        /// </summary>
        static readonly IntPtr AttrsPtr = EntryPoint.HxGlobals();
    }
}
