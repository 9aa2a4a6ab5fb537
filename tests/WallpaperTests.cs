/*
 * Tests Wallpaper's two static calls. SetWallpaper is checked through the two registry values it
 * leaves under the current user's Desktop key for each style. ExportAsBitmap is checked through
 * the path and pixel size of the file it returns.
 */
using System;
using System.Drawing;
using System.IO;
using MefWallpaperAddin;
using Microsoft.Win32;
using Xunit;

public class WallpaperTests
{
  [Fact]
  public void SetWallpaperWritesEachStylesRegistryValues()
  {
    // Windows always has this key; Mono's own registry store starts without it.
    Registry.CurrentUser.CreateSubKey("Control Panel\\Desktop").Close();
    // Each tuple holds a style, then the WallpaperStyle string and the TileWallpaper string
    // expected for it; only Tile sets TileWallpaper to "1".
    var expected = new[]
    {
      Tuple.Create(WallpaperStyle.Tile, "0", "1"),
      Tuple.Create(WallpaperStyle.Center, "0", "0"),
      Tuple.Create(WallpaperStyle.Stretch, "2", "0"),
      Tuple.Create(WallpaperStyle.Fill, "10", "0"),
      Tuple.Create(WallpaperStyle.Fit, "6", "0"),
    };
    foreach (var style in expected)
    {
      // Throws unless the call reaches the user32 stand-in.
      Wallpaper.SetWallpaper("/tmp/wallpaper.jpg", style.Item1);
      // A fresh handle reads what SetWallpaper stored and closed.
      using (var desktop = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop"))
      {
        Assert.Equal(style.Item2, desktop.GetValue("WallpaperStyle"));
        Assert.Equal(style.Item3, desktop.GetValue("TileWallpaper"));
      }
    }
  }

  [Fact]
  public void ExportAsBitmapSavesWallpaperBmpInMyPictures()
  {
    var pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
    // The test creates the folder itself because it may not exist on the host running the test.
    Directory.CreateDirectory(pictures);
    // A uniquely named 40 by 30 PNG in the temp folder serves as the source, so runs do not
    // collide.
    var source = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
    using (var image = new Bitmap(40, 30))
      image.Save(source, System.Drawing.Imaging.ImageFormat.Png);

    // The returned path must be the fixed name Wallpaper.bmp in My Pictures, whatever the source
    // was called; the matching size shows the image itself was written.
    var dest = Wallpaper.ExportAsBitmap(source);

    Assert.Equal(Path.Combine(pictures, "Wallpaper.bmp"), dest);
    using (var exported = new Bitmap(dest))
      Assert.Equal(new Size(40, 30), exported.Size);
  }
}
