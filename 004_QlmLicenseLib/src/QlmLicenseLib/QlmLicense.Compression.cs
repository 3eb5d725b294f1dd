namespace QlmLicenseLib
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;
    using MelleVio;
    /// <summary>
    /// Main QLM interface type for Bratelor. Implements the <see cref="System.IDisposable" />
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Logouts mobile app.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="user">The user.</param>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="sessionToken">The session token.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns>
        ///   <c>true</c> if the logout succeeded, <c>false</c> otherwise
        /// </returns>
        public bool MobileAppLogout(string webServiceUrl,string user,string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string rawResults = string.Empty;
            try
            {
                // The user name is encrypted before it is sent, whichever transport is used below.
                user = wsUtils.EncryptString(user, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // The .NET Core server path and the SOAP service path return the same raw XML
                // text. Both results go through ParseResults.
                if (UseNetCoreServer(webServiceUrl))
                    rawResults = this.MobileAppLogout(GetWebServiceUrl(webServiceUrl), user, deviceId, sessionToken);
                else
                    rawResults = GetWebService(webServiceUrl, this.GUID, enableSoapExtension).MobileAppLogoutAsync(user, deviceId, sessionToken).Result;
            }
            catch (WebException webException)
            {                
                // A network failure is turned into an error response so that it goes through the
                // same parsing and error-code path as a reply from the server.
                rawResults = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webException, webServiceUrl);
            }

            // The LicenseInfo object only carries the server error code out of ParseResults. On
            // success nothing from it is used.
            ILicenseInfo licenseInfo = new LicenseInfo();
            // On failure, errorMessage is filled by ParseResults and errorCode comes from the
            // parsed reply. On success both keep the NoError defaults set above.
            if (!ParseResults(rawResults, ref licenseInfo, ref errorMessage))
            {
                errorCode = licenseInfo.ServerErrorCode;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses a boolean value from the server result.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns>
        ///   The parsed value, or the default value if it cannot be read
        /// </returns>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue,out string errorMsg)
        {
            var returnValue = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    // The resolver is set to null so that loading the reply never fetches external
                    // entities or DTDs.
                    XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
                    xmlDoc.LoadXml(results);

                    // Only a root element named Data is read. Any other root leaves the default
                    // value and an empty message.
                    var root = xmlDoc.SelectSingleNode("Data");
                    if (root != null)
                    {
                        // The error message is read on its own, before the tag. A reply can
                        // therefore return a message even when the tag is missing or cannot be
                        // parsed.
                        XmlNode rootNode = root.SelectSingleNode("error-message");
                        if (rootNode != null)
                            errorMsg = rootNode.InnerText;
                        var node = root.SelectSingleNode(tag);
                        if (node != null)
                        {
                            try
                            {
                                // Text that is not a boolean leaves the default in place.
                                // Convert.ToBoolean accepts "True" or "False" in any letter case.
                                returnValue = Convert.ToBoolean(node.InnerText);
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
            return returnValue;
        }

        /// <summary>
        /// Parses an integer value from the server result.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns>
        ///   The parsed value, or the default value if it cannot be read
        /// </returns>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            var returnValue = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    // The resolver is set to null for the same reason as in ParseBooleanResult.
                    XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
                    xmlDoc.LoadXml(results);

                    var root = xmlDoc.SelectSingleNode("Candidate");
                    if (root != null)
                    {
                        XmlNode rootNode = root.SelectSingleNode("error-message");
                        if (rootNode != null)
                            errorMsg = rootNode.InnerText;
                        var node = root.SelectSingleNode(tag);
                        if (node != null)
                        {
                            try
                            {
                                // Text that is not an integer, or that lies outside the Int32
                                // range, leaves the default in place.
                                returnValue = Convert.ToInt32(node.InnerText);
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
            return returnValue;
        }

        private static int ReadAll(GZipStream stream, ref byte[] buffer)
        {
            var totalRead = 0;
            // The buffer grows as data arrives. The caller must pass in a buffer that is not
            // empty.
            var tempSize = buffer.GetLength(0);
            while (true)
            {
                var read = stream.Read(buffer, totalRead, 100);
                // A read of zero bytes marks the end of the decompressed data. The return value is
                // the number of valid bytes, not the length of the buffer.
                if (read == 0) break;

                totalRead += read;
                if (totalRead + 100 >= tempSize)
                {
                    // The capacity doubles whenever fewer than 100 free bytes would remain. For
                    // example, a 1024-byte buffer grows to 2048 once 924 bytes have been read.
                    tempSize *= 2;
                    Array.Resize(ref buffer, tempSize);
                }
            }
            return totalRead;
        }

        private DataSet BuildReportDataSet(string dataSet)
        {
            XmlTextReader xmlReader;
            XmlParserContext context;

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
            namespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
            context = new XmlParserContext(null,
                                            namespaceManager,
                                            null,
                                            XmlSpace.None);
            xmlReader = new XmlTextReader(dataSet, XmlNodeType.Document, context);
            // The resolver is set to null so that the DataSet XML cannot pull in external
            // resources.
            xmlReader.XmlResolver = null;
            
            DataSet ds = new DataSet();
            // Auto mode lets ReadXml infer the schema, or use an inline xsd schema when the text
            // contains one.
            ds.ReadXml(xmlReader, XmlReadMode.Auto);
            return ds;
        }

        private string ConvertToString(byte[] bytes)
        {
            var chars = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        private void CopyStream(Stream src, Stream dest)
        {
            var buffer = new byte[4096];
            int n;

            while ((n = src.Read(buffer, 0, buffer.Length)) != 0)
                dest.Write(buffer, 0, n);
        }
        private void Decompress(string inputFile, string outputFile)
        {
            using (FileStream sourceStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
            using (FileStream destinationStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            using (GZipStream decompressionStream = new GZipStream(sourceStream, CompressionMode.Decompress))
            {
                decompressionStream.CopyTo(destinationStream);
            }
        }
        private string DecompressFromBytes(byte[] bytes)
        {
            using (MemoryStream compressedStream = new MemoryStream(bytes))
            using (MemoryStream outputStream = new MemoryStream())
            using (GZipStream decompressionStream = new GZipStream(compressedStream, CompressionMode.Decompress))
            {
                CopyStream(decompressionStream, outputStream);
                // The decompressed bytes are taken to be UTF-8, which matches CompressToBytes.
                return System.Text.Encoding.UTF8.GetString(outputStream.ToArray());
            }
        }
        private byte[] CompressToBytes(string str)
        {
            using (MemoryStream inputStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(str)))
            using (MemoryStream outputStream = new MemoryStream())
            {
                // The GZip stream must be disposed before ToArray. Disposing writes out the last
                // compressed block and the footer.
                using (GZipStream compressionStream = new GZipStream(outputStream, CompressionMode.Compress))
                {
                    CopyStream(inputStream, compressionStream);
                }
                return outputStream.ToArray();
            }
        }

        private string MaybeEncodeToBase64(string s)
        {
            // When multibyte support is off, the string is always returned unchanged.
            if (this.enableMultibyte)
            {
                var utf8Bytes = System.Text.Encoding.UTF8.GetBytes(s);
                // The lengths differ only when some character needs more than one UTF-8 byte.
                // Plain ASCII text is returned as it is, even when multibyte support is on.
                if (utf8Bytes.Length != s.Length)
                    return Convert.ToBase64String(utf8Bytes);
            }
            return s;
        }

        bool UseDotNetLib => true;
        bool UseDotNetLibOnly => true;
        bool CanUseNetLib()
        {
            return true;
        }

        bool CanUseNetLibOnly()
        {
            return true;
        }

        bool LicenseDecodedCorrectly
        {
            get
            {
                // A status that matches the flag value 8 means the license did not decode
                // correctly.
                if (MethodHelper(netLicenseMgr.Status, 8))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the license engine library.
        /// </summary>
        /// <value>
        /// The license engine library.
        /// </value>
        public ELicenseEngineLibrary LicenseEngineLibrary
        {
            get { return licenseEngineLibrary; }
            set
            {
                licenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            }
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
        /// <summary>
        /// Sets the SDK license.
        /// </summary>
        /// <value>
        /// The SDK license.
        /// </value>
        public string SdkLicense
        {
            set
            {
                // Hyphens are removed, so "AB-CD" is stored as "ABCD". A null or empty value is
                // stored as it is.
                if (!string.IsNullOrEmpty(value))
                    sdkLicense = value.Replace("-", ""); // remove hypens
                else
                    sdkLicense = value;
            }
        }

        /// <summary>
        /// Gets or sets the computer identifier.
        /// </summary>
        /// <value>
        /// The computer identifier.
        /// </value>
        public string ComputerIdentifier
        {
            get { return computerID; }
            set
            {
                    computerID = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum days offline.
        /// </summary>
        /// <value>
        /// The maximum days offline.
        /// </value>
        public int MaxDaysOffline
        {
            get { return maxDaysOffline; }
            set
            {
                    maxDaysOffline = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum days offline during trial.
        /// </summary>
        /// <value>
        /// The maximum days offline during trial.
        /// </value>
        public int MaxDaysOfflineDuringTrial
        {
            get { return maxDaysOfflineDuringTrial; }
            set
            {
                maxDaysOfflineDuringTrial = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [maximum days offline timer enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [maximum days offline timer enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool MaxDaysOfflineTimerEnabled
        {
            get { return maxDaysOfflineTimerEnabled; }
            set
            {
                maxDaysOfflineTimerEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the offline period exceeded action.
        /// </summary>
        /// <value>
        /// The offline period exceeded action.
        /// </value>
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction
        {
            get { return offlinePeriodExceededAction; }
            set
            {
                    offlinePeriodExceededAction = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [validate on server].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [validate on server]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidateOnServer
        {
            get { return validateOnServer; }
            set
            {
                // The timer is restarted only when the flag actually changes. StartTimer reads
                // this field, so it is assigned first.
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [publish analytics].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [publish analytics]; otherwise, <c>false</c>.
        /// </value>
        public bool PublishAnalytics
        {
            get { return publishAnalytics; }
            set
            {
                    publishAnalytics = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [download license file].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [download license file]; otherwise, <c>false</c>.
        /// </value>
        public bool DownloadLicenseFile
        {
            get { return downloadLicenseFile; }
            set
            {
                    downloadLicenseFile = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [download product properties].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [download product properties]; otherwise, <c>false</c>.
        /// </value>
        public bool DownloadProductProperties
        {
            get { return downloadProductProperties; }
            set
            {
                    downloadProductProperties = value;
            }
        }

        /// <summary>
        /// Gets or sets the RSA public key.
        /// </summary>
        /// <value>
        /// The RSA public key.
        /// </value>
        public string RsaPublicKey
        {
            get
            {
                return rsaPublicKey;
            }
            set
            {
                rsaPublicKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the previous RSA public keys.
        /// </summary>
        /// <value>
        /// The previous RSA public keys.
        /// </value>
        public string PreviousRsaPublicKeys
        {
            get { return previousRsaPublicKeys; }
            set
            {
                previousRsaPublicKeys = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the previous public keys.
        /// </summary>
        /// <value>
        /// The previous public keys.
        /// </value>
        public string PreviousPublicKeys
        {
            get { return previousPublicKeys; }
            set
            {
                previousPublicKeys = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [validate DLL integrity].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [validate DLL integrity]; otherwise, <c>false</c>.
        /// </value>
        public bool ValidateDllIntegrity {
            get
            {
                return validateIntegrity;
            }

            set
            {
                validateIntegrity = value;
            }
        }

        /// <summary>
        /// Gets or sets the application version.
        /// </summary>
        /// <value>
        /// The application version.
        /// </value>
        public string ApplicationVersion
        {
            get
            {
                // A value set explicitly takes priority over the entry assembly version.
                if (!string.IsNullOrEmpty(applicationVersion))
                    return applicationVersion;
                try
                {
                    // GetEntryAssembly can return null, for example when the code is hosted from
                    // unmanaged code. In that case the stored value is returned.
                    var ent = System.Reflection.Assembly.GetEntryAssembly();
                    if (ent != null)
                    {
                        AssemblyName assemblyName = ent.GetName();
                        if (assemblyName != null)
                        {
                            if (assemblyName.Version != null)
                                return assemblyName.Version.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(1, 640, "ApplicationVersion", string.Format("Unable to retrieve the Application Version: {0}", ex.Message));
                }
                // This point is reached only when no version was found. It returns the stored
                // value, which may be null or empty.
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the QLM timer frequency.
        /// </summary>
        /// <value>
        /// The QLM timer frequency.
        /// </value>
        public int QlmTimerFrequency
        {
            get { return qlmTimerFrequency; }
            set
            {
                // Servers that IsBratelorHostedServer recognises from the default URL have their
                // own lower bound. That bound is skipped while SimulateNoConnectivity is set.
                if (IsBratelorHostedServer(this.DefaultWebServiceUrl))
                {
                    if (!SimulateNoConnectivity)
                    {
                        if (value < minTimerFrequencyHostedServers)
                        {
                            value = minTimerFrequencyHostedServers;
                        }
                    }
                }
                else
                {
                    // For other servers, any value under 60 minutes is raised to 60. For example,
                    // 15 becomes 60. The value -1 is kept as given so it can still turn the checks
                    // off, and simulated no-connectivity keeps any value.
                    if (value < 60)
                    {
                        if (!SimulateNoConnectivity && value != -1)
                        {
                            value = 60;
                        }
                    }
                }
                // The timer is restarted only when the clamped value differs from the stored one.
                // Setting the same frequency again leaves the running schedule as it is.
                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets the QLM timer delay start.
        /// </summary>
        /// <value>
        /// The QLM timer delay start.
        /// </value>
        public int QlmTimerDelayStart
        {
            get { return qlmTimerDelayStart; }
            set
            {
                // Changing the start delay restarts the timer, so the new delay counts from this
                // moment.
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    StartTimer();
                }
            }
        }

        private void StartTimer()
        {
            // Any running timer is disposed first so that changing a setting never leaves two
            // timers firing. A failure while disposing is ignored so the new timer can still be
            // set up.
            if (qlmTimer != null)
            {
                try
                {
                    qlmTimer.Dispose();
                }
                catch
                {

                }
            }
            try
            {
                // A frequency of -1 turns periodic checks off. The old timer has already been
                // disposed at this point, so no new one is created and no checks run.
                if (qlmTimerFrequency != -1)
                {
                    // Server validation must also be on for a timer to be created. Turning
                    // ValidateOnServer off calls this method, which disposes the timer and leaves
                    // none in its place.
                    if (validateOnServer)
                    {
                        // Both settings are in minutes and are turned into milliseconds for the
                        // timer. For example, a delay of 5 becomes 300000 ms and a frequency of 60
                        // becomes 3600000 ms.
                        int startDelayMS = qlmTimerDelayStart * 1000 * 60;
                        int workDoneEveryMS = qlmTimerFrequency * 1000 * 60;
                        LogEvent(4, 600, "StartTimer()", string.Format("StartTimer will wait {0} (ms) before asking the code to check with license server, and if all goes well, every {1} (ms) (QLM Timer check Frequency: {2} minutes)", startDelayMS, workDoneEveryMS, qlmTimerFrequency));
                        // The instance is passed as the timer state. The first check runs after
                        // the start delay and then repeats at the frequency until the timer is
                        // disposed or replaced.
                        qlmTimer = new Timer(QlmTimerEvent, this, startDelayMS, workDoneEveryMS);
                    }
                }

            }
            catch (Exception ex)
            {
                LogEvent(1, 605, "StartTimer()", $"Exception while starting QLM Timer (DelayStart: {qlmTimerDelayStart} minutes, Frequency: {qlmTimerFrequency} minutes): {ex.Message}");
            }
        }



        /// <summary>
        /// Gets the type of the license.
        /// </summary>
        /// <param name="licenseModel">The license model.</param>
        /// <param name="engineVersion">The engine version.</param>
        /// <returns>ELicenseType.</returns>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            // Only this exact engine version string maps each license model to its own activation
            // type. Any other version, including null, uses the coarser mapping below.
            if (engineVersion == "1.0.0003")
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.Activation;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionActivation;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingActivation;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingActivation;
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudActivation;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudActivation;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudActivation;
                        break;
                    // License models not listed here are treated as a permanent activation.
                    default:
                        licenseType = ELicenseType.Activation;
                        break;
                }
            }
            else
            {
                // Here every license model becomes either Activation or TrialActivation. The
                // permanent kinds map to Activation, and the subscription and trial kinds map to
                // TrialActivation.
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.Activation;
                        break;

                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.Activation;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.Activation;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.TrialActivation;
                        break;
                    default:
                        licenseType = ELicenseType.Activation;
                        break;
                }
            }
            return licenseType;
        }
        #endregion
    }


}
