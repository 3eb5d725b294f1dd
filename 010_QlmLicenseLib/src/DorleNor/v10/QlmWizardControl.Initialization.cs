/*
 * Sets up the wizard control: construction, moving the control or its host form by dragging,
 * reading keys from a saved license file, showing HTML in a browser with links opened externally,
 * and picking the start page. The constructors store their flags and build the designer layout.
 * WireUpMouseHandlers styles buttons, hooks dragging and then creates the pages. Initialize hands
 * the control to every page, and PostInitialize finishes setup, refreshes the form and caption,
 * and shows the first page. PostInitialize creates the pages itself if none exist yet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

#pragma warning disable 0219
#pragma warning disable 1591
#pragma warning disable 169

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, System.ComponentModel.ISupportInitialize
    {   
        #region ctor, dtor 

        /// <summary>
        /// Stores the flag in initialized before InitializeComponent runs, so designer-created
        /// members already see it.
        /// </summary>
        public QlmWizardControl(bool delayInitialization)
        {
            ApplicationBootstrap.Initialize();
            this.LogMessage(string.Format(StringResources.GetString(104253), delayInitialization.ToString()));
            this.initialized = delayInitialization;
            this.InitializeComponent();
        }
        /// <summary>
        /// Same as the single-flag constructor, but also copies the second flag into autoAdvance
        /// before the layout is built.
        /// </summary>
        public QlmWizardControl(bool delayInitialization, bool verbose)
        {
            ApplicationBootstrap.Initialize();
            this.initialized = delayInitialization;
            this.autoAdvance = verbose;
            this.LogMessage(string.Format(StringResources.GetString(112707), delayInitialization.ToString()));
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Hidden keeps the designer from writing this value into generated code; the array is
        /// stored by reference, not copied.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] CommandLineArgs
        {
            get
            {
                return this.commandLineArgs;
            }

            set
            {
                this.commandLineArgs = value;
            }
        }

        /// <summary>
        /// Creating the pages sits outside the try block, so the pages are still built even if
        /// styling or hooking the handlers throws.
        /// </summary>
        private void WireUpMouseHandlers()
        {
            try
            {
                this.ApplyButtonStyles();
                buttonNext.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                buttonNext.BackColor = borderColorButton;
                buttonHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                buttonHelp.BackColor = borderColorButton;

                this.MouseDown += OnDragStart;
                this.MouseMove += OnDragMove;
                this.MouseUp += OnDragEnd;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }

            this.CreateWizardPages();
        }

        /// <summary>
        /// dragStartPoint is in the control's own coordinates, so OnDragMove can keep the grab
        /// point under the cursor.
        /// </summary>
        private void OnDragStart(object sender, MouseEventArgs e)
        {
            isDragging = true;
            dragStartPoint = e.Location;
        }

        private void OnDragMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                // Example: with dragStartPoint (10,5) and the cursor at screen point (300,200), a
                // form parent moves to (290,195).
                Point d = this.PointToScreen(e.Location);
                Type f1 = typeof(Form);
                if (this.Parent != null)
                {
                    // A host form is moved in screen coordinates; any other parent needs the point
                    // turned into its client coordinates before the control itself is moved.
                    if (f1.IsAssignableFrom(this.Parent.GetType()))
                    {
                        this.Parent.Location = new Point(d.X - dragStartPoint.X, d.Y - dragStartPoint.Y);
                        return;
                    }
                    d = this.Parent.PointToClient(d);
                }
                this.Location = new Point(d.X - dragStartPoint.X, d.Y - dragStartPoint.Y);
            }
        }

        private void OnDragEnd(object sender, MouseEventArgs e)
        {
            isDragging = false;
        }

        /// <summary>
        /// Returns false with the ref arguments left untouched when the path is empty, the file is
        /// missing or validation fails; they are filled only on success.
        /// </summary>
        public bool InitFromLicenseFile(string licenseFilePath, ref string activationKey, ref string computerKey,
          ref string customerEmail)
        {
            if (String.IsNullOrEmpty(licenseFilePath))
            {
                return false;
            }

            // A bare name such as license.xml is resolved against the folder of the executing
            // assembly; a path that names a folder, even a relative one, is used as given.
            if (String.IsNullOrEmpty(Path.GetDirectoryName(licenseFilePath)))
            {
                licenseFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), licenseFilePath);
            }

            if (File.Exists(licenseFilePath))
            {
                string textContent = FileUtils.LoadFileContents(licenseFilePath, Encoding.UTF8);
                string errorMsg = null;
                // The keys are read only after the full text passes validation against the
                // license's computer ID.
                if (LicenseData.EverythingValidated(this.License, textContent, this.License.ComputerID, ref errorMsg))
                {
                    QlmLicenseLib.ILicenseInfo licInfo = new QlmLicenseLib.LicenseInfo();

                    licInfo.LoadLicenseXml(textContent, this.computerID);
                    activationKey = licInfo.ActivationKey;
                    computerKey = licInfo.ComputerKey;
                    customerEmail = licInfo.Email;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the link's href in a separate process, and setting ReturnValue to false cancels
        /// the browser's own navigation.
        /// </summary>
        private static void OnHtmlLinkClick(object sender, HtmlElementEventArgs e)
        {
            HtmlElement linkElement = sender as HtmlElement;
            if (linkElement != null)
            {
                ProcessRunner.Run(linkElement.GetAttribute("href"), "", false, ProcessWindowStyle.Normal, true);
                e.ReturnValue = false;
            }
        }

        public static void SetBrowserDocument(WebBrowser browser, string htmlContent)
        {
            if (browser == null || browser.IsDisposed)
            {
                return;
            }

            // With no document yet, the HTML is loaded through DocumentText and no click handlers
            // are attached in this branch.
            if (browser.Document == null)
            {
                browser.DocumentText = htmlContent;
            }
            else
            {
                // OpenNew(true) replaces the current history entry rather than adding one; the
                // links are hooked only after Write has created them.
                browser.Document.OpenNew(true);
                browser.Document.Write(htmlContent);
                foreach (HtmlElement link in browser.Document.GetElementsByTagName("a"))
                {
                    link.Click += OnHtmlLinkClick;
                }
            }
        }

        /// <summary>
        /// Requires allPages to be filled first, for example by WireUpMouseHandlers; null entries
        /// are skipped.
        /// </summary>
        public void Initialize()
        {
            foreach (QlmWizardPage page in this.allPages)
            {
                if (page != null)
                {
                    page.Initialize(this);
                }
            }
        }

        public void PostInitialize()
        {
            PostInitialize(null);
        }

        /// <summary>
        /// Pages listed in pagesToSkip, compared by reference, miss their PostInitialize call but
        /// still count when the start page is chosen.
        /// </summary>
        public void PostInitialize(List<QlmWizardPage> pagesToSkip)
        {
            // Clearing initialized before CreateWizardPages lets the pages be built from scratch
            // when none exist.
            if (this.allPages.Count == 0)
            {
                this.initialized = false;
                this.CreateWizardPages();
            }

            SetupControl();

            foreach (QlmWizardPage page in this.allPages)
            {
                if (pagesToSkip == null || !pagesToSkip.Contains(page))
                {
                    if (page != null)
                    {
                        page.PostInitialize();
                    }
                }
            }

            UpdateForm((MelleVio.ELicenseStatus)this.licenseStatus);
            this.UpdateCaption(this.GetCaption());
            // With no method page to choose on, the online-page setting is copied into it as the
            // preset choice.
            if (!showActivationMethodPage)
            {
                this.activationMethodPage.performOnlineActivation = this.showOnlineActivationPage;
            }

            // The start page is picked by the first rule that matches, in this fixed order: an
            // existing license file (with a bundle page), then welcome, EULA, floating license, activation method,
            // privacy policy, applet, online, offline and deactivation. Reordering these blocks
            // changes which page opens first. If none matches, no navigation happens.
            if (!String.IsNullOrEmpty(this.licenseFilePath))
            {
                // A navigationState of -1 turns off this jump even when the license file exists.
                if (File.Exists(this.licenseFilePath) && this.navigationState != -1)
                {
                    this.ShowPage(this.navigationState);
                    return;
                }
            }

            if (this.showWelcomePage)
            {
                this.ShowPage(this.activationAttempts);
                return;
            }

            if (this.showEulaPage)
            {
                this.ShowPage(this.StepOneValue);
                return;
            }

            if (this.showFloatingLicencePage)
            {
                this.ShowPage(this.StepEightValue);
                return;
            }

            // The method page is also chosen when both the online and offline pages are enabled,
            // even if showActivationMethodPage is false.
            if (this.showActivationMethodPage || (this.showOnlineActivationPage && this.showOfflineActivationPage))
            {
                this.ShowPage(this.StepTwoValue);
                return;
            }

            if (this.showPrivacyPolicyPage)
            {
                this.ShowPage(this.StepThreeValue);
                return;
            }

            if (this.QlmShowUserRegistrationPage)
            {
                this.ShowPage(this.StepFourValue);
                return;
            }

            if (this.showOnlineActivationPage)
            {
                this.ShowPage(this.StepFiveValue);
                return;
            }

            if (this.showOfflineActivationPage)
            {
                this.ShowPage(this.StepSixValue);
                return;
            }

            if (this.showDeactivationPage)
            {
                this.ShowPage(this.StepSevenValue);
                return;
            }
        }
    }
}
