using System;
using System.Diagnostics;
using System.Reflection;
using CyreRen.Properties;

namespace QlmLicenseLib;

/// <summary>
/// Primary class for licensing.
/// </summary>
public partial class QlmLicense
{
    #region Timer Callback Handler

    /// <summary>
    /// Called periodically to check if the offline period has exceeded.
    /// </summary>
    /// <remarks>
    /// If the offline period has been exceeded, this method will take action depending on
    /// the value of <see cref="OfflinePeriodExceededAction" />:.
    /// <list>
    /// <item>
    /// <description>
    /// <see cref="EOfflinePeriodExceededAction.DoNothing" />:
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// <see cref="EOfflinePeriodExceededAction.FireEvent" />:
    /// Fires the offline period exceeded event,
    /// allowing you to define your own custom action.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// <see cref="EOfflinePeriodExceededAction.ThrowException" />:
    /// Throw an exception.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// <see cref="EOfflinePeriodExceededAction.ExitApp" />:
    /// Exit the host application.
    /// </description>
    /// </item>
    /// </list>
    /// </remarks>
    public void QlmTimerEvent(object stateInfo)
    {
        var oldInTimerCallBack = false;

        try
        {
            EventLogger.Log(TraceLevel.Verbose, 570, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(186361), ClientDays, OfflinePeriodExceededAction, OfflinePeriod));

            // Prevent re-entrant calling
            // This can happen if the application's OfflineExceeded event handler calls a method, 
            // such as a MessageBox.Show, that pumps messages, 
            // which can cause the timer to re-enter this callback
            if (inTimerCallback)
            {
                // This must be set before returning so the finally block keeps the flag set for
                // the outer call that is still running.
                oldInTimerCallBack = true;
                EventLogger.Log(TraceLevel.Verbose, 590, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(185878)));
                return;
            }

            // The flag is set only after the re-entrancy check, so a nested call never clears it.
            inTimerCallback = true;

            string licenseKey = string.Empty;
            string hexDateTime = string.Empty;

            // Check if we have an offline period. If not, then we have an online license, and nothing to do.
            if (HasOfflinePeriod())
            {
                // Get the offline license values so the offline period expiry date can be checked.
                GetOfflineLicenseInfo(out licenseKey, out hexDateTime);

                if (string.IsNullOrEmpty(licenseKey) && string.IsNullOrEmpty(hexDateTime))
                {
                    EventLogger.Log(TraceLevel.Error, 575, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(186042)));
                    return;
                }

                if (!string.IsNullOrEmpty(hexDateTime) && string.IsNullOrEmpty(computerID))
                {
                    // Without a computer ID the stored date is dropped, so the date check and
                    // revalidation below use the license key alone.
                    hexDateTime = string.Empty;
                    EventLogger.Log(TraceLevel.Warning, 760, MessageKeys.Resolve(186273), MessageKeys.Resolve(186109));
                }

                // Check how long the time has elapsed since the offline license was validated.
                var code = ValidateDate(licenseKey, hexDateTime);
                // A result of -1 means the offline period has not been exceeded. DoNothing skips
                // revalidation entirely, so no action or event is ever taken for it.
                if (code != -1 && OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                {
                    // The action is taken only when offline revalidation fails. A successful
                    // revalidation just logs.
                    if (!ValidateOffline(string.Empty, licenseKey, hexDateTime, this.computerID, out var serverErrorCode, out var errorMessage))
                    {
                        EventLogger.Log(TraceLevel.Warning, 580, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(184748), OfflinePeriodExceededAction));

                        // offline period exceeded. Take the action defined in OfflinePeriodExceededAction.
                        var exitApp = offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApp;

                        if (exitApp)
                        {
                            EventLogger.Log(TraceLevel.Warning, 581, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(184790)));
                            // Exit code 4 marks an exceeded offline period. The return only
                            // matters if Exit comes back.
                            ExitHandler.Exit(4);
                            return;
                        }

                        if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                        {
                            EventLogger.Log(TraceLevel.Warning, 582, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(184369)));
                            // This exception is raised inside the try, so the catch below handles
                            // it and it does not reach the timer's caller.
                            throw new Exception(errorMessage);
                        }

                        if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                        {
                            EventLogger.Log(TraceLevel.Verbose, 583, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(184341)));

                            var eventArgs = new OfflinePeriodExceeded_EventArgs
                            {
                                ErrorMessage = errorMessage,
                                ServerErrorCode = serverErrorCode,
                                Status = LicenseStatus
                            };

                            // The event handler takes precedence over the callback, and at most
                            // one of them is invoked. If neither is set, the FireEvent action has
                            // no effect.
                            if (offlinePeriodExceededHandler != null)
                            {
                                offlinePeriodExceededHandler(this, eventArgs);
                            }
                            else if (offlinePeriodExceededCallack != null)
                            {
                                // The callback takes its arguments by ref, so it needs a variable
                                // of the interface type rather than the concrete instance.
                                IOfflinePeriodExceeded_EventArgs callbackArgs = eventArgs;
                                offlinePeriodExceededCallack(ref callbackArgs);
                            }
                        }
                    }
                    else
                    {
                        EventLogger.Log(TraceLevel.Verbose, 571, MessageKeys.Resolve(186273), string.Format(MessageKeys.Resolve(184439)));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SelfHolder0332.Handle(ExceptionFormatter.Format(ex));
        }
        finally
        {
            // Restores the flag captured on entry. A re-entrant call leaves it true so the outer
            // call still owns it, and the outer call clears it when it finishes.
            inTimerCallback = oldInTimerCallBack;
        }
    }

    #endregion

    #region Error Code Handler

    /// <summary>
    /// Returns the predefined error message for the specified status value. Error messages are defined in the
    /// resources.
    /// </summary>
    /// <param name="licenseKey">License key.</param>
    /// <param name="status">A value that indicates the error for which an error message is required.</param>
    /// <returns>An error message associated with the specified error status </returns>
    public string GetErrorMessage(string licenseKey, int status)
    {
        string errMsg = string.Empty;

        // The order of these tests sets priority, and only the first matching bit picks the
        // message. For example, status 20 (16 | 4) yields Error_2, not a trial message. A status
        // with none of the listed bits returns an empty string.
        if ((status & 16) != 0)
        {
            errMsg = string.Format(Resources.Error_2, licenseKey);
        }
        else if ((status & 32) != 0)
        {
            errMsg = string.Format(Resources.Error_3, licenseKey);
        }
        else if ((status & 256) != 0)
        {
            errMsg = string.Format(Resources.Error_4, licenseKey);
        }
        else if ((status & 512) != 0)
        {
            errMsg = string.Format(Resources.Error_5, licenseKey);
        }
        else if ((status & 4) != 0)
        {
            // Bit 4 with bit 64 means the trial has expired or the date looks tampered. Bit 4
            // alone reports how many days have been used.
            if ((status & 64) != 0)
            {
                if (EvaluationPeriod != -1 &&
                    (IsDateTampered(ExpiryDate) || DateRangeChecker.IsAfter(netLicenseMgr.CurrentDate, ExpiryDate)))
                {
                    // The result can be zero or negative when the days used reach or pass the
                    // evaluation period. For example, 30 - 32 gives -2.
                    var remainingDays = EvaluationPeriod - EvaluationPeriodUsed;

                    errMsg = string.Format(Resources.Error_TrialTampered, EvaluationPeriod, productName, remainingDays);
                }
                else
                {
                    var format = Resources.Error_7;
                    var expiryDate = ExpiryDate;
                    errMsg = string.Format(format, expiryDate.ToShortDateString());
                }
            }
            else
            {
                errMsg = string.Format(Resources.Error_8, productName, EvaluationPeriodUsed);
            }

            // Bit 128 replaces whatever message was built for bit 4 above.
            if ((status & 128) != 0)
            {
                errMsg = string.Format(Resources.Error_10, productName, productName);
            }
        }
        else if ((status & 128) != 0)
        {
            errMsg = string.Format(Resources.Error_10, productName, productName);
        }
        else if ((status & 8) != 0)
        {
            errMsg = string.Format(Resources.Error_6, licenseKey);
        }
        else if ((status & 1024) != 0)
        {
            // The format comes from elsewhere and takes the product name twice with the license
            // file path between them.
            errMsg = string.Format(InstanceHolder404.GetFormat(), productName, LicenseFilePath, productName);
        }

        return errMsg;
    }

    #endregion

    /// <summary>
    /// Checks whether the name of the entry assembly matches one of the known host names.
    /// </summary>
    private bool HasSuspiciousEntryAssembly()
    {
        var entryName = string.Empty;
        var entryAssembly = Assembly.GetEntryAssembly();

        // With no entry assembly, or no value for it, the name stays empty and is matched against
        // the list as an empty string.
        if (entryAssembly != null && SelfHolder1862.GetValue(entryAssembly) != null)
        {
            entryName = SelfHolder291.GetText(SelfHolder1862.GetValue(entryAssembly));
            entryName = StringNormalizer.Normalize(entryName);
        }

        // Each candidate is resolved at call time, and any single match is enough.
        return SelfHolder310.Matches(entryName, MessageKeys.Resolve(185090))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185265))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185260))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185220))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185335))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185305))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185300))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(185286))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(184856))
            || SelfHolder310.Matches(entryName, MessageKeys.Resolve(184854));
    }

    #region Protected Members

    /// <summary>
    /// Displays a nag dialog to the user.
    /// </summary>
    protected void DisplayNagDialog()
    {
    }

    #endregion

    /// <summary>
    /// Determines whether the nag dialog should be shown.
    /// </summary>
    private bool ShouldShowNagDialog()
    {
        // Design, service and silent modes never show the dialog, and the debugger probes are
        // skipped for them.
        if (IsDesignMode() || IsServiceMode() || IsSilentMode())
        {
            return false;
        }

        var nativeDebugger = false;
        // Native debugger probes run only where they are supported. Otherwise both native results
        // stay false.
        if (InstanceHolder410.IsSupported())
        {
            nativeDebugger = IsNativeDebuggerPresent();
        }

        var managedDebugger = IsManagedDebuggerAttached();

        var process = IdentifierSource.GetCurrentProcess();
        var remoteDebugger = false;
        if (InstanceHolder410.IsSupported())
        {
            // The handle comes from the current process, so this checks whether a debugger is
            // attached to this process.
            CheckRemoteDebuggerPresent(process.Handle, ref remoteDebugger);
        }

        EventLogger.Log(TraceLevel.Verbose, 435, MessageKeys.Resolve(184924), string.Format(MessageKeys.Resolve(184910), nativeDebugger, managedDebugger, remoteDebugger));

        // Suppression is checked after logging, so the debugger state is recorded even when the
        // dialog is suppressed.
        if (IsNagDialogSuppressed())
        {
            return false;
        }

        // The remote debugger result is only logged and does not affect the decision.
        return (nativeDebugger | managedDebugger) || IsNagDialogRequired();
    }

    /// <summary>
    /// Checks whether the current process is one of the blocked development environments.
    /// </summary>
    private bool IsRunningInBlockedIde()
    {
        try
        {
            var process = IdentifierSource.GetCurrentProcess();
            if (process != null)
            {
                // Lowercasing here is redundant with the case-insensitive compare below. Names are
                // compared whole, so an entry must match the process name exactly, with no
                // extension.
                var processName = process.ProcessName.ToLower();
                var ideEnvironments = IDE_ENVIRONMENTS;

                for (var index = 0; index < ideEnvironments.Length; index++)
                {
                    if (string.Compare(ideEnvironments[index], processName, true) == 0)
                    {
                        return true;
                    }
                }
            }
        }
        catch
        {
        }

        // Any failure while reading the process, including a null list, is treated as not blocked.
        return false;
    }

    /// <summary>
    /// Checks whether the current process is one of the allowed development environments.
    /// </summary>
    private bool IsRunningInAllowedIde()
    {
        try
        {
            var process = IdentifierSource.GetCurrentProcess();
            if (process != null)
            {
                var processName = process.ProcessName.ToLower();
                EventLogger.Log(TraceLevel.Verbose, 525, MessageKeys.Resolve(191772), string.Format(MessageKeys.Resolve(191867), processName));

                var allowedEnvironments = ALLLOWED_IDE_ENVIRONMENTS;

                for (var index = 0; index < allowedEnvironments.Length; index++)
                {
                    var environment = allowedEnvironments[index];
                    if (string.Compare(environment, processName, true) == 0)
                    {
                        EventLogger.Log(TraceLevel.Verbose, 530, MessageKeys.Resolve(191772), string.Format(MessageKeys.Resolve(191840), environment));
                        return true;
                    }
                }
            }
        }
        catch
        {
        }

        // Failures here are treated as not allowed, the same as no match.
        return false;
    }
}
