/*
 * Handles the activation side of the wizard control: it resets status text, fills the welcome-page
 * progress bar and borrowing-day line, and decides what each license status means for the wizard.
 * ActivateAccordingToTheStatus checks a key against the shared license field and stores the result
 * in licenseStatus. It then tests status flags in a fixed order to pick a page, a button set, the
 * finish state and a message. PreValidateActivationKey runs the same check and mostly the same
 * flag order, but only to return whether online activation applies, without moving pages.
 * ActivateLicense and ActivateAccordingToTheStatus both write the shared activationSucceeded and
 * isInitialized fields. GetDefaultBorrowingDays builds its own license object instead of using the
 * shared one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region UI updates


        /// <summary>
        /// Blanks every status surface before a new attempt so text from an earlier run is not
        /// shown. The floating page label is null-checked because that page may not have created
        /// it, while the other displays are called directly.
        /// </summary>
        void ClearStatusMessages()
        {
            MessageDisplay.ShowMessage(this, string.Empty, true);
            OnlineStatusDisplay.ShowMessage(this, string.Empty, true);
            OfflineStatusDisplay.ShowMessage(this, string.Empty, true);
            ConfirmationCleaner.Clear(this);
            if (floatingLicensePage.statusLabel != null)
            {
                LabelTextWriter.SetText(floatingLicensePage.statusLabel, string.Empty);
            }
            LicenseInfoToggle.SetVisible(this, false);
        }

        void ClearDeactivationStatus()
        {
            // Exceptions from the deactivation page controls are swallowed, so clearing never
            // reaches the caller as an error.
            try
            {
                LabelTextWriter.SetText(deactivationPage.noteLabel, string.Empty);
                ImageSetter.SetImage(deactivationPage.iconPicture, null);
                ImageSetter.SetImage(deactivationPage.statusPicture, null);
            }
            catch
            {
            }
        }

        void UpdateConfirmationCodeUI(bool success)
        {

        }

        /// <summary>
        /// Makes sure the bar can hold the given value, then sets the value to that same number, so
        /// the bar ends up full. Each SetMaximum call has its own try, so one failing does not stop
        /// the value from being set. Example: maximum 5 with a current maximum of 3 is raised to 5,
        /// then the value becomes 5.
        /// </summary>
        void SetProgressBarInfo(int maximum)
        {
            try
            {
                if (welcomePage != null)
                {
                    // A non-positive maximum is raised to 1 first. With maximum 0 the bar gets a
                    // maximum of 1, the next test (1 < 0) fails, and the value is set to 0.
                    if (ProgressMaximumReader.Read(welcomePage.progressBar) <= 0)
                    {
                        try
                        {
                            SelfHolder156.SetMaximum(welcomePage.progressBar, 1);
                        }
                        catch
                        {
                        }
                    }
                    // This step only ever raises the maximum and never lowers it.
                    if (ProgressMaximumReader.Read(welcomePage.progressBar) < maximum)
                    {
                        try
                        {
                            SelfHolder156.SetMaximum(welcomePage.progressBar, maximum);
                        }
                        catch
                        {
                        }
                    }

                    SelfHolder133.SetValue(welcomePage.progressBar, maximum);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clamps non-positive input to 1 before applying it; for example -3 and 0 both become 1.
        /// Any exception is swallowed.
        /// </summary>
        void SetMaximumProgressValue(int value)
        {
            try
            {
                if (value <= 0)
                {
                    value = 1;
                }

                if (welcomePage != null)
                {
                    SelfHolder156.SetMaximum(welcomePage.progressBar, value);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region core code
        /// <summary>
        /// The out values and fields are preset before anything that can throw. After an exception,
        /// the caller therefore gets hasOfflineActivationKey true, hasupdate false, and a false
        /// return unless a success branch had already set activationSucceeded. strBorrowExpire may
        /// hold the check description or a branch message by then.
        /// </summary>
        internal bool ActivateAccordingToTheStatus(string keyTErr, bool isFloating, bool isQlmServer, bool isBackup, out bool hasOfflineActivationKey, out string strBorrowExpire, out bool hasupdate)
        {
            hasOfflineActivationKey = true;
            isInitialized = false;
            activationSucceeded = false;
            strBorrowExpire = string.Empty;
            hasupdate = false;
            // Resets the displayed status to EKeyPermanent before the real status is known.
            SelfHolder4192.UpdateStatus(this, ELicenseStatus.EKeyPermanent);
            EventLogger.Log(4, 15, StringTable.Resolve(25671), StringTable.Resolve(25109));
            try
            {
                // An empty key sends the wizard back one page and returns false, before any
                // connection is prepared or the key is checked.
                if (LicenseKeyValidator.IsEmpty(keyTErr))
                {
                    EventLogger.Log(4, 20, StringTable.Resolve(25671), StringTable.Resolve(25202));
                    PageResetter.ResetToPreviousPage(this);
                    return false;
                }
                EventLogger.Log(4, 25, StringTable.Resolve(25671), StringTable.Resolve(31543));

                ConnectionPreparer.Prepare(this);

                EventLogger.Log(4, 30, StringTable.Resolve(25671), StringTable.Resolve(31679));

                // The check result is not kept here (both flags false, unlike
                // PreValidateActivationKey). The outcome is read back from the license as a status
                // number on the next line.
                LicenseKeyChecker.Check(this, license, keyTErr, false, false);

                licenseStatus = (int)SelfHolder502.GetStatus(license);

                // This starting description is returned unless a later branch replaces it.
                strBorrowExpire = SelfHolder525.Describe(license, keyTErr, licenseStatus);

                EventLogger.Log(4, 35, StringTable.Resolve(25671), MessageFormatter2.Format(StringTable.Resolve(29971), licenseStatus, strBorrowExpire));

                // The branches are tested in order and only the first match runs. Floating mode
                // with flag 32 set, flag 16 clear and a type that SelfHolder511.IsPermanent
                // accepts goes straight to first-time activation.
                if (isFloating && StatusFlagTester.Has(this, licenseStatus, 32) && !StatusFlagTester.Has(this, licenseStatus, 16)
                    && SelfHolder511.IsPermanent(license, SelfHolder510.GetLicenseType(license)))
                {
                    FirstTimeActivator.Activate(this, isQlmServer, isBackup, keyTErr, ref strBorrowExpire);
                    EventLogger.Log(4, 40, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(30075), default(ReadOnlySpan<object>)));
                }
                else if (StatusFlagTester.Has(this, licenseStatus, 8) || StatusFlagTester.Has(this, licenseStatus, 16)
                    || StatusFlagTester.Has(this, licenseStatus, 256) || StatusFlagTester.Has(this, licenseStatus, 128))
                {
                    // Only in server mode does the wizard change page. Otherwise only the button
                    // set changes, and the current page stays. The same pattern repeats in every
                    // branch below.
                    if (isQlmServer)
                    {
                        PageNavigator.GoTo(this, RetryPage.Get(this), isBackup);
                        ButtonStateSetter.Apply(this, RetryButtons.Get(this), isBackup);
                    }
                    else
                    {
                        ButtonStateSetter.Apply(this, RetryButtons.Get(this), isBackup);
                    }
                    activationSucceeded = false;
                    FinishStateSetter.Set(this, false);
                }
                else if (StatusFlagTester.Has(this, licenseStatus, 32))
                {
                    if (isQlmServer)
                    {
                        PageNavigator.GoTo(this, RetryPage.Get(this), isBackup);
                        ButtonStateSetter.Apply(this, RetryButtons.Get(this), isBackup);
                    }
                    else
                    {
                        ButtonStateSetter.Apply(this, RetryButtons.Get(this), isBackup);
                    }
                    hasupdate = true;
                    activationSucceeded = false;
                    FinishStateSetter.Set(this, true);
                }
                else
                {
                    // Flag 4 has two outcomes. With flag 64 the valid page is shown and finish is
                    // enabled without success; without 64 the result page is shown and
                    // activationSucceeded becomes true.
                    if (StatusFlagTester.Has(this, licenseStatus, 4))
                    {
                        EventLogger.Log(4, 45, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(30130), default(ReadOnlySpan<object>)));
                        LicenseInfoUpdater.Update(this, license);

                        if (StatusFlagTester.Has(this, licenseStatus, 64))
                        {
                            EventLogger.Log(4, 50, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(28911), default(ReadOnlySpan<object>)));
                            // The remaining count is zeroed only when the bar currently holds a
                            // non-zero value.
                            if (SelfHolder134.GetValue(welcomePage.progressBar) != 0)
                            {
                                RemainingCountSetter.Set(this, 0);
                            }
                            // StatusModeChecker decides which of the two updaters receives the
                            // status.
                            if (StatusModeChecker.IsActive(this))
                            {
                                SelfHolder4192.UpdateStatus(this, (ELicenseStatus)licenseStatus);
                            }
                            else
                            {
                                AlternateStatusUpdater.Update(this, (ELicenseStatus)licenseStatus);
                            }
                            if (isQlmServer)
                            {
                                PageNavigator.GoTo(this, ValidPage.Get(this), isBackup);
                                ButtonStateSetter.Apply(this, ValidButtons.Get(this), isBackup);
                            }
                            else
                            {
                                ButtonStateSetter.Apply(this, ValidButtons.Get(this), isBackup);
                            }
                            // A custom welcome text replaces the section label only when it is
                            // non-empty.
                            if (!LicenseKeyValidator.IsEmpty(WelcomeTextReader.Read(this)))
                            {
                                LabelTextWriter.SetText(welcomePage.labelSection1, WelcomeTextReader.Read(this));
                            }
                            activationSucceeded = false;
                            FinishStateSetter.Set(this, true);
                            EventLogger.Log(4, 55, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29503), default(ReadOnlySpan<object>)));
                        }
                        else
                        {
                            EventLogger.Log(4, 60, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29468), default(ReadOnlySpan<object>)));
                            SelfHolder4192.UpdateStatus(this, (ELicenseStatus)licenseStatus);
                            // A non-empty custom update message takes priority over the default
                            // from SelfHolder506.GetMessage.
                            if (!LicenseKeyValidator.IsEmpty(UpdateMessageReader.Read(this)))
                            {
                                strBorrowExpire = UpdateMessageReader.Read(this);
                            }
                            else
                            {
                                strBorrowExpire = SelfHolder0432.Format(SelfHolder506.GetMessage(), default(ReadOnlySpan<object>));
                            }
                            if (isQlmServer)
                            {
                                PageNavigator.GoTo(this, ResultPage.Get(this), isBackup);
                                ButtonStateSetter.Apply(this, ResultButtons.Get(this), isBackup);
                            }
                            else
                            {
                                ButtonStateSetter.Apply(this, ResultButtons.Get(this), isBackup);
                            }
                            activationSucceeded = true;
                            FinishStateSetter.Set(this, true);
                            EventLogger.Log(4, 65, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29556), default(ReadOnlySpan<object>)));
                        }
                    }

                    // Runs after the flag-4 block whether or not flag 4 was set. A permanent type
                    // goes to first-time activation; otherwise flag 2 selects the offline path.
                    if (SelfHolder511.IsPermanent(license, SelfHolder510.GetLicenseType(license)))
                    {
                        EventLogger.Log(4, 70, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29621), default(ReadOnlySpan<object>)));
                        FirstTimeActivator.Activate(this, isQlmServer, isBackup, keyTErr, ref strBorrowExpire);
                    }
                    else if (StatusFlagTester.Has(this, licenseStatus, 2))
                    {
                        // Flag 2 without a permanent type is the only path that reports false
                        // here.
                        hasOfflineActivationKey = false;
                        EventLogger.Log(4, 75, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29584), default(ReadOnlySpan<object>)));
                        if (isQlmServer)
                        {
                            PageNavigator.GoTo(this, ResultPage.Get(this), isBackup);
                            ButtonStateSetter.Apply(this, ResultButtons.Get(this), isBackup);
                        }
                        else
                        {
                            ButtonStateSetter.Apply(this, ResultButtons.Get(this), isBackup);
                        }
                        strBorrowExpire = SelfHolder506.GetMessage();
                        // The computer key is written to the offline page for every type except
                        // PermanentGeneric.
                        if (SelfHolder510.GetLicenseType(license) != ELicenseType.PermanentGeneric)
                        {
                            LabelTextWriter.SetText(offlineActivationPage.SecondaryTextBox, ComputerKeyBuilder.Build(this, keyTErr));
                        }
                        activationSucceeded = true;
                        FinishStateSetter.Set(this, true);
                        EventLogger.Log(4, 80, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29678), default(ReadOnlySpan<object>)));
                    }
                }

                // Every path that gets past the empty-key check and does not throw resets the
                // progress bar and presents the result message.
                EventLogger.Log(4, 85, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29209), default(ReadOnlySpan<object>)));
                if (welcomePage != null)
                {
                    ProgressResetter.Reset(welcomePage.progressBar);
                }
                EventLogger.Log(4, 90, StringTable.Resolve(25671), SelfHolder0432.Format(StringTable.Resolve(29184), default(ReadOnlySpan<object>)));
                ResultPresenter.Present(this, strBorrowExpire, isBackup);

                // Server mode shows the message. Otherwise the online and main displays are
                // blanked.
                if (isQlmServer)
                {
                    MessageDisplay.ShowMessage(this, strBorrowExpire, isBackup);
                }
                else
                {
                    OnlineStatusDisplay.ShowMessage(this, string.Empty, true);
                    MessageDisplay.ShowMessage(this, string.Empty, true);
                }
            }
            catch (Exception exActivateAccordingToTheStatus)
            {
                // The exception message and stack trace are shown in an error box and not
                // rethrown, so the caller only sees the return value.
                SelfHolder523.Show(StringJoiner.Join(ExceptionFormatter.GetMessage(exActivateAccordingToTheStatus), StackTraceReader.Read(exActivateAccordingToTheStatus)), StringTable.Resolve(29301), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return activationSucceeded;
        }

        /// <summary>
        /// Returns true when online activation should proceed, without changing pages. strResult
        /// carries the check text, the no-key message, or the exception message. The first test
        /// uses isQlmServer where ActivateAccordingToTheStatus uses isFloating.
        /// </summary>
        internal bool PreValidateActivationKey(string keyTErr, bool isQlmServer, bool isBackup, out string strResult)
        {
            bool actiOnline = false;
            strResult = string.Empty;
            try
            {
                // An empty key returns false with the no-key message and skips the check.
                if (LicenseKeyValidator.IsEmpty(keyTErr))
                {
                    strResult = NoKeyMessage.Get();
                    return false;
                }

                ConnectionPreparer.Prepare(this);

                // With both flags true the check's text is returned to the caller as strResult.
                strResult = LicenseKeyChecker.Check(this, license, keyTErr, true, true);

                licenseStatus = (int)SelfHolder502.GetStatus(license);

                if (isQlmServer && StatusFlagTester.Has(this, licenseStatus, 32) && !StatusFlagTester.Has(this, licenseStatus, 16)
                    && SelfHolder511.IsPermanent(license, SelfHolder510.GetLicenseType(license)))
                {
                    actiOnline = true;
                }
                else if (StatusFlagTester.Has(this, licenseStatus, 8) || StatusFlagTester.Has(this, licenseStatus, 16)
                    || StatusFlagTester.Has(this, licenseStatus, 256) || StatusFlagTester.Has(this, licenseStatus, 128))
                {
                    actiOnline = false;
                }
                else if (StatusFlagTester.Has(this, licenseStatus, 32))
                {
                    actiOnline = false;
                }
                else if (StatusFlagTester.Has(this, licenseStatus, 4) && StatusFlagTester.Has(this, licenseStatus, 64) && !isBackup)
                {
                    actiOnline = false;
                }
                else
                {
                    // Any status that matched none of the earlier tests, including one with none
                    // of these flags, counts as online-capable.
                    actiOnline = true;
                }
            }
            catch (Exception exActivateAccordingToTheStatus)
            {
                // An exception leaves actiOnline false, so the method returns false with the
                // exception message in strResult.
                strResult = ExceptionFormatter.GetMessage(exActivateAccordingToTheStatus);
                SelfHolder523.Show(ExceptionFormatter.GetMessage(exActivateAccordingToTheStatus), StringTable.Resolve(100798), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return actiOnline;
        }

        /// <summary>
        /// An empty message changes nothing, so existing label text stays. The welcome label is
        /// written only if that page exists. The online and offline labels are written only when
        /// updateStatusOfAllPages is true.
        /// </summary>
        public void ShowLicenseResult(string msg, bool updateStatusOfAllPages)
        {
            if (!LicenseKeyValidator.IsEmpty(msg))
            {
                if (welcomePage != null)
                    LabelTextWriter.SetText(welcomePage.labelSection2, msg);
                if (updateStatusOfAllPages)
                {
                    LabelTextWriter.SetText(onlineActivationPage.messageLabel, msg);
                    LabelTextWriter.SetText(offlineActivationPage.StatusLabel, msg);
                }
            }
        }

        /// <summary>
        /// Builds a fresh license object from the control's settings and keys, using the DotNet
        /// engine library, and validates the activationKey field against it. Returns the license
        /// duration when positive, otherwise 0; an empty activationKey also returns 0. The shared
        /// license field is not touched.
        /// </summary>
        int GetDefaultBorrowingDays()
        {
            QlmLicense qlmLicense = LicenseLoader.Load(SelfHolder5542.Get(this));
            ProductDefiner.Define(qlmLicense, SelfHolder5552.Get(this), SelfHolder5562.Get(this), SelfHolder5572.Get(this), SelfHolder5582.Get(this), encryptionKey, persistenceKey);
            LicenseOptionApplier.Apply(qlmLicense, SelfHolder5592.Get(this));
            LicenseClearer.Clear(qlmLicense, SelfHolder5602.Get(this));
            EngineLibrarySetter.Set(qlmLicense, ELicenseEngineLibrary.DotNet);

            if (!LicenseKeyValidator.IsEmpty(activationKey))
            {
                KeyValidator.Validate(qlmLicense, activationKey);
                if (LicenseDurationReader.Read(qlmLicense) <= 0)
                {
                    return 0;
                }
                return LicenseDurationReader.Read(qlmLicense);
            }
            return 0;
        }

        /// <summary>
        /// Returns early and hides the info area while the license still needs activation.
        /// Otherwise it computes total and current days, stores them, and writes them into the
        /// welcome label.
        /// </summary>
        void UpdateBorrowingDaysInfo(QlmLicense qlmLicense)
        {
            int currentDays = 0;
            ELicenseStatus status = SelfHolder502.GetStatus(qlmLicense);
            if (LicenseStatusFlagChecker.IsSet(this, status, ELicenseStatus.EKeyNeedsActivation))
            {
                LicenseInfoToggle.SetVisible(this, false);
                return;
            }

            int totalDays = 0;
            // A positive license duration is used first, and DefaultDaysReader is the fallback.
            if (LicenseDurationReader.Read(qlmLicense) > 0)
            {
                totalDays = LicenseDurationReader.Read(qlmLicense);
            }
            else
            {
                totalDays = DefaultDaysReader.Read(this);
            }

            // Only when the expiry date differs from oleAutomationEpoch is the total derived from
            // dates. A missing install date (DateTime.MinValue) is replaced by the current time.
            // The expiry-minus-install span is used only if the total is still 0.
            if (DateInequalityChecker.Differs(LicenseExpiryDateReader.Read(qlmLicense), oleAutomationEpoch))
            {
                DateTime installationDate = InstallDateReader.Read(qlmLicense);
                if (SelfHolder081.AreEqual(installationDate, DateTime.MinValue))
                {
                    installationDate = Clock.Now();
                }

                TimeSpan ts = DateDifferenceCalculator.Calculate(LicenseExpiryDateReader.Read(qlmLicense), installationDate);
                if (totalDays == 0)
                {
                    totalDays = (int)TimeSpanDays.Total(ref ts);
                }
                // The zero check comes before the negative check, so a negative span clamps to 0,
                // not 1. Example: expiry 10 days after install gives 10; expiry 3 days before
                // install gives -3, which becomes 0.
                if (totalDays == 0)
                {
                    totalDays = 1;
                }
                if (totalDays < 0)
                {
                    totalDays = 0;
                }
            }

            BorrowDaysSetter.Set(this, totalDays);

            // The count is capped at the total; for example a count of 12 with a total of 10 shows
            // 10.
            currentDays = LicenseSeatCounter.Count(qlmLicense);
            if (currentDays > totalDays)
            {
                currentDays = totalDays;
            }

            // A negative count shows as 0. The remaining count is cleared only when the bar holds
            // a non-zero value.
            if (currentDays < 0)
            {
                currentDays = 0;
                if (SelfHolder134.GetValue(welcomePage.progressBar) != 0)
                {
                    RemainingCountSetter.Set(this, 0);
                }
            }
            else
            {
                RemainingCountSetter.Set(this, currentDays);
            }

            if (welcomePage != null)
            {
                // The custom format is used if non-empty, otherwise the default. Either way it
                // gets currentDays then totalDays, for example 4 and 10.
                if (LicenseKeyValidator.IsEmpty(DaysFormatReader.Read(this)))
                {
                    LabelTextWriter.SetText(welcomePage.labelSection1, MessageFormatter2.Format(DefaultDaysFormat.Get(), currentDays, totalDays));
                    return;
                }
                LabelTextWriter.SetText(welcomePage.labelSection1, MessageFormatter2.Format(DaysFormatReader.Read(this), currentDays, totalDays));
            }
        }

        /// <summary>
        /// Marks activation as complete regardless of input. In offline mode it moves to the result
        /// page, and in online mode only the buttons change. The description uses the fixed status
        /// 512 instead of licenseStatus.
        /// </summary>
        void ActivateLicense(bool isOffline, bool isQlmServer, string keyTErr, out string strResult)
        {
            strResult = string.Empty;

            if (isOffline)
            {
                PageNavigator.GoTo(this, ResultPage.Get(this), isQlmServer);
                ButtonStateSetter.Apply(this, ResultButtons.Get(this), isQlmServer);
            }
            else
            {
                ButtonStateSetter.Apply(this, ResultButtons.Get(this), isQlmServer);
            }

            strResult = SelfHolder525.Describe(license, keyTErr, 512);

            activationSucceeded = true;
            isInitialized = true;
            FinishStateSetter.Set(this, true);
        }
        #endregion
    }

}
