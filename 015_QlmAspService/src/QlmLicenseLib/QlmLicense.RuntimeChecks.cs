/*
 * Runs the license checks for this partial class: a periodic check of whether a license still
 * validates, user-facing error text built from status bit flags, checks for debuggers and
 * development hosts, and validation entry points that either throw or report failures.
 * QlmTimerEvent reads the stored key and custom ID, asks the server-side validator, and applies
 * the configured offline-period action when validation fails. ValidateLicense2 and
 * ThrowLicenseFailure share the sdkLicense field: an empty value takes the property-check path,
 * and any other value goes to ThrowLicenseFailure. ShouldShowNag combines CheckAssemblyAllowed,
 * native and managed debugger probes, and IsInIdeEnvironment.
 */
#pragma warning disable CS1591, SYSLIB1045
using System;
using System.Diagnostics;
using System.Reflection;
using QLM.Internal;
using QlmServerUtils;
using QLM.Logging;


namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// The stateInfo argument is not read. The inTimerCallback field guards against a second
		/// tick running while one is still in progress.
		/// </summary>
		public void QlmTimerEvent(Object stateInfo)
		{
			// On the reentry path this is true, so the finally block leaves inTimerCallback set.
			// On every other path it is false, so the flag is cleared after the pass.
			bool exitFlag = false;

			try
			{
				Log.WriteLine(LogLevel.TRACE, LOGHEADER, $"QlmTimerEvent Licensing timer A {Enabled}, {QlmPropertiesManager.QlmProperties_GetOfflinePeriodExceededAction(this)}, {computerID}");

				if (inTimerCallback)
				{
					exitFlag = true;
					Log.WriteLine(LogLevel.TRACE, LOGHEADER, $"QlmTimerEvent reentry not allowed.  Exiting");

					return;
				}
				inTimerCallback = true;

				if (!QlmDesignTimeProvider.IsDesignTime(this))
				{
					string licenseKey = string.Empty;
					string customID = string.Empty;

					// The key and custom ID are the ones stored on this instance. If both are
					// empty the method returns, and the finally block still clears the reentry
					// flag.
					QlmKeysManager.QlmKeysManager_Get(this, out licenseKey, out customID);
					if (string.IsNullOrEmpty(licenseKey) && string.IsNullOrEmpty(customID))
					{
						Log.WriteLine(LogLevel.ERROR, LOGHEADER, $"LicensingTimerEvent Both license key and custom ID are empty. Exiting.");

						return;
					}

					// Without a computer ID, a custom ID could not be matched on the server, so
					// only the license key is validated.
					if (!string.IsNullOrEmpty(customID) && string.IsNullOrEmpty(computerID))
					{
						customID = string.Empty;
						Log.WriteLine(LogLevel.WARNING, LOGHEADER, $"LicensingTimerEvent Custom ID is automatically set to ignored, license server does not know the internal computer ID.");
					}

					// The server is contacted only when the status is not -1 and the configured
					// action would actually do something.
					if (QlmServerUtils.QlmActionsManager.GetLicenseStatus(this, licenseKey, customID) != -1 &&
						QlmPropertiesManager.QlmProperties_GetOfflinePeriodExceededAction(this) != EOfflinePeriodExceededAction.DoNothing)
					{

						EServerErrorCode errorCode;
						string customerMessage;

						// The first argument is passed empty. A false result selects the action
						// from the offlinePeriodExceededAction field.
						if (!ValidateDetailsDevice(string.Empty, licenseKey,
							customID, computerID,
							out errorCode, out customerMessage))
						{
							Log.WriteLine(LogLevel.WARNING, LOGHEADER, $"LicensingTimerEvent Offline period exceeded, policy {QlmPropertiesManager.QlmProperties_GetOfflinePeriodExceededAction(this)}");

							if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.Terminate)
							{
								Log.WriteLine(LogLevel.WARNING, LOGHEADER, $"LicensingTimerEvent Exiting application after offline period exceed");

								// Ends the process with exit code 4.
								Environment.Exit(4);
							}
							else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
							{
								Log.WriteLine(LogLevel.WARNING, LOGHEADER, $"LicensingTimerEvent ThrowException after offline period exceed");

								// This throw happens inside the try, so the catch below receives
								// it and prints it for debugging.
								throw new Exception(customerMessage);
							}
							else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
							{
								Log.WriteLine(LogLevel.TRACE, LOGHEADER, $"LicensingTimerEvent FireEvent after offline period exceed");

								//Fire Event
								OfflinePeriodExceeded_EventArgs e;

								e = new OfflinePeriodExceeded_EventArgs();
								e.IsNetVersion = QlmPropertiesManager.QlmProperties_GetIsNetVersion(this);
								e.CustomerMessage = customerMessage;
								e.ErrorCode = errorCode;

								// Only one notification goes out: the event if it has subscribers,
								// otherwise the callback.
								if (afrl != null)
									afrl(this, e); //Fire Event
								else if (offlinePeriodExceededCallack != null)
								{
									IOfflinePeriodExceeded_EventArgs temp = e;
									// The callback takes its argument by ref as the interface
									// type, so a local of that type is passed.
									offlinePeriodExceededCallack(ref temp); //Fire callback
								}
							}
						}
						else
						{
							Log.WriteLine(LogLevel.TRACE, LOGHEADER, $"LicensingTimerEvent call to server were successful");
						}
					}
				}
			}
			catch (Exception e)
			{
				QlmSystem.DebugPrint(e.ToString());
			}
			finally
			{
				inTimerCallback = exitFlag;
			}
		}

		/// <summary>
		/// Checks the bits in a fixed priority and formats the message for the first match: 16, 32,
		/// 256, 512, 4, 128, 8, then 1024. For example, status 20 (16 plus 4) yields only the
		/// expired message. If no bit matches, the result is an empty string.
		/// </summary>
		public string GetErrorMessage(string licenseKey, int status)
		{
			var msg = string.Empty;
			int nagDays;

			//License expired
			if ((status & 16) != 0)
			{
				msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKLicenseExpired(), licenseKey);
			}
			//License counter exceeds
			else if ((status & 32) != 0)
			{
				msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKCounterExceeds(), licenseKey);
			}
			//License not found
			else if ((status & 256) != 0)
			{
				msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKNotLicensed(), licenseKey);
			}
			else if ((status & 512) != 0)
			{
				msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKMachineOverdueError(), licenseKey);
			}
			//General error
			else if ((status & 4) != 0)
			{
				// Bit 64 inside bit 4 chooses between offline messages. Without bit 64, the grace
				// message shows the nag period.
				if ((status & 64) != 0)
				{
					// The nag text is used when grace days are known (not -1) and either the nag
					// period is active or the current date is later than the offline expiry date.
					// Otherwise the offline expiry date is shown.
					if (QlmPropertiesManager.QlmProperties_GetGraceDaysRemaining(this) != -1 &&
						(QlmPropertiesManager.QlmProperties_IsInNagPeriod(this, QlmPropertiesManager.QlmProperties_GetOfflineExpiryDate(this)) ||
						 DateRangeChecker.IsLaterThan(netLicenseMgr.CurrentDate, QlmPropertiesManager.QlmProperties_GetOfflineExpiryDate(this))))
					{
						// For example, 10 grace days remaining and a nag period of 7 give nagDays
						// = 3.
						nagDays = QlmPropertiesManager.QlmProperties_GetGraceDaysRemaining(this) - QlmPropertiesManager.QlmProperties_GetNagPeriod(this);
						msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKNAGOfflineError(), QlmPropertiesManager.QlmProperties_GetGraceDaysRemaining(this), productName, nagDays);
					}
					else
					{
						DateTime d = QlmPropertiesManager.QlmProperties_GetOfflineExpiryDate(this);
						msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKOfflineError(), d.ToShortDateString());
					}
				}
				else
				{
					msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKGraceError(), productName, QlmPropertiesManager.QlmProperties_GetNagPeriod(this));
				}
				//Server error.
				if ((status & 128) != 0)
				{
					msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKError(), productName, productName);
				}
			}
			//Server error.
			else if ((status & 128) != 0)
			{
				msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKError(), productName, productName);
			}
			//Error: Right to use for this machine has been exceeded
			else if ((status & 8) != 0)
			{
				msg = string.Format(QlmErrorLookup.QlmErrorMessageHandler_GetSDKMIUOverdueError(), licenseKey);
			}
			else if ((status & 1024) != 0)
			{
				msg = string.Format(Locales.QlmErrorMessageHandler_GetSDKLockedToHost(), productName, QlmSecureApplication.QlmSecureApplication_GetDomainName(this), productName);
			}

			return msg;
		}

		/// <summary>
		/// Compares the entry assembly name in lowercase against a fixed set of host and build tool
		/// names. A null entry assembly leaves the name empty, so the result is false.
		/// </summary>
		private bool CheckAssemblyAllowed()
		{
			string currentProcessName = string.Empty;
			var assembly = Assembly.GetEntryAssembly();

			if (assembly != null && assembly.GetName() != null)
			{
				currentProcessName = assembly.GetName().Name!;
				currentProcessName = currentProcessName.ToLower();
			}

			if (currentProcessName == "dotnet") return true;
			if (currentProcessName == "dotnet.host") return true;
			if (currentProcessName == "codehost") return true;
			if (currentProcessName == "csi") return true;
			if (currentProcessName == "built-msbuild") return true;
			if (currentProcessName == "msbuildtaskhost") return true;
			if (currentProcessName == "msbuild") return true;
			if (currentProcessName == "msdeploy") return true;
			if (currentProcessName == "vshost") return true;
			if (currentProcessName == "devenv") return true;

			return false;
		}

		protected void DisplayNagDialog()
		{
		}

		/// <summary>
		/// Returns false for design mode, service processes, non-interactive sessions and allowed
		/// hosts. Otherwise it returns true if any debugger probe fires or the process is an IDE.
		/// </summary>
		private bool ShouldShowNag()
		{
			Process process = null;
			bool remoteDebuggerPresent = false;

			if (QlmCodeSnippets.IsDesignMode() || QlmCodeSnippets.IsServiceProcess() || QlmCodeSnippets.IsNonInteractive())
				return false;

			bool debuggerPresent = false;
			// The native probes run only on .NET Framework. Elsewhere debuggerPresent and
			// remoteDebuggerPresent stay false, and only Debugger.IsAttached is checked.
			if (QlmCodeSnippets.IsNETFramework())
				debuggerPresent = QlmNativeMethods.IsDebuggerPresent();
			bool debuggerAttached = Debugger.IsAttached;

			process = Process.GetCurrentProcess();
			remoteDebuggerPresent = false;
			if (QlmCodeSnippets.IsNETFramework())
				QlmNativeMethods.CheckRemoteDebuggerPresent(process.Handle, ref remoteDebuggerPresent);

			Log.WriteLine(LogLevel.TRACE, LOGHEADER, string.Format(ResourceStrings.GetMessage(504163), debuggerPresent, debuggerAttached, remoteDebuggerPresent));

			if (CheckAssemblyAllowed())
				return false;

			// The | operator binds tighter than ||, so the two local debugger flags are combined
			// first. remoteDebuggerPresent is only logged and does not affect the result.
			return debuggerPresent | debuggerAttached || IsInIdeEnvironment();
		}

		/// <summary>
		/// Matches the current process name against IDE_ENVIRONMENTS without regard to case. Any
		/// exception from the process lookup is swallowed, and the result is false.
		/// </summary>
		private bool IsInIdeEnvironment()
		{
			string name = string.Empty;
			int i;

#pragma warning disable CA1031
			try
			{
				Process process = Process.GetCurrentProcess();
				if (process != null)
				{
					string processName = process.ProcessName.ToLower();

					for (i = 0; i < IDE_ENVIRONMENTS.Length; i++)
					{
						name = IDE_ENVIRONMENTS[i];

						if (string.Compare(name, processName, true) == 0)
						{
							return true;
						}
					}
				}
			}
			catch
			{
			}
#pragma warning restore CA1031

			return false;
		}

		/// <summary>
		/// Works like IsInIdeEnvironment but uses ALLLOWED_IDE_ENVIRONMENTS. It also logs the
		/// process name and the entry that matched.
		/// </summary>
		private bool IsInAllowedIde()
		{
			string name = string.Empty;
			int i;

#pragma warning disable CA1031
			try
			{
				Process process = Process.GetCurrentProcess();
				if (process != null)
				{
					string processName = process.ProcessName.ToLower();
					Log.WriteLine(LogLevel.TRACE, LOGHEADER, string.Format(ResourceStrings.GetMessage(504245), processName));

					for (i = 0; i < ALLLOWED_IDE_ENVIRONMENTS.Length; i++)
					{
						name = ALLLOWED_IDE_ENVIRONMENTS[i];

						if (string.Compare(name, processName, true) == 0)
						{
							Log.WriteLine(LogLevel.TRACE, LOGHEADER, $"Evalulaton period has expired but usage is allowed from IDE {name}");

							return true;
						}
					}
				}
			}
			catch
			{
			}
#pragma warning restore CA1031

			return false;
		}

		/// <summary>
		/// Outside design time, throws a LicenseException carrying the message that CheckProperties
		/// filled in whenever the property check fails.
		/// </summary>
		private void ValidateLicenseState()
		{
			if (!QlmDesignTimeProvider.IsDesignTime(this))
			{
				string errorMessage = string.Empty;
				if (!QlmErrorMessageHandler.CheckProperties(QlmSdk.QlmSdk_InstanceAlwaysReturnsTrue(), ref errorMessage))
				{
					throw new LicenseException(errorMessage);
				}
			}
		}

		/// <summary>
		/// Passes true for throwOnError, so a validation failure surfaces as a LicenseException.
		/// The returned message is discarded.
		/// </summary>
		internal void ActivateLicense2(string accessPoint)
		{
			string errorMessage;
			ValidateLicense2(accessPoint, true, out errorMessage);
		}

		/// <summary>
		/// At design time this returns true with an empty message. With an empty sdkLicense, the
		/// result comes from the property check and IsValidated. Otherwise ThrowLicenseFailure
		/// either throws or returns, and in that case isValid stays true.
		/// </summary>
		internal bool ValidateLicense2(string accessPoint, bool throwOnError, out string errorMessage)
		{
			bool isValid = true;
			errorMessage = string.Empty;

			if (!QlmDesignTimeProvider.IsDesignTime(this))
			{
				var licenseCheck = QlmSdk.QlmSdk_InstanceAlwaysReturnsTrue();
				if (string.IsNullOrEmpty(sdkLicense))
				{
					if (QlmErrorMessageHandler.CheckProperties(licenseCheck, ref errorMessage))
					{
						isValid = licenseCheck.IsValidated();
						if (!isValid)
						{
							// Appends the calling assembly and application ID to whatever
							// CheckProperties wrote into errorMessage.
							errorMessage = errorMessage + string.Format(ResourceStrings.GetMessage(504295), QlmCallerChecker.QlmCallerChecker_GetCallingAssembly(licenseCheck), ApplicationIdProvider.GetApplicationId());
							Log.WriteLine(LogLevel.ERROR, LOGHEADER, errorMessage);

							if (throwOnError)
							{
								throw new QlmLicenseLib.LicenseException(errorMessage);
							}
							// Reached only when throwOnError is false. The failure is reported and
							// false is returned.
							WebExceptionHandler.HandleWebException(this, errorMessage, null, accessPoint);
						}
						else
						{
							Log.WriteLine(LogLevel.TRACE, LOGHEADER, ResourceStrings.GetMessage(504431));
						}
					}
					else
					{
						// The message wording depends on whether a calling assembly name is
						// available.
						if (string.IsNullOrEmpty(QlmCallerChecker.QlmCallerChecker_GetCallingAssembly(licenseCheck)))
						{
							errorMessage = string.Format(ResourceStrings.GetMessage(504461));
						}
						else
						{
							errorMessage = string.Format(ResourceStrings.GetMessage(504616), QlmCallerChecker.QlmCallerChecker_GetCallingAssembly(licenseCheck), ApplicationIdProvider.GetApplicationId(), errorMessage);
						}
						Log.WriteLine(LogLevel.ERROR, LOGHEADER, errorMessage);
						isValid = false;

						if (throwOnError)
						{
							throw new QlmLicenseLib.LicenseException(errorMessage);
						}
						WebExceptionHandler.HandleWebException(this, errorMessage, null, accessPoint);
					}
				}
				else
				{
					ThrowLicenseFailure(licenseCheck, ref errorMessage);
				}
			}

			return isValid;
		}

		/// <summary>
		/// The errorMessage parameter is overwritten by CheckForBlankLicense. If that call returns
		/// true or asks for the dialog, a network evaluation copy is looked for, and finding one
		/// lets the method return without throwing.
		/// </summary>
		private void ThrowLicenseFailure(QLM.Internal.LicenseCheck checker, ref string errorMessage)
		{
			bool displaySDKDlgFlag;
			bool networkCopyFound = false;

			if (QlmErrorMessageHandler.CheckForBlankLicense(checker, sdkLicense, out displaySDKDlgFlag, out errorMessage) || displaySDKDlgFlag)
			{
				networkCopyFound = QlmNetworkLicensingHandler.CheckEvaluationCopy(checker);
			}

			if (!networkCopyFound)
			{
				// Keeps only the last four characters, so "ABCD-1234-WXYZ" becomes "****WXYZ". A
				// key of four characters or fewer is masked entirely as "****".
				string maskedLicense = string.IsNullOrEmpty(sdkLicense) || sdkLicense.Length <= 4 ? "****" : "****" + sdkLicense.Substring(sdkLicense.Length - 4);
				string msg0 = string.Format(ResourceStrings.GetMessage(504762), maskedLicense);
				string msg1 = string.Format(ResourceStrings.GetMessage(506891));
				if (!string.IsNullOrEmpty(errorMessage))
				{
					msg1 = msg1 + errorMessage;
					msg0 = msg0 + errorMessage;
				}
				// The logged text includes the masked key, while the thrown text is a separate
				// message. Both end with the same errorMessage.
				Log.WriteLine(LogLevel.ERROR, LOGHEADER, msg0);
				throw new LicenseException(msg1);
			}
		}

		/// <summary>
		/// Calls ReleaseLicense with true and discards the message returned through the out
		/// parameter.
		/// </summary>
		internal void DeactivateLicense(string accessPoint)
		{
			string errorMessage;
			ReleaseLicense(accessPoint, true, out errorMessage);
		}
	}
}
#pragma warning restore CS1591
