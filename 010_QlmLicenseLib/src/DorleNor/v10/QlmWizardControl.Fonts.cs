/*
 * Exposes designer-visible appearance properties on the wizard control. Each one spreads a single
 * color or font across the buttons, labels and text fields of the wizard's pages. Each setter
 * assigns the value to a fixed list of child controls in order and then calls Refresh. Any
 * exception is swallowed, so controls assigned before a failing one keep the new value and the
 * rest keep the old one. Getters read back from one chosen child control, and only the welcome
 * page is checked for null before use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace DorleNor.v10
{
    /// <summary>
    /// QLM License Activation control.
    /// </summary>
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region QlmWizardControl Properties - GUI

        /// <summary>
        /// Applies one foreground color to the navigation buttons, the page buttons, the EULA link,
        /// the header label, and the welcome page's check box and progress bar. The default is the
        /// ARGB color 255,220,232,245.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Foreground color of all buttons and progress bar."
        ), DefaultValue(typeof(Color), "255,220,232,245")]
        public Color QlmForeColorButtons
        {
            // Reads only SecondaryButton, which is assigned first in the setter. A setter that
            // fails partway still reports the new color here.
            get => SecondaryButton.ForeColor;
            set
            {
                // If any assignment throws, the later assignments and the Refresh call are
                // skipped, and the exception is silently discarded.
                try
                {
                    SecondaryButton.ForeColor = value;
                    PrimaryButton.ForeColor = value;
                    backButton.ForeColor = value;
                    buttonCancel.ForeColor = value;
                    linkEULA.LinkColor = value;
                    headerLabel.ForeColor = value;
                    // The welcome page can be null. Guarding it lets the remaining pages still
                    // receive the color.
                    if (welcomePage != null)
                    {
                        welcomePage.primaryButton.ForeColor = value;
                        welcomePage.secondaryButton.ForeColor = value;
                        welcomePage.floatingLicenseCheckBox.ForeColor = value;
                        welcomePage.progressBar.ForeColor = value;
                    }

                    // These pages are used without a null check. If one is null, the exception
                    // ends the setter at that point and the catch below discards it.
                    activationMethodPage.onlineButton.ForeColor = value;
                    activationMethodPage.offlineButton.ForeColor = value;
                    onlineActivationPage.actionButton.ForeColor = value;
                    onlineActivationPage.secondaryButton.ForeColor = value;
                    offlineActivationPage.activateButton.ForeColor = value;
                    deactivationPage.nextButton.ForeColor = value;
                    deactivationPage.cancelButton.ForeColor = value;
                    floatingLicensePage.browseButton.ForeColor = value;
                    floatingLicensePage.testConnectionButton.ForeColor = value;
                    registerUserPage.cancelButton.ForeColor = value;
                    registerUserPage.trialButton.ForeColor = value;
                    privacyPolicyPage.acceptButton.ForeColor = value;
                    privacyPolicyPage.viewButton.ForeColor = value;
                    eulaPage.printButton.ForeColor = value;
                    // One repaint of the control and its children after all assignments, rather
                    // than one per child.
                    Refresh();
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Applies one font to descriptive labels and links across the pages, including the header
        /// label and the EULA link. The header label's color comes from QlmForeColorButtons
        /// instead.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Font of all fields such as labels and hyperlinks."
        ), DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontLabels
        {
            get
            {
                // Without a welcome page the getter returns null. Callers and the designer must
                // therefore handle a null font even though the declared default is Calibri 12pt.
                if (welcomePage != null)
                {
                    return welcomePage.infoLabel.Font;
                }

                return null;
            }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        welcomePage.infoLabel.Font = value;
                        welcomePage.statusLabel.Font = value;
                        welcomePage.welcomeLabel.Font = value;
                        welcomePage.linkLabel.Font = value;
                        welcomePage.errorLabel.Font = value;
                        welcomePage.detailLabel.Font = value;
                    }

                    // Most pages contribute only their description or heading label. The offline
                    // page also contributes its two links, assigned after the header.
                    activationMethodPage.descriptionLabel.Font = value;
                    onlineActivationPage.descriptionLabel.Font = value;
                    offlineActivationPage.headingLabel.Font = value;
                    deactivationPage.descriptionLabel.Font = value;
                    floatingLicensePage.descriptionLabel.Font = value;
                    registerUserPage.descriptionLabel.Font = value;
                    headerLabel.Font = value;
                    linkEULA.Font = value;
                    offlineActivationPage.scanQrLink.Font = value;
                    offlineActivationPage.helpLink.Font = value;
                    Refresh();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Applies one font to the navigation buttons, the buttons on each page, and the welcome
        /// page's check box.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Font of all buttons."
        ), DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontButtons
        {
            // Reads the online activation page's action button, not the first button the setter
            // assigns. A failure before that assignment leaves the getter reporting the old font.
            get => onlineActivationPage.actionButton.Font;
            set
            {
                try
                {
                    SecondaryButton.Font = value;
                    PrimaryButton.Font = value;
                    backButton.Font = value;
                    buttonCancel.Font = value;
                    // The welcome page is tested separately before each of its controls. Each
                    // guard skips only that page's assignment when it is null.
                    if (welcomePage != null)
                    {
                        welcomePage.primaryButton.Font = value;
                    }

                    if (welcomePage != null)
                    {
                        welcomePage.secondaryButton.Font = value;
                    }

                    // Unguarded page access. A null page here stops the setter, so the welcome
                    // page's check box and the Refresh call are never reached.
                    activationMethodPage.offlineButton.Font = value;
                    activationMethodPage.onlineButton.Font = value;
                    onlineActivationPage.actionButton.Font = value;
                    onlineActivationPage.secondaryButton.Font = value;
                    offlineActivationPage.activateButton.Font = value;
                    deactivationPage.nextButton.Font = value;
                    deactivationPage.cancelButton.Font = value;
                    floatingLicensePage.testConnectionButton.Font = value;
                    registerUserPage.cancelButton.Font = value;
                    registerUserPage.trialButton.Font = value;
                    privacyPolicyPage.acceptButton.Font = value;
                    privacyPolicyPage.viewButton.Font = value;
                    eulaPage.printButton.Font = value;
                    if (welcomePage != null)
                    {
                        welcomePage.floatingLicenseCheckBox.Font = value;
                    }

                    Refresh();
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Hidden from the property grid and from designer serialization. Reading always yields
        /// null, and any assigned value is discarded.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font QlmFontRadioButtons
        {
            get => null;

            set {}
        }

        /// <summary>
        /// Applies one foreground color to the text boxes and drop-downs on the online, offline,
        /// deactivation, floating-license and registration pages. The default is White.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Foreground color of all text fields."
        ), DefaultValue(typeof(Color), "White")]
        public Color QlmForeColorText
        {
            // Reads the online page's email box, which is the first control assigned, so it
            // reflects the latest value as soon as any assignment succeeds.
            get => onlineActivationPage.emailTextBox.ForeColor;
            set
            {
                try
                {
                    onlineActivationPage.emailTextBox.ForeColor = value;
                    offlineActivationPage.keyTextBox.ForeColor = value;
                    deactivationPage.searchBox.ForeColor = value;
                    offlineActivationPage.statusBox.ForeColor = value;
                    offlineActivationPage.serialTextBox.ForeColor = value;
                    floatingLicensePage.PathTextBox.ForeColor = value;
                    registerUserPage.lastNameBox.ForeColor = value;
                    registerUserPage.emailBox.ForeColor = value;
                    registerUserPage.firstNameBox.ForeColor = value;
                    registerUserPage.companyBox.ForeColor = value;
                    registerUserPage.countryDropDown.ForeColor = value;
                    floatingLicensePage.databaseTypeCombo.ForeColor = value;
                    registerUserPage.countryDropDown.ForeColor = value;
                    Refresh();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sets BorderColor, a property of these text field and drop-down types, on the same set of
        /// fields that QlmForeColorText colors. The default is ARGB 255,137,196,253.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Border color of all text fields."
        ), DefaultValue(typeof(Color), "255,137,196,253")]
        public Color QlmBorderColorText
        {
            // Reads the registration page's last-name box, which is assigned after the online,
            // offline, deactivation and floating-license fields. An exception in any of those
            // leaves the getter showing the previous border color.
            get => registerUserPage.lastNameBox.BorderColor;
            set
            {
                try
                {
                    onlineActivationPage.emailTextBox.BorderColor = value;
                    offlineActivationPage.keyTextBox.BorderColor = value;
                    offlineActivationPage.statusBox.BorderColor = value;
                    offlineActivationPage.serialTextBox.BorderColor = value;
                    deactivationPage.searchBox.BorderColor = value;
                    floatingLicensePage.PathTextBox.BorderColor = value;
                    registerUserPage.lastNameBox.BorderColor = value;
                    registerUserPage.emailBox.BorderColor = value;
                    registerUserPage.firstNameBox.BorderColor = value;
                    registerUserPage.companyBox.BorderColor = value;
                    registerUserPage.countryDropDown.BorderColor = value;
                    floatingLicensePage.databaseTypeCombo.BorderColor = value;
                    Refresh();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Applies one font to the same text fields and drop-downs. Labels and buttons are governed
        /// separately by QlmFontLabels and QlmFontButtons.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Font of all text fields."
        ), DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontText
        {
            // Reads the online page's email box, which is also the first control this setter
            // assigns.
            get => onlineActivationPage.emailTextBox.Font;
            set
            {
                try
                {
                    onlineActivationPage.emailTextBox.Font = value;
                    offlineActivationPage.keyTextBox.Font = value;
                    offlineActivationPage.statusBox.Font = value;
                    offlineActivationPage.serialTextBox.Font = value;
                    deactivationPage.searchBox.Font = value;
                    floatingLicensePage.PathTextBox.Font = value;
                    registerUserPage.lastNameBox.Font = value;
                    registerUserPage.emailBox.Font = value;
                    registerUserPage.firstNameBox.Font = value;
                    registerUserPage.companyBox.Font = value;
                    floatingLicensePage.databaseTypeCombo.Font = value;
                    registerUserPage.countryDropDown.Font = value;
                    Refresh();
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Applies one foreground color to the status and result labels that report outcomes on
        /// each page. The default is White.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description(
            "Foreground color of the result field that displays the status message."
        ), DefaultValue(typeof(Color), "White")]
        public Color QlmForeColorResult
        {
            get
            {
                // Without a welcome page the getter returns Color.Empty, whose IsEmpty is true.
                // This lets callers tell "no page" apart from an actual color such as White.
                if (welcomePage != null)
                {
                    return welcomePage.subtitleLabel.ForeColor;
                }

                return Color.Empty;
            }

            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        welcomePage.subtitleLabel.ForeColor = value;
                    }

                    // The online, offline and floating-license pages use a message label, the
                    // deactivation page a detail label, and the registration page a status label.
                    // A null page ends the setter before the later labels and before Refresh.
                    onlineActivationPage.messageLabel.ForeColor = value;
                    offlineActivationPage.messageLabel.ForeColor = value;
                    floatingLicensePage.messageLabel.ForeColor = value;
                    deactivationPage.detailLabel.ForeColor = value;
                    registerUserPage.statusLabel.ForeColor = value;
                    Refresh();
                }
                catch (Exception) { }
            }
        }
        #endregion
    }
}
