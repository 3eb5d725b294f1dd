/*
 * Updates result and activation icons on the wizard's pages, decides when the primary and
 * secondary buttons are shown, resets stored license state, and picks the machine identifier for
 * the configured license binding. Each image setter has two overloads: one takes an Image, and one
 * takes a name that SetPictureImage resolves against ResultImages or ActivationImages. An empty
 * input clears the icons in both forms. The image setters catch and log every exception, so a
 * failing page control does not stop the caller. RefreshButtons and ApplyActivationState both end
 * with BuyNowOpener.Update, so that state is refreshed after the button visibility changes.
 */
namespace DorleNor.v10
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using QlmLicenseLib;

    public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Passing null clears the icons, and a non-null image sets them. The deactivation and
        /// floating-license icons are only cleared here and are never set. welcomePage is tested
        /// for null only on the set path, so the clear path relies on it existing or on the catch
        /// below.
        /// </summary>
        public void SetResultImages(Image image, bool updateStatusOfAllPages)
        {
            try
            {
                if (image == null)
                {
                    if (updateStatusOfAllPages)
                    {
                        ImageUpdater.SetImage(onlineActivationPage.infoIcon, null);
                        ImageUpdater.SetImage(offlineActivationPage.statusIcon, null);
                        ImageUpdater.SetImage(deactivationPage.thumbnail, null);
                        ImageUpdater.SetImage(floatingLicensePage.infoIcon, null);
                    }
                    ImageUpdater.SetImage(welcomePage.logoPictureBox, null);
                }
                else
                {
                    if (updateStatusOfAllPages)
                    {
                        ImageUpdater.SetImage(onlineActivationPage.infoIcon, image);
                        ImageUpdater.SetImage(offlineActivationPage.statusIcon, image);
                    }
                    if ((welcomePage != null))
                    {
                        ImageUpdater.SetImage(welcomePage.logoPictureBox, image);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with its own code pair (1, 130) and is not rethrown, so
                // the caller can't tell whether the icons were changed.
                DiagnosticLog.Write(1, 130, StringResources.GetString(128497), ExceptionFormatter.Format(ex));
            }
        }

        /// <summary>
        /// A null or empty name clears the icons in the same way as the Image overload. A non-empty
        /// name is looked up in ResultImages for each picture box.
        /// </summary>
        public void SetResultImages(string image, bool updateStatusOfAllPages)
        {
            try
            {
                if (StringEmptyChecker.IsNullOrEmpty(image))
                {
                    if (updateStatusOfAllPages)
                    {
                        ImageUpdater.SetImage(onlineActivationPage.infoIcon, null);
                        ImageUpdater.SetImage(offlineActivationPage.statusIcon, null);
                        ImageUpdater.SetImage(deactivationPage.thumbnail, null);
                        ImageUpdater.SetImage(floatingLicensePage.infoIcon, null);
                    }
                    ImageUpdater.SetImage(welcomePage.logoPictureBox, null);
                }
                else
                {
                    if (updateStatusOfAllPages)
                    {
                        SetPictureImage(onlineActivationPage.infoIcon, ResultImages, image);
                        SetPictureImage(offlineActivationPage.statusIcon, ResultImages, image);
                    }
                    // The welcome logo is always updated, whatever the all-pages flag says.
                    SetPictureImage(welcomePage.logoPictureBox, ResultImages, image);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 135, StringResources.GetString(127085), ExceptionFormatter.Format(ex));
            }
        }

        /// <summary>
        /// With the flag false this method does nothing, unlike the result setters, which still
        /// update the welcome logo.
        /// </summary>
        public void SetActivationImages(string image, bool updateStatusOfAllImages)
        {
            try
            {
                if (updateStatusOfAllImages)
                {
                    if (StringEmptyChecker.IsNullOrEmpty(image))
                    {
                        ImageUpdater.SetImage(onlineActivationPage.helpIcon, null);
                        ImageUpdater.SetImage(offlineActivationPage.iconBox, null);
                    }
                    else
                    {
                        SetPictureImage(onlineActivationPage.helpIcon, ActivationImages, image);
                        SetPictureImage(offlineActivationPage.iconBox, ActivationImages, image);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 140, StringResources.GetString(127031), ExceptionFormatter.Format(ex));
            }
        }

        /// <summary>
        /// This mirrors the string overload, but the Image is assigned directly instead of being
        /// looked up in ActivationImages.
        /// </summary>
        public void SetActivationImages(Image image, bool updateStatusOfAllImages)
        {
            try
            {
                if (updateStatusOfAllImages)
                {
                    if (image == null)
                    {
                        ImageUpdater.SetImage(onlineActivationPage.helpIcon, null);
                        ImageUpdater.SetImage(offlineActivationPage.iconBox, null);
                    }
                    else
                    {
                        ImageUpdater.SetImage(onlineActivationPage.helpIcon, image);
                        ImageUpdater.SetImage(offlineActivationPage.iconBox, image);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 145, StringResources.GetString(127943), ExceptionFormatter.Format(ex));
            }
        }

        /// <summary>
        /// Sets SecondaryButton visibility from the configured mode. Never hides it and Always
        /// shows it. Trial applies the license rules below. Any other mode leaves the current
        /// visibility untouched.
        /// </summary>
        private void UpdateTrialButton(ELicenseStatus status)
        {
            if (ButtonVisibilityReader.Read(this) == EShowButton.Never)
            {
                BoolSetter.SetVisible(SecondaryButton, false);
                return;
            }
            if (ButtonVisibilityReader.Read(this) == EShowButton.Always)
            {
                BoolSetter.SetVisible(SecondaryButton, true);
                return;
            }
            if (ButtonVisibilityReader.Read(this) == EShowButton.Trial)
            {
                // Both the LicenseStateChecker3 state and design mode force the button visible, so
                // it stays editable in the designer.
                if (LicenseStateChecker3.Check(this) || DesignModeChecker.IsDesignMode(this))
                {
                    BoolSetter.SetVisible(SecondaryButton, true);
                    return;
                }
                bool licensed = LicenseStatusCheck.Check(this, status);
                // In Trial mode the button shows when the status check passes or when no
                // activation key has been entered yet. So a fresh install with an empty key still
                // sees it.
                BoolSetter.SetVisible(SecondaryButton, licensed || StringEmptyChecker.IsNullOrEmpty(activationKey));
            }
        }

        internal void SetWelcomeButtons(bool visible)
        {
            if (welcomePage != null)
            {
                BoolSetter.SetVisible(welcomePage.progressBar, visible);
                BoolSetter.SetVisible(welcomePage.welcomeLabel, visible);
            }
        }

        /// <summary>
        /// Starts from the demo-key flag. If that is false, the result stays false. Otherwise it is
        /// replaced by key validation when the license's name has offline use enabled, or else by
        /// the model evaluation when a model is set. With no license and a model of 0, the demo
        /// flag is returned as it is.
        /// </summary>
        private bool IsLicenseValid(ELicenseStatus status)
        {
            bool result = KeyStatusChecker.HasStatus(this, status, ELicenseStatus.EKeyDemo);
            if (result)
            {
                if ((this.license != null) && OfflineEnabledCheck.IsEnabled(LicenseNameReader.Read(this.license)))
                {
                    result = LicenseKeyValidator.Validate(this.license, activationKey);
                }
                else if (licenseModel != 0)
                {
                    result = ModelEvaluator.Evaluate(licenseModel);
                }
            }
            return result;
        }

        /// <summary>
        /// Same shape as IsLicenseValid, but without the offline-key branch. A nonzero licenseModel
        /// replaces a true demo result with ModelStateChecker's answer.
        /// </summary>
        private bool IsModelValid(ELicenseStatus status)
        {
            bool result = KeyStatusChecker.HasStatus(this, status, ELicenseStatus.EKeyDemo);
            if (result)
            {
                if (licenseModel != 0)
                {
                    result = ModelStateChecker.Check(licenseModel);
                }
            }
            return result;
        }

        private bool IsDemoKey(ELicenseStatus status)
        {
            return KeyStatusChecker.HasStatus(this, status, ELicenseStatus.EKeyDemo);
        }

        /// <summary>
        /// Recomputes the button state and PrimaryButton visibility for one status value. The four
        /// flags are read once up front and then reused.
        /// </summary>
        private void RefreshButtons(ELicenseStatus status)
        {
            bool licensed = LicenseStatusCheck.Check(this, status);
            bool activated = ActivationChecker.Check(this, status);
            bool expired = KeyStatusChecker.HasStatus(this, status, ELicenseStatus.EKeyExpired);
            bool needsActivation = KeyStatusChecker.HasStatus(this, status, ELicenseStatus.EKeyNeedsActivation);
            // The button state is enabled only for an activated key that neither needs activation
            // nor has expired. For example, activated=true with expired=true gives false.
            ButtonStateSetter.Set(this, activated && !needsActivation && !expired);
            // The status is applied before the visibility decisions below.
            LicenseStatusApplier.Apply(this, status);
            if (LicenseStateChecker3.Check(this) || DesignModeChecker.IsDesignMode(this))
            {
                BoolSetter.SetVisible(PrimaryButton, true);
            }
            else if (ButtonModeReader.Read(this) != EShowButton.Never)
            {
                if (ButtonModeReader.Read(this) == EShowButton.Always)
                {
                    BoolSetter.SetVisible(PrimaryButton, true);
                }
                else if (AvailabilityChecker.IsAvailable(this))
                {
                    // The bitwise & here is a non-short-circuit AND, so the key must be expired,
                    // licensed and resolved by FlagResolver at once. An empty activation key alone
                    // is enough to show the button.
                    if (StringEmptyChecker.IsNullOrEmpty(activationKey) || (FlagResolver.Resolve(this) & expired & licensed))
                    {
                        BoolSetter.SetVisible(PrimaryButton, true);
                    }
                    else
                    {
                        BoolSetter.SetVisible(PrimaryButton, false);
                    }
                }
                else
                {
                    // When the availability check fails, the button shows only for a licensed key
                    // that has not expired.
                    BoolSetter.SetVisible(PrimaryButton, licensed && !expired);
                }
            }
            else
            {
                BoolSetter.SetVisible(PrimaryButton, false);
            }
            BuyNowOpener.Update(this);
        }

        /// <summary>
        /// Clears the stored keys and sets licenseStatus back to 1. It also blanks the offline
        /// serial box and resets the welcome page, the activation state and the key text.
        /// </summary>
        public void ClearLicenseStatus()
        {
            activationKey = "";
            computerKey = "";
            licenseStatus = 1;
            TextSetter.SetText(offlineActivationPage.serialTextBox, string.Empty);
            PageResetter.Reset(welcomePage);
            ActivationReset.Reset(this);
            KeyTextResetter.Reset(this, string.Empty);
        }

        /// <summary>
        /// Puts the welcome page into its idle state after an activation attempt. It hides the
        /// progress bar and label, sets the logo from ImageProvider, and leaves the button state
        /// disabled.
        /// </summary>
        private void ApplyActivationState(string status)
        {
            BoolSetter.SetVisible(SecondaryButton, ButtonVisibilityReader.Read(this) != EShowButton.Never);
            // PrimaryButton shows when the mode is Always, or when the mode isn't Never and the
            // availability check passes.
            BoolSetter.SetVisible(PrimaryButton, (AvailabilityChecker.IsAvailable(this) && ButtonModeReader.Read(this) != EShowButton.Never) || ButtonModeReader.Read(this) == EShowButton.Always);
            ActivationReset.Reset(this);
            ImageUpdater.SetImage(welcomePage.logoPictureBox, ImageProvider.GetImage(this));
            BoolSetter.SetVisible(welcomePage.progressBar, false);
            BoolSetter.SetVisible(welcomePage.welcomeLabel, false);
            // The caller's status text is shown only when both it and the activation key are
            // non-empty. Otherwise the default subtitle is used.
            if (!StringEmptyChecker.IsNullOrEmpty(activationKey) && !StringEmptyChecker.IsNullOrEmpty(status))
            {
                TextSetter.SetText(welcomePage.subtitleLabel, status);
            }
            else
            {
                TextSetter.SetText(welcomePage.subtitleLabel, DefaultTextProvider.GetText());
            }
            TextSetter.SetText(offlineActivationPage.serialTextBox, string.Empty);
            ButtonStateSetter.Set(this, false);
            BuyNowOpener.Update(this);
        }

        /// <summary>
        /// When the domain check passes and the name has no '@', the normalized name is passed with
        /// a prefix and a suffix to TextTransformer. Otherwise only the normalized name is
        /// returned. The '@' test runs only if the domain check passes, so a null name reaches
        /// Contains only in that case.
        /// </summary>
        private string FormatUserName(string userName)
        {
            if (DomainFlagChecker.Check(this) && !userName.Contains('@'))
            {
                return TextTransformer.Transform(EmailNormalizer.Normalize(userName), PrefixProvider.GetPrefix(this), SuffixProvider.GetSuffix(this));
            }
            return EmailNormalizer.Normalize(userName);
        }

        /// <summary>
        /// Returns true when one flag set is a subset of the other. For 0b0100 and 0b0110 the AND
        /// is 0b0100, which equals status1, so the result is true. For 0b0001 and 0b0010 the AND is
        /// 0, so it is false. A zero argument always matches, because the AND is then zero.
        /// </summary>
        private bool MatchesStatusFlags(ELicenseStatus status1, ELicenseStatus status2)
        {
            if (((status1 & status2) == status1) || ((status1 & status2) == status2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the machine identifier string for the effective binding. Most cases ask
        /// HardwareInfo, and some log extra detail when they find a value.
        /// </summary>
        internal string GetComputerIdentifier(string activationKey)
        {
            string result = string.Empty;
            // A local copy is used so that the per-feature lookup can swap in a different binding
            // without changing the field.
            ELicenseBinding licenseType = this.licenseType;
            if (this.licenseType == ELicenseBinding.PerFeature)
            {
                if (this.license != null)
                {
                    // When no key is given, the identifier from ComputerIdProvider2 is used as the
                    // feature lookup key. This reassigns only the parameter.
                    if (StringEmptyChecker.IsNullOrEmpty(activationKey))
                        activationKey = ComputerIdProvider2.Get(this);

                    // The binding stored for that feature replaces PerFeature for the switch
                    // below. If license is null, PerFeature falls through to the default case.
                    licenseType = this.license.GetBindingFromFeature(activationKey);
                }
            }
            switch (licenseType)
            {
                // Returns the stored computerID field as it stands, so it must already be set,
                // either by the caller or by an earlier default-case call.
                case ELicenseBinding.UserDefined:
                    result = computerID;
                    break;

                case ELicenseBinding.MacAddress:
                    // A manual MAC address, when set, takes precedence over the detected one.
                    if (StringEmptyChecker.IsNullOrEmpty(this.ManualMacAddress))
                    {
                        result = this.HardwareInfo.GetFirstMACAddress(true);
                    }
                    else
                    {
                        result = this.ManualMacAddress;
                    }
                    break;

                case ELicenseBinding.VolumeSerialNumber:
                    // Two resource-named arguments are tried in order, and the second is used only
                    // if the first gives null or empty.
                    result = this.HardwareInfo.GetVolumeSerialNumber(StringResources.GetString(127874));
                    if (StringEmptyChecker.IsNullOrEmpty(result))
                    {
                        result = this.HardwareInfo.GetVolumeSerialNumber(StringResources.GetString(127923));
                    }
                    break;

                case ELicenseBinding.SystemManagementBiosUuid:
                    result = this.HardwareInfo.GetSMBiosUUID();
                    break;

                case ELicenseBinding.MotherBoardSerialNumber:
                    result = this.HardwareInfo.GetMotherBoardSerialNumber();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    result = this.HardwareInfo.GetUniqueSystemIdentifier1();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    string optionData = null;
                    // Here the log entry depends on the extra output being non-empty. The Active
                    // Directory and logged-in-user cases below instead log when the result is
                    // non-empty.
                    result = this.HardwareInfo.GetUniqueSystemIdentifierEx2(out optionData);
                    if (!StringEmptyChecker.IsNullOrEmpty(optionData))
                    {
                        DiagnosticLog.Write(4, 175, StringResources.GetString(127926), optionData);
                    }
                    break;

                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    string optionalData = null;
                    result = this.HardwareInfo.GetActiveDirectoryComputerDomain(out optionalData);
                    if (!StringEmptyChecker.IsNullOrEmpty(result))
                    {
                        DiagnosticLog.Write(2, 5, StringResources.GetString(127926), optionalData);
                    }
                    break;

                case ELicenseBinding.ActiveDirectoryAppDomain:
                    string optionalData2 = null;
                    result = this.HardwareInfo.GetActiveDirectoryAppDomain(out optionalData2);
                    if (!StringEmptyChecker.IsNullOrEmpty(result))
                    {
                        DiagnosticLog.Write(2, 10, StringResources.GetString(127926), optionalData2);
                    }
                    break;

                case ELicenseBinding.LoggedInUser:
                    string optionalData3 = null;
                    result = this.HardwareInfo.GetLoggedInUser(out optionalData3);
                    if (!StringEmptyChecker.IsNullOrEmpty(result))
                    {
                        DiagnosticLog.Write(2, 150, StringResources.GetString(127926), optionalData3);
                    }
                    break;

                case ELicenseBinding.USBKey:
                    // For USB and container bindings, a fixed resource string is logged rather
                    // than any data from the device.
                    result = this.HardwareInfo.GetUSBSerialNumber();
                    if (!StringEmptyChecker.IsNullOrEmpty(result))
                    {
                        DiagnosticLog.Write(2, 155, StringResources.GetString(127926), StringResources.GetString(127911));
                    }
                    break;

                case ELicenseBinding.DockerContainer:
                    result = ContainerReader.Read(this.HardwareInfo);
                    if (!StringEmptyChecker.IsNullOrEmpty(result))
                    {
                        DiagnosticLog.Write(2, 160, StringResources.GetString(127926), StringResources.GetString(127866));
                    }
                    break;

                case ELicenseBinding.ComputerName:
                default:
                    // ComputerName and any unlisted binding use the computer name, and also store
                    // it in computerID as a side effect. A later UserDefined lookup then returns
                    // that name unless the field is changed.
                    result = (computerID = ComputerNameProvider.GetName());
                    break;
            }
            return result;
        }
    #region "Helper Functions"

    /// <summary>
    /// Integer form of MatchesStatusFlags: true when either value's bits all lie within the other,
    /// for example 4 and 6. Zero always matches.
    /// </summary>
    protected bool IsTrue(int nVal1, int nVal2)
    {
        if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resolves the activation text with an empty string as the second argument to TextResolver.
    /// </summary>
    internal string GetActivationText()
    {
        return TextResolver.Resolve(this, string.Empty);
    }

    #endregion
    }
}
