/*
 * Stores a data file's bytes in a named alternate data stream attached to a target file,
 * optionally encrypted with a key, and reads them back by stream name. The caller must give
 * PackagePdf and UnpackagePdf the same stream name and key for the bytes to round-trip.
 */
using System.IO;

namespace QlmLicenseLib
{
    public class QlmAlternateStreamPacker
    {
        public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
        {

            var bytes = File.ReadAllBytes(dataFile);

            // A null, empty or whitespace key stores the bytes as they are.
            if (!string.IsNullOrWhiteSpace(encryptionKey))
                bytes = QlmLicenseLib.QlmStreamHelper.EncryptBytes(bytes, encryptionKey);

            // OpenOrCreate makes the stream if the target file lacks it.
            var info = QlmAlternateStreams.CreateAlternateStream(targetFile, streamName, FileMode.OpenOrCreate);
            using (var stream = QlmAlternateStreams.OpenAlternateStream(info))
            {
                // Any earlier content of this stream is discarded, so the stream holds exactly
                // one payload; the reader takes the whole stream as one buffer.
                stream.SetLength(0);
                stream.Seek(0, SeekOrigin.Begin);
                stream.Write(bytes, 0, bytes.Length);
            }

        }

        public static byte[]  UnpackagePdf(string pdfViewerSrc, string encryptionKey, string streamName)
        {

            var pdfViewerInfo = new FileInfo(pdfViewerSrc);
            var exists = QlmAlternateStreams.AlternateDataStreamExists(pdfViewerInfo, streamName);
            byte[] bytes = null;
            if (exists)
            {
                var info = QlmAlternateStreams.OpenAlternateDataStream(pdfViewerInfo, streamName, FileMode.Open);
                using (var stream = QlmAlternateStreams.OpenAlternateStream(info))
                {
                    bytes = new byte[stream.Length];
                    var read = stream.Read(bytes, 0, (int)stream.Length);
                    // When one Read returns fewer bytes than the stream length, decryption is
                    // skipped and the raw buffer is returned.
                    if (read == stream.Length)
                    {
                        if (!string.IsNullOrWhiteSpace(encryptionKey))
                            bytes = QlmLicenseLib.QlmStreamHelper.DecryptBytes(bytes, encryptionKey);
                    }
                }

                return bytes;
            }

            // Null means the file has no stream of that name.
            return null;
        }

    }
}
