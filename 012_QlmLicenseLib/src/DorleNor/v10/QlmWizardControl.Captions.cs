/*
 * Exposes the wizard control's designer-editable settings: appearance, captions, URLs and
 * license-download options. Most setters store the value in a backing field and also push it into
 * a label, link or browser on one of the page objects. Some getters read straight from a page
 * label, so they return whatever that page shows. The title color and font setters send one value
 * to the heading label of each page, and the font setters then run UpdateControlFontSize over the
 * whole control. The language setter checks the license key buffer, an initialization flag and the
 * host process to decide whether to store the code or load and apply localized resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

using QlmLicenseLib;
using DorleNor.Properties;

namespace DorleNor.v10
{
    /// <summary>
    /// Quick License Manager Wizard Control for .NET
    /// </summary>
    public partial class QlmWizardControl : UserControl, System.ComponentModel.ISupportInitialize
    {
        #region Properties
        /// <summary>
        /// The Category and DefaultValue attributes serve the Windows Forms designer. The property
        /// grid groups entries by category, and a value equal to the declared default is shown as
        /// unchanged and is not written into the form's generated code.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Foreground color of all titles.")]
        [DefaultValue(typeof(Color), "White")]
        public Color QlmTitlesForeColor
        {
            get
            {
                // The welcome page is the only source read here. When it is null the getter
                // returns Color.Empty, even if the other pages' labels have colors.
                if (welcomePage != null) return welcomePage.labelProductName.ForeColor;
                return Color.Empty;
            }
            set
            {
                // Assignments run in order, and the empty catch swallows any exception. If a page
                // reference is null, every label after it in the list keeps its old color and the
                // caller gets no error.
                try
                {
                    if (welcomePage != null)
                    {
                        welcomePage.labelProductName.ForeColor = value;
                    }
                    // The welcome page is null-checked, but the pages from here on are
                    // dereferenced directly. Any failure among them is left to the surrounding
                    // catch.
                    registerUserPage.titleLabel.ForeColor = value;
                    activationMethodPage.HeadingLabel.ForeColor = value;
                    deactivationPage.titleLabel.ForeColor = value;
                    floatingLicensePage.titleLabel.ForeColor = value;
                    offlineActivationPage.HeadingLabel.ForeColor = value;
                    onlineActivationPage.descriptionLabel.ForeColor = value;
                    registerUserPage.titleLabel.ForeColor = value;
                    floatingLicensePage.titleLabel.ForeColor = value;
                    eulaPage.messageLabel.ForeColor = value;
                    privacyPolicyPage.statusLabel.ForeColor = value;
                }
                catch { }
            }
        }

        /// <summary>
        /// This property is hidden from the property grid and is an alias. Reads and writes go
        /// straight through QlmTitlesFont, so both names always show the same font.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Font of all titles.")]
        [DefaultValue(typeof(Font), "Calibri, 20pt")]
        [Browsable(false)]
        public Font QlmProductFont
        {
            get
            {
                return QlmTitlesFont;
            }
            set
            {
                QlmTitlesFont = value;
            }
        }

        /// <summary>
        /// This setter covers the same pages as QlmTitlesForeColor, with the same rule: one null
        /// page stops the rest silently. It differs in calling UpdateControlFontSize at the end.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Font of all titles.")]
        [DefaultValue(typeof(Font), "Calibri, 20pt")]
        public Font QlmTitlesFont
        {
            get
            {
                // It returns null rather than a default font when the welcome page is absent, so
                // callers reading the font must handle null.
                if (welcomePage != null) return welcomePage.labelProductName.Font;
                return null;
            }
            set
            {
                try
                {
                    if (welcomePage != null)
                    {
                        welcomePage.labelProductName.Font = value;
                    }
                    registerUserPage.titleLabel.Font = value;
                    activationMethodPage.HeadingLabel.Font = value;
                    deactivationPage.titleLabel.Font = value;
                    floatingLicensePage.titleLabel.Font = value;
                    offlineActivationPage.HeadingLabel.Font = value;
                    onlineActivationPage.descriptionLabel.Font = value;
                    eulaPage.messageLabel.Font = value;
                    privacyPolicyPage.statusLabel.Font = value;
                    // This runs over the entire control tree, starting at this control, after the
                    // new font has been assigned. It is skipped if an earlier assignment threw.
                    UpdateControlFontSize(this);
                }
                catch { }
            }
        }

        /// <summary>
        /// This property picks the resource set used to localize the wizard's text. Changing it can
        /// reload resources and relabel controls right away, unless an early-return case applies.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Language Code. Set the value to one of the following language codes then translate the messages as needed: en, de, es, fr, it, ja, pt, sv.")]
        [DefaultValue(typeof(ESupportedLocales), "none")]
        public ESupportedLocales QlmLanguageCode
        {
            get { return languageCode; }
            set
            {
                // Design-time usage mode is one of three signals for running inside the designer.
                // The executable-path checks below are the other two.
                var isDesignMode = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
                // With no license key buffer, the code is only stored and no resources are loaded,
                // because CacheResourceManager is always given that buffer.
                if (string.IsNullOrEmpty(licenseKeyBuffer))
                {
                    languageCode = value;
                    return;
                }
                // Once isInitialized2 is set, a change only records the new code. No localization
                // is applied from this setter at that point.
                if (isInitialized2)
                {
                    languageCode = value;
                    return;
                }
                // The path test is case-insensitive because of ToLower. For example, a host path
                // containing "devenv" counts as the designer even if UsageMode is not Designtime.
                if (isDesignMode || (Application.ExecutablePath.ToLower().IndexOf("devenv") != -1) || (Application.ExecutablePath.ToLower().IndexOf("visualstudio") != -1))
                {
                    if (value == ESupportedLocales.none)
                    {
                        // In the designer, choosing none needs confirmation. The default button is
                        // No, so pressing Enter keeps the current code. On Yes, the code is stored
                        // and ResetLocalization runs. Either way the setter returns without
                        // loading any new resource set.
                        var result = MessageBox.Show(this, Resources.NoneDesignModeWarning, IsUtils.IsApp.PRODUCT_NAME, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Yes)
                        {
                            languageCode = value;
                            ResetLocalization();
                        }
                        return;
                    }
                    // This runs before languageCode is overwritten, so it uses the previous code,
                    // with the final argument true. The result is passed to LocalizeControl
                    // without the empty check used for the new code below.
                    var temp = ResourceManagerHelper.CacheResourceManager(this, licenseKeyBuffer, languageCode.ToString(), true);
                    ResourceManagerHelper.LocalizeControl(this, temp, this);
                }
                // This is reached outside the designer, or in the designer with a code other than
                // none. Example: switching from de to fr in the designer first applies resources
                // for de, then stores fr and applies resources for fr.
                languageCode = value;
                // If the returned name is null or empty, no localization is applied. The new code
                // is still stored even if no resources were found for it.
                var newActivationResourceManager = ResourceManagerHelper.CacheResourceManager(this, licenseKeyBuffer, value.ToString(), false);
                if (!String.IsNullOrEmpty(newActivationResourceManager))
                    ResourceManagerHelper.LocalizeControl(this, newActivationResourceManager, this);
            }
        }

        /// <summary>
        /// The getter and setter act directly on the page label, with no backing field. The getter
        /// throws if activationMethodPage is null, while the setter's catch hides the same failure.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Title of the Activation Method page")]
        [DefaultValue(typeof(string), "Activation Method")]
        public string QlmActivationMethodTitle
        {
            get
            {
                return activationMethodPage.HeadingLabel.Text;
            }
            set
            {
                try
                {
                    activationMethodPage.HeadingLabel.Text = value;
                }
                catch { }
            }
        }

        /// <summary>
        /// superseeded by QlmTitlesForeColor.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Obsolete property. Superseded by QlmTitlesForeColor. Foreground color of the Activation Method title.")]
        [DefaultValue(typeof(Color), "White")]
        [Browsable(false)]
        public Color QlmActivationMethodTitleForeColor
        {
            get
            {
                return activationMethodPage.HeadingLabel.ForeColor;
            }
            set
            {
                try
                {
                    // This only affects the Activation Method heading. Using QlmTitlesForeColor
                    // afterwards overwrites it along with the other titles.
                    activationMethodPage.HeadingLabel.ForeColor = value;
                    // UpdateControlFontSize runs here as in the font setters, so changing only a
                    // color also passes over the whole control tree.
                    UpdateControlFontSize(this);
                }
                catch { }
            }
        }

        /// <summary>
        /// superseeded by QlmTitlesFont.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Obsolete property. Superseded by QlmTitlesFont. Font of the Activation Method title.")]
        [DefaultValue(typeof(Font), "Calibri, 20pt")]
        [Browsable(false)]
        public Font QlmActivationMethodTitleFont
        {
            get
            {
                return activationMethodPage.HeadingLabel.Font;
            }
            set
            {
                try
                {
                    activationMethodPage.HeadingLabel.Font = value;
                    UpdateControlFontSize(this);
                }
                catch { }
            }
        }

        /// <summary>
        /// This caption lives only on the page label. Reading it back returns the label's current
        /// text, including text set by localization.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Caption of the Activation Method page")]
        [DefaultValue(typeof(string), "Select the operation you want to perform. If you are connected to the internet, you can activate your license automatically online. Otherwise, select to Activate Offline.")]
        public string QlmActivationMethodCaption
        {
            get
            {
                return activationMethodPage.DescriptionLabel.Text;
            }
            set
            {
                try
                {
                    activationMethodPage.DescriptionLabel.Text = value;
                }
                catch { }
            }
        }

        /// <summary>
        /// obsolete and superceeded by QlmForeColorControls
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Obsolete property. Superseded by QlmForeColorControls. Foreground color of the Activation Method caption.")]
        [DefaultValue(typeof(Color), "255,220,232,245")]
        [Browsable(false)]
        public Color QlmActivationMethodCaptionForeColor
        {
            // The getter reads the page label, so it reflects any later change made to that label
            // by other code.
            get
            {
                return activationMethodPage.DescriptionLabel.ForeColor;
            }
            set
            {
                try
                {
                    activationMethodPage.DescriptionLabel.ForeColor = value;
                    UpdateControlFontSize(this);
                }
                catch { }
            }
        }

        /// <summary>
        /// obsolete and superceeded by QlmFontLabels
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Obsolete property. Superseded by QlmFontLabels. Font of the Activation Method title.")]
        [DefaultValue(typeof(Font), "Calibri, 12pt")]
        [Browsable(false)]
        public Font QlmActivationMethodCaptionFont
        {
            get
            {
                return activationMethodPage.DescriptionLabel.Font;
            }
            set
            {
                try
                {
                    activationMethodPage.DescriptionLabel.Font = value;
                    UpdateControlFontSize(this);
                }
                catch { }
            }
        }

        /// <summary>
        /// The backing field keeps the caption, so the getter returns the last value set here even
        /// if the button's text is later changed elsewhere.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Try Button Caption")]
        [DefaultValue(typeof(string), "Try")]
        public string QlmTryButtonCaption
        {
            get
            {
                return tryButtonCaption;
            }
            set
            {
                tryButtonCaption = value;
                // The caption is written to the control named backButton3. The field is assigned
                // first, so the getter reflects the new value even if this line throws.
                backButton3.Text = value;
            }
        }

        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Scan QR Code Caption")]
        [DefaultValue(typeof(string), "Scan QR Code")]
        public string QlmScanQRCodeCaption
        {
            get
            {
                return scanQRCodeCaption;
            }
            set
            {
                scanQRCodeCaption = value;
                // The new text goes on the offline page's scan link, and that page's RefreshLayout
                // is called right after the change.
                offlineActivationPage.ScanLink.Text = value;
                offlineActivationPage.RefreshLayout();
            }
        }

        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Buy Now Button Caption")]
        [DefaultValue(typeof(string), "Buy Now")]
        public string QlmBuyNowCaption
        {
            get
            {
                return buyNowCaption;
            }
            set
            {
                // The Buy Now text is stored and shown on the button, then this control's own
                // RefreshLayout runs after the change.
                buyNowCaption = value;
                buyNowButton.Text = value;
                RefreshLayout();
            }
        }

        /// <summary>
        /// This value is only stored here. No control text changes when it is set.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Buy Now Button InApp Close Caption")]
        [DefaultValue(typeof(string), "Next >")]
        public string QlmBuyNowInAppCloseCaption
        {
            get
            {
                return buyNowInAppCloseCaption;
            }
            set
            {
                buyNowInAppCloseCaption = value;
            }
        }


        /// <summary>
        /// This is a plain stored setting with no effect on any control when set. Its designer
        /// default is the string given in the DefaultValue attribute.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Buy Now Url")]
        [DefaultValue(typeof(string), "https://bratelor.co")]
        public string QlmBuyNowUrl
        {
            get
            {
                return buyNowUrl;
            }
            set
            {
                buyNowUrl = value;
            }
        }

        /// <summary>
        /// The flag is only stored here. The description attribute states that true uses an
        /// embedded browser instead of the default one.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("When true, the Buy Now URL is loaded in an embedded browser instead of the customer's default browser.")]
        [DefaultValue(typeof(bool), "False")]
        public bool QlmBuyNowInApp
        {
            get
            {
                return buyNowInApp;
            }
            set
            {
                buyNowInApp = value;
            }
        }

        /// <summary>
        /// This is a stored flag only. Per its description, it is relevant when QlmBuyNowInApp is
        /// true.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("When using an inapp browser, attempt to retrieve the Activation Key created after purchase by appending a unique identifier to the purchase URL.")]
        [DefaultValue(typeof(bool), "True")]
        public bool QlmBuyNowInAppRetrieveActivationKey
        {
            get
            {
                return buyNowInAppRetrieveActivationKey;
            }
            set
            {
                buyNowInAppRetrieveActivationKey = value;
            }
        }

        /// <summary>
        /// The default size is 768 wide by 1280 high, parsed by the designer from the "768,1280"
        /// string.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Specify the initial size of the InApp browser window.")]
        [DefaultValue(typeof(Size), "768,1280")]
        public Size QlmBuyNowInAppWindowSize
        {
            get
            {
                return buyNowInAppWindowSize;
            }
            set
            {
                buyNowInAppWindowSize = value;
            }
        }

        /// <summary>
        /// The value goes into the backing field and, when the license object already exists, onto
        /// its DownloadLicenseFile. Before that object exists, only the field holds it.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("When true, the license file is downloaded during the activation process. If QlmLicenseFilePath is not set, the license file is stored in a QLM cookie on the system. You can retrieve it by calling ReadCookie(\"LF\", 0, out string lf); If QlmLicenseFilePath is set, the license file is stored in the specified path.")]
        [DefaultValue(typeof(bool), "False")]
        public bool QlmDownloadLicenseFile
        {
            get
            {
                return downloadLicenseFile;
            }
            set
            {
                downloadLicenseFile = value;
                // Without this copy, a change made after the license object is created would not
                // reach it.
                if (license != null) license.DownloadLicenseFile = value;
            }
        }

        /// <summary>
        /// The path is passed on unchanged. Any environment variables named in the description are
        /// not expanded by this setter.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("If downloadLicenseFile is true, specify the path of the license file. If this field is empty, the license file is stored based on the StoreKeysLocation property. The path can include Windows Environment Variables. Example: %localappdata%\\yourapp\\license.xml")]
        [DefaultValue(typeof(string), "")]
        public string QlmLicenseFilePath
        {
            get
            {
                return licenseFilePath;
            }
            set
            {
                licenseFilePath = value;
                if (license != null) license.LicenseFilePath = value;
            }
        }

        /// <summary>
        /// This follows the same store-then-forward pattern as QlmDownloadLicenseFile, targeting
        /// DownloadProductProperties.
        /// </summary>
        [Category("5. QLM License Properties")]
        [Description("When true, the product properties are downloaded during the activation process. If QlmProductPropertiesPath is not set, the product properties are stored in a QLM cookie on the system. You can retrieve them by calling ReadCookie(\"PP\", 0, out string pps); If QlmProductPropertiesPath is set, the product properties file is stored in the specified path.")]
        [DefaultValue(typeof(bool), "False")]
        public bool QlmDownloadProductProperties
        {
            get
            {
                return downloadProductProperties;
            }
            set
            {
                downloadProductProperties = value;
                if (license != null) license.DownloadProductProperties = value;
            }
        }

        [Category("5. QLM License Properties")]
        [Description("If downloadProductProperties is true, specify the path of the product properties file. If this field is empty, the product properties are stored based on the StoreKeysLocation property. The path can include Windows Environment Variables. Example: %localappdata%\\yourapp\\prod_props.xml")]
        [DefaultValue(typeof(string), "")]
        public string QlmProductPropertiesPath
        {
            get
            {
                return productPropertiesPath;
            }
            set
            {
                productPropertiesPath = value;
                if (license != null) license.ProductPropertiesPath = value;
            }
        }

        /// <summary>
        /// There is no try block here. If offlineActivationPage is null, the exception reaches the
        /// caller and the field below is not updated.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("How to get the Computer Key Caption")]
        [DefaultValue(typeof(string), "How to get your Computer Key")]
        public string QlmHowToGetComputerKeyCaption
        {
            get
            {
                return howToGetComputerKeyCaption;
            }
            set
            {
                // The link text is set before the field, so a failed link update leaves the
                // previous caption in the field.
                offlineActivationPage.WebLink.Text = value;
                howToGetComputerKeyCaption = value;
            }
        }


        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("URL to a document that describes how to get a Computer Key. If the document is local, use the following syntax: file://<path to document>. Example: file://c:\\doc.pdf. Environment variables can be used in the path.")]
        [DefaultValue(typeof(string), "https://docs.bratelor.co/docs/how-to/how-to-get-a-computer-key-in-offline-mode")]
        public string QlmHowToGetComputerKeyUrl
        {
            get
            {
                return howToGetComputerKeyUrl;
            }
            set
            {
                howToGetComputerKeyUrl = value;
            }
        }

        /// <summary>
        /// The URL is only stored and nothing on screen changes. Any use of it happens elsewhere in
        /// the control.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("End User License Agreement Url")]
        [DefaultValue(typeof(string), "https://bratelor.co/wp-content/uploads/bratelor/products/qlm/QlmLicense.pdf")]
        public string QlmEULAUrl
        {
            get
            {
                return eulaUrl;
            }
            set
            {
                eulaUrl = value;
            }
        }

        /// <summary>
        /// The same caption is shown in two places: the EULA page's message label and the linkEULA
        /// link on the main control.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("End User License Agreement")]
        [DefaultValue(typeof(string), "EULA")]
        public string QlmEULACaption
        {
            get
            {
                return eulaCaption;
            }
            set
            {
                // Both controls are updated before the field. If either throws, the getter keeps
                // returning the old caption.
                eulaPage.messageLabel.Text = value;
                linkEULA.Text = value;
                eulaCaption = value;
            }
        }

        /// <summary>
        /// Unlike the EULA caption, the label is null-checked here, so a missing label still lets
        /// the field update. A null page object is not checked.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Privacy Policy Caption")]
        [DefaultValue(typeof(string), "Privacy Policy")]
        public string QlmPrivacyPolicyCaption
        {
            get
            {
                return privacyPolicyCaption;
            }
            set
            {
                if (privacyPolicyPage.statusLabel != null) privacyPolicyPage.statusLabel.Text = value;
                privacyPolicyCaption = value;
            }
        }

        /// <summary>
        /// The text is treated as HTML markup and rendered by the page's browser control.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("Privacy policy in HTML format.")]
        [DefaultValue(typeof(string), "Enter your privacy policy in HTML format.")]
        public string QlmPrivacyPolicy
        {
            get
            {
                return privacyPolicy;
            }
            set
            {
                privacyPolicy = value;
                if (privacyPolicyPage.policyBrowser != null)
                {
                    // Setting the policy always makes the browser visible, even when the new text
                    // is empty.
                    privacyPolicyPage.policyBrowser.Visible = true;
                    privacyPolicyPage.policyBrowser.DocumentText = value;
                }
            }
        }

        /// <summary>
        /// Unlike the privacy policy, this setter does not change the browser's visibility.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("End User License Agreement")]
        [DefaultValue(typeof(string), "Enter your end user license agreement in HTML format.")]
        public string QlmEULA
        {
            get
            {
                return eula;
            }
            set
            {
                eula = value;
                // A null browser is skipped, leaving only the field updated.
                if (eulaPage.eulaBrowser != null) eulaPage.eulaBrowser.DocumentText = value;
            }
        }

        /// <summary>
        /// This toggles the status label that shows the version, and fills in its text when turned
        /// on.
        /// </summary>
        [Category("1. QLM License Wizard - GUI Properties")]
        [Description("When true, the wizard will display the version of the assembly running it")]
        [DefaultValue(typeof(bool), "True")]
        public bool QlmShowWizardVersion
        {
            get
            {
                return showWizardVersion;
            }
            set
            {
                showWizardVersion = value;
                // When value is false, the label is hidden and its previous text is left as it
                // was.
                if (StatusLabel != null)
                {
                    StatusLabel.Visible = value;
                    if (value)
                    {
                        // GetExecutingAssembly returns the assembly containing this control's
                        // code, so the version shown is the wizard library's, not the host
                        // application's.
                        var assembly = Assembly.GetExecutingAssembly();
                        if (assembly != null)
                        {
                            // Version.ToString gives the dotted form, such as
                            // major.minor.build.revision.
                            StatusLabel.Text = assembly.GetName().Version.ToString();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
