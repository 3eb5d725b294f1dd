/*
 * Reads a stored license key string from one of three stores (a file, the registry or a
 * common-data location), then splits it on ';' into activation key, computer key and optional
 * email. For the registry and common-data stores, the raw string is first passed through
 * ActivationServiceClient.Run with the shared wsUtils settings. Also validates settings text from
 * a file or a string through SelfHolder3982.ValidateContent. Reads keys by guid from
 * ComputerGuidReader, and pings a web service either directly or through PingAsync, depending on
 * the shared Timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.ComponentModel;
using System.IO;
using System.Threading;


using Microsoft.Win32;

using System.Security.Principal;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Properties
        /// <summary>
        /// Reads and writes wsUtils.QlmHttpTimeout directly, so one value serves both the HTTP
        /// settings and PingEx, where -1 selects the synchronous ping path.
        /// </summary>
        public int Timeout
        {
            get
            {
                return wsUtils.QlmHttpTimeout;
            }
            set
            {
                wsUtils.QlmHttpTimeout = value;
            }
        }
        #endregion

        #region IQlmLicense Members

        /// <summary>
        /// Activation and computer keys are cleared up front, but email is not, so it keeps the
        /// caller's value unless the stored string has a third part. Returns true if either
        /// converted key is non-empty.
        /// </summary>
        public virtual bool ReadKeysEx(
            ref string activationKey,
            ref string computerKey,
            ref string email
            )
        {
            activationKey = String.Empty;
            computerKey = String.Empty;

            string returnedKey = String.Empty;
            bool returnedValue = true;

            // Only these three stores are handled; for any other storeKeysTo value, returnedKey
            // stays empty and the method returns false.
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                StaticHolder118.Log(4, 70, QlmLanguageResources.License_Read_9001, String.Format(QlmLanguageResources.License_Read_9002, guid));
                returnedKey = StaticHolder483.ReadKeyFromFile(guid, favorMachineLevelLicenseKey, readPreviousVersionKeys);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && returnedValue)
            {
                // Without administrator rights the registry is never read; the method returns
                // false with both keys already cleared.
                if (!AdminCheck.IsAdministrator())
                {
                    return false;
                }

                StaticHolder118.Log(4, 75, QlmLanguageResources.License_Read_9001, String.Format(QlmLanguageResources.License_Read_9020, guid));
                returnedKey = StaticHolder456.ReadKeyFromRegistry(guid, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);

                // The conversion runs only when encryption is None or AES support is confirmed. If
                // it fails, the raw value is kept, unless the algorithm is Aes, in which case it
                // is discarded.
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.None || AesSupportCheck.IsSupported(this))
                {
                    StaticHolder118.Log(4, 80, QlmLanguageResources.License_Read_9001, String.Format(StringTable.Lookup(310060)));

                    string realKeyValue = string.Empty;
                    string otherValue = string.Empty;
                    bool realReturnedValue = ActivationServiceClient.Run(wsUtils, returnedKey, StaticHolder187.BitsValue(wsUtils), encryptionEncoding, ref realKeyValue, ref otherValue);

                    if (realReturnedValue)
                    {
                        // On success, the value written to realKeyValue replaces the raw registry
                        // value for the split below.
                        returnedKey = realKeyValue;
                        StaticHolder118.Log(4, 85, QlmLanguageResources.License_Read_9001, String.Format(QlmLanguageResources.License_Read_9004, returnedKey));
                    }
                    else if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                    {
                        StaticHolder118.Log(1, 90, QlmLanguageResources.License_Read_9001, String.Format(StringTable.Lookup(310040), returnedKey));
                        returnedKey = String.Empty;
                    }
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                StaticHolder118.Log(4, 405, QlmLanguageResources.License_Read_9001, String.Format(StringTable.Lookup(310229)));

                // The stored key is combined with the common-data path before conversion, and the
                // conversion here is attempted only for Aes.
                string readKey = ActivationKeyReader2.ReadKey(this);
                string commonDataValue = CommonDataPathProvider.GetPath(this);
                returnedKey = LicenseKeyComposer.Compose(readKey, commonDataValue);

                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    StaticHolder118.Log(4, 410, QlmLanguageResources.License_Read_9001, String.Format(StringTable.Lookup(310060)));

                    string convertedKey = string.Empty;
                    string otherValue = string.Empty;
                    bool converted = ActivationServiceClient.Run(wsUtils, returnedKey, StaticHolder187.BitsValue(wsUtils), encryptionEncoding, ref convertedKey, ref otherValue);
                    if (converted)
                    {
                        returnedKey = convertedKey;
                        StaticHolder118.Log(4, 415, QlmLanguageResources.License_Read_9001, String.Format(QlmLanguageResources.License_Read_9004, returnedKey));
                    }
                    else
                    {
                        StaticHolder118.Log(1, 420, QlmLanguageResources.License_Read_9001, String.Format(StringTable.Lookup(310040), returnedKey));
                        // A failed conversion empties the key, so the split is skipped and the
                        // method returns false.
                        returnedKey = string.Empty;
                    }
                }
            }

            if (!String.IsNullOrEmpty(returnedKey))
            {
                // Example: "A;C;E" sets all three outputs from the converted parts. "A" sets only
                // the activation key, leaving the computer key empty and email unchanged. Parts
                // beyond the third are ignored.
                string[] splittedKey = returnedKey.Split(new char[] { ';' });

                if (splittedKey.Length > 0)
                {
                    activationKey = ValueConverter3.Convert(splittedKey[0]);
                    // The Length > 0 test repeats the outer check; only the Length > 1 test
                    // decides whether a computer key is present.
                    if (splittedKey.Length > 0 && splittedKey.Length > 1)
                    {
                        computerKey = ValueConverter3.Convert(splittedKey[1]);
                    }
                    if (splittedKey.Length > 0 && splittedKey.Length > 2)
                    {
                        email = ValueConverter3.Convert(splittedKey[2]);
                    }

                }
            }

            return activationKey.Length > 0 || computerKey.Length > 0;
        }

        /// <summary>
        /// Returns false with errorMessage filled when the content is rejected or when resolving or
        /// reading the file throws; exceptions never escape.
        /// </summary>
        public virtual bool ValidateSettingsFile(
            string settingsFile,
            out string errorMessage
        )
        {
            bool returnValue = false;
            errorMessage = String.Empty;
            try
            {
                StaticHolder118.Log(4, 301, "Validating Settings File", String.Format("Validating Settings File {0} for {1}.", settingsFile, SelfHolder3862.GetProductInfo(this)));

                // Reassigning the parameter means later log lines show the resolved path rather
                // than the one passed in.
                settingsFile = PathResolver.Resolve(settingsFile);

                // The file is always decoded as UTF-8, whatever encoding it was saved in.
                using (StreamReader streamReader = new StreamReader(settingsFile, Encoding.UTF8))
                {
                    string templateBody = streamReader.ReadToEnd();

                    returnValue = SelfHolder3982.ValidateContent(this, templateBody, SelfHolder3862.GetProductInfo(this), ref errorMessage);
                    if (!returnValue)
                    {
                        StaticHolder118.Log(1, 300, "Validating Settings File", String.Format(StringTable.Lookup(306251), settingsFile, SelfHolder3862.GetProductInfo(this), errorMessage));
                    }
                }
            }
            catch (Exception ex)
            {
                StaticHolder118.Log(1, 305, "Validating Settings File", String.Format(StringTable.Lookup(306401), settingsFile, SelfHolder3862.GetProductInfo(this), ex.Message, errorMessage));
                // Any message set by ValidateContent before the exception is overwritten by the
                // exception text, although the log line above still includes it.
                errorMessage = ex.Message;
            }

            return returnValue;
        }

        /// <summary>
        /// Same validation as ValidateSettingsFile, but on text already in memory; failures and
        /// exceptions both end as false with errorMessage set.
        /// </summary>
        public virtual bool ValidateSettingsContent(
            string settingsContent,
            out string errorMessage
        )
        {
            bool returnValue = false;
            errorMessage = String.Empty;

            try
            {
                Encoding currentEncoding = null;
                if (ContentEncodingDetector.HasPreamble(settingsContent, ref currentEncoding))
                {
                    // The number of characters to strip is found by decoding the detected
                    // encoding's preamble bytes as UTF-8. The UTF-8 byte order mark (EF BB BF),
                    // for example, decodes to the single character U+FEFF, so one character is
                    // removed.
                    string preamble = Encoding.UTF8.GetString(currentEncoding.GetPreamble());
                    settingsContent = settingsContent.Remove(0, preamble.Length);
                    StaticHolder118.Log(4, 310, "Validation Settings Content", String.Format(StringTable.Lookup(303980), settingsContent.Substring(0, 100)));
                }

                returnValue = SelfHolder3982.ValidateContent(this, settingsContent, SelfHolder3862.GetProductInfo(this), ref errorMessage);
                if (!returnValue)
                {
                    StaticHolder118.Log(1, 290, "Validation Settings Content", String.Format(StringTable.Lookup(303956), SelfHolder3862.GetProductInfo(this), errorMessage));
                }
            }
            catch (Exception ex)
            {
                StaticHolder118.Log(1, 295, "Validation Settings Content", String.Format("Settings content failed, {0}. Error: {1}. {2}", SelfHolder3862.GetProductInfo(this), ex.Message, errorMessage));
                errorMessage = ex.Message;
            }

            return returnValue;
        }

        #endregion


        /// <summary>
        /// Reads by guid through ComputerGuidReader with no store selection or conversion step.
        /// Only the first two ';' parts are used, so any email part is ignored.
        /// </summary>
        public bool ReadKeysV3(
            ref string activationKey,
            ref string computerKey
            )
        {
            activationKey = String.Empty;
            computerKey = String.Empty;

            string returnedKey = ComputerGuidReader.ReadKey(guid);

            if (!String.IsNullOrEmpty(returnedKey))
            {
                string[] splittedKey = returnedKey.Split(new char[] { ';' });

                if (splittedKey.Length > 0)
                {
                    activationKey = ValueConverter3.Convert(splittedKey[0]);
                    if (splittedKey.Length > 0 && splittedKey.Length > 1)
                    {
                        computerKey = ValueConverter3.Convert(splittedKey[1]);
                    }

                }
            }

            return activationKey.Length > 0 || computerKey.Length > 0;
        }

        #region Ping
        /// <summary>
        /// An empty URL falls back to ConnectionSettingsReader.IndependantWebUrl; if that is also
        /// empty, the method returns false without any network call.
        /// </summary>
        public bool PingEx(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool returnValue = false;
            response = String.Empty;
            serverDate = DateTime.MinValue;

            if (String.IsNullOrEmpty(webServiceUrl))
            {
                webServiceUrl = ConnectionSettingsReader.IndependantWebUrl(this);
            }

            if (String.IsNullOrEmpty(webServiceUrl))
            {
                return false;
            }

            // With a timeout of -1 the ping runs synchronously and PingRunner's own result is
            // returned. Otherwise PingAsync is awaited by blocking, with the timeout passed in.
            if (Timeout == -1)
            {
                returnValue = PingRunner.Ping(this, webServiceUrl, ref response, ref serverDate);
            }
            else
            {
                PingData info = PingAsync(webServiceUrl, Timeout).ConfigureAwait(false).GetAwaiter().GetResult();
                if (info != null)
                {
                    response = info.response;
                    serverDate = info.serverDate;
                    // In the timed path, success is judged only by whether a server date came
                    // back. A null result leaves response empty, serverDate at MinValue and the
                    // return value false.
                    returnValue = info.serverDate != DateTime.MinValue;
                }
            }

            return returnValue;
        }
        #endregion

        #region Asynchronous Ping
        /// <summary>
        /// Expects a PingData as the worker argument. PingRunner fills its response and serverDate
        /// fields through ref, and the same object is handed back as the result.
        /// </summary>
        private void OnPingDoWork(object sender, DoWorkEventArgs e)
        {
            PingData info = (PingData)e.Argument;
            PingRunner.Ping(this,
                info.webServiceUrl,
                ref info.response,
                ref info.serverDate);
            e.Result = info;
        }

        private void OnPingCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
        }
        #endregion
    }
}
