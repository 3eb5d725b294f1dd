/*
 * Converts between text, gzip-compressed bytes and files, and reads values out of XML result
 * documents. One pair of helpers reads a boolean or an integer from a child element of a
 * QlmLicenseResults root, and also collects any ErrorMsg text; another turns XML into a DataSet.
 * CompressString and DecompressToString are inverses: both use UTF-16 (Encoding.Unicode) text and
 * gzip, and both pass data through CopyStream. Text that has non-ASCII characters can be turned
 * into Base64 when the enableMultibyte field is set.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.IO.Compression;
using System.Data;

namespace QlmLicenseLib
{
    public partial class QlmLicense: IQlmLicense, IDisposable
    {        
        /// <summary>
        /// Returns defaultValue, with an empty errorMsg, when results is blank, when the XML does
        /// not parse, when the root is missing or when the tag text is not a boolean. Every
        /// exception is swallowed here. The tag is an XPath taken relative to the root element.
        /// </summary>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool result = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrWhiteSpace(results))
                {
                    XmlDocument doc = new XmlDocument();
                    // Clearing the resolver stops the document from fetching external DTDs or
                    // entities while it loads.
                    doc.XmlResolver = null;
                    doc.LoadXml(results);

                    XmlNode rootNode = doc.SelectSingleNode("QlmLicenseResults");
                    if (rootNode != null)
                    {
                        XmlNode msgnode = doc.SelectSingleNode("QlmLicenseResults/ErrorMsg");
                        if (msgnode!=null)
                        {
                            // ErrorMsg is read whether the tag exists or not, so a caller can get
                            // a message along with the default value.
                            errorMsg = msgnode.InnerText;
                        }

                        XmlNode errorNode = rootNode.SelectSingleNode(tag);
                        if (errorNode != null)
                        {
                            try
                            {
                                result = bool.Parse(errorNode.InnerText);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Works the same way as ParseBooleanResult, but uses Int32.Parse. Text such as "12a", or a
        /// value outside the int range, leaves defaultValue in place.
        /// </summary>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg )
        {
            int result = defaultValue;
            errorMsg = String.Empty;

            try
            {
                if (!string.IsNullOrWhiteSpace(results))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(results);

                    XmlNode rootNode = doc.SelectSingleNode("QlmLicenseResults");
                    if (rootNode != null)
                    {
                        XmlNode msgnode = doc.SelectSingleNode("QlmLicenseResults/ErrorMsg");
                        if (msgnode != null)
                        {
                            errorMsg = msgnode.InnerText;
                        }

                        XmlNode errorNode = rootNode.SelectSingleNode(tag);
                        if (errorNode != null)
                        {
                            try
                            {
                                result = Int32.Parse(errorNode.InnerText);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// The first four bytes of data, read in machine byte order, give the starting capacity. So
        /// data must already hold at least four bytes. Reads come in chunks of up to 100 bytes. The
        /// buffer doubles once fewer than 100 free bytes are left: with a capacity of 1000,
        /// reaching 900 bytes read grows it to 2000. The return value is the number of bytes read,
        /// not the buffer length.
        /// </summary>
        private static int ReadGzipIntoBuffer(GZipStream s, ref byte[] data)
        {
            int offset = 0, totalCount = 0, dataLength = BitConverter.ToInt32(data, 0);
            while (true)
            {
                int bytesRead = s.Read(data, offset, 100);
                if (bytesRead == 0)
                {
                    break;
                }
                offset += bytesRead;
                totalCount += bytesRead;
                if (totalCount + 100 >= dataLength)
                {
                    dataLength *= 2;
                    Array.Resize(ref data, dataLength);
                }
            }
            return totalCount;
        }

        private System.Data.DataSet ParseDataSet(string xml)
        {
            System.Data.DataSet result = null;
            var nameTable = new NameTable();
            var nsmgr = new XmlNamespaceManager(nameTable);
            // Declaring the msdata prefix up front lets fragments that use msdata: attributes
            // parse without declaring that namespace themselves.
            nsmgr.AddNamespace("msdata", "urn:schemas-microsoft-com:xml-msdata");
            var context = new XmlParserContext(null, nsmgr, null, XmlSpace.None);
            var reader = new XmlTextReader(xml, XmlNodeType.Document, context);
            reader.XmlResolver = null;
            var dataSet = new System.Data.DataSet();
            // In Auto mode, DataSet.ReadXml uses an inline schema when there is one, and otherwise
            // infers the tables from the elements.
            dataSet.ReadXml(reader, XmlReadMode.Auto);
            result = dataSet;
            return result;
        }

        /// <summary>
        /// Copies the raw bytes straight into chars, two bytes per char, in machine byte order,
        /// with no decoding. For example, 4 bytes become 2 chars.
        /// </summary>
        private string BytesToCharString(byte[] bytes)
        {
            char[] c = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, c, 0, bytes.Length);
            return new string(c);
        }

        private void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            while (true)
            {
                int read = input.Read(buffer, 0, buffer.Length);
                // A read that returns zero marks the end of the input stream.
                if (read <= 0)
                {
                    return;
                }
                output.Write(buffer, 0, read);
            }
        }

        private void DecompressFile(string fileName, string unpackedFileName)
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (FileStream decompressedStream = new FileStream(unpackedFileName, FileMode.Create, FileAccess.Write))
                {
                    // The gzip stream wraps the source file, so the decompressed bytes go to
                    // unpackedFileName, which is created or overwritten.
                    using (GZipStream uncompressionStream = new GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        CopyStream(uncompressionStream, decompressedStream);
                    }
                }
            }
        }

        private string DecompressToString(byte[] compressedBytes)
        {
            using (MemoryStream dataStream = new MemoryStream(compressedBytes))
            {
                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(dataStream, CompressionMode.Decompress))
                    {
                        CopyStream(compressionStream, outputStream);
                    }
                    return Encoding.Unicode.GetString(outputStream.ToArray());
                }
            }
        }

        private byte[] CompressString(string uncompressedString)
        {
            // UTF-16 encoding here matches the Encoding.Unicode decoding in DecompressToString, so
            // text round-trips between the two methods.
            byte[] encryptedBytes = Encoding.Unicode.GetBytes(uncompressedString);
            using (MemoryStream dataStream = new MemoryStream(encryptedBytes))
            {
                using (MemoryStream outputStream = new MemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(outputStream, CompressionMode.Compress))
                    {
                        CopyStream(dataStream, compressionStream);
                    }
                    return outputStream.ToArray();
                }
            }
        }

        private string ResolveMultibyteText(string plainString)
        {
            if (enableMultibyte)
            {
                var b = Encoding.Unicode.GetBytes(plainString);
                // The UTF-8 byte count equals the string length only when every character is
                // ASCII. For example, "abc" gives 3 bytes for 3 chars and is returned unchanged,
                // while "é" gives 2 bytes for 1 char and is returned as Base64 of its UTF-16
                // bytes.
                bool match = Encoding.UTF8.GetByteCount(plainString) == plainString.Length;
                return match? plainString : Convert.ToBase64String(b);
            }
            return plainString;
        }
    }
}
