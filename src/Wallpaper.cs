using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Drawing;
using System.IO;

namespace MefWallpaperAddin {

  public enum WallpaperStyle {
    Tile,
    Center,
    Stretch,
    Fill,
    Fit
  }

  public class Wallpaper {
    const int SPI_SETDESKWALLPAPER = 20;
    const int SPIF_UPDATEINIFILE = 0x01;
    const int SPIF_SENDWININICHANGE = 0x02;
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

    public static string ExportAsBitmap(string filename)
    {
      // Image.FromFile keeps the source file locked until the bitmap is disposed, which the using
      // does once it is saved; the cast fails if the file does not decode to a Bitmap.
      using (Bitmap bmp = (Bitmap)Image.FromFile(filename))
        return ExportAsBitmap(bmp);
    }

    public static string ExportAsBitmap(Bitmap bmp)
    { 
      // save to pictures folder so they can find and reuse the image
      var picsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
      // A fixed file name, so each export overwrites the previous one instead of piling up copies.
      var dest = Path.Combine(picsPath, "Wallpaper.bmp");
      // Saving over a file that is already Hidden is refused, so the attribute is cleared first.
      if (File.Exists(dest))
        File.SetAttributes(dest, FileAttributes.Normal);
      bmp.Save(dest, System.Drawing.Imaging.ImageFormat.Bmp);
      File.SetAttributes(dest, FileAttributes.Hidden);
      return dest;
    }

    public static void SetWallpaper(string filename, WallpaperStyle style)
    {
      // OpenSubKey returns null if the key is missing, and then the first SetValue throws.
      RegistryKey key = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", true);
      // The two registry values must be written before SystemParametersInfo is called, because
      // that call is what makes the desktop reread them.
      switch (style)
      {
        case WallpaperStyle.Tile :
          key.SetValue(@"WallpaperStyle", "0"); 
          key.SetValue(@"TileWallpaper", "1");
          break;
        case WallpaperStyle.Center :
          key.SetValue(@"WallpaperStyle", "0"); 
          key.SetValue(@"TileWallpaper", "0"); 
          break;
        case WallpaperStyle.Stretch :
          key.SetValue(@"WallpaperStyle", "2"); 
          key.SetValue(@"TileWallpaper", "0");
          break;
        case WallpaperStyle.Fit:
          key.SetValue(@"WallpaperStyle", "6");
          key.SetValue(@"TileWallpaper", "0");
          break;
        case WallpaperStyle.Fill:
          key.SetValue(@"WallpaperStyle", "10");
          key.SetValue(@"TileWallpaper", "0");
          break;
      }
      key.Close();
      // UPDATEINIFILE persists the choice and SENDWININICHANGE broadcasts it, so open windows pick
      // up the new wallpaper.
      SystemParametersInfo(SPI_SETDESKWALLPAPER, 
          0, filename, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
    }
  }
}
