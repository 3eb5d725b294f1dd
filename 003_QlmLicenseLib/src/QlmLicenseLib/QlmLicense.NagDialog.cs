/*
 * Holds a timer callback that checks the offline period and applies the configured offline action,
 * a mapping from status flags to error messages, and checks on the host process that decide
 * whether a nag is required. QlmTimerEvent reads two values through KeyPairReader.nhk, gets the
 * allowed offline days from them, and then either exits the process, throws, or raises an event.
 * IsNagRequired joins environment probes with two process-name lists, and the allowed list always
 * wins over the IDE list.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		public void QlmTimerEvent(object stateInfo)
		{
			// Set only when this call finds another iteration still running, so the finally block
			// leaves inTimerCallback true for that iteration instead of clearing it.
			bool keepInTimerCallback = false;
			try
			{
				try
				{
					ErrorReporter.neb(4, 570, "QlmLicense", ErrorMessageFormatter.jwv("{0}, license={1}, computer={2}", QlmVersion, OfflinePeriodExceededAction(), UnlockMgr.RegisteredComputerID));
					// A plain field check guards against overlapping timer ticks: an iteration
					// that is still running makes this call log and return.
					if (inTimerCallback)
					{
						keepInTimerCallback = true;
						ErrorReporter.neb(4, 590, "QlmLicense", "QlmTimerEvent({0}) was dropped since previous iteration is still running.");
						return;
					}
					inTimerCallback = true;
					string text = string.Empty;
					string text2 = string.Empty;
					bool flag = Holder384.scb(this);
					if (flag)
					{
						KeyPairReader.nhk(this, ref text, ref text2);
						// If kqi holds for both values read by nhk, the check cannot go on, so it
						// logs an initialization error and returns; finally still clears the flag.
						if (StringChecks.kqi(text) && StringChecks.kqi(text2))
						{
							ErrorReporter.neb(1, 575, "QlmLicense", "Something hasn't been initialized properly (none of activation, product info or customer info has been performed?)");
							return;
						}
						// When text2 passes the kqi check but computerID does not, text2 is
						// cleared, so the offline-period calls below get an empty second
						// credential.
						if (!StringChecks.kqi(text2) && StringChecks.kqi(computerID))
						{
							text2 = string.Empty;
							ErrorReporter.neb(2, 760, "QlmLicense", "QlmLicense::QlmTimerEvent: AuthCredentials: at this point, AuthUserKey is nil (network connectivity issue) and so it is not sent for no AUTH in L2");
						}
						int maximumAllowedOfflinePeriodInDays = GetMaximumAllowedOfflinePeriodInDays(text, text2);
						// A result of -1, or the DoNothing action, skips the whole offline check;
						// the else branch only logs this.
						if (maximumAllowedOfflinePeriodInDays != -1 && OfflinePeriodExceededAction() != EOfflinePeriodExceededAction.DoNothing)
						{
							EServerErrorCode offlinePeriodExceededErrorCode = default(EServerErrorCode);
							string offlinePeriodExceededErrorText = null;
							if (!IsOfflinePeriodExceeded(string.Empty, text, text2, computerID, ref offlinePeriodExceededErrorCode, ref offlinePeriodExceededErrorText))
							{
								ErrorReporter.neb(2, 580, "QlmLicense", StringFormatter2.jtz("QlmLicense::QlmTimerEvent : IGNORING offlinePeriodExceededAction == {0} so that app can stay activated", OfflinePeriodExceededAction()));
								// The action is read here from the offlinePeriodExceededAction
								// field, while the guard above called
								// OfflinePeriodExceededAction().
								if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApp)
								{
									ErrorReporter.neb(2, 581, "QlmLicense", "Process > ExitProcess(3)");
									Environment.Exit(4);
								}
								else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
								{
									ErrorReporter.neb(2, 582, "QlmLicense", "QlmLicense::QlmTimerEvent : throw new QlmException()");
									throw ArgumentExceptionFactory.lnv(offlinePeriodExceededErrorText);
								}
								else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
								{
									ErrorReporter.neb(4, 583, "QlmLicense", "QlmLicense::QlmTimerEvent : OfflinePeriodExceededAction_FireEvent");
									OfflinePeriodExceeded_EventArgs offlinePeriodExceeded_EventArgs = new OfflinePeriodExceeded_EventArgs();
									offlinePeriodExceeded_EventArgs.SetErrorText(offlinePeriodExceededErrorText);
									offlinePeriodExceeded_EventArgs.SetErrorCode(offlinePeriodExceededErrorCode);
									offlinePeriodExceeded_EventArgs.SetComputerId(UnlockMgr.RegisteredComputerID);
									// The .NET event handler takes precedence; the ref-based
									// callback runs only when no handler is attached, and neither
									// runs if both are null.
									if (offlinePeriodExceededHandler != null)
									{
										offlinePeriodExceededHandler(this, offlinePeriodExceeded_EventArgs);
									}
									else if (offlinePeriodExceededCallack != null)
									{
										IOfflinePeriodExceeded_EventArgs arg = offlinePeriodExceeded_EventArgs;
										offlinePeriodExceededCallack(ref arg);
									}
								}
							}
							else
							{
								ErrorReporter.neb(4, 571, "QlmLicense", "QlmLicense::QlmTimerEvent : offline mode not supported (MaximumAllowedOfflinePeriodInDays <= 0) or OfflinePeriodExceededAction == DoNothing");
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception, including the one thrown for the ThrowException action, is
					// logged here and does not leave the timer callback.
					ErrorLogger.jwr(ExceptionDescriber.jwp(ex));
				}
			}
			finally
			{
				// Runs on every exit path, including the early returns, so a normal iteration
				// always resets the reentrancy flag to false.
				inTimerCallback = keepInTimerCallback;
			}
		}

		/// <summary>
		/// Tests status against one flag value at a time; the first test that holds picks the
		/// message, so the order of the branches sets priority, and a status that matches no test
		/// yields an empty string.
		/// </summary>
		public string GetErrorMessage(string licenseKey, int status)
		{
			string result = string.Empty;
			if (Holder107.rgs(status, 16))
			{
				result = StringFormatter2.jtz(Resources.Strings.Error_InstallNotFound, licenseKey);
			}
			else if (Holder107.rgs(status, 32))
			{
				result = StringFormatter2.jtz(Resources.Strings.Error_InstallRevoked, licenseKey);
			}
			else if (Holder107.rgs(status, 256))
			{
				result = StringFormatter2.jtz(Resources.Strings.Error_InstallSuspended, licenseKey);
			}
			else if (Holder107.rgs(status, 512))
			{
				result = StringFormatter2.jtz(Resources.Strings.Error_TooManyActivationAttemptsOnInstall, licenseKey);
			}
			else if (Holder107.rgs(status, 4))
			{
				// Inside the flag-4 branch, a set 64 chooses between the machine offline-period
				// text and the activation-date-in-future text.
				if (Holder107.rgs(status, 64))
				{
					bool flag7 = MaximumAllowedOfflinePeriodInDays() != -1 && (IsIn100YearsMode(ActivationDate()) || IsLicenseManagementLibraryVersionEqualOrLowerThan41.IsLibraryVersionEqualOrLowerThan41(netLicenseMgr.GetType(), ActivationDate()));
					if (flag7)
					{
						// Days already used offline, e.g. a 30-day maximum with 5 days remaining
						// gives 25, passed along with the maximum and the product name.
						int num = MaximumAllowedOfflinePeriodInDays() - OfflinePeriodRemainingInDays();
						result = ErrorMessageFormatter.jwv(ERROR_MACHINE_OFFLINE_PERIOD_EXCEEDED, MaximumAllowedOfflinePeriodInDays(), productName, num);
					}
					else
					{
						string format = ERROR_ACTIVATIONDATE_IN_FUTURE;
						DateTime value = ActivationDate();
						result = StringFormatter2.jtz(format, HelperFunctions2.DateTimeToLocalString(ref value));
					}
				}
				else
				{
					result = MessageFormatter.lhl(Resources.Strings.ERROR_LICENSE_OFFLINE_PERIOD_EXCEEDED, productName, OfflinePeriodRemainingInDays());
				}
				// The computer-locked message replaces whichever offline message was built above
				// when 128 is also set.
				if (Holder107.rgs(status, 128))
				{
					result = MessageFormatter.lhl(Resources.Strings.ERROR_STATUS_FLAG__STATUS_COMPUTER_LOCKED, productName, productName);
				}
			}
			else if (Holder107.rgs(status, 128))
			{
				result = MessageFormatter.lhl(Resources.Strings.ERROR_STATUS_FLAG__STATUS_COMPUTER_LOCKED, productName, productName);
			}
			else if (Holder107.rgs(status, 8))
			{
				result = StringFormatter2.jtz(Resources.Strings.Error_InstallExpired, licenseKey);
			}
			else if (Holder107.rgs(status, 1024))
			{
				result = ErrorMessageFormatter.jwv(Resources.Strings.verMismatchMsg, productName, InstallLimitProvider.vdo(this), productName);
			}
			return result;
		}

		/// <summary>
		/// Derives a string from the entry assembly and tests it against ten resource strings; text
		/// stays empty when the entry assembly check fails or VersionReader.lba returns null.
		/// </summary>
		private bool IsDesignerHost()
		{
			string text = string.Empty;
			Assembly entryAssembly = EntryAssemblyProvider.lam();
			if (AssemblyComparer.lao(entryAssembly, null) && VersionReader.lba(entryAssembly) != null)
			{
				text = ProcessNameFormatter.opy(VersionReader.lba(entryAssembly));
				text = ServerUrlResolver.jtt(text);
			}
			return HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76376))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76388))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76411))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76296))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76319))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76329))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76348))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76338))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76737))
				|| HostedServerMatcher.nrv(text, ResourceStringLookup.jkz(76763));
		}

		protected void DisplayNagDialog()
		{
		}

		private bool IsNagRequired()
		{
			// Three environments return false before any process inspection or logging.
			if (EnterpriseLibraryIsLoaded.EnterpriseLibraryIsLoaded() || NetBeansEnvironment.IsRunningInNetBeansEnvironment() || UtilitiesWinNET.IsInNUnitUnitTestingEnvironment())
			{
				return false;
			}
			bool flag = false;
			// The Visual Studio probe runs only when AdminChecker.liv() holds; otherwise flag
			// stays false.
			if (AdminChecker.liv())
			{
				flag = UtilitiesWinNET.IsInVisualStudio();
			}
			bool flag2 = UtilitiesWinNET.IsRunningInUnity();
			Process process = Process.GetCurrentProcess();
			bool flag3 = false;
			// The WOW64 result is used only in the log line below and does not affect the
			// decision.
			if (AdminChecker.liv())
			{
				IsWow64Process(process.Handle, ref flag3);
			}
			ErrorReporter.neb(4, 435, ResourceStringLookup.jkz(76782), ErrorMessageFormatter.jwv(ResourceStringLookup.jkz(76796), flag, flag2, flag3));
			// An allowed process name overrides every other signal, so the nag is skipped even
			// inside Visual Studio or Unity.
			if (IsAllowedIdeProcessRunning())
			{
				return false;
			}
			return (flag | flag2) || IsIdeProcessRunning();
		}

		/// <summary>
		/// Compares the current process's main module name with each IDE_ENVIRONMENTS entry through
		/// lkx with third argument true, where a return of 0 counts as a match.
		/// </summary>
		private bool IsIdeProcessRunning()
		{
			try
			{
				Process process = Process.GetCurrentProcess();
				if (process != null)
				{
					string processName = process.MainModule.ModuleName;
					string[] ideEnvironments = IDE_ENVIRONMENTS;
					for (int i = 0; i < ideEnvironments.Length; i++)
					{
						if (CaseInsensitiveMatcher.lkx(ideEnvironments[i], processName, true) == 0)
						{
							return true;
						}
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Uses the same comparison as IsIdeProcessRunning against ALLLOWED_IDE_ENVIRONMENTS,
		/// logging the process name first and the matching entry on a hit; errors also give false.
		/// </summary>
		private bool IsAllowedIdeProcessRunning()
		{
			try
			{
				Process process = Process.GetCurrentProcess();
				if (process != null)
				{
					string processName = process.MainModule.ModuleName;
					ErrorReporter.neb(4, 525, ResourceStringLookup.jkz(76728), StringFormatter2.jtz(ResourceStringLookup.jkz(76622), processName));
					string[] allowedIdeEnvironments = ALLLOWED_IDE_ENVIRONMENTS;
					for (int i = 0; i < allowedIdeEnvironments.Length; i++)
					{
						string text = allowedIdeEnvironments[i];
						if (CaseInsensitiveMatcher.lkx(text, processName, true) == 0)
						{
							ErrorReporter.neb(4, 530, ResourceStringLookup.jkz(76728), StringFormatter2.jtz(ResourceStringLookup.jkz(76631), text));
							return true;
						}
					}
				}
			}
			catch
			{
			}
			return false;
		}
	}
}
