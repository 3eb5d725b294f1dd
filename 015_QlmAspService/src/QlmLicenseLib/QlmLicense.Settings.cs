using Base64Lib;
using BitLib;
using CharUtils;
using IsLicenseCom;
using MelleVio;
using LicenseTypes;
using LicenseUtils;
using Microsoft.Win32;
using ProcUtils;
using QTrialLib;
using QuickLib;
using SimpleMath;
using StringUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            // Outputs are set first so every early return leaves them as empty text and
            // DateTime.MinValue.
            response = String.Empty;
            serverDate = DateTime.MinValue;
            if (String.IsNullOrWhiteSpace(webServiceUrl))
            {
                // A blank URL falls back to the effective web service URL; if that is also blank
                // the method returns false without pinging.
                webServiceUrl = wsUtils.getEffectiveWSURL(false);
            }
            if (String.IsNullOrWhiteSpace(webServiceUrl))
            {
                return false;
            }			
            // An infinite timeout pings synchronously on the calling thread; any other value runs
            // the ping on the thread pool and blocks here for the result, so the timeout value
            // itself is not applied in this method.
            if (wsUtils.WSTimeout == Timeout.Infinite)
			{
                return wsUtils.PingEx(webServiceUrl, out response, out serverDate);
			}
            else
            {
                // ConfigureAwait(false) keeps the continuation off the caller's synchronization
                // context, so blocking on GetResult below cannot deadlock waiting for that
                // context.
                ConfiguredTaskAwaitable<PingData> pingTask = PingAsync(webServiceUrl, wsUtils.WSTimeout).ConfigureAwait(false);
                PingData pingData = pingTask.GetAwaiter().GetResult();
                if (pingData != null)
                {
                    response = pingData.response;
                    serverDate = pingData.serverDate;
                    // Success means the server returned a date; a response with no date still
                    // counts as failure, but response is copied out either way.
                    return serverDate != DateTime.MinValue;                    
                }
            }
            return false;
        }
        /// <summary>
        /// Background worker handler: the PingData passed as the argument is filled in place and
        /// handed back as the result.
        /// </summary>
        private void ProcessPingWorker(object sender, DoWorkEventArgs e)
		{
            PingData pingData = (PingData) e.Argument;
            wsUtils.PingEx(pingData.webServiceUrl, out pingData.response, out pingData.serverDate);
            e.Result = pingData;
		}
        private void OnPingWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                _ = e.Result;
            }
        }
        public async Task<PingData> PingAsync(string webServiceUrl, int timeout)
        {
            return await Task<PingData>.Run(() =>
            {
                // A blank URL skips the ping, so the returned PingData keeps its initial response
                // and server date.
                PingData pingData = new PingData(webServiceUrl);
                if (!String.IsNullOrWhiteSpace(webServiceUrl))
                {
                    wsUtils.PingEx(pingData.webServiceUrl, out pingData.response, out pingData.serverDate);
                }
                return pingData;
            });            
        }
        /// <summary>
        /// Gets or sets a value indicating whether multibyte support is enabled.
        /// </summary>
        /// <value><b>true</b> if multibyte support is enabled; otherwise, <b>false</b></value>
        public bool EnableMultibyte
        {
            get { return enableMultibyte; }
            set
            {
                enableMultibyte = value;
            }
        }

        /// <summary>
        /// Determines whether to enable client language detection.
        /// </summary>
        public bool EnableClientLanguageDetection
        {
            get 
            { 
                return wsUtils.EnableClientLanguageDetection; 
            }
            set
            {
                wsUtils.EnableClientLanguageDetection = value;
            }
        }

        /// <summary>
        /// Gets and sets the language that is used when sending requests to the Web Service.
        /// </summary>
        /// <value>User or client UI language (e.g. "en-US")</value>
        public string CultureName
        {
            get
            {
                return wsUtils.CultureName;
            }
            set
            {
                wsUtils.CultureName = value;
            }
        }

        /// <summary>
        /// Gets or sets the client ip address.
        /// </summary>
        /// <value>client ip address.</value>
        public string ClientIpAddress
        {
            get
            {
                return wsUtils.ClientIpAddress;
            }
            set
            {
                wsUtils.ClientIpAddress = value;
            }
        }
        /// <summary>
        /// Gets or sets the licensing private key.
        /// </summary>
        /// <value>The private key.</value>
        public string PrivateKey
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.PrivateKey;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.PrivateKey = value;
            }
        }
        /// <summary>
        /// Gets or sets the licensing public key.
        /// </summary>
        /// <value>The public key.</value>
        public string PublicKey
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.PublicKey;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.PublicKey = value;
            }
        }
        /// <summary>
        /// Gets or sets the backward compatible flag.
        /// </summary>
        /// <value>The backward compatible flag.</value>
        public bool BackwardCompatible
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.BackwardCompatible;
            }
            [SecuritySafeCritical]
            set
            {
                // The value is kept locally as well as passed to the licence manager, but the
                // getter reads only the manager's copy.
                backwardCompatible = value;
                netLicenseMgr.BackwardCompatible = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [allow generic keys].
        /// </summary>
        /// <value><c>true</c> if [allow generic keys]; otherwise, <c>false</c>.</value>
        public bool AllowGenericKeys
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.AllowGenericKeys;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.AllowGenericKeys = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [evaluation per user].
        /// </summary>
        /// <value><c>true</c> if [evaluation per user]; otherwise, <c>false</c>.</value>
        public bool EvaluationPerUser
        {
            [SecuritySafeCritical]
            get
            {
                // The OS version is refreshed before the value is read; the refresh result is
                // ignored here.
                OSVersionInfo.RefreshVersion();        
                return netLicenseMgr.EvaluationPerUser;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.EvaluationPerUser = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating how many days are allowed (Grace period), before date tampering is detected.
        /// </summary>
        /// <value>The date tampering grace period.</value>
        public int DateTamperingGracePeriod
        {
            [SecuritySafeCritical]
            get
            {
                // The stored grace period is used only when evaluation is disabled; otherwise
                // reads always return 1 and writes are dropped.
                if (IsEvaluationDisabled())
                {
                    return netLicenseMgr.DateTamperingGracePeriod;
                }
                return 1;
            }
            [SecuritySafeCritical]
            set
            {
                if (IsEvaluationDisabled())
                {
                    netLicenseMgr.DateTamperingGracePeriod = value;
                }
            }
        }
        
        
        /// <summary>
        /// Gets or sets the web service credentials for HttpWebRequests.
        /// </summary>
        /// <value>The web service credentials.</value>
        public WebServiceCredentials WSCredentials
		{
            get
            {
                if (wsUtils != null)
                {
                    return wsUtils.WSCredentials;
                }
                return null;
            }
            set
            {
                if (wsUtils != null)
                {
                    wsUtils.WSCredentials = value;
                }
            }
        }
        /// <summary>
        /// Determines if two arrays of Features match.
        /// </summary>
        /// <param name="features1">features for queried product</param>
        /// <param name="features2">features for License</param>
        /// <returns>
        /// true if all features match, else false.
        /// </returns>
        public bool CompareFeatures(int[] features1, int[] features2)
        {
            // Two null arrays count as equal; exactly one null never does.
            if (features1 == null && features2 == null)
            {
                return true;
            }
            else if (features1 == null && features2 != null)
            {
                return false;
            }
            else if (features1 != null && features2 == null)
            {
                return false;
            }

            // Arrays of different lengths never match; otherwise features are compared position by
            // position, so order matters.
            if (features1.Length != features2.Length)
            {
                return false;
            }

            for (int i = 0; i < features1.Length; i++)
            {
                if (features1[i] != features2[i])
                {
                    return false;
                }
            }
            return true;
        }

        
        /// <summary>
        /// Converts the features from an array to a string.
        /// </summary>
        /// <param name="features">features to be converted to a string</param>
        /// <returns>storage string</returns>
        public string ConvertFeaturesToString(int[] features)
        {
            string featureStr = String.Empty;

            if (features == null)
            {
                return String.Empty;
            }
            
            try
            {
                // Only the first four feature sets are read, so the array must hold at least four
                // entries; a shorter array throws, is caught, and returns whatever was built so
                // far.
                for (int i = 0; i < 4; i++)
                {
                    //4 int per string
                    int fset = 0;
                    // Each set keeps only bits that appear in the first eight FEATURES masks;
                    // other bits are dropped from the output.
                    for (int j = 0; j < 8; j++)
                    {
                        if ((features[i] & FEATURES[j]) == FEATURES[j])
                        {
                            fset += FEATURES[j];
                        }
                    }
                    // Empty sets are left out, so an all-zero array yields an empty string.
                    // Example: {0, 5, 0, 0} gives "1:5" when 1 and 4 are among the masks.
                    if (fset > 0)
                    {
                        featureStr = Invariant.Concatenate(featureStr, String.Concat(i.ToString(), ":", fset.ToString()));                       
                    }
                }
            }
            catch
            {
                Debug.WriteLine("Unable to convert features");
            }
            return featureStr;
        }
        /// <summary>
        /// Converts the feature to an feature-set and feature ID.
        /// </summary>
        /// <param name="featureString">feature string (e.g. "4:4")</param>
        /// <param name="featureSet">feature identifier (e.g. "4")</param>
        /// <param name="featureID">feature id (e.g. 4)</param>
        /// <returns>
        /// <b>true</b> if successful; otherwise, <b>false</b>.
        /// </returns>
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            char[] sep = {',',';'};
            char[] sep2 = {':'};
            int i;
            bool result = false;
            // This array is never filled or returned.
            int[] array1 = new int[4];
                    
            // Both outputs stay -1 when nothing parses, and the method returns false.
            featureSet = -1;
            featureID = -1;
            if (!String.IsNullOrWhiteSpace(featureString))
            {
                // Items may be separated by commas or semicolons; empty items are discarded.
                string[] items = featureString.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                                
                for (i = 0; i < items.Length; i++)
                {                    
                    try
                    {
                        // Only the first item that parses as "set:id" is used; malformed items are
                        // skipped until one succeeds.
                        string[] arr = items[i].Split(sep2, StringSplitOptions.RemoveEmptyEntries);
                        featureSet = Int32.Parse(arr[0]);
                        featureID = Int32.Parse(arr[1]);
                        result = true;
                        break;
                    }
                    catch
                    {
                        Debug.WriteLine("Unable to convert features");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts the features from a string to an array.
        /// </summary>
        /// <param name="featureList">The feature list.</param>
        /// <returns></returns>
        public int[] ConvertFeaturesToArray(string featureList)
        {
            char[] sep = {',',';'};
            char[] sep2 = {':'};
            int i;
            // The result always has four entries and is all zeros for blank or unparseable input.
            int[] array1 = new int[4];

            if (!String.IsNullOrWhiteSpace(featureList))
            {
                string[] items = featureList.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                for (i = 0; i < items.Length; i++)
                {
                    try
                    {
                        // Each item is "set:id"; items with missing parts, non-numbers or a set
                        // index outside 0-3 throw, are caught and skipped.
                        string[] arr = items[i].Split(sep2, StringSplitOptions.RemoveEmptyEntries);
                        int a = Int32.Parse(arr[0]);
                        int fid = Int32.Parse(arr[1]);

                        // IDs are OR-ed into their set, so repeated sets accumulate. Example:
                        // "1:2,1:4" gives 6 at index 1.
                        array1[a] |= fid;
                    }
                    catch
                    {
                        Debug.WriteLine("Unable to convert features");
                    }
                }
            }
            return array1;
        }

        /// <summary>
        /// Formats a license key.  This can be useful for transforming a license key in a group format (1234-123).
        /// </summary>
        /// <param name="licenseKey">The LicenseKey for this product (e.g. "sdhd67837827")</param>
        /// <param name="groupSize">Size of the group(e.g. "4")</param>
        /// <param name="maxGroupSize">Maximum size of the group (e.g. if groupsize is 2 (01,02,03), and the max groupsize is 3, the result will be group sizes of (012,300)</param>
        /// <returns>The formated license key.</returns>
        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            return LicenseKeyUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
        /// <summary>
        /// Formats a license key.  This can be useful for transforming a license key in a group format (1234-123).
        /// </summary>
        /// <param name="licenseKey">The LicenseKey for this product (e.g. "sdhd67837827")</param>
        /// <param name="groupSize">Size of the group(e.g. "4")</param>
        /// <param name="maxGroupSize">Maximum size of the group (e.g. if groupsize is 2 (01,02,03), and the max groupsize is 3, the result will be group sizes of (012,300)</param>
        /// <returns>The formated license key.</returns>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            return LicenseKeyUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
        /// <summary>
        /// Determines whether the current user is an administrator.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the current user is an administrator; otherwise, <c>false</c>.
        /// </returns>
        public bool IsUserAdministrator()
        {
            // A failed OS version refresh reports the user as not an administrator without
            // checking the role.
            if (!OSVersionInfo.RefreshVersion())
            {
                return false;
            }
            try
            {
                // Any failure while getting the identity or checking its role is treated as not an
                // administrator.
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the override encryption key.
        /// </summary>
        /// <value>The override encryption key.</value>
		public string OverrideEncryptionKey {
			get { return overrideEncryptionKey; }
			set { overrideEncryptionKey = value; }
		}

        /// <summary>
        /// Gets or sets the floating license maximum offline duration (in days). This is the maximum time allowable for the license to work offline.
        /// </summary>
        /// <value>
        /// The floating license maximum offline duration.
        /// </value>
        public int FloatingLicenseMaxOfflineDuration {
			get { return floatingLicenseMaxOfflineDuration; }
            set { floatingLicenseMaxOfflineDuration = value; }
		}
		/// <summary>
		/// Gets or sets the floating license database path.
		/// </summary>
		/// <value>
		/// The floating license database path (e.g. "c:\mydb.sdf")
		/// </value>
		public string FloatingLicenseDbPath {
			get { return floatingLicenseDbPath; }
            set { floatingLicenseDbPath = value; }
		}
		/// <summary>
		/// Loads the settings XML data.
		/// </summary>
		/// <param name="settingsXml">Licensing settings XML data</param>
		/// <exception cref="System.IO.FileNotFoundException">settingsXml is null or empty</exception>
		public void LoadSettingsXml(string settingsXml)
		{
            Encoding encoding = null;
            if (String.IsNullOrWhiteSpace(settingsXml))
			{
                // Blank input is reported as FileNotFoundException, as the documented contract
                // states, even though no file is involved.
                throw new FileNotFoundException("The specified settings are invalid.".FormatString(settingsXml));
			}
            // Substring(0, 100) throws ArgumentOutOfRangeException when the XML text is shorter
            // than 100 characters.
            Utils.TraceErrorInfo(4, 270, "QlmLicense", String.Concat("settingsXml: ", settingsXml.Substring(0, 100)));

            if (XmlUtil.GetXmlEncoding(settingsXml, out encoding))
			{
                // The encoding preamble is measured as text in the default encoding, and that many
                // leading characters are removed before parsing.
                string preamble = RuntimeVars.DefaultEncoding.GetString(encoding.GetPreamble());
				settingsXml = settingsXml.Remove(0, preamble.Length);

                Utils.TraceErrorInfo(4, 275, "QlmLicense", String.Concat("settingsXml: ", settingsXml.Substring(0, 100)));
			}
			XmlDocument doc = new XmlDocument();
            // Clearing the resolver stops the parser from fetching external entities or DTDs.
            doc.XmlResolver = null;
			doc.LoadXml(settingsXml);
            Utils.TraceErrorInfo(4, 280, "QlmLicense", "Unable to decrypt settings xml document.");
			LoadSettings(doc);
            Utils.TraceErrorInfo(4, 285, "QlmLicense", "settingsXml-doc: ");
		}

        /// <summary>
        /// Loads the settings XML file.
        /// </summary>
        /// <param name="settingsXmlFile">The settings XML file. This is not case sensitive.  Wildcards, relative paths or environment variables can be used.</param>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when settingsXmlFile is null or empty or the XML file does not exist</exception>
		public void LoadSettings(string settingsXmlFile)
        {
            // Wildcards are expanded before the existence check, so a pattern that matches no file
            // is rejected as a missing file.
            settingsXmlFile = FileUtils.ExpandWildcards(settingsXmlFile);
            // Check settings file
            if (string.IsNullOrWhiteSpace(settingsXmlFile) || !File.Exists(settingsXmlFile))
            {
                string msg = "Settings file '{0}' does not exist!".FormatString(settingsXmlFile);
				Utils.TraceErrorInfo(1, 315, "QlmLicense", msg);
                throw new FileNotFoundException(msg);
            }

	        // Open XML doc
            XmlDocument doc = new XmlDocument();
            using (XmlTextReader textReader = new XmlTextReader(settingsXmlFile))
            {
                // External resources are not resolved while the file is read.
                textReader.XmlResolver = null;
                // Skipping to the root element lets a leading declaration, comments or whitespace
                // pass before the document is loaded.
                textReader.MoveToContent();
                doc.Load(textReader);
                Utils.TraceErrorInfo(4, 320, "QlmLicense", "Settings file '{0}' loaded.".FormatString(settingsXmlFile));
                // Settings are parsed while the reader is still open; the reader is disposed after
                // parsing, even if LoadSettings throws.
                LoadSettings(doc);
            }
        }
        #region Private Methods
        /// <summary>
        /// Reads and decrypts the text at location; if that is missing, empty or decrypts to blank,
        /// the plain text at fallbackLocation is returned instead. The result is empty text when
        /// neither yields a value.
        /// </summary>
        private string ReadEncryptedXmlValue(XmlNamespaceManager xmlnsManager, XmlNode xmlDoc, string location, string fallbackLocation)
		{
            string inner = XmlUtil.GetInnerText(xmlnsManager, xmlDoc, location, String.Empty);
			string value = String.Empty;
            if (!String.IsNullOrWhiteSpace(inner))
            {
                value = XmlUtil.GetText(inner, Strings.ToString(QlmConst.DocumentEncryptionKey), encryptionEncoding);
			}
            
            if (String.IsNullOrWhiteSpace(value))
            {
                if (!String.IsNullOrWhiteSpace(fallbackLocation))
                {
                    value = XmlUtil.GetInnerText(xmlnsManager, xmlDoc, fallbackLocation, String.Empty);
				}       
            }

            return value;
        }
        #endregion
    }
}
