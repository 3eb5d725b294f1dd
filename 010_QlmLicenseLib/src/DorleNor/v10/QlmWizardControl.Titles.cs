/*
 * Exposes the wizard control's appearance, text and behavior settings as properties for the
 * Windows Forms designer and for code. Most appearance setters push the value onto labels and
 * buttons held by the page objects (welcomePage, onlineActivationPage, registerUserPage and
 * others) through static helper classes, then call LayoutRefresher.Refresh(this). Those calls are
 * wrapped in an empty catch, so an exception from any one of them is swallowed and the calls after
 * it in the same setter do not run. Behavior, caption and link settings are kept in backing fields
 * that other code reads later. QlmLanguageCode is the only setter whose steps depend on
 * registration state, design mode and a user prompt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using IsUtils;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region Property Pages

        #region GUI Properties

        /// <summary>
        /// The numeric prefix on the Category name orders the groups in the property grid's
        /// categorized view, which sorts alphabetically. DefaultValue only tells the designer when
        /// to skip serialization or what Reset restores; it does not initialize the property, so
        /// the starting value comes from wherever the label font is first set.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"), Description("Font of the result field that displays the status message."), DefaultValue(typeof(Font), "Calibri, 12pt")]
        public Font QlmFontResult
        {
            // Reads the font from the welcome page's subtitle label, which stands for all five
            // result labels. Returns null when welcomePage is absent.
            get
            {
                if (welcomePage != null)
                    return FontGetter.GetFont(welcomePage.subtitleLabel);
                return null;
            }
            // Only welcomePage is null-checked; the other four pages are not. If one of them
            // throws, the catch swallows it and the remaining labels and the layout refresh are
            // skipped.
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        FontApplier.SetFont(welcomePage.subtitleLabel, value);
                    }
                    FontApplier.SetFont(onlineActivationPage.messageLabel, value);
                    FontApplier.SetFont(offlineActivationPage.messageLabel, value);
                    FontApplier.SetFont(floatingLicensePage.messageLabel, value);
                    FontApplier.SetFont(registerUserPage.statusLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid and excluded from designer serialization, so this color is
        /// set only from code at run time.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(typeof(Color), "255,137,196,253")]
        public Color QlmGlowColor
        {
            get
            {
                return accentColor;
            }
            // Only assigns the accentColor field and touches no control, so whatever draws with
            // accentColor picks up the new color the next time it reads the field.
            set
            {
                try
                {
                    accentColor = value;
                }
                catch
                {

                }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Show the Proxy Settings button"), DefaultValue(typeof(bool), "True")]
        public bool QlmShowProxyButton
        {
            get { return showProxyButton; }
            // The field is stored before the try block, so the getter reports the requested value
            // even when a visibility call throws.
            set
            {
                showProxyButton = value;
                // One flag drives three different controls: the online activation page's secondary
                // button and the cancel buttons on the deactivation and register-user pages.
                try
                {
                    BoolSetter.SetVisible(onlineActivationPage.secondaryButton, value);
                    BoolSetter.SetVisible(deactivationPage.cancelButton, value);
                    BoolSetter.SetVisible(registerUserPage.cancelButton, value);
                }
                catch
                {

                }
            }
        }

        #endregion

        #region GUI Properties


        /// <summary>
        /// This and the following behavior properties only store values in backing fields. The
        /// setters neither validate nor apply anything here.
        /// </summary>
        [Category("3. QLM License Wizard - Behavior Properties"),
        Description("During a check for updates, exit the process after the user clicks the Install button."), DefaultValue(typeof(bool), "True")]
        public bool QlmExitProcessAfterInstall
        {
            get { return exitProcessAfterInstall; }
            set { exitProcessAfterInstall = value; }
        }

        /// <summary>
        /// The string is stored as given, with no parsing or format check in the setter, so a
        /// malformed value is only noticed by the code that reads cloudFloatingLicenseFeature.
        /// </summary>
        [Category("3. QLM License Wizard - Behavior Properties"),
        Description("Cloud Floating License Feature ID. Specify which QLM feature identifies a license as a cloud based floating license. The syntax is: Feature Set:Feature ID. Example: 3:1"), DefaultValue(typeof(string), "")]
        public string QlmCloudFloatingLicenseFeature
        {
            get { return cloudFloatingLicenseFeature; }
            set { cloudFloatingLicenseFeature = value; }
        }


        [Category("3. QLM License Wizard - Behavior Properties"),
        Description("On Premise Floating License Feature ID. Specify which QLM feature identifies a license as an on premise floating license. The syntax is: Feature Set:Feature ID. Example: 3:1"), DefaultValue(typeof(string), "")]
        public string QlmOnPremiseFloatingLicenseFeature
        {
            get { return onPremiseFloatingLicenseFeature; }
            set { onPremiseFloatingLicenseFeature = value; }
        }

        [Category("3. QLM License Wizard - Behavior Properties"),
        Description("Capture the computer name and send it to the License Server when activating a license."), DefaultValue(typeof(bool), "true")]
        public bool QlmCaptureComputerName
        {
            get { return captureComputerName; }
            set { captureComputerName = value; }
        }

        [Category("3. QLM License Wizard - Behavior Properties"),
        Description("Enforced Product Properties"), DefaultValue(typeof(string), "")]
        public string QlmEnforcedProductProperties
        {
            get { return enforcedProductProperties; }
            set { enforcedProductProperties = value; }
        }

        /// <summary>
        /// The title lives in statusLabel on the control itself rather than on a page, so it does
        /// not depend on welcomePage being created.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Title of the wizard control"), DefaultValue(typeof(string), "LICENSE WIZARD")]
        public string QlmWizardTitle
        {
            get
            {
                return CaptionReader.GetText(statusLabel);
            }
            set
            {
                try
                {
                    TextSetter.SetText(statusLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// The getter always returns null and the setter discards its value, so assigning an icon
        /// has no effect. Browsable(false) keeps it out of the property grid.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Icon of the title of the wizard control"), DefaultValue(typeof(Icon), "DorleNor.QlmControlResources.qlm"),
        Browsable(false)]
        public Icon QlmWizardTitleIcon
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// There is no try block here. With welcomePage null the getter returns an empty string and
        /// the setter silently does nothing.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Title of the product "), DefaultValue(typeof(string), "Demo")]
        public string QlmProductTitle
        {
            get
            {
                if (welcomePage != null)
                    return CaptionReader.GetText(welcomePage.headingLabel);
                return string.Empty;
            }
            set
            {
                if (welcomePage != null) TextSetter.SetText(welcomePage.headingLabel, value);
            }
        }

        /// <summary>
        /// Both accessors hand the whole control to ProductColorReader and ProductColorWriter
        /// instead of naming a label. The property is hidden from the grid.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Foreground color of the product title."), DefaultValue(typeof(Color), "White"),
        Browsable(false)]
        public Color QlmProductForeColor
        {
            get { return ProductColorReader.GetColor(this); }
            set { ProductColorWriter.SetColor(this, value); }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Foreground color of all titles."), DefaultValue(typeof(Color), "White")]
        public Color QlmTitlesForeColor
        {
            // The welcome page heading is the reference label for all titles. When welcomePage is
            // null, DefaultColorProvider.GetColor() supplies the returned color.
            get
            {
                if (welcomePage != null)
                {
                    return ColorGetter.GetColor(welcomePage.headingLabel);
                }

                return DefaultColorProvider.GetColor();
            }
            // Applies the color to each page's heading or title label in sequence. A throw from
            // any page stops the remaining assignments, because the catch is outside the sequence.
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        ColorSetter.SetColor(welcomePage.headingLabel, value);
                    }
                    ColorSetter.SetColor(registerUserPage.titleLabel, value);
                    ColorSetter.SetColor(activationMethodPage.HeadingLabel, value);
                    ColorSetter.SetColor(deactivationPage.titleLabel, value);
                    ColorSetter.SetColor(floatingLicensePage.titleLabel, value);
                    ColorSetter.SetColor(offlineActivationPage.HeadingLabel, value);
                    ColorSetter.SetColor(onlineActivationPage.titleLabel, value);
                    ColorSetter.SetColor(registerUserPage.titleLabel, value);
                    ColorSetter.SetColor(floatingLicensePage.titleLabel, value);
                    ColorSetter.SetColor(eulaPage.titleLabel, value);
                    ColorSetter.SetColor(privacyPolicyPage.titleLabel, value);
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// Like QlmProductForeColor, this delegates to reader and writer helpers that take the
        /// whole control, and it is hidden from the grid.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Font of all titles."), DefaultValue(typeof(Font), "Calibri, 20pt"),
        Browsable(false)]
        public Font QlmProductFont
        {
            get { return ProductFontReader.GetFont(this); }
            set { ProductFontWriter.SetFont(this, value); }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Font of all titles."), DefaultValue(typeof(Font), "Calibri, 20pt")]
        public Font QlmTitlesFont
        {
            // Returns null when welcomePage is absent rather than a default font.
            get
            {
                if (welcomePage != null)
                {
                    return FontGetter.GetFont(welcomePage.headingLabel);
                }
                return null;
            }
            // Sets the font on the same set of title labels as QlmTitlesForeColor, then refreshes
            // layout, since a larger font can change label sizes.
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        FontApplier.SetFont(welcomePage.headingLabel, value);
                    }
                    FontApplier.SetFont(registerUserPage.titleLabel, value);
                    FontApplier.SetFont(activationMethodPage.HeadingLabel, value);
                    FontApplier.SetFont(deactivationPage.titleLabel, value);
                    FontApplier.SetFont(floatingLicensePage.titleLabel, value);
                    FontApplier.SetFont(offlineActivationPage.HeadingLabel, value);
                    FontApplier.SetFont(onlineActivationPage.titleLabel, value);
                    FontApplier.SetFont(eulaPage.titleLabel, value);
                    FontApplier.SetFont(privacyPolicyPage.titleLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {

                }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Language Code. Set the value to one of the following language codes then translate the messages as needed: en, de, es, fr, it, ja, pt, sv."), DefaultValue(typeof(ESupportedLocales), "none")]
        public ESupportedLocales QlmLanguageCode
        {
            get
            {
                return languageCode;
            }
            // Assigning languageCode is always the outcome except in one case: choosing none while
            // the checker or design mode is active, where it is assigned only if the user
            // confirms.
            set
            {
                // Without a resource base name no language files can be located, so the code just
                // stores the value.
                if (!StringEmptyChecker.IsNullOrEmpty(resourceBaseName))
                {
                    // Once isRegistered is true, the new code is stored without writing or reading
                    // any language file.
                    if (!isRegistered)
                    {
                        // Saving the current texts and the none prompt run only when
                        // LicenseStateChecker3.Check(this) is true or the control is in design
                        // mode. Otherwise the setter goes straight to loading the new language's
                        // file.
                        if (LicenseStateChecker3.Check(this) || DesignModeChecker.IsDesignMode(this))
                        {
                            // Choosing none brings up a Yes/No question whose default button is
                            // No. Only Yes stores the value and calls LocaleRefresher.Refresh.
                            // Either answer returns early, so no file is written or read.
                            if (value == ESupportedLocales.none)
                            {
                                string messageText = ProductNameProvider.GetMessage();

                                if (MessageDisplay.ShowMessage(this, messageText, IsApp.PRODUCT_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                {
                                    languageCode = value;
                                    LocaleRefresher.Refresh(this);
                                }

                                return;
                            }

                            // Uses languageCode before it is reassigned, so the current texts are
                            // saved under the old language. Example: switching from de to fr in
                            // design mode writes the de file, then loads the fr file if present.
                            // Moving the assignment above this line would overwrite the fr file
                            // with de texts.
                            string defaultLanguageFilePath = ResourceLookup2.GetUIResourceFilePath(this, resourceBaseName,
                                languageCode.ToString(), true);
                            ResourceApplier.WriteLocalizedUIMessages(this, defaultLanguageFilePath, this);
                        }
                        // In the non-design, unchecked path this is the first step, so changing to
                        // none here stores it and then looks up a file for the name none.
                        languageCode = value;

                        // The final argument is false here and true for the save path above, so
                        // the two lookups differ in more than the language name.
                        string filePath = ResourceLookup2.GetUIResourceFilePath(this, resourceBaseName, value.ToString(), false);
                        // A missing file is not an error: the code is stored and the controls keep
                        // their current texts.
                        if (FileExistence.Exists(filePath))
                        {
                            ResourceLoader.ReadLocalizedUIMessages(this, filePath, this);
                        }
                    }
                    else
                    {
                        languageCode = value;
                    }
                }
                else
                {
                    languageCode = value;
                }
            }
        }
        #endregion

        #region GUI Properties - Page 3 - Background

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Title of the Activation Method page"), DefaultValue(typeof(string), "Activation Method")]
        public string QlmActivationMethodTitle
        {
            // activationMethodPage is not null-checked in the getter, so reading this before the
            // page exists throws instead of returning a default.
            get { return CaptionReader.GetText(activationMethodPage.HeadingLabel); }
            // Only the heading text changes; unlike the font and color setters, no layout refresh
            // follows.
            set
            {
                try
                {
                    TextSetter.SetText(activationMethodPage.HeadingLabel, value);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Hidden from the grid. It sets the same label that QlmTitlesForeColor also sets, so
        /// whichever setter runs last decides the color.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Obsolete property. Superseded by QlmTitlesForeColor. Foreground color of the Activation Method title."), DefaultValue(typeof(Color), "White"),
        Browsable(false)]
        public Color QlmActivationMethodTitleForeColor
        {
            get { return ColorGetter.GetColor(activationMethodPage.HeadingLabel); }
            set
            {
                try
                {
                    ColorSetter.SetColor(activationMethodPage.HeadingLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {

                }
            }
        }


        /// <summary>
        /// Hidden from the grid and shares its label with QlmTitlesFont; the later of the two
        /// assignments wins.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Obsolete property. Superseded by QlmTitlesFont. Font of the Activation Method title."), DefaultValue(typeof(Font), "Calibri, 20pt"),
        Browsable(false)]
        public Font QlmActivationMethodTitleFont
        {
            get { return FontGetter.GetFont(activationMethodPage.HeadingLabel); }
            set
            {
                try
                {
                    FontApplier.SetFont(activationMethodPage.HeadingLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {

                }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Caption of the Activation Method page"),
        DefaultValue(typeof(string), "Select the operation you want to perform. If you are connected to the internet, you can activate your license automatically online. Otherwise, select to Activate Offline.")]
        public string QlmActivationMethodCaption
        {
            // The caption is the page's descriptionLabel, separate from the HeadingLabel used by
            // QlmActivationMethodTitle.
            get { return CaptionReader.GetText(activationMethodPage.descriptionLabel); }
            set
            {
                try
                {
                    TextSetter.SetText(activationMethodPage.descriptionLabel, value);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Hidden from the grid and writes straight to the description label, followed by a layout
        /// refresh.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Obsolete property. Superseded by QlmForeColorControls. Foreground color of the Activation Method caption."), DefaultValue(typeof(Color), "255,220,232,245"),
        Browsable(false)]
        public Color QlmActivationMethodCaptionForeColor
        {
            get { return ColorGetter.GetColor(activationMethodPage.descriptionLabel); }
            set
            {
                try
                {
                    ColorSetter.SetColor(activationMethodPage.descriptionLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {

                }
            }
        }

        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Obsolete property. Superseded by QlmFontLabels. Font of the Activation Method title."), DefaultValue(typeof(Font), "Calibri, 12pt"),
        Browsable(false)]
        public Font QlmActivationMethodCaptionFont
        {
            get { return FontGetter.GetFont(activationMethodPage.descriptionLabel); }
            set
            {
                try
                {
                    FontApplier.SetFont(activationMethodPage.descriptionLabel, value);
                    LayoutRefresher.Refresh(this);
                }
                catch
                {

                }
            }
        }
        #endregion

        /// <summary>
        /// Unlike the label properties, this and the next three captions keep a backing field, so
        /// the getter returns the stored string rather than reading it back from a control.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Try Button Caption"), DefaultValue(typeof(string), "Try")]
        public string QlmTryButtonCaption
        {
            get { return tryButtonCaption; }
            // No try block here, so an exception from TextSetter reaches the caller. The field is
            // already updated by then.
            set
            {
                tryButtonCaption = value;
                TextSetter.SetText(PrimaryButton, value);
            }
        }
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Scan QR Code Caption"), DefaultValue(typeof(string), "Scan QR Code")]
        public string QlmScanQRCodeCaption
        {
            get { return scanQRCodeCaption; }
            // After the help link's text changes, the offline activation page is passed to
            // DeactivationPageRefresher.Refresh so it can update for the new caption length.
            set
            {
                scanQRCodeCaption = value;
                TextSetter.SetText(offlineActivationPage.helpLink, value);
                DeactivationPageRefresher.Refresh(offlineActivationPage);
            }
        }
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Buy Now Button Caption"), DefaultValue(typeof(string), "Buy Now")]
        public string QlmBuyNowCaption
        {
            get { return buyNowCaption; }
            // After the secondary button text changes, BuyNowOpener.Update(this) is called so it
            // sees the new caption.
            set
            {
                buyNowCaption = value;
                TextSetter.SetText(SecondaryButton, value);
                BuyNowOpener.Update(this);
            }
        }
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Buy Now Button InApp Close Caption"), DefaultValue(typeof(string), "Next >")]
        public string QlmBuyNowInAppCloseCaption
        {
            get { return buyNowInAppCloseCaption; }
            // Only stored; no control is updated here, so the new text appears only when other
            // code reads buyNowInAppCloseCaption.
            set
            {
                buyNowInAppCloseCaption = value;
            }
        }

        /// <summary>
        /// Stored as is with no URL check. Opening it is left to the code that reads buyNowUrl.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("Buy Now Url"), DefaultValue(typeof(string), "https://bratelor.co")]
        public string QlmBuyNowUrl
        {
            get { return buyNowUrl; }
            set { buyNowUrl = value; }
        }
        /// <summary>
        /// Only stored. The choice between the embedded browser and the default browser is made
        /// where buyNowInApp is read.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties"),
        Description("When true, the Buy Now URL is loaded in an embedded browser instead of the customer's default browser."), DefaultValue(typeof(bool), "False")]
        public bool QlmBuyNowInApp
        {
            get { return buyNowInApp; }
            set { buyNowInApp = value; }
        }
        #endregion
    }
}
