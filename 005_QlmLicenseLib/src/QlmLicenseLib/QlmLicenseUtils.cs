/*
 * Holds licensing helpers that share the instance's key-storage setting and its service
 * configuration: counting and listing processes that share this program's name, checking out a
 * license for offline use, sorting license types, erasing keys from each storage location and
 * sending analytics to a license server. The two key-deletion methods switch the instance's
 * storage option for each location and put the old one back afterwards. Most methods log failures
 * through DiagnosticLogger and return a default value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

namespace QlmLicenseLib {
    public partial class QlmLicense : IQlmLicense, IDisposable {
        /// <summary>
        /// Counts running processes whose name matches the name built from the first element of
        /// ApplicationArguments.Get(). When perSessionOnly is true, only matches in the current
        /// process's session count. For example, with three matches of which two share the caller's
        /// session, the result is 2 with perSessionOnly and 3 without. If an exception occurs, it
        /// is logged and the count reached so far is returned, which is 0 if it happened before the
        /// loop.
        /// </summary>
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly) {
            int sessionId = -1;
            bool perSession = false;
            var prcCount = 0;
            try {
                Process[] allProcesses;
                var targetProcName = AssemblyNameFormatter.Format(ApplicationArguments.Get()[0]);
                targetProcName = BaseFileNameGetter.GetBaseFileName(targetProcName);
                bool doSessionCheck;

                perSession = perSessionOnly;

                // sessionId is read only in per-session mode; otherwise it stays -1 and is never
                // compared.
                if (perSession)
                    sessionId = ProcessIdentity.GetSessionId(CurrentProcessSource.GetCurrentProcess());

                allProcesses = RunningProcessCatalog.GetProcesses();
                for (var i = 0; i < allProcesses.Length; i++) {
                    Process proc = allProcesses[i];
                    // Reset on every iteration so one process's session result cannot carry over
                    // to the next.
                    doSessionCheck = false;
                    // A compare result of 0 is treated as a name match; only matching processes
                    // reach the session logic.
                    if (StringComparer.Compare(ProcessNameReader.GetName(proc), targetProcName, true) == 0) {
                        if (perSession)
                            doSessionCheck = sessionId == ProcessIdentity.GetSessionId(proc);

                        if (perSession) {
                            if (doSessionCheck)
                                prcCount++;
                        } else {
                            prcCount++;
                        }
                    }
                }
            } catch (Exception ex) {
                DiagnosticLogger.LogMessage(1, 680, "GetNumberOfRunningInstancesEx1", "Exception: " + ExceptionMessageFormatter.GetMessage(ex));
            }
            return prcCount;
        }

        /// <summary>
        /// Gathers the same name-matched processes as GetNumberOfRunningInstancesEx1, but ignores
        /// sessions.
        /// </summary>
        public virtual Process[] GetRunningInstances() {
            try {
                var targetProcName = AssemblyNameFormatter.Format(ApplicationArguments.Get()[0]);
                targetProcName = BaseFileNameGetter.GetBaseFileName(targetProcName);
                List<Process> procs = ProcessListFactory2.Create();
                Process[] allProcesses = RunningProcessCatalog.GetProcesses();

                for (var i = 0; i < allProcesses.Length; i++) {
                    Process proc = allProcesses[i];
                    if (StringComparer.Compare(ProcessNameReader.GetName(proc), targetProcName, true) == 0) {
                        ProcessListAppender.Add(procs, proc);
                    }
                }

                // Returns null rather than an empty array when nothing matches, so callers must
                // check for null.
                return ProcessListCounter.Count(procs) > 0 ? ProcessListLookup.ToArray(procs) : null;

            } catch (Exception ex) {
                DiagnosticLogger.LogMessage(1, 681, "GetRunningInstances", "Exception: " + ExceptionMessageFormatter.GetMessage(ex));
            }
            // Also reached after a logged exception, so null can mean no match or a failure.
            return null;
        }

        /// <summary>
        /// Downloads a license for offline usage until the date specified.
        /// </summary>
        /// <param name="webServiceUrl">The license server url or accesspoint code or central license server url</param>
        /// <param name="activationKey">The activation key to use.</param>
        /// <param name="computerID">computer ID to use instead of the computers current hardware ID</param>
        /// <param name="offlineExpiryDate">when the offline license will expire.</param>
        /// <param name="errorMessage">error message returned when not successful</param>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage) {
            // The license text comes from one of two service paths and always goes through
            // LicenseResponseParser, which sets the return value and errorMessage. Only
            // WebException is caught here; any other exception from the setup or service calls
            // goes to the caller.
            var signedEncryptedXmlLicense = string.Empty;
            errorMessage = string.Empty;
            var success = false;
            try {
                LicenseSessionStarter.Start(this);
                ServiceConfigurer.Configure(this, webServiceUrl);
                var text = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetComputerKey(wsUtils), encryptionEncoding);
                // When UsesNewEndpoint is true, OfflineKeyBuilder gets the license from the
                // resolved endpoint; otherwise a SOAP client is created and the license is read
                // from the response field of the activation reply.
                if (ServiceAvailabilityChecker.UsesNewEndpoint(this, webServiceUrl)) {
                    signedEncryptedXmlLicense = OfflineKeyBuilder.Build(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), text, computerID, offlineExpiryDate);
                } else {
                    QlmWebService.QlmService port = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    signedEncryptedXmlLicense = ActivationResponseReader.Read(ActivationRequestBuilder2.Send(port, QlmWebServiceUtils.soapExtension, text, computerID, offlineExpiryDate)).response;
                }
            } catch (WebException ex) {
                // On a network failure, the text from ErrorMessageBuilder is handed to the parser
                // in place of a license, so the parser produces the failure result and the
                // message.
                signedEncryptedXmlLicense = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo lic = LicenseInfoFactory.Create();
            if (LicenseResponseParser.Parse(this, signedEncryptedXmlLicense, ref lic, ref errorMessage)) {
                success = true;
            }

            return success;
        }

        public bool IsActivationLicense(ELicenseType licenseType) {
            return ActivationLicenseChecker.IsActivationLicense(licenseType);
        }

        public bool IsGenericLicense(ELicenseType licenseType) {
            bool found;

            // True only for PermanentGeneric and Trial; every other value gives false.
            found = licenseType == ELicenseType.PermanentGeneric ||
                    licenseType == ELicenseType.Trial;

            if (!found)
                return false;
            return true;
        }

        public static bool IsAnActivationLicense(ELicenseType licenseType) {
            bool found;

            // Nine activation variants count: plain, subscription and trial, each also in floating
            // and cloud forms, plus permanent floating and permanent cloud. Any other value,
            // including the generic types, gives false.
            found = licenseType == ELicenseType.Activation ||
                    licenseType == ELicenseType.SubscriptionActivation ||
                    licenseType == ELicenseType.TrialActivation ||
                    licenseType == ELicenseType.PermanentFloatingActivation ||
                    licenseType == ELicenseType.TrialFloatingActivation ||
                    licenseType == ELicenseType.SubscriptionFloatingActivation ||
                    licenseType == ELicenseType.PermanentCloudActivation ||
                    licenseType == ELicenseType.TrialCloudActivation ||
                    licenseType == ELicenseType.SubscriptionCloudActivation;

            if (!found)
                return false;
            return true;
        }


        public void ClearValidationResults() {
            ValidationResultsCleaner.Clear(netLicenseMgr);
        }

        public void DeleteAllKeys() {
            // The current storage option is saved so the finally block can restore it even if a
            // deletion throws.
            EStoreKeysTo to = KeyStoreLocationSnapshot.GetStorageOption(this);
            try {
                // Keys are deleted in three locations in turn: file, registry, then common-data
                // file. Because DeleteKeys acts on the location currently set on this instance,
                // each SetStorageOption call must come before its delete.
                KeyStoreEraser.SetStorageOption(this, EStoreKeysTo.EFile);
                LicenseKeyEraser.DeleteKeys(this);

                KeyStoreEraser.SetStorageOption(this, EStoreKeysTo.ERegistry);
                LicenseKeyEraser.DeleteKeys(this);

                KeyStoreEraser.SetStorageOption(this, EStoreKeysTo.EFileCommonData);
                LicenseKeyEraser.DeleteKeys(this);
            }
            catch { }
            finally {
                KeyStoreEraser.SetStorageOption(this, to);
            }
        }

        public void DeleteComputerKeys() {
            // Shared by reference across the three calls, so a value set by one call is passed to
            // the next.
            string computerKey = null;
            EStoreKeysTo to = KeyStoreLocationSnapshot.GetStorageOption(this);
            try {
                KeyStoreEraser.SetStorageOption(this, EStoreKeysTo.EFile);
                // The same flag arguments are used for all three locations; only the storage
                // option changes between calls.
                ComputerKeyEraser.DeleteKeys(this, false, true, false, false, ref computerKey);

                KeyStoreEraser.SetStorageOption(this, EStoreKeysTo.ERegistry);
                ComputerKeyEraser.DeleteKeys(this, false, true, false, false, ref computerKey);

                KeyStoreEraser.SetStorageOption(this, EStoreKeysTo.EFileCommonData);
                ComputerKeyEraser.DeleteKeys(this, false, true, false, false, ref computerKey);
            }
            catch { }
            finally {
                // Restores the caller's storage option whatever happened in the try block.
                KeyStoreEraser.SetStorageOption(this, to);
            }
        }

        /// <summary>
        /// Publishes analytics/instrumentation data to the License Server hosting this Licensed Application
        /// </summary>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1,
                                             string customData2, string customData3) {
            QlmAnalytics analytics = null;
            string result, key = null;

            // Does nothing when analytics publishing is off for this instance.
            if (!publishAnalytics)
                return;

            try {
                DiagnosticLogger.LogMessage(4, 225, "PublishAnalyticsToServer", $"computerID: {computerID}");

                analytics = AnalyticsSessionFactory.Create(this);
                // The returned string picks the delivery route below: empty sends to the license
                // portal access point, non-empty is used as the access point URL. key is filled by
                // reference and used later on the portal route.
                result = ComputerKeyResolver.RequestAccessPointUrl(analytics, ref key);

                // The computer key is preferred; the activation key is used only when the computer
                // key is empty. The product id is a hash of whichever key is chosen.
                var keyToUse = VersionStringChecker.IsEmpty(computerKey) ? activationKey : computerKey;

                var productId = KeyHashCalculator.Calculate(keyToUse);

                DiagnosticLogger.LogMessage(4, 230, "PublishAnalyticsToServer",
                    $"Bad access point url: {result}");

                bool analyticsPublished;

                // Both routes send the same machine, key, proxy and version data plus the three
                // custom values, and differ only in the target and in how the outcome is handled.
                if (VersionStringChecker.IsEmpty(result)) {
                    DiagnosticLogger.LogMessage(4, 475, "PublishAnalyticsToServer",
                        "Delivering data to License Portal Access Point");

                    // result is passed by reference and holds the access point reported by the
                    // publisher after the call.
                    analyticsPublished = AnalyticsPublisher.Publish(analytics,
                        ComputerNameReader.GetName(this), ClientIdentityProvider.GetIdentity(analytics), ServerErrorDefaults.GetDefault(),
                        computerID, activationKey, computerKey, productId, ProxySettingsProvider.GetSettings(this),
                        MajorVersionProvider.GetVersion(this), MinorVersionProvider.GetVersion(this), customData1, customData2, customData3,
                        ref result);

                    if (analyticsPublished) {
                        DiagnosticLogger.LogMessage(4, 485, "PublishAnalyticsToServer",
                            $"Done. Analytics sent to License access point: {result}");
                        // Only a successful portal delivery saves the returned access point and
                        // key through ComputerKeyStorer; a failure is only logged.
                        ComputerKeyStorer.AnalyticsDeliveredToServer(analytics, result, ref key);
                    } else {
                        DiagnosticLogger.LogMessage(1, 490, "PublishAnalyticsToServer",
                            $"Failed to deliver Analytics. Using access point url: {key}");
                    }
                } else {
                    // The non-empty result from RequestAccessPointUrl is passed as the delivery
                    // target. Nothing is stored afterwards, whether or not delivery succeeds.
                    analyticsPublished = AnalyticsOfflinePublisher.Publish(analytics, result,
                        ComputerNameReader.GetName(this), ClientIdentityProvider.GetIdentity(analytics), ServerErrorDefaults.GetDefault(),
                        computerID, activationKey, computerKey, productId, ProxySettingsProvider.GetSettings(this),
                        MajorVersionProvider.GetVersion(this), MinorVersionProvider.GetVersion(this), customData1, customData2, customData3);

                    DiagnosticLogger.LogMessage(4, 480, "PublishAnalyticsToServer",
                        $"Delivering data to access point: {result}");

                    if (analyticsPublished) {
                        DiagnosticLogger.LogMessage(4, 500, "PublishAnalyticsToServer",
                            $"Done. Analytics sent to access point: {result}");
                    } else {
                        DiagnosticLogger.LogMessage(1, 505, "PublishAnalyticsToServer",
                            "Failed to deliver Analytics.");
                    }
                }
            } catch (Exception ex) {
                // Exceptions are logged twice, to the diagnostic log and to the error log, and are
                // not rethrown, so analytics failures never reach the caller.
                DiagnosticLogger.LogMessage(1, 240, "PublishAnalyticsToServer",
                    $"Exception: {ExceptionMessageFormatter.GetMessage(ex)}");
                ErrorLogger.LogError(ExceptionMessageFormatter.GetMessage(ex));
            }
        }
    }
}
