using QlmAlternateStreams;
using System;
using System.IO;

namespace QlmLicenseLib
{
    /// <summary>
    /// Helper class to a create a file with an AlternateDataStream which contains the (encrypted) resource data
    /// </summary>
    public class QlmAlternateStreamPacker
    {

        /// <summary>
        /// Embeds a resource into an alternatestream on the target file
        /// </summary>
        /// <param name="pdfViewerSrc">source viewer file (not used)</param>
        /// <param name="targetFile">target file, e.g. pdf viewer executable</param>
        /// <param name="dataFile">file to extract data from (e.g. a printer settingsdocument)</param>
        /// <param name="encryptionKey">the password used to encrypt the target file</param>
        /// <param name="streamName">the name to use for the alternatestream</param>
        public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
        {
            // The whole file is read as raw bytes, so content that is not text passes through
            // unchanged.
            byte[] dataBytes = LoadBytes(dataFile);

            // With a null or empty key the data is stored as read, and UnpackagePdf must then also
            // be called without a key to get it back unchanged.
            if (!String.IsNullOrEmpty(encryptionKey))
            {
                // The key is applied through IsLangResource.GetResource, and UnpackagePdf reverses
                // it with SetResource using the same key.
                dataBytes = IsLangResource.GetResource(dataBytes, encryptionKey);
            }

            // OpenOrCreate keeps any data already in the named stream, so it is cleared below and
            // repeated calls replace it rather than add to it.
            using (FileStream fs = QlmAlternateStreams.FileSystem.GetAlternateDataStream(targetFile, streamName, FileMode.OpenOrCreate).OpenWrite())
            {
                // The stream is emptied before writing, so a second package call leaves only the
                // new data.
                fs.SetLength(0); //clear the stream before writing
                fs.Write(dataBytes, 0, dataBytes.Length);
            }


        }

        /// <summary>
        /// Returns a (decrypted) byte[] containing the data from within the alternateStream
        /// </summary>
        /// <param name="pdfViewerSrc">the file containg the alternateStream</param>
        /// <param name="encryptionKey">the password used to encrypt the data in the stream</param>
        /// <param name="streamName">the name of the stream containing the resource</param>
        /// <returns>byte[]</returns>
        public static byte[] UnpackagePdf(string pdfViewerSrc, string encryptionKey, string streamName)
        {
            // The source file must exist for the stream check to find anything; otherwise null is
            // returned.
            FileInfo fd = new FileInfo(pdfViewerSrc);
            byte[] data = null;
            // When the named stream is absent the result is null, not an empty array, so callers
            // must check for null.
            if (FileSystem.AlternateDataStreamExists(fd, streamName))
            {
                using (FileStream fs = FileSystem.GetAlternateDataStream(fd, streamName, FileMode.Open).OpenRead())
                {
                    // The buffer holds the whole stream at once, and the cast below limits it to
                    // int.MaxValue bytes.
                    data = new byte[fs.Length];
                    // The key is applied only when the read filled the whole buffer and a key was
                    // given; otherwise the bytes are returned as read.
                    if (fs.Read(data, 0, (int)fs.Length) == fs.Length && !String.IsNullOrEmpty(encryptionKey))
                    {
                        data = IsLangResource.SetResource(data, encryptionKey);
                    }
                }
            }
            return data;
        }

        #region private methods

        /// <summary>
        /// Loads the contents of a file into a buffer.
        /// </summary>  
        private static byte[] LoadBytes(string file)
        {
            // Declared outside the try so the finally block can close the stream even if
            // allocation or reading throws.
            FileStream fs = null;
            byte[] bytes = null;
            try
            {
                // Note: do not use StreamReader since this can comprimise the data if it is not UTF-8
                fs = File.OpenRead(file);
                // The buffer is sized to the file length; Convert.ToInt32 below throws
                // OverflowException for files over int.MaxValue bytes.
                bytes = new byte[fs.Length];
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            return bytes;
        }

        #endregion
    }
}
