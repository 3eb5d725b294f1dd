namespace QlmLicenseLib
{
  using System.IO;

  /// <summary>
  /// Contains functions to package the content of a dataFile into an alternate stream
  /// of a targetFile and to unpackage it again.
  /// </summary>
  public class QlmAlternateStreamPacker
  {
    /// <summary>
    /// Appends the content of dataFile to stream streamName of targetFile (encrypted 
    /// if encryptionKey is not null or empty).
    /// </summary>
    /// <param name="pdfViewerSrc">Not used.</param>
    /// <param name="targetFile">The file whose alternate stream receives the data.</param>
    /// <param name="dataFile">The file whose content is stored.</param>
    /// <param name="encryptionKey">The key used to encrypt the data (can be null) (The data is encrypted If encryptionKey is not null).</param>
    /// <param name="streamName">The name of the alternate stream.</param>
    public static void PackagePdf(string pdfViewerSrc, string targetFile,
      string dataFile, string encryptionKey, string streamName)
    {
      byte[] data = FileReader2.ReadFile(dataFile);
      //// Encrypt the data if an encryption key is passed.
      if (string.IsNullOrEmpty(encryptionKey) == false)
      {
        // A null or empty key means the data is stored exactly as read, with no encryption.
        data = ByteEncryptor.Encrypt(data, encryptionKey);
      }

      //// Save the data in the alternate stream
      QlmAlternateStreams.AlternateDataStreamInfo adsInfo = AlternateStreamOpener.Open(targetFile,
        streamName, FileMode.OpenOrCreate);
      // The stream was opened with OpenOrCreate, so a missing stream is created here rather than
      // causing a failure.
      FileStream stream = WritableStreamOpener.OpenWrite(adsInfo);
      try
      {
        // Any existing content is discarded, so the stream holds exactly one block, which
        // unpacking reads as one block.
        stream.SetLength(0);
        StreamWriter2.Write(stream, data, 0, data.Length);
      }
      finally
      {
        if (stream != null)
          DisposeHelper.Dispose(stream);
      }
    }

    /// <summary>
    /// Unpackages the data passed in a PackagePdf. The data is decrypted if
    /// encryptionKey is not null.
    /// </summary>
    /// <param name="pdfViewerSrc">the path to the file to unpackage</param>
    /// <param name="encryptionKey">the key to decrypt (can be null), must be null if not used when packaging</param>
    /// <param name="streamName">The name of the alternate stream.</param>
    /// <returns>
    /// byte[] with the data, or null if not passed
    /// </returns>
    public static byte[] UnpackagePdf(string pdfViewerSrc, string encryptionKey,
      string streamName)
    {
      FileInfo fileInfo = FileInfoFactory.Create(pdfViewerSrc);

      //// Allocate a buffer to hold our content
      byte[] buf = null;

      // If the named stream does not exist, nothing is read and null is returned.
      if (AlternateStreamChecker.Exists(fileInfo,
        streamName))
      {
        QlmAlternateStreams.AlternateDataStreamInfo adsInfo = AlternateStreamReader.Open(fileInfo,
          streamName, FileMode.Open);
        FileStream stream = ReadableStreamOpener.OpenRead(adsInfo);
        try
        {
          // The buffer is sized to the full stream length, and the read below casts that length to
          // int, so the stream must fit in an int-sized array.
          buf = new byte[StreamLengthReader.GetLength(stream)];
          if (StreamReader2.Read(stream, buf, 0, (int)StreamLengthReader.GetLength(stream)) ==
              StreamLengthReader.GetLength(stream))
          {
            ////. Decrypt the content if an encryption key is passed
            if (string.IsNullOrEmpty(encryptionKey) == false)
            {
              // Decrypt with the same key that was used for packing; an empty key skips this step,
              // matching the packing rule.
              buf = ByteDecryptor.Decrypt(buf, encryptionKey);
            }
          }
        }
        finally
        {
          if (stream != null)
            DisposeHelper.Dispose(stream);
        }
      }

      return buf;
    }

    /// <summary>
    /// Loads a main file (not called on a stream).
    /// </summary>
    /// <param name="filePath">Path to the main file.</param>
    /// <returns>Contents of a main file as a byte[] (or null).</returns>
    private static byte[] LoadFile(string filePath)
    {
      Stream stream = null;
      byte[] buffer = null;
      try
      {
        stream = FileStreamOpener3.Open(filePath);
        // The whole file is read into one buffer in a single call, sized from the file length.
        buffer = new byte[stream.Length];
        stream.Read(buffer, 0, (int)stream.Length);
      }
      finally
      {
        if (stream != null)
        {
          stream.Close();
        }
      }
      return buffer;
    }
  }
}
