/*
 * Stores the bytes of one file in a named alternate data stream attached to another file, and
 * reads them back. The bytes go through QlmXor.EncryptBytes on write and QlmXor.DecryptBytes on
 * read whenever a key is given. PackagePdf and UnpackagePdf find the same stream only when both
 * are given the same stream name. ReadResourceData loads a whole file into memory.
 */
using QlmLicenseLib;
using QlmLicenseLib.Security;
using System;
using System.IO;

namespace QlmLicenseLib
{
    public class QlmAlternateStreamPacker
    {
        public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
        {
            byte[] data = File.ReadAllBytes(dataFile);
            // A null or empty key stores the bytes exactly as read, with no XOR step.
            if (!String.IsNullOrEmpty(encryptionKey))
                data = QlmXor.EncryptBytes(data, encryptionKey);
            // OpenOrCreate lets a repeated call reuse an existing stream on the target file
            // instead of failing.
            QlmAlternateStreams.AlternateDataStreamInfo s = QlmAlternateStreams.AlternateDataStreamInfo.CreateNew(targetFile, streamName, FileMode.OpenOrCreate);
            using (FileStream resFile = s.OpenStream())
            {
                // Discard any earlier content of the stream
                resFile.SetLength(0);

                // Write stream to alternate data stream
                resFile.Write(data, 0, data.Length);
            } // using
        }

        public static byte[] UnpackagePdf(string pdfViewerSrc, string encryptionKey, string streamName)
        {
            // Stays null when the stream does not exist, so callers get null rather than an empty
            // array.
            byte[] data = null;
            FileInfo t = new FileInfo(pdfViewerSrc);

            // Check if the stream exist and read the data if it exists
            if (QlmAlternateStreams.AlternateDataStreamInfo.AlternateStreamExists(t, streamName))
            {
                QlmAlternateStreams.AlternateDataStreamInfo s = QlmAlternateStreams.AlternateDataStreamInfo.Open(t, streamName, FileMode.Open);
                using (FileStream resFile = s.OpenStream())
                {
                    data = new byte[resFile.Length];
                    // Decryption runs only when a single Read fills the whole buffer; otherwise
                    // the buffer is returned undecrypted.
                    if (resFile.Read(data, 0, (int)(resFile.Length)) == resFile.Length)
                    {
                        if (!String.IsNullOrEmpty(encryptionKey))
                            data = QlmXor.DecryptBytes(data, encryptionKey);
                    } // if
                } // using
            } // if

            return data;
        }

        private static byte[] ReadResourceData(string filename)
        {
            FileStream executableFile = null;
            byte[] xnrData = null;
            try
            {
                executableFile = new System.IO.FileStream(filename, System.IO.FileMode.Open);
                xnrData = new byte[executableFile.Length];
                executableFile.Read(xnrData, 0, unchecked((int)(executableFile.Length)));
            }
            finally
            {
                // Closing in finally releases the file handle even when Read throws.
                if (!(executableFile == null))
                    executableFile.Close();
            }

            return xnrData;
        }
    }
}
