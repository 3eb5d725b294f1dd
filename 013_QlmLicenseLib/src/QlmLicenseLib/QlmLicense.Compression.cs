/*
 * Holds helpers on the license class for reading API replies, handling gzip and encoding text. Two
 * parsers read a typed value and any error text from an XML reply whose root element is QlmApi,
 * falling back to a caller-given default on any failure. Gzip helpers compress and decompress
 * strings, files and buffers, with strings carried as UTF-8 and chunked copying done by
 * CopyStreamTo. The other helpers turn XML into a DataSet, reinterpret raw bytes as UTF-16
 * characters, and, when multibyte mode is on, turn non-ASCII text into Base64.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Results

        /// <summary>
        /// parse the results
        /// </summary>
        /// <param name="results"></param>
        /// <param name="tag"></param>
        /// <param name="defaultValue"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            // Any failure leaves the default in place: empty input, bad XML, no QlmApi root, no
            // tag node, or text Convert.ToBoolean rejects (it accepts "True"/"false" but not "1").
            // errorMsg is filled from the Error child independently of whether the value parses.
            var result = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(results);
                    XmlNode root = xmlDoc.SelectSingleNode("QlmApi");
                    var rootExists = root != null;
                    if (rootExists)
                    {
                        XmlNode errorNode = root.SelectSingleNode("Error");
                        bool errorNodeExists = errorNode != null;
                        if (errorNodeExists == true)
                            errorMsg = errorNode.InnerText;

                        // The tag is evaluated as an XPath relative to the QlmApi element, so a
                        // plain child name such as "Result" selects that direct child.
                        var resultsNode = root.SelectSingleNode(tag);
                        bool resultsNodeExists = resultsNode != null;
                        if (resultsNodeExists == true)
                        {
                            try
                            {
                                result = Convert.ToBoolean(resultsNode.InnerText);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            catch
            {

            }

            return result;
        }

        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            // Same flow as ParseBooleanResult; text that is not an Int32, or overflows it, keeps
            // the default.
            var result = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(results);
                    XmlNode root = xmlDoc.SelectSingleNode("QlmApi");
                    var rootExists = root != null;
                    if (rootExists)
                    {
                        XmlNode errorNode = root.SelectSingleNode("Error");
                        bool errorNodeExists = errorNode != null;
                        if (errorNodeExists == true)
                            errorMsg = errorNode.InnerText;

                        var resultsNode = root.SelectSingleNode(tag);
                        bool resultsNodeExists = resultsNode != null;
                        if (resultsNodeExists == true)
                        {
                            try
                            {
                                result = Convert.ToInt32(resultsNode.InnerText);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
            catch
            {

            }

            return result;
        }
        #endregion

        /// <summary>
        /// Reads the whole stream in 100-byte steps into buffer and returns the byte count; the
        /// buffer may end longer than that count, so callers must use the return value. buffer must
        /// start with at least 100 bytes or the first Read throws.
        /// </summary>
        private static int ReadGZipBuffer(GZipStream fromStream, ref byte[] buffer)
        {
            int offset = 0;
            int total = 0;
            int size = buffer.Length;

            while (true)
            {
                int ret = fromStream.Read(buffer, offset, 100);
                if (ret == 0)
                    break;
                offset += ret;
                total += ret;
                // Doubling keeps room for the next 100-byte read: starting at 256, total 200 makes
                // 300 >= 256, so the buffer grows to 512.
                if (total + 100 >= size)
                {
                    size *= 2;
                    Array.Resize(ref buffer, size);
                }
            }
            return total;
        }

        private DataSet LoadDataSetFromXml(string content)
        {
            DataSet ds = new();
            // Binds the prefix "s" to "dataroot" so input using s: names parses without declaring
            // it; Auto mode then reads or infers the schema from the content.
            XmlNameTable nt = new NameTable();
            XmlNamespaceManager nsMgr = new(nt);
            nsMgr.AddNamespace("s", "dataroot");
            XmlParserContext context = new(null, nsMgr, null, XmlSpace.None);
            XmlTextReader xmlR = new(content, XmlNodeType.Document, context);
            xmlR.XmlResolver = null;
            ds.ReadXml(xmlR, XmlReadMode.Auto);
            return ds;            
        }

        #region Encode and Decode Support

        private string BytesToUnicodeString(byte[] data)
        {
            // Copies raw bytes into chars two at a time in the machine's byte order, so on
            // little-endian hardware {0x41, 0x00} gives "A". The length must be even; an odd
            // length leaves the char array one byte short and BlockCopy throws.
            char[] trims = new char[data.Length / 2];
            Buffer.BlockCopy(data, 0, trims, 0, data.Length);
            string result = new(trims);

            return result;
        }

        #endregion

        #region Transform Files

        private void DecompressFile(string sFilein, string sFileout)
        {
            // The output file is created or truncated before any data is read, so it is emptied
            // even if the input turns out not to be gzip.
            using (var inFile = File.Open(sFilein, FileMode.Open, FileAccess.Read))
            using (var outFile = File.Open(sFileout, FileMode.Create, FileAccess.Write))
            using (var gzip = new GZipStream(inFile, CompressionMode.Decompress))
                gzip.CopyTo(outFile);
        }

        /// <summary>
        /// copy the source stream into the destination stream
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        private void CopyStreamTo(Stream source, Stream destination)
        {
            byte[] buffer = new byte[4096];
            int read;
            // Read returning 0 marks end of stream; only the bytes actually read are written, so a
            // short final chunk is copied exactly.
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        #endregion

        #region Compression

        /// <summary>
        /// Decompresses gzip data into a string
        /// </summary>
        /// <param name="decompressedString"></param>
        /// <returns></returns>
        private string DecompressToString(byte[] decompressedString)
        {
            using MemoryStream ms = new(decompressedString);
            using MemoryStream outputStream = new();
            // Despite the parameter name, the input must be gzip-compressed bytes; the
            // decompressed output is decoded as UTF-8, the inverse of CompressStringToBytes.
            using (GZipStream dz = new(ms, CompressionMode.Decompress))
            {
                CopyStreamTo(dz, outputStream);
            }

            return Encoding.UTF8.GetString(outputStream.ToArray());
        }

        /// <summary>
        /// Compresses a string into gzip data
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private byte[] CompressStringToBytes(string source)
        {
            byte[] inputData = Encoding.UTF8.GetBytes(source);
            using MemoryStream ms = new(inputData);
            using MemoryStream outstream = new();
            // The gzip stream has to be disposed before ToArray so it writes its final block and
            // footer; reading outstream earlier would give truncated data. ToArray still works on
            // the MemoryStream after it is closed.
            using (var gzip = new GZipStream(outstream, CompressionMode.Compress))
                CopyStreamTo(ms, gzip);

            return outstream.ToArray();
        }

        /// <summary>
        /// In multibyte mode, returns text with non-ASCII characters as Base64
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private string NormalizeEncoding(string source)
        {
            if (enableMultibyte)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(source);
                // The UTF-8 byte count matches the char count only for pure ASCII, so one
                // non-ASCII character converts the whole string: "abc" stays as is, while "é" (2
                // bytes, 1 char) becomes "w6k=".
                if (bytes.Length != source.Length)
                    source = Convert.ToBase64String(bytes);
            }
            return source;  
        }

        #endregion

        #region properties

        /// <summary>
        /// Always reports true; it checks no state.
        /// </summary>
        private bool IsReady
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
