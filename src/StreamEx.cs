using System;
using System.Linq;
using System.IO;

namespace MefWallpaperAddin
{
  /// <summary>
  /// Source: http://stackoverflow.com/questions/230128/best-way-to-copy-between-two-stream-instances-c
  /// </summary>
  public static class StreamEx
  {
    public static void CopyTo(this Stream src, Stream dest)
    {
      // With 100 bytes left the buffer is 100 bytes; with 1 MB left it is 8192; a non-seekable
      // source uses 8192.
      int size = (src.CanSeek) ? Math.Min((int)(src.Length - src.Position), 0x2000) : 0x2000;
      byte[] buffer = new byte[size];
      int n;
      do
      {
        n = src.Read(buffer, 0, buffer.Length);
        // The loop ends on a zero-byte read, after writing zero bytes.
        dest.Write(buffer, 0, n);
      } while (n != 0);
    }

    public static void CopyTo(this MemoryStream src, Stream dest)
    {
      // Neither stream's position moves on the source side; src.Position is not advanced.
      dest.Write(src.GetBuffer(), (int)src.Position, (int)(src.Length - src.Position));
    }

    public static void CopyTo(this Stream src, MemoryStream dest)
    {
      if (src.CanSeek)
      {
        int pos = (int)dest.Position;
        // For example, dest.Position 10 with 50 bytes left sizes dest to 60, and the reads fill
        // bytes 10 to 59 in place.
        int length = (int)(src.Length - src.Position) + pos;
        dest.SetLength(length);

        while (pos < length)
          pos += src.Read(dest.GetBuffer(), pos, length - pos);
      }
      else
        CopyTo(src, (Stream)dest);
    }
  }
}
