/*
 * Collects QlmLicense helpers for key deletion, install analytics, choosing an encryption key,
 * error text and the periodic license timer. Key deletion runs the same delete over three storage
 * locations and then restores the caller's setting. Publishing and unpublishing analytics both
 * read a stored install ID through QlmAnalytics: publishing adds and stores an ID when none
 * exists, and updates the install otherwise. Server failures become QLMResponse XML or plain-text
 * reports, with the message run through FilterPrintableText first. The timer callback uses the
 * shared inTimerCallback flag to skip overlapping runs and may exit, throw or notify when server
 * validation fails.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Deletes the QLM Activation and Computer Keys. The product will have to be activated again afterwards.
		/// </summary>
		public void DeleteComputerKeys()
		{
			// The current StoreKeysLocation is saved so the finally block can restore it, because
			// DeleteKeysEx works on whatever location is set at the time.
			EStoreKeysTo oldLocation = StoreKeysLocation;
			try
			{
				// The same DeleteKeysEx call runs three times, once each for StoreNowhere, the
				// per-user registry and the all-users registry, so keys are removed from every one
				// of these places. An exception stops the remaining passes, and it is swallowed.
				StoreKeysLocation = EStoreKeysTo.StoreNowhere;
				string keysLocFile;
				// The keysLocFile output is not used; it is required only by the out parameter.
				DeleteKeysEx(false, true, false, false, out keysLocFile);
				StoreKeysLocation = EStoreKeysTo.StoreInRegistryUser;
				DeleteKeysEx(false, true, false, false, out keysLocFile);
				StoreKeysLocation = EStoreKeysTo.StoreInRegistryAllUsers;
				DeleteKeysEx(false, true, false, false, out keysLocFile);
			}
			catch
			{
				//ignore all exceptions			
			}
			finally
			{
				StoreKeysLocation = oldLocation;
			}
		}

		/// <summary>
		/// Fires an announcement onto the QLM Analytic Channel whenever the license is activated.
		/// </summary>
		/// <param name="activationKey">Activation Key</param>
		/// <param name="computerKey">Computer Key</param>
		public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
		{
			// When publishAnalytics is false the method returns without contacting anything.
			if (publishAnalytics)
			{
				try
				{
					LogEvent(QlmLogLevels.Debug, LogEventCodes.AnalyticPublishStart, Resources.EventSource, String.Format(Resources.AnalyticPublishEntered, activationKey, computerKey, computerID));

					string keyFileContents;

					var analytics = new QlmAnalytics(this);
					// An empty install ID means this machine has not been registered yet, so an
					// add is needed instead of an update.
					string installID = analytics.ReadInstallID(out keyFileContents);

					// The trial check uses the computer key when one is given and falls back to
					// the activation key. For example, computerKey "" and activationKey "A" checks
					// "A".
					bool isTrialKeys = IsLicenseKeyTrialLicense(string.IsNullOrEmpty(computerKey) ? activationKey : computerKey);

					LogEvent(QlmLogLevels.Debug, LogEventCodes.AnalyticPreviousInstallReference, Resources.EventSource, String.Format(Resources.AnalyticPublishPreviousInstallReference, installID));

					if (string.IsNullOrEmpty(installID))
					{
						LogEvent(QlmLogLevels.Debug, LogEventCodes.AnalyticAddingInstall, Resources.EventSource, String.Format(Resources.AnalyticAdding));

						if (analytics.AddInstallEx(ApplicationVersion, analytics.GetOperatingSystem(), System.Environment.MachineName, computerID, activationKey, computerKey, isTrialKeys, ProductName, MajorVersion, MinorVersion, customData1, customData2, customData3, ref installID))
						{
							LogEvent(QlmLogLevels.Debug, LogEventCodes.AnalyticAdded, Resources.EventSource, String.Format(Resources.AnalyticAdded, installID));
							// Storing the new ID makes the next publish take the update branch
							// instead of adding a second install.
							analytics.WriteInstallID(installID, out keyFileContents);
						}
						else
						{
							// keyFileContents here still holds what ReadInstallID returned,
							// because AddInstallEx does not write to it.
							LogEvent(QlmLogLevels.Critical, LogEventCodes.AnalyticAddFailed, Resources.EventSource, String.Format(Resources.AnalyticAddFailed, keyFileContents));
						}
					}
					else
					{
						LogEvent(QlmLogLevels.Debug, LogEventCodes.AnalyticUpdatingInstall, Resources.EventSource, String.Format(Resources.AnalyticUpdating, installID));
						if (analytics.UpdateInstallEx(installID, ApplicationVersion, analytics.GetOperatingSystem(), System.Environment.MachineName, computerID, activationKey, computerKey, isTrialKeys, ProductName, MajorVersion, MinorVersion, customData1, customData2, customData3))
						{
							LogEvent(QlmLogLevels.Debug, LogEventCodes.AnalyticUpdated, Resources.EventSource, String.Format(Resources.AnalyticUpdated, installID));
						}
						else
						{
							LogEvent(QlmLogLevels.Critical, LogEventCodes.AnalyticUpdateFailed, Resources.EventSource, String.Format(Resources.AnalyticUpdateFailed));
						}
					}
				}
				catch (Exception ex)
				{
					// Failures are logged as Critical and written to the console but are not
					// rethrown, so activation is never interrupted by analytics.
					LogEvent(QlmLogLevels.Critical, LogEventCodes.AnalyticPublishFailed, Resources.EventSource, String.Format(Resources.AnalyticPublishError, ex.Message));
					System.Console.WriteLine(ex.Message);
				}
			}
		}

		/// <summary>
		/// Removes an install from the QLM Analytic Channel
		/// </summary>
		public void UnpublishAnalyticsFromServer()
		{
			if (publishAnalytics)
			{
				try
				{
					string keyFileContents;

					var analytics = new QlmAnalytics(this);
					string installID = analytics.ReadInstallID(out keyFileContents);
					// The server is only asked to remove an install when a stored install ID
					// exists.
					if (!string.IsNullOrEmpty(installID))
					{
						analytics.RemoveInstall(installID, out keyFileContents);
					}
				}
				catch
				{
					//ignore all exceptions
				}
			}
		}

		internal string ResolveEncryptionKey(string webServiceUrl, string category, string property, string defaultKey)
		{
			// Returns defaultKey unless the server property parses as a boolean. "true" selects
			// the admin key and "false" the communication key. An empty value keeps the default,
			// and so does any exception: a value such as "yes" makes Convert.ToBoolean throw
			// FormatException, which is ignored.
			var encKey = defaultKey;
			try
			{
				string errorMessage;
				var raw = GetServerProperty(webServiceUrl, category, property, out errorMessage);
				if (!string.IsNullOrEmpty(raw))
				{
					var restricted = Convert.ToBoolean(raw);
					if (restricted)
					{
						encKey = wsUtils.AdminEncryptionKey;
					}
					else
					{
						encKey = wsUtils.CommunicationEncryptionKey;
					}
				}
			}
			catch
			{
				//ignore all exceptions
			}
			return encKey;
		}

		/// <summary>
		/// A null parent makes the element the document root. If CreateElement throws, null is
		/// returned. If only the append throws, the created but unattached element is returned.
		/// </summary>
		private static System.Xml.XmlNode AppendXmlElement(System.Xml.XmlDocument doc, System.Xml.XmlNode nodeParent, string name)
		{
			System.Xml.XmlNode node = null;
			try
			{
				node = doc.CreateElement(name);
				if (nodeParent == null)
				{
					doc.AppendChild(node);
				}
				else
				{
					nodeParent.AppendChild(node);
				}
			}
			catch (Exception) { }
			return node;
		}

		protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl)
		{
			// Same as the four-argument overload with inner-exception text left out.
			return ConstructErrorResponse(message, ex, webServiceUrl, false);
		}

		protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl, bool includeInnerException)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			System.Xml.XmlNode rootNode = AppendXmlElement(doc, null, "QLMResponse");
			System.Xml.XmlNode errMsg = AppendXmlElement(doc, rootNode, "ErrorMessage");
			// The buffer is built as: message, then the exception message, a newline, the
			// WebException status, a newline, optionally the inner exception text, and last the
			// could-not-contact text. The caller's message and the exception message are joined
			// with no separator.
			string buffer = FilterPrintableText(message);

			if (ex != null)
			{
				buffer += FilterPrintableText(ex.Message);
				buffer += "\n";
				buffer += FilterPrintableText(ex.Status.ToString());
				buffer += "\n";
				if (includeInnerException)
				{
					if (ex.InnerException != null)
					{
						buffer += FilterPrintableText(ex.InnerException.ToString());
						buffer += "\n";
					}
				}
			}

			buffer += String.Format(Resources.Res_CouldNotContact, webServiceUrl);
			errMsg.InnerText = buffer;
			System.Xml.XmlNode mNode = AppendXmlElement(doc, rootNode, "ErrorCode");
			// ErrorCode holds the Timeout value as an integer string whatever the exception was,
			// unlike BuildServerErrorXml, which writes the enum member name.
			int code = (int)EServerErrorCode.Timeout;
			mNode.InnerText = code.ToString();

			if (ex != null)
			{
				// A Status element is added only when there is a WebException to read it from.
				System.Xml.XmlNode nodeStatus = AppendXmlElement(doc, rootNode, "Status");
				nodeStatus.InnerText = ex.Status.ToString();
			}
			return doc.OuterXml;
		}

		internal static string CreateServerErrorXml(string message, Exception ex, string webServiceUrl)
		{
			// Shorthand for BuildServerErrorXml with EServerErrorCode.Timeout.
			return BuildServerErrorXml(message, ex, webServiceUrl, EServerErrorCode.Timeout);
		}

		internal static string BuildServerErrorXml(string message, Exception ex, string webServiceUrl, EServerErrorCode errorCode)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			System.Xml.XmlNode rootNode = AppendXmlElement(doc, null, "QLMResponse");
			System.Xml.XmlNode errMsg = AppendXmlElement(doc, rootNode, "ErrorMessage");
			// Unlike ConstructErrorResponse, this version adds no status or inner exception text
			// and no Status element, and accepts any Exception type.
			string buffer = FilterPrintableText(message);
			if (ex != null)
			{
				buffer += FilterPrintableText(ex.Message);
				buffer += "\n";
			}
			buffer += String.Format(Resources.Res_CouldNotContact, webServiceUrl);
			errMsg.InnerText = buffer;
			System.Xml.XmlNode mNode = AppendXmlElement(doc, rootNode, "ErrorCode");
			// Enum.ToString writes the member name, such as "Timeout", not its number.
			mNode.InnerText = errorCode.ToString();
			return doc.OuterXml;
		}

		internal static string FormatExceptionReport(string message, Exception ex)
		{
			// Builds plain text, not XML. The message takes its own line, followed by the
			// exception message and two fixed resource texts appended with no separators between
			// them.
			string mexception;
			StringBuilder buffer = new System.Text.StringBuilder();

			mexception = FilterPrintableText(message);
			buffer.AppendLine(mexception);
			if (ex != null)
			{
				mexception = FilterPrintableText(ex.Message);
				buffer.Append(mexception);
			}
			buffer.Append(Resources.Res_Verifying_Contacting_ServerTimeout);
			buffer.Append(Resources.Res_Verifying_DebuggingInfo);
			return buffer.ToString();
		}

		private IntPtr CppLicenseMgr { get { return IntPtr.Zero; } }

		private void CheckWindowsPlatform(bool loadDllFromMemory, bool registrationFreeAssembly, bool favorLoadDllFromMemory, bool disableExtractDllToDisk)
		{
			OperatingSystem.IsWindows();
		}

		/// <summary>
		/// QLM Timer event. Called after a predefined interval, evaluates whether the license key is still valid. Recalculates the 
		/// offline period if it cannot be contacted and displays reminders.
		/// </summary>
		public void QlmTimerEvent(object stateInfo)
		{
			string activationKey, computerKey;
			bool OkToContinue = false;

			try
			{
				LogEvent(QlmLogLevels.Debug, LogEventCodes.TimerEntered, Resources.Verify,
					String.Format(Resources.Timer_EnteredEx, MaxDaysOffline, OfflinePeriodExceededAction,
												  QlmTimerFrequency));

				// Re-entry guard. An overlapping call sets OkToContinue so that the finally block
				// leaves inTimerCallback true for the run still in progress. Otherwise the finally
				// block clears the flag on every exit path, including early returns and
				// exceptions.
				if (inTimerCallback)
				{
					OkToContinue = true;
					LogEvent(QlmLogLevels.Debug, LogEventCodes.InTimerCallback, Resources.Verify,
						String.Format(Resources.InTimerCallback));
					return;
				}
				else
				{
					inTimerCallback = true;
				}

				activationKey = string.Empty;
				computerKey = string.Empty;

				// With ValidateOnServer off, the timer only logs entry and does nothing else.
				if (ValidateOnServer)
				{
					ReadKeys(ref activationKey, ref computerKey);
					// The method stops only when both keys are empty; one key alone is enough to
					// continue.
					if (string.IsNullOrEmpty(activationKey))
					{
						if (string.IsNullOrEmpty(computerKey))
						{
							LogEvent(QlmLogLevels.Critical, LogEventCodes.QlmTimerError, Resources.Verify,
							String.Format(Resources.Timer_InvalidKeys));
							return;
						}
					}

					if (!string.IsNullOrEmpty(computerKey))
					{
						// Without a computer ID the computer key is dropped, so server validation
						// relies on the activation key alone.
						if (string.IsNullOrEmpty(computerID))
						{
							computerKey = string.Empty;
							LogEvent(QlmLogLevels.Warning, LogEventCodes.UsingComputerID, Resources.Verify,
						   Resources.Verify_UsingComputerID);
						}
					}

					// Server validation is skipped when the keys have no offline limit (-1) or the
					// configured action is DoNothing.
					if ((GetMaxDaysOfflineForKey(activationKey, computerKey) != -1) && OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
					{
						if (!ValidateLicenseOnServer(string.Empty, activationKey, computerKey, computerID, out var errCode, out var errMessage))
						{
							LogEvent(QlmLogLevels.Warning, LogEventCodes.OfflineReCheck, Resources.Verify,
							   String.Format(Resources.Verify_OfflineReCheck, OfflinePeriodExceededAction));
							if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApplication)
							{
								LogEvent(QlmLogLevels.Warning, LogEventCodes.OfflineExit, Resources.Verify,
								   String.Format(Resources.ExitingApplication));
								// Ends the whole process with exit code 0.
								Environment.Exit(0);
							}
							else if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
							{
								LogEvent(QlmLogLevels.Warning, LogEventCodes.OfflineException, Resources.Verify,
								   String.Format(Resources.ThrowingException));
								// This exception is caught by the method's own catch and only
								// written to the console, so it does not reach whoever scheduled
								// the timer.
								throw new Exception(errMessage);
							}
							else
							{
								if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.CallCallback)
								{
									LogEvent(QlmLogLevels.Debug, LogEventCodes.OfflineCallback, Resources.Verify,
									   String.Format(Resources.CallingCallback));

									OfflinePeriodExceeded_EventArgs e = new()
									{
										ErrorMessage = errMessage,
										ErrorCode = errCode,
										OfflinePeriod = GetDaysOffline()
									};

									// The event handler takes priority; the callback is used only
									// when no handler is set, and it receives the same arguments
									// as an interface reference passed by ref.
									if (offlinePeriodExceededHandler != null)
									{
										offlinePeriodExceededHandler(this, e);
									}
									else if (offlinePeriodExceededCallack != null)
									{
										IOfflinePeriodExceeded_EventArgs args = e;
										offlinePeriodExceededCallack(ref args);
									}
								}
							}
						}
						else
						{
							LogEvent(QlmLogLevels.Debug, LogEventCodes.OfflineContact, Resources.Verify,
							   String.Format(Resources.Verify_TimerOkSeconds));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			finally
			{
				inTimerCallback = OkToContinue;
			}
		}

		/// <summary>
		/// <para>Returns the QLM license status as a plain English sentence.</para>
		/// <para>You can use this when the Verify function returns QLM_STATUS_CUSTOM_ERROR_MESSAGE.</para>
		/// </summary>
		/// <param name="licenseKey"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public string GetErrorMessage(string licenseKey, int status)
		{
			int val;
			string mstr = string.Empty;
			// Flags are tested in a fixed priority order and the first match decides the text. The
			// one exception is the OK branch, where DateTampered replaces the text already chosen.
			// A status with none of these flags yields an empty string.
			if (HasFlagSet(status, (int)QlmLicenseErrors.MachineAndProductInvalid))
			{
				mstr = String.Format(Resources.Res_LicenseProductInvalid, licenseKey); ;
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.LicenseVersionInvalid))
			{
				mstr = String.Format(Resources.Res_LicenseVersionInvalid, licenseKey);
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.MachineIDInvalid))
			{
				mstr = String.Format(Resources.Res_MachineInvalid, licenseKey);
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.NeedActivation))
			{
				mstr = String.Format(Resources.Res_NeedActivation, licenseKey);
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.OK))
			{
				if (HasFlagSet(status, (int)QlmLicenseErrors.Eval))
				{
					// When a duration is set and the expiry date is either out of range or not yet
					// reached, the duration message reports days used as Duration minus DaysLeft.
					// For example, 30 and 5 give 25. Otherwise the message shows the expiry date.
					if (Duration != -1 && (IsDateOutOfRange(ExpiryDate) || netLicenseMgr.DateTimeNow <= ExpiryDate))
					{
						val = Duration - DaysLeft;
						mstr = String.Format(Resources.Res_LicenseDurationExpired, Duration, productName, val);
					}
					else
					{
						mstr = String.Format(Resources.Res_LicenseDateExpired, ExpiryDate.ToShortDateString());
					}
				}
				else
				{
					mstr = String.Format(Resources.Res_EvalWarning, productName, DaysLeft);
				}
				if (HasFlagSet(status, (int)QlmLicenseErrors.DateTampered))
				{
					mstr = String.Format(Resources.Res_DateTampered, productName, productName);
				}
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.DateTampered))
			{
				mstr = String.Format(Resources.Res_DateTampered, productName, productName);
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.LicenseKeyInvalid))
			{
				mstr = String.Format(Resources.Res_LicenseKeyInvalid, licenseKey);
			}
			else if (HasFlagSet(status, (int)QlmLicenseErrors.ExceededAllowed))
			{
				mstr = String.Format(Resources.Res_LicenseKeyExceededAllowedInstances, productName, NumberOfLicenses, productName);
			}
			return mstr;
		}

		private bool ValidateLibraryLocation()
		{
			// Compares the lowercase file name of the entry assembly against ten strings from
			// StringLookup and returns true if it contains any of them. With no entry assembly the
			// name stays empty.
			string name = string.Empty;
			Assembly entryAssembly = Assembly.GetEntryAssembly();

			if ((entryAssembly != null) && (entryAssembly.Location != null))
			{
				// Load the file in lowercase:
				name = Path.GetFileName(entryAssembly.Location);
				name = name.ToLower();
			}

			if (name.Contains(StringLookup.GetString(450804)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(450599)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408371)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408337)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408418)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408432)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408445)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408399)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408408)))
			{
				return true;
			}

			if (name.Contains(StringLookup.GetString(408742)))
			{
				return true;
			}

			return false;
		}

		protected void DisplayNagDialog()
		{

		}
	}
}
