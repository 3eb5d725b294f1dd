/*
 * Designer-visible appearance properties of the wizard control that fan one value out to the
 * labels, buttons, text fields and links on each wizard page. Each setter writes the value to a
 * fixed set of child controls inside a try block with an empty catch, so the first assignment that
 * throws silently ends the fan-out and skips the remaining controls and the final Invalidate. Most
 * getters read back from one representative control rather than a field, so they report whatever
 * that control currently holds. Button radii go through SetButtonCornerRadius, which scales the
 * single global value for each button. Several hover properties are hidden from the property grid
 * and only store into fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10;


/// <summary>
/// This control is used to check and activate QLM licenses over the Internet.
/// </summary>
public partial class QlmWizardControl : UserControl, ISupportInitialize
{
    /// <summary>
    /// Foreground color of all control fields such as labels and buttons.
    /// </summary>
    [DefaultValue(typeof(Color), "255,220,232,245")]
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Foreground color of all control fields such as labels and buttons.")]
    public Color QlmForeColorControls
    {
        // There is no backing field: the value is read back from the welcome page's section label.
        // Without a welcome page the getter returns the same ARGB color as the DefaultValue
        // attribute, so the designer sees the property as unchanged.
        get
        {
            if (this.welcomePage != null)
            {
                return this.welcomePage.labelSection1.ForeColor;
            }
            else
            {
                return Color.FromArgb(255, 220, 232, 245);
            }

        }
        set
        {
            // An exception from any assignment lands in the empty catch below, leaving the
            // controls before it recolored and those after it unchanged.
            try
            {
                // Only the welcome page is null-checked. When it is missing, its labels are
                // skipped and the other pages still get the color, but the getter then keeps
                // returning the default whatever is set.
                if (this.welcomePage != null)
                {
                    this.welcomePage.labelDescription.ForeColor = value;
                    this.welcomePage.labelSection1.ForeColor = value;
                    this.welcomePage.labelUpdateLink.ForeColor = value;
                    this.welcomePage.labelMessage.ForeColor = value;
                    this.welcomePage.labelVersionValue.ForeColor = value;
                    this.welcomePage.labelAlert.ForeColor = value;
                }

                // The other pages are dereferenced directly, so if one of them is null the
                // resulting exception stops the setter at that point.
                this.activationMethodPage.DescriptionLabel.ForeColor = value;

                this.onlineActivationPage.titleLabel.ForeColor = value;
                this.onlineActivationPage.emailLabel.ForeColor = value;

                this.offlineActivationPage.TitleLabel.ForeColor = value;
                this.offlineActivationPage.Step3Label.ForeColor = value;
                this.offlineActivationPage.Step1Label.ForeColor = value;
                this.offlineActivationPage.Step2Label.ForeColor = value;

                this.deactivationPage.headingLabel.ForeColor = value;
                this.deactivationPage.detailLabel.ForeColor = value;

                this.registerUserPage.headerLabel.ForeColor = value;
                this.registerUserPage.nameLabel.ForeColor = value;
                this.registerUserPage.passwordLabel.ForeColor = value;
                this.registerUserPage.companyLabel.ForeColor = value;
                this.registerUserPage.phoneLabel.ForeColor = value;
                this.registerUserPage.countryLabel.ForeColor = value;

                this.floatingLicensePage.hintLabel.ForeColor = value;
                this.floatingLicensePage.captionLabel.ForeColor = value;
                this.floatingLicensePage.subtitleLabel.ForeColor = value;
                this.floatingLicensePage.noteLabel.ForeColor = value;

                // These two links take the value as LinkColor, their normal state; their
                // ActiveLinkColor follows QlmHoverForeColor instead.
                this.offlineActivationPage.WebLink.LinkColor = value;
                this.offlineActivationPage.ScanLink.LinkColor = value;

                // Repaints the wizard itself, and is reached only if every assignment above
                // succeeded.
                this.Invalidate();
            }
            catch (Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Border radius of all buttons across every wizard page. Buttons have different
    /// default/base radii depending on their shape (e.g. circular activation-method
    /// buttons vs. rounded action buttons), so the value set here is scaled proportionally
    /// to each button's default radius in order to preserve its intended shape.
    /// </summary>
    [DefaultValue(10)]
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Border radius of all buttons across every wizard page. Buttons have different default/base radii depending on their shape (e.g. circular activation-method buttons vs. rounded action buttons), so the value set here is scaled proportionally to each button's default radius in order to preserve its intended shape.")]
    public int QlmButtonBorderRadius
    {
        // Returns the last value given to the setter as passed in, not any button's actual radius,
        // which may be scaled and clamped.
        get { return buttonBorderRadius; }
        set
        {
            // Stored before the try, so the getter reports the new value even if applying it to a
            // button throws partway through.
            buttonBorderRadius = value;
            try
            {
                // The third argument is each button's base radius. With base 25 the button gets
                // the value unchanged, while bases 60 and 16 give a proportionally larger or
                // smaller radius.
                QlmWizardControl.SetButtonCornerRadius(buyNowButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(backButton3, value, 25);
                QlmWizardControl.SetButtonCornerRadius(backButton2, value, 25);
                QlmWizardControl.SetButtonCornerRadius(NextButton, value, 25);

                if (this.welcomePage != null)
                {
                    // With the default value 10, these base-60 buttons get round(10 * 60 / 25) =
                    // round(24.0) = 24.
                    QlmWizardControl.SetButtonCornerRadius(welcomePage.buttonPurchase, value, 60);
                    QlmWizardControl.SetButtonCornerRadius(welcomePage.buttonDownload, value, 60);
                }

                QlmWizardControl.SetButtonCornerRadius(activationMethodPage.OnlineButton, value, 60);
                QlmWizardControl.SetButtonCornerRadius(activationMethodPage.OfflineButton, value, 60);

                QlmWizardControl.SetButtonCornerRadius(onlineActivationPage.activateButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(onlineActivationPage.offlineButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(offlineActivationPage.PrimaryButton, value, 25);
                // Base 16 shrinks the radius: value 10 gives round(10 * 0.64) = round(6.4) = 6.
                QlmWizardControl.SetButtonCornerRadius(offlineActivationPage.HelpButton, value, 16);
                QlmWizardControl.SetButtonCornerRadius(floatingLicensePage.browseButton, value, 16);
                QlmWizardControl.SetButtonCornerRadius(floatingLicensePage.connectButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(deactivationPage.deactivateButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(deactivationPage.cancelButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(registerUserPage.licenseButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(registerUserPage.checkButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(privacyPolicyPage.acceptButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(privacyPolicyPage.printButton, value, 25);
                QlmWizardControl.SetButtonCornerRadius(eulaPage.acceptEulaButton, value, 25);

                // Repaint happens only when every button above was updated without an exception.
                this.Invalidate();
            }
            catch (Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Border radius of all text fields across every wizard page
    /// (e.g. activation key, computer ID/key, registration fields).
    /// </summary>
    [DefaultValue(10)]
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Border radius of all text fields across every wizard page (e.g. activation key, computer ID/key, registration fields).")]
    public int QlmTextFieldBorderRadius
    {
        // The value lives in the retryCount field, so anything that writes that field changes what
        // this getter returns.
        get { return retryCount; }
        set
        {
            // Unlike buttons, text fields take the value without scaling or clamping to zero, so a
            // negative number is passed straight to each BorderRadius.
            retryCount = value;
            try
            {
                // None of these pages is null-checked; a missing page raises an exception that the
                // empty catch swallows, which skips the remaining fields and the repaint.
                registerUserPage.lastNameBox.BorderRadius = value;
                registerUserPage.passwordBox.BorderRadius = value;
                registerUserPage.emailBox.BorderRadius = value;
                registerUserPage.firstNameBox.BorderRadius = value;
                onlineActivationPage.emailBox.BorderRadius = value;
                offlineActivationPage.KeyTextBox.BorderRadius = value;
                deactivationPage.messageBox.BorderRadius = value;
                offlineActivationPage.ResultTextBox.BorderRadius = value;
                offlineActivationPage.SecondaryTextBox.BorderRadius = value;
                floatingLicensePage.pathBox.BorderRadius = value;

                this.Invalidate();
            }
            catch (Exception ex)
            {

            }
        }
    }


    /// <summary>
    /// Hover color of all controls.
    /// </summary>
    [Browsable(false),
     DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
     DefaultValue(typeof(Color), "255,173,216,255")]
    public Color QlmHoverColorButtons
    {
        // The property is hidden from the property grid and excluded from designer serialization,
        // so a value set here is not written into designer code. The setter only stores into the
        // field; it updates no control and triggers no repaint.
        get { return _colorButtonHover; }
        set { _colorButtonHover = value; }
    }

    /// <summary>
    /// Hover color of all buttons and progress bar.
    /// </summary>
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Hover color of all buttons and progress bar.")]
    [DefaultValue(typeof(Color), "255,173,216,255")]
    [Browsable(false)]
    public Color QlmHoverBackColorButtons
    {
        // Only stores into the field; no child control is updated and nothing is repainted.
        get { return _colorSelected; }
        set { _colorSelected = value; }
    }

    /// <summary>
    /// Hover color of all controls.
    /// </summary>
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Hover color of all controls.")]
    [DefaultValue(typeof(Color), "255,173,216,255")]
    public Color QlmHoverColor
    {
        // Read back from buyNowButton, which the setter assigns first. If a later assignment
        // throws, the getter still reports the new color although other controls kept the old one.
        get { return this.buyNowButton.HoverColor; }
        set
        {
            try
            {
                this.buyNowButton.HoverColor = value;

                this.backButton3.HoverColor = value;
                this.backButton2.HoverColor = value;
                this.NextButton.HoverColor = value;

                // On the welcome page the color also goes to the progress bar and the
                // floating-license check box, not only to the buttons.
                if (this.welcomePage != null)
                {
                    this.welcomePage.buttonPurchase.HoverColor = value;
                    this.welcomePage.buttonDownload.HoverColor = value;
                    this.welcomePage.progressBar.HoverColor = value;
                    this.welcomePage.checkBoxFloatingLicense.HoverColor = value;
                }

                this.activationMethodPage.OnlineButton.HoverColor = value;
                this.activationMethodPage.OfflineButton.HoverColor = value;

                this.onlineActivationPage.activateButton.HoverColor = value;
                this.onlineActivationPage.offlineButton.HoverColor = value;

                this.offlineActivationPage.PrimaryButton.HoverColor = value;
                this.offlineActivationPage.HelpButton.BackColor = value;

                this.floatingLicensePage.browseButton.HoverColor = value;
                this.floatingLicensePage.connectButton.HoverColor = value;
                // Combo boxes receive the color through ButtonHoverColor rather than HoverColor.
                this.floatingLicensePage.dbTypeCombo.ButtonHoverColor = value;

                this.deactivationPage.deactivateButton.HoverColor = value;
                this.deactivationPage.cancelButton.HoverColor = value;

                this.registerUserPage.licenseButton.HoverColor = value;
                this.registerUserPage.checkButton.HoverColor = value;
                // Text fields on the registration, online, offline, deactivation and floating
                // pages share this hover color with the buttons, so one value restyles both kinds
                // of control.
                this.registerUserPage.lastNameBox.HoverColor = value;
                this.registerUserPage.passwordBox.HoverColor = value;
                this.registerUserPage.emailBox.HoverColor = value;
                this.registerUserPage.firstNameBox.HoverColor = value;
                this.registerUserPage.countryDropDown.ButtonHoverColor = value;

                this.onlineActivationPage.emailBox.HoverColor = value;

                this.offlineActivationPage.KeyTextBox.HoverColor = value;
                this.deactivationPage.messageBox.HoverColor = value;
                this.offlineActivationPage.ResultTextBox.HoverColor = value;
                this.offlineActivationPage.SecondaryTextBox.HoverColor = value;
                this.floatingLicensePage.pathBox.HoverColor = value;

                this.privacyPolicyPage.acceptButton.HoverColor = value;
                this.privacyPolicyPage.printButton.HoverColor = value;

                this.eulaPage.acceptEulaButton.HoverColor = value;

                // Repaint happens only when every assignment above succeeded.
                this.Invalidate();
            }
            catch (Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Hover foreground color of all buttons.
    /// </summary>
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Hover foreground color of all buttons.")]
    [DefaultValue(typeof(Color), "White")]
    [Browsable(false)]
    public Color QlmHoverForeColorButtons
    {
        // Only stores into the field; no child control is updated and nothing is repainted.
        get { return _colorSelectedText; }
        set { _colorSelectedText = value; }
    }

    /// <summary>
    /// Hover foreground color of all control.
    /// </summary>
    [Category("1. QLM License Wizard - GUI Properties")]
    [Description("Hover foreground color of all control.")]
    [DefaultValue(typeof(Color), "White")]
    public Color QlmHoverForeColor
    {
        // Read back from buyNowButton, which the setter assigns first, so the getter can show the
        // new color even when later assignments failed.
        get { return this.buyNowButton.HoverForeColor; }
        set
        {
            try
            {
                this.buyNowButton.HoverForeColor = value;

                this.backButton3.HoverForeColor = value;
                this.backButton2.HoverForeColor = value;
                this.NextButton.HoverForeColor = value;

                if (welcomePage != null)
                {
                    this.welcomePage.buttonPurchase.HoverForeColor = value;
                    this.welcomePage.buttonDownload.HoverForeColor = value;
                }

                this.activationMethodPage.OnlineButton.HoverForeColor = value;
                this.activationMethodPage.OfflineButton.HoverForeColor = value;

                this.onlineActivationPage.activateButton.HoverForeColor = value;
                this.onlineActivationPage.offlineButton.HoverForeColor = value;

                this.offlineActivationPage.PrimaryButton.HoverForeColor = value;

                this.deactivationPage.deactivateButton.HoverForeColor = value;
                this.deactivationPage.cancelButton.HoverForeColor = value;

                this.floatingLicensePage.browseButton.HoverForeColor = value;
                this.floatingLicensePage.connectButton.HoverForeColor = value;

                // Links take the hover foreground as ActiveLinkColor, the color a LinkLabel shows
                // while a link is being clicked; this covers the offline page's two links and the
                // wizard's EULA link.
                this.offlineActivationPage.WebLink.ActiveLinkColor = value;
                this.offlineActivationPage.ScanLink.ActiveLinkColor = value;

                this.linkEULA.ActiveLinkColor = value;

                this.registerUserPage.licenseButton.HoverForeColor = value;
                this.registerUserPage.checkButton.HoverForeColor = value;

                this.privacyPolicyPage.acceptButton.HoverForeColor = value;
                this.privacyPolicyPage.printButton.HoverForeColor = value;

                this.eulaPage.acceptEulaButton.HoverForeColor = value;

                // Repaint happens only when every assignment above succeeded.
                this.Invalidate();
            }
            catch (Exception ex)
            {

            }
        }
    }


    /// <summary>
    /// Sets a button's radius to the requested global border radius, scaled by the
    /// button's own default radius relative to 25, the common default radius of the
    /// wizard action buttons, so that buttons with a different shape keep it.
    /// </summary>
    static void SetButtonCornerRadius(QlmButton btn, int value, int baseRadius)
    {
        // A null button is skipped, so one button that is absent does not stop the caller's
        // remaining calls.
        if (btn == null) return;
        // The 25d literal forces floating-point division. Integer division would turn 16 / 25 into
        // 0 and 60 / 25 into 2, instead of 0.64 and 2.4.
        double factor = baseRadius / 25d;
        // Math.Round rounds to the nearest integer, with ties going to even by default. For
        // example, value 7 with base 60 gives 16.8, which rounds to 17.
        int r = (int)Math.Round(value * factor);
        // Negative requested values end at zero: value -4 with base 25 gives -4, which is clamped
        // to 0, while the property getter still returns the raw -4.
        btn.BorderRadius = Math.Max(0, r);
    }
}
