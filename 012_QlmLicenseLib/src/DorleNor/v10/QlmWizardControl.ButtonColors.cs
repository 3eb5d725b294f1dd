/*
 * Exposes designer-visible colour and font properties that push one value out to the buttons, text
 * fields, labels and pages of every wizard page. Each setter writes the value to a fixed list of
 * child controls, then calls Refresh, Invalidate or PerformLayout so the change shows. Most
 * getters read back from one representative child control; the border colour getter returns a
 * stored field instead. Every setter wraps its work in a catch-all, so an exception part-way
 * leaves earlier controls changed and later ones untouched. RefreshWelcomeText compares
 * QlmBackColorButtons with the control's own BackColor to choose the welcome progress bar's
 * background.
 */
namespace DorleNor.v10
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// DefaultValue only tells the designer when to skip serializing the property (here ARGB
        /// 255,137,196,253); it does not set borderColorButton, so the field keeps whatever the
        /// rest of the class initialises it to.
        /// </summary>
        [Description("Border color of all buttons and progress bar."), Category("1. QLM License Wizard - GUI Properties"), DefaultValue(typeof(Color), "255,137,196,253")]
        public Color QlmBorderColorButtons
        {
            get
            {
                // Returns the stored field rather than reading a button, so the getter reports the
                // last value assigned even if a later child assignment in the setter threw.
                return this.borderColorButton;
            }
            set
            {
                try
                {
                    // The field is written first, before any child control that could fail.
                    this.borderColorButton = value;
                    this.buyNowButton.BorderColor = value;
                    this.backButton3.BorderColor = value;
                    this.backButton2.BorderColor = value;
                    this.NextButton.BorderColor = value;
                    // The welcome page may not exist, so its buttons are only touched when it is
                    // non-null; the other pages are used directly.
                    if (this.welcomePage != null)
                    {
                        this.welcomePage.buttonPurchase.BorderColor = value;
                        this.welcomePage.buttonActivate.BorderColor = value;
                    }
                    this.activationMethodPage.OnlineButton.BorderColor = value;
                    this.activationMethodPage.OfflineButton.BorderColor = value;
                    this.onlineActivationPage.activateButton.BorderColor = value;
                    this.onlineActivationPage.offlineButton.BorderColor = value;
                    this.offlineActivationPage.PrimaryButton.BorderColor = value;
                    this.deactivationPage.deactivateButton.BorderColor = value;
                    this.deactivationPage.cancelButton.BorderColor = value;
                    this.floatingLicensePage.browseButton.BorderColor = value;
                    this.floatingLicensePage.connectButton.BorderColor = value;
                    this.registerUserPage.checkButton.BorderColor = value;
                    this.registerUserPage.licenseButton.BorderColor = value;
                    this.privacyPolicyPage.acceptButton.BorderColor = value;
                    this.privacyPolicyPage.printButton.BorderColor = value;
                    this.eulaPage.acceptEulaButton.BorderColor = value;
                    // Own try block so a failure on the progress bar, including a null welcome
                    // page, does not skip the page borders below.
                    try
                    {
                        // Transparent is swapped for the wizard's BackColor rather than assigned
                        // directly. Example: setting Color.Transparent gives the progress bar
                        // this.BackColor, while any opaque colour such as blue is used as is.
                        if (value.Equals(Color.Transparent))
                        {
                            this.welcomePage.progressBar.BackColor = this.BackColor;
                        }
                        else
                        {
                            this.welcomePage.progressBar.BackColor = value;
                        }
                    }
                    catch
                    {
                    }
                    // Repaints with the new button borders before the page borders are set;
                    // Invalidate below queues another repaint once the pages are updated too.
                    this.Refresh();
                    // Page-level borders follow the same welcome-page null rule as the buttons
                    // above.
                    if (this.welcomePage != null)
                    {
                        this.welcomePage.BorderColor = value;
                    }
                    this.activationMethodPage.BorderColor = value;
                    this.onlineActivationPage.BorderColor = value;
                    this.offlineActivationPage.BorderColor = value;
                    this.deactivationPage.BorderColor = value;
                    this.floatingLicensePage.BorderColor = value;
                    this.registerUserPage.BorderColor = value;
                    this.eulaPage.BorderColor = value;
                    this.privacyPolicyPage.BorderColor = value;
                    this.Invalidate();
                    this.PerformLayout();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The getter reads buyNowButton.BackColor, so this property always reports that button's
        /// current background, even if another control was changed separately.
        /// </summary>
        [Description("Background color of all buttons and progress bar."), Category("1. QLM License Wizard - GUI Properties"), DefaultValue(typeof(Color), "Transparent")]
        public Color QlmBackColorButtons
        {
            get
            {
                return this.buyNowButton.BackColor;
            }
            set
            {
                try
                {
                    // Each button's standard flat border is set to the fill colour so it blends
                    // into the background; the custom BorderColor set by QlmBorderColorButtons is
                    // not changed here.
                    this.buyNowButton.BackColor = value;
                    this.buyNowButton.FlatAppearance.BorderColor = value;
                    this.backButton3.BackColor = value;
                    this.backButton3.FlatAppearance.BorderColor = value;
                    this.backButton2.BackColor = value;
                    this.backButton2.FlatAppearance.BorderColor = value;
                    this.NextButton.BackColor = value;
                    this.NextButton.FlatAppearance.BorderColor = value;
                    if (this.welcomePage != null)
                    {
                        this.welcomePage.buttonPurchase.BackColor = value;
                        this.welcomePage.buttonPurchase.FlatAppearance.BorderColor = value;
                        this.welcomePage.buttonActivate.BackColor = value;
                        this.welcomePage.buttonActivate.FlatAppearance.BorderColor = value;
                        // This setter and QlmBorderColorButtons both write the progress bar
                        // background, so whichever runs last wins. Example: border set to blue,
                        // then this set to Transparent, leaves the bar with the wizard's
                        // BackColor.
                        try
                        {
                            if (value.Equals(Color.Transparent))
                            {
                                this.welcomePage.progressBar.BackColor = this.BackColor;
                            }
                            else
                            {
                                this.welcomePage.progressBar.BackColor = value;
                            }
                        }
                        catch
                        {
                        }
                    }
                    this.activationMethodPage.OnlineButton.BackColor = value;
                    this.activationMethodPage.OnlineButton.FlatAppearance.BorderColor = value;
                    this.activationMethodPage.OfflineButton.BackColor = value;
                    this.activationMethodPage.OfflineButton.FlatAppearance.BorderColor = value;
                    this.onlineActivationPage.activateButton.BackColor = value;
                    this.onlineActivationPage.activateButton.FlatAppearance.BorderColor = value;
                    this.onlineActivationPage.offlineButton.BackColor = value;
                    this.onlineActivationPage.offlineButton.FlatAppearance.BorderColor = value;
                    this.offlineActivationPage.PrimaryButton.BackColor = value;
                    this.offlineActivationPage.PrimaryButton.FlatAppearance.BorderColor = value;
                    this.deactivationPage.deactivateButton.BackColor = value;
                    this.deactivationPage.deactivateButton.FlatAppearance.BorderColor = value;
                    this.deactivationPage.cancelButton.BackColor = value;
                    this.deactivationPage.cancelButton.FlatAppearance.BorderColor = value;
                    this.floatingLicensePage.browseButton.BackColor = value;
                    this.floatingLicensePage.browseButton.FlatAppearance.BorderColor = value;
                    this.floatingLicensePage.connectButton.BackColor = value;
                    this.floatingLicensePage.connectButton.FlatAppearance.BorderColor = value;
                    this.registerUserPage.checkButton.BackColor = value;
                    this.registerUserPage.checkButton.FlatAppearance.BorderColor = value;
                    this.registerUserPage.licenseButton.BackColor = value;
                    this.registerUserPage.licenseButton.FlatAppearance.BorderColor = value;
                    // The accept, print and EULA buttons get both the background colour and the
                    // flat border here.
                    this.privacyPolicyPage.acceptButton.BackColor = value;
                    this.privacyPolicyPage.acceptButton.FlatAppearance.BorderColor = value;
                    this.privacyPolicyPage.printButton.BackColor = value;
                    this.privacyPolicyPage.printButton.FlatAppearance.BorderColor = value;
                    this.eulaPage.acceptEulaButton.BackColor = value;
                    this.eulaPage.acceptEulaButton.FlatAppearance.BorderColor = value;
                    // Only Refresh and PerformLayout run here; no page-level BorderColor changes,
                    // so no second Invalidate is needed.
                    this.Refresh();
                    this.PerformLayout();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Re-derives the welcome progress bar background from QlmBackColorButtons and the wizard's
        /// BackColor; does nothing without a welcome page. Color's == also compares whether a
        /// colour is named, so an ARGB-built colour equal in value to a named one counts as
        /// different.
        /// </summary>
        private void RefreshWelcomeText()
        {
            if (this.welcomePage == null)
            {
                return;
            }
            // Three cases. Button background red, wizard white: the bar becomes red. Button
            // background Transparent, wizard white: the first test fails, the second passes and
            // the bar becomes white. Button background equal to the wizard's BackColor: both tests
            // fail and the bar keeps its current colour.
            if (this.QlmBackColorButtons != this.BackColor && this.QlmBackColorButtons != Color.Transparent)
            {
                this.welcomePage.progressBar.BackColor = this.QlmBackColorButtons;
                return;
            }
            if (this.QlmBackColorButtons != this.BackColor)
            {
                try
                {
                    this.welcomePage.progressBar.BackColor = this.BackColor;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Covers text boxes and also the country and database-type drop-downs; the getter reads
        /// the online activation page's email box as the representative value.
        /// </summary>
        [Description("Background color of all text fields."), Category("1. QLM License Wizard - GUI Properties"), DefaultValue(typeof(Color), "255,14,25,50")]
        public Color QlmBackColorText
        {
            get
            {
                return this.onlineActivationPage.emailBox.BackColor;
            }
            set
            {
                try
                {
                    this.onlineActivationPage.emailBox.BackColor = value;
                    this.offlineActivationPage.KeyTextBox.BackColor = value;
                    this.offlineActivationPage.ResultTextBox.BackColor = value;
                    this.offlineActivationPage.SecondaryTextBox.BackColor = value;
                    this.deactivationPage.messageBox.BackColor = value;
                    this.floatingLicensePage.pathBox.BackColor = value;
                    this.registerUserPage.lastNameBox.BackColor = value;
                    this.registerUserPage.passwordBox.BackColor = value;
                    this.registerUserPage.emailBox.BackColor = value;
                    this.registerUserPage.firstNameBox.BackColor = value;
                    this.registerUserPage.countryDropDown.BackColor = value;
                    this.floatingLicensePage.dbTypeCombo.BackColor = value;
                    // No Refresh or Invalidate here; PerformLayout is the only follow-up call
                    // after the colours are set.
                    this.PerformLayout();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Despite the button-oriented name, this also colours the EULA link text, the status
        /// label, the floating-licence checkbox and the progress bar foreground.
        /// </summary>
        [Description("Foreground color of all buttons and progress bar."), DefaultValue(typeof(Color), "255,220,232,245"), Category("1. QLM License Wizard - GUI Properties")]
        public Color QlmForeColorButtons
        {
            get
            {
                return this.buyNowButton.ForeColor;
            }
            set
            {
                try
                {
                    this.buyNowButton.ForeColor = value;
                    this.backButton3.ForeColor = value;
                    this.backButton2.ForeColor = value;
                    this.NextButton.ForeColor = value;
                    // A link label's text colour comes from LinkColor, not ForeColor, so the link
                    // is set through that property.
                    this.linkEULA.LinkColor = value;
                    this.StatusLabel.ForeColor = value;
                    if (this.welcomePage != null)
                    {
                        this.welcomePage.buttonPurchase.ForeColor = value;
                        this.welcomePage.buttonActivate.ForeColor = value;
                        this.welcomePage.checkBoxFloatingLicense.ForeColor = value;
                        this.welcomePage.progressBar.ForeColor = value;
                    }
                    this.activationMethodPage.OnlineButton.ForeColor = value;
                    this.activationMethodPage.OfflineButton.ForeColor = value;
                    this.onlineActivationPage.activateButton.ForeColor = value;
                    this.onlineActivationPage.offlineButton.ForeColor = value;
                    this.offlineActivationPage.PrimaryButton.ForeColor = value;
                    this.deactivationPage.deactivateButton.ForeColor = value;
                    this.deactivationPage.cancelButton.ForeColor = value;
                    this.floatingLicensePage.browseButton.ForeColor = value;
                    this.floatingLicensePage.connectButton.ForeColor = value;
                    this.registerUserPage.licenseButton.ForeColor = value;
                    this.registerUserPage.checkButton.ForeColor = value;
                    this.privacyPolicyPage.acceptButton.ForeColor = value;
                    this.privacyPolicyPage.printButton.ForeColor = value;
                    this.eulaPage.acceptEulaButton.ForeColor = value;
                    this.PerformLayout();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The designer default is Calibri 12pt; as with the colours, DefaultValue does not apply
        /// that font at run time.
        /// </summary>
        [DefaultValue(typeof(Font), "Calibri, 12pt"), Category("1. QLM License Wizard - GUI Properties"), Description("Font of all fields such as labels and hyperlinks.")]
        public Font QlmFontLabels
        {
            get
            {
                // Without a welcome page there is no representative label to read, so the getter
                // returns null rather than a page font.
                if (this.welcomePage == null)
                {
                    return null;
                }
                // The welcome page's description label stands in for all labels; other labels
                // changed elsewhere are not reflected.
                return this.welcomePage.labelDescription.Font;
            }
            set
            {
                try
                {
                    // Welcome labels are skipped when the page is absent, but every other page's
                    // labels and the shared links are still updated.
                    if (this.welcomePage != null)
                    {
                        this.welcomePage.labelDescription.Font = value;
                        this.welcomePage.labelMessage.Font = value;
                        this.welcomePage.labelSection1.Font = value;
                        this.welcomePage.labelUpdateLink.Font = value;
                        this.welcomePage.labelVersionValue.Font = value;
                        this.welcomePage.labelAlert.Font = value;
                    }
                    this.activationMethodPage.DescriptionLabel.Font = value;
                    this.onlineActivationPage.titleLabel.Font = value;
                    this.offlineActivationPage.TitleLabel.Font = value;
                    this.deactivationPage.headingLabel.Font = value;
                    this.floatingLicensePage.hintLabel.Font = value;
                    this.registerUserPage.headerLabel.Font = value;
                    this.StatusLabel.Font = value;
                    this.linkEULA.Font = value;
                    // The offline page's two links take the label font too, so the property covers
                    // hyperlinks as well as plain labels.
                    this.offlineActivationPage.WebLink.Font = value;
                    this.offlineActivationPage.ScanLink.Font = value;
                    this.PerformLayout();
                }
                catch
                {
                }
            }
        }
    }
}
