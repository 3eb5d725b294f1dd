using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Pings the QLM Server web service and returns (as a 'out' parameter) the exact response
        /// sent by the web service, which could be some hard error message (e.g. server could not connect to SQL Server).
        /// If the return value is false, it could be because a connection could not be made to the web service,
        /// and/or the web service had a problem (e.g. SQL server not available or configuration issue).
        /// By checking the response, it is possible to determine which problem occurs.
        /// </summary>
        /// <param name="webServiceUrl">An optional URL, if different from the DefaultWebServiceUrl property.</param>
        /// <param name="response">The response sent by the web service if any.</param>
        /// <param name="serverDate">The date returned by the server.</param>
        /// <returns>True if the ping operation is successful, false otherwise.</returns>
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            // The out values are set first so every early return leaves them at empty and
            // MinValue.
            response = string.Empty;
            serverDate = DateTime.MinValue;

            if (String.IsNullOrEmpty(webServiceUrl)) webServiceUrl = DefaultWebServiceUrl;
            if (String.IsNullOrEmpty(webServiceUrl)) return false;

            // A Timeout of -1 means no limit, so the blocking ping runs directly on this thread
            // without a worker or timer.
            if (Timeout == -1) return Ping(webServiceUrl, out response, out serverDate);

            ConfiguredTaskAwaitable<PingData> asyncPingTask = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false);

            // Blocks the calling thread until PingAsync finishes or its timeout elapses.
            // ConfigureAwait(false) keeps the continuation off any captured context, which a
            // synchronous wait would otherwise deadlock on.
            PingData pingData = asyncPingTask.GetAwaiter().GetResult();
            if (pingData != null)
            {
                response = pingData.response;
                serverDate = pingData.serverDate;
                // Success is judged by the server date alone: a non-empty response paired with
                // DateTime.MinValue, such as a server-side error text, still returns false while
                // handing the text back to the caller.
                return (pingData.serverDate != DateTime.MinValue);
            }

            return false;
        }

        private void m_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            //get the data that is passed to the thread
            PingData pingData = (PingData)e.Argument;

            // The result fields of the same PingData instance are filled in place, so the object
            // passed as the argument is the one returned through e.Result.
            Ping(pingData.webServiceUrl, out pingData.response, out pingData.serverDate);

            //set the result
            e.Result = pingData;
        }

        private void m_Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                if (e.Error != null)
                {
                }
            }
        }

        public async Task<PingData> PingAsync(string webServiceUrl, int timeout)
        {
            TaskCompletionSource<PingData> tcs = new TaskCompletionSource<PingData>();

            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += m_Worker_DoWork;
            worker.RunWorkerCompleted += m_Worker_RunWorkerCompleted;
            // Registered after the other completion handler, this one turns cancellation or an
            // error in DoWork into a null result rather than a thrown exception, so callers only
            // ever see null or a PingData.
            worker.RunWorkerCompleted += (sender, e) => tcs.TrySetResult((e.Cancelled || e.Error != null) ? null : e.Result as PingData);

            // pass in data to the thread
            PingData data = new PingData();
            data.webServiceUrl = webServiceUrl;
            data.timeout = timeout;
            data.instance = this;

            // start the thread
            worker.RunWorkerAsync(data);

            // Whichever task finishes first decides the result: on timeout this returns null while
            // the worker keeps running in the background, and any late completion still lands
            // harmlessly in the completion source through TrySetResult. A negative timeout maps to
            // an infinite delay, so only the worker can end the wait.
            Task completed = await Task.WhenAny(tcs.Task, Task.Delay(timeout < 0 ? -1 : timeout)).ConfigureAwait(false);
            return (completed == tcs.Task) ? tcs.Task.Result : null;
        }

        /// <summary>
        /// Gets or sets whether internationalized strings support is enabled.
        /// </summary>
        public bool EnableMultibyte { get { return enableMultibyte; } set { enableMultibyte = value; } }

        /// <summary>
        /// Get or sets whether or not to enable automatic language detection by examining the client headers
        /// </summary>
        public bool EnableClientLanguageDetection { get { return wsUtils.EnableClientLanguageDetection; } set { wsUtils.EnableClientLanguageDetection = value; } }

        /// <summary>
        /// Gets or sets the current culture setting such as "en-US", "da-DK" etc.
        /// </summary>
        public string CultureName { get { return wsUtils.CultureName; } set { wsUtils.CultureName = value; } }

        /// <summary>
        /// Gets or sets the current client IP address
        /// </summary>
        public string ClientIpAddress { get { return wsUtils.ClientIpAddress; } set { wsUtils.ClientIpAddress = value; } }

        /// <summary>
        /// Gets or sets the private key used for offline validation and writing signed values
        /// </summary>
        public string PrivateKey
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.PrivateKey; }
            [SecuritySafeCritical]
            set { netLicenseMgr.PrivateKey = value; }
        }

        /// <summary>
        /// Gets or sets the public key used for offline validation
        /// </summary>
        public string PublicKey
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.PublicKey; }
            [SecuritySafeCritical]
            set { netLicenseMgr.PublicKey = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to use the encrypted License.BackwardCompatible property's
        /// value (supplied during an Activate or GenerateKey operation) -OR- to use the plain text value
        /// (found in the XML redistribution property value). 
        /// This property is mostly for internal use only.
        /// </summary>
        public bool BackwardCompatible
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.BackwardCompatible; }
            [SecuritySafeCritical]
            set
            {
                // The value is kept both locally and in the manager, but the getter reads only the
                // manager.
                backwardCompatible = value;
                netLicenseMgr.BackwardCompatible = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not this component will accept some license keys that are validly signed
        /// (i.e. some generic or special keys that have not been written using your private key and which
        /// can be written with only the public key).
        /// </summary>
        public bool AllowGenericKeys
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.AllowGenericKeys; }
            [SecuritySafeCritical]
            set { netLicenseMgr.AllowGenericKeys = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to track the evaluation period separately for each user. By
        /// default, the evaluation period is tracked per machine.
        /// </summary>
        public bool EvaluationPerUser
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.EvaluationPerUser;
            }
            [SecuritySafeCritical]
            set
            {
                netLicenseMgr.EvaluationPerUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of days for which the time tampering checks should be ignored
        /// (because the customer might have had a good reason to move the clock back).
        /// </summary>
        public int DateTamperingGracePeriod
        {
            [SecuritySafeCritical]
            get { return (UseDotNetLib ? netLicenseMgr.DateTamperingGracePeriod : 1); }
            [SecuritySafeCritical]
            set
            {
                if (UseDotNetLib) netLicenseMgr.DateTamperingGracePeriod = value;
            }
        }

        /// <summary>
        /// A set of web service credentials used to access the web service
        /// </summary>
        public WebServiceCredentials WSCredentials
        {
            // With no wsUtils, the credentials read as null and assignments are dropped.
            get { return (wsUtils == null) ? null : wsUtils.WSCredentials; }
            set { if (wsUtils != null) wsUtils.WSCredentials = value; }
        }

        /// <summary>
        /// Compares two feature arrays for equality
        /// </summary>
        /// <param name="features1">two feature arrays</param>
        /// <param name="features2">two feature arrays</param>
        /// <returns>true if they are the same, false if they are different</returns>
        public bool CompareFeatures(int[] features1, int[] features2)
        {
            if (features1 == null && features2 == null)
                return true;

            if (features1 == null || features2 == null)
            {
                return false;
            }

            // Arrays must match element by element in the same order; two nulls are equal, but
            // null and an empty array are not.
            if (features1.Length != features2.Length) return false;

            int i = 0;
            while (i < (features1.Length))
            {
                if (features1[i] != features2[i]) return false;

                i++;
            }

            return true;
        }

        /// <summary>
        /// Converts an integer feature array to a string format
        /// </summary>
        /// <param name="features">the 4 integer feature array to convert</param>
        /// <returns>a feature string</returns>
        public string ConvertFeaturesToString(int[] features)
        {
            StringBuilder output = new StringBuilder();

            if (features == null)
            {
                return string.Empty;
            }

            try
            {
                for (int index = 0; index < 4; index++)
                {
                    int value = 0;

                    for (int flagIndex = 0; flagIndex < 8; flagIndex++)
                    {
                        // A flag counts only when all of its bits are set in this group. Only the
                        // first four groups and the eight FEATURES masks are read, so other bits
                        // and any extra array entries are dropped; an array shorter than four ends
                        // early through the swallowed exception, keeping the groups already built.
                        if ((features[index] & FEATURES[flagIndex]) == FEATURES[flagIndex])
                        {
                            value += FEATURES[flagIndex];
                        }
                    }

                    // Groups with no matching flags are left out, so an all-zero array yields an
                    // empty string.
                    if (value > 0)
                        output.Append(BuildFeatureString(index.ToString(), value.ToString()));
                }
            }
            catch
            {
            }
            return output.ToString();
        }

        /// <summary>
        /// Use this function to quickly convert a string that contains feature numbers into its equivalent
        /// feature set number and feature ID number
        /// </summary>
        /// <param name="featureString">The longer string that contains multiple entries, such as SupportedFeatures</param>
        /// <param name="featureSet">The feature set ID number (for example, 0 for Features1, 1 for Features2, 2 for Features3, etc.)</param>
        /// <param name="featureID">The feature number (for example, 1 - 31)</param>
        /// <returns>true if successful, false on error</returns>
        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            char[] s1 = { ',', ';' };
            char[] s2 = { ':' };

            featureSet = featureID = -1;

            if (string.IsNullOrEmpty(featureString))
                return false;

            string[] list = featureString.Split(s1, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < list.Length; index++)
            {
                //get one string
                string s = list[index];
                try
                {
                    string[] sub = s.Split(s2, StringSplitOptions.RemoveEmptyEntries);
                    // Only the first entry that parses as "set:id" is returned; malformed entries
                    // are skipped. Example: "x;2:8,0:1" gives featureSet 2 and featureID 8. If the
                    // ID part fails to parse, featureSet may already hold that entry's value, but
                    // the outputs are reset to -1 only at the start.
                    featureSet = Convert.ToInt32(sub[0]);
                    featureID = Convert.ToInt32(sub[1]);
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Converts a string to a feature int array or create an array set depending on
        /// the current license feature options setting
        /// </summary>
        /// <param name="featureList">the string to convert</param>
        /// <returns>a feature int array</returns>
        public int[] ConvertFeaturesToArray(string featureList)
        {
            char[] s1 = { ',', ';' };
            char[] s2 = { ':' };

            // Always four groups, all zero for null or empty input, so callers never receive null.
            int[] arr = new int[4];

            if (!string.IsNullOrEmpty(featureList))
            {
                string[] list = featureList.Split(s1, StringSplitOptions.RemoveEmptyEntries);
                for (int index = 0; index < list.Length; index++)
                {
                    //get one string
                    string s = list[index];
                    try
                    {
                        string[] sub = s.Split(s2, StringSplitOptions.RemoveEmptyEntries);
                        int featureGroup = Convert.ToInt32(sub[0]);
                        int data = Convert.ToInt32(sub[1]);

                        //performa a binary add operation
                        arr[featureGroup] |= data;
                    }
                    catch
                    {
                    }
                }
            }

            return arr;
        }

        /// <summary>
        /// Formats a license key according to input data (e.g. 4 chunks of 4 characters each)
        /// </summary>
        /// <param name="licenseKey">a license key</param>
        /// <param name="groupSize">chunk size</param>
        /// <param name="maxGroupSize">max groups</param>
        /// <returns>a formatted license key</returns>
        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmLicenseLib.QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Formats a license key according to input data (e.g. 4 chunks of 4 characters each)
        /// </summary>
        /// <param name="licenseKey">a license key</param>
        /// <param name="groupSize">chunk size</param>
        /// <param name="maxGroupSize">max groups</param>
        /// <returns>a formatted license key</returns>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmLicenseLib.QlmUtils.LicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Checks to see if the user has administrator privileges on Windows
        /// </summary>
        /// <returns>true if administrator, false otherwise or if not on Windows</returns>
        public bool IsUserAdministrator()
        {
            // Returns false on every non-Windows platform before any Windows-only API is touched.
            if (!OperatingSystem.IsWindows()) return false;

            try
            {
                using WindowsIdentity currentIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(currentIdentity);
                // Any failure to get the identity or check the role is reported as not an
                // administrator rather than thrown.
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the encryption key that overrides the default one used by the component
        /// </summary>
        public string OverrideEncryptionKey { get { return overrideEncryptionKey; } set { overrideEncryptionKey = value; } }

        /// <summary>
        /// Gets or sets the maximum duration (in minutes) that a floating license can check out before being removed.
        /// </summary>
        public int FloatingLicenseMaxOfflineDuration { get { return floatingLicenseMaxOfflineDuration; } set { floatingLicenseMaxOfflineDuration = value; } }

        /// <summary>
        /// Gets or sets the file path of the floating license database file.
        /// </summary>
        public string FloatingLicenseDbPath
        {
            get { return floatingLicenseDbPath; }
            set { floatingLicenseDbPath = value; }
        }

        #region Helper functions
        
        /// <summary>
        /// Loads the settings from the specified xml string. Useful to create a QLM license component
        /// on the fly (every time the app runs) without needing an .lic file.
        /// </summary>
        /// <param name="settingsXml">The xml data containing the information</param>
        public void LoadSettingsXml(string settingsXml)
        {
            if (String.IsNullOrEmpty(settingsXml))
                throw new Exception(String.Format(QlmMessage.QLM_TEXT_LOADSETTINSGXML_NULL, settingsXml));

            // Only the first 100 characters are logged, and Math.Min keeps Substring within range
            // for short input.
            LogEvent(QlmLogLevel.Information, 270, "LoadSettingsXml", "Loading settings xml: " + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));

            //FYI - encoding switching one time could throw off all other decoding from that point on through the remainder
            //of this settingsXml! Need to ensure its always done.

            Encoding encoding;
            if (QlmXmlUtils.HasBOM(settingsXml, out encoding))
            {
                string bom = encoding.GetString(encoding.GetPreamble());
                // Removes as many characters as the preamble takes when decoded in its own encoding. The log
                // text notes that a wrong encoding switch here could corrupt all later decoding of
                // this string.
                settingsXml = settingsXml.Remove(0, bom.Length);
                LogEvent(QlmLogLevel.Information, 275, "LoadSettingsXml", "Loading xml data with encoding BOMs: " + settingsXml.Substring(0, Math.Min(100, settingsXml.Length)));
            }

            XmlDocument doc = new XmlDocument();

            // With no resolver, external entities and DTDs are not fetched while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(settingsXml);

            LogEvent(QlmLogLevel.Information, 280, "LoadSettingsXml", "Settings xml parsed");

            LoadSettings(doc);

            LogEvent(QlmLogLevel.Information, 285, "LoadSettingsXml", "Settings loaded");
        }

        /// <summary>
        /// Loads the settings from the specified xml file. Useful to create a QLM license component
        /// on the fly (every time the app runs).
        /// </summary>
        /// <param name="settingsXmlFile">The xml file containing the information</param>
        public void LoadSettings(string settingsXmlFile)
        {
            // Environment variables such as %APPDATA% are expanded before the existence check. A
            // null path reaches ExpandEnvironmentVariables before the null test below.
            settingsXmlFile = Environment.ExpandEnvironmentVariables(settingsXmlFile);

            string msg = "";

            // A missing file is logged as critical and then thrown, so the caller always sees an
            // exception and never gets a partial load.
            if (String.IsNullOrEmpty(settingsXmlFile) || !File.Exists(settingsXmlFile))
            {
                msg = String.Format(QlmMessage.QLM_LOGERROR_SETTINGSLOADERRORFILEDOESNOTEXIST, settingsXmlFile);
                LogEvent(QlmLogLevel.Critical, 315, "LoadSettings", msg);
                throw new Exception(msg);
            }

            XmlDocument doc = new XmlDocument();

            using (XmlTextReader xtr = new XmlTextReader(settingsXmlFile))
            {
                // Set before the first Read so that no external resources are resolved while the
                // file loads.
                xtr.XmlResolver = null;

                //Load the file
                xtr.Read();
                doc.Load(xtr);

                //Load the settings
                LogEvent(QlmLogLevel.Information, 320, "LoadSettings", String.Format(QlmMessage.QLM_LOGINFO_SETTINGSLOADED, settingsXmlFile));
                LoadSettings(doc);
            }
        }

        /// <summary>
        /// Handles the LoadSettings QLM interface
        /// </summary>
        /// <param name="nsmgr">namespace</param>
        /// <param name="topNode">top node</param>
        /// <param name="xmlEPropName">tag name of property with encryption</param>
        /// <param name="xmlPropName">tag name of property without encryption</param>
        /// <returns>returns the resource data</returns>
        private string loadResXmlVal(XmlNamespaceManager nsmgr, XmlNode topNode, string xmlEPropName, string xmlPropName)
        {
            string val = getXmlVal(nsmgr, topNode, xmlEPropName, string.Empty);
            string resval = string.Empty;
            if (!string.IsNullOrEmpty(val))
            {
                // The encrypted tag is tried first. If it is absent or decodes to empty, the plain
                // tag is used when a name is given, and empty is returned otherwise.
                resval = IsLangResource.SetResource(val, QlmLanguageEncoding.GetResourceKey(QlmLanguageEncoding.GetUserSet()), encryptionEncoding);
            }
            if (string.IsNullOrEmpty(resval))
            {
                if (!string.IsNullOrEmpty(xmlPropName))
                {
                    resval = getXmlVal(nsmgr, topNode, xmlPropName, string.Empty);
                }
            }

            return resval;
        }
        #endregion
	} //end of class QlmLicense
} //end of namespace
