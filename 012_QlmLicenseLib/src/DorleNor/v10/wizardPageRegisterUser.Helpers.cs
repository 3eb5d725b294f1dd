// Written for part 012: what the user registration page (wizardPageRegisterUser, 012's copy) calls and that stands
// nowhere in the code base: the wizard members it reads, its page members, the one-line helpers first called there
// and its texts (CyreRen.Properties.Resources: the resource file is missing; texts short, from their names).
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>Set when the user's registration went through (the page's checks clear it again).</summary>
        internal bool isEulaAccepted;

        internal string RegistrationText => QlmUserRegistrationCaption;

        // The page's fields, in the order its customer record takes them (QlmCustomerInfo: full name, email, phone,
        // company, country), carry other names: its "email" box is the full name, its "password" box the email,
        // its "first name" box the phone and its "last name" box the company.
        internal bool EmailRequired => userRegistrationFullNameRequired;
        internal bool PasswordRequired => userRegistrationEmailRequired;
        internal bool FirstNameRequired => userRegistrationPhoneRequired;
        internal bool LastNameRequired => userRegistrationCompanyRequired;
        internal bool CountryRequired => userRegistrationCountryRequired;

        // The page's Next goes to the online or the offline activation page (012's page order, QlmWizardControl.PageOrder.cs: its
        // fifthPageIndex and pageIndexDeactivation are the online and offline pages' places), as the privacy page's does.
        internal bool ShowDeactivationPage => QlmShowOfflineActivationPage;
        internal int fifthPageIndex => StepFiveValue;
        internal int pageIndexDeactivation => StepSixValue;

        internal QlmLicense License => license;
        internal string ProductKey => activationKey;
        internal string ComputerIdentifier => computerID;
        internal ESupportedLocales Locale => QlmLanguageCode;
        internal new string ProductName => QlmProductName;
        internal int ProductID => QlmProductID;
        internal int MajorVersion => QlmMajorVersion;
        internal int MinorVersion => QlmMinorVersion;
        internal string Version => QlmVersion;
        internal string WebServiceUrl => QlmWebServiceUrl;
        internal string UserData1 => QlmUserData;
        internal string UserData2 { get; set; } = string.Empty;
        internal string UserData3 { get; set; } = string.Empty;
        internal string AdditionalParameters { get; set; } = string.Empty;
        internal string ProductEdition { get; set; } = string.Empty;
        internal bool AllowReactivation => allowMultipleTrialKeyRequests;
        internal bool AutoActivate { get; set; }
        /// <summary>Registration alone: no trial key is made after the user registers.</summary>
        internal bool RegisterOnly => !generateTrialKeyAfterUserRegistration;
        /// <summary>The registration goes to a product registration web service instead of the licence server.</summary>
        internal bool IsProductRegistrationServer { get; set; }
        internal bool IsQlmLicenseServer => !IsProductRegistrationServer;

        internal Image SuccessImage => QlmResultSuccessImage48;
        internal Image ErrorImage => QlmResultErrorImage48;

        internal EConnectionStatus CheckConnectionWithQLMServer(ref string result)
        {
            return CheckConnection(out result);
        }

        /// <summary>True while the wizard lets the user move on from the page.</summary>
        internal bool IsNextButtonEnabled(QlmWizardPage page) => canGoNext;

        internal void SetPageMessage(QlmWizardPage page, string message, bool success)
        {
            registerUserPage.statusLabel.Text = message;
            registerUserPage.statusLabel.ForeColor = success ? SystemColors.ControlText : Color.Red;
        }

        /// <summary>Shows the result picture on the welcome page (welcome) or on the registration page.</summary>
        internal void SetStatusImage(Image image, bool welcome)
        {
            if (welcome && welcomePage != null)
                welcomePage.iconPictureBox.Image = image;
            else if (registerUserPage != null)
                registerUserPage.statusIcon.Image = image;
        }

        internal void ShowFinalMessage(string message, bool success)
        {
            SetPageMessage(currentPage, message, success);
            SetStatusImage(success ? SuccessImage : ErrorImage, false);
        }

        internal void EnableBackButton(bool enable) => SetNavigationEnabled(enable);

        internal void OnLicenseActivated() => OnQlmActivate(this, EventArgs.Empty);

        /// <summary>A finished registration lets the user move on.</summary>
        internal void OnRegistrationCompleted(object sender, EventArgs e) => canGoNext = isEulaAccepted;

        /// <summary>The licence button: the host's licence agreement (EULA) handler.</summary>
        internal void ShowLicenseDialog() => OnQlmEULA(this, EventArgs.Empty);
    }

    public partial class QlmWizardPage
    {
        /// <summary>Makes this page the wizard's current page: the same as ShowPage() (H7's, wizardPageActivationMethod.Helpers.cs).</summary>
        public void ActivatePage() => ShowPage();
    }

    public partial class wizardPageRegisterUser
    {
        public string Title { get; set; } = string.Empty;

        // The registration page's controls under the names the wizard's pieces use.
        internal TextField companyBox => passwordBox;
        internal Label descriptionLabel => headerLabel;

        /// <summary>The page's content drawn as a card: the table takes the window colour.</summary>
        private void SetCardStyle(bool card)
        {
            if (card)
            {
                CardContentControl.BackColor = SystemColors.Window;
                OnCardBackColorApplied();
            }
        }
    }

    public partial class wizardPageActivationMethod
    {
        /// <summary>True when the user chose online activation.</summary>
        internal bool IsSelected => performOnlineActivation;
    }

    internal static class CustomerInfoFactory
    {
        public static IQlmCustomerInfo Create() => new QlmCustomerInfo();

        public static IQlmCustomerInfo Create2(string fullName, string email, string phone, string fax, string mobile, string company,
            string address1, string address2, string state, string country, string ipAddress, string zip,
            string city, string notes, string createdByAffiliate, string customerID, bool includeInMailList, bool privacyConsent,
            int organizationID, string loginName, string userData1, string externalID, string emailDistributionList)
            => new QlmCustomerInfo(fullName, email, phone, fax, mobile, company, address1, address2, state, country, ipAddress, zip,
                city, notes, createdByAffiliate, customerID, includeInMailList, privacyConsent, organizationID, loginName, userData1,
                externalID, emailDistributionList);
    }

    internal static class LicenseInfoFactory
    {
        public static ILicenseInfo Create() => new LicenseInfo();
    }

    internal static class KeyValidator
    {
        /// <summary>Sends a request made by the licence (its address on the licence server), through the licence's proxy
        /// when it has one, and reads the server's reply into licenseInfo; response is the reply's message. A request in
        /// XML is the server's reply already (the registration's, GetCustomerRequest).</summary>
        public static bool ProcessRequest(QlmLicense license, string request, ref ILicenseInfo licenseInfo, ref string response)
        {
            if (string.IsNullOrEmpty(request))
                return false;
            string reply = request;
            try
            {
                if (!request.StartsWith("<"))
                    using (WebClient client = new WebClient { Encoding = System.Text.Encoding.UTF8, Proxy = license.WebServiceUtils.GetNetCoreProxy() ?? WebRequest.DefaultWebProxy })
                        reply = client.DownloadString(request);
            }
            catch (WebException ex)
            {
                response = ex.Message;
                return false;
            }
            string message = string.Empty;
            bool ok = license.ParseResults(reply, ref licenseInfo, ref message);
            response = message;
            return ok;
        }

        /// <summary>Validates the key on this computer: a permanent licence, or a trial not expired.</summary>
        public static bool Validate(QlmWizardControl wizard, string key, bool computerBound, bool quiet, ref string message)
        {
            QlmLicense license = wizard.license;
            message = license.ValidateLicenseEx(key, license.ComputerIdentifier);
            MelleVio.ELicenseStatus status = license.GetStatus();
            return (status & MelleVio.ELicenseStatus.EKeyPermanent) != 0
                || ((status & MelleVio.ELicenseStatus.EKeyDemo) != 0 && (status & MelleVio.ELicenseStatus.EKeyExpired) == 0);
        }
    }

    internal static class ReturnStatusMapper
    {
        public static EServerErrorCode GetErrorCode(ILicenseInfo licenseInfo) => licenseInfo.ServerErrorCode;
    }

    internal static class ErrorDescriptionProvider
    {
        public static string GetDescription(ILicenseInfo licenseInfo) => licenseInfo.ErrorMessage;
    }

    internal static class CountryHelper
    {
        public static System.Collections.Generic.List<string> GetCountries() => QlmMisc.GetCountries();
    }

    // The registration page designer's colours: the fields' back colour and their text.
    internal static class FieldColorProvider
    {
        public static Color GetColor() => SystemColors.Window;
    }

    internal static class TextColorProvider
    {
        public static Color GetColor() => SystemColors.WindowText;
    }

    internal static partial class ButtonColorProvider
    {
        public static Color GetColor() => SystemColors.ControlDark;
    }

    internal static partial class SystemColorProvider
    {
        public static Color GetColor() => SystemColors.Highlight;
    }
}

namespace CyreRen.Properties
{
    internal static partial class Resources
    {
        internal static string RegisterUser_TitleLabel => "User Registration";
        internal static string RegisterUser_NameLabel => "Name:";
        internal static string RegisterUser_PasswordLabel => "Password:";
        internal static string RegisterUser_CompanyLabel => "Company:";
        internal static string RegisterUser_PhoneLabel => "Phone:";
        internal static string RegisterUser_CountryLabel => "Country:";
        internal static string RegisterUser_LicenseButton => "License";
        internal static string RegisterUser_ReadyToFinish => "Registration complete. Click Finish.";
        internal static string RegisterUser_Continue => "Registration complete. Click Next to continue.";
        internal static string RegisterUser_RegistrationRequired => "Please register to continue.";
        internal static string RegisterUser_EmailRequired => "The email is required.";
        internal static string RegisterUser_PasswordRequired => "The password is required.";
        internal static string RegisterUser_PasswordInvalid => "The password is not valid.";
        internal static string RegisterUser_LastNameRequired => "The last name is required.";
        internal static string RegisterUser_FirstNameRequired => "The first name is required.";
        internal static string RegisterUser_CountryRequired => "The country is required.";
        internal static string RegisterUser_Offline => "You are offline; the registration will be completed later.";
        internal static string RegisterUser_InvalidResponse => "The registration server's reply for {0} is not valid.";
        internal static string RegisterUser_RequestFailed => "The registration of {0} failed: {1}";

        internal static Bitmap RegisterUser_ButtonImage => new Bitmap(32, 32);
        internal static Bitmap RegisterUser_Logo => new Bitmap(32, 32);
        internal static Bitmap RegisterUser_StatusIcon => new Bitmap(48, 48);
    }
}
