/*
 * Runs the offline activation and the deactivation steps of the licensing wizard control. It reads
 * keys from the wizard pages and checks them against the shared license object, then asks the
 * license library to activate or release. It updates the page text, the status and icon images,
 * and shared fields such as canClose, computerKey, lastActivationResult and deactivationSucceeded.
 * ActivateOffline and DeactivateLicense turn any exception into a failure message on the page.
 * Their input-check failures return early, before the logging and completion calls at the end of
 * each method.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using QlmLicenseLib;
using CyreRen.Properties;


namespace DorleNor.v10
{
    public partial class QlmWizardControl : System.Windows.Forms.UserControl, ISupportInitialize
    {
        #region Event Handlers

        /// <summary>
        /// Subscribes and unsubscribes without a lock. Each accessor snapshots the delegate field,
        /// builds the new invocation list and swaps it in only if the field still holds the
        /// snapshot. If another thread changed the field in between, the loop retries with that
        /// newer value.
        /// </summary>
        public event QlmCloseHandler QlmClose
        {
            add
            {
                QlmCloseHandler o_value = null;
                QlmCloseHandler o_temp = closeHandler;
                do
                {
                    o_value = o_temp;
                    // CompareExchange returns the value the field held before the call. If that
                    // equals the snapshot in o_value, the swap took effect and the loop ends.
                    // Otherwise o_temp now holds the other thread's delegate and the combine is
                    // redone on it.
                    o_temp = Interlocked.CompareExchange<QlmCloseHandler>(ref closeHandler, (QlmCloseHandler)((QlmCloseHandler)MulticastDelegate.Combine(o_value, value)), o_temp);
                } while (o_temp != o_value);
            }

            remove
            {
                QlmCloseHandler o_value = null;
                QlmCloseHandler o_temp = closeHandler;
                do
                {
                    o_value = o_temp;
                    // Removing a handler that is not in the list leaves the list as it was, so the
                    // swap still succeeds and the loop ends after one pass.
                    o_temp = Interlocked.CompareExchange<QlmCloseHandler>(ref closeHandler, (QlmCloseHandler)((QlmCloseHandler)MulticastDelegate.Remove(o_value, value)), o_temp);
                } while (o_temp != o_value);
            }
        }



        /// <summary>
        /// Uses the same compare-and-swap retry loop as QlmClose, applied to the buy-now delegate
        /// field.
        /// </summary>
        public event QlmBuyNowHandler QlmBuyNow
        {
            add
            {

                QlmBuyNowHandler o_value = null;
                QlmBuyNowHandler o_temp = buyNowHandler;
                do
                {
                    o_value = o_temp;
                    o_temp = Interlocked.CompareExchange<QlmBuyNowHandler>(ref buyNowHandler, (QlmBuyNowHandler)((QlmBuyNowHandler)MulticastDelegate.Combine(o_value, value)), o_temp);
                } while (o_temp != o_value);
            }

            remove
            {

                QlmBuyNowHandler o_value = null;
                QlmBuyNowHandler o_temp = buyNowHandler;
                do
                {
                    o_value = o_temp;
                    o_temp = Interlocked.CompareExchange<QlmBuyNowHandler>(ref buyNowHandler, (QlmBuyNowHandler)((QlmBuyNowHandler)MulticastDelegate.Remove(o_value, value)), o_temp);
                } while (o_temp != o_value);
            }
        }
        #endregion
        #region Public/ Protected Methods / Properties

        #region Public Activation Methods

        /// <summary>
        /// Validates the activation key and the computer key typed on the offline page, then
        /// activates through the license library. It stores the outcome in the shared fields and in
        /// the page images. Log text builds up in lastActivationResult and is written out only when
        /// the method reaches its end.
        /// </summary>
        public virtual void ActivateOffline(object sender, EventArgs e)
        {
            try
            {
                // Resets the shared result fields so that a failed attempt cannot leave a success
                // flag or log text from an earlier run.
                isActivated = false;
                lastActivationResult = string.Empty;

                PrepareConnection();

                activationKey = offlineActivationPage.KeyTextBox.Text.Trim();

                // Closing is blocked from here on; only the successful activation branch sets
                // canClose back to true.
                canClose = false;

                // A blank activation key is rejected only when one is required. Otherwise the
                // empty key is passed on to license.ActivateOffline.
                if (string.IsNullOrEmpty(activationKey) && RequiresActivationKey)
                {
                    ShowMessage(Resources.ActivationKeyIsBlank_Text, true);
                    SetStatusImage(FailureStatusImage, true);
                    SetIconImage(FailureIconImage, true);
                    return;
                }

                #region check activation key in use

                // Because of short-circuit evaluation, the in-use lookup runs only when the
                // key-check option is enabled. AllowReactivation lets a key that is already in use
                // through.
                if (KeyCheckOptions.IsEnabled(KeyCheckOption) && ComputerKeyValidator.IsKeyInUse(license, activationKey) && !AllowReactivation)
                {
                    ShowMessage(Resources.ActivationKeyInUse_Text, true);
                    SetStatusImage(FailureStatusImage, true);
                    SetIconImage(FailureIconImage, true);
                    return;
                }

                #endregion

                // The computer id is derived from the untrimmed text of the secondary box, while
                // answerKey below is the trimmed text of the same box.
                string computerId = GetComputerId(offlineActivationPage.SecondaryTextBox.Text);
                string answerKey = string.Empty;

                answerKey = offlineActivationPage.SecondaryTextBox.Text.Trim();
                if (string.IsNullOrEmpty(answerKey))
                {
                    ShowMessage(Resources.AnswerKeyIsBlank_Text, true);
                    SetStatusImage(FailureStatusImage, true);
                    SetIconImage(FailureIconImage, true);
                    return;
                }
                // Rejects a non-blank computer key that fails the format check before any license
                // call is made.
                if (IsComputerKeyInvalid(answerKey))
                {
                    ShowMessage(Resources.InvalidComputerKey_Text, true);
                    SetStatusImage(FailureStatusImage, true);
                    SetIconImage(FailureIconImage, true);
                    return;
                }

                lastActivationResult += string.Format(StringTable.Resolve(114292), answerKey);

                string validationMessage = string.Empty;
                bool requiresActivation = true;
                bool isExpired = false;

                // When the activation key fails validation, activation continues only if bit 64 of
                // the license status is set. Otherwise the method returns right after appending to
                // the log text, with no message shown and without calling LogResult or OnExitAct.
                if (RequiresActivationKey)
                {
                    if (ValidateActivationKey(activationKey, true, true, true, ref requiresActivation, ref validationMessage, ref isExpired))
                    {
                        lastActivationResult += string.Format(StringTable.Resolve(114245), activationKey);
                    }
                    else
                    {
                        int status = (int)license.GetStatus();
                        if (HasStatusBit(status, 64))
                        {
                            lastActivationResult += string.Format(StringTable.Resolve(114314), activationKey);
                        }
                        else
                        {
                            lastActivationResult += string.Format(StringTable.Resolve(114402), activationKey);
                            return;
                        }
                    }
                }

                string mess = string.Empty;

                // The library reports success through its return value and puts its own
                // explanation in mess. That explanation is shown and logged on both branches.
                if (license.ActivateOffline(activationKey, answerKey, computerId, ref mess))
                {
                    // Caches the status after activation so that the demo check below and later
                    // refreshes see the new state.
                    licenseStatus = (int)license.GetStatus();

                    lastActivationResult += string.Format(StringTable.Resolve(112772), answerKey, mess);

                    string message = string.Format(StringTable.Resolve(112762), Resources.ActivationComplete_Text, mess);
                    // For a demo key, a configured DemoActivationMessage replaces the standard
                    // completion text. An empty DemoActivationMessage keeps the standard text.
                    if (HasLicenseStatus((ELicenseStatus)licenseStatus, ELicenseStatus.EKeyDemo) && !string.IsNullOrEmpty(DemoActivationMessage))
                    {
                        message = DemoActivationMessage;
                    }

                    ShowMessage(message, true);

                    welcomePage.labelSection2.Text = string.Format(Resources.ActivationComplete_Text);
                    RefreshLicenseInfo();
                    SetStatusImage(SuccessStatusImage, true);
                    SetIconImage(SuccessIconImage, true);
                    canClose = true;

                    // When no activation key is required, the answer key is placed in the
                    // deactivation box. Deactivate later reads that box as its activation key.
                    if (!RequiresActivationKey)
                    {
                        deactivationPage.messageBox.Text = answerKey;
                    }

                    UpdateLicenseState();

                    string storedActivationKey = string.Empty;
                    string storedComputerKey = string.Empty;
                    // Reads the stored keys before computerKey is overwritten, so that the
                    // comparison below sees what storage held.
                    license.ReadKeys(ref storedActivationKey, ref storedComputerKey);

                    bool keyValid = false;
                    bool needsActivation = false;
                    string validationError = null;

                    // An error box appears only when revalidation fails and either the key is
                    // invalid, or it needs no activation while the evaluation has expired.
                    if (!license.ValidateLicenseEx(activationKey, answerKey, ref keyValid, ref needsActivation, ref validationError)
                        && (!keyValid || (!needsActivation && license.EvaluationExpired)))
                    {
                        MessageBox.Show(this, validationError, MyConstants.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // DeactivateLicense later reads this field as the stored computer key and
                    // clears it on success.
                    computerKey = answerKey;

                    // With StorageIndex at -1 the stored-key comparison is skipped. Otherwise a
                    // stored computer key that differs from the one just used is logged and the
                    // keys are cleared with ClearKeys(0).
                    if (StorageIndex != -1)
                    {
                        if (storedComputerKey != answerKey)
                        {
                            LogResult(string.Format(StringTable.Resolve(112844), storedComputerKey, answerKey));
                            license.ClearKeys(0);
                        }
                        else
                        {
                            LogResult(string.Format(StringTable.Resolve(112201), storedComputerKey, answerKey));
                        }
                    }
                }
                else
                {
                    // Failure path of the library call: the library message is shown next to the
                    // generic activation error text.
                    string errorText = string.Format(StringTable.Resolve(112762), Resources.ActivationError, mess);
                    ShowMessage(errorText, true);
                    SetStatusImage(FailureStatusImage, true);
                    SetIconImage(FailureIconImage, true);

                    lastActivationResult += string.Format(StringTable.Resolve(112359), answerKey, mess);
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the attempt is shown as a failure. Execution still falls
                // through to logging and OnExitAct.
                string errorText = string.Format(StringTable.Resolve(112762), Resources.ActivationError, ExceptionFormatter.FormatErrorString(ex));
                ShowMessage(errorText, true);
                SetStatusImage(FailureStatusImage, true);
                SetIconImage(FailureIconImage, true);
            }

            // Reached after the try block completes or an exception is caught; the early returns
            // inside the try skip these two calls.
            LogResult(lastActivationResult);
            OnExitAct(sender, e);
        }

        /// <summary>
        /// Joins two message parts with a separator, dropping empty parts. For example, ("", "B")
        /// gives "B", ("A", "") gives "A" and ("A", "B") gives A, the separator, then B. When
        /// second is empty, first is returned as is, even if it is null.
        /// </summary>
        private string CombineValues(string first, string second)
        {
            if (!string.IsNullOrEmpty(second))
            {
                if (string.IsNullOrEmpty(first))
                {
                    return second;
                }
                return first + StringTable.Resolve(111147) + second;
            }
            return first;
        }

        /// <summary>
        /// Uses the trimmed text of the deactivation box as the activation key and hands off to
        /// DeactivateLicense.
        /// </summary>
        public virtual void Deactivate(object sender, EventArgs e)
        {
            activationKey = deactivationPage.messageBox.Text.Trim();
            DeactivateLicense(sender, e, activationKey);
        }

        /// <summary>
        /// Revalidates the license against the license server, first with the current key storage
        /// location and then with each of the other locations (file, common data file, registry).
        /// Only the first call's result is returned. The extra calls share one error variable that
        /// is never returned. A thrown exception is swallowed, so the result stays false if the
        /// first call threw. The finally block always restores the original StoreKeysTo, so callers
        /// see no change in storage.
        /// </summary>
        bool TryStoreKeys(out string outputMessage)
        {
            string error = null;
            outputMessage = string.Empty;

            EStoreKeysTo currentStoreKeysTo = license.StoreKeysTo;

            bool status = false;

            try
            {
                status = LicenseDeactivationService.ValidateLicense(license, LicenseServerUrl, true, false, true, ref outputMessage);

                if (currentStoreKeysTo != EStoreKeysTo.EFile)
                {
                    //try with file location
                    license.StoreKeysTo = EStoreKeysTo.EFile;
                    LicenseDeactivationService.ValidateLicense(license, LicenseServerUrl, true, false, true, ref error);
                }

                if (currentStoreKeysTo != EStoreKeysTo.EFileCommonData)
                {
                    //try with file common data
                    license.StoreKeysTo = EStoreKeysTo.EFileCommonData;
                    LicenseDeactivationService.ValidateLicense(license, LicenseServerUrl, true, false, true, ref error);
                }

                if (currentStoreKeysTo != EStoreKeysTo.ERegistry)
                {
                    license.StoreKeysTo = EStoreKeysTo.ERegistry;
                    LicenseDeactivationService.ValidateLicense(license, LicenseServerUrl, true, false, true, ref error);
                }
            }
            catch
            {
            }
            finally
            {
                license.StoreKeysTo = currentStoreKeysTo;
            }

            return status;
        }

        /// <summary>
        /// Releases the license online when the server answers. Otherwise it falls back to a
        /// QR-code checkout, a web verification form or a grace-period local release. The result is
        /// reported in deactivationMessage, deactivationSucceeded and the deactivation page.
        /// </summary>
        public virtual void DeactivateLicense(object sender, EventArgs e, string activationKey)
        {
            string validationError = null, error = null;
            DateTime expirationDateStatusUpdate = new DateTime();
            deactivationMessage = string.Empty;
            deactivationSucceeded = false;
            try
            {

                #region Process

                string message = string.Empty;
                string activationKeyChecked = activationKey;

                // When enabled, the stored activation key replaces the one passed in. The computer
                // key is read into a local copy, so the computerKey field is not changed here.
                if (ReadKeysBeforeDeactivation)
                {
                    string storedComputerKey = computerKey;
                    license.ReadKeys(ref activationKeyChecked, ref storedComputerKey);
                }

                // Without an activation key nothing can be released. This return also skips
                // OnDeactivateComplete.
                if (string.IsNullOrEmpty(activationKeyChecked))
                {
                    message = Resources.ActivationKeyNotRegistered_Text;
                    deactivationPage.noteLabel.Text = message;
                    deactivationPage.iconPicture.Image = FailureIconImage;
                    deactivationPage.statusPicture.Image = FailureStatusImage;
                    return;
                }

                // A failed key check only adds a warning to the message; deactivation still goes
                // ahead.
                if (!CheckActivationKey(activationKeyChecked, true, true, ref validationError))
                {
                    message = CombineValues(message, Resources.ActivationKeyValidationFailed_Text);
                }

                // For a core key, the floating license server path is looked up and checked. Any
                // problem goes into error, which the server-down message further down can show.
                if (IsQlmCoreKeyUsed())
                {
                    QlmFloatingLicenseMgr mgr = QlmLicenseLibHelper.QlmFloatingLicenseMgrCreate(string.Empty, license);

                    string url = string.Empty;
                    mgr.FloatingLicenseInfo_GetLicenseServerPath(ref url);

                    if (!string.IsNullOrEmpty(url))
                    {
                        IsLicenseServerLocal(url, ref error);
                    }
                }

                GetComputerId(activationKey);

                // The grace result decides the outcome only when the server cannot be reached, in
                // the isGrace branch below.
                bool isGrace = DecreaseReferenceCount(ref error);

                if (DebugVersion)
                {
                    TraceMessage(StringTable.Resolve(111109));
                    TraceMessage(StringTable.Resolve(116798));
                }

                if (SkipFileSaveDialog)
                {
                    TraceMessage(StringTable.Resolve(116748));
                    TraceMessage(StringTable.Resolve(116741));
                }

                WarningText = string.Empty;

                string response = string.Empty;

                // The online path needs both a reachable default web service and a non-empty
                // computer id. Otherwise the grace or failure branch is taken.
                if (license.PingServer(license.DefaultWebServiceUrl) && !string.IsNullOrEmpty(ComputerIdResolver2.GetComputerId(license)))
                {
                    if (ConnectionTester.TestConnection(license, string.Empty, ref response, ref expirationDateStatusUpdate))
                    {
                        bool isFloating = IsFloatingKeyUsed();
                        // The two boolean flags passed to the library are always opposite: one for
                        // a node-locked key and one for a floating key.
                        license.ReleaseLicense(string.Empty, activationKeyChecked, GetComputerId(activationKeyChecked), string.Empty, !isFloating, isFloating, ref response);

                        ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

                        // Deactivation counts as successful only if the server response parses as
                        // a successful result. Otherwise the parsed failure text is shown.
                        if (KeyValidator.ParseResults(license, response, ref licenseInfo, ref deactivationMessage))
                        {
                            referenceCount.Remove(activationKeyChecked);

                            message = CombineValues(message, Resources.DeactivationComplete_Text_Line_1);
                            deactivationPage.noteLabel.Text = message;
                            deactivationPage.iconPicture.Image = SuccessIconImage;
                            deactivationPage.statusPicture.Image = SuccessStatusImage;
                            deactivationSucceeded = true;
                            canClose = false;
                        }
                        else
                        {
                            message = CombineValues(message, deactivationMessage);
                            deactivationPage.noteLabel.Text = message;
                            deactivationPage.iconPicture.Image = FailureIconImage;
                            deactivationPage.statusPicture.Image = FailureStatusImage;
                        }

                        UpdateDeactivationState();
                    }
                    else if (MessageBox.Show(this, Resources.ActivationKeyIsInUseAskScanQRCodeToCheckout_Query, MyConstants.GetCaption(),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        QlmScanQrCodeFrm qrCodeForm = new QlmScanQrCodeFrm(this, Const.ConfigurationFileNameCheckinActivation, CompanyName, StringTable.Resolve(116824), DebugVersion, SkipFileSaveDialog);

                        qrCodeForm.ConfigureUI(FormBackColor, FormForeColor, TitleBackColor, TitleForeColor, TitleFont, TextFont, ButtonBackColor, ButtonForeColor,
                            ButtonBorderColor, ButtonFont, HoverColor, HoverForeColor, HoverBackColor, LinkColor, LinkFont, LogoImage, TitleImage, FooterText,
                            BorderColor, BorderWidth, ButtonCornerRadius);

                        qrCodeForm.ShowDialog(this);

                        // The flag is set once the dialog closes, whatever the user did inside the
                        // dialog.
                        deactivationSucceeded = true;
                        canClose = false;
                    }
                    else
                    {
                        string computerId = GetComputerId(activationKeyChecked);
                        string requestContent = license.GetRequestContent(activationKeyChecked, computerId, ELicenseBinding.None);

                        QlmDeactivationVerificationFrm deactivationVerificationForm = new QlmDeactivationVerificationFrm(DeactivationWebPageUrl, computerId, requestContent, false);
                        deactivationVerificationForm.ConfigureUI(FormBackColor, FormForeColor, TitleBackColor, TitleForeColor, TitleFont, TextFont, ButtonBackColor, ButtonForeColor,
                            ButtonBorderColor, ButtonFont, HoverColor, HoverForeColor, HoverBackColor, LinkColor, LinkFont, LogoImage, TitleImage, FooterText,
                            BorderColor, BorderWidth, ButtonCornerRadius);
                        deactivationVerificationForm.ShowDialog(this);

                        deactivationSucceeded = true;
                        canClose = false;
                    }

                    // On any successful online path, the customer email entry is dropped from the
                    // reference counts and the stored computer key is cleared.
                    if (deactivationSucceeded)
                    {
                        referenceCount.Remove(customerEmail);
                        ClearComputerKey(computerKey);
                    }

                    // The QR-code and web-form paths add no text to the message, so they get the
                    // standard completion line here.
                    if (string.IsNullOrEmpty(message) && deactivationSucceeded)
                    {
                        message = Resources.DeactivationComplete_Text_Line_1;
                    }

                    // Runs after every online branch, so these final label and image settings
                    // replace the ones set inside the branches above.
                    deactivationPage.noteLabel.Text = message;
                    if (deactivationSucceeded)
                    {
                        deactivationPage.iconPicture.Image = SuccessIconImage;
                        deactivationPage.statusPicture.Image = SuccessStatusImage;
                    }
                    else
                    {
                        deactivationPage.iconPicture.Image = FailureIconImage;
                        deactivationPage.statusPicture.Image = FailureStatusImage;
                    }
                }
                else if (isGrace)
                {
                    message = CombineValues(message, Resources.DeactivationOfflineComplete_Text_Line_1);
                    deactivationPage.noteLabel.Text = message;
                    deactivationPage.iconPicture.Image = SuccessIconImage;
                    deactivationPage.statusPicture.Image = SuccessStatusImage;
                    deactivationSucceeded = true;
                    ClearComputerKey(computerKey);
                }
                else
                {
                    // Server unreachable and no grace: any error text collected by the earlier
                    // server and reference-count calls is added to the failure message.
                    message = CombineValues(Resources.DeactivationFailedCloudServerDown_Text_Line_1, error);
                    deactivationPage.noteLabel.Text = message;
                    deactivationPage.iconPicture.Image = FailureIconImage;
                    deactivationPage.statusPicture.Image = FailureStatusImage;
                }

                #endregion
            }
            catch (Exception ex0)
            {
                // Exceptions are shown as formatted text on the page. The method then continues to
                // OnDeactivateComplete.
                deactivationPage.noteLabel.Text = ExceptionFormatter.FormatErrorString(ex0);
                deactivationPage.iconPicture.Image = FailureIconImage;
                deactivationPage.statusPicture.Image = FailureStatusImage;
            }

            OnDeactivateComplete(sender, e);
        }

        /// <summary>
        /// Appends text to a stored user value: a separator is added when the value is not empty,
        /// and the new text has one substring removed and is trimmed. The result is written back.
        /// Failures, including the saved, exists and error outputs, are not reported to the caller.
        /// </summary>
        private void SubmitLicenseText(string text)
        {
            bool saved = false, exists = false;
            string error = null;
            try
            {
                string value = string.Empty;
                license.ReadUserValue(StringTable.Resolve(116094), StringTable.Resolve(115041), 0, ref value);

                if (!string.IsNullOrEmpty(value))
                {
                    value += StringTable.Resolve(115075);
                }

                value += text.Replace(StringTable.Resolve(115191), "").Trim();

                license.WriteUserValue(value, StringTable.Resolve(115041), 0, ref saved, ref exists, ref error);
            }
            catch
            {
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// DesignMode alone is false inside a designer-created control's constructor, before the
        /// control is sited. LicenseManager.UsageMode also reports design time during that phase.
        /// </summary>
        internal bool IsDesignMode
        {
            get { return (DesignMode || LicenseUsageMode.Designtime == LicenseManager.UsageMode); }
        }

        #endregion

        #endregion

    }
}
