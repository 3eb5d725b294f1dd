/*
 * Drives the wizard's page navigation and its floating-license setup. InitializeStepIndexes and
 * AddPages apply the same bundle-file test, so the step numbers and the allPages layout shift
 * together by one when a bundle page is present. ShowPage pushes pages onto historyPages.
 * NavigateBack pops one entry, and ShowPreviousPage pops all entries but the first. The
 * floating-license methods build floatingLicense from a database or a file path and initialise it.
 * They report problems mostly through the errorMessage field plus a RegisterFloatingLicenseRaiser
 * call.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QlmLicenseLib;
	
namespace DorleNor.v10
{
	public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Each step value except 99 and 100 is one higher when the bundle test passes
        /// (StepOneValue 2 instead of 1). navigationState moves from -1 to 0 and activationAttempts
        /// from 0 to 1. The step order here is One, Eight, Two to Seven, so StepEightValue always
        /// sits right after StepOneValue.
        /// </summary>
        private void InitializeStepIndexes()
        {
            // This is the same test AddPages uses before inserting bundlePage. The two must stay
            // identical, or the step numbers and page indexes drift apart.
            if ((StringEmptyChecker.uyw(BundleFileGetter.Get(this)) == false) && (FileExistence.Exists(BundleFileGetter.Get(this)) == true))
            {
                navigationState = 0;
                activationAttempts = 1;
                StepOneValue = 2;
                StepEightValue = 3;
                StepTwoValue = 4;
                StepThreeValue = 5;
                StepFourValue = 6;
                StepFiveValue = 7;
                StepSixValue = 8;
                StepSevenValue = 9;
                StepNinetyNine = 99;
                StepOneHundred = 100;
            }
            else
            {
                navigationState = -1;
                activationAttempts = 0;
                StepOneValue = 1;
                StepEightValue = 2;
                StepTwoValue = 3;
                StepThreeValue = 4;
                StepFourValue = 5;
                StepFiveValue = 6;
                StepSixValue = 7;
                StepSevenValue = 8;
                StepNinetyNine = 99;
                StepOneHundred = 100;
            }

            // Clearing the history and resetting the index means back navigation starts fresh
            // after every re-initialisation.
            historyPages.Clear();
            currentPageIndex = 0;
        }

        /// <summary>
        /// aqus is called before anything else. Then the wizard's license is pinged with an empty
        /// second argument. result receives the ping's text by reference, and lastChecked is filled
        /// but not used.
        /// </summary>
        public EConnectionStatus CheckConnection(out string result)
        {
            ActivationStarter.aqus(this);

            result = string.Empty;
            DateTime lastChecked = default(DateTime);

            if (ConnectionPinger.Ping(WizardLicenseGetter.Get(this), string.Empty, ref result, ref lastChecked) == true)
            {
                ConnectionStatusSetter.Set(this, EConnectionStatus.Online);
            }
            else
            {
                ConnectionStatusSetter.Set(this, EConnectionStatus.Offline);
            }

            // Returns the connectionStatus field as it reads after the setter call above.
            return connectionStatus;
        }

        /// <summary>
        /// Add all relevant pages
        /// </summary>
        protected void AddPages()
        {
            // Clearing first keeps repeated calls from adding every page twice.
            allPages.Clear();

            // When this passes, bundlePage takes index 0 and every later page moves one slot up.
            // For example, welcomePage is at index 1 instead of 0, which matches the shifted step
            // values.
            if ((StringEmptyChecker.uyw(BundleFileGetter.Get(this)) == false) && (FileExistence.Exists(BundleFileGetter.Get(this)) == true))
            {
                this.allPages.Add(this.bundlePage);
                // Each page gets a back reference to this control, which it needs before it is
                // shown.
                this.bundlePage.WizardControl = this;
            }

            // welcomePage is added to the list before its null check, so allPages can hold a null
            // entry that ShowPage later skips displaying.
            this.allPages.Add(this.welcomePage);

            if (this.welcomePage != null)
            {
                this.welcomePage.WizardControl = this;
            }

            this.allPages.Add(this.eulaPage);
            this.eulaPage.WizardControl = this;

            this.allPages.Add(this.floatingLicensePage);
            this.floatingLicensePage.WizardControl = this;

            this.allPages.Add(this.activationMethodPage);
            this.activationMethodPage.WizardControl = this;

            this.allPages.Add(this.privacyPolicyPage);
            this.privacyPolicyPage.WizardControl = this;

            this.allPages.Add(this.registerUserPage);
            this.registerUserPage.WizardControl = this;

            this.allPages.Add(this.onlineActivationPage);
            this.onlineActivationPage.WizardControl = this;

            this.allPages.Add(this.offlineActivationPage);
            this.offlineActivationPage.WizardControl = this;

            this.allPages.Add(this.deactivationPage);
            this.deactivationPage.WizardControl = this;
        }

        /// <summary>
        /// Only the back button receives the apply flag, through BoolSetter.anma. statusLabel is
        /// just redrawn.
        /// </summary>
        internal void SetNavigationEnabled(bool apply)
        {
            BoolSetter.anma(backButton, apply);
            ControlRedrawer.Redraw(statusLabel);
        }

        /// <summary>
        /// Go back to the first page in the history. If on the first page, there is nowhere to go back to.
        /// </summary>
        internal void ShowPreviousPage()
        {
            // At index 0 the history is left untouched; only the back button is hidden.
            if (currentPageIndex == 0)
            {
                BackButtonVisibilitySetter.Set(this, false);
                return;
            }

            // Remove the most recent pages until only one remains.
            while (PageListCounter.Count(this.historyPages) > 1)
            {
                // Each pass makes the second-to-last entry current and then drops the last one.
                // For [A, B, C]: the first pass gives current B and [A, B]; the second gives
                // current A and [A]; then the loop stops. With zero or one entries the loop never
                // runs and currentPage keeps its value.
                this.currentPage = PageListIndexer.GetAt(historyPages, PageListCounter.Count(this.historyPages) - 2);

                if (PageListCounter.Count(this.historyPages) > 1)
                {
                    PageListIndexRemover.RemoveAt(historyPages, PageListCounter.Count(historyPages) - 1);
                }
            }

            // Show the back button as appropriate.
            BackButtonVisibilitySetter.Set(this, (PageListCounter.Count(historyPages) > 1));

            // The page is invalidated before it is shown, so it repaints with its current state.
            PageInvalidator.Invalidate(this.currentPage);

            // Change to the new page.
            WizardPageShower.Show(this.currentPage);
        }

        /// <summary>
        /// Go to the prior page in the history.
        /// </summary>
        internal void NavigateBack()
        {
            // At index 0 the method only sets CausesValidation on backButton and returns, with no
            // page change.
            if (this.currentPageIndex == 0)
            {
                CausesValidationSetter.Set(backButton, false);
                return;
            }

            // Determine if we are on the second to last page.
            if (PageListCounter.Count(this.historyPages) > 1)
            {
                this.currentPage = PageListIndexer.GetAt(historyPages, PageListCounter.Count(historyPages) - 2);
            }
            else
            {
                this.currentPage = PageListIndexer.GetAt(historyPages, PageListCounter.Count(historyPages) - 1);
            }

            PageInvalidator.Invalidate(this.currentPage);

            if (PageListCounter.Count(historyPages) > 1)
            {
                PageListIndexRemover.RemoveAt(historyPages, PageListCounter.Count(historyPages) - 1);
            }

            // Show the back button as appropriate.
            BackButtonVisibilitySetter.Set(this, (PageListCounter.Count(historyPages) > 1));

            // Change to the new page.
            WizardPageShower.Show(this.currentPage);
        }

        /// <summary>
        /// Removes a page from the history of visited pages.
        /// </summary>
        /// <param name="page">QlmWizardPage</param>
        private void RemovePageFromHistory(QlmWizardPage page)
        {
            // Any exception during the search or removal is swallowed, which leaves the history as
            // it was.
            try
            {
                foreach (QlmWizardPage p in historyPages)
                {
                    // Remove the page once found.
                    if ((object)p == (object)page)
                    {
                        PageListRemover.Remove(historyPages, p);
                        // Enumeration stops right after the removal, so the loop never continues
                        // over a changed collection.
                        break;
                    }
                }
            }
            catch
            {
                // Do Nothing;
            }
        }

        /// <summary>
        /// Moves to a specific page from within a wizard control.
        /// </summary>
        /// <param name="pageIndex">The index of the page to which the wizard should move.</param>
        internal QlmWizardPage ShowPage(int pageIndex)
        {
            // pageIndex must be valid for allPages. Its meaning depends on whether bundlePage was
            // inserted at index 0.
            if (currentPageIndex != pageIndex)
            {
                currentPageIndex = pageIndex;
            }

            // Find Current page
            this.currentPage = PageListIndexer.GetAt(allPages, pageIndex);

            // If there are no pages in the list, add the page. Otherwise, add the page if it is not already the last page in the list. (This will avoid adding it twice.)
            if (PageListCounter.Count(historyPages) == 0)
            {
                PageListAdder.Add(historyPages, PageListIndexer.GetAt(allPages, pageIndex));
            }
            else if ((object)PageListIndexer.GetAt(historyPages, PageListCounter.Count(historyPages) - 1) != (object)PageListIndexer.GetAt(allPages, pageIndex))
            {
                // A null page from allPages is still pushed onto the history; only the display
                // steps below skip it.
                PageListAdder.Add(historyPages, PageListIndexer.GetAt(allPages, pageIndex));
            }

            // Show the back button as appropriate.
            BackButtonVisibilitySetter.Set(this, (PageListCounter.Count(historyPages) > 1));

            // Change to the new page.
            if (this.currentPage != null)
            {
                WizardPageShower.Show(this.currentPage);
                // BoolSetter.anma is applied with true to the page after it is shown, and it is
                // invalidated last.
                BoolSetter.anma(currentPage, true);
                PageInvalidator.Invalidate(this.currentPage);
            }
            // Returns the page looked up from allPages, which can be null.
            return this.currentPage;
        }

        #region " Buttons & Controls "

        /// <summary>
        /// Handles a close request.
        /// </summary>
        private void HandleCloseRequest(object sender, EventArgs e)
        {
            // A close request does not close anything here; it goes back through
            // WizardBackNavigator.
            WizardBackNavigator.NavigateBack(this);
        }

        private void HandleLinkClicked(object sender, EventArgs e)
        {
        }

        private void HandleSizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calls the close handler, or closes the parent form.
        /// </summary>
        private void HandleFormClosed(object sender, EventArgs e)
        {
            // Nothing to do in design mode.
            if (DesignModeChecker.arbc(this))
            {
                return;
            }

            // A registered closeHandler takes priority. The parent form is closed only when there
            // is no handler and CloseFormOnFinishGetter returns true.
            if (closeHandler != null)
            {
                CloseHandlerInvoker.Invoke(closeHandler);
            }
            else if (CloseFormOnFinishGetter.Get(this))
            {
                try 
                { 
                    // Any exception from finding or closing the parent form is ignored, so the
                    // event handler never throws.
                    HostFormCloser.Close(ParentFormFinder.Find(this));
                }
                catch
                {
                    // Do Nothing
                }
            }
        }

        /// <summary>
        /// Minimises the form
        /// </summary>
        private void HandleMinimizeRequest(object sender, EventArgs e)
        {
            try
            {
                // As with closing, failures to find or minimise the parent form are swallowed.
                FormWindowStateSetter.Set(ParentFormFinder.Find(this), FormWindowState.Minimized);
            }
            catch
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Show help
        /// </summary>
        private void HandleHelpRequested(object sender, EventArgs e)
        {
            // The page's own help is used only when the page exists and the PageDisabledChecker check
            // returns false. Otherwise the control-level help runs.
            if ((currentPage != null) && (PageDisabledChecker.IsDisabled(currentPage) == false))
            {
                // Returning here means the control-level help event is not raised as well.
                WizardPageActivator.Activate(currentPage);
                return;
            }

            // The original sender and event arguments are passed through unchanged.
            HowToGetComputerKeyRaiser.Raise(this, sender, e);
        }

        #endregion

        /// <summary>
        /// Returns true without doing anything when the floating page is hidden or no
        /// floatingLicense exists.
        /// </summary>
        private bool ActivateFloatingLicense()
        {
            if ((ShowFloatingLicensePageGetter.Get(this) == true) && (floatingLicense != null))
            {
                // Registration runs only while isActivating is false. Because its result is stored
                // in isActivating, one successful registration is not repeated on later calls.
                if (isActivating == false)
                {
                    isActivating = FloatingLicenseRegistrar.Register(floatingLicense, activationKey, computerKey, TextResolver.Resolve(this, computerKey));
                }

                // Publishing runs on every call in this branch, even when registration just
                // returned false.
                FloatingLicenseLocationPublisher.Publish(floatingLicense, LicenseKeyReader3.Read(license), activationKey, floatingLicenseDbPath);
                return isActivating;
            }
            return true;
        }

        /// <summary>
        /// message is set only for the empty-path case. The later failures leave it empty and
        /// report through errorMessage instead.
        /// </summary>
        private bool TryValidateComputerKey(string floatingDbPath, out string message)
        {
            message = string.Empty;
            bool result = true;

            if (StringEmptyChecker.uyw(floatingDbPath))
            {
                message = EmptyFloatingDbPathMessage.Get();
                return false;
            }

            // Environment variables are expanded before any check, so later tests see the real
            // path.
            floatingDbPath = EnvironmentExpander.Expand(floatingDbPath);

            // When FileMarkerChecker.ContainsEitherMarker returns false, the method returns true
            // without resolving the path or checking that it exists.
            if (FileMarkerChecker.ContainsEitherMarker(this, floatingDbPath))
            {
                if (StringContainsChecker.Includes(floatingDbPath, StringResources.GetString(138972)) == false)
                {
                    string resolvedPath = string.Empty;

                    try
                    {
                        resolvedPath = FloatingDbPathResolver.Resolve(this, floatingDbPath);
                    }
                    catch
                    {
                        // Do nothing
                    }

                    // When resolution fails or throws, resolvedPath stays empty and the user is
                    // asked. Answering Yes keeps the unresolved path and falls through to the
                    // existence check; No fails at once.
                    if (StringEmptyChecker.uyw(resolvedPath))
                    {
                        if (MessageDisplayer.Show(this, FloatingDbFolderNotFoundMessage.Get(), ErrorCaptionText.Get(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            errorMessage = FloatingDbFolderNotFoundMessage.Get();
                            RegisterFloatingLicenseRaiser.Raise(this, null, null);
                            return false;
                        }
                    }
                    else
                    {
                        floatingDbPath = resolvedPath;
                    }
                }

                // A missing file is reported three ways: through errorMessage, the RegisterFloatingLicenseRaiser
                // call and a message box.
                if (FileExistence.Exists(floatingDbPath) == false)
                {
                    // The missing path is formatted into the error so the user sees which file was
                    // looked for.
                    string fileError = StringFormatter.Format(FloatingDbNotFoundFormat.Get(), floatingDbPath);

                    errorMessage = fileError;
                    RegisterFloatingLicenseRaiser.Raise(this, null, null);
                    MessageDisplay.ShowMessage(this, fileError, ErrorCaptionText.Get(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// Open/create the Floating License Database.
        /// </summary>
        /// <param name="floatingLicenseDbPath">Floating License database path</param>
        /// <param name="message">Message</param>
        /// <returns>bool</returns>
        internal bool TryActivateFloatingLicense(string floatingLicenseDbPath, out string message)
        {
            bool saveStatus = false;
            string existingKey = null, userName = null, cachedKey = null, cachedPassPhrase = null, extraInfo = null, extraDetails = null;
            bool returnStatus = false;

            // canGoNext is cleared first, so every early return below leaves it false.
            canGoNext = false;
            DiagnosticLog.Write(4, 180, StringResources.GetString(138918), StringFormatter.Format(StringResources.GetString(138822), floatingLicenseDbPath));
            message = string.Empty;

            // On validation failure, message holds whatever FloatingDbPathValidator wrote by
            // reference.
            if (FloatingDbPathValidator.Validate(this, floatingLicenseDbPath, ref message) == false)
            {
                return false;
            }

            if (FloatingDbFormatChecker.UsesDatabase(this, floatingLicenseDbPath))
            {
                floatingLicense = FloatingDbManagerFactory.Create(floatingLicenseDbPath, floatingDbPassword, FloatingDbProviderGetter.Get(this, floatingLicenseDbPath), license, computerID);
            }
            else
            {
                // A missing file is created from a template before the manager is built. A
                // creation error is shown, copied into message, and returned as failure.
                if (FileExistence.Exists(floatingLicenseDbPath) == false)
                {
                    try
                    {
                        FloatingLicenseFileCreator.Create(FloatingLicenseFileTemplateFactory.Create(), floatingLicenseDbPath);
                        DiagnosticLog.Write(4, 185, StringResources.GetString(138918), StringFormatter.Format(StringResources.GetString(137619), floatingLicenseDbPath));
                    }
                    catch (Exception ex)
                    {
                        message = ExceptionFormatter.taw(ex);
                        MessageDisplayer.Show(this, ExceptionFormatter.taw(ex), WizardProductNameGetter.Get(this), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                floatingLicense = FloatingFileManagerFactory.Create(computerID, floatingLicenseDbPath, "", license);
            }

            FloatingOfflineModeSetter.Set(floatingLicense, false);

            // The path is stored in the field before reading the data, so ActivateFloatingLicense
            // and other members use it afterwards.
            this.floatingLicenseDbPath = floatingLicenseDbPath;

            string wrongPass = string.Empty;

            try
            {
                // usingNew starts from the administrator check and is forced to true when the data
                // read finds no existing key.
                bool usingNew = AdministratorChecker.IsAdministrator(this);

                if (FloatingDbDataReader.Read(floatingLicense, ref existingKey, ref userName, ref cachedKey, ref cachedPassPhrase, ref extraInfo, ref extraDetails) == true)
                {
                    // isActivating is set only when uyw returns false for both the cached key and
                    // the passphrase. Otherwise the license definition is flagged dirty.
                    if ((StringEmptyChecker.uyw(cachedKey) == false) && (StringEmptyChecker.uyw(cachedPassPhrase) == false))
                    {
                        isActivating = true;
                        DiagnosticLog.Write(4, 190, StringResources.GetString(138918), ErrorMessageFormatter.Format(StringResources.GetString(137654), cachedKey, userName));
                    }
                    else
                    {
                        DiagnosticLog.Write(4, 190, StringResources.GetString(138918), StringFormatter.Format(StringResources.GetString(137599), userName));
                        LicenseDefinitionDirtySetter.Set(this, true);
                    }

                    if (StringEmptyChecker.uyw(existingKey) == false)
                    {
                        canGoNext = true;
                    }
                    else
                    {
                        usingNew = true;
                    }
                }

                if ((isActivating == true) && (canGoNext == true))
                {
                    // The result of this call is discarded.
                    AdministratorChecker.IsAdministrator(this);
                }

                if (FloatingDbInitializer.Initialize(floatingLicense, floatingLicenseDbPath, floatingDbPassword, usingNew, ref saveStatus, ref wrongPass) == true)
                {
                    // The activation key is read back only when initialisation reports that it
                    // saved.
                    if (saveStatus == true)
                    {
                        activationKey = FloatingActivationKeyReader.Read(floatingLicense);
                    }

                    if (AdministratorChecker.IsAdministrator(this))
                    {
                        FloatingLicenseLocationStorer.Store(this);
                    }
                    returnStatus = true;

                    // On success the same text goes to message and errorMessage before
                    // RegisterFloatingLicenseRaiser is raised.
                    message = FloatingLicenseActivatedMessage.Get();
                    errorMessage = message;
                    canGoNext = returnStatus;
                    RegisterFloatingLicenseRaiser.Raise(this, null, null);
                }
                else
                {
                    // The failure text is joined with whatever wrongPass received from the
                    // initializer.
                    message = MessageJoiner.Join(FloatingDbOpenFailedMessage.Get(), wrongPass);
                    errorMessage = message;
                    RegisterFloatingLicenseRaiser.Raise(this, null, null);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.taw(ex);

                message = ExceptionFormatter.taw(ex);    
                MessageDisplay.ShowMessage(this, ExceptionFormatter.taw(ex), ErrorCaptionText.Get(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);            
                RegisterFloatingLicenseRaiser.Raise(this, null, null);                
            }

            // This final assignment ties canGoNext to the outcome. For example, an existing key
            // followed by a failed initialise ends with canGoNext false.
            canGoNext = returnStatus;
            return returnStatus;
        }

        /// <summary>
        /// Opens a Floating License Database.
        /// </summary>
        /// <param name="floatingLicenseDbPath">Floating License database path</param>
        /// <param name="message">Message</param>
        internal bool TryLoadFloatingLicense(string floatingLicenseDbPath, out string message)
        {
            bool saveStatus = false;
            bool returnStatus = false;

            try
            {
                // message is assigned first inside the try, so every path out of the method has
                // set it.
                message = string.Empty;

                if (StringEmptyChecker.uyw(floatingLicenseDbPath))
                {
                    // An empty path returns false without setting errorMessage or showing
                    // anything.
                    return false;
                }

                floatingLicenseDbPath = EnvironmentExpander.Expand(floatingLicenseDbPath);

                if (FloatingDbFormatChecker.UsesDatabase(this, floatingLicenseDbPath))
                {
                    floatingLicense = FloatingDbManagerFactory.Create(floatingLicenseDbPath, floatingDbPassword, FloatingDbProviderGetter.Get(this, floatingLicenseDbPath), license, computerID);
                }
                else
                {
                    // Unlike activation, the non-database case builds a node manager from
                    // computerID and the license, without the path.
                    floatingLicense = FloatingNodeManagerFactory.Create(computerID, license);
                }

                // usingNew is passed as false here. Initialisation errors arrive in message by
                // reference, while returnStatus stays false.
                if (FloatingDbInitializer.Initialize(floatingLicense, floatingLicenseDbPath, floatingDbPassword, false, ref saveStatus, ref message) == true)
                {
                    // The returned status comes from SharedSlot046.artz, not from the
                    // initialisation result.
                    returnStatus = SharedSlot046.artz(floatingLicense);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.taw(ex);
                MessageDisplay.ShowMessage(this, ExceptionFormatter.taw(ex), ErrorCaptionText.Get(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                message = ExceptionFormatter.taw(ex);
                RegisterFloatingLicenseRaiser.Raise(this, null, null);
            }

            return returnStatus;
        }

        /// <summary>
        /// Gets the current Floating License Status.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private QlmActivationStatus GetFloatingLicenseStatus(out string status)
        {
            // floatingLicense is assigned only in TryActivateFloatingLicense and
            // TryLoadFloatingLicense, so this reads the manager from the latest of those calls.
            // status is cleared and then filled by reference.
            status = string.Empty;
            return byd.zvg(floatingLicense, computerID, ref status);
        }
    }
}
