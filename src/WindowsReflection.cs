using System;

namespace MefWallpaperAddin
{
  public static class EnvironmentSupport
  {
    /// <summary>
    /// Not read anywhere; the check below uses PlatformVersion.WINDOWS_7 instead.
    /// </summary>
    static Version WINDOWS_7_VERSION = new Version(6, 1);
    
    static OperatingSystem os = null;
    
    static EnvironmentSupport()
    {
        os = Environment.OSVersion;
    }
    /// <summary>
    /// Returns true if we are running on the platform 
    /// specified by the platformVersion parameter.
    /// </summary>
    public static bool MeetsOrExceeds(PlatformVersion platformVersion)
    {
        // Both the platform family and the version must match. A newer version on a different
        // PlatformID still returns false.
        if (os.Platform != platformVersion.PlatformID
            || os.Version < platformVersion.Version)
            return false;
        return true;
    }
  }
  public class PlatformVersion
  {
      public Version Version { get; private set; }
      public PlatformID PlatformID { get; private set; }

      public PlatformVersion(PlatformID platform, Version version)
      {
          this.PlatformID = platform;
          this.Version = version;
      }

      /// <summary>
      /// Windows 7 reports itself as NT version 6.1.
      /// </summary>
      public static PlatformVersion WINDOWS_7 = 
          new PlatformVersion(PlatformID.Win32NT, new Version(6, 1));
  }
}
