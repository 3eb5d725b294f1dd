/*
 * Decides whether a product's license is still valid by checking it locally and then with a
 * license web service, and lets it keep running offline for a limited number of days when the
 * server cannot be reached. ValidateLicenseOnServerEx2 runs a chain of early exits (no server
 * check required, checked too recently, bad local flags, no URL or key) before it calls the
 * server, then sorts the server's error code into offline fallback, clearing stored validation
 * files, or success logging. ValidateOfflineGracePeriod is called before and sometimes after the
 * server call; it reads the stored record of the last successful server check and the days-offline
 * counter. ArchiveLicenses and UnarchiveLicenses send encrypted key lists to the server by REST or
 * SOAP.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Net;
using QlmLicenseLib.QlmWebService;
using Microsoft.Win32;


namespace QlmLicenseLib
{
    /// <summary>
    /// Qlm License Class
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region License Validation Functions

        /// <summary>
        /// Validate license with server
        /// </summary>
        /// <param name="webServiceUrl">QLM web server web service Url</param>
        /// <param name="activationKey">product's activation key</param>
        /// <param name="computerKey">license computer key to query for</param>
        /// <param name="computerID">QLM ComputerID of computer on which run the product</param>
        /// <param name="computerName">optional computer name sent in license info; if empty the machine name is provided by the system</param>
        /// <param name="autoReactivate">if license is locally invalid, call server to try to reactivate it</param>
        /// <param name="li">license info object to extract the license info within; if null a new one is created</param>
        /// <param name="errorCode">error code in case of failure</param>
        /// <param name="returnMsg">error message in case of failure</param>
        /// <returns></returns>
        public bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg)
        {
            bool functionReturnValue = default(bool);
            string serverResponse = default(string);
            DateTime lastValidated = default(DateTime);
            QlmLicense license = default(QlmLicense);
            int licenseFlags = 0;
            DateTime fileModTime = default(DateTime);
            string fileIPAddress = default(string);
            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            // Holds the value returned at the end; it is reassigned from the server call and the
            // offline fallback, and the exception handlers set it to false.
            bool rslt = true;

            // The caller's reference is replaced, so a null argument comes back as the new object
            // that the server response fills in.
            if (li == null)
                li = new LicenseInfo();

            //to revert to the previous web service url
            string previousWebServiceUrl = string.Empty;


            try {

                EventLogger.Log(4, 170, nameof(QlmLicense), string.Format("Start : {0}, {1}, {2}, {3}", webServiceUrl, activationKey, computerKey, computerID));

                // This exit comes before any URL is changed, so previousWebServiceUrl is still
                // empty and the finally block restores nothing.
                if (!RequiresServerSideValidation())
                {
                    returnMsg = GetWebServerResponseMessage(MessagesHelper.SERVER_SIDE_VALIDATION_PASSED, null, webServiceUrl);
                    EventLogger.Log(4, 175, nameof(QlmLicense), "License has remote activation flag; Allow activation for expired SWSP");
                    return true;
                }

                //First check if url was specified
                if (!Validator.isValidString(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }

                //Hosted servers are queried at most at their own minimum frequency
                if (IsHostedServer(webServiceUrl) && (maxServerSideValidationFrequency < maxServerSideValidationFrequencyHostedServers))
                {
                    MaxServerSideValidationFrequency = maxServerSideValidationFrequencyHostedServers;
                }

                // A frequency of -1 turns this throttle off. With a frequency of 60 and a last
                // validation 45 minutes ago, 45 < 60, so the method returns true without
                // contacting the server.
                if (enforceServerSideValidationFrequency && (maxServerSideValidationFrequency != -1))
                {
                    TimeSpan timeLastValidated = GetTimeSinceLastServerSideValidation(out lastValidated);
                    if ((timeLastValidated.TotalMinutes < maxServerSideValidationFrequency))
                    {
                        returnMsg = GetWebServerResponseMessage(MessagesHelper.SERVER_SIDE_VALIDATION_NOTNEEDED, null, webServiceUrl);
                        EventLogger.Log(4, 177, nameof(QlmLicense), "ValidateLicenseOnServerEx2; last server side validation happened recently");
                        return true;
                    }
                }

                // Only a caller-supplied valid URL is installed on this object, and the current
                // URL is saved first so the finally block can put it back on every exit, including
                // exceptions.
                if (!Validator.isValidString(webServiceUrl))
                {
                    webServiceUrl = defaultWebServiceUrl;
                }
                else
                {
                    //keep the existing url & restore it after this method
                    previousWebServiceUrl = GetWebServiceUrl();
                    setWebServiceUrl(webServiceUrl);
                }

                // The license type starts as this object's own and is replaced below by the type
                // of the given key; later checks for skipping the server and setting its status
                // use whichever value ends up here.
                ELicenseType lt = GetLicenseType();
                if (Validator.isValidString(activationKey))
                {
                    // A separate instance runs the local check, with validateOnServer cleared and
                    // the .NET engine selected, so this object's own state is left alone.
                    license = CreateLicenseInstance(false);
                    license.validateOnServer = false;
                    license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                    EventLogger.Log(4, 180, nameof(QlmLicense), String.Format("Successfully called CheckLicense for {0}", activationKey));

                    returnMsg = license.ValidateLicenseEx(activationKey, string.Empty, ELicenseBinding.None, true, true, true);
                    licenseFlags = (int)license.GetStatus();

                    // Any one of these four status bits fails the key locally; for example, a
                    // status of 136 (128 + 8) fails, while a status with none of 8, 16, 128 or 256
                    // set carries on.
                    if (((licenseFlags & 8) != 0)
                        || ((licenseFlags & 16) != 0)
                        || ((licenseFlags & 256) != 0)
                        || ((licenseFlags & 128) != 0))
                    {
                        returnMsg = string.Format(MessagesHelper.LicenseNotValid(), activationKey);
                        errorCode = EServerErrorCode.License_NotValid;

                        EventLogger.Log(1, 184, nameof(QlmLicense), String.Format("Exit: local license validation failed : {0}, {1}, {2}", activationKey, licenseFlags, returnMsg));
                        return false;
                    }

                    lt = license.GetLicenseType();
                    EventLogger.Log(4, 185, nameof(QlmLicense), String.Format("Local license validation for {0}, type: {1}, {2}", activationKey, lt.ToString(), returnMsg));
                }

                //validate URL again, in case it was updated earlier in the function
                if (!Validator.isValidString(webServiceUrl))
                {
                    returnMsg = MessagesHelper.InvalidServerUrl();
                    errorCode = EServerErrorCode.ConnectionToServer_Error;

                    EventLogger.Log(1, 190, nameof(QlmLicense), String.Format("Exit: invalid webServiceUrl {0}", returnMsg));
                    return false;

                }
                //validate activationKey
                if (!Validator.isValidString(activationKey))
                {
                    returnMsg = MessagesHelper.ActivationKeyNotSpecified();

                    EventLogger.Log(4, 195, nameof(QlmLicense), String.Format("Exit: activationKey is empty {0}", returnMsg));
                    return false;
                }


                // Returns true with errorCode left at NoError, so a caller sees success without
                // any server call for these license types.
                if (IsServerSideValidationNotNeeded(lt))
                {
                    returnMsg = MessagesHelper.SERVER_SIDE_VALIDATION_NOTNEEDED;
                    EventLogger.Log(4, 176, nameof(QlmLicense), String.Format("ValidateLicenseOnServerEx2; server-side validation is not needed : {0}", returnMsg));
                    return true;
                }

                if (!ServerSideValidationHelper.SetStatusServer(this, lt))
                {
                    returnMsg = string.Format("Server-side status check failed for key {0}, license type {1}", activationKey, lt.ToString());
                    EventLogger.Log(4, 195, nameof(QlmLicense), String.Format("Exit: invalid webServiceUrl:\r\n {0}", returnMsg));
                    return false;
                }

                // The grace check runs before the server call, so an exceeded offline limit or a
                // clock set back by more than a day fails validation even when the server is
                // reachable.
                if (!ValidateOfflineGracePeriod(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode))
                {
                    return false;
                }


                // A non-zero code after a passing grace check means no stored successful
                // validation exists but the offline allowance is not used up (for example, a limit
                // of 5 days and 3 days offline gives ConnectionToServer_Failed); the method then
                // returns true without calling the server.
                if (errorCode != EServerErrorCode.NoError)
                {
                    return true;
                }


                // Any available license refresh is applied before validating, so the server sees
                // the updated license.
                if (GetLicenseRefreshAvailable())
                {
                    UpdateLicense(activationKey, computerKey, computerID, null, null, null);
                }

                if (string.IsNullOrWhiteSpace(computerName))
                {
                    computerName = GetComputerName();
                }

                EventLogger.Log(4, 780, nameof(QlmLicense), "Processing ... Validate license on server...");

                // serverResponse is filled through ref and is parsed below whatever bResult is;
                // the method's own result is the negation of bResult.
                bool bResult = ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, computerName, GetAddress(), autoReactivate, EComputerType.None, GetProductLicenseState(), ref serverResponse);
                rslt = !bResult;

                EventLogger.Log(4, 785, nameof(QlmLicense), "licenseInfoString verified : " + serverResponse);

                //This call will update the license info object from the server response
                GetLicenseInfo_Server(serverResponse, ref li, ref returnMsg);

                if (bResult)
                {
                    errorCode = ServerSideValidationHelper.GetErrorCode(li);

                    // For connection-type failures, the offline grace check takes over the result
                    // only when no stored successful validation can be read; otherwise rslt keeps
                    // the value taken from the server call.
                    if (errorCode == EServerErrorCode.Exception || errorCode == EServerErrorCode.ConnectionToServer_Error || errorCode == EServerErrorCode.ConnectionToServer_Failed)
                    {
                        if (!GetOfflineSuccessfulServerSideValidation(webServiceUrl, out fileIPAddress, out fileModTime))
                        {
                            rslt = ValidateOfflineGracePeriod(webServiceUrl, activationKey, computerKey, out returnMsg, out errorCode);
                        }

                    }
                    else if (ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.License_Illegal ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.License_Revoked ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.RequestBlocked_ComputerIDRestriction ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.RequestBlocked_IpRestriction ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.RequestBlocked_OperationDisabled ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.RequestBlocked_CountryRestriction ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.License_NotFound ||
                        ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.License_NoProduct)
                    {
                        EventLogger.Log(1, 210, nameof(QlmLicense), String.Format("Illegal license, revoked license or invalid license operation, or no license for this product in the database {0}, {1}", returnMsg, ServerSideValidationHelper.GetErrorCode(li)));
                        ClearOfflineServerSideValidationStoredFiles();
                    }
                    else if (ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.License_Expired)
                    {
                        ClearOfflineServerSideValidationStoredFiles();
                    }

                    EventLogger.Log(1, 215, nameof(QlmLicense), String.Format("{0}", returnMsg));

                }
                else
                {
                    // This branch runs when bResult is false; the success message is set before
                    // the error code is examined.
                    returnMsg = MessagesHelper.ServerSideValidationSucceeded();
                    EventLogger.Log(4, 220, nameof(QlmLicense), String.Format("{0}", ServerSideValidationHelper.GetErrorCode(li)));

                    if (ServerSideValidationHelper.GetErrorCode(li) == EServerErrorCode.NoError)
                    {
                        try
                        {
                            // Builds one log line from whichever of the first activation date,
                            // name and track count are present; a TrackCount of -1 and
                            // DateTime.MinValue count as absent.
                            StringBuilder lInfoDb = new StringBuilder();
                            if (li.DateFirstActivation != DateTime.MinValue)
                            {
                                lInfoDb.AppendFormat("{0}: DateFirstActivation={1};", activationKey, li.DateFirstActivation.ToString(ServerSideValidationHelper.TRACK_DATE_TIME_FORMAT));
                            }
                            if (!string.IsNullOrWhiteSpace(li.Name))
                            {
                                lInfoDb.AppendFormat("{0}: Name={1};", activationKey, li.Name);
                            }
                            if (li.TrackCount != -1)
                            {
                                lInfoDb.AppendFormat("{0}: TrackCount={1};", activationKey, li.TrackCount);
                            }

                            if (lInfoDb.Length > 0)
                            {
                                EventLogger.Log(4, 221, nameof(QlmLicense), lInfoDb.ToString());
                            }
                            else
                            {
                                // The last-success timestamp is updated only when none of the
                                // three fields were present to log.
                                lastSuccessfulServerSideValidation = DateTime.Now;
                            }

                        }
                        catch (Exception e)
                        {
                            EventLogger.Log(1, 790, nameof(QlmLicense), "Exception: " + e.Message + " [QlmLicense.ValidateLicenseOnServerEx2 call]");
                        }


                    }
                }


            } catch (QlmExceptionDebugger qlmDbgE) {
                errorCode = EServerErrorCode.Qlm_License_Error;
                returnMsg = qlmDbgE.Message;
                rslt = false;

                EventLogger.Log(1, 460, nameof(QlmLicense), "Exception: " + qlmDbgE.Message + " [QlmLicense.ValidateLicenseOnServerEx2 call]");
            } catch (Exception e) {
                errorCode = EServerErrorCode.Exception;
                returnMsg = e.Message;
                rslt = false;

                EventLogger.Log(1, 461, nameof(QlmLicense), "Exception: " + e.Message + " [QlmLicense.ValidateLicenseOnServerEx2 call] " + QlmLicenseLib.Logging.Tool.GetInnerExceptions(e));
            } finally {
                // An empty previousWebServiceUrl means this call never changed the URL, so nothing
                // is restored.
                if (Validator.isValidString(previousWebServiceUrl)) {
                    //restore the previous web service url
                    setWebServiceUrl(previousWebServiceUrl);
                }
            }

            functionReturnValue = rslt;

            return functionReturnValue;
        }

        /// <summary>
        /// Check the stored offline server-side validation against the allowed number of offline days
        /// and against a clock set back by more than a day
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="returnMsg"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool ValidateOfflineGracePeriod(string webServiceUrl, string activationKey, string computerKey, out string returnMsg, out EServerErrorCode errorCode)
        {
            // fileIPAddress is filled by the stored-validation read even when that read fails, and
            // is appended to the failure message.
            DateTime fileModTime = default(DateTime);
            string fileIPAddress = default(string);
            bool daysOfflineChanged = default(bool);

            returnMsg = string.Empty;
            errorCode = EServerErrorCode.NoError;

            // The code treats a limit of -1 as no limit and 0 as no offline days allowed.
            int maxDaysOffline = GetMaxDaysOffline(activationKey, computerKey);

            // Without a readable stored successful validation, the result depends only on the
            // days-offline counter and the limit.
            if (!GetOfflineSuccessfulServerSideValidation(webServiceUrl, out fileIPAddress, out fileModTime))
            {
                returnMsg = MessagesHelper.LastServerSideValidationFailed() + fileIPAddress;
                EventLogger.Log(1, 200, nameof(QlmLicense), String.Format("Offline server-side validation check : {0}", fileIPAddress));

                if (maxDaysOffline == -1)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_Failed;
                    return true;
                }

                // The counter is written back only when GetDaysOffline reports a change.
                int daysOffline = GetDaysOffline(out daysOfflineChanged);
                if (daysOfflineChanged)
                {
                    SetDaysOffline(daysOffline);
                }

                // With a limit of 5, 6 days offline fails and 5 days passes; a limit of 0 fails at
                // once whatever the count.
                if (maxDaysOffline == 0 || daysOffline > maxDaysOffline)
                {
                    errorCode = EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded;
                    returnMsg = string.Format(MessagesHelper.MaxDaysOfflineExceeded(), productName) + Environment.NewLine + returnMsg;
                    return false;
                }

                errorCode = EServerErrorCode.ConnectionToServer_Failed;
                return true;
            }

            // A positive difference means the stored file is newer than the current clock. A file
            // stamped 10:00 with the clock reading 08:00 the day before gives 26 hours, which is
            // over 24, so the check fails.
            TimeSpan timeDifference = fileModTime - DateTime.Now;
            if (timeDifference.TotalHours > 24d)
            {
                returnMsg = string.Format(MessagesHelper.TimeDifferenceExceedsThreshold(), timeDifference.TotalHours);
                EventLogger.Log(1, 205, nameof(QlmLicense), String.Format("Time difference check failed : {0}", returnMsg));
                errorCode = EServerErrorCode.ConnectionToServer_TimeDifferenceExceedsThreshold;
                return false;
            }

            // A readable stored validation resets the days-offline counter to zero whenever a
            // limit is set.
            if (maxDaysOffline != -1)
            {
                SetDaysOffline(0);
            }

            EventLogger.Log(4, 455, nameof(QlmLicense), "Offline grace period validated");
            return true;
        }


        #endregion

        #region Hosting Products Licenses on QLM Web Server

        /// <summary>
        /// Archive license(s) from QLM server
        /// </summary>
        /// <param name="webServiceUrl">QLM web server web service Url</param>
        /// <param name="activationKeys">activation keys of product, separated by comma</param>
        /// <param name="revoked">archive revoked licenses</param>
        /// <param name="expiredTrials">archive expired trials</param>
        /// <param name="expiredDays">archive licenses expired since the provided number of days</param>
        /// <param name="from">archive licenses activated from the provided date</param>
        /// <param name="to">archive licenses activated up to the provided date</param>
        /// <param name="simulate">perform a simulation of the operation; no license will be archived</param>
        /// <param name="response">server response</param>
        public void ArchiveLicenses(string webServiceUrl, string activationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate, out string response)
        {
            QlmService ws = default(QlmService);

            response = string.Empty;
            // The URL given here is installed on this object and is not restored afterwards,
            // unlike in ValidateLicenseOnServerEx2.
            fixWSUrl();

            //this method sets the webservice url used by this object
            setWebServiceUrl(webServiceUrl);

            try
            {
                // The comma-separated key list is encrypted with the admin key before it is sent
                // by either transport.
                string activationKeysXmlString = wsUtils.Encrypt(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // CheckConnection selects the REST endpoint; otherwise a SOAP client is created
                // and its async call is awaited by blocking on Result.
                if (CheckConnection(webServiceUrl))
                {
                    response = ArchiveLicensesRest(GetServiceUrl(webServiceUrl), activationKeysXmlString, revoked, expiredTrials, expiredDays, from, to, simulate);
                }
                else
                {
                    ws = CreateServiceClient(webServiceUrl, GetCredentials(), enableSoapExtension);
                    response = ws.ArchiveLicensesEx2Async(QlmLicenseLib.QlmWebServiceUtils.soapExtension, activationKeysXmlString, revoked, expiredTrials, expiredDays, from, to, simulate).Result.result;
                }
            }
            catch (WebException Ex)
            {
                response = GetWebServerResponseMessage("WebException", Ex, webServiceUrl);
            }
        }


        /// <summary>
        /// unarchive license(s) from QLM server
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKeys"></param>
        /// <param name="response"></param>
        public void UnarchiveLicenses(string webServiceUrl, string activationKeys, out string response)
        {
            QlmService ws = default(QlmService);

            response = string.Empty;
            // Same flow as ArchiveLicenses: install the URL, encrypt the keys, then use REST or
            // SOAP depending on CheckConnection.
            fixWSUrl();

            //this method sets the webservice url used by this object
            setWebServiceUrl(webServiceUrl);

            try
            {
                string activationKeysXmlString = wsUtils.Encrypt(activationKeys, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (CheckConnection(webServiceUrl))
                {
                    response = UnarchiveLicensesRest(GetServiceUrl(webServiceUrl), activationKeysXmlString);
                }
                else
                {
                    ws = CreateServiceClient(webServiceUrl, GetCredentials(), enableSoapExtension);
                    response = ws.UnarchiveLicensesEx2Async(QlmLicenseLib.QlmWebServiceUtils.soapExtension, activationKeysXmlString).Result.result;
                }

            }
            catch (WebException Ex)
            {
                response = GetWebServerResponseMessage("WebException", Ex, webServiceUrl);
            }
        }
        #endregion

    }
}
