/*
 * Runs the wizard's deactivation step and holds the control's add/remove logic for four events.
 * DeactivateLicense first resolves and checks the key and clears downloaded values. It then
 * releases the license by one of three routes: a direct server request, a QR-code dialog, or a
 * manual verification form. It writes the outcome text and images onto deactivationPage. It shares
 * state with the rest of the partial class through fields such as license, computerKey,
 * lastKeyInput, referenceCount, IsActivated and canGoBack. SubmitLicenseRequest appends an entry
 * to a stored user-data value, and IsDesignMode combines two designer checks.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Uses activationKey only as the starting key; sender and e are passed on unchanged to
        /// DeactivationNotifier when the method ends.
        /// </summary>
        public virtual void DeactivateLicense(object sender, System.EventArgs e, string activationKey)
        {
            string validationInfo = null;
            string errorMessage = null;
            System.DateTime serverDate = default(System.DateTime);
            string deactivationKey = null;
            // These fields are cleared before the try, so an exception part-way through leaves
            // them cleared. In this method IsActivated is set true only on paths that end in a
            // release.
            lastKeyInput = string.Empty;
            IsActivated = false;
            try
            {
                string message = string.Empty;
                string key = activationKey;
                // KeyPathResolver may rewrite key through its ref argument. It gets a local copy
                // of computerKey, so the field itself is not reassigned here.
                if (KeyPathOption.IsEnabled(this))
                {
                    string computerKeyCopy = computerKey;
                    KeyPathResolver.Resolve(license, ref key, ref computerKeyCopy);
                }
                // An empty key shows the GuidGenerator result with the error images and returns
                // from inside the try, so DeactivationNotifier at the end does not run for this
                // case.
                if (StringEmptyChecker.IsEmpty(key))
                {
                    message = GuidGenerator.Generate();
                    TextSetter.SetText(deactivationPage.detailLabel, message);
                    ImageUpdater.Update(deactivationPage.warningIcon, PageStateGetter.Get(this));
                    ImageUpdater.Update(deactivationPage.thumbnail, ImageProvider.Get(this));
                    return;
                }
                // A failed validation only adds InvalidKeyMessage to message; flow carries on to
                // the release steps with the same key.
                if (!KeyValidator.Validate(this, key, true, true, ref validationInfo))
                {
                    message = MessageAppender.Append(this, message, InvalidKeyMessage.Get());
                }
                // The floating release runs only when the option is on and FloatingLicenseReader
                // returns a non-empty key; its error text lands in errorMessage.
                if (FloatingLicenseOption.IsEnabled(this))
                {
                    QlmLicenseLib.QlmFloatingLicenseMgr floatingManager = FloatingLicenseFactory.Create(string.Empty, license);
                    string floatingKey = string.Empty;
                    FloatingLicenseReader.ReadKey(floatingManager, ref floatingKey);
                    if (!StringEmptyChecker.IsEmpty(floatingKey))
                    {
                        FloatingLicenseReleaser.Release(this, floatingKey, ref errorMessage);
                    }
                }
                TextResolver.Resolve(this, activationKey);
                // released is read only when the activation check below fails. It then decides
                // between the already-deactivated branch and the failure branch.
                bool released = LicenseStatusChecker.Check(this, ref errorMessage);
                // Each enabled download option removes its own pair of stored values, keyed by
                // resource strings, so they are cleared before the release is attempted.
                if (DownloadLicenseFileOption.Get(this))
                {
                    StoredValueRemover.Remove(this, StringResources.GetString(123075));
                    StoredValueRemover.Remove(this, StringResources.GetString(123115));
                }
                if (DownloadProductPropertiesOption.Get(this))
                {
                    StoredValueRemover.Remove(this, StringResources.GetString(123111));
                    StoredValueRemover.Remove(this, StringResources.GetString(123019));
                }
                KeyTextResetter.Reset(this, string.Empty);
                string response = string.Empty;
                // Both the ActivationVerifier2 check and a non-empty stored license key are needed
                // to enter the three release routes. Otherwise the outcome comes from released and
                // errorMessage alone.
                if (ActivationVerifier2.Verify(license, LicenseTypeReader.Read(license)) && !StringEmptyChecker.IsEmpty(LicenseKeyReader3.Read(license)))
                {
                    // A server answer picks the online route; without one the user is asked, and
                    // Yes leads to the QR dialog while No leads to the manual form.
                    if (ServerAvailability.Check(license, string.Empty, ref response, ref serverDate))
                    {
                        // requestMode is passed both negated and as is, so exactly one of those
                        // two flags is true in the request.
                        bool requestMode = RequestModeReader.Get(this);
                        DeactivationRequester.Send(license, string.Empty, key, TextResolver.Resolve(this, key), string.Empty, !requestMode, requestMode, ref response);
                        QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                        // On success the parser fills licenseInfo; on failure the text it leaves
                        // in lastKeyInput is appended to message and shown as the error.
                        if (DeactivationResponseParser.Parse(license, response, ref licenseInfo, ref lastKeyInput))
                        {
                            ReferenceCountRemover.Remove(referenceCount, key);
                            message = MessageAppender.Append(this, message, DeactivatedMessage.Get());
                            TextSetter.SetText(deactivationPage.detailLabel, message);
                            ImageUpdater.Update(deactivationPage.warningIcon, PageUpdaterSource.Get(this));
                            ImageUpdater.Update(deactivationPage.thumbnail, PageBinderSource.Get(this));
                            IsActivated = true;
                            // canGoBack is cleared alongside IsActivated on every route that
                            // counts as a release.
                            canGoBack = false;
                        }
                        else
                        {
                            message = MessageAppender.Append(this, message, lastKeyInput);
                            TextSetter.SetText(deactivationPage.detailLabel, message);
                            ImageUpdater.Update(deactivationPage.warningIcon, PageStateGetter.Get(this));
                            ImageUpdater.Update(deactivationPage.thumbnail, ImageProvider.Get(this));
                        }
                        // Refreshes the page after both the success and the failure outcome of the
                        // online request.
                        PageRefresher.Refresh(this);
                    }
                    else if (MessageDisplayer.Show(this, PromptText.Get(), PromptCaption.Get(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // The QR route is taken without a server answer. IsActivated and canGoBack
                        // are set once DialogShower.Show returns.
                        QlmScanQrCodeFrm qrCodeForm = QrCodeFormFactory.Create(this, QrCodeCaptionText.Get(), LicenseServerUrlSource.Get(this), StringResources.GetString(123069), DownloadLicenseFileOption.Get(this), DownloadProductPropertiesOption.Get(this));
                        // Passes the control's colors, fonts and radii so the dialog takes the
                        // wizard's look; the last three values are wrapped as nullables to fit the
                        // parameters.
                        FormStyler.Apply(qrCodeForm, FormBackColorSource.Get(this), FormHeaderBackColorSource.Get(this), FormHeaderForeColorSource.Get(this), FormLeftPanelColorSource.Get(this), FormFooterColorSource.Get(this), ControlsForeColorSource.Get(this), TextForeColorSource.Get(this), ResultForeColorSource.Get(this), ButtonsBackColorSource.Get(this), ButtonsForeColorSource.Get(this), ButtonsHoverBackColorSource.Get(this), ButtonsHoverForeColorSource.Get(this), HoverColorSource.Get(this), TextBackColorSource.Get(this), TextBorderColorSource.Get(this), ButtonsFontSource.Get(this), LabelsFontSource.Get(this), TextFontSource.Get(this), new System.Nullable<System.Drawing.Color>(ButtonsBorderColorSource.Get(this)), new System.Nullable<int>(ButtonBorderRadiusSource.Get(this)), new System.Nullable<int>(TextFieldBorderRadiusSource.Get(this)));
                        DialogShower.Show(qrCodeForm, this);
                        IsActivated = true;
                        canGoBack = false;
                    }
                    else
                    {
                        string computerKeyText = TextResolver.Resolve(this, key);
                        // Builds the deactivation key from the key and the resolved computer key
                        // text with ELicenseBinding.None. The form shows it together with the
                        // customer site URL.
                        deactivationKey = DeactivationKeyBuilder.Build(license, key, computerKeyText, QlmLicenseLib.ELicenseBinding.None);
                        QlmDeactivationVerificationFrm verificationForm = VerificationFormFactory.Create(CustomerSiteUrlSource.Get(this), computerKeyText, deactivationKey, false);
                        FormStyler.Apply(verificationForm, FormBackColorSource.Get(this), FormHeaderBackColorSource.Get(this), FormHeaderForeColorSource.Get(this), FormLeftPanelColorSource.Get(this), FormFooterColorSource.Get(this), ControlsForeColorSource.Get(this), TextForeColorSource.Get(this), ResultForeColorSource.Get(this), ButtonsBackColorSource.Get(this), ButtonsForeColorSource.Get(this), ButtonsHoverBackColorSource.Get(this), ButtonsHoverForeColorSource.Get(this), HoverColorSource.Get(this), TextBackColorSource.Get(this), TextBorderColorSource.Get(this), ButtonsFontSource.Get(this), LabelsFontSource.Get(this), TextFontSource.Get(this), new System.Nullable<System.Drawing.Color>(ButtonsBorderColorSource.Get(this)), new System.Nullable<int>(ButtonBorderRadiusSource.Get(this)), new System.Nullable<int>(TextFieldBorderRadiusSource.Get(this)));
                        DialogShower.Show(verificationForm, this);
                        IsActivated = true;
                        canGoBack = false;
                    }
                    // Cleanup runs for whichever route set IsActivated. It removes the
                    // customerEmail entry from referenceCount; the online route has already
                    // removed the key entry.
                    if (IsActivated)
                    {
                        ReferenceCountRemover.Remove(referenceCount, customerEmail);
                        ComputerKeyRemover.Remove(this, computerKey);
                    }
                    // Example: a valid key released through the QR route leaves message empty, so
                    // DeactivatedMessage is used. If validation had failed, message keeps only
                    // InvalidKeyMessage.
                    if (StringEmptyChecker.IsEmpty(message) && IsActivated)
                    {
                        message = DeactivatedMessage.Get();
                    }
                    // Rewrites the label for all three routes. For a failed online request this
                    // repeats the text already set.
                    TextSetter.SetText(deactivationPage.detailLabel, message);
                    // The success images only when released: a refusal keeps the error images set above.
                    if (IsActivated)
                    {
                        ImageUpdater.Update(deactivationPage.warningIcon, PageUpdaterSource.Get(this));
                        ImageUpdater.Update(deactivationPage.thumbnail, PageBinderSource.Get(this));
                    }
                }
                else if (released)
                {
                    // Reached when the license is not seen as active but the status check reported
                    // released. It shows the success images and removes computerKey, but leaves
                    // referenceCount untouched.
                    message = MessageAppender.Append(this, message, AlreadyDeactivatedMessage.Get());
                    TextSetter.SetText(deactivationPage.detailLabel, message);
                    ImageUpdater.Update(deactivationPage.warningIcon, PageUpdaterSource.Get(this));
                    ImageUpdater.Update(deactivationPage.thumbnail, PageBinderSource.Get(this));
                    IsActivated = true;
                    ComputerKeyRemover.Remove(this, computerKey);
                }
                else
                {
                    // Starts a fresh message from DeactivationFailedMessage plus errorMessage from
                    // the release and status calls. Any invalid-key text gathered earlier is
                    // dropped.
                    message = MessageAppender.Append(this, DeactivationFailedMessage.Get(), errorMessage);
                    TextSetter.SetText(deactivationPage.detailLabel, message);
                    ImageUpdater.Update(deactivationPage.warningIcon, PageStateGetter.Get(this));
                    ImageUpdater.Update(deactivationPage.thumbnail, ImageProvider.Get(this));
                }
            }
            catch (System.Exception ex)
            {
                // The detail label shows the formatted exception with the error images; control
                // then falls through to the notification below.
                TextSetter.SetText(deactivationPage.detailLabel, ExceptionFormatter.Format(ex));
                ImageUpdater.Update(deactivationPage.warningIcon, PageStateGetter.Get(this));
                ImageUpdater.Update(deactivationPage.thumbnail, ImageProvider.Get(this));
            }
            // Runs after every outcome, the caught-exception case included, except the empty-key
            // return.
            DeactivationNotifier.Notify(this, sender, e);
        }
        /// <summary>
        /// Appends entry to a user-data value stored on the license object and writes the combined
        /// value back.
        /// </summary>
        private void SubmitLicenseRequest(string entry)
        {
            bool written = false;
            bool updated = false;
            string error = null;
            try
            {
                string data = string.Empty;
                // Reads the current value at index 0 under two resource-keyed names; data stays
                // empty if nothing is stored.
                UserDataReader.Read(license, StringResources.GetString(123698), StringResources.GetString(123694), 0, ref data);
                // The separator is added only when a value already exists, so the first entry
                // written has no leading separator.
                if (!StringEmptyChecker.IsEmpty(data))
                {
                    data = MessageJoiner.Join(data, StringResources.GetString(123593));
                }
                // Removes a resource-defined substring from entry and passes the rest through
                // EmailNormalizer before joining it on.
                data = MessageJoiner.Join(data, EmailNormalizer.Normalize(StringReplacer.Replace(entry, StringResources.GetString(123644), "")));
                // Writes back under the second resource key only, at the same index 0 that was
                // read.
                UserDataWriter.Write(license, data, StringResources.GetString(123694), 0, ref written, ref updated, ref error);
            }
            catch
            {
            }
        }
        /// <summary>
        /// True when either DesignModeChecker reports design mode or the usage mode reader reports
        /// LicenseUsageMode.Designtime.
        /// </summary>
        internal bool IsDesignMode
        {
            get
            {
                return DesignModeChecker.IsDesignMode(this) || UsageModeReader.GetUsageMode() == System.ComponentModel.LicenseUsageMode.Designtime;
            }
        }
        /// <summary>
        /// Each of the four events updates its backing field without a lock, using a read, combine
        /// and compare-exchange cycle.
        /// </summary>
        public event QlmWizardControl.QlmCloseHandler QlmClose
        {
            add
            {
                // Snapshot of the backing field; the combined delegate is built from this
                // snapshot.
                QlmWizardControl.QlmCloseHandler qlmCloseHandler = closeHandler;
                QlmWizardControl.QlmCloseHandler qlmCloseHandler2;
                do
                {
                    qlmCloseHandler2 = qlmCloseHandler;
                    QlmWizardControl.QlmCloseHandler value2 = (QlmWizardControl.QlmCloseHandler)DelegateCombiner.Combine(qlmCloseHandler2, value);
                    // CompareExchange stores the new delegate only if the field still holds the
                    // snapshot. It returns the field's value at that moment.
                    qlmCloseHandler = Interlocked.CompareExchange<QlmWizardControl.QlmCloseHandler>(ref closeHandler, value2, qlmCloseHandler2);
                }
                while ((object)qlmCloseHandler != (object)qlmCloseHandler2);
            }
            remove
            {
                // Same cycle as add, with DelegateRemover in place of DelegateCombiner.
                QlmWizardControl.QlmCloseHandler qlmCloseHandler = closeHandler;
                while (true)
                {
                    QlmWizardControl.QlmCloseHandler qlmCloseHandler2 = qlmCloseHandler;
                    QlmWizardControl.QlmCloseHandler value2 = (QlmWizardControl.QlmCloseHandler)DelegateRemover.Remove(qlmCloseHandler2, value);
                    qlmCloseHandler = Interlocked.CompareExchange<QlmWizardControl.QlmCloseHandler>(ref closeHandler, value2, qlmCloseHandler2);
                    // A differing return value means another thread changed the field. The loop
                    // then retries from the value just read, so no concurrent change is lost.
                    if ((object)qlmCloseHandler == (object)qlmCloseHandler2)
                    {
                        break;
                    }
                }
            }
        }
        public event QlmWizardControl.QlmBuyNowHandler QlmBuyNow
        {
            add
            {
                // Same lock-free cycle as QlmClose, here on buyNowHandler.
                QlmWizardControl.QlmBuyNowHandler qlmBuyNowHandler = buyNowHandler;
                QlmWizardControl.QlmBuyNowHandler previous;
                QlmWizardControl.QlmBuyNowHandler value2;
                do
                {
                    previous = qlmBuyNowHandler;
                    value2 = (QlmWizardControl.QlmBuyNowHandler)DelegateCombiner.Combine(previous, value);
                    qlmBuyNowHandler = Interlocked.CompareExchange<QlmWizardControl.QlmBuyNowHandler>(ref buyNowHandler, value2, previous);
                }
                while ((object)qlmBuyNowHandler != (object)previous);
            }
            remove
            {
                // Retries until the field still matches previous when the removal is stored.
                QlmWizardControl.QlmBuyNowHandler qlmBuyNowHandler = buyNowHandler;
                while (true)
                {
                    QlmWizardControl.QlmBuyNowHandler previous = qlmBuyNowHandler;
                    QlmWizardControl.QlmBuyNowHandler value2 = (QlmWizardControl.QlmBuyNowHandler)DelegateRemover.Remove(previous, value);
                    qlmBuyNowHandler = Interlocked.CompareExchange<QlmWizardControl.QlmBuyNowHandler>(ref buyNowHandler, value2, previous);
                    if ((object)qlmBuyNowHandler == (object)previous)
                    {
                        break;
                    }
                }
            }
        }
        public event QlmWizardControl.QlmTryHandler QlmTry
        {
            add
            {
                // The while(true) form exits on the same condition as the do/while form used by
                // the other events.
                QlmWizardControl.QlmTryHandler qlmTryHandler = tryHandler;
                while (true)
                {
                    QlmWizardControl.QlmTryHandler qlmTryHandler2 = qlmTryHandler;
                    QlmWizardControl.QlmTryHandler value2 = (QlmWizardControl.QlmTryHandler)DelegateCombiner.Combine(qlmTryHandler2, value);
                    qlmTryHandler = Interlocked.CompareExchange<QlmWizardControl.QlmTryHandler>(ref tryHandler, value2, qlmTryHandler2);
                    if ((object)qlmTryHandler == (object)qlmTryHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Same cycle as the other remove accessors, here on tryHandler.
                QlmWizardControl.QlmTryHandler qlmTryHandler = tryHandler;
                QlmWizardControl.QlmTryHandler qlmTryHandler2;
                QlmWizardControl.QlmTryHandler value2;
                do
                {
                    qlmTryHandler2 = qlmTryHandler;
                    value2 = (QlmWizardControl.QlmTryHandler)DelegateRemover.Remove(qlmTryHandler2, value);
                    qlmTryHandler = Interlocked.CompareExchange<QlmWizardControl.QlmTryHandler>(ref tryHandler, value2, qlmTryHandler2);
                }
                while ((object)qlmTryHandler != (object)qlmTryHandler2);
            }
        }
        public event QlmWizardControl.QlmHowToGetComputerKeyHandler QlmHowToGetComputerKey
        {
            add
            {
                // Backing field here is computerKeyHelpHandler; the cycle matches the other
                // events.
                QlmWizardControl.QlmHowToGetComputerKeyHandler qlmHowToGetComputerKeyHandler = computerKeyHelpHandler;
                while (true)
                {
                    QlmWizardControl.QlmHowToGetComputerKeyHandler qlmHowToGetComputerKeyHandler2 = qlmHowToGetComputerKeyHandler;
                    QlmWizardControl.QlmHowToGetComputerKeyHandler value2 = (QlmWizardControl.QlmHowToGetComputerKeyHandler)DelegateCombiner.Combine(qlmHowToGetComputerKeyHandler2, value);
                    qlmHowToGetComputerKeyHandler = Interlocked.CompareExchange<QlmWizardControl.QlmHowToGetComputerKeyHandler>(ref computerKeyHelpHandler, value2, qlmHowToGetComputerKeyHandler2);
                    if ((object)qlmHowToGetComputerKeyHandler == (object)qlmHowToGetComputerKeyHandler2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Retries until CompareExchange confirms the field held the snapshot when the
                // reduced delegate was stored.
                QlmWizardControl.QlmHowToGetComputerKeyHandler qlmHowToGetComputerKeyHandler = computerKeyHelpHandler;
                QlmWizardControl.QlmHowToGetComputerKeyHandler qlmHowToGetComputerKeyHandler2;
                QlmWizardControl.QlmHowToGetComputerKeyHandler value2;
                do
                {
                    qlmHowToGetComputerKeyHandler2 = qlmHowToGetComputerKeyHandler;
                    value2 = (QlmWizardControl.QlmHowToGetComputerKeyHandler)DelegateRemover.Remove(qlmHowToGetComputerKeyHandler2, value);
                    qlmHowToGetComputerKeyHandler = Interlocked.CompareExchange<QlmWizardControl.QlmHowToGetComputerKeyHandler>(ref computerKeyHelpHandler, value2, qlmHowToGetComputerKeyHandler2);
                }
                while ((object)qlmHowToGetComputerKeyHandler != (object)qlmHowToGetComputerKeyHandler2);
            }
        }
    }
}
