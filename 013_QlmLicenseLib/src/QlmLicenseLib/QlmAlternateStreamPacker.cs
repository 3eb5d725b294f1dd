using QlmLicenseLib;
using QlmLicenseLib.BaseObjects;
using System.IO;

namespace QlmLicenseLib
{
    /// <summary>
    /// Handles packaging and unpackaging of data files (e.g. PDF) into/out of a file's NTFS alternate data stream.
    /// </summary>
    public class QlmAlternateStreamPacker
    {
        /// <summary>
        /// Package a data file into an alternate data stream of a target file.
        /// </summary>
        /// <param name="pdfViewerSrc">Path to the PDF viewer source file.</param>
        /// <param name="targetFile">Path of the file whose alternate stream will contain the packaged data.</param>
        /// <param name="dataFile">Path of the data file to package.</param>
        /// <param name="encryptionKey">Encryption key. If empty, the file will not be encrypted.</param>
        /// <param name="streamName">Name of the alternate stream.</param>
        public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
        {
            byte[] data = File.ReadAllBytes(dataFile);

            // A null or empty key stores the raw bytes; the reader must then also pass an empty
            // key, since decryption depends only on the key it is given.
            bool bEncrypt = !string.IsNullOrEmpty(encryptionKey);
            if (bEncrypt)
                data = QlmAes.EncryptBytes(data, encryptionKey);

            QlmAlternateStreams.AlternateDataStreamInfo targetStream = QlmAlternateStreams.CreateStream(targetFile, streamName, FileMode.OpenOrCreate);
            using (FileStream fsWrite = QlmAlternateStreams.OpenForWrite(targetStream))
            {
                // With OpenOrCreate an existing stream keeps its prior contents, so it is cleared
                // first and the new bytes replace them.
                fsWrite.SetLength(0);
                fsWrite.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Unpackage a data file from an alternate data stream of a target file.
        /// </summary>
        /// <param name="pdfViewerSrc">Path to the file that holds the alternate data stream (e.g. a PDF viewer EXE).</param>
        /// <param name="encryptionKey">Encryption key. If empty, the data will not be decrypted.</param>
        /// <param name="streamName">Name of the alternate stream.</param>
        public static byte[] UnpackagePdf(string pdfViewerSrc, string encryptionKey, string streamName)
        {
            // Stays null when the stream does not exist, so callers must check for null.
            byte[] data = null;

            FileInfo fi = new FileInfo(pdfViewerSrc);
            if (QlmAlternateStreams.ExistsStream(fi, streamName))
            {
                QlmAlternateStreams.AlternateDataStreamInfo targetStream = QlmAlternateStreams.CreateStream(fi, streamName, FileMode.Open);
                using (FileStream fsRead = QlmAlternateStreams.OpenForRead(targetStream))
                {
                    // The cast to int below limits a stream to int.MaxValue bytes.
                    data = new byte[fsRead.Length];
                    // A single Read may return fewer bytes than requested; on a short read the
                    // buffer is still returned, undecrypted and partly unfilled, rather than null.
                    bool bReadSuccess = fsRead.Read(data, 0, (int)(fsRead.Length)) == fsRead.Length;
                    if (bReadSuccess)
                    {
                        bool bDecrypt = !string.IsNullOrEmpty(encryptionKey);
                        if (bDecrypt)
                            data = QlmAes.DecryptBytes(data, encryptionKey);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Load the contents of a packaged file.
        /// </summary>
        /// <param name="path">Path to the packaged file.</param>
        private static byte[] LoadPackagedFile(string path)
        {
            FileStream stream = null;
            byte[] content = null;
            try
            {
                stream = File.OpenRead(path);
                content = new byte[stream.Length];
                // The return value of Read is ignored, so a short read leaves trailing zero bytes.
                stream.Read(content, 0, (int)(stream.Length));
                return content;
            }
            finally
            {
                // OpenRead may throw before assignment, leaving stream null.
                bool hasStream = stream != null;
                if (hasStream)
                {
                    stream.Close();
                }
            }
        }
    }
}
