/*
 * Exposes designer-visible properties that apply one font, color, text or flag to many child
 * controls on the wizard's pages at once. Each styling setter writes the value to a fixed list of
 * controls inside a try block that swallows any exception, then calls Update() so the control
 * repaints right away. Each getter reads the value back from a single representative control, so
 * the getter shows the shared value only while no one has changed those controls one by one. The
 * welcome page may be absent and is null-checked wherever it is touched. The other pages are
 * assumed to exist.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Xml.Serialization;
namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Sets the font of the buttons on every page. The getter reads only the online page's
        /// activate button. Because DefaultValue is "Calibri, 12pt", the designer serializes this
        /// property only when that button's font differs from that value.
        /// </summary>
        [Description("Font of all buttons.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontButtons
        {
            get
            {
                return onlineActivationPage.activateButton.Font;
            }
            set
            {
                // The assignments run in order. If one throws, for example because a page field is
                // still null during initialization, the earlier controls keep the new font, the
                // later ones and Update() are skipped, and the caller sees no error.
                try
                {
                    buyNowButton.Font = value;
                    NextButton.Font = value;
                    backButton3.Font = value;
                    backButton2.Font = value;
                    // The welcome page is optional. A missing welcome page skips its three
                    // controls without aborting the rest of the list.
                    if (welcomePage != null)
                    {
                        welcomePage.buttonPurchase.Font = value;
                    }
                    if (welcomePage != null)
                    {
                        welcomePage.buttonOfflineActivation.Font = value;
                    }
                    activationMethodPage.OfflineButton.Font = value;

                    eulaPage.acceptEulaButton.Font = value;
                    floatingLicensePage.connectButton.Font = value;
                    onlineActivationPage.offlineButton.Font = value;
                    deactivationPage.deactivateButton.Font = value;
                    privacyPolicyPage.printButton.Font = value;

                    activationMethodPage.OnlineButton.Font = value;
                    offlineActivationPage.PrimaryButton.Font = value;
                    deactivationPage.cancelButton.Font = value;
                    registerUserPage.checkButton.Font = value;

                    onlineActivationPage.activateButton.Font = value;
                    registerUserPage.licenseButton.Font = value;
                    privacyPolicyPage.acceptButton.Font = value;
                    if (welcomePage != null)
                    {
                        welcomePage.checkBoxFloatingLicense.Font = value;
                    }
                    // Control.Update repaints regions that are already invalidated right away,
                    // instead of waiting for the next paint message.
                    Update();
                }
                catch { };
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font QlmFontRadioButtons
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        /// <summary>
        /// Sets the text color of the input boxes and combo boxes on the online activation,
        /// deactivation, registration, offline activation and floating license pages. The value is
        /// read back from the online page's email box.
        /// </summary>
        [Description("Foreground color of all text fields.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Color), "White")]
        public Color QlmForeColorText
        {
            get
            {
                return onlineActivationPage.emailBox.ForeColor;
            }
            set
            {
                try
                {
                    onlineActivationPage.emailBox.ForeColor = value;
                    deactivationPage.messageBox.ForeColor = value;
                    registerUserPage.firstNameBox.ForeColor = value;
                    registerUserPage.lastNameBox.ForeColor = value;
                    registerUserPage.countryDropDown.ForeColor = value;
                    registerUserPage.countryDropDown.ForeColor = value;
                    registerUserPage.emailBox.ForeColor = value;
                    registerUserPage.passwordBox.ForeColor = value;
                    offlineActivationPage.KeyTextBox.ForeColor = value;
                    offlineActivationPage.ResultTextBox.ForeColor = value;
                    offlineActivationPage.SecondaryTextBox.ForeColor = value;
                    floatingLicensePage.pathBox.ForeColor = value;
                    floatingLicensePage.dbTypeCombo.ForeColor = value;
                    Update();
                }
                catch { };
            }
        }
        /// <summary>
        /// Sets the border color of the same set of input controls that QlmForeColorText and
        /// QlmFontText cover. The getter reads the registration page's last-name box rather than
        /// the email box. A value set on that box alone therefore shows up here.
        /// </summary>
        [Description("Border color of all text fields.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Color), "255,137,196,253")]
        public Color QlmBorderColorText
        {
            get
            {
                return registerUserPage.lastNameBox.BorderColor;
            }
            set
            {
                try
                {
                    onlineActivationPage.emailBox.BorderColor = value;

                    deactivationPage.messageBox.BorderColor = value;
                    registerUserPage.firstNameBox.BorderColor = value;
                    registerUserPage.lastNameBox.BorderColor = value;
                    registerUserPage.countryDropDown.BorderColor = value;

                    registerUserPage.emailBox.BorderColor = value;
                    registerUserPage.passwordBox.BorderColor = value;

                    offlineActivationPage.KeyTextBox.BorderColor = value;
                    offlineActivationPage.ResultTextBox.BorderColor = value;
                    offlineActivationPage.SecondaryTextBox.BorderColor = value;
                    floatingLicensePage.pathBox.BorderColor = value;
                    floatingLicensePage.dbTypeCombo.BorderColor = value;
                    Update();
                }
                catch { };
            }
        }
        /// <summary>
        /// Applies one font to the same input controls as the color properties. If any earlier page
        /// access throws, the remaining boxes keep their old font.
        /// </summary>
        [Description("Font of all text fields.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontText
        {
            get
            {
                return onlineActivationPage.emailBox.Font;
            }
            set
            {
                try
                {
                    onlineActivationPage.emailBox.Font = value;

                    deactivationPage.messageBox.Font = value;
                    registerUserPage.firstNameBox.Font = value;
                    registerUserPage.lastNameBox.Font = value;
                    registerUserPage.countryDropDown.Font = value;

                    registerUserPage.emailBox.Font = value;
                    registerUserPage.passwordBox.Font = value;

                    offlineActivationPage.KeyTextBox.Font = value;
                    offlineActivationPage.ResultTextBox.Font = value;
                    offlineActivationPage.SecondaryTextBox.Font = value;
                    floatingLicensePage.pathBox.Font = value;
                    floatingLicensePage.dbTypeCombo.Font = value;
                    Update();
                }
                catch { };
            }
        }
        /// <summary>
        /// Sets the color of the status and message labels that report results on each page. The
        /// welcome page's labelSection2 serves as the reference label.
        /// </summary>
        [Description("Foreground color of the result field that displays the status message.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Color), "White")]
        public Color QlmForeColorResult
        {
            get
            {
                if (welcomePage != null)
                {
                    return welcomePage.labelSection2.ForeColor;
                }
                else
                {
                    // Without a welcome page the getter returns White, which matches DefaultValue.
                    // The designer then treats the property as unchanged and does not serialize
                    // it.
                    return Color.White;
                }
            }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        welcomePage.labelSection2.ForeColor = value;
                    }
                    onlineActivationPage.messageLabel.ForeColor = value;
                    floatingLicensePage.statusLabel.ForeColor = value;
                    registerUserPage.statusLabel.ForeColor = value;
                    offlineActivationPage.StatusLabel.ForeColor = value;
                    deactivationPage.noteLabel.ForeColor = value;
                    Update();
                }
                catch { };
            }
        }
        /// <summary>
        /// Sets the font of the result labels. This setter covers five labels and leaves the
        /// deactivation page's note label alone, while QlmForeColorResult colors it.
        /// </summary>
        [Description("Font of the result field that displays the status message.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontResult
        {
            get
            {
                if (welcomePage != null)
                {
                    return welcomePage.labelSection2.Font;
                }
                else
                {
                    // Without a welcome page the getter returns null rather than a Font. Callers
                    // that read this property must handle null.
                    return null;
                }
            }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        welcomePage.labelSection2.Font = value;
                    }
                    onlineActivationPage.messageLabel.Font = value;
                    floatingLicensePage.statusLabel.Font = value;
                    registerUserPage.statusLabel.Font = value;
                    offlineActivationPage.StatusLabel.Font = value;
                    Update();
                }
                catch { };
            }
        }
        /// <summary>
        /// Hidden from the property grid and from designer serialization. It forwards to GlowColor,
        /// and any exception that GlowColor's setter raises is discarded.
        /// </summary>
        [DefaultValue(typeof(Color), "255,137,196,253")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color QlmGlowColor
        {
            get
            {
                return GlowColor;
            }
            set
            {
                try
                {
                    GlowColor = value;
                }
                catch (Exception) { };
            }
        }
        /// <summary>
        /// The value is stored in showProxyButton before the try block, so the getter returns the
        /// requested value even if toggling a button fails. The setter shows or hides three
        /// buttons: offlineButton on the online page, licenseButton on the registration page and
        /// cancelButton on the deactivation page.
        /// </summary>
        [Description("Show the Proxy Settings button")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(bool), "True")]
        public bool QlmShowProxyButton
        {
            get
            {
                return showProxyButton;
            }
            set
            {
                showProxyButton = value;
                try
                {
                    onlineActivationPage.offlineButton.Visible = value;
                    registerUserPage.licenseButton.Visible = value;
                    deactivationPage.cancelButton.Visible = value;
                }
                catch { };
            }
        }
        /// <summary>
        /// Plain pass-through to exitProcessAfterInstall. Nothing in these accessors acts on the
        /// value.
        /// </summary>
        [Description("During a check for updates, exit the process after the user clicks the Install button.")]
        [Category("3. QLM License Wizard - Behavior Properties")]
        [DefaultValue(typeof(bool), "True")]
        public bool QlmExitProcessAfterInstall
        {
            get { return exitProcessAfterInstall; }
            set { exitProcessAfterInstall = value; }
        }

        /// <summary>
        /// The string is stored as given, with no parsing or validation here. An empty string is
        /// the default.
        /// </summary>
        [Description("Cloud Floating License Feature ID. Specify which QLM feature identifies a license as a cloud based floating license. The syntax is: Feature Set:Feature ID. Example: 3:1")]
        [Category("3. QLM License Wizard - Behavior Properties")]
        [DefaultValue(typeof(string), "")]
        public string QlmCloudFloatingLicenseFeature { get { return cloudFloatingLicenseFeature; } set { cloudFloatingLicenseFeature = value; } }
        /// <summary>
        /// Stored as given in onPremiseFloatingLicenseFeature, with the same empty default and no
        /// checks at assignment.
        /// </summary>
        [Description("On Premise Floating License Feature ID. Specify which QLM feature identifies a license as an on premise floating license. The syntax is: Feature Set:Feature ID. Example: 3:1")]
        [Category("3. QLM License Wizard - Behavior Properties")]
        [DefaultValue(typeof(string), "")]
        public string QlmOnPremiseFloatingLicenseFeature { get { return onPremiseFloatingLicenseFeature; } set { onPremiseFloatingLicenseFeature = value; } }
        /// <summary>
        /// Pass-through to captureComputerName. Note that DefaultValue uses lowercase "true", while
        /// the other boolean properties here use "True".
        /// </summary>
        [Description("Capture the computer name and send it to the License Server when activating a license.")]
        [Category("3. QLM License Wizard - Behavior Properties")]
        [DefaultValue(typeof(bool), "true")]
        public bool QlmCaptureComputerName { get { return captureComputerName; } set { captureComputerName = value; } }

        /// <summary>
        /// Pass-through to the EnforcedProperties member. The string is not interpreted by these
        /// accessors.
        /// </summary>
        [Description("Enforced Product Properties")]
        [Category("3. QLM License Wizard - Behavior Properties")]
        [DefaultValue(typeof(string), "")]
        public string QlmEnforcedProductProperties { get { return EnforcedProperties; } set { EnforcedProperties = value; } }

        /// <summary>
        /// The wizard title is stored directly as the text of statusLabel, so reading the property
        /// returns whatever that label currently shows.
        /// </summary>
        [Description("Title of the wizard control")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(string), "LICENSE WIZARD")]
        public string QlmWizardTitle
        {
            get
            {
                return statusLabel.Text;
            }
            set
            {
                try
                {
                    statusLabel.Text = value;
                    Update();
                }
                catch { };
            }
        }
        [Description("Icon of the title of the wizard control")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Icon), "DorleNor.QlmControlResources.qlm")]
        [Browsable(false)]
        public Icon QlmWizardTitleIcon
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads and writes the welcome page's product-name label. This setter has no try block and
        /// no Update() call.
        /// </summary>
        [Description("Title of the product ")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(string), "Demo")]
        public string QlmProductTitle
        {
            get
            {
                if (welcomePage != null)
                {
                    return welcomePage.labelProductName.Text;
                }
                else
                {
                    // Without a welcome page the getter returns an empty string, which differs
                    // from the "Demo" DefaultValue. The designer may therefore serialize it.
                    return string.Empty;
                }
            }
            set
            {
                // When the welcome page is absent, the assigned title is discarded. Nothing else
                // stores it.
                if (welcomePage != null)
                {
                    welcomePage.labelProductName.Text = value;
                }
            }
        }
        /// <summary>
        /// Get/Set the foreground color of the product title.
        /// </summary>
        [Description("Foreground color of the product title.")]
        [Category("1. QLM License Wizard - GUI Properties")]
        [DefaultValue(typeof(Color), "White")]
        [Browsable(false)]
        public Color QlmProductForeColor
        {
            get
            {
                // Maps to the UserControl's own ForeColor. In Windows Forms, child controls that
                // have no ForeColor of their own inherit this ambient value. The controls colored
                // explicitly by the properties above keep their own color.
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }


    }


}
