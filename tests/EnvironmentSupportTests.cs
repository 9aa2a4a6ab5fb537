/*
 * Checks EnvironmentSupport.MeetsOrExceeds against the running OS: its own platform at its own
 * version or at 0.0 must pass, while one major version higher must fail, and so must
 * PlatformVersion.WINDOWS_7.
 */
using System;
using MefWallpaperAddin;
using Xunit;

public class EnvironmentSupportTests
{
  [Fact]
  public void MeetsOrExceedsNeedsThePlatformAndAtLeastItsVersion()
  {
    var os = Environment.OSVersion;
    Assert.True(EnvironmentSupport.MeetsOrExceeds(new PlatformVersion(os.Platform, os.Version)));
    Assert.True(EnvironmentSupport.MeetsOrExceeds(new PlatformVersion(os.Platform, new Version(0, 0))));
    Assert.False(EnvironmentSupport.MeetsOrExceeds(new PlatformVersion(os.Platform, new Version(os.Version.Major + 1, 0))));
    Assert.False(EnvironmentSupport.MeetsOrExceeds(PlatformVersion.WINDOWS_7));
  }
}
