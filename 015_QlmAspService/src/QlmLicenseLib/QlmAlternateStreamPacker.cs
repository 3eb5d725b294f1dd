/*
 * Stores a data file's bytes, RSA-encrypted when a key is given, in a named alternate data stream
 * on a target file, and reads them back. PackagePdf and UnpackagePdf must use the same stream name
 * and key, since the stream is addressed as "path:streamName" and decryption only mirrors the
 * encryption done on write.
 */
using System.IO;

namespace QlmLicenseLib
{
    public class QlmAlternateStreamPacker
    {
        public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
        {
            // The whole data file is loaded into memory at once; a null or empty key leaves the
            // bytes unencrypted.
            byte[] bytes = File.ReadAllBytes(dataFile);
            if (QlmLicense.IsNullOrEmpty(encryptionKey) == false)
            {
                bytes = QlmStringCoder.EncryptRSA(bytes, encryptionKey);
            }
            // OpenOrCreate keeps any earlier content, so the stream is cleared first and holds
            // exactly one payload, which a later unpack reads as one block.
            FileStream fs = File.Open(targetFile + ":" + streamName, FileMode.OpenOrCreate);
            try
            {
                fs.SetLength(0);
                fs.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Reads a whole file into one array sized from the stream length, using a single Read
        /// call.
        /// </summary>
        private static byte[] GetStreamBytes(string filePath)
        {
            System.IO.FileStream fileStream = null;
            byte[] streamBytes = null;
            try
            {
                fileStream = File.Open(filePath, System.IO.FileMode.Open);
                streamBytes = new byte[fileStream.Length];
                fileStream.Read(streamBytes, 0, (int)fileStream.Length);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
            return streamBytes;
        }

        /// <summary>
        /// Returns null when the stream does not exist, the raw stream bytes when no key is given,
        /// and otherwise the RSA-decrypted payload.
        /// </summary>
        public static byte[] UnpackagePdf(
            string pdfViewerSrc,
            string encryptionKey,
            string streamName)
        {
            FileInfo fileInfo = new FileInfo(pdfViewerSrc);
            byte[] bytes = null;
            if (!QlmWindowsFileHandling.Instance.IsFileInfoNull(fileInfo) && File.Exists(fileInfo + ":" + streamName))
            {
                FileStream fileStream = File.Open(fileInfo + ":" + streamName, FileMode.Open);
                try
                {
                    bytes = new byte[fileStream.Length];
                    // Decryption runs only if the single Read filled the whole buffer; a short
                    // read returns the bytes undecrypted, with the unfilled tail left as zeros.
                    if (fileStream.Read(bytes, 0, (int)fileStream.Length) == fileStream.Length && QlmLicense.IsNullOrEmpty(encryptionKey) == false)
                    {
                        bytes = QlmStringCoder.DecryptRSA(bytes, encryptionKey);
                    }
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
            return bytes;
        }
    }
}
