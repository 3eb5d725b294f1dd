/*
 * Handles the outcome of license activation in the wizard. ProcessLicenseActivation and
 * ValidateActivation both start activation, pass the key to the shared license object, store the
 * resulting status in the licenseStatus field and choose an outcome by testing bit values of it in
 * the same order of precedence. ProcessLicenseActivation also binds or updates the wizard pages,
 * sets the activated field and the activation flag, and pushes the message to the welcome and
 * activation pages; ValidateActivation only returns a verdict and a response string.
 * UpdateRemainingDays turns a license's count or expiry date into a clamped progress value and
 * welcome text.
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
		/// Clears the deactivation page's detail label and both images; any exception from these
		/// calls is discarded, so the caller continues either way.
		/// </summary>
		private void DeactivateLicense2()
		{
			try
			{
				TextSetter.SetText(deactivationPage.detailLabel, string.Empty);
				ImageUpdater.SetImage(deactivationPage.warningIcon, null);
				ImageUpdater.SetImage(deactivationPage.thumbnail, null);
			}
			catch
			{
			}
		}

		private void UpdateWizardState(bool value)
		{
		}

		/// <summary>
		/// Reads the progress bar value first, then raises it: if the read gives 0 or less, 1 is
		/// written; if the read is still below value, value is written; finally value is set. For
		/// example, a read of 0 and value 5 writes 1, then 5, then sets 5. Each write has its own
		/// catch, so a failed first write still lets the later steps run.
		/// </summary>
		private void SetProgressValue(int value)
		{
			try
			{
				if (welcomePage != null && PageHandleReader.Read(welcomePage.progressBar) <= 0)
				{
					try
					{
						PageHandleWriter.Write(welcomePage.progressBar, 1);
					}
					catch
					{
					}
				}
				if (welcomePage != null && PageHandleReader.Read(welcomePage.progressBar) < value)
				{
					try
					{
						PageHandleWriter.Write(welcomePage.progressBar, value);
					}
					catch
					{
					}
				}
				if (welcomePage != null)
				{
					PageHandleSetter.Set(welcomePage.progressBar, value);
				}
			}
			catch
			{
			}
		}

		private void SetProgressStep(int step)
		{
			try
			{
				// A zero or negative step, such as -3, becomes 1 before it is written.
				if (step <= 0)
				{
					step = 1;
				}
				if (welcomePage != null)
				{
					PageHandleWriter.Write(welcomePage.progressBar, step);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the activated field, not a separate result. All out values and the state fields
		/// are reset first, so the empty-key return and the exception path both leave them defined;
		/// the status starts as EKeyPermanent until a branch replaces it.
		/// </summary>
		internal bool ProcessLicenseActivation(string key, bool verifyActivation, bool bindPages, bool updateAllPages, out bool isValid, out string message, out bool pendingActivation)
		{
			isValid = true;
			isDeactivating = false;
			activated = false;
			message = string.Empty;
			pendingActivation = false;
			LicenseStatusSetter2.SetStatus(this, ELicenseStatus.EKeyPermanent);
			DiagnosticLog.Write(4, 15, StringResources.GetString(115871), StringResources.GetString(114918));
			try
			{
				// With no key, activation is reset and false returned without touching any page;
				// isValid stays true.
				if (StringEmptyChecker.IsNullOrEmpty(key))
				{
					DiagnosticLog.Write(4, 20, StringResources.GetString(115871), StringResources.GetString(114817));
					ActivationReset.Reset(this);
					return false;
				}
				DiagnosticLog.Write(4, 25, StringResources.GetString(115871), StringResources.GetString(114850));
				ActivationStarter.Start(this);
				DiagnosticLog.Write(4, 30, StringResources.GetString(115871), StringResources.GetString(114797));
				LicenseActivator4.Activate(this, license, key, false, false);
				// The status is kept in the shared field as an int so single bits can be tested
				// below and by ValidateActivation.
				licenseStatus = (int)LicenseStatusReader3.ReadStatus(license);
				message = LicenseMessageFormatter.Format(license, key, licenseStatus);
				DiagnosticLog.Write(4, 35, StringResources.GetString(115871), ErrorMessageFormatter.Format(StringResources.GetString(114809), licenseStatus, message));
				// Verified pending case: flag 32 set, flag 16 clear, and the verifier accepting
				// the license type. ActivationRequester2 receives message by ref, so the text
				// built above can be replaced.
				if (verifyActivation && StatusFlagTester.Test(this, licenseStatus, 32) && !StatusFlagTester.Test(this, licenseStatus, 16) && ActivationVerifier2.Verify(license, LicenseTypeReader.GetLicenseType(license)))
				{
					ActivationRequester2.Request(this, bindPages, updateAllPages, key, ref message);
					DiagnosticLog.Write(4, 40, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115675)));
				}
				else if (!StatusFlagTester.Test(this, licenseStatus, 8) && !StatusFlagTester.Test(this, licenseStatus, 16) && !StatusFlagTester.Test(this, licenseStatus, 256) && !StatusFlagTester.Test(this, licenseStatus, 128))
				{
					// Reached only when none of flags 8, 16, 256 or 128 is set. Flag 32 here sets
					// pendingActivation, keeps activated false but sets the activation flag to
					// true, and skips the verifier check further down.
					if (StatusFlagTester.Test(this, licenseStatus, 32))
					{
						if (bindPages)
						{
							PageBinder.Bind(this, ImageProvider.GetImage(this), updateAllPages);
							PageUpdater.Update(this, PageStateGetter.GetState(this), updateAllPages);
						}
						else
						{
							PageUpdater.Update(this, PageStateGetter.GetState(this), updateAllPages);
						}
						pendingActivation = true;
						activated = false;
						ActivationFlagSetter.SetFlag(this, true);
					}
					else
					{
						// Flag 4 cleans the license before anything else; flag 64 then chooses
						// between the two sub-branches below, and only the second one sets
						// activated to true.
						if (StatusFlagTester.Test(this, licenseStatus, 4))
						{
							DiagnosticLog.Write(4, 45, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115586)));
							LicenseCleaner.Clean(this, license);
							if (StatusFlagTester.Test(this, licenseStatus, 64))
							{
								DiagnosticLog.Write(4, 50, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115566)));
								// The progress value is reset to 0 only when the counter on the
								// progress bar is non-zero.
								if (PageHandleCounter.GetCount(welcomePage.progressBar) != 0)
								{
									ProgressSetter.SetProgress(this, 0);
								}
								// The same status value is stored through one of two setters,
								// depending on FlagResolver.
								if (FlagResolver.Resolve(this))
								{
									LicenseStatusSetter2.SetStatus(this, (ELicenseStatus)licenseStatus);
								}
								else
								{
									LicenseStatusApplier.Apply(this, (ELicenseStatus)licenseStatus);
								}
								if (bindPages)
								{
									PageBinder.Bind(this, ActivationKeyGetter.GetKey(this), updateAllPages);
									PageUpdater.Update(this, ProductKeyGetter.GetKey(this), updateAllPages);
								}
								else
								{
									PageUpdater.Update(this, ProductKeyGetter.GetKey(this), updateAllPages);
								}
								// The expired message is read twice. The welcome label changes only
								// when it is non-empty, so a missing message never blanks it.
								if (!StringEmptyChecker.IsNullOrEmpty(LicenseKeyGetter.GetKey(this)))
								{
									TextSetter.SetText(welcomePage.welcomeLabel, LicenseKeyGetter.GetKey(this));
								}
								// Activated stays false even though the activation flag becomes
								// true.
								activated = false;
								ActivationFlagSetter.SetFlag(this, true);
								DiagnosticLog.Write(4, 55, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115409)));
							}
							else
							{
								DiagnosticLog.Write(4, 60, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115444)));
								LicenseStatusSetter2.SetStatus(this, (ELicenseStatus)licenseStatus);
								// The control's own message wins; the default message is used only
								// when it is empty.
								if (!StringEmptyChecker.IsNullOrEmpty(LicenseMessageGetter.GetMessage(this)))
								{
									message = LicenseMessageGetter.GetMessage(this);
								}
								else
								{
									message = MessageFormatter.Format(DefaultMessageGetter.GetMessage());
								}
								if (bindPages)
								{
									PageBinder.Bind(this, PageBinderSource.GetSource(this), updateAllPages);
									PageUpdater.Update(this, PageUpdaterSource.GetSource(this), updateAllPages);
								}
								else
								{
									PageUpdater.Update(this, PageUpdaterSource.GetSource(this), updateAllPages);
								}
								activated = true;
								ActivationFlagSetter.SetFlag(this, true);
								DiagnosticLog.Write(4, 65, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115430)));
							}
						}
						// Runs after the flag-4 handling whether or not flag 4 was set. If the
						// verifier accepts, the requester may overwrite the message chosen above;
						// the flag-2 branch runs only when it rejects.
						if (ActivationVerifier2.Verify(license, LicenseTypeReader.GetLicenseType(license)))
						{
							DiagnosticLog.Write(4, 70, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115329)));
							ActivationRequester2.Request(this, bindPages, updateAllPages, key, ref message);
						}
						else if (StatusFlagTester.Test(this, licenseStatus, 2))
						{
							// The only place isValid becomes false, yet activated is set to true
							// in the same branch.
							isValid = false;
							DiagnosticLog.Write(4, 75, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(115372)));
							if (bindPages)
							{
								PageBinder.Bind(this, PageBinderSource.GetSource(this), updateAllPages);
								PageUpdater.Update(this, PageUpdaterSource.GetSource(this), updateAllPages);
							}
							else
							{
								PageUpdater.Update(this, PageUpdaterSource.GetSource(this), updateAllPages);
							}
							message = DefaultMessageGetter.GetMessage();
							// The offline serial box is filled for every license type except
							// PermanentGeneric.
							if (LicenseTypeReader.GetLicenseType(license) != ELicenseType.PermanentGeneric)
							{
								TextSetter.SetText(offlineActivationPage.serialTextBox, OfflineKeyProvider.GetKey(this, key));
							}
							activated = true;
							ActivationFlagSetter.SetFlag(this, true);
							DiagnosticLog.Write(4, 80, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(130616)));
						}
					}
				}
				else
				{
					// Any of flags 8, 16, 256 or 128 lands here: pages refresh, and both activated
					// and the activation flag become false.
					if (bindPages)
					{
						PageBinder.Bind(this, ImageProvider.GetImage(this), updateAllPages);
						PageUpdater.Update(this, PageStateGetter.GetState(this), updateAllPages);
					}
					else
					{
						PageUpdater.Update(this, PageStateGetter.GetState(this), updateAllPages);
					}
					activated = false;
					ActivationFlagSetter.SetFlag(this, false);
				}
				DiagnosticLog.Write(4, 85, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(129513)));
				if (welcomePage != null)
				{
					PageRefresher.Refresh(welcomePage.progressBar);
				}
				DiagnosticLog.Write(4, 90, StringResources.GetString(115871), MessageFormatter.Format(StringResources.GetString(129348)));
				// With bindPages the result text repeats the message; otherwise the text is
				// cleared and an empty result written with true instead of updateAllPages.
				MessageWriter.Write(this, message, updateAllPages);
				if (bindPages)
				{
					ResultWriter.Write(this, message, updateAllPages);
				}
				else
				{
					TextClearer.Clear(this, string.Empty, true);
					ResultWriter.Write(this, string.Empty, true);
				}
			}
			catch (Exception ex)
			{
				// The exception text and stack are shown together, and the method still returns
				// whatever activated held when the exception occurred.
				MessageBoxShower.Show(MessageJoiner.Join(ExceptionFormatter.Format(ex), ExceptionStackFormatter.Format(ex)), StringResources.GetString(129399), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return activated;
		}

		/// <summary>
		/// Follows the same flag precedence as ProcessLicenseActivation but changes no page.
		/// Activate is called with true, true here and its return value becomes the response.
		/// </summary>
		internal bool ValidateActivation(string key, bool verifyActivation, bool acceptPending, out string response)
		{
			bool result = false;
			response = string.Empty;
			try
			{
				if (StringEmptyChecker.IsNullOrEmpty(key))
				{
					// An empty key yields a newly generated GUID string as the response and false.
					response = GuidGenerator.Generate();
					return false;
				}
				ActivationStarter.Start(this);
				response = LicenseActivator4.Activate(this, license, key, true, true);
				licenseStatus = (int)LicenseStatusReader3.ReadStatus(license);
				// Outcomes in order: verified pending gives true; any of flags 8, 16, 256 or 128
				// gives false; flag 32 alone gives false; flags 4 and 64 together give false
				// unless acceptPending; everything else gives true. For example, bits 4 and 64
				// with acceptPending true give true.
				if (verifyActivation && StatusFlagTester.Test(this, licenseStatus, 32) && !StatusFlagTester.Test(this, licenseStatus, 16) && ActivationVerifier2.Verify(license, LicenseTypeReader.GetLicenseType(license)))
				{
					result = true;
				}
				else if (StatusFlagTester.Test(this, licenseStatus, 8) || StatusFlagTester.Test(this, licenseStatus, 16) || StatusFlagTester.Test(this, licenseStatus, 256) || StatusFlagTester.Test(this, licenseStatus, 128))
				{
					result = false;
				}
				else if (StatusFlagTester.Test(this, licenseStatus, 32))
				{
					result = false;
				}
				else if (StatusFlagTester.Test(this, licenseStatus, 4) && StatusFlagTester.Test(this, licenseStatus, 64) && !acceptPending)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			catch (Exception ex)
			{
				// On an exception the response becomes the exception text and the result stays
				// false.
				response = ExceptionFormatter.Format(ex);
				MessageBoxShower.Show(ExceptionFormatter.Format(ex), StringResources.GetString(129666), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return result;
		}

		/// <summary>
		/// Passes the fixed status 512 to the message formatter; key is used only for that message.
		/// Sets both activated and isDeactivating to true.
		/// </summary>
		private void ApplyLicenseStatus(bool bindPages, bool updateAllPages, string key, out string message)
		{
			message = string.Empty;
			if (bindPages)
			{
				PageBinder.Bind(this, PageBinderSource.GetSource(this), updateAllPages);
				PageUpdater.Update(this, PageUpdaterSource.GetSource(this), updateAllPages);
			}
			else
			{
				PageUpdater.Update(this, PageUpdaterSource.GetSource(this), updateAllPages);
			}
			message = LicenseMessageFormatter.Format(license, key, 512);
			activated = true;
			isDeactivating = true;
			ActivationFlagSetter.SetFlag(this, true);
		}

		/// <summary>
		/// Builds a fresh license from the loaded file and fills it with the control's data, both
		/// keys and the DotNet engine. A positive count is returned only when activationKey is
		/// non-empty; every other case returns 0.
		/// </summary>
		private int LoadLicenseDays()
		{
			QlmLicense qlmLicense = LicenseFileReader.Read(LicenseLoader2.Load(this));
			LicenseDataSetter.Set(qlmLicense, LicenseNameGetter.GetName(this), LicenseEmailGetter.GetEmail(this), LicenseKeyValueGetter.GetValue(this), LicenseDateGetter.GetDate(this), encryptionKey, persistenceKey);
			LicenseInfoSetter.Set(qlmLicense, LicenseCountGetter.GetCount(this));
			PersistenceSetter.Set(qlmLicense, EngineNameGetter.GetName(this));
			EngineSetter.SetEngine(qlmLicense, ELicenseEngineLibrary.DotNet);
			if (!StringEmptyChecker.IsNullOrEmpty(activationKey))
			{
				KeyStore.Store(qlmLicense, activationKey);
				if (LicenseCountReader.GetCount(qlmLicense) > 0)
				{
					return LicenseCountReader.GetCount(qlmLicense);
				}
				return 0;
			}
			return 0;
		}

		private void UpdateRemainingDays(QlmLicense qlmLicense)
		{
			int num = default(int);
			ELicenseStatus licenseStatus = LicenseStatusReader3.ReadStatus(qlmLicense);
			// When the status check matches EKeyNeedsActivation, the button is disabled and
			// nothing else changes.
			if (KeyStatusChecker.Check(this, licenseStatus, ELicenseStatus.EKeyNeedsActivation))
			{
				ButtonStateSetter.SetState(this, false);
				return;
			}
			int num2 = 0;
			// The license's own count is used when positive; otherwise the control's default
			// count.
			num2 = ((LicenseCountReader.GetCount(qlmLicense) <= 0) ? DefaultCountGetter.GetCount(this) : LicenseCountReader.GetCount(qlmLicense));
			// The date-based count is used only when the expiry differs from referenceDate and no count
			// was found. A missing license date (MinValue) is measured from now. For example, 10
			// days to expiry gives 10.
			if (!DateComparer3.AreEqual(ExpiryDateReader.GetExpiryDate(qlmLicense), referenceDate))
			{
				DateTime dateTime = LicenseDateReader2.GetDate(qlmLicense);
				if (DateChecker.AreEqual(dateTime, DateTime.MinValue))
				{
					dateTime = Clock.Now();
				}
				TimeSpan timeSpan = DateDifference.Subtract(ExpiryDateReader.GetExpiryDate(qlmLicense), dateTime);
				// The date-based value replaces num2 only if num2 is still 0. A result of 0
				// becomes 1, and a negative one such as -3 becomes 0.
				if (num2 == 0)
				{
					num2 = (int)TimeSpanConverter.ToDays(ref timeSpan);
				}
				if (num2 == 0)
				{
					num2 = 1;
				}
				if (num2 < 0)
				{
					num2 = 0;
				}
			}
			// The total is stored before the current count is read and clamped against it.
			CountSetter.SetCount(this, num2);
			// The current count is kept between 0 and num2; for example, 12 against a total of 10
			// becomes 10.
			num = CountReader.GetCount(qlmLicense);
			if (num > num2)
			{
				num = num2;
			}
			if (num < 0)
			{
				num = 0;
				// A negative count resets the progress only when the counter on the progress bar
				// is non-zero.
				if (PageHandleCounter.GetCount(welcomePage.progressBar) != 0)
				{
					ProgressSetter.SetProgress(this, 0);
				}
			}
			else
			{
				ProgressSetter.SetProgress(this, num);
			}
			if (welcomePage != null)
			{
				// The label shows the count and total with the control's product name, or with the
				// fallback name when that is empty.
				if (StringEmptyChecker.IsNullOrEmpty(ProductNameGetter.GetName(this)))
				{
					TextSetter.SetText(welcomePage.welcomeLabel, ErrorMessageFormatter.Format(ProductNameSource.GetName(), num, num2));
				}
				else
				{
					TextSetter.SetText(welcomePage.welcomeLabel, ErrorMessageFormatter.Format(ProductNameGetter.GetName(this), num, num2));
				}
			}
		}

		public void ShowLicenseResult(string msg, bool updateStatusOfAllPages)
		{
			// An empty message changes nothing; otherwise the welcome subtitle is set, and both
			// activation pages only when asked.
			if (!StringEmptyChecker.IsNullOrEmpty(msg))
			{
				if (welcomePage != null)
				{
					TextSetter.SetText(welcomePage.subtitleLabel, msg);
				}
				if (updateStatusOfAllPages)
				{
					TextSetter.SetText(onlineActivationPage.messageLabel, msg);
					TextSetter.SetText(offlineActivationPage.messageLabel, msg);
				}
			}
		}

		/// <summary>
		/// Unlike ShowLicenseResult, writes the message even when it is empty, also sets the two
		/// tooltips, and discards any exception.
		/// </summary>
		private void ShowActivationMessage(string message, bool updateAllPages)
		{
			try
			{
				if (updateAllPages)
				{
					TextSetter.SetText(onlineActivationPage.messageLabel, message);
					TextSetter.SetText(offlineActivationPage.messageLabel, message);
					TooltipSetter.SetToolTip(toolTip, onlineActivationPage.helpIcon, message);
					TooltipSetter.SetToolTip(toolTip, offlineActivationPage.iconBox, message);
				}
				if (welcomePage != null)
				{
					TextSetter.SetText(welcomePage.subtitleLabel, message);
				}
			}
			catch
			{
			}
		}
	}
}
