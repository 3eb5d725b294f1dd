/*
 * Helpers for the license class that read single values out of XML result strings, load XML into a
 * DataSet, and move text and files through GZip. The two Parse methods load a result document,
 * find a fixed wrapper node, copy any error node's text out and parse the named child, falling
 * back to the caller's default when anything fails. CompressString and DecompressToString turn
 * text into GZip bytes and back, both pushing data through CopyStream and both using
 * Holder375.afxv() for the step between text and bytes. The other members are standalone stream,
 * buffer and key-text helpers.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns defaultValue when results is null or empty, is not well-formed XML, lacks the
        /// wrapper node or the tag child, or holds text that bool.Parse rejects; every exception is
        /// swallowed, so callers can't tell a real default from a failure except through errorMsg.
        /// </summary>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool result = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the result text.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(results);
                    XmlNode xmlNode = xmlDocument.SelectSingleNode(StringTable.Lookup(438830));
                    bool flag = xmlNode != null;
                    if (flag)
                    {
                        // errorMsg is filled whenever the error node exists, even if the tag below
                        // also parses, so a caller may get both a value and a message.
                        XmlNode errorNode = xmlNode.SelectSingleNode(StringTable.Lookup(438269));
                        bool hasError = errorNode != null;
                        if (hasError)
                        {
                            errorMsg = errorNode.InnerText;
                        }
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode(tag);
                        bool flag2 = xmlNode2 != null;
                        if (flag2)
                        {
                            try
                            {
                                // bool.Parse ignores case and surrounding whitespace, so " TRUE "
                                // gives true, while "1" or "yes" throws and leaves the default in
                                // place.
                                result = bool.Parse(xmlNode2.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Same flow as ParseBooleanResult, with its own wrapper and error paths from the string
        /// table; "42" gives 42, while "4.2", an empty node or a value beyond Int32 range throws
        /// inside and returns defaultValue.
        /// </summary>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            int result = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(results);
                    XmlNode xmlNode = xmlDocument.SelectSingleNode(StringTable.Lookup(437808));
                    bool flag = xmlNode != null;
                    if (flag)
                    {
                        XmlNode errorNode = xmlNode.SelectSingleNode(StringTable.Lookup(437772));
                        bool hasError = errorNode != null;
                        if (hasError)
                        {
                            errorMsg = errorNode.InnerText;
                        }
                        XmlNode xmlNode2 = xmlNode.SelectSingleNode(tag);
                        bool flag2 = xmlNode2 != null;
                        if (flag2)
                        {
                            try
                            {
                                // int.Parse uses the current culture, so accepted sign and
                                // whitespace forms follow the machine's settings.
                                result = int.Parse(xmlNode2.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Reads the stream in 100-byte chunks at the running offset and doubles the array once
        /// fewer than 100 free bytes remain. With a 256-byte array and two full reads, num reaches
        /// 200, 300 &gt;= 256 and the array grows to 512. Returns the count actually read; the
        /// array is usually longer, so callers must use only that many bytes.
        /// </summary>
        private static int ReadGZipStreamInto(GZipStream gzipStream, ref byte[] data)
        {
            int num = 0;
            int num2 = data.Length;
            for (; ; )
            {
                int num3 = gzipStream.Read(data, num, 100);
                bool flag = num3 == 0;
                if (flag)
                {
                    break;
                }
                num += num3;
                bool flag2 = num + 100 >= num2;
                if (!flag2)
                {
                    continue;
                }
                num2 *= 2;
                Array.Resize<byte>(ref data, num2);
            }
            return num;
        }

        private DataSet LoadDataSetFromXml(string xml)
        {
            NameTable nameTable = new NameTable();
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(nameTable);
            // Registers one prefix in the namespace manager handed to the reader through the
            // parser context, so the XML can use that prefix without declaring it itself.
            nsMgr.AddNamespace(StringTable.Lookup(437960), StringTable.Lookup(437922));
            XmlParserContext context = new XmlParserContext(null, nsMgr, null, XmlSpace.None);
            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, context);
            reader.XmlResolver = null;
            DataSet dataSet = new DataSet();
            // Auto mode uses an inline schema if present and otherwise infers tables and columns
            // from the data.
            dataSet.ReadXml(reader, XmlReadMode.Auto);
            return dataSet;
        }

        /// <summary>
        /// Reinterprets each pair of bytes as one char in the machine's byte order, with no
        /// encoding lookup.
        /// </summary>
        private string DecodeUnicodeBytes(byte[] Bytes)
        {
            char[] array = new char[Bytes.Length / 2];
            Buffer.BlockCopy(Bytes, 0, array, 0, Bytes.Length);
            return new string(array);
        }

        /// <summary>
        /// Copies in 4096-byte blocks from the source's current position until Read returns 0; it
        /// neither rewinds nor flushes either stream.
        /// </summary>
        private void CopyStream(Stream source, Stream target)
        {
            byte[] array = new byte[4096];
            for (; ; )
            {
                int num = source.Read(array, 0, array.Length);
                bool flag = num == 0;
                if (flag)
                {
                    break;
                }
                target.Write(array, 0, num);
            }
        }

        /// <summary>
        /// Reads GZip data from the first path and writes the expanded bytes to the second,
        /// creating or overwriting it.
        /// </summary>
        private void DecompressFile(string originalFile, string compressedFile)
        {
            using (FileStream fileStream = new FileStream(originalFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fileStream2 = new FileStream(compressedFile, FileMode.Create, FileAccess.Write))
                {
                    using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        gzipStream.CopyTo(fileStream2);
                    }
                }
            }
        }

        private string DecompressToString(byte[] bytes)
        {
            string result;
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (MemoryStream memoryStream2 = new MemoryStream())
                {
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                    {
                        // The GZip stream's using block ends before ToArray, so all decompressed
                        // bytes are in memoryStream2 before they are turned into text.
                        this.CopyStream(gzipStream, memoryStream2);
                    }
                    result = Holder375.afxv().GetString(memoryStream2.ToArray());
                }
            }
            return result;
        }

        private byte[] CompressString(string text)
        {
            byte[] buffer = Holder375.afxv().GetBytes(text);
            byte[] result;
            using (MemoryStream memoryStream = new MemoryStream(buffer))
            {
                using (MemoryStream memoryStream2 = new MemoryStream())
                {
                    // The GZip stream must be disposed before ToArray below, since disposing
                    // writes the last compressed block and the GZip trailer; reading earlier would
                    // give truncated data.
                    using (GZipStream gzipStream = new GZipStream(memoryStream2, CompressionMode.Compress))
                    {
                        this.CopyStream(memoryStream, gzipStream);
                    }
                    result = memoryStream2.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the key unchanged when multibyte handling is off, or when encoding it gives
        /// exactly one byte per char; only keys whose encoded length differs from their char count
        /// go through KeyEncoder2.amwj.
        /// </summary>
        private string DecodeMultibyteText(string productKey)
        {
            bool flag = !this.enableMultibyte;
            string result;
            if (flag)
            {
                result = productKey;
            }
            else
            {
                byte[] array = Holder375.afxv().GetBytes(productKey);
                bool flag2 = array.Length == productKey.Length;
                if (flag2)
                {
                    result = productKey;
                }
                else
                {
                    result = KeyEncoder2.amwj(array);
                }
            }
            return result;
        }
    }
}
