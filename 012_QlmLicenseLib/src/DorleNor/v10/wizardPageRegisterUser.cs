/*
 * Provides a wizard page that collects a user's registration details and validates them. It
 * registers the customer with the license server and then, depending on the wizard's settings,
 * requests a trial license either from the license server or from a product registration web
 * service. Fields are rechecked as the user types, with errors held in an ErrorProvider whose
 * error count decides whether a further empty-field error is shown. The check button drives the
 * main path: validation, RegisterCustomer, StoreUserInfo, then RequestTrialLicense. The shared
 * state is the parent's isEulaAccepted flag, which the checks and server calls update and
 * SetFinishButton turns into a Finish, Next or Cancel action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public partial class wizardPageRegisterUser : QlmWizardPage
    {
        /// <summary>
        /// Pattern for a local part, an @ and one or more dot-separated domain labels; it has no ^
        /// or $ anchors, so Regex.IsMatch with it accepts any text that merely contains such an
        /// address.
        /// </summary>
        public const string MATCH_EMAIL_REGEXP = @"[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

        private IContainer components;
        internal Label statusLabel;
        internal QlmButton checkButton;
        internal Label headerLabel;
        internal PictureBox statusIcon;
        internal PictureBox logoPicture;
        private ToolTip toolTip;
        private ErrorProvider m_errorProvider;
        internal QlmButton licenseButton;
        internal Label nameLabel;
        internal Label passwordLabel;
        internal Label companyLabel;
        internal Label phoneLabel;
        internal Label titleLabel;
        private TableLayoutPanel tableLayoutPanel;
        internal TextField firstNameBox;
        internal TextField lastNameBox;
        internal TextField passwordBox;
        internal TextField emailBox;
        internal Label countryLabel;
        internal QlmDropDown countryDropDown;

        /// <summary>
        /// Hands the layout panel to the base page as the content shown inside its card, so
        /// everything on this page is laid out by that one panel.
        /// </summary>
        protected override Control CardContentControl
        {
            get
            {
                return tableLayoutPanel;
            }
        }

        string m_licenseID = string.Empty;

        /// <summary>
        /// Builds the controls first; the localized texts set afterwards replace the designer texts
        /// assigned inside InitializeComponent.
        /// </summary>
        public wizardPageRegisterUser()
        {
            InitializeComponent();

            SetCardStyle(true);

            // Localize the controls:
            titleLabel.Text = CyreRen.Properties.Resources.RegisterUser_TitleLabel;
            nameLabel.Text = CyreRen.Properties.Resources.RegisterUser_NameLabel;
            passwordLabel.Text = CyreRen.Properties.Resources.RegisterUser_PasswordLabel;
            companyLabel.Text = CyreRen.Properties.Resources.RegisterUser_CompanyLabel;
            phoneLabel.Text = CyreRen.Properties.Resources.RegisterUser_PhoneLabel;
            countryLabel.Text = CyreRen.Properties.Resources.RegisterUser_CountryLabel;
            licenseButton.Text = CyreRen.Properties.Resources.RegisterUser_LicenseButton;
        }

        /// <summary>
        /// Disposing the container also disposes the tool tip and error provider, which were
        /// created with it as their owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The base call attaches the wizard parent; SetFinishButton reads that parent, so it must
        /// come second.
        /// </summary>
        public override void Initialize(QlmWizardControl parent)
        {
            base.Initialize(parent);

            SetFinishButton();
        }

        /// <summary>
        /// The country list is filled before LoadUserInfo so that the stored country can be found
        /// and selected; without a parent, LoadUserInfo still runs and any failure inside it is
        /// absorbed by its own catch.
        /// </summary>
        public override void PostInitialize()
        {
            if (wizardParent != null)
            {
                // Adapt the headline:
                headerLabel.Text = wizardParent.RegistrationText;

                // Scale the images:
                logoPicture.Image = wizardParent.ScaleImage(logoPicture.Image);
                statusIcon.Image = wizardParent.ScaleImage(statusIcon.Image);

                // Mark the required fields:
                SetLabelBold(nameLabel, wizardParent.EmailRequired);
                SetLabelBold(passwordLabel, wizardParent.PasswordRequired);
                SetLabelBold(companyLabel, wizardParent.LastNameRequired);
                SetLabelBold(phoneLabel, wizardParent.FirstNameRequired);
                SetLabelBold(countryLabel, wizardParent.CountryRequired);

                PopulateCountries();
            }

            PositionControls();
            LoadUserInfo();
        }

        /// <summary>
        /// Show the label in bold if the field is required
        /// </summary>
        /// <param name="label"></param>
        /// <param name="bold"></param>
        private void SetLabelBold(Label label, bool bold)
        {
            // Only ever adds bold: a label already bold stays bold when the flag is false, and
            // each call wraps the current font in a new Font object.
            if (bold)
            {
                label.Font = new Font(label.Font, FontStyle.Bold);
            }
        }

        void Page_Load(object sender, EventArgs e)
        {
            PositionControls();
        }

        /// <summary>
        /// Anchoring the check button to the right only is what keeps it at the right edge of its
        /// cell when the page is loaded or resized.
        /// </summary>
        public override void PositionControls()
        {
            checkButton.Anchor = AnchorStyles.Right;
        }

        void Page_Resize(object sender, EventArgs e)
        {
            PositionControls();
        }

        /// <summary>
        /// Check the email
        /// </summary>
        /// <returns></returns>
        private bool CheckEmail()
        {
            // Empty required email raises an error only while no other field has one; if another
            // field is already flagged, this check clears the email error and passes, so at most
            // one empty-field error shows at a time.
            if (wizardParent.EmailRequired)
            {
                if (string.IsNullOrEmpty(emailBox.Text))
                {
                    if (GetErrorCount() == 0)
                    {
                        // A failing field withdraws acceptance and recomputes the finish action,
                        // so the wizard drops back to Cancel until the user registers again.
                        wizardParent.isEulaAccepted = false;
                        SetFinishButton();
                        m_errorProvider.SetError(emailBox, CyreRen.Properties.Resources.RegisterUser_EmailRequired);
                        return false;
                    }
                }
                // Reached when the email is filled in, or when it is empty but another field
                // already carries an error, and in both cases the email error is cleared.
                m_errorProvider.SetError(emailBox, "");
            }
            else
            {
                m_errorProvider.SetError(emailBox, "");
            }

            return true;
        }

        /// <summary>
        /// Check the password
        /// </summary>
        /// <returns></returns>
        private bool CheckPassword()
        {
            // The password is checked whether or not PasswordRequired is set; an empty box that is
            // skipped because another error exists still goes on to the pattern test below.
            if (string.IsNullOrEmpty(passwordBox.Text))
            {
                if (GetErrorCount() == 0)
                {
                    wizardParent.isEulaAccepted = false;
                    SetFinishButton();
                    m_errorProvider.SetError(passwordBox, CyreRen.Properties.Resources.RegisterUser_PasswordRequired);
                    return false;
                }
            }

            // Any non-empty text that fails the pattern resolved from the string table is rejected
            // regardless of how many other errors are showing.
            if (!Regex.IsMatch(passwordBox.Text, StringTable.Resolve(48036)))
            {
                wizardParent.isEulaAccepted = false;
                SetFinishButton();
                m_errorProvider.SetError(passwordBox, CyreRen.Properties.Resources.RegisterUser_PasswordInvalid);
                return false;
            }

            m_errorProvider.SetError(passwordBox, "");
            return true;
        }

        /// <summary>
        /// Check the last name
        /// </summary>
        /// <returns></returns>
        private bool CheckLastName()
        {
            // Same rule as the email check: an empty required last name is flagged only if no
            // other field is in error, otherwise its error is cleared and it passes.
            if (wizardParent.LastNameRequired)
            {
                if (string.IsNullOrEmpty(lastNameBox.Text))
                {
                    if (GetErrorCount() == 0)
                    {
                        wizardParent.isEulaAccepted = false;
                        SetFinishButton();
                        m_errorProvider.SetError(lastNameBox, CyreRen.Properties.Resources.RegisterUser_LastNameRequired);
                        return false;
                    }
                }
                m_errorProvider.SetError(lastNameBox, "");
            }
            else
            {
                m_errorProvider.SetError(lastNameBox, "");
            }

            return true;
        }

        /// <summary>
        /// Check the first name
        /// </summary>
        /// <returns></returns>
        private bool CheckFirstName()
        {
            // Same one-error-at-a-time rule for the first name box.
            if (wizardParent.FirstNameRequired)
            {
                if (string.IsNullOrEmpty(firstNameBox.Text))
                {
                    if (GetErrorCount() == 0)
                    {
                        wizardParent.isEulaAccepted = false;
                        SetFinishButton();
                        m_errorProvider.SetError(firstNameBox, CyreRen.Properties.Resources.RegisterUser_FirstNameRequired);
                        return false;
                    }
                }
                m_errorProvider.SetError(firstNameBox, "");
            }
            else
            {
                m_errorProvider.SetError(firstNameBox, "");
            }

            return true;
        }

        /// <summary>
        /// Check the country
        /// </summary>
        /// <returns></returns>
        private bool CheckCountry()
        {
            // Uses GetSelectedCountry rather than the drop-down text, so typed text that matches
            // no list item counts as empty.
            if (wizardParent.CountryRequired)
            {
                if (string.IsNullOrEmpty(GetSelectedCountry()))
                {
                    if (GetErrorCount() == 0)
                    {
                        wizardParent.isEulaAccepted = false;
                        SetFinishButton();
                        m_errorProvider.SetError(countryDropDown, CyreRen.Properties.Resources.RegisterUser_CountryRequired);
                        return false;
                    }
                }
                m_errorProvider.SetError(countryDropDown, "");
            }
            else
            {
                m_errorProvider.SetError(countryDropDown, "");
            }

            return true;
        }

        /// <summary>
        /// Check the validation of the fields
        /// </summary>
        /// <returns></returns>
        private bool CheckValidations()
        {
            // The non-short-circuit & runs every check even after one fails, and the order
            // matters. Each check counts the errors set by the ones before it: with both email and
            // password empty, only the email gets the required-field error.
            bool success = true;
            return success & CheckEmail() & CheckPassword() & CheckLastName() & CheckFirstName() & CheckCountry();
        }

        /// <summary>
        /// Event raised when the user clicks on next or finish.
        /// </summary>
        public override void NextPage()
        {
            // With the activation method page shown and selected, the wizard jumps to the page at
            // fifthPageIndex; otherwise, with a deactivation page shown and that option not
            // selected, it jumps there, and if neither applies it stays here.
            if (wizardParent.ShowActivationMethodPage)
            {
                if (wizardParent.activationMethodPage.IsSelected)
                {
                    wizardParent.GetPage(wizardParent.fifthPageIndex).ActivatePage();
                    return;
                }
            }

            if (wizardParent.ShowDeactivationPage)
            {
                if (!wizardParent.activationMethodPage.IsSelected)
                {
                    wizardParent.GetPage(wizardParent.pageIndexDeactivation).ActivatePage();
                    return;
                }
            }

            ActivatePage();
        }

        /// <summary>
        /// Set the next page or the finish button.
        /// </summary>
        public override void SetFinishButton()
        {
            // Three outcomes: accepted with the next button enabled gives Finish, accepted without
            // it gives Next, and not accepted gives Cancel with a registration-required message.
            bool next = wizardParent.IsNextButtonEnabled(this);

            if (wizardParent.isEulaAccepted)
            {
                if (next)
                {
                    wizardParent.SetPageMessage(this, CyreRen.Properties.Resources.RegisterUser_ReadyToFinish, true);
                    SetFinishButtonAction(EFinishButtonAction.Finish);
                    return;
                }

                wizardParent.SetPageMessage(this, CyreRen.Properties.Resources.RegisterUser_Continue, true);
                SetFinishButtonAction(EFinishButtonAction.Next);
                return;
            }

            wizardParent.SetPageMessage(this, CyreRen.Properties.Resources.RegisterUser_RegistrationRequired, true);
            SetFinishButtonAction(EFinishButtonAction.Cancel);
        }

        void checkButton_Click(object sender, EventArgs e)
        {
            // Validation failure leaves the status label and icon untouched; the failing checks
            // have already set their field errors.
            string result = null;

            if (!CheckValidations())
            {
                return;
            }

            // RegisterCustomer also returns true when the server is offline, so an offline user is
            // accepted and their entries are still stored locally.
            wizardParent.isEulaAccepted = RegisterCustomer(out result);

            if (wizardParent.isEulaAccepted)
            {
                StoreUserInfo();

                // In register-only mode without auto-activation the page just refreshes; otherwise
                // a trial license is requested, whose boolean result is not used here, though it
                // may replace the message shown below.
                if (wizardParent.RegisterOnly && !wizardParent.AutoActivate)
                {
                    ActivatePage();
                }
                else
                {
                    RequestTrialLicense(ref result);
                }
            }

            // The icon follows the acceptance flag as it stands after the trial request, which may
            // have cleared it.
            statusLabel.Text = result;

            if (wizardParent.isEulaAccepted)
            {
                statusIcon.Image = wizardParent.SuccessImage;
                return;
            }

            statusIcon.Image = wizardParent.ErrorImage;
        }

        /// <summary>
        /// Request a license from the configured server
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool RequestTrialLicense(ref string result)
        {
            bool success = false;

            // Check the connection with QLM server:
            if (wizardParent.ConnectionStatus == QlmWizardControl.EConnectionStatus.NotSet)
            {
                // The connection is tested at most once per wizard while its status is still
                // NotSet; that test can also write a message into result.
                wizardParent.CheckConnectionWithQLMServer(ref result);
            }

            if (wizardParent.ConnectionStatus == QlmWizardControl.EConnectionStatus.Online)
            {
                if (string.IsNullOrEmpty(wizardParent.ProductKey) || wizardParent.AllowReactivation)
                {
                    if (wizardParent.IsQlmLicenseServer)
                    {
                        // Both server paths assign result through their out parameter, replacing
                        // any message left by the connection check.
                        success = RequestTrialLicense_QlmLicenseServer(out result);
                    }
                    else if (wizardParent.IsProductRegistrationServer)
                    {
                        success = RequestTrialLicense_ProductRegistrationServer(out result);
                    }
                    else
                    {
                        ActivatePage();
                    }
                }
                else
                {
                    ActivatePage();
                }
            }
            else
            {
                ActivatePage();
            }

            return success;
        }

        /// <summary>
        /// Activate the license at the QLM License Server
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        bool RequestTrialLicense_QlmLicenseServer(out string result)
        {
            // Returns false with an empty result when keys are already stored and reactivation is
            // off, before any request is made and without raising the registration-completed
            // event.
            result = string.Empty;
            bool success = false;
            string computerKey = string.Empty;
            string activationKey = string.Empty;

            // Read the keys already stored:
            wizardParent.license.ReadKeys(ref activationKey, ref computerKey);

            if (!string.IsNullOrEmpty(computerKey) && !wizardParent.AllowReactivation)
            {
                return success;
            }

            string request = null;
            // The activation request is built from the machine identifier and name, the text of
            // passwordBox and the parent's three user data values.
            wizardParent.license.GetActivationRequest(string.Empty, wizardParent.ComputerIdentifier, Environment.MachineName, passwordBox.Text, wizardParent.UserData1, wizardParent.UserData2, wizardParent.UserData3, ref request);

            QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string response = string.Empty;

            if (KeyValidator.ProcessRequest(wizardParent.license, request, ref licenseInfo, ref response))
            {
                success = true;

                bool needsActivation = false;
                bool errorActivating = false;
                string storeMessage = null;

                // A failure to store the keys shows an error dialog but does not undo the
                // activation; the parent still stores the keys and raises its activated event.
                if (!LicenseKeyStorer.StoreKeys(wizardParent.license, licenseInfo.ComputerKey, licenseInfo.ActivationKey, passwordBox.Text, ref needsActivation, ref errorActivating, ref storeMessage))
                {
                    MessageBox.Show(storeMessage, wizardParent.license.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                wizardParent.StoreKeys(licenseInfo.ComputerKey, licenseInfo.ActivationKey, passwordBox.Text);
                wizardParent.OnLicenseActivated();

                // After activation the current page is refreshed and the welcome page buttons and
                // the back button are disabled, so the user cannot step back and activate again.
                wizardParent.CurrentPage.ActivatePage();
                wizardParent.welcomePage.primaryButton.Enabled = false;
                wizardParent.welcomePage.secondaryButton.Enabled = false;
                wizardParent.EnableBackButton(false);
            }
            else
            {
                // The server's response text becomes the result message, and acceptance is
                // withdrawn so the finish action reverts to Cancel.
                result = response;
                wizardParent.ShowFinalMessage(result, false);
                wizardParent.isEulaAccepted = false;
            }

            // Raised after both success and failure of the server request, but not on the early
            // return above.
            wizardParent.OnRegistrationCompleted(this, null);

            return success;
        }

        /// <summary>
        /// Register the user at the product registration web service
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        bool RequestTrialLicense_ProductRegistrationServer(out string result)
        {
            result = string.Empty;
            bool success = false;

            // The locale enum's name is used as the language code sent to the service.
            QlmWizardControl.ESupportedLocales locale = wizardParent.Locale;
            string language = locale.ToString();

            // The base address is a format string from the string table filled with the service
            // URL, product details, the text of passwordBox, an empty value and the version.
            string url = string.Format(StringTable.Resolve(47763), wizardParent.WebServiceUrl, wizardParent.ProductName, wizardParent.ProductID, wizardParent.MajorVersion, wizardParent.MinorVersion, wizardParent.ProductEdition, passwordBox.Text, "", wizardParent.Version);

            if (!string.IsNullOrEmpty(language))
            {
                // The language is appended only when it differs, ignoring case, from one value
                // resolved from the string table.
                if (string.Compare(language, StringTable.Resolve(46585), true) != 0)
                {
                    url = url + string.Format(StringTable.Resolve(46588), language);
                }
            }

            // Each optional value is appended only when non-empty, so the query carries only the
            // fields the user or the parent supplied.
            if (!string.IsNullOrEmpty(emailBox.Text))
            {
                url = string.Concat(url, StringTable.Resolve(46563), emailBox.Text);
            }
            if (!string.IsNullOrEmpty(lastNameBox.Text))
            {
                url = string.Concat(url, StringTable.Resolve(46557), lastNameBox.Text);
            }
            if (!string.IsNullOrEmpty(firstNameBox.Text))
            {
                url = string.Concat(url, StringTable.Resolve(46536), firstNameBox.Text);
            }

            string country = GetSelectedCountry();
            if (!string.IsNullOrEmpty(country))
            {
                url = string.Concat(url, StringTable.Resolve(46122), country);
            }
            if (!string.IsNullOrEmpty(wizardParent.UserData1))
            {
                url = string.Concat(url, StringTable.Resolve(46090), wizardParent.UserData1);
            }
            if (!string.IsNullOrEmpty(wizardParent.UserData3))
            {
                url = string.Concat(url, StringTable.Resolve(46084), wizardParent.UserData3);
            }
            if (!string.IsNullOrEmpty(wizardParent.UserData2))
            {
                url = string.Concat(url, StringTable.Resolve(46172), wizardParent.UserData2);
            }
            if (!string.IsNullOrEmpty(wizardParent.AdditionalParameters))
            {
                string parameters = wizardParent.AdditionalParameters;
                // Additional parameters are given the separator from the string table when they
                // don't already begin with it, so both "a=1" and a string starting with that
                // separator are joined the same way.
                if (!parameters.StartsWith(StringTable.Resolve(46255)))
                {
                    parameters = StringTable.Resolve(46255) + parameters;
                }
                url = url + parameters;
            }

            try
            {
                string response;
                DownloadString(url, out response);

                string message = string.Empty;
                try
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, the XML parser does not load external resources referenced
                    // by the response.
                    document.XmlResolver = null;
                    document.LoadXml(response);
                    // Success here means only that the response parsed as XML; its text content,
                    // whatever it says, becomes the message.
                    message = document.InnerText;

                    wizardParent.SetStatusImage(wizardParent.SuccessImage, false);
                    success = true;
                }
                catch
                {
                    // A response that is not XML withdraws acceptance and shows an error image,
                    // with a message built from the text of passwordBox.
                    wizardParent.isEulaAccepted = false;
                    wizardParent.SetStatusImage(wizardParent.ErrorImage, false);
                    message = string.Format(CyreRen.Properties.Resources.RegisterUser_InvalidResponse, passwordBox.Text);
                }

                result = string.Concat(result, StringTable.Resolve(46232), message);
                wizardParent.ShowFinalMessage(result, false);
                // Both parse outcomes show the final message and refresh the page; a failed
                // download skips both and only fills result.
                ActivatePage();
            }
            catch (Exception ex)
            {
                result = string.Concat(result, StringTable.Resolve(46232), string.Format(CyreRen.Properties.Resources.RegisterUser_RequestFailed, passwordBox.Text, ex.Message));
            }

            return success;
        }

        /// <summary>
        /// Store the user information in the license
        /// </summary>
        private void StoreUserInfo()
        {
            // Writes the email, password, last name and first name boxes to user data slots 0 to
            // 3, and the country to slot 4 only when one is selected. LoadUserInfo reads the slots
            // back by the same indices, so the two orders must stay aligned.
            bool needsActivation = false;
            bool errorActivating = false;
            string message = null;
            string country = null;
            int index = 0;

            // Any write failure is swallowed, so slots after the failing one are left unwritten
            // without notice.
            try
            {
                wizardParent.license.WriteUserData(emailBox.Text, StringTable.Resolve(45441), index, ref needsActivation, ref errorActivating, ref message);
                index++;
                wizardParent.license.WriteUserData(passwordBox.Text, StringTable.Resolve(45441), index, ref needsActivation, ref errorActivating, ref message);
                index++;
                wizardParent.license.WriteUserData(lastNameBox.Text, StringTable.Resolve(45441), index, ref needsActivation, ref errorActivating, ref message);
                index++;
                wizardParent.license.WriteUserData(firstNameBox.Text, StringTable.Resolve(45441), index, ref needsActivation, ref errorActivating, ref message);
                index++;

                country = GetSelectedCountry();
                if (!string.IsNullOrEmpty(country))
                {
                    wizardParent.license.WriteUserData(country, StringTable.Resolve(45441), index, ref needsActivation, ref errorActivating, ref message);
                    index++;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Load the stored user information and check if the registration is complete
        /// </summary>
        private void LoadUserInfo()
        {
            // Restores the five saved entries by index, then decides acceptance: offline it equals
            // completeness of the required fields; online it depends on a customer record built
            // from the entries. Any exception ends the method silently, leaving the remaining
            // fields and the acceptance flag as they were.
            string value = null;
            bool complete = false;
            string result = null;
            string request = null;
            int index = 0;

            try
            {
                wizardParent.license.ReadUserData(StringTable.Resolve(45174), StringTable.Resolve(45156), index, ref value);
                index++;
                // Setting the text fires the box's TextChanged handler, so each restored value is
                // validated and the page refreshed as it is assigned.
                emailBox.Text = value;

                wizardParent.license.ReadUserData(StringTable.Resolve(45174), StringTable.Resolve(45156), index, ref value);
                index++;
                passwordBox.Text = value;

                wizardParent.license.ReadUserData(StringTable.Resolve(45174), StringTable.Resolve(45156), index, ref value);
                index++;
                lastNameBox.Text = value;

                wizardParent.license.ReadUserData(StringTable.Resolve(45174), StringTable.Resolve(45156), index, ref value);
                index++;
                firstNameBox.Text = value;

                wizardParent.license.ReadUserData(StringTable.Resolve(45174), StringTable.Resolve(45156), index, ref value);
                index++;
                SelectItemByName(countryDropDown, value);

                // Completeness starts true and each required field that came back empty turns it
                // off; the country test uses the drop-down text rather than the selected item.
                complete = true;

                if (wizardParent.LastNameRequired && string.IsNullOrEmpty(lastNameBox.Text))
                {
                    complete = false;
                }
                if (wizardParent.CountryRequired && string.IsNullOrEmpty(countryDropDown.Text))
                {
                    complete = false;
                }
                if (wizardParent.PasswordRequired && string.IsNullOrEmpty(passwordBox.Text))
                {
                    complete = false;
                }
                if (wizardParent.EmailRequired && string.IsNullOrEmpty(emailBox.Text))
                {
                    complete = false;
                }
                if (wizardParent.FirstNameRequired && string.IsNullOrEmpty(firstNameBox.Text))
                {
                    complete = false;
                }

                if (wizardParent.ConnectionStatus == QlmWizardControl.EConnectionStatus.NotSet)
                {
                    wizardParent.CheckConnectionWithQLMServer(ref result);
                }

                if (wizardParent.ConnectionStatus == QlmWizardControl.EConnectionStatus.Offline)
                {
                    // Offline, a full set of stored fields is enough for the wizard to count the
                    // user as registered.
                    wizardParent.isEulaAccepted = complete;
                }
                else if (!string.IsNullOrEmpty(passwordBox.Text))
                {
                    QlmLicenseLib.IQlmCustomerInfo customerInfo = CustomerInfoFactory.Create();
                    // The boxes fill the record as in RegisterCustomer (emailBox: full name, passwordBox: email, lastNameBox: company, firstNameBox: phone).
                    customerInfo.FullName = emailBox.Text;
                    customerInfo.Email = passwordBox.Text;
                    customerInfo.Company = lastNameBox.Text;
                    customerInfo.Phone = firstNameBox.Text;

                    if (countryDropDown.SelectedItem != null)
                    {
                        customerInfo.Country = countryDropDown.SelectedItem.ToString();
                    }

                    wizardParent.license.GetCustomerRequest(string.Empty, customerInfo, false, ref request);

                    // If the customer ID does not parse as an integer, acceptance is left
                    // unchanged; otherwise it needs a non-negative ID and complete entries, so an
                    // ID of 0 with complete entries gives true.
                    int customerId = -1;
                    if (int.TryParse(customerInfo.CustomerID, out customerId))
                    {
                        wizardParent.isEulaAccepted = customerId >= 0 & complete;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Read the content at the given address
        /// </summary>
        /// <param name="url"></param>
        /// <param name="content"></param>
        private void DownloadString(string url, out string content)
        {
            // Reads the whole response body as text; network or stream errors are not caught here
            // and reach the caller.
            using (Stream stream = new WebClient().OpenRead(url))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Returns the selected item's text, or an empty string when nothing is selected or reading
        /// the selection throws.
        /// </summary>
        private string GetSelectedCountry()
        {
            try
            {
                if (countryDropDown.SelectedIndex != -1)
                {
                    return countryDropDown.SelectedItem.ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Register the customer at the license server
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool RegisterCustomer(out string result)
        {
            // Offline counts as success with an offline message, letting the user proceed without
            // the server.
            result = string.Empty;

            if (wizardParent.CheckConnectionWithQLMServer(ref result) == QlmWizardControl.EConnectionStatus.Offline)
            {
                result = CyreRen.Properties.Resources.RegisterUser_Offline;
                return true;
            }

            string country = GetSelectedCountry();
            // Consent is true when the privacy status is either Accepted or Published.
            bool consent = wizardParent.PrivacyConsentStatus == QlmWizardControl.EPrivacyConsentStatus.Accepted || wizardParent.PrivacyConsentStatus == QlmWizardControl.EPrivacyConsentStatus.Published;

            QlmLicenseLib.IQlmCustomerInfo customerInfo = CustomerInfoFactory.Create2(emailBox.Text, passwordBox.Text, firstNameBox.Text, string.Empty, string.Empty, lastNameBox.Text, string.Empty, string.Empty, string.Empty, country, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, consent, -1, string.Empty, string.Empty, string.Empty, string.Empty);

            // Whether the server sends a notification comes from a server setting, defaulting to
            // true when it cannot be read.
            bool notify = GetServerSetting(StringTable.Resolve(45968), StringTable.Resolve(51308), true);

            string request = null;
            wizardParent.License.GetCustomerRequest(string.Empty, customerInfo, notify, ref request);

            QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            bool success = KeyValidator.ProcessRequest(wizardParent.License, request, ref licenseInfo, ref result);

            // A failure whose error code says the customer already exists is treated as success,
            // so a user registering again can continue.
            if (!success && ReturnStatusMapper.GetErrorCode(licenseInfo) == QlmLicenseLib.EServerErrorCode.Customer_Exists)
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Read a boolean setting from the license server
        /// </summary>
        /// <param name="name"></param>
        /// <param name="section"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private bool GetServerSetting(string name, string section, bool defaultValue)
        {
            // Starts from defaultValue and replaces it only when the server request succeeds and
            // the description it returns parses as a boolean; any exception also yields the
            // default.
            string request = null;
            QlmLicenseLib.ILicenseInfo licenseInfo = null;
            string response = null;
            bool value = false;
            bool result = defaultValue;

            try
            {
                wizardParent.License.GetSettingRequest(string.Empty, name, section, ref request);

                licenseInfo = LicenseInfoFactory.Create();
                response = string.Empty;

                if (KeyValidator.ProcessRequest(wizardParent.License, request, ref licenseInfo, ref response))
                {
                    if (bool.TryParse(ErrorDescriptionProvider.GetDescription(licenseInfo), out value))
                    {
                        result = value;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        private void licenseButton_Click(object sender, EventArgs e)
        {
            wizardParent.ShowLicenseDialog();
        }

        /// <summary>
        /// Fill in the combobox with the countries:
        /// </summary>
        private void PopulateCountries()
        {
            // Fills the list only when it is empty, so calling PostInitialize again does not add
            // duplicate countries; a failure leaves the list as it was.
            try
            {
                if (countryDropDown.Items.Count == 0)
                {
                    List<string> countries = CountryHelper.GetCountries();
                    foreach (string country in countries)
                    {
                        countryDropDown.Items.Add(country);
                    }
                }
            }
            catch
            {
            }
        }

        private void SelectItemByName(QlmDropDown cbo, string item)
        {
            // Matches the whole item text exactly and leaves the current selection unchanged when
            // nothing matches.
            int index = cbo.FindStringExact(item);
            if (index != -1)
            {
                cbo.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Each text handler revalidates only its own field and then refreshes the page, so error
        /// marks and acceptance update as the user types.
        /// </summary>
        void emailBox_TextChanged(object sender, EventArgs e)
        {
            CheckEmail();
            ActivatePage();
        }

        void passwordBox_TextChanged(object sender, EventArgs e)
        {
            CheckPassword();
            ActivatePage();
        }

        void lastNameBox_TextChanged(object sender, EventArgs e)
        {
            CheckLastName();
            ActivatePage();
        }

        void firstNameBox_TextChanged(object sender, EventArgs e)
        {
            CheckFirstName();
            ActivatePage();
        }

        void countryDropDown_TextChanged(object sender, EventArgs e)
        {
            CheckCountry();
            ActivatePage();
        }

        /// <summary>
        /// Reset state of images indicating that the user registered successfully.
        /// </summary>
        private void ResetSuccessRegisteringImageState()
        {
            // Clears the status text and removes the icon image entirely, leaving the icon blank.
            statusLabel.Text = string.Empty;
            statusIcon.Image = null;
        }

        /// <summary>
        /// A selection change only revalidates the country; the page refresh is left to the
        /// text-changed handler.
        /// </summary>
        void countryDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckCountry();
        }

        /// <summary>
        /// Counts the five input controls whose error text is non-empty, giving 0 to 5; if reading
        /// an error throws, the count so far is returned.
        /// </summary>
        private int GetErrorCount()
        {
            int errorCount = 0;

            try
            {
                if (!string.IsNullOrEmpty(m_errorProvider.GetError(emailBox)))
                {
                    errorCount++;
                }

                if (!string.IsNullOrEmpty(m_errorProvider.GetError(passwordBox)))
                {
                    errorCount++;
                }

                if (!string.IsNullOrEmpty(m_errorProvider.GetError(lastNameBox)))
                {
                    errorCount++;
                }

                if (!string.IsNullOrEmpty(m_errorProvider.GetError(firstNameBox)))
                {
                    errorCount++;
                }

                if (!string.IsNullOrEmpty(m_errorProvider.GetError(countryDropDown)))
                {
                    errorCount++;
                }
            }
            catch
            {
            }

            return errorCount;
        }

        /// <summary>
        /// Builds a five-column, nine-row table: logo and title in the top row, the header below,
        /// five label and input rows, the license and check buttons, then the status icon and
        /// label. Each input spans two columns and each handler is wired to its control here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.countryDropDown = new QlmDropDown();
            this.firstNameBox = new TextField();
            this.lastNameBox = new TextField();
            this.passwordBox = new TextField();
            this.logoPicture = new System.Windows.Forms.PictureBox();
            this.statusIcon = new System.Windows.Forms.PictureBox();
            this.checkButton = new QlmButton();
            this.licenseButton = new QlmButton();
            this.headerLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.titleLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.companyLabel = new System.Windows.Forms.Label();
            this.phoneLabel = new System.Windows.Forms.Label();
            this.countryLabel = new System.Windows.Forms.Label();
            this.emailBox = new TextField();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.countryDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.licenseButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.ColumnCount = 5;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 48F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10.91535F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.90551F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 38.17913F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.tableLayoutPanel.Controls.Add(this.countryDropDown, 2, 6);
            this.tableLayoutPanel.Controls.Add(this.firstNameBox, 2, 5);
            this.tableLayoutPanel.Controls.Add(this.lastNameBox, 2, 4);
            this.tableLayoutPanel.Controls.Add(this.passwordBox, 2, 3);
            this.tableLayoutPanel.Controls.Add(this.logoPicture, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.statusIcon, 0, 8);
            this.tableLayoutPanel.Controls.Add(this.checkButton, 3, 7);
            this.tableLayoutPanel.Controls.Add(this.licenseButton, 2, 7);
            this.tableLayoutPanel.Controls.Add(this.headerLabel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.statusLabel, 1, 8);
            this.tableLayoutPanel.Controls.Add(this.titleLabel, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.nameLabel, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.passwordLabel, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.companyLabel, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.phoneLabel, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.countryLabel, 0, 6);
            this.tableLayoutPanel.Controls.Add(this.emailBox, 2, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = StringTable.Resolve(56886);
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.tableLayoutPanel.RowCount = 9;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(598, 452);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // countryDropDown
            // 
            this.countryDropDown.AllowDropDownResize = false;
            this.countryDropDown.AlternateRowColor = FieldColorProvider.GetColor();
            this.countryDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countryDropDown.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.countryDropDown.BackColor = FieldColorProvider.GetColor();
            this.countryDropDown.BorderSize = 2;
            this.tableLayoutPanel.SetColumnSpan(this.countryDropDown, 2);
            this.countryDropDown.ButtonColor = BackColorProvider.GetColor();
            this.countryDropDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.countryDropDown.Font = new System.Drawing.Font(StringTable.Resolve(51422), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.countryDropDown.ForeColor = TextColorProvider.GetColor();
            this.countryDropDown.HighlightOnHover = true;
            this.countryDropDown.HoverBorderColor = AccentColorProvider.GetColor();
            this.countryDropDown.HoverBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.countryDropDown.HoverButtonState = QlmCustomComboBox.QlmComboBoxButtonState.Flat;
            this.countryDropDown.IntegralHeight = false;
            this.countryDropDown.ItemHeight = 13;
            this.countryDropDown.Location = new System.Drawing.Point(106, 250);
            this.countryDropDown.MainBorderColor = AccentColorProvider.GetColor();
            this.countryDropDown.MainBorderStyle = System.Windows.Forms.ButtonBorderStyle.Outset;
            this.countryDropDown.MainButtonState = QlmCustomComboBox.QlmComboBoxButtonState.Normal;
            this.countryDropDown.Name = StringTable.Resolve(52208);
            this.countryDropDown.NormalBackColor = FieldColorProvider.GetColor();
            this.countryDropDown.NormalForeColor = AccentColorProvider.GetColor();
            this.countryDropDown.PressedColor = AccentColorProvider.GetColor();
            this.countryDropDown.SelectedBackColor = System.Drawing.Color.Empty;
            this.countryDropDown.SelectedBold = false;
            this.countryDropDown.SelectedIndex = -1;
            this.countryDropDown.Size = new System.Drawing.Size(402, 21);
            this.countryDropDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.countryDropDown.TabIndex = 56;
            this.countryDropDown.TextColor = TextColorProvider.GetColor();
            this.countryDropDown.TextFont = new System.Drawing.Font(StringTable.Resolve(51422), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.countryDropDown.UseCustomFont = true;
            this.countryDropDown.UseCustomTheme = true;
            this.countryDropDown.VisibleItemCount = 0;
            this.countryDropDown.SelectedIndexChanged += new System.EventHandler(this.countryDropDown_SelectedIndexChanged);
            this.countryDropDown.TextChanged += new System.EventHandler(this.countryDropDown_TextChanged);
            // 
            // firstNameBox
            // 
            this.firstNameBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.firstNameBox.BackColor = BackColorProvider.GetColor();
            this.firstNameBox.BorderColor = ButtonColorProvider.GetColor();
            this.firstNameBox.BorderFocusColor = BackColorProvider.GetColor();
            this.firstNameBox.BorderHoverColor = ButtonColorProvider.GetColor();
            this.firstNameBox.BorderSize = 1;
            this.tableLayoutPanel.SetColumnSpan(this.firstNameBox, 2);
            this.firstNameBox.IsMultiline = false;
            this.firstNameBox.IsRequired = false;
            this.firstNameBox.Location = new System.Drawing.Point(106, 212);
            this.firstNameBox.Mask = "";
            this.firstNameBox.Name = StringTable.Resolve(60651);
            this.firstNameBox.Padding = new System.Windows.Forms.Padding(4);
            this.firstNameBox.ReadOnly = false;
            this.firstNameBox.Size = new System.Drawing.Size(402, 32);
            this.firstNameBox.TabIndex = 9;
            this.firstNameBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.firstNameBox.TextBackColor = FieldColorProvider.GetColor();
            this.firstNameBox.TextBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.firstNameBox.TextHeight = 32;
            this.firstNameBox.TextSize = new System.Drawing.Size(402, 32);
            this.firstNameBox.TextChanged += new System.EventHandler(this.firstNameBox_TextChanged);
            // 
            // lastNameBox
            // 
            this.lastNameBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lastNameBox.BackColor = BackColorProvider.GetColor();
            this.lastNameBox.BorderColor = ButtonColorProvider.GetColor();
            this.lastNameBox.BorderFocusColor = BackColorProvider.GetColor();
            this.lastNameBox.BorderHoverColor = ButtonColorProvider.GetColor();
            this.lastNameBox.BorderSize = 1;
            this.tableLayoutPanel.SetColumnSpan(this.lastNameBox, 2);
            this.lastNameBox.IsMultiline = false;
            this.lastNameBox.IsRequired = false;
            this.lastNameBox.Location = new System.Drawing.Point(106, 174);
            this.lastNameBox.Mask = "";
            this.lastNameBox.Name = StringTable.Resolve(52050);
            this.lastNameBox.Padding = new System.Windows.Forms.Padding(4);
            this.lastNameBox.ReadOnly = false;
            this.lastNameBox.Size = new System.Drawing.Size(402, 32);
            this.lastNameBox.TabIndex = 7;
            this.lastNameBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.lastNameBox.TextBackColor = FieldColorProvider.GetColor();
            this.lastNameBox.TextBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lastNameBox.TextHeight = 32;
            this.lastNameBox.TextSize = new System.Drawing.Size(402, 32);
            this.lastNameBox.TextChanged += new System.EventHandler(this.lastNameBox_TextChanged);
            // 
            // passwordBox
            // 
            this.passwordBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordBox.BackColor = BackColorProvider.GetColor();
            this.passwordBox.BorderColor = ButtonColorProvider.GetColor();
            this.passwordBox.BorderFocusColor = BackColorProvider.GetColor();
            this.passwordBox.BorderHoverColor = ButtonColorProvider.GetColor();
            this.passwordBox.BorderSize = 1;
            this.tableLayoutPanel.SetColumnSpan(this.passwordBox, 2);
            this.passwordBox.IsMultiline = false;
            this.passwordBox.IsRequired = false;
            this.passwordBox.Location = new System.Drawing.Point(106, 136);
            this.passwordBox.Mask = "";
            this.passwordBox.Name = StringTable.Resolve(60664);
            this.passwordBox.Padding = new System.Windows.Forms.Padding(4);
            this.passwordBox.ReadOnly = false;
            this.passwordBox.Size = new System.Drawing.Size(402, 32);
            this.passwordBox.TabIndex = 5;
            this.passwordBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.passwordBox.TextBackColor = FieldColorProvider.GetColor();
            this.passwordBox.TextBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.passwordBox.TextHeight = 32;
            this.passwordBox.TextSize = new System.Drawing.Size(402, 32);
            this.passwordBox.TextChanged += new System.EventHandler(this.passwordBox_TextChanged);
            // 
            // logoPicture
            // 
            this.logoPicture.CausesValidation = false;
            this.logoPicture.Image = CyreRen.Properties.Resources.RegisterUser_Logo;
            this.logoPicture.Location = new System.Drawing.Point(13, 12);
            this.logoPicture.Margin = new System.Windows.Forms.Padding(8, 12, 8, 8);
            this.logoPicture.MinimumSize = new System.Drawing.Size(32, 32);
            this.logoPicture.Name = StringTable.Resolve(57298);
            this.logoPicture.Size = new System.Drawing.Size(32, 32);
            this.logoPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.logoPicture.TabIndex = 52;
            this.logoPicture.TabStop = false;
            // 
            // statusIcon
            // 
            this.statusIcon.CausesValidation = false;
            this.statusIcon.Image = CyreRen.Properties.Resources.RegisterUser_StatusIcon;
            this.statusIcon.Location = new System.Drawing.Point(5, 361);
            this.statusIcon.Margin = new System.Windows.Forms.Padding(0, 20, 0, 3);
            this.statusIcon.MinimumSize = new System.Drawing.Size(45, 45);
            this.statusIcon.Name = StringTable.Resolve(57238);
            this.statusIcon.Size = new System.Drawing.Size(48, 48);
            this.statusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusIcon.TabIndex = 43;
            this.statusIcon.TabStop = false;
            // 
            // checkButton
            // 
            this.checkButton.Active = false;
            this.checkButton.ActiveColor = SystemColorProvider.GetColor();
            this.checkButton.AutoSize = true;
            this.checkButton.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.checkButton.BackColor = SystemColorProvider.GetColor();
            this.checkButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkButton.BorderColor = BackColorProvider.GetColor();
            this.checkButton.BorderRadius = 25;
            this.checkButton.ButtonText = StringTable.Resolve(57240);
            this.checkButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.checkButton.DisabledBackColor = BackColorProvider.GetColor();
            this.checkButton.FlatAppearance.BorderColor = BackColorProvider.GetColor();
            this.checkButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkButton.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.checkButton.ForeColor = ColorFactory.GetColor();
            this.checkButton.HoverImage = CyreRen.Properties.Resources.RegisterUser_ButtonImage;
            this.checkButton.IconChecked = null;
            this.checkButton.IconDisabled = null;
            this.checkButton.IconHover = null;
            this.checkButton.IconNormal = null;
            this.checkButton.IconPaddingX = 0;
            this.checkButton.IconPaddingY = 0;
            this.checkButton.IconRotate = true;
            this.checkButton.IconRotateAngle = 0D;
            this.checkButton.IconScale = true;
            this.checkButton.IconScalePercent = 50D;
            this.checkButton.IconTooltip = null;
            this.checkButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkButton.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.checkButton.IsDefault = false;
            this.checkButton.Location = new System.Drawing.Point(340, 305);
            this.checkButton.Margin = new System.Windows.Forms.Padding(4, 20, 4, 5);
            this.checkButton.MaximumSize = new System.Drawing.Size(0, 31);
            this.checkButton.MinimumSize = new System.Drawing.Size(109, 31);
            this.checkButton.Name = StringTable.Resolve(57271);
            this.checkButton.OutlineColor = SystemColorProvider.GetColor();
            this.checkButton.PressedBackColor = ButtonColorProvider.GetColor();
            this.checkButton.PressedForeColor = ColorFactory.GetColor();
            this.checkButton.ShowFocusRectangle = false;
            this.checkButton.Size = new System.Drawing.Size(109, 31);
            this.checkButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.checkButton.TabIndex = 11;
            this.checkButton.Text = StringTable.Resolve(57240);
            this.checkButton.TextColor = ColorFactory.GetColor();
            this.checkButton.TextFont = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.checkButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.checkButton.UseVisualStyleBackColor = false;
            this.checkButton.Variant = 0;
            this.checkButton.Click += new System.EventHandler(this.checkButton_Click);
            // 
            // licenseButton
            // 
            this.licenseButton.Active = false;
            this.licenseButton.ActiveColor = SystemColorProvider.GetColor();
            this.licenseButton.AutoSize = true;
            this.licenseButton.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.licenseButton.BackColor = SystemColorProvider.GetColor();
            this.licenseButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.licenseButton.BorderColor = BackColorProvider.GetColor();
            this.licenseButton.BorderRadius = 25;
            this.licenseButton.ButtonText = StringTable.Resolve(61246);
            this.licenseButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.licenseButton.DisabledBackColor = BackColorProvider.GetColor();
            this.licenseButton.FlatAppearance.BorderColor = BackColorProvider.GetColor();
            this.licenseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.licenseButton.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.licenseButton.ForeColor = ColorFactory.GetColor();
            this.licenseButton.HoverImage = CyreRen.Properties.Resources.RegisterUser_ButtonImage;
            this.licenseButton.IconChecked = null;
            this.licenseButton.IconDisabled = null;
            this.licenseButton.IconHover = null;
            this.licenseButton.IconNormal = null;
            this.licenseButton.IconPaddingX = 0;
            this.licenseButton.IconPaddingY = 0;
            this.licenseButton.IconRotate = false;
            this.licenseButton.IconRotateAngle = 0D;
            this.licenseButton.IconScale = false;
            this.licenseButton.IconScalePercent = 0D;
            this.licenseButton.IconTooltip = null;
            this.licenseButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.licenseButton.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.licenseButton.IsDefault = false;
            this.licenseButton.Location = new System.Drawing.Point(107, 305);
            this.licenseButton.Margin = new System.Windows.Forms.Padding(4, 20, 4, 5);
            this.licenseButton.MaximumSize = new System.Drawing.Size(0, 29);
            this.licenseButton.MinimumSize = new System.Drawing.Size(109, 31);
            this.licenseButton.Name = StringTable.Resolve(61280);
            this.licenseButton.OutlineColor = SystemColorProvider.GetColor();
            this.licenseButton.PressedBackColor = ButtonColorProvider.GetColor();
            this.licenseButton.PressedForeColor = ColorFactory.GetColor();
            this.licenseButton.ShowFocusRectangle = false;
            this.licenseButton.Size = new System.Drawing.Size(124, 31);
            this.licenseButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.licenseButton.TabIndex = 10;
            this.licenseButton.Text = StringTable.Resolve(61246);
            this.licenseButton.TextColor = ColorFactory.GetColor();
            this.licenseButton.TextFont = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.licenseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.licenseButton.UseVisualStyleBackColor = false;
            this.licenseButton.Variant = 0;
            this.licenseButton.Click += new System.EventHandler(this.licenseButton_Click);
            // 
            // headerLabel
            // 
            this.headerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.headerLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.headerLabel, 4);
            this.headerLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.headerLabel.ForeColor = BackColorProvider.GetColor();
            this.headerLabel.Location = new System.Drawing.Point(8, 60);
            this.headerLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 16);
            this.headerLabel.Name = StringTable.Resolve(53497);
            this.headerLabel.Size = new System.Drawing.Size(500, 19);
            this.headerLabel.TabIndex = 1;
            this.headerLabel.Text = StringTable.Resolve(53466);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.statusLabel, 3);
            this.statusLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.statusLabel.ForeColor = BackColorProvider.GetColor();
            this.statusLabel.Location = new System.Drawing.Point(56, 366);
            this.statusLabel.Margin = new System.Windows.Forms.Padding(3, 25, 3, 0);
            this.statusLabel.Name = StringTable.Resolve(60814);
            this.statusLabel.Size = new System.Drawing.Size(119, 19);
            this.statusLabel.TabIndex = 12;
            this.statusLabel.Text = StringTable.Resolve(60455);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.titleLabel, 2);
            this.titleLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 20F);
            this.titleLabel.ForeColor = BackColorProvider.GetColor();
            this.titleLabel.Location = new System.Drawing.Point(61, 8);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(8);
            this.titleLabel.Name = StringTable.Resolve(60532);
            this.titleLabel.Size = new System.Drawing.Size(202, 33);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = StringTable.Resolve(60594);
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.nameLabel, 2);
            this.nameLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.nameLabel.ForeColor = BackColorProvider.GetColor();
            this.nameLabel.Location = new System.Drawing.Point(8, 105);
            this.nameLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.nameLabel.Name = StringTable.Resolve(50622);
            this.nameLabel.Size = new System.Drawing.Size(78, 19);
            this.nameLabel.TabIndex = 2;
            this.nameLabel.Text = StringTable.Resolve(50782);
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.passwordLabel, 2);
            this.passwordLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.passwordLabel.ForeColor = BackColorProvider.GetColor();
            this.passwordLabel.Location = new System.Drawing.Point(8, 143);
            this.passwordLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.passwordLabel.Name = StringTable.Resolve(50871);
            this.passwordLabel.Size = new System.Drawing.Size(49, 19);
            this.passwordLabel.TabIndex = 4;
            this.passwordLabel.Text = StringTable.Resolve(54742);
            // 
            // companyLabel
            // 
            this.companyLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.companyLabel, 2);
            this.companyLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.companyLabel.ForeColor = BackColorProvider.GetColor();
            this.companyLabel.Location = new System.Drawing.Point(8, 181);
            this.companyLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.companyLabel.Name = StringTable.Resolve(54449);
            this.companyLabel.Size = new System.Drawing.Size(73, 19);
            this.companyLabel.TabIndex = 6;
            this.companyLabel.Text = StringTable.Resolve(53653);
            // 
            // phoneLabel
            // 
            this.phoneLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.phoneLabel, 2);
            this.phoneLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.phoneLabel.ForeColor = BackColorProvider.GetColor();
            this.phoneLabel.Location = new System.Drawing.Point(8, 219);
            this.phoneLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.phoneLabel.Name = StringTable.Resolve(53428);
            this.phoneLabel.Size = new System.Drawing.Size(53, 19);
            this.phoneLabel.TabIndex = 8;
            this.phoneLabel.Text = StringTable.Resolve(53414);
            // 
            // countryLabel
            // 
            this.countryLabel.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.countryLabel, 2);
            this.countryLabel.Font = new System.Drawing.Font(StringTable.Resolve(50526), 12F);
            this.countryLabel.ForeColor = BackColorProvider.GetColor();
            this.countryLabel.Location = new System.Drawing.Point(8, 257);
            this.countryLabel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
            this.countryLabel.Name = StringTable.Resolve(53406);
            this.countryLabel.Size = new System.Drawing.Size(63, 19);
            this.countryLabel.TabIndex = 55;
            this.countryLabel.Text = StringTable.Resolve(53387);
            // 
            // emailBox
            // 
            this.emailBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.emailBox.BackColor = BackColorProvider.GetColor();
            this.emailBox.BorderColor = ButtonColorProvider.GetColor();
            this.emailBox.BorderFocusColor = BackColorProvider.GetColor();
            this.emailBox.BorderHoverColor = ButtonColorProvider.GetColor();
            this.emailBox.BorderSize = 1;
            this.tableLayoutPanel.SetColumnSpan(this.emailBox, 2);
            this.emailBox.IsMultiline = false;
            this.emailBox.IsRequired = false;
            this.emailBox.Location = new System.Drawing.Point(106, 98);
            this.emailBox.Mask = "";
            this.emailBox.Name = StringTable.Resolve(60622);
            this.emailBox.Padding = new System.Windows.Forms.Padding(4);
            this.emailBox.ReadOnly = false;
            this.emailBox.Size = new System.Drawing.Size(402, 32);
            this.emailBox.TabIndex = 3;
            this.emailBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.emailBox.TextBackColor = FieldColorProvider.GetColor();
            this.emailBox.TextBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.emailBox.TextHeight = 32;
            this.emailBox.TextSize = new System.Drawing.Size(402, 32);
            this.emailBox.TextChanged += new System.EventHandler(this.emailBox_TextChanged);
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // wizardPageRegisterUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = FormColorProvider.GetColor();
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = StringTable.Resolve(61187);
            this.Padding = new System.Windows.Forms.Padding(24, 20, 24, 56);
            this.Size = new System.Drawing.Size(598, 452);
            this.Title = "";
            this.Load += new System.EventHandler(this.Page_Load);
            this.Resize += new System.EventHandler(this.Page_Resize);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.countryDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.licenseButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
