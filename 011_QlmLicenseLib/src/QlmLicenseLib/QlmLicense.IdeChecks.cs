/*
 * Holds several license-checking helpers that share instance state such as productName,
 * computerID, the offline-period action and the registered handlers. The timer callback first asks
 * the cache manager whether offline checking is enabled, reads the stored keys, and checks the
 * server only when an offline period is recorded and an action is configured. A failed server
 * check then exits the process, throws or notifies a handler. A separate routine turns a status
 * bit mask into a localized message, and private helpers compare the entry assembly name or the
 * current process name with fixed IDE lists and weigh debugger, service, remote-session and
 * offline flags.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using MelleVio;

namespace QlmLicenseLib
{
    /// <summary>
    /// QLM License Manager Class
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// The stateInfo argument is never read, so the method has the shape of a timer callback.
        /// Its inTimerCallback flag stops a second entry while an earlier call is still running.
        /// </summary>
        public void QlmTimerEvent(object stateInfo)
        {
            // Records whether this call found the flag already set, so the finally block leaves
            // the flag owned by the earlier call instead of clearing it.
            bool alreadyInCallback = false;

            try
            {
                QlmMessageLogger.LogMessage(4, 570, "QlmLicense", string.Format("QlmTimerEvent - action: {0}, product: {1}", offlinePeriodExceededAction, productName));

                if (inTimerCallback)
                {
                    alreadyInCallback = true;
                    QlmMessageLogger.LogMessage(4, 590, "QlmLicense", "QlmTimerEvent is already running.");
                    return;
                }

                // Set only after the re-entry test. Every return below still passes through the
                // finally block, which puts the flag back to false.
                inTimerCallback = true;

                string licenseKey = string.Empty;
                string prodKey = string.Empty;

                // With offline checking disabled, the method only logs and does nothing more.
                if (QlmDataCacheManager.EnableOfflineCheckerEnabledValue(this))
                {
                    LicenceManager.GetLicenceKey(this, ref licenseKey, ref prodKey);

                    // A key from either source is enough to go on. When both are empty there is
                    // nothing to check, so it returns.
                    if (string.IsNullOrEmpty(licenseKey) && string.IsNullOrEmpty(prodKey))
                    {
                        QlmMessageLogger.LogMessage(1, 575, "QlmLicense", "No license key found.");
                        return;
                    }

                    // A product key is dropped when no computerID is set, and only the license key
                    // goes to the later calls.
                    if (!string.IsNullOrEmpty(prodKey) && string.IsNullOrEmpty(computerID))
                    {
                        prodKey = string.Empty;

                        QlmMessageLogger.LogMessage(2, 760, "QlmLicense", "Please supply a product key with computer id - assuming that network license is used.");
                    }

                    int offlinePeriodDays = QlmDataCacheManager.GetOfflineDaysCached(this, licenseKey, prodKey);

                    // A cached value of -1 skips the server round trip, and so does the DoNothing
                    // action.
                    if (offlinePeriodDays != -1 && offlinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                    {
                        EServerErrorCode statusId;

                        string statusMessage;

                        // Passes an empty string as the first argument, as its inline note says.
                        // The returned status id and message feed the thrown exception or the
                        // event arguments below.
                        bool onlineCheckSucceeded = QlmDataCacheManager.CheckLicenseKeyPropertiesOnServer(this, string.Empty/*check only tsid remote token*/, licenseKey, prodKey, computerID, out statusId, out statusMessage);

                        // Only a failed server check triggers the configured action. A success is
                        // just logged at the else branch.
                        if (onlineCheckSucceeded == false)
                        {
                            QlmMessageLogger.LogMessage(2, 580, "QlmLicense", string.Format("Offline period has been exceeded. Action - {0}", offlinePeriodExceededAction));

                            bool exit = (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApp);

                            if (exit)
                            {
                                QlmMessageLogger.LogMessage(2, 581, "QlmLicense", "exit");
                                // Returns right after the terminate request, in case the process
                                // keeps running.
                                QlmError.TryToTerminateProcess(4);
                                return;
                            }

                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                            {
                                QlmMessageLogger.LogMessage(2, 582, "QlmLicense", "ThrowException");
                                // This exception is caught by the outer catch below and passed
                                // through the library's error handling.
                                throw new ApplicationException(statusMessage);
                            }

                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                            {
                                QlmMessageLogger.LogMessage(4, 583, "QlmLicense", "FireEvent");

                                var e = new OfflinePeriodExceeded_EventArgs();
                                e.CheckedOnlineStatusCode = statusId;
                                e.CheckedOnlineStatusMessage = statusMessage;
                                e.ProductsNeedsToBeActivatedInAGivenComputer = QlmDataCacheManager.IsProductsActivatedForComputer(this);

                                // The event handler wins over the callback delegate. If both are
                                // set, only the handler runs, and if neither is set nothing is
                                // notified.
                                if (offlinePeriodExceededHandler != null)
                                {
                                    offlinePeriodExceededHandler(this, e);
                                }
                                else if (offlinePeriodExceededCallack != null)
                                {
                                    IOfflinePeriodExceeded_EventArgs args = e;
                                    // The callback takes its arguments by ref through the
                                    // interface type, so a local of that type is passed instead of
                                    // e.
                                    offlinePeriodExceededCallack(ref args);
                                }
                            }
                        }
                        else
                        {
                            QlmMessageLogger.LogMessage(4, 571, "QlmLicense", "Offline period has been exceeded. Check failed on the network. Typical cause is a WCF timeout or because periodic online check was disabled (CheckIntervalDayValue==0)");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QlmError.HandleReThrow(QlmMisc.WriteExceptionToLogAndReturnInnerMostException(e));
            }
            finally
            {
                // If this call was rejected as re-entrant, the flag stays true. Otherwise it goes
                // back to false, whatever path led here.
                inTimerCallback = alreadyInCallback;
            }
        }

        /// <summary>
        /// Flags are tested in a fixed priority: 16, 32, 256, 512, then 4, 128, 8 and 1024. The
        /// first set flag picks the message, so a status of 16|512 gives only the invalid-license
        /// text. If none of these flags is set, it returns an empty string.
        /// </summary>
        public string GetErrorMessage(string licenseKey, int status)
        {
            string msg;

            if (0 != (16 & status))
            {
                msg = string.Format(RM.GetString("LicenseInvalid"), licenseKey);
            }
            else if (0 != (32 & status))
            {
                msg = string.Format(RM.GetString("LicenseCorrupted"), licenseKey);
            }
            else if (0 != (256 & status))
            {
                msg = string.Format(RM.GetString("LicenseRevoked"), licenseKey);
            }
            else if (0 != (512 & status))
            {
                msg = string.Format(RM.GetString("LicenseTrialExpired"), licenseKey);
            }
            else if (0 != (4 & status))
            {
                // Within the 4 branch, flag 64 picks one of two maintenance-expiry texts. Without
                // flag 64, ElapsedDays is formatted into the first maintenance text.
                if (0 != (64 & status))
                {
                    // Uses the trial-day form only when TrialDays is not -1 and either ExpiryDate
                    // has passed or the network manager reports a later expiry. Otherwise the lock
                    // date is shown.
                    if (TrialDays != -1 && (IsExpired(ExpiryDate) || netLicenseMgr.ExpiryDate > ExpiryDate))
                    {
                        // For example, TrialDays 30 and ElapsedDays 10 give 20 days left. The
                        // result can be negative once the elapsed days pass the trial days.
                        int daysLeft = TrialDays - ElapsedDays;

                        msg = string.Format(RM.GetString("LicenseExpiredMaint2"), TrialDays, productName/*product*/, daysLeft);
                    }
                    else
                    {
                        msg = string.Format(RM.GetString("LicenseExpiredMaintAfterLock"), ExpiryDate.ToShortDateString());
                    }
                }
                else
                {
                    msg = string.Format(RM.GetString("LicenseExpiredMaint1"), productName/*product*/, ElapsedDays);
                }

                // Flag 128 overwrites whichever maintenance message was built above, so status
                // 4|64|128 gives the locked text.
                if (0 != (128 & status))
                {
                    msg = string.Format(RM.GetString("LicenseLocked"), productName/*product*/, productName);
                }
            }
            else if (0 != (128 & status))
            {
                msg = string.Format(RM.GetString("LicenseLocked"), productName/*product*/, productName);
            }
            else if (0 != (8 & status))
            {
                msg = string.Format(RM.GetString("LicenseTampered"), licenseKey);
            }
            else if (0 != (1024 & status))
            {
                msg = string.Format(RM.GetString("MelleVio.Ex21"), productName/*app_name*/, CustomerEmail/*customer_email*/, productName);
            }
            else
            {
                msg = string.Empty;
            }

            return msg;
        }

        /// <summary>
        /// Determines if the entry assembly is one of the known IDE hosts.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the entry assembly name matches an IDE host
        /// </returns>
        private bool IsAllowedIdeHost()
        {
            // GetEntryAssembly can return null, for example when the entry point is unmanaged
            // code. In that case the name stays empty and no list entry matches it.
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetEntryAssembly();

            string asmName = string.Empty;

            if (asm != null && asm.GetName() != null)
            {
                asmName = asm.GetName().Name;
                asmName = asmName.Trim();
            }

            // Uses ordinal, case-sensitive equality against the trimmed simple name, so "devenv"
            // and "DevEnv.exe" need separate entries.
            return (asmName == "DevEnv.exe") ||
                   (asmName == "PrivateAssemblies") ||
                   (asmName == "SharpDevelop") ||
                   (asmName == "VisualStudio") ||
                   (asmName == "devenv") ||
                   (asmName == "UseParentAd.vshost, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") ||
                   (asmName == "SharpDevelop, Version=4.4.0.8703, Culture=neutral, PublicKeyToken=def456bed91080f9") ||
                   (asmName == "SharpDevelop, Version=2.1.0.1891, Culture=neutral, PublicKeyToken=def456bed91080f9") ||
                   (asmName == "SharpDevelop, Version=4.0.1.6698, Culture=neutral, PublicKeyToken=def456bed91080f9") ||
                   (asmName == "ICSharpCode.SharpDevelop, Version=5.1.0.5722, Culture=neutral, PublicKeyToken=def456bed91080f9");
        }

        /// <summary>
        /// Displays the nag dialog.
        /// </summary>
        protected void DisplayNagDialog()
        {
        }

        /// <summary>
        /// Determines whether the license check can be skipped for the current host environment.
        /// </summary>
        /// <returns>true if the process runs as a service, in a remote session or in an expired state</returns>
        private bool ShouldSkipLicenseCheck()
        {
            // An attached debugger, an attached profiler or debug mode rules out skipping before
            // any other test runs.
            if (Debugger.IsAttached || QlmMisc.IsProfilerAttached() || QlmMisc.IsDebugMode())
                return false;

            bool isService = false;

            // The service test runs only for an administrator, so for other users isService stays
            // false.
            if (QlmMisc.IsAdministrator())
                isService = QlmMisc.IsRunningAsService();

            bool isRemoteSession = QlmMisc.IsRemoteSession();

            Process p = Process.GetCurrentProcess();
            bool isElevated = false;

            // Elevation is read only for an administrator and is used only in the log line below.
            // It plays no part in the result.
            if (QlmMisc.IsAdministrator())
                QlmMisc.GetProcessElevation(p.Id, ref isElevated);

            QlmMessageLogger.LogMessage(4, 435, "SkipCheck", string.Format("service: {0} remote session: {1} elevated: {2}", isService, isRemoteSession, isElevated));

            // Offline mode rules out skipping. This test comes after the log line, so the
            // environment is still logged.
            if (OfflineMode)
                return false;

            // Skips when the process is a service or runs in a remote session, or when
            // IsExpiredState reports true.
            return (isService | isRemoteSession) || IsExpiredState();
        }

        /// <summary>
        /// checks if the process name matches one of the IDE_ENVIRONMENTS entries
        /// </summary>
        /// <returns>true if the process name is in the IDE list</returns>
        private bool MatchesIdeEnvironment()
        {
            // Any exception, such as one thrown while reading the process name, is swallowed and
            // treated as no match.
            try
            {
                Process p = Process.GetCurrentProcess();

                if (p != null)
                {
                    string processName = p.ProcessName.Trim();

                    foreach (string name in IDE_ENVIRONMENTS)
                    {
                        // The third argument makes the comparison ignore case, so list entries
                        // need not match the process name's casing.
                        if (string.Compare(name, processName, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Checks if the calling process is a pattern in the defined ALLLOWED_IDE_ENVIRONMENTS list
        /// </summary>
        /// <returns>true if the proces is one of the allowed IDE list</returns>
        private bool MatchesAllowedIdeEnvironment()
        {
            try
            {
                Process p = Process.GetCurrentProcess();

                if (p != null)
                {
                    string processName = p.ProcessName.Trim();

                    // Logs the trimmed process name before the list is searched, so the log shows
                    // what was compared even when nothing matches.
                    QlmMessageLogger.LogMessage(4, 525, "LicManager", string.Format("nameValue: {0}", processName));

                    foreach (string name in ALLLOWED_IDE_ENVIRONMENTS)
                    {
                        if (string.Compare(name, processName, true) == 0)
                        {
                            QlmMessageLogger.LogMessage(4, 530, "LicManager", string.Format("CheckIDEName: {0}", name));

                            return true;
                        }
                    }
                }
            }
            catch { }

            // Reached when no list entry matches or an exception was swallowed. The caller cannot
            // tell these two cases apart.
            return false;
        }
    }
}
