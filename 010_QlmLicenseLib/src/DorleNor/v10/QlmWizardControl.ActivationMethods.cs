/*
 * Drives license activation and deactivation from the wizard's pages, and also publishes or
 * removes end-user analytics and writes activation keys to several stores. ActivateOnline and
 * ActivateOffline follow the same path. Each reads a key from a page text box and normalizes it,
 * then checks its inputs and calls LicenseActivator.Activate on the shared license. After that,
 * ResultWriter, PageBinder and PageUpdater show the outcome on the result page. Both methods share
 * the fields activationKey, lastError, canGoBack, computerKey and isActivating. lastError gathers
 * notes through MessageJoiner and is handed to StatusReporter at the end. The analytics methods
 * act only when analytics is enabled and approved, and they discard every exception except
 * QlmExceptionDebugger.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
	public partial class QlmWizardControl : UserControl, ISupportInitialize
	{
		/// <summary>
		///     Activates the license online with the activation key entered on the online activation page.
		/// </summary>
		public virtual void ActivateOnline()
		{
			string wizardMessage = string.Empty;
			string computerKeyLock = string.Empty;
			string message = string.Empty;
			bool isNetBanned = false;
			bool isVpnBanned = false;
			string deniedMessage = string.Empty;
			try
			{
				// Per-attempt state is cleared first. An early return below exits before the final
				// StatusReporter call, so on those paths lastError stays as it is and is never
				// reported.
				isActivating = false;
				licenseKey = string.Empty;
				lastError = string.Empty;
				ActivationStarter.Start(this);
				// The online key comes from onlineActivationPage.emailTextBox. canGoBack stays
				// false until one of the two success branches sets it.
				activationKey = EmailNormalizer.Normalize(CaptionReader.Read(onlineActivationPage.emailTextBox));
				canGoBack = false;
				if (StringEmptyChecker.IsEmpty(activationKey))
				{
					ResultWriter.Write(this, EmptyKeyMessage.Get(), true);
					PageBinder.Bind(this, ImageProvider.Get(this), true);
					PageUpdater.Update(this, PageStateGetter.Get(this), true);
					return;
				}
				ILicenseInfo licenseInformation;
				// On failure, Fetch returns null and leaves the reason in wizardMessage, which is
				// then shown as the result.
				licenseInformation = LicenseInfoFetcher.Fetch(this, activationKey, ref wizardMessage);
				if (licenseInformation == null)
				{
					ResultWriter.Write(this, wizardMessage, true);
					PageBinder.Bind(this, ImageProvider.Get(this), true);
					PageUpdater.Update(this, PageStateGetter.Get(this), true);
					return;
				}
				// The server's license ID is compared with the entered key after a resource string
				// is removed from the key. The displayed key is corrected only when they differ,
				// but activationKey is set to the ID in every case, so activation always uses the
				// server's value.
				if (StringComparer2.Compare(LicenseIdReader.Read(licenseInformation), StringReplacer.Replace(activationKey, StringResources.GetString(126947), ""), true) != 0)
				{
					ActivationKeyDisplay.Set(this, LicenseIdReader.Read(licenseInformation));
				}
				activationKey = LicenseIdReader.Read(licenseInformation);
				string activationData = ActivationDataGetter.Get(this);
				if (ActivationNoticeCheck.IsRequired(this))
				{
					lastError = MessageJoiner.Join(lastError, StringResources.GetString(126856));
				}
				// The offline page's serialTextBox is cleared before activation.
				TextSetter.SetText(offlineActivationPage.serialTextBox, string.Empty);
				// Activate returns a message by ref. It is shown on success and is also folded
				// into the failure text in the final else branch.
				if (LicenseActivator.Activate(license, activationKey, computerKeyLock, activationData, ref message))
				{
					lastError = MessageJoiner.Join(lastError, ErrorMessageFormatter.Format(StringResources.GetString(126888), computerKeyLock, message));
					ResultWriter.Write(this, message, true);
					PageBinder.Bind(this, PageBinderSource.Get(this), true);
					PageUpdater.Update(this, PageUpdaterSource.Get(this), true);
					canGoBack = true;
					if (!ComputerKeyChecker.Check(license, activationKey, computerKeyLock, ref isNetBanned, ref isVpnBanned, ref deniedMessage))
					{
						// The box is shown when the user-level store failed, or the machine-level
						// store failed and the licence has expired.
						if (!isNetBanned || (!isVpnBanned && LicenseOptionChecker.IsSet(license)))
						{
							// Here isNetBanned false always shows the box. With isNetBanned true
							// it shows only when isVpnBanned is false and the license option is
							// set. For example, (true, false, set) shows it and (true, true, any)
							// does not.
							MessageDisplayer.Show(this, DeniedMessage.Get(), CaptionProvider.Get(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					// computerKey is updated after any successful Activate, whatever the ban check
					// returned.
					computerKey = computerKeyLock;
				}
				else if (ActivationVerifier2.Verify(license, LicenseTypeReader.Read(license)))
				{
					lastError = MessageJoiner.Join(lastError, StringFormatter.Format(StringResources.GetString(126793), activationKey));
					// This fallback runs only when Activate failed and the verifier accepts the
					// license type. canGoBack becomes true only if ActivateLicense succeeds.
					if (ActivateLicense(QlmLicenseLib.EActivationMethod.ActivationKey, string.Empty, string.Empty, null))
					{
						canGoBack = true;
					}
				}
				else
				{
					string msg;
					msg = ErrorMessageFormatter.Format(StringResources.GetString(126835), ErrorCaptionGetter.Get(), message);
					ResultWriter.Write(this, msg, true);
					PageBinder.Bind(this, ImageProvider.Get(this), true);
					PageUpdater.Update(this, PageStateGetter.Get(this), true);
					lastError = MessageJoiner.Join(lastError, ErrorMessageFormatter.Format(StringResources.GetString(126828), computerKeyLock, message));
				}
			}
			catch (Exception ex)
			{
				string msg;
				// An exception is shown on the result page but not added to lastError. Execution
				// then continues to the report below.
				msg = ErrorMessageFormatter.Format(StringResources.GetString(126835), ErrorCaptionGetter.Get(), ExceptionFormatter.Format(ex));
				ResultWriter.Write(this, msg, true);
				PageBinder.Bind(this, ImageProvider.Get(this), true);
				PageUpdater.Update(this, PageStateGetter.Get(this), true);
			}
			// Reached after every branch of the try and after a caught exception, but never after
			// the early returns.
			StatusReporter.Report(this, lastError);
		}

		/// <summary>
		/// privacyConsentStatus starts as Accepted. It becomes Published only if a computer ID
		/// exists, analytics is approved, customer info loads and converts to a non-empty value,
		/// and the encrypted key returned by the status update parses into license info. Any failed
		/// step leaves it Accepted.
		/// </summary>
		internal void CheckPrivacyConsent()
		{
			string encryptedKeyFromLicense = string.Empty;
			DateTime approvalDate = default(DateTime);
			privacyConsentStatus = EPrivacyConsentStatus.Accepted;
			if (!StringEmptyChecker.IsEmpty(ComputerIdProvider2.Get(this)))
			{
				if (AnalyticsApprovalChecker.IsApproved(license, string.Empty, ref encryptedKeyFromLicense, ref approvalDate))
				{
					IQlmCustomerInfo qlmCustomer = CustomerInfoLoader.Load(license, string.Empty, ComputerIdProvider2.Get(this));
					if (qlmCustomer != null)
					{
						if (!StringEmptyChecker.IsEmpty(CustomerInfoConverter.Convert(qlmCustomer)))
						{
							PrivacyStatusUpdater.Update(license, string.Empty, CustomerInfoConverter.Convert(qlmCustomer), true, ref encryptedKeyFromLicense);
							ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
							string errorMessage = string.Empty;
							// TryRead parses the encryptedKeyFromLicense that
							// PrivacyStatusUpdater.Update filled in by ref on the line above.
							if (LicenseInfoReader.TryRead(license, encryptedKeyFromLicense, ref licenseInfo, ref errorMessage))
							{
								privacyConsentStatus = EPrivacyConsentStatus.Published;
							}
						}
					}
				}
			}
		}

		/// <summary>
		///     Publishes end-user analytics. QlmExceptionDebugger exceptions are passed on to the caller.
		/// </summary>
		public void PublishAnalytics()
		{
			// When analytics is disabled, the method does nothing.
			if (AnalyticsEnabledCheck.IsEnabled(this))
			{
				string errMsg = string.Empty;
				string errMsg2 = string.Empty;
				DateTime dt = default(DateTime);
				try
				{
					QlmLicenseLib.QlmAnalytics analytics = AnalyticsFactory.Create(license);
					string appAnalyticsKey = AnalyticsKeyReader.Read(analytics, ref errMsg);
					// The trial check uses the license key from LicenseKeyGetter. When that key is
					// empty, activationKey is used instead.
					bool isTrialReactivationRequested = TrialLicenseKeyChecker.IsTrialKey(StringEmptyChecker.IsEmpty(LicenseKeyGetter.Get(this)) ? activationKey : LicenseKeyGetter.Get(this));
					if (AnalyticsApprovalChecker.IsApproved(license, string.Empty, ref errMsg2, ref dt))
					{
						// With no stored analytics key, the compressed send returns a new key by
						// ref, and that key is saved only if the send succeeds. Otherwise the
						// existing key is reused for a normal send.
						if (StringEmptyChecker.IsEmpty(appAnalyticsKey))
						{
							if (CompressedAnalyticsSender.Send(analytics, EventTagGetter.Get(this), AppVersionReader.Read(analytics), ComputerNameProvider.Get(), CommandLineGetter.Get(this), activationKey, LicenseKeyGetter.Get(this), isTrialReactivationRequested, LicenseFlagReader.Read(license), LicenseFlagWriter.GetValue(license), LicenseCountReader2.Read(license), ref appAnalyticsKey))
							{
								AnalyticsKeyUpdater.Update(analytics, appAnalyticsKey, ref errMsg);
							}
						}
						else
						{
							AnalyticsSender.Send(analytics, appAnalyticsKey, EventTagGetter.Get(this), AppVersionReader.Read(analytics), ComputerNameProvider.Get(), CommandLineGetter.Get(this), activationKey, LicenseKeyGetter.Get(this), isTrialReactivationRequested, LicenseFlagReader.Read(license), LicenseFlagWriter.GetValue(license), LicenseCountReader2.Read(license));
						}
					}
				}
				catch (QlmExceptionDebugger qe)
				{
					// Every exception other than QlmExceptionDebugger is discarded by the empty
					// catch, so the method returns normally.
					throw qe;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		///     Unpublish end-user analytics. QlmExceptionDebugger exceptions are passed on to the caller.
		/// </summary>
		protected void UnpublishAnalytics()
		{
			if (AnalyticsEnabledCheck.IsEnabled(this))
			{
				string errMsg = string.Empty;
				DateTime dt = default(DateTime);
				string errMsg2 = string.Empty;
				try
				{
					if (AnalyticsApprovalChecker.IsApproved(license, string.Empty, ref errMsg, ref dt))
					{
						QlmLicenseLib.QlmAnalytics a = AnalyticsFactory.Create(license);
						string r = AnalyticsKeyReader.Read(a, ref errMsg2);
						// The delete runs only when analytics is approved and a stored analytics
						// key exists.
						if (!StringEmptyChecker.IsEmpty(r))
						{
							AnalyticsDeleter.Delete(a, r, ref errMsg2);
						}
					}
				}
				catch (QlmExceptionDebugger exc)
				{
					throw exc;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Returns true if the normalized key, with a resource string removed, matches an entry in
		/// a semicolon-separated list read from the license. Empty entries are dropped, so "A;;B"
		/// yields ["A", "B"]. Any exception yields false.
		/// </summary>
		private bool IsKeyListed(string key)
		{
			try
			{
				key = EmailNormalizer.Normalize(StringReplacer.Replace(key, StringResources.GetString(126574), ""));
				string encodedActivationKeys = null;
				LicenseValueReader.GetValue(license, StringResources.GetString(125430), StringResources.GetString(125329), 0, ref encodedActivationKeys);
				if (!StringEmptyChecker.IsEmpty(encodedActivationKeys))
				{
					string[] skeys = encodedActivationKeys.Split(new char[1]
					{
						';'
					}, StringSplitOptions.RemoveEmptyEntries);
					int i = 0;
					while (i < skeys.Length)
					{
						if (StringComparer2.Compare(skeys[i], key, true) == 0)
						{
							return true;
						}
						i = i + 1;
					}
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		///     Activates the license offline with the activation key and computer key entered on the offline activation page.
		/// </summary>
		public virtual void ActivateOffline(object sender, EventArgs e)
		{
			bool isNetBanned = false;
			bool isVpnBanned = false;
			string errorMessage = string.Empty;
			try
			{
				isActivating = false;
				lastError = string.Empty;
				ActivationStarter.Start(this);
				// The offline key comes from offlineActivationPage.keyTextBox.
				activationKey = EmailNormalizer.Normalize(CaptionReader.Read(offlineActivationPage.keyTextBox));
				canGoBack = false;
				if (StringEmptyChecker.IsEmpty(activationKey))
				{
					// An empty key stops the attempt only when a key is required. Otherwise the
					// method continues with an empty activationKey.
					if (ActivationKeyRequiredCheck.IsRequired(this))
					{
						ResultWriter.Write(this, EmptyKeyMessage.Get(), true);
						PageBinder.Bind(this, ImageProvider.Get(this), true);
						PageUpdater.Update(this, PageStateGetter.Get(this), true);
						return;
					}
				}
				// The offline action runs only when offline mode is enabled for the license count
				// and the key validates. If the action fails, the attempt ends with a message.
				if (OfflineEnabledCheck.IsEnabled(LicenseCountGetter.Get(this)))
				{
					if (LicenseKeyValidator.Validate(license, activationKey))
					{
						if (!OfflineActionRunner.Run(this))
						{
							ResultWriter.Write(this, OfflineActionMessage.Get(), true);
							PageBinder.Bind(this, ImageProvider.Get(this), true);
							PageUpdater.Update(this, PageStateGetter.Get(this), true);
							return;
						}
					}
				}
				// Both values come from serialTextBox. activationResponse passes through
				// TextResolver, while computerKeyLock is normalized and then checked for emptiness
				// and validity.
				string activationResponse = TextResolver.Resolve(this, CaptionReader.Read(offlineActivationPage.serialTextBox));
				string computerKeyLock;
				computerKeyLock = EmailNormalizer.Normalize(CaptionReader.Read(offlineActivationPage.serialTextBox));
				if (StringEmptyChecker.IsEmpty(computerKeyLock))
				{
					ResultWriter.Write(this, EmptyComputerKeyMessage.Get(), true);
					PageBinder.Bind(this, ImageProvider.Get(this), true);
					PageUpdater.Update(this, PageStateGetter.Get(this), true);
					return;
				}
				if (ComputerKeyValidator.IsInvalid(this, computerKeyLock))
				{
					ResultWriter.Write(this, InvalidComputerKeyMessage.Get(), true);
					PageBinder.Bind(this, ImageProvider.Get(this), true);
					PageUpdater.Update(this, PageStateGetter.Get(this), true);
					return;
				}
				lastError = MessageJoiner.Join(lastError, StringFormatter.Format(StringResources.GetString(125352), computerKeyLock));
				string encodedResponse;
				encodedResponse = string.Empty;
				// isConcurrentInReactivation starts true and isReplacementMissing starts false.
				// OfflineKeyChecker may change both by ref.
				bool isConcurrentInReactivation = true;
				bool isReplacementMissing = false;
				if (ActivationKeyRequiredCheck.IsRequired(this))
				{
					if (OfflineKeyChecker.Check(this, activationKey, true, true, true, ref isConcurrentInReactivation, ref encodedResponse, ref isReplacementMissing))
					{
						lastError = MessageJoiner.Join(lastError, StringFormatter.Format(StringResources.GetString(125290), activationKey));
					}
					else
					{
						// When the key check fails, the attempt continues only if status bit 64 is
						// set. Otherwise this return skips both the status report and
						// OfflineActivationCompletedEvent.
						int llstatus = (int)LicenseStatusReader3.ReadStatus(license);
						if (StatusFlagTester.Test(this, llstatus, 64))
						{
							lastError = MessageJoiner.Join(lastError, StringFormatter.Format(StringResources.GetString(125847), activationKey));
						}
						else
						{
							lastError = MessageJoiner.Join(lastError, StringFormatter.Format(StringResources.GetString(125877), activationKey));
							return;
						}
					}
				}
				string message;
				message = string.Empty;
				if (LicenseActivator.Activate(license, activationKey, computerKeyLock, activationResponse, ref message))
				{
					// licenseStatus is re-read after activation so that the demo test below sees
					// the new status.
					licenseStatus = (int)LicenseStatusReader3.ReadStatus(license);
					lastError = MessageJoiner.Join(lastError, ErrorMessageFormatter.Format(StringResources.GetString(125768), computerKeyLock, message));
					string text;
					text = ErrorMessageFormatter.Format(StringResources.GetString(125720), DefaultMessageGetter.GetMessage(), message);
					// For a demo status, a non-empty license message replaces the default success
					// text.
					if (KeyStatusChecker.Is(this, (MelleVio.ELicenseStatus)licenseStatus, MelleVio.ELicenseStatus.EKeyDemo))
					{
						if (!StringEmptyChecker.IsEmpty(LicenseMessageGetter.Get(this)))
						{
							text = LicenseMessageGetter.Get(this);
						}
					}
					ResultWriter.Write(this, text, true);
					TextSetter.SetText(welcomePage.subtitleLabel, MessageFormatter.Format(DefaultMessageGetter.GetMessage()));
					LicenseStatusNotifier.Notify(this);
					PageBinder.Bind(this, PageBinderSource.Get(this), true);
					PageUpdater.Update(this, PageUpdaterSource.Get(this), true);
					canGoBack = true;
					if (!ActivationKeyRequiredCheck.IsRequired(this))
					{
						// When no key is required, computerKeyLock is placed in the deactivation
						// page's searchBox, where Deactivate later reads its key.
						TextSetter.SetText(deactivationPage.searchBox, computerKeyLock);
					}
					ActivationCompletedNotifier.Notify(this);
					string licenseServerURL = string.Empty;
					string licenseVirtualRoot = string.Empty;
					// KeyPathResolver fills the server URL and virtual root by ref. Only the
					// virtual root is used below.
					KeyPathResolver.Resolve(license, ref licenseServerURL, ref licenseVirtualRoot);
					if (!ComputerKeyChecker.Check(license, activationKey, computerKeyLock, ref isNetBanned, ref isVpnBanned, ref errorMessage))
					{
						if (!isNetBanned || (!isVpnBanned && LicenseOptionChecker.IsSet(license)))
						{
							MessageDisplayer.Show(this, errorMessage, CaptionProvider.Get(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					computerKey = computerKeyLock;
					if (ActivationMethodsGetter.Get(this) != -1)
					{
						// These reports are sent at once, ahead of the final lastError report. On
						// a mismatch, the license server is also reset with 0.
						if (!ServerRootComparer.AreEqual(licenseVirtualRoot, computerKeyLock))
						{
							StatusReporter.Report(this, ErrorMessageFormatter.Format(StringResources.GetString(125699), licenseVirtualRoot, computerKeyLock));
							LicenseServerResetter.Reset(license, 0);
						}
						else
						{
							StatusReporter.Report(this, ErrorMessageFormatter.Format(StringResources.GetString(125674), licenseVirtualRoot, computerKeyLock));
						}
					}
				}
				else
				{
					// On failure, licenseStatus is still refreshed and the result page shows the
					// error caption with Activate's message.
					licenseStatus = (int)LicenseStatusReader3.ReadStatus(license);
					string text;
					text = ErrorMessageFormatter.Format(StringResources.GetString(125720), ErrorCaptionGetter.Get(), message);
					ResultWriter.Write(this, text, true);
					PageBinder.Bind(this, ImageProvider.Get(this), true);
					PageUpdater.Update(this, PageStateGetter.Get(this), true);
					lastError = MessageJoiner.Join(lastError, ErrorMessageFormatter.Format(StringResources.GetString(124123), computerKeyLock, message));
				}
			}
			catch (Exception ex)
			{
				string text2 = ErrorMessageFormatter.Format(StringResources.GetString(125720), ErrorCaptionGetter.Get(), ExceptionFormatter.Format(ex));
				ResultWriter.Write(this, text2, true);
				PageBinder.Bind(this, ImageProvider.Get(this), true);
				PageUpdater.Update(this, PageStateGetter.Get(this), true);
			}
			// The report and the event run after success, failure or a caught exception, but not
			// after the early returns. The event passes on the original sender and e.
			StatusReporter.Report(this, lastError);
			OfflineActivationCompletedEvent.Raise(this, sender, e);
		}

		/// <summary>
		/// Joins two messages with a resource separator, skipping empty parts. For example, ("",
		/// "x") gives "x", ("a", "") gives "a", and only ("a", "x") uses the separator.
		/// </summary>
		private string JoinMessages(string header, string l)
		{
			if (!StringEmptyChecker.IsEmpty(l))
			{
				if (StringEmptyChecker.IsEmpty(header))
				{
					return l;
				}
				return StringJoiner2.Join(header, StringResources.GetString(123169), l);
			}
			return header;
		}

		/// <summary>
		///     Deactivates a license.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public virtual void Deactivate(object sender, EventArgs e)
		{
			// The key is taken from deactivationPage.searchBox, normalized, and passed to
			// DeactivationRunner.
			activationKey = EmailNormalizer.Normalize(CaptionReader.Read(deactivationPage.searchBox));
			DeactivationRunner.Run(this, sender, e, activationKey);
		}

		/// <summary>
		/// The first store uses the license's current target, and only its result and computerKey
		/// are returned. The activation is then stored again to EFile, EFileCommonData and
		/// ERegistry in turn, each only when the original target differs from it. For EFile the
		/// test is against the enum's default value. Those extra computer keys go to v and are
		/// dropped.
		/// </summary>
		private bool TryStoreKeys(out string computerKey)
		{
			string v = string.Empty;
			computerKey = string.Empty;
			QlmLicenseLib.EStoreKeysTo persist = StoreKeysReader.Read(license);
			bool success = false;
			try
			{
				success = ActivationStorer.Store(license, ActivationKeyGetter.Get(this), true, false, true, ref computerKey);
				if (persist != default(QlmLicenseLib.EStoreKeysTo))
				{
					StoreKeysWriter.Write(license, QlmLicenseLib.EStoreKeysTo.EFile);
					ActivationStorer.Store(license, ActivationKeyGetter.Get(this), true, false, true, ref v);
				}
				if (persist != QlmLicenseLib.EStoreKeysTo.EFileCommonData)
				{
					StoreKeysWriter.Write(license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
					ActivationStorer.Store(license, ActivationKeyGetter.Get(this), true, false, true, ref v);
				}
				if (persist != QlmLicenseLib.EStoreKeysTo.ERegistry)
				{
					StoreKeysWriter.Write(license, QlmLicenseLib.EStoreKeysTo.ERegistry);
					ActivationStorer.Store(license, ActivationKeyGetter.Get(this), true, false, true, ref v);
				}
			}
			catch
			{
			}
			finally
			{
				// The original target is restored even when a store throws, so the license's
				// setting is left as it was found.
				StoreKeysWriter.Write(license, persist);
			}
			return success;
		}
	}
}
