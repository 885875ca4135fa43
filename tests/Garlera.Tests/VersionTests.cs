/*
 * Checks the static version and licence queries, which need no optimizer instance.
 */
using Garlera.Optimizer;
using Xunit;

namespace Garlera.Tests;

public class VersionTests
{
    [Fact]
    public void VersionMatchesTheLibraryName()
    {
        // The major and minor numbers must agree with the version string.
        Assert.Equal(15, HxVersion.GetMajorVersionNumber());
        Assert.Equal(5, HxVersion.GetMinorVersionNumber());
        Assert.Equal("15.5", HxVersion.GetVersion());
        Assert.True(HxVersion.GetVersionCode() > 0);
        Assert.True(HxVersion.GetBuildDate() > 0);
        Assert.NotEqual("", HxVersion.GetPlatform());
        Assert.NotEqual("", HxVersion.GetCopyright());
        Assert.Contains("stand-in", HxVersion.GetInfo());
    }

    [Fact]
    public void LicenceContentClearsThePathAndGrantsNothing()
    {
        // Setting licence content clears the licence path, and this content grants a maximum
        // version code of 0.
        HxVersion.SetLicensePath("licence.dat");
        Assert.Equal("licence.dat", HxVersion.GetLicensePath());
        HxVersion.SetLicenseContent("content");
        Assert.Equal("content", HxVersion.GetLicenseContent());
        Assert.Equal("", HxVersion.GetLicensePath());
        Assert.Equal(0, HxVersion.GetLicenseMaxVersionCode());
        // Content is reset to null at the end because these settings are static and shared by
        // every test.
        HxVersion.SetLicenseContent(null);
    }
}
