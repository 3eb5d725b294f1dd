/*
 * Checks that the license server itself is licensed, and provides helpers for gzip compression,
 * XML-to-DataSet loading and string encoding. ValidateServerLicense gets the server's license key
 * either through GetServerInfoEx2 on this instance or through a configured SOAP client. It then
 * checks the key with LicenseCheck and records success in the shared serverLicenseValid flag, so
 * later calls return at once. The compression helpers go from UTF-8 strings to gzip bytes and
 * back, and from gzip files to plain files, using CopyStreamContents or Stream.CopyTo. A few
 * properties return constants, and one reads netLicenseMgr's status.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO.Compression;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Xml;
using QLM.Internal;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using System.Text;
using Microsoft.Win32;
using System.ServiceModel;
using System.Security.Principal;
using System.Threading;
using System.ServiceModel.Channels;
using EventLogEntryType = VelsaTo.EventLogEntryType;

namespace QlmLicenseLib
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // QlmLicense Class                                                                                               //
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    ///<summary>
    /// <para xml:lang="en">Provides software licensing and activation capabilities</para>
    /// <para xml:lang="de">Bietet Software Lizenzierung und Aktivierungsfunktionen</para>
    ///</summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {


        /// <summary>
        /// Once serverLicenseValid is true, later calls do nothing. Otherwise the method throws
        /// when the server returns no key, or when the key fails validation without an
        /// end-of-support warning.
        /// </summary>
        internal void ValidateServerLicense(string webServiceUrl, ref string errorMessage)
        {
            if (serverLicenseValid) { return; }

            string key = string.Empty;
            bool endOfSupportWarning = false;

            try
            {
                // The caller's errorMessage is cleared only here, so it is reset on every call
                // that gets past the cached-flag check.
                errorMessage = string.Empty;
                //Get the server license
                string strDbVersion = string.Empty;
                string strProductVersion = string.Empty;
                DateTime dateLastProductUpdate = DateTime.MinValue;
                DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                string portalLicenseKey = string.Empty;
                string webServiceCompatibilityVersion = string.Empty;

                // Picks the transport. A .NET Core server is queried through this instance's
                // GetServerInfoEx2 with the resolved URL. Any other server goes through the SOAP
                // client built below.
                if (UseNetCoreServer(webServiceUrl))
                {
                    this.GetServerInfoEx2(GetWebServiceUrl(webServiceUrl), string.Empty, ref strDbVersion, ref strProductVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref key, ref portalLicenseKey, ref webServiceCompatibilityVersion);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmServiceLicense = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The request sends the current default values. Only the response fields
                    // copied below replace them, so key stays empty unless the server returns one.
                    QlmAspService.GetServerInfoEx2Request req = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension,
                        string.Empty, strDbVersion, strProductVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, key, portalLicenseKey, webServiceCompatibilityVersion);
                    // Result blocks the calling thread until the asynchronous SOAP call completes.
                    QlmAspService.GetServerInfoEx2Response resp = qlmServiceLicense.GetServerInfoEx2Async(req).Result;
                    strDbVersion = resp.dbVersion;
                    strProductVersion = resp.productVersion;
                    dateLastProductUpdate = resp.dateLastProductUpdate;
                    dateLastAffiliatesUpdate = resp.dateLastAffiliatesUpdate;
                    key = resp.serverLicenseKey;
                    portalLicenseKey = resp.portalLicenseKey;
                    webServiceCompatibilityVersion = resp.webServiceVersion;
                }

            }
            catch (WebException _se)
            {
                // Because errorMessage is a ref parameter, the caller's variable already holds
                // this text even if the empty-key check below then throws.
                errorMessage = ConstructErrorResponse(Resources.strErrorGettingLicense, _se, webServiceUrl);
            }
            
            if (string.IsNullOrEmpty(key)) { throw new Exception("The QLM License Server does not have a license."); }

            LicenseCheck lc = new LicenseCheck();
            endOfSupportWarning = false;
            string lErrorMessage = string.Empty;
            // errorMessage is passed as the last ref argument, so whatever LicenseCheck writes
            // there becomes part of the exception text thrown below.
            if (lc.ValidateLicense(key, string.Empty, ref lErrorMessage, ELicenseBinding.UserDefined, ref endOfSupportWarning, ref errorMessage))
            {
                serverLicenseValid = true;
            }
            else
            {
                //The server may have expired, but it has to be the latest version that is able to work offline
                //The end of support version provided to the partner, will tell the partner the latest version that has been released by Bratelor, when support has expired
                if (endOfSupportWarning)
                {
                    // A key that fails only because support has ended is still accepted as a valid
                    // server license.
                    serverLicenseValid = true;
                }
                else
                {
                    throw new Exception(string.Format("The QLM License Server license key is not valid. {0}", errorMessage));
                }
            }
        }


        /// <summary>
        /// Reads the gzip stream in steps of at most 100 bytes into byteArray at the running
        /// offset. Before each new read, the array is doubled whenever fewer than 100 free bytes
        /// would remain. Example: a 150-byte array receives 100 bytes, and since 100+100 &gt;= 150
        /// it grows to 300. The initial array must hold at least 100 bytes, or the first Read
        /// throws. The caller gets the resized array through ref, plus the count of valid bytes,
        /// which may be smaller than its length.
        /// </summary>
        private static int ReadGZipIntoBuffer(GZipStream stream, ref byte[] byteArray)
        {
            int bytesRead = 0;
            int totalBytesRead = 0;
            int arraySize = byteArray.GetLength(0);

            bool eofReached = false;
            do
            {
                bytesRead = stream.Read(byteArray, totalBytesRead, 100);
                totalBytesRead += bytesRead;
                if (bytesRead == 0)
                {
                    eofReached = true;
                }
                else
                {
                    if ((totalBytesRead + 100) >= arraySize)
                    {
                        arraySize *= 2;
                        Array.Resize<byte>(ref byteArray, arraySize);
                    }
                }
            } while (!eofReached);

            return (totalBytesRead);
        }

        /// <summary>
        /// The argument is XML text, not a file path. Mapping the prefix bk to the msdata namespace
        /// lets documents use that prefix without declaring it. Setting XmlResolver to null stops
        /// external DTDs and entities from being fetched. XmlReadMode.Auto reads an inline schema
        /// if present and otherwise infers one.
        /// </summary>
        private DataSet ReadDataSetFromXml(string xmlSchema)
        {
            XmlNameTable nameTable = new NameTable();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);
            namespaceManager.AddNamespace("bk", "urn:schemas-microsoft-com:xml-msdata");
            XmlParserContext context = new XmlParserContext(null, namespaceManager, null, XmlSpace.None);
            XmlTextReader reader = new XmlTextReader(xmlSchema, XmlNodeType.Document, context);
            reader.XmlResolver = null;
            DataSet ds = new DataSet();
            ds.ReadXml(reader, XmlReadMode.Auto);
            return ds;
        }

        /// <summary>
        /// Reinterprets the raw bytes as UTF-16 code units in machine byte order; on little-endian
        /// machines {0x41, 0x00} gives "A". The byte count must be even: with an odd count the char
        /// array holds one byte fewer than BlockCopy is asked to copy, and it throws.
        /// </summary>
        private string BytesToCharString(byte[] bytes)
        {
            //Decoding for unicode char[] only. Can't use ASCII decoding because this will truncate unicode strings.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0. It neither flushes output nor rewinds
        /// either stream.
        /// </summary>
        private void CopyStreamContents(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) != 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// The output file is created or overwritten. The input must be gzip data, otherwise the
        /// copy fails.
        /// </summary>
        private void DecompressFileToFile(string inputFile, string outputFile)
        {
            using (FileStream sourceFile = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream destinationFile = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                {
                    using (GZipStream compressionStream = new GZipStream(sourceFile, CompressionMode.Decompress))
                    {
                        compressionStream.CopyTo(destinationFile);
                    }
                }
            }
        }

        /// <summary>
        /// The gzip stream is disposed before memStream is read, and the decompressed bytes are
        /// decoded as UTF-8.
        /// </summary>
        private string DecompressBytesToString(byte[] buffer)
        {
            using (MemoryStream inputStream = new MemoryStream(buffer))
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        CopyStreamContents(compressionStream, memStream);
                    }
                    return Encoding.UTF8.GetString(memStream.ToArray());
                }
            }
        }

        /// <summary>
        /// ToArray must run after compressionStream is disposed, because GZipStream writes its
        /// final block and footer on disposal. MemoryStream.ToArray still works after the gzip
        /// stream has closed memStream.
        /// </summary>
        private byte[] CompressStringToBytes(string s)
        {
            using (MemoryStream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(s)))
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(memStream, CompressionMode.Compress))
                    {
                        CopyStreamContents(inputStream, compressionStream);
                    }
                    return memStream.ToArray();
                }
            }
        }

        /// <summary>
        /// When enableMultibyte is set, the UTF-8 byte count equals the character count only if
        /// every character is ASCII. For example, "ab" is returned unchanged, while "é" (2 bytes, 1
        /// char) becomes the Base64 text "w6k=".
        /// </summary>
        private string EncodeBase64IfMultibyte(string s)
        {
            if (enableMultibyte) //Multibyte char like Chinese
            {
                byte[] bytes = Encoding.UTF8.GetBytes(s);
                if (bytes.Length == s.Length)
                {
                    //Not multibyte
                    return (s);
                }
                else
                {
                    //Encode a multibyte string.
                    return (Convert.ToBase64String(bytes));
                }
            }
            else
            {
                return (s);
            }
        }

        /// <summary>
        /// This and the next three members are constants that report true.
        /// </summary>
        private bool IsServerSideAvailable
        {
            get { return (true); }
        }

        private bool IsClientSideAvailable
        {
            get { return (true); }
        }

        private bool IsLicenseFeatureEnabled()
        {
            return (true);
        }

        private bool IsTrialFeatureEnabled()
        {
            return (true);
        }

        /// <summary>
        /// Returns false when HasFlag finds DoNotNotifyServerOfLicenseStatusChange in
        /// netLicenseMgr.Status, and true otherwise.
        /// </summary>
        private bool IsNetLicenseManagerUsable
        {
            get
            {
                if (HasFlag(netLicenseMgr.Status, (int)ENetLicenseStatus.DoNotNotifyServerOfLicenseStatusChange))
                {
                    return (false);
                }
                else
                {
                    return (true);
                }
            }
        }

        #region Exposed Properties
        #endregion
        #region Exposed Methods

        #endregion
    }
}
