/*
 * Writes a data file's bytes, encrypted with the key when one is given, into a named NTFS
 * alternate data stream of a target file, and reads them back and decrypts them. The same stream
 * name and key must be used on both sides to get the original bytes.
 */
using System;
using System.IO;

namespace QlmLicenseLib
{
	public class QlmAlternateStreamPacker
	{
		public static void PackagePdf(string pdfViewerSrc, string targetFile, string dataFile, string encryptionKey, string streamName)
		{
			byte[] data = System.IO.File.ReadAllBytes(dataFile);
			
			if(!string.IsNullOrEmpty(encryptionKey))
				data = new QlmLicense.EncryptDecryptUsingTripleDES().EncryptByteArrayUsingKey(data, encryptionKey);

			using (FileStream myStream = new NTFSAlternateDataStreamInfo(targetFile, streamName).Open(FileMode.OpenOrCreate))
			{
				// Truncates the stream so a shorter payload leaves no old bytes from OpenOrCreate.
				myStream.SetLength(0);
				myStream.Write(data, 0, data.Length);

				myStream.Close ();
			}
		}

		public static byte[] UnpackagePdf(string pdfViewerSrc, string encryptionKey, string streamName)
		{
			FileInfo testStreams = new FileInfo(pdfViewerSrc);
			byte[] buffer = null;
			if (new NTFSAlternateDataStreamInfo(testStreams, streamName).Exists)
			{
				using (FileStream myStream = new NTFSAlternateDataStreamInfo(testStreams, streamName).Open(FileMode.Open))
				{
					buffer = new byte[myStream.Length];

					// Decrypts only when one Read fills the whole buffer; otherwise the raw bytes
					// are returned.
					if (myStream.Read(buffer, 0, (int)myStream.Length) == myStream.Length)
					{
						if(!string.IsNullOrEmpty(encryptionKey))
							buffer = new QlmLicense.EncryptDecryptUsingTripleDES().DecryptByteArrayUsingKey(buffer, encryptionKey);
					}
					myStream.Close ();
				}
			}
			// Null when the stream does not exist.
			return buffer;
		}

		static byte[] ReadStreamFromFile(string path)
		{
			using (FileStream stream = File.Open(path, FileMode.Open))
			{
				byte[] buffer = new byte[stream.Length];
				stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
				return buffer;
			}
		}
	}
}
