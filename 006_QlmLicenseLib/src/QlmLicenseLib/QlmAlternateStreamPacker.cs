using System;
using System.IO;
using File = System.IO.File;

namespace QlmLicenseLib
{
    public class QlmAlternateStreamPacker
    {
        public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
        {
            var resource = ReadAllBytes(dataFile);

            bool encrypt = !String.IsNullOrEmpty(encryptionKey);
            if (encrypt)
            {
                // With a key, the bytes written are the output of IsLangResource.GetResource, so
                // unpacking needs the same key through IsLangResource.SetResource.
                resource = IsLangResource.GetResource(resource, encryptionKey);
            }

            // OpenOrCreate keeps any existing stream content, so it is cleared below.
            Trinet.Core.IO.Ntfs.AlternateDataStreamInfo ads = Trinet.Core.IO.Ntfs.FileSystem.GetAlternateDataStream(
                targetFile, streamName, FileMode.OpenOrCreate);

            using (FileStream fs = ads.OpenWrite())
            {
                // Clearing the stream first means packing twice into the same stream leaves only
                // the new payload, which an unpack reads back as one block.
                fs.SetLength(0);
                fs.Write(resource, 0, resource.Length);
            }
            return;
        }

        /// <summary>
        /// Return a byte array containing the  resource.  If the resource is encrypted, then uses the key to decrypt it.
        /// </summary>
        /// <returns>byte array</returns>
		public static byte[] UnpackagePdf(string pdfViewerSrc, string encryptionKey, string streamName)
        {
            FileInfo fileToOpen = new FileInfo(pdfViewerSrc);
            byte[] resource = null;
            // A missing stream makes the method return null rather than throw.
            bool has_ads = Trinet.Core.IO.Ntfs.FileSystem.AlternateDataStreamExists(
                fileToOpen, streamName);

            // Check that the alternate stream exists before trying to access it.
            if (has_ads)
            {
                Trinet.Core.IO.Ntfs.AlternateDataStreamInfo ads =
                    Trinet.Core.IO.Ntfs.FileSystem.GetAlternateDataStream(
                    fileToOpen, streamName, FileMode.Open);

                using (FileStream fs = ads.OpenRead())
                {
                    resource = new byte[fs.Length];
                    // A short read leaves the key unused and returns the raw buffer, which is
                    // still sized to the full stream length.
                    bool ret = fs.Read(resource, 0, (int)fs.Length) == fs.Length;

                    if (ret)
                    {
                        // An empty or null key returns the stream bytes exactly as stored,
                        // matching a pack that was done without a key.
                        if (!String.IsNullOrEmpty(encryptionKey))
                        {
                            resource = IsLangResource.SetResource(resource, encryptionKey);
                        }
                    }
                }
            }
            return resource;
        }

        private static byte[] ReadAllBytes(string dataFile)
        {
            FileStream fs = null;
            byte[] resource = null;
            try
            {

                fs = File.OpenRead(dataFile);
                resource = new byte[fs.Length];
                // The byte count is converted to int, so a data file larger than int.MaxValue
                // bytes throws an OverflowException here.
                fs.Read(resource, 0, Convert.ToInt32(fs.Length));
            }
            finally
            {
                if (fs != null) 
                {
                    fs.Close();
                }
            }
            return resource;
        }
    }
}
