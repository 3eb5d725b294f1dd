using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Unpacks an assembly stored in EmbeddedAssemblyLoader's resource: the bytes are deflated.
/// </summary>
internal static class StreamUnwrapper
{
   public static Stream bf(Stream packed)
   {
      MemoryStream unpacked = new MemoryStream();
      using (DeflateStream deflate = new DeflateStream(packed, CompressionMode.Decompress))
      {
         deflate.CopyTo(unpacked);
      }
      return unpacked;
   }
}
