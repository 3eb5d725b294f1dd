/*
 * Counts and lists running processes that share the current executable's name, and requests an
 * offline license checkout from a web service. It also classifies license types, clears cached
 * validation results, deletes stored keys and publishes analytics. Process matching takes the file
 * name of the first command-line argument, drops its extension and compares it case-insensitively
 * with each process name. The two key-deletion methods change the shared store setting through
 * StoreKeysTo, then put the earlier value back in a finally block, so callers see the same store
 * approach afterwards. Analytics publishing makes a first publish or an update depending on
 * whether PackAnalytics returns an empty string.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using QlmAuthentication;
using QlmLicenseLib.QlmWebService;
using QlmServerUtils;
using QlmTwilio;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region App Started Instances

        //Check the number of instances of the application that are currently running, and if
        //sessionOnly not checked chk for other processes in other user sessions
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            // If an exception is thrown partway through the loop, the count gathered so far is
            // logged and returned rather than reset.
            int Instance = 0;
            try
            {
                
                // The value -1 is only compared when perSessionOnly is true, and in that case it
                // has already been replaced by the current session ID.
                int session_ID = -1;
                if (perSessionOnly)
                {
                    session_ID = Process.GetCurrentProcess().SessionId;
                }

                    // For example, an argument of "C:\Apps\MyApp.exe" becomes "MyApp.exe" and then
                    // "MyApp", which is the extension-less form that Process.ProcessName uses.
                    string processName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                    processName = System.IO.Path.GetFileNameWithoutExtension(processName);
                    // Every process on the machine is enumerated, including the current one, so a
                    // single running copy yields a count of 1.
                    Process[] localByName = Process.GetProcesses();
                    for (int i = 0; i < localByName.Length; i++)
                    {
                        Process processInstance = localByName[i];
                        if (string.Compare(processInstance.ProcessName, processName, true) == 0)
                        {
                            if (!(perSessionOnly))
                            {
                                    Instance++;
                            }
                            else
                            {
                                // In per-session mode, a process counts only when its SessionId
                                // equals the caller's, so copies in other user sessions are
                                // ignored.
                                if (session_ID == processInstance.SessionId) Instance++;
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                OutputStatus.QlmDebug(1, 680, "GetNumberOfRunningInstances", "***ERROE: Get Number of Running Instances Failed:" + ex.Message);
            }
            return Instance;
        }


        //Return all currently running instances of application
        public virtual Process[] GetRunningInstances()
        {
            // This starts as a one-element array holding null, and that array is what gets
            // returned if an exception is thrown before the assignments below.
            Process[] App_Processes = new Process[1];
            try
            {

                List<Process> App_Instance = new List<Process>();

                    string processName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                    processName = System.IO.Path.GetFileNameWithoutExtension(processName);
                    Process[] localByName = Process.GetProcesses();

                    for (int i = 0; i < localByName.Length; i++)
                    {
                        Process processInstance = localByName[i];
                        if (string.Compare(processInstance.ProcessName, processName, true) == 0)
                        {
                            App_Instance.Add(processInstance);
                        }
                    }

                    // When nothing matches, the method returns null instead of an empty array, so
                    // callers must check for null before using Length.
                    if (App_Instance.Count > 0)
                    {
                        Array.Resize(ref App_Processes, App_Instance.Count);
                        // The array produced by ToArray replaces the resized one, so the result
                        // holds exactly the matched processes in enumeration order.
                        App_Processes = App_Instance.ToArray();

                    }
                    else
                    {
                        App_Processes = null;
                    }
            }



            catch (Exception ex)
            {
                OutputStatus.QlmDebug(1, 681, "GetRunningInstances", "***ERROE: Get Number of Running Instances Failed:" + ex.Message);
            }
            return App_Processes;
        }

        #endregion

        #region Offline Checkout

        /// <summary>
        /// Packs an offline license request and sends it by SOAP or REST, then returns true only
        /// when IsValidatedSuccessfulResponse accepts the reply. That check also fills
        /// errorMessage. Only WebException is caught here, so any other exception reaches the
        /// caller.
        /// </summary>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;

            string response = string.Empty;
            try
            {
                
                
                #region Checkout license

                InitializeWebServiceUtils();
                QlmService mService = null;
                
                // Exceptions from URL validation are not caught unless they are WebExceptions, so
                // an invalid URL stops the call before any request is sent.
                ValidateWebServiceUrl(webServiceUrl); //let it through errors
                
                string packedRequest = wsUtils.PackOfflineLicenseRequest(activationKey, wsUtils.PackClientApp(), encryptionEncoding);

                // The SOAP proxy is used when isWebServiceAccessible returns false, and the REST
                // URL otherwise. The SOAP branch blocks on .Result until the async call completes.
                if (!isWebServiceAccessible(webServiceUrl))
                {
                    mService = OpenWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    response = mService.OfflineLicenseRequestAsync(QlmWebServiceUtils.soapExtension, packedRequest, computerID, offlineExpiryDate).Result.response;
                }
                else
                {
                    response = OfflineLicenseRequest(GetWebServiceRestUrl(webServiceUrl), packedRequest, computerID, offlineExpiryDate);
                }
                #endregion

            }
            catch (WebException ex)
            {
                // Converting the WebException into a response string lets the validation step
                // below still run and report the failure through errorMessage.
                response = ExceptionToResponseMessage(System.Reflection.MethodBase.GetCurrentMethod(), ex, webServiceUrl);

            }

            // licenseInfo is filled by the validation call but is not handed back to the caller;
            // only the boolean outcome leaves the method.
            ILicenseInfo licenseInfo = LicenseFactory.CreateEmptyLicense();
            string licenseKey = string.Empty;
            if (IsValidatedSuccessfulResponse(response, ref licenseInfo, ref errorMessage))
            {
                result = true;
            }

            return result;
        }

        #endregion

        #region IsActivationLicense

        /// <summary>
        /// Delegates to the static IsAnActivationLicense so the same test is available without an
        /// instance.
        /// </summary>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            return IsAnActivationLicense(licenseType);
        }

        /// <summary>
        /// Only PermanentGeneric and Trial return true. Every other listed type, and any value not
        /// listed, falls through to false.
        /// </summary>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            
            switch (licenseType)
            {
                case ELicenseType.PermanentGeneric:
                case ELicenseType.Trial:
                    return true;
                case ELicenseType.TrialFloating:
                case ELicenseType.SubscriptionFloating:
                case ELicenseType.PermanentFloating:
                case ELicenseType.TrialCloud:
                case ELicenseType.PermanentCloud:
                case ELicenseType.SubscriptionCloud:
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.TrialActivation:
                case ELicenseType.PermanentActivation:
                case ELicenseType.Activation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.SubscriptionCloudActivation:
                case ELicenseType.FloatingActivation:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.Permanent:
                case ELicenseType.Floating:
                case ELicenseType.Subscription:
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// Nine types count as activation licenses. For example, Activation gives true and
        /// Permanent gives false. PermanentActivation and FloatingActivation are not in this list,
        /// so they also give false.
        /// </summary>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            if
                (
                licenseType == ELicenseType.Activation ||
                licenseType == ELicenseType.SubscriptionActivation ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingActivation ||
                licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.SubscriptionCloudActivation)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Clear cached results

        public void ClearValidationResults()
        {
            // Empties the results cached in netLicenseMgr.
            netLicenseMgr.Clear();
        }

        #endregion

        #region IQlmLicense Members


        #region Delete Key Store
 

        public void DeleteAllKeys()
        {
                // The current store approach is saved first so the finally block can restore it
                // however the deletions end.
                EStoreKeysTo storeTo = GetLocalStoreApproach();
                try
                {
                    // The stores are cleared in the order file, registry, then common data.
                    // Because one empty catch wraps all three, an exception in an earlier store
                    // skips the later ones and is swallowed silently.
                    this.StoreKeysTo(EStoreKeysTo.EFile);
                    this.DeleteKeys();

                    this.StoreKeysTo(EStoreKeysTo.ERegistry);
                    this.DeleteKeys();

                    this.StoreKeysTo(EStoreKeysTo.EFileCommonData);
                    this.DeleteKeys();
                }
                catch
                {
                }
                finally
                {
                    // Restoring in finally keeps the instance's store setting unchanged for later
                    // key reads and writes, even after a failure.
                    this.StoreKeysTo(storeTo);
                }
        }

        public void DeleteComputerKeys()
        {
            string response = string.Empty;
            EStoreKeysTo storeTo = GetLocalStoreApproach();
            try
            {
                this.StoreKeysTo(EStoreKeysTo.EFile);
                // The same CheckIn flags are applied to each store in turn. The response variable
                // is overwritten by each call and is not returned.
                this.CheckIn(false, true, false, false, ref response);

                this.StoreKeysTo(EStoreKeysTo.ERegistry);
                this.CheckIn(false, true, false, false, ref response);

                this.StoreKeysTo(EStoreKeysTo.EFileCommonData);
                this.CheckIn(false, true, false, false, ref response);
            }
            catch
            {
            }
            finally
            {
                this.StoreKeysTo(storeTo);
            }
        }

        #endregion

        #region Publish Analytics

        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID,string customData1,string customData2,string customData3)
        {
            try
            {
                // When publishAnalytics is false, the method does nothing and produces no log
                // output.
                if (publishAnalytics == true)
                {
                   

                    OutputStatus.QlmDebug(4, 225, "PublishAnalyticsToServer", "PublishAnalyticsToServer called for:" + activationKey + "|" + computerKey + "-" + computerID);

                    //test for computer/activation key
                    string lickey = activationKey;
                    // A non-empty computer key takes precedence over the activation key, and only
                    // for the trial-key check; both keys are still sent as given.
                    if (!string.IsNullOrEmpty(computerKey))
                    {
                        lickey = computerKey;
                    }
                    QlmAnalytics qlmAnalytics = PackQlmAnalytics();
                    string errorMessage = string.Empty;
                    // The packed analytics string chooses the path: empty means a new publish, and
                    // anything else is treated as existing data to update.
                    string response = qlmAnalytics.PackAnalytics(ref errorMessage);

                    bool isTrialKey = IsTrialKey(lickey);

                    OutputStatus.QlmDebug(4, 230, "PublishAnalyticsToServer", "Sending request:" + response);

                    if (string.IsNullOrEmpty(response))
                    {
                        // A successful publish stores the server response through StoreAnalytics.
                        // A failure logs errorMessage, which here can only contain what
                        // PackAnalytics wrote into it.
                        bool result = qlmAnalytics.QlmAnalyticsPublish(GetManagerHostName(), qlmAnalytics.GetAccessToken(), Environment.MachineName, computerID, activationKey, computerKey, isTrialKey, GetLocalNonce(this), GetLocalIPAddress(this), GetLocalProductVersion(this), customData1, customData2, customData3, ref response);
                        if (result)
                        {
                            OutputStatus.QlmDebug(4, 475, "PublishAnalyticsToServer", "***Successed Analytics Submission");
                            OutputStatus.QlmDebug(4, 485, "PublishAnalyticsToServer", "Analytics response:" + response);
                            qlmAnalytics.StoreAnalytics(response, ref errorMessage);
                        }
                        else
                        {
                            OutputStatus.QlmDebug(1, 490, "PublishAnalyticsToServer", "***ERROR:" + errorMessage);
                        }
                    }
                    else
                    {
                        OutputStatus.QlmDebug(4, 480, "PublishAnalyticsToServer", "Updating analytics:" + response);

                        // The update passes the packed string as its first argument together with
                        // the same machine, key and custom-data values that the publish path uses.
                        bool updated = qlmAnalytics.QlmAnalyticsUpdate(response, GetManagerHostName(), qlmAnalytics.GetAccessToken(), Environment.MachineName, computerID, activationKey, computerKey, isTrialKey, GetLocalNonce(this), GetLocalIPAddress(this), GetLocalProductVersion(this), customData1, customData2, customData3);
                        if (updated)
                        {
                            OutputStatus.QlmDebug(4, 500, "PublishAnalyticsToServer", "***Successed Analytics Submission:" + response);
                        }
                        else
                        {
                            OutputStatus.QlmDebug(1, 505, "PublishAnalyticsToServer", "***ERROR: Analytics update failed");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and also written to the console, and none is rethrown,
                // so analytics failures never reach the caller.
                OutputStatus.QlmDebug(1, 240, "PublishAnalyticsToServer", "***ERROR:Publish Analytics to Server" + ex.Message);
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #endregion
    }
}
