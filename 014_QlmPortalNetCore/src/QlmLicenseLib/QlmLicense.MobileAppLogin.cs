/*
 * Sends login and mobile-session requests to a license server and supplies shared XML, GZip and
 * string helpers plus configuration properties for the license object. Each remote method encrypts
 * one credential with wsUtils.EncryptData, then sends it either through
 * QlmLicenseWebServiceExtensions or through the client from CreateServiceClient, depending on
 * UseNetCoreServer, and blocks until the reply arrives. A WebException is turned into an error
 * response string, so every reply goes through ParseResults into a throwaway LicenseInfo. On
 * success, the mobile login and verify calls also read the session token from the reply XML.
 * ParseBooleanResult and ParseIntResult read one value under /Plugin_QlmLicense/Result and return
 * a caller-supplied default when anything fails.
 */
namespace QlmLicenseLib
{
#region Using Directives

using QlmAuthentication.QlmProductFeatures;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Xml;
using System.IO;
using System.Data;
using System.Security.Cryptography;
using System.Reflection;
using QlmLicenseLib;
using QlmLibExport;
using System.Xml.Linq;

#endregion


/// <summary>
/// class QlmLicense
/// Implements the QlmLicense API
/// </summary>
public partial class QlmLicense : IQlmLicense, IDisposable
{
   #region IQlmLicense Members

    #region Login Members


    /// <summary>
    /// Returns true only when ParseResults accepts the reply. Only errorMessage leaves the method;
    /// the parsed license is discarded. Exceptions other than WebException reach the caller.
    /// </summary>
    public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
    {
        errorMessage = string.Empty;
        string resultString = String.Empty;

        try
        {
            // The password is encrypted with the shared communication key before either transport
            // is chosen, so both paths send only the ciphertext.
            string encPwd = wsUtils.EncryptData(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (!UseNetCoreServer(webServiceUrl))
            {
                resultString = QlmLicenseWebServiceExtensions.LogIn(this, GetWebServiceUrl(webServiceUrl), user, encPwd);
            }
            else
            {
                // .Result blocks the calling thread until the asynchronous call completes.
                resultString = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).LogInAsync(user, encPwd).Result;
            }
        }
        catch (System.Net.WebException wex)
        {
            // Turning the exception into a response string lets the ParseResults step below fill
            // errorMessage instead of the method throwing.
            resultString = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
        }

        ILicenseInfo license = new LicenseInfo();
        if (ParseResults(resultString, ref license, ref errorMessage) == true)
        {
            return true; 
        }

        return false;
    }

    /// <summary>
    /// errorCode stays Unknown on success and when the reply is blank. It takes the server's code
    /// only when a non-blank reply fails to parse.
    /// </summary>
    public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
    {
        errorMessage = string.Empty;
        sessionToken = string.Empty;
        errorCode = EServerErrorCode.Unknown;

        string resultString = String.Empty;

        try
        {
            string encPwd = wsUtils.EncryptData(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (!UseNetCoreServer(webServiceUrl))
            {
                // This path also receives sessionToken by ref, but on success that value is
                // replaced by the token parsed from resultString, which may be null.
                resultString = QlmLicenseWebServiceExtensions.MobileAppLogin(this, GetWebServiceUrl(webServiceUrl), user, encPwd, deviceId, deviceName, forceLogin, ref sessionToken);
            }
            else
            {
                resultString = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppLoginAsync(user, encPwd, deviceId, deviceName, forceLogin).Result;
            }
        }
        catch (System.Net.WebException wex)
        {
            resultString = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
        }

        // A blank reply skips parsing, so the method returns false with an empty errorMessage and
        // errorCode Unknown.
        if (string.IsNullOrWhiteSpace(resultString))
        {
            errorCode = EServerErrorCode.Unknown;
        }
        else
        {
            ILicenseInfo license = new LicenseInfo();
            if (ParseResults(resultString, ref license, ref errorMessage) == true)
            {
                sessionToken = ParseSessionToken(resultString);
                return true;
            }

            // ServerErrorCode comes from the LicenseInfo that ParseResults filled while rejecting
            // the reply.
            errorCode = license.ServerErrorCode;
        }

        return false;
    }

    /// <summary>
    /// Follows the same steps as MobileAppLogin without forceLogin and without the blank-reply
    /// guard, so an empty reply goes straight to ParseResults and its failure sets errorCode.
    /// </summary>
    public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
    {
        errorMessage = string.Empty;
        sessionToken = string.Empty;
        errorCode = EServerErrorCode.Unknown;

        string resultString = String.Empty;
        
        try
        {
            string encPwd = wsUtils.EncryptData(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (!UseNetCoreServer(webServiceUrl))
            {
                resultString = QlmLicenseWebServiceExtensions.MobileAppVerifySessionEx(this, GetWebServiceUrl(webServiceUrl), user, encPwd, deviceId, deviceName, ref sessionToken);
            }
            else
            {
                resultString = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppVerifySessionExAsync(user, encPwd, deviceId, deviceName).Result;
            }
        }
        catch (System.Net.WebException wex)
        {
            resultString = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
        }

        ILicenseInfo license = new LicenseInfo();
        if (ParseResults(resultString, ref license, ref errorMessage) == true)
        {
            sessionToken = ParseSessionToken(resultString);
            return true;
        }

        errorCode = license.ServerErrorCode;

        return false;
    }

    /// <summary>
    /// Returns null for blank input, malformed XML, a missing Result child of the root, or a
    /// missing or blank token attribute. Example: for "ok&lt;R&gt;&lt;Result
    /// token='t1'/&gt;&lt;/R&gt;", the text before '&lt;' is cut, the root R has a Result child,
    /// and "t1" is returned.
    /// </summary>
    private static string ParseSessionToken(string xml)
    { 
        if(string.IsNullOrWhiteSpace(xml))
            return null; 
       
        // XDocument.Parse rejects leading non-XML text, so everything before the first '<' is
        // dropped. When no '<' exists, IndexOf gives -1, the string is kept, parsing fails and
        // null is returned.
        int firstTagIndex = xml.IndexOf('<'); 
        if (firstTagIndex > 0) 
            xml = xml.Substring(firstTagIndex); 

        try 
        {     
            var xDocument = XDocument.Parse(xml); 
            string sessionToken = xDocument.Root?.Element("Result")?.Attribute("token")?.Value; 
            if (string.IsNullOrWhiteSpace(sessionToken))
               return null;
            
            return sessionToken;
        } 
        catch (XmlException) 
        { 
            return null; 
        } 
    } 

    #endregion

    #region MobileApp Members


    /// <summary>
    /// Unlike the login calls, this encrypts the user name instead of a password, and passes
    /// deviceId and sessionToken unencrypted. The true/false result and errorCode follow the same
    /// rule as MobileAppVerifySession.
    /// </summary>
    public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
    {
        errorMessage = string.Empty;
        errorCode = EServerErrorCode.Unknown;

        string resultString = String.Empty;
        
        try
        {
            string encUser = wsUtils.EncryptData(user, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            if (!UseNetCoreServer(webServiceUrl))
            {
                resultString = QlmLicenseWebServiceExtensions.MobileAppLogout(this, GetWebServiceUrl(webServiceUrl), encUser, deviceId, sessionToken);
            }
            else
            {
                resultString = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppLogoutAsync(encUser, deviceId, sessionToken).Result;
            }
        }
        catch (System.Net.WebException wex)
        {
            resultString = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, wex, webServiceUrl);
        }

        ILicenseInfo license = new LicenseInfo();
        if (ParseResults(resultString, ref license, ref errorMessage) == true)
        {
            return true; 
        }

        errorCode = license.ServerErrorCode;

        return false;
    }
    #endregion
    #endregion

    #region Private Methods

    /// <summary>
    /// parse boolean queries
    /// </summary>
    /// <param name="results">completed XML document</param>
    /// <param name="tag">tag name to parse out the value</param>
    /// <param name="defaultValue">default value to return if lookup fails</param>
    /// <param name="errorMsg">if lookup fails, reason why</param>
    protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
    {
        // retValue keeps defaultValue unless the tag exists and converts. Any failure while
        // loading or querying the document is swallowed by the outer catch. errorMsg receives the
        // Code text whenever Result has a Code child, even if the value is then read successfully.
        bool retValue = defaultValue;
        errorMsg = String.Empty;

        try
        {
            if (string.IsNullOrEmpty(results) == false)
            {
                // A null XmlResolver stops the document from resolving external DTDs or entities
                // while loading.
                XmlDocument doc = new XmlDocument() { XmlResolver = null };
                doc.LoadXml(results);

                // The absolute path requires the root element to be Plugin_QlmLicense; any other
                // root leaves the default.
                XmlNode result = doc.SelectSingleNode("/Plugin_QlmLicense/Result");
                if (result != null)
                {
                    XmlNode item = result.SelectSingleNode("Code");
                    if (item != null)
                        errorMsg = item.InnerText;

                    // tag is evaluated as an XPath relative to Result. An invalid expression
                    // throws, the outer catch takes it, and the default is returned, while
                    // errorMsg may already hold the Code text.
                    XmlNode node = result.SelectSingleNode(tag);
                    if (node != null)
                    {
                        // convert
                        try
                        {
                            // Convert.ToBoolean accepts only "true" or "false" in any case, with
                            // surrounding whitespace. Example: "True" gives true, while "1" or
                            // "yes" keep the default.
                            retValue = Convert.ToBoolean(node.InnerText);
                        }
                        catch
                        {
                            // ToBoolean failed, leave retValue at default
                        }
                    }
                }
            }
        }
        catch
        {
            // NOP
        }

        return retValue;
    }

    /// <summary>
    /// parse integer queries
    /// </summary>
    /// <param name="results">completed XML document</param>
    /// <param name="tag">tag name to parse out the value</param>
    /// <param name="defaultValue">default value to return if lookup fails</param>
    /// <param name="errorMsg">if lookup fails, reason why</param>
    protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
    {
        // Works the same way as ParseBooleanResult, but converts the tag text to a 32-bit integer.
        int retValue = defaultValue;
        errorMsg = String.Empty;

        try
        {
            if (string.IsNullOrEmpty(results) == false)
            {
                XmlDocument doc = new XmlDocument() { XmlResolver = null };
                doc.LoadXml(results);

                XmlNode result = doc.SelectSingleNode("/Plugin_QlmLicense/Result");
                if (result != null)
                {
                    XmlNode item = result.SelectSingleNode("Code");
                    if (item != null)
                        errorMsg = item.InnerText;

                    XmlNode node = result.SelectSingleNode(tag);
                    if (node != null)
                    {
                        // convert
                        try
                        {
                            // Example: "42" gives 42, while "4.2" or "3000000000" throw, and the
                            // catch restores defaultValue.
                            retValue = Convert.ToInt32(node.InnerText);
                        }
                        catch
                        {
                            // ToInt32 failed, leave retValue at default
                            retValue = defaultValue;
                        }
                    }
                }
            }
        }
        catch
        {
            // NOP
        }

        return retValue;
    }

    /// <summary>
    /// read a GZip stream into a memory buffer, growing the buffer as needed
    /// </summary>
    private static int ReadGZipToBuffer(System.IO.Compression.GZipStream stream, ref byte[] buffer)
    {
        // Each read asks for 255 bytes at the current offset, so the buffer must start at least
        // 255 bytes long or the first Read throws.
        const int inc = 0xff;
        int totalRead = 0;
        int totalSize = buffer.GetLength(0);
        int read;
        int offset = 0;
        while (true)
        {
            read = stream.Read(buffer, offset, inc);
            if (read == 0)
                break;

            offset += read;
            totalRead += read;

            // Doubling whenever fewer than 255 free bytes remain keeps room for the next full
            // read. Example: at 512 bytes, after 255 read, 510 < 512 means no growth; after 510
            // read, 765 >= 512, so the buffer grows to 1024.
            if ((totalRead + inc) >= totalSize)
            {
                totalSize *= 2;
                System.Array.Resize<byte>(ref buffer, totalSize);
            }
        }

        // The buffer is usually longer than the data, so callers must use this count rather than
        // buffer.Length. The resized array reaches the caller through ref.
        return totalRead;
    }

    /// <summary>
    /// parse string, expected to contain XML to a dataset
    /// </summary>
    /// <param name="dataSet">string containing XML</param>
    private DataSet ParseDataSetXml(string dataSet)
    {
        // Binding the prefix Q to urn:new-dataset lets the input use Q: names without declaring
        // them.
        XmlNamespaceManager nsmgr = new XmlNamespaceManager(new NameTable());
        nsmgr.AddNamespace("Q", "urn:new-dataset");

        XmlParserContext c = new XmlParserContext(null, nsmgr, null, XmlSpace.None);
        // XmlNodeType.Element makes the reader parse the string as an element fragment, and the
        // null resolver stops it resolving external references.
        XmlTextReader tr = new XmlTextReader(dataSet, XmlNodeType.Element, c);
        tr.XmlResolver = null;

        DataSet ds = new DataSet();
        // XmlReadMode.Auto uses an inline schema if the XML has one, otherwise it infers tables
        // and columns from the data.
        ds.ReadXml(tr, XmlReadMode.Auto);

        return ds;
    }

    /// <summary>
    /// convert bytes to string
    /// </summary>
    private string BytesToString(byte[] bytes)
    {
        // Copies raw bytes into chars, two bytes per char in machine byte order, with no text
        // decoding. bytes.Length must be even, because all bytes are written into an array sized
        // for half as many chars.
        char[] charArray = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, charArray, 0, bytes.Length);
        return new string(charArray);
    }

    /// <summary>
    /// copy in/out stream buffers
    /// </summary>
    private void CopyStream(Stream src, Stream dest)
    {
        byte[] bytes = new byte[4096];

        int cnt;

        // Copies in 4096-byte chunks until Read returns 0. It does not flush dest or rewind either
        // stream.
        while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
        {
            dest.Write(bytes, 0, cnt);
        }
    }

    /// <summary>
    /// Decompress a GZip'ed flat file
    /// </summary>
    /// <param name="inputFile">input file compressed</param>
    /// <param name="outputFile">output file to contain decompressed input</param>
    private void DecompressFile(string inputFile, string outputFile)
    {
        // The output file is created or truncated. Disposal runs in reverse order: the GZip stream
        // first, then the output and input files.
        using (FileStream fIn = new FileStream(inputFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
        using (FileStream fOut = new FileStream(outputFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(fIn, System.IO.Compression.CompressionMode.Decompress))
        {
            zip.CopyTo(fOut);
        }
    }

    /// <summary>
    /// decompress a GZip'ed buffer
    /// </summary>
    /// <param name="bytes">buffer containing data to decompress</param>
    private string DecompressBytesToString(byte[] bytes)
    {
        using (System.IO.MemoryStream fIn = new System.IO.MemoryStream(bytes))
        using (System.IO.MemoryStream fOut = new System.IO.MemoryStream())
        {
            // Example: bytes that GZip-compress "abc" as UTF-8 come back as "abc". The result is
            // decoded as UTF-8 no matter what encoding the original text used.
            using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(fIn, System.IO.Compression.CompressionMode.Decompress))
            {
                CopyStream(zip, fOut);
            }

            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            return encoding.GetString(fOut.ToArray());
        }
    }

    /// <summary>
    /// Compress a string using GZip
    /// </summary>
    /// <param name="str">string to compress</param>
    private byte[] CompressStringToBytes(string str)
    {
        using (System.IO.MemoryStream fIn = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(str)))
        using (System.IO.MemoryStream fOut = new System.IO.MemoryStream())
        {
            // The GZip stream must be disposed before ToArray, because disposal writes the final
            // block and footer; without it the returned bytes would be incomplete. It also closes
            // fOut, but MemoryStream.ToArray still works on a closed stream.
            using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(fOut, System.IO.Compression.CompressionMode.Compress))
            {
                CopyStream(fIn, zip);
            }

            return fOut.ToArray();
        }
    }

    /// <summary>
    /// function that handles special string encoding when multibyte characters are enabled
    /// we compare the number of UTF-8 bytes to the number of characters to determine
    /// if multibyte characters exist, and if so return the UTF-8 bytes as Base64
    /// </summary>
    private string ToBase64IfMultibyte(string s)
    {
        // Compares the UTF-8 byte count with the char count. Example: "abc" gives 3 bytes for 3
        // chars and is returned as is, while "é" gives 2 bytes for 1 char and is returned as
        // "w6k=". When enableMultibyte is false, the input is always returned unchanged.
        if (enableMultibyte)
        {
            byte[] utf8ToBytes = System.Text.Encoding.UTF8.GetBytes(s);
            if (utf8ToBytes.Length != s.Length)
                return Convert.ToBase64String(utf8ToBytes);
        }

        return s;
    }
    #endregion
    /// <summary>
    /// These two properties and the two methods below return constant true regardless of any state.
    /// </summary>
    bool UseDotNetLib => true;
    bool UseDotNetLibOnly => true;
    private bool IsOfflineAllowed()
    {
        return true;
    }
    private bool IsTrialAllowed()
    {
        return true;
    }
    /// <summary>
    /// Evaluated on every read; it is true unless the Tampered flag is set in netLicenseMgr.Status.
    /// </summary>
    bool LicenseDecodedCorrectly => !HasFlagSet(netLicenseMgr.Status, (int)LicenseStatus.Tampered);
    #region Properties

    /// <summary>
    /// LicenseEngineLibrary property - Backward compatibility - DotNet only
    /// </summary>
    public ELicenseEngineLibrary LicenseEngineLibrary
    {
        get { return licenseEngineLibrary; }
        // The assigned value is ignored; the field is always set to DotNet.
        set { licenseEngineLibrary = ELicenseEngineLibrary.DotNet; }
    }

    /// <summary>
    /// ProductName property
    /// </summary>
    public string ProductName
    {
        get { return productName; }
        set { productName = value; }
    }

    /// <summary>
    /// SdkLicense property
    /// </summary>
    public string SdkLicense
    {
        // Write-only; hyphens are removed before storing. Example: "AB-CD-EF" is stored as
        // "ABCDEF", while null or empty is stored as given.
        set
        {
            if(string.IsNullOrEmpty(value) == false)
                sdkLicense = value.Replace("-", "");
            else
                sdkLicense = value;
        }
    }

    /// <summary>
    /// ComputerIdentifier property
    /// </summary>
    public string ComputerIdentifier
    {
        get { return computerID; }
        set { computerID = value; }
    }

    /// <summary>
    /// MaxDaysOffline property
    /// </summary>
    public int MaxDaysOffline
    {
        get { return maxDaysOffline; }
        set { maxDaysOffline = value; }
    }

    /// <summary>
    /// MaxDaysOfflineDuringTrial property
    /// </summary>
    public int MaxDaysOfflineDuringTrial
    {
        get { return maxDaysOfflineDuringTrial; }
        set { maxDaysOfflineDuringTrial = value; }
    }
    
    /// <summary>
    /// MaxDaysOfflineTimerEnabled property
    /// </summary>
    public bool MaxDaysOfflineTimerEnabled
    {
        get { return maxDaysOfflineTimerEnabled; }
        set { maxDaysOfflineTimerEnabled = value; }
    }

    /// <summary>
    /// OfflinePeriodExceededAction property
    /// </summary>
    public EOfflinePeriodExceededAction OfflinePeriodExceededAction
    {
        get { return offlinePeriodExceededAction; }
        set { offlinePeriodExceededAction = value; }
    }

    /// <summary>
    /// ValidateOnServer property
    /// </summary>
    public bool ValidateOnServer
    {
        get { return validateOnServer; }
        set 
        {
            // OnValidateOnServerChanged runs only on an actual change, so assigning the current
            // value does nothing.
            if (validateOnServer != value) 
            {
                validateOnServer = value;
                OnValidateOnServerChanged();
            }
        }
    }

    /// <summary>
    /// PublishAnalytics property
    /// </summary>
    public bool PublishAnalytics
    {
        get { return publishAnalytics; }
        set { publishAnalytics = value; }
    }

    /// <summary>
    /// DownloadLicenseFile property
    /// </summary>
    public bool DownloadLicenseFile
    {
        get { return downloadLicenseFile; }
        set { downloadLicenseFile = value; }
    }

    /// <summary>
    /// DownloadProductProperties property
    /// </summary>
    public bool DownloadProductProperties
    {
        get { return downloadProductProperties; }
        set { downloadProductProperties = value; }
    }

    /// <summary>
    /// RsaPublicKey property
    /// </summary>
    public string RsaPublicKey
    {
        get { return rsaPublicKey; }
        set { rsaPublicKey = value; }
    }

    /// <summary>
    /// PreviousRsaPublicKeys property
    /// </summary>
    public string PreviousRsaPublicKeys
    {
        get { return previousRsaPublicKeys; }
        set { previousRsaPublicKeys = value; }
    }

    /// <summary>
    /// PreviousPublicKeys property
    /// </summary>
    public string PreviousPublicKeys
    {
        get { return previousPublicKeys; }
        set { previousPublicKeys = value; }
    }

    /// <summary>
    /// ValidateIntegrity property
    /// </summary>
    public bool ValidateDllIntegrity
    {
        get { return validateIntegrity; }
        set { validateIntegrity = value; }
    }

    /// <summary>
    /// ApplicationVersion property begin
    /// </summary>
    public String ApplicationVersion
    {
        get
        {

            if (String.IsNullOrEmpty(applicationVersion) == true)
            {
                try
                {
                    Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                    if (entryAssembly != null)
                    {
                        AssemblyName aName = entryAssembly.GetName();
                        if (aName != null && aName.Version != null)
                        {
                            return aName.Version.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    LogEvent(1, 300000, "ApplicationVersion", string.Format("{0}", e.Message));
                }
            }

            return applicationVersion;

        }
        set
        {
            // Any non-empty value overrides the assembly lookup; assigning null or empty brings
            // the lookup back.
            applicationVersion = value;
        }
    }
#endregion
}
}
