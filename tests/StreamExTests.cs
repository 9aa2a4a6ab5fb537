using System.IO;
using System.IO.Compression;
using System.Linq;
using MefWallpaperAddin;
using Xunit;

public class StreamExTests
{
  static readonly byte[] Data = Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray();

  [Fact]
  public void CopyToCopiesWhatIsLeftFromEachOverloadsPosition()
  {
    // Stream to Stream, seekable: from the source's position on, past one 0x2000 buffer.
    Stream seekable = new MemoryStream(Data) { Position = 100 };
    Stream copy = new MemoryStream();
    StreamEx.CopyTo(seekable, copy);
    Assert.Equal(Data.Skip(100), ((MemoryStream)copy).ToArray());
    StreamEx.CopyTo(seekable, copy);
    Assert.Equal(Data.Length - 100, copy.Length);

    // Stream to Stream, not seekable.
    var zipped = new MemoryStream();
    using (var gzip = new GZipStream(zipped, CompressionMode.Compress, true))
      gzip.Write(Data, 0, Data.Length);
    zipped.Position = 0;
    copy = new MemoryStream();
    StreamEx.CopyTo(new GZipStream(zipped, CompressionMode.Decompress), copy);
    Assert.Equal(Data, ((MemoryStream)copy).ToArray());

    // MemoryStream to Stream: Position to Length only, not the whole buffer.
    var memory = new MemoryStream(Data.Length * 2);
    memory.Write(Data, 0, Data.Length);
    memory.Position = 9000;
    copy = new MemoryStream();
    StreamEx.CopyTo(memory, copy);
    Assert.Equal(Data.Skip(9000), ((MemoryStream)copy).ToArray());

    // Stream to MemoryStream: appended at the target's position.
    var target = new MemoryStream();
    target.Write(Data, 0, 10);
    StreamEx.CopyTo((Stream)new MemoryStream(Data) { Position = 5000 }, target);
    Assert.Equal(Data.Take(10).Concat(Data.Skip(5000)), target.ToArray());
  }
}
