/*
 * Provides a mobile-app logout call against the license web service, plus helpers that read values
 * from XML server responses and gzip or ungzip strings, byte arrays and files. The logout encrypts
 * the user name and sends the request over either an ASP request or a SOAP client. The response
 * text, or error text built from an HTTP failure, then goes to the shared license-result parser,
 * which fills the error message. ParseBooleanResult and ParseIntResult read one tag under a
 * ServerResponse root. CompressString and DecompressToString form a UTF-8 round-trip pair built on
 * CopyStream.
 */
using System;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32;

#pragma warning disable 1591

namespace QlmLicenseLib
{
    public partial class QlmLicense : System.IDisposable, IQlmLicense
    {
        #region IQlmLicense Members
        /// <summary>
        /// Returns the parser's verdict, and errorCode stays NoError when it is true. Only
        /// WebException is caught here, so any other exception reaches the caller.
        /// </summary>
        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            QlmWebService.QlmService s = null;
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;

            string results = string.Empty;

            try
            {
                // Only the user name is encrypted, with the key ComputerKeyProvider derives from
                // wsUtils; deviceId and sessionToken are sent as given.
                string encUser = ActivationKeyEncryptor.Encrypt(wsUtils, user, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAspWebRequest(this, webServiceUrl))
                {
                    results = MobileAppLogoutAspClient.Send(this, ServiceEndpointResolver.GetAspUrl(this, webServiceUrl), encUser, deviceId, sessionToken);
                }
                else
                {
                    s = ServiceClientFactory.CreateQlmWebService(this, webServiceUrl, ServiceConfigProvider.GetWindowsAuthentication(this), enableSoapExtension);
                    results = ResponseMessageParser.Parse(s.MobileAppLogout(encUser, deviceId, sessionToken));
                }
            }
            catch (WebException webEx)
            {
                // The HTTP failure becomes response text, so it flows through the same parser
                // below instead of being thrown.
                results = ErrorMessageBuilder.ParseHttpWebException(this, ErrorContextProvider.Empty(), webEx, webServiceUrl);
            }

            // A fresh license info object is filled by the parser through ref and is only read
            // afterwards for the error code.
            ILicenseInfo l = LicenseInfoFactory.Create();

            bool rc = LicenseResponseParser.ParseLicenseResultSection(this, results, ref l, ref errorMessage);
            if (!rc) errorCode = ErrorCodeReader.GetErrorCode(l);

            return rc;
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Returns defaultValue when results is null or empty, is not XML, has no ServerResponse
        /// root, lacks the tag, or the tag text is not true or false. For example, ServerResponse
        /// holding Error "x" and Ok "True" with tag "Ok" yields true and errorMsg "x". errorMsg is
        /// set before the value is parsed, so it survives a failed parse.
        /// </summary>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool value = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDoc = null;
                    XmlNode rootNode = null;
                    XmlNode messageNode = null;

                    xmlDoc = new XmlDocument();
                    // A null resolver stops the document from fetching external DTDs or entities
                    // while it loads.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.InnerXml = results;

                    // The path is evaluated from the document node, so the root element itself
                    // must be named ServerResponse.
                    rootNode = xmlDoc.SelectSingleNode("ServerResponse");
                    if (rootNode == null)
                        return value;

                    bool hasError = rootNode != null;
                    if (hasError) messageNode = rootNode.SelectSingleNode("Error");

                    // The Error text is copied whether or not the requested tag is present.
                    if (messageNode != null)
                        errorMsg = messageNode.InnerText;

                    // tag is treated as an XPath expression relative to the root, so a plain name
                    // selects a direct child.
                    XmlNode valueNode = rootNode.SelectSingleNode(tag);
                    if (valueNode != null)
                    {
                        try
                        {
                            value = Boolean.Parse(valueNode.InnerText);
                        }
                        catch { }
                    }
                }
            }
            catch { }


            return value;

        }

        /// <summary>
        /// Follows the same rules as ParseBooleanResult. With Int32.Parse, "42" gives 42, while
        /// "4.2" or a number beyond the int range leaves the default.
        /// </summary>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            int value = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDoc = null;
                    XmlNode rootNode = null;
                    XmlNode messageNode = null;

                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.InnerXml = results;

                    rootNode = xmlDoc.SelectSingleNode("ServerResponse");
                    if (rootNode == null)
                        return value;

                    bool hasError = rootNode != null;
                    if (hasError) messageNode = rootNode.SelectSingleNode("Error");

                    if (messageNode != null)
                        errorMsg = messageNode.InnerText;

                    XmlNode valueNode = rootNode.SelectSingleNode(tag);
                    if (valueNode != null)
                    {
                        try
                        {
                            value = Int32.Parse(valueNode.InnerText);
                        }
                        catch { }
                    }
                }
            }
            catch { }


            return value;

        }

        /// <summary>
        /// Reads at most 100 bytes per call at offset total_read, so the buffer must start with at
        /// least 100 bytes. When fewer than 100 bytes of space remain, the buffer is doubled: with
        /// 256 bytes and 160 read, 160+100 &gt;= 256 grows it to 512. The caller sees the resized
        /// array through ref and must use the returned count, since the array is usually longer.
        /// </summary>
        private static int DecompressIntoBuffer(GZipStream z, ref byte[] buffer)
        {
            int buffer_read = 0;
            int total_read = 0;
            int total_buffer = buffer.Length;
            bool done = false;
            do
            {
                buffer_read = z.Read(buffer, total_read, 100);
                done = (buffer_read == 0);
                if (!done)
                {
                    total_read += buffer_read;
                    if ((total_read + 100) >= total_buffer)
                    {
                        total_buffer *= 2;
                        Array.Resize(ref buffer, total_buffer);
                    }
                }
            } while (!done);
            return total_read;
        }

        /// <summary>
        /// Registers one namespace prefix from the string resources so prefixed names in the XML
        /// resolve; Auto mode lets ReadXml use an inline schema or infer one.
        /// </summary>
        private DataSet ParseXmlToDataSet(string xml)
        {
            DataSet dest = new DataSet();

            NameTable nameTable = new NameTable();
            XmlNamespaceManager nsManager = new XmlNamespaceManager(nameTable);
            nsManager.AddNamespace(StringResourceLookup.GetString(125514), StringResourceLookup.GetString(125519));
            XmlParserContext context = new XmlParserContext(null, nsManager, null, XmlSpace.None);

            XmlTextReader xr = new XmlTextReader(xml, XmlNodeType.Document, context);
            xr.XmlResolver = null;

            dest.ReadXml(xr, XmlReadMode.Auto);
            
            return dest;
        }

        /// <summary>
        /// Reinterprets the bytes as UTF-16 characters in machine byte order, two bytes per
        /// character, so 4 bytes give 2 characters; the method expects an even byte count.
        /// </summary>
        private string BytesToUnicodeString(byte[] buffer)
        {
            char[] v = new Char[buffer.Length / 2];
            Buffer.BlockCopy(buffer, 0, v, 0, buffer.Length);
            return new string(v);
        }

        /// <summary>
        /// Copies 4096-byte chunks until Read returns 0 at end of stream; it neither flushes nor
        /// rewinds the target.
        /// </summary>
        private void CopyStream(Stream source, Stream target)
        {
            byte[] buffer = new byte[4096];
            int bytesRead;
            do
            {
                bytesRead = source.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0) break;
                target.Write(buffer, 0, bytesRead);
            } while (true);
        }

        /// <summary>
        /// FileMode.Create replaces any existing output file.
        /// </summary>
        private void DecompressFile(string gzFilename, string filename)
        {
            using (FileStream gz = new FileStream(gzFilename, FileMode.Open, FileAccess.Read))
            {
                using (FileStream target = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    using (GZipStream decompressionStream = new GZipStream(gz, CompressionMode.Decompress))
                    {
                        decompressionStream.CopyTo(target);
                    }
                }
            }
        }

        private string DecompressToString(byte[] gzByteArray)
        {
            string results = string.Empty;

            using (MemoryStream memSource = new MemoryStream(gzByteArray))
            {
                using (MemoryStream memTarget = new MemoryStream())
                {
                    using (GZipStream decompressionStream = new GZipStream(memSource, CompressionMode.Decompress))
                    {
                        CopyStream(decompressionStream, memTarget);
                    }

                    // Runs after the gzip stream is disposed, so every decompressed byte is
                    // already in memTarget.
                    results = Encoding.UTF8.GetString(memTarget.ToArray());
                }
            }


            return results;
        }

        private byte[] CompressString(string xml)
        {
            byte[] sourceBytes = Encoding.UTF8.GetBytes(xml);

            using (MemoryStream memSource = new MemoryStream(sourceBytes))
            {
                using (MemoryStream memTarget = new MemoryStream())
                {
                    // GZipStream writes its final block and footer when disposed, so the read of
                    // memTarget must come after this block; ToArray still works once the
                    // MemoryStream is closed.
                    using (GZipStream compressionStream = new GZipStream(memTarget, CompressionMode.Compress))
                    {
                        CopyStream(memSource, compressionStream);
                    }

                    return memTarget.ToArray();
                }
            }
        }

        #endregion

    }
}
#pragma warning restore 1591
