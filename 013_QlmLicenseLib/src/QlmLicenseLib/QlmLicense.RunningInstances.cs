/*
 * Counts and lists running processes that share the current executable's name, checks out a
 * license for offline use through one of two web service bindings, sorts license types into
 * groups, deletes keys from several stores, and publishes usage analytics. The process methods
 * take the name from the first command-line argument, strip a ".vshost" suffix, and compare names
 * case-insensitively. The key deletion methods temporarily switch the shared StoreKeys property
 * between file, registry and common data storage, and restore the caller's value in a finally
 * block. Analytics publishing reads a stored computer key to choose between creating and updating
 * a server record, and stores the key returned by a new publish.
 */
using MelleVio;
using QlmLicenseLib.QlmAspService;
using QlmLicenseLib.QlmWebService;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Counts processes whose name matches the current executable, ignoring case; when
        /// perSessionOnly is true, only those in the caller's Windows session count. Any exception
        /// is logged rather than thrown, and the count reached so far is returned, which is zero if
        /// the failure came before the loop.
        /// </summary>
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            // -1 is a placeholder: when perSessionOnly is true it is overwritten before any
            // comparison, and when it is false it is never read.
            int sessionID = -1;
            bool checkSessionID = perSessionOnly;

            Process[] procs;
            int numInstances = 0;

            try
            {
                // Path.GetFileNameWithoutExtension drops only the last extension, so a host
                // started as MyApp.vshost.exe gives MyApp.vshost; the next step trims the
                // 7-character ".vshost" suffix to leave MyApp.
                string procName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
                if (procName.EndsWith(".vshost"))
                {
                    procName = procName.Substring(0, procName.Length - 7);
                }

                if (checkSessionID)
                {
                    Process p = Process.GetCurrentProcess();
                    // The session is read once, so every candidate process is compared against the
                    // same value.
                    sessionID = p.SessionId; //on Vista/Win7, session IDs are 1 or higher.
                }

                procs = Process.GetProcesses();
                for (int i = 0; i < procs.Length; i++)
                {
                    Process proc = procs[i];
                    // Passing true as the third argument ignores case, so a process named MYAPP
                    // matches procName MyApp.
                    bool found = (String.Compare(proc.ProcessName, procName, true) == 0);
                    if (found)
                    {
                        if (perSessionOnly == true)
                        {
                            // Example: if the caller is in session 2 and matching processes run in
                            // sessions 1 and 2, only those in session 2 are counted.
                            if (sessionID == proc.SessionId)
                            {
                                numInstances++;
                            }
                        }
                        else
                        {
                            numInstances++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmDiagnostics.LogError(1, 680, Strings.CantGetNumOfProcess, Strings.zstring4Space.JoinCo(ex));
            }
            return numInstances;
        }

        /// <summary>
        /// Returns the processes whose name matches the current executable, using the same name
        /// derivation as the counting method but with no session filter. When nothing matches, the
        /// result is null, so callers must check for null before using the array.
        /// </summary>
        public virtual Process[] GetRunningInstances()
        {
            List<Process> list = new List<Process>();
            Process[] procs;
            Process[] result = new Process[1];

            try
            {
                string procName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
                if (procName.EndsWith(".vshost"))
                {
                    procName = procName.Substring(0, procName.Length - 7);
                }

                procs = Process.GetProcesses();
                for (int i = 0; i < procs.Length; i++)
                {
                    Process proc = procs[i];
                    bool found = (String.Compare(proc.ProcessName, procName, true) == 0);
                    if (found)
                    {
                        list.Add(proc);
                    }
                }

                if (list.Count > 0)
                {
                    result = list.ToArray();
                    System.Array.Resize(ref result, list.Count);
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                QlmDiagnostics.LogError(1, 681, Strings.CantGetNumOfProcess, Strings.zstring4Space.JoinCo(ex));
            }
            return result;

        }

        /// <summary>
        /// Checks out a license for offline use until offlineExpiryDate. It returns true only when
        /// the response text parses into an offline license. The activation key is encrypted before
        /// it is sent, and the URL decides which service binding is used. errorMessage starts empty
        /// and is filled in by the parsing step. Only WebException is caught here, so other
        /// exceptions from the checks or the service call reach the caller.
        /// </summary>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            string fileContents = string.Empty;

            bool result = false;

            ILicenseInfo licInfo;
            bool success;

            try
            {
                // The license and URL checks run before any request is built, so if either throws,
                // no network call is made.
                this.CheckLicense();

                this.ValidateWebServiceUrl(webServiceUrl);

                string encryptedKey = wsUtils.EncryptString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (this.IsUsingWsDualHttpBinding(webServiceUrl))
                {
                    QlmLicenseLib.QlmWebServiceDualHttp.QlmService qlmDualHttpService = this.CreateQlmWebServiceDualHttp(webServiceUrl);
                    fileContents = this.CheckOutForOfflineUsageDualHttp(qlmDualHttpService, encryptedKey, computerID, offlineExpiryDate);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = this.CreateQlmWebService(webServiceUrl, this.WebServiceTimeout, enableSoapExtension);
                    // .Result blocks the calling thread until the asynchronous SOAP call finishes.
                    // A fault raised there arrives wrapped in an AggregateException, which the
                    // WebException handler below does not catch.
                    fileContents = qlmService.CheckOutForOfflineUsage2Async(QlmWebServiceUtils.soapExtension, encryptedKey, computerID, offlineExpiryDate).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // On a WebException, CheckWebException supplies the text, which is then parsed
                // below in the same way as a server reply.
                fileContents = this.CheckWebException(Strings.CheckOutForOfflineUsage, ex, webServiceUrl);
            }

            // The parsed license lands in a local object, so only the bool result and errorMessage
            // reach the caller.
            licInfo = QlmLicenseLib.QlmNamespace.CreateLicenseInfo();
            success = this.RetrieveOfflineLicenseFromResponseString(fileContents, ref licInfo, ref errorMessage);
            if (success)
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Returns true for the nine activation types, which are the same nine that the static
        /// IsAnActivationLicense accepts; every other value gives false.
        /// </summary>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            bool result = false;

            switch (licenseType)
            {
                case ELicenseType.Activation:
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.TrialActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.SubscriptionCloudActivation:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns true only for PermanentGeneric and TrialGeneric. Every other value reaches
        /// false, either through an explicit false case or through default.
        /// </summary>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            bool result = false;


            switch (licenseType)
            {
                case ELicenseType.Activation:
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.TrialActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.SubscriptionCloudActivation:
                    result = false;
                    break;
                case ELicenseType.Permanent:
                case ELicenseType.PermanentFloating:
                case ELicenseType.Trial:
                case ELicenseType.TrialFloating:
                case ELicenseType.Subscription:
                case ELicenseType.SubscriptionFloating:
                case ELicenseType.PermanentCloud:
                case ELicenseType.TrialCloud:
                case ELicenseType.SubscriptionCloud:
                    result = false;
                    break;
                case ELicenseType.PermanentGeneric:
                case ELicenseType.TrialGeneric:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This method checks if a license type is one of the activation types
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            bool result = false;

            // The explicit false cases and the default branch give the same result, so any value
            // outside the nine activation types returns false.
            switch (licenseType)
            {
                case ELicenseType.None:
                case ELicenseType.Permanent:
                case ELicenseType.Subscription:
                case ELicenseType.Trial:
                case ELicenseType.PermanentFloating:
                case ELicenseType.TrialFloating:
                case ELicenseType.SubscriptionFloating:
                case ELicenseType.PermanentCloud:
                case ELicenseType.TrialCloud:
                case ELicenseType.SubscriptionCloud:
                case ELicenseType.PermanentFloatingGeneric:
                case ELicenseType.TrialFloatingGeneric:
                case ELicenseType.PermanentGeneric:
                case ELicenseType.TrialGeneric:
                case ELicenseType.PermanentCloudGeneric:
                case ELicenseType.TrialCloudGeneric:
                    result = false;
                    break;
                case ELicenseType.Activation:
                case ELicenseType.SubscriptionActivation:
                case ELicenseType.TrialActivation:
                case ELicenseType.PermanentFloatingActivation:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.SubscriptionFloatingActivation:
                case ELicenseType.PermanentCloudActivation:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.SubscriptionCloudActivation:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }


        /// <summary>
        /// This method clears key validation results
        /// </summary>
        public void ClearValidationResults()
        {
            netLicenseMgr.ClearValidationResults();
        }

        /// <summary>
        /// Calls DeleteKeys once for each store in turn (file, registry, then the common data
        /// file), setting StoreKeys before each call.
        /// </summary>
        public void DeleteAllKeys()
        {
            EStoreKeysTo savedStoreKeys = this.StoreKeys;
            try
            {
                // An exception at any stage is swallowed and the remaining stores are skipped; for
                // example, a failure on the registry stage leaves the common data file untouched.
                this.StoreKeys = EStoreKeysTo.EFile;
                this.DeleteKeys();

                this.StoreKeys = EStoreKeysTo.ERegistry;
                this.DeleteKeys();

                this.StoreKeys = EStoreKeysTo.EFileCommonData;
                this.DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                // Restoring the value in finally leaves the instance's StoreKeys setting as the
                // caller had it, even when a deletion throws.
                this.StoreKeys = savedStoreKeys;
            }
        }

        /// <summary>
        /// Use this method to clear all computer0id keys such as license keys, activation keys, key prefixes etc
        /// </summary>
        public void DeleteComputerKeys()
        {
            // Receives the out value from GetKeys, which is discarded.
            string dummy;

            // Follows the same store-switching pattern as DeleteAllKeys, calling GetKeys with the
            // same arguments against the file, registry and common data stores. An exception skips
            // the stores not yet visited and is swallowed.
            EStoreKeysTo savedStoreKeys = this.StoreKeys;
            try
            {
                this.StoreKeys = EStoreKeysTo.EFile;
                this.GetKeys(false, true, false, false, out dummy);

                this.StoreKeys = EStoreKeysTo.ERegistry;
                this.GetKeys(false, true, false, false, out dummy);

                this.StoreKeys = EStoreKeysTo.EFileCommonData;
                this.GetKeys(false, true, false, false, out dummy);
            }
            catch
            {
            }
            finally
            {
                this.StoreKeys = savedStoreKeys;
            }

        }

        /// <summary>
        /// Does nothing unless publishAnalytics is set. If the analytics helper has no stored
        /// computer key, it publishes a new record and stores the key the server returns; otherwise
        /// it updates the record under the stored key. Errors are logged and written to Trace,
        /// never rethrown.
        /// </summary>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            if (publishAnalytics)
            {
                try
                {
                    QlmDiagnostics.LogInformational(4, 225, Strings.PublishingAnalytics, Strings.zstring2UsingComputerIDAnd.JoinCo(activationKey, computerKey, computerID));

                    string errorMessage = null;

                    QlmAnalytics srvAnalytics = GetQlmAnalytics();
                    // errorMessage is passed by ref, so the same variable can carry an error from
                    // this lookup, from a publish, or from storing the key.
                    string computerKeyResult = srvAnalytics.GetComputerKey(ref errorMessage);

                    // The key check uses computerKey when it is non-empty and otherwise falls back
                    // to activationKey; for example, with computerKey "" and activationKey "A1",
                    // "A1" is checked.
                    string activationKeyOrComputerKey = string.IsNullOrEmpty(computerKey) ? activationKey : computerKey;
                    bool isActivationKeyOrPrefix = IsActivationKeyOrAPrefix(activationKeyOrComputerKey);

                    QlmDiagnostics.LogInformational(4, 230, Strings.PublishingAnalytics, Strings.CantHaveTrialKeys.JoinCo(computerKeyResult));

                    if (string.IsNullOrEmpty(computerKeyResult))
                    {
                        QlmDiagnostics.LogInformational(4, 475, Strings.PublishingAnalytics, Strings.PublishingNewAnalytics.JoinCo());

                        // computerKeyResult is passed by ref and receives the new key on success.
                        // StoreComputerKey then persists it, so the next call finds a stored key
                        // and takes the update branch.
                        bool newAnalyticsPublished = srvAnalytics.PublishNewAnalytics(this.ComputerKey, srvAnalytics.MachineID, Environment.MachineName, computerID, activationKey, computerKey, isActivationKeyOrPrefix, this.HostInfo, this.ClientVersion, this.ClientPlatform, customData1, customData2, customData3, ref computerKeyResult);

                        if (newAnalyticsPublished)
                        {
                            QlmDiagnostics.LogInformational(4, 485, Strings.PublishingAnalytics, Strings.zstring2ForProductKey.JoinCo(computerKeyResult));
                            srvAnalytics.StoreComputerKey(computerKeyResult, ref errorMessage);
                        }
                        else
                        {
                            QlmDiagnostics.LogInformational(1, 490, Strings.PublishingAnalytics, Strings.zstring2.JoinCo(errorMessage));
                        }
                    }
                    else
                    {
                        QlmDiagnostics.LogInformational(4, 480, Strings.PublishingAnalytics, Strings.zstring1UpdatingAnalytics.JoinCo(computerKeyResult));

                        // The stored key identifies the existing record. A false result is only
                        // logged, and the caller is not told about it.
                        bool analyticsUpdated = srvAnalytics.UpdateAnalytics(computerKeyResult, this.ComputerKey, srvAnalytics.MachineID, Environment.MachineName, computerID, activationKey, computerKey, isActivationKeyOrPrefix, this.HostInfo, this.ClientVersion, this.ClientPlatform, customData1, customData2, customData3);

                        if (analyticsUpdated)
                        {
                            QlmDiagnostics.LogInformational(4, 500, Strings.PublishingAnalytics, Strings.zstring1AnalyticsUpdated.JoinCo(computerKeyResult));
                        }
                        else
                        {
                            QlmDiagnostics.LogInformational(1, 505, Strings.PublishingAnalytics, Strings.FailedToUpdateAnalytics.JoinCo());
                        }
                    }

                }
                catch (Exception ex)
                {
                    QlmDiagnostics.LogError(1, 240, Strings.PublishingAnalytics, Strings.zstring4ProductKey.JoinCo(ex.Message));
                    // The message goes to any Trace listeners in addition to the diagnostic log.
                    Trace.WriteLine(ex.Message);
                }
            }
        }
    }
}
