/*
 * Exposes designer color properties on the wizard control and copies each color onto the
 * navigation buttons, text fields, links, combo boxes and page borders of the wizard's pages. Each
 * setter writes the value to the control's own buttons first, then to named controls on each page
 * object, and finishes by calling SetupWizard. Only the welcome page is checked for null; a null
 * page or control elsewhere throws into the setter's empty catch, which skips the remaining
 * assignments and SetupWizard while keeping the earlier ones. The welcome page's progress bar is
 * colored from the button colors, with RefreshLicenseFields choosing a fallback when the button
 * color would not show.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using QlmLicenseLib;

namespace DorleNor.v10
{
    #region 1a. QlmWizardControl: License Wizard user control

    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region 1c. GhostControl properties
        /// <summary>
        /// Hidden alias for QlmHighlightColor. Because serialization is hidden, the designer writes
        /// nothing for it into generated code, so the value persists only through
        /// QlmHighlightColor.
        /// </summary>
        [Browsable(false),
        DefaultValue(typeof(Color), "255,173,216,255"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color QlmHoverColorButtons
        {
            get { return QlmHighlightColor; }
            set { QlmHighlightColor = value; }
        }

        /// <summary>
        /// Alias for QlmHighlightBackColor. It is hidden from the property grid, so its Category
        /// and Description are never displayed, but without a Hidden serialization attribute the
        /// designer may still serialize it.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Hover color of all buttons and progress bar."),
        Browsable(false),
        DefaultValue(typeof(Color), "255,173,216,255")]
        public Color QlmHoverBackColorButtons
        {
            get { return QlmHighlightBackColor; }
            set { QlmHighlightBackColor = value; }
        }

        /// <summary>
        /// The four-part default string is read by the color converter as alpha, red, green, blue.
        /// The getter reads the color back from SecondaryButton, so that button acts as the storage
        /// and the getter reports whatever the setter last applied.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Hover color of all controls."),
        DefaultValue(typeof(Color), "255,173,216,255")]
        public Color QlmHoverColor
        {
            get { return SecondaryButton.QlmHighlightColor; }
            set
            {
                try
                {
                    SecondaryButton.QlmHighlightColor = value;
                    PrimaryButton.QlmHighlightColor = value;
                    backButton.QlmHighlightColor = value;
                    buttonCancel.QlmHighlightColor = value;
                    // Only the welcome page may be absent. Every other page is dereferenced
                    // directly, and if one is null the catch below silently ends the whole update.
                    if (welcomePage != null)
                    {
                        welcomePage.primaryButton.QlmHighlightColor = value;
                        welcomePage.secondaryButton.QlmHighlightColor = value;
                        // This setter also covers the progress bar and the floating-license check
                        // box, which QlmHoverForeColor does not touch.
                        welcomePage.progressBar.QlmHighlightColor = value;
                        welcomePage.floatingLicenseCheckBox.QlmHighlightColor = value;
                    }
                    activationMethodPage.onlineButton.QlmHighlightColor = value;
                    activationMethodPage.offlineButton.QlmHighlightColor = value;
                    onlineActivationPage.actionButton.QlmHighlightColor = value;
                    onlineActivationPage.secondaryButton.QlmHighlightColor = value;
                    offlineActivationPage.activateButton.QlmHighlightColor = value;
                    offlineActivationPage.secondaryButton.QlmHighlightColor = value;
                    floatingLicensePage.browseButton.QlmHighlightColor = value;
                    floatingLicensePage.testConnectionButton.QlmHighlightColor = value;
                    floatingLicensePage.databaseTypeCombo.QlmHighlightColor = value;
                    deactivationPage.nextButton.QlmHighlightColor = value;
                    deactivationPage.cancelButton.QlmHighlightColor = value;

                    registerUserPage.cancelButton.QlmHighlightColor = value;
                    registerUserPage.trialButton.QlmHighlightColor = value;
                    // Text boxes and the country drop-down get the hover color as well, so "all
                    // controls" here includes input fields, not just buttons.
                    registerUserPage.lastNameBox.QlmHighlightColor = value;
                    registerUserPage.emailBox.QlmHighlightColor = value;
                    registerUserPage.firstNameBox.QlmHighlightColor = value;
                    registerUserPage.companyBox.QlmHighlightColor = value;
                    registerUserPage.countryDropDown.QlmHighlightColor = value;

                    onlineActivationPage.emailTextBox.QlmHighlightColor = value;
                    offlineActivationPage.keyTextBox.QlmHighlightColor = value;
                    deactivationPage.searchBox.QlmHighlightColor = value;
                    offlineActivationPage.statusBox.QlmHighlightColor = value;
                    offlineActivationPage.serialTextBox.QlmHighlightColor = value;
                    floatingLicensePage.PathTextBox.QlmHighlightColor = value;

                    privacyPolicyPage.acceptButton.QlmHighlightColor = value;
                    privacyPolicyPage.viewButton.QlmHighlightColor = value;
                    eulaPage.printButton.QlmHighlightColor = value;
                    // Runs only if every assignment above succeeded. A throw earlier skips it,
                    // leaving the controls that were already recolored without the final setup
                    // pass.
                    SetupWizard();
                }
                catch { }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Hover foreground color of all buttons."),
        DefaultValue(typeof(Color), "White"),
        Browsable(false)]
        public Color QlmHoverForeColorButtons
        {
            get { return QlmHighlightForeColor; }
            set { QlmHighlightForeColor = value; }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Hover foreground color of all control."),
        DefaultValue(typeof(Color), "White")]
        public Color QlmHoverForeColor
        {
            // Like QlmHoverColor, the value is stored on SecondaryButton and read back from it.
            get { return SecondaryButton.QlmHighlightForeColor; }
            set
            {
                try
                {
                    SecondaryButton.QlmHighlightForeColor = value;
                    PrimaryButton.QlmHighlightForeColor = value;
                    backButton.QlmHighlightForeColor = value;
                    buttonCancel.QlmHighlightForeColor = value;
                    if (welcomePage != null)
                    {
                        welcomePage.primaryButton.QlmHighlightForeColor = value;
                        welcomePage.secondaryButton.QlmHighlightForeColor = value;
                    }
                    activationMethodPage.onlineButton.QlmHighlightForeColor = value;
                    activationMethodPage.offlineButton.QlmHighlightForeColor = value;
                    onlineActivationPage.actionButton.QlmHighlightForeColor = value;
                    onlineActivationPage.secondaryButton.QlmHighlightForeColor = value;
                    offlineActivationPage.activateButton.QlmHighlightForeColor = value;
                    deactivationPage.nextButton.QlmHighlightForeColor = value;
                    deactivationPage.cancelButton.QlmHighlightForeColor = value;
                    floatingLicensePage.browseButton.QlmHighlightForeColor = value;
                    floatingLicensePage.testConnectionButton.QlmHighlightForeColor = value;
                    // Link labels take this value as their normal LinkColor rather than a hover
                    // color, so changing the hover fore color also changes how links look at rest.
                    offlineActivationPage.scanQrLink.LinkColor = value;
                    offlineActivationPage.helpLink.LinkColor = value;
                    // The EULA link belongs to the wizard control itself, not to a page, so it
                    // needs no page reference.
                    linkEULA.LinkColor = value;
                    registerUserPage.cancelButton.QlmHighlightForeColor = value;
                    registerUserPage.trialButton.QlmHighlightForeColor = value;
                    privacyPolicyPage.acceptButton.QlmHighlightForeColor = value;
                    privacyPolicyPage.viewButton.QlmHighlightForeColor = value;
                    eulaPage.printButton.QlmHighlightForeColor = value;
                    SetupWizard();
                }
                catch { }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Background color of all buttons and progress bar."),
        DefaultValue(typeof(Color), "Transparent")]
        public Color QlmBackColorButtons
        {
            // Read back from SecondaryButton.BackColor. RefreshLicenseFields relies on this getter
            // reflecting the value just assigned.
            get { return SecondaryButton.BackColor; }
            set
            {
                try
                {
                    // The chained assignment stores the value in QlmBackColor and then copies it
                    // into BackColor, so both hold the same color after the call.
                    SecondaryButton.BackColor = SecondaryButton.QlmBackColor = value;
                    PrimaryButton.BackColor = PrimaryButton.QlmBackColor = value;
                    backButton.BackColor = backButton.QlmBackColor = value;
                    buttonCancel.BackColor = buttonCancel.QlmBackColor = value;
                    if (welcomePage != null)
                    {
                        welcomePage.primaryButton.BackColor = welcomePage.primaryButton.QlmBackColor = value;
                        welcomePage.secondaryButton.BackColor = welcomePage.secondaryButton.QlmBackColor = value;
                        try
                        {
                            // A transparent fill would make the progress bar invisible, so it
                            // falls back to QlmHoverBackColor. The inner catch keeps a failure
                            // here from stopping the other buttons from updating.
                            if (value == Color.Transparent)
                                welcomePage.progressBar.ForeColor = QlmHoverBackColor;
                            else
                                welcomePage.progressBar.ForeColor = value;
                        }
                        catch { }
                    }
                    activationMethodPage.onlineButton.BackColor = activationMethodPage.onlineButton.QlmBackColor = value;
                    activationMethodPage.offlineButton.BackColor = activationMethodPage.offlineButton.QlmBackColor = value;
                    onlineActivationPage.actionButton.BackColor = onlineActivationPage.actionButton.QlmBackColor = value;
                    onlineActivationPage.secondaryButton.BackColor = onlineActivationPage.secondaryButton.QlmBackColor = value;
                    offlineActivationPage.activateButton.BackColor = offlineActivationPage.activateButton.QlmBackColor = value;
                    deactivationPage.nextButton.BackColor = deactivationPage.nextButton.QlmBackColor = value;
                    deactivationPage.cancelButton.BackColor = deactivationPage.cancelButton.QlmBackColor = value;
                    floatingLicensePage.browseButton.BackColor = floatingLicensePage.browseButton.QlmBackColor = value;
                    floatingLicensePage.testConnectionButton.BackColor = floatingLicensePage.testConnectionButton.QlmBackColor = value;
                    registerUserPage.trialButton.BackColor = registerUserPage.trialButton.QlmBackColor = value;
                    registerUserPage.cancelButton.BackColor = registerUserPage.cancelButton.QlmBackColor = value;
                    // These three buttons get only BackColor, not QlmBackColor, unlike the buttons
                    // above.
                    privacyPolicyPage.acceptButton.BackColor = value;
                    privacyPolicyPage.viewButton.BackColor = value;
                    eulaPage.printButton.BackColor = value;
                    // Called after SecondaryButton has its new color, so the progress bar decision
                    // sees the updated QlmBackColorButtons and can override the fill chosen just
                    // above.
                    RefreshLicenseFields();
                    SetupWizard();
                }
                catch { }
            }
        }

        /// <summary>
        /// Chooses the progress bar fill. When the button color differs from the control background
        /// and is not transparent, the fill uses the button color. Otherwise it uses
        /// QlmHoverBackColor, unless that equals the button color, in which case the fill is left
        /// as it was. Example: with transparent buttons, the first check fails and the fill becomes
        /// QlmHoverBackColor.
        /// </summary>
        private void RefreshLicenseFields()
        {
            if (welcomePage != null)
            {
                // Color equality compares the named or known-color state as well as the ARGB
                // value, so Color.White and an ARGB-built white count as different here.
                if (QlmBackColorButtons != BackColor)
                {
                    if (QlmBackColorButtons != Color.Transparent)
                    {
                        welcomePage.progressBar.ForeColor = QlmBackColorButtons;
                        // Returning early keeps the hover-color fallback below from overwriting a
                        // usable button color.
                        return;
                    }
                }
                if (QlmBackColorButtons != QlmHoverBackColor)
                {
                    try
                    {
                        welcomePage.progressBar.ForeColor = QlmHoverBackColor;
                    }
                    catch { }
                }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Border color of all buttons and progress bar."),
        DefaultValue(typeof(Color), "255,137,196,253")]
        public Color QlmBorderColorButtons
        {
            // Unlike the other properties, this one keeps its own backing field instead of reading
            // the color back from a button.
            get { return borderColorButton; }
            set
            {
                try
                {
                    // The field is assigned before any control, so the getter reports the new
                    // value even if a later assignment throws.
                    borderColorButton = value;
                    SecondaryButton.QlmBorderColor = value;
                    PrimaryButton.QlmBorderColor = value;
                    backButton.QlmBorderColor = value;
                    buttonCancel.QlmBorderColor = value;
                    if (welcomePage != null)
                    {
                        welcomePage.primaryButton.QlmBorderColor = value;
                        welcomePage.secondaryButton.QlmBorderColor = value;
                    }
                    activationMethodPage.onlineButton.QlmBorderColor = value;
                    activationMethodPage.offlineButton.QlmBorderColor = value;
                    onlineActivationPage.actionButton.QlmBorderColor = value;
                    onlineActivationPage.secondaryButton.QlmBorderColor = value;
                    offlineActivationPage.activateButton.QlmBorderColor = value;
                    deactivationPage.nextButton.QlmBorderColor = value;
                    deactivationPage.cancelButton.QlmBorderColor = value;
                    floatingLicensePage.browseButton.QlmBorderColor = value;
                    floatingLicensePage.testConnectionButton.QlmBorderColor = value;
                    registerUserPage.trialButton.QlmBorderColor = value;
                    registerUserPage.cancelButton.QlmBorderColor = value;
                    privacyPolicyPage.acceptButton.QlmBorderColor = value;
                    privacyPolicyPage.viewButton.QlmBorderColor = value;
                    eulaPage.printButton.QlmBorderColor = value;
                    // This sits outside the welcome-page null check, so when that page is null the
                    // exception is absorbed by this inner catch and the page borders below are
                    // still updated.
                    try
                    {
                        // The border color becomes the progress bar's BackColor, its track, while
                        // the button back color drives its ForeColor fill. A transparent border
                        // falls back to QlmHoverBackColor.
                        if (value == Color.Transparent)
                            welcomePage.progressBar.BackColor = QlmHoverBackColor;
                        else
                            welcomePage.progressBar.BackColor = value;
                    }
                    catch { }
                    // Re-evaluates the fill after the track changes, so both progress bar colors
                    // come from the current settings.
                    RefreshLicenseFields();
                    // Each page also draws a border of its own with the same color, as well as its
                    // buttons.
                    if (welcomePage != null) { welcomePage.QlmBorderColor = value; }
                    activationMethodPage.QlmBorderColor = value;
                    onlineActivationPage.QlmBorderColor = value;
                    offlineActivationPage.QlmBorderColor = value;
                    deactivationPage.QlmBorderColor = value;
                    floatingLicensePage.QlmBorderColor = value;
                    registerUserPage.QlmBorderColor = value;
                    eulaPage.QlmBorderColor = value;
                    privacyPolicyPage.QlmBorderColor = value;
                    UpdateButtonPanelColor();
                    SetupWizard();
                }
                catch { }
            }
        }
        #endregion 1c. GhostControl properties

        #region 1d. License wizard TextBox colors

        /// <summary>
        /// The getter reads the color from the online page's email box as its representative. The
        /// setter sets only the back color, so the text color must contrast with it separately.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Background color of all text fields."),
        DefaultValue(typeof(Color), "255,14,25,50")]
        public Color QlmBackColorText
        {
            get { return onlineActivationPage.emailTextBox.BackColor; }
            set
            {
                try
                {
                    onlineActivationPage.emailTextBox.BackColor = value;
                    offlineActivationPage.keyTextBox.BackColor = value;
                    offlineActivationPage.statusBox.BackColor = value;
                    offlineActivationPage.serialTextBox.BackColor = value;
                    deactivationPage.searchBox.BackColor = value;
                    floatingLicensePage.PathTextBox.BackColor = value;

                    registerUserPage.lastNameBox.BackColor = value;
                    registerUserPage.emailBox.BackColor = value;
                    registerUserPage.firstNameBox.BackColor = value;
                    registerUserPage.companyBox.BackColor = value;
                    // Combo boxes share the text-field background, so drop-downs match the text
                    // inputs.
                    registerUserPage.countryDropDown.BackColor = value;
                    floatingLicensePage.databaseTypeCombo.BackColor = value;
                    SetupWizard();
                }
                catch { }
            }
        }
        #endregion 1d. License wizard TextBox colors
    }
    #endregion 1a. QlmWizardControl: License Wizard user control
}
