/*
 * Takes a customer's registration request from an HTTP request, adds the customer on the license
 * server, creates an activation key for them and can email the license details. InitializeValues
 * must run first: it fills the product, key, expiry and email settings from query values,
 * optionally through an indirect is_args string, and then loads the contact fields. Register
 * defines the product and calls AddCustomerAndRegisterWithEcommerce to add the customer and pick
 * an organization. Then, under a static lock, it runs LicenseRequestIsRefused and creates the key
 * through the web service. A new key then either feeds SendEmailLicense, which builds the message
 * from a template and sends it through SendMail, or fills in the confirmation message. All of
 * these steps share the instance fields, so one instance holds one registration.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;

namespace QLMPortal.API.Helpers
{
    /// <summary>
    /// This class provides Registration functionality by using an external database of customer information
    /// including full name, email address and organization
    /// </summary>
    public class QlmUserRegistration
    {
        /// <summary>
        /// Source name passed to LogEvent by every method here except SendEmailLicense, whose
        /// events use "EmailLicense" instead.
        /// </summary>
        private const string sOURCE = "QlmUserRegistration";

        public string Vendor
        {
            get { return m_Vendor; }
            set { m_Vendor = value; }
        }

        /// <summary>
        /// Backed by a field that starts at 15; no method in this class reads it.
        /// </summary>
        public int DefaultTrialDuration
        {
            get { return m_DefaultTrialDuration; }
            set { m_DefaultTrialDuration = value; }
        }

        public DateTime DefaultExpiryDate
        {
            get { return m_DefaultExpiryDate; }
            set { m_DefaultExpiryDate = value; }
        }
        /// <summary>
        /// When true and a key was created, Register returns the result of SendEmailLicense and
        /// does not build the confirmation message. InitializeValues sets it from is_sendmail,
        /// which defaults to true and is read only from the request, never from is_args.
        /// </summary>
        public bool EmailLicense
        {
            get { return m_EmailLicense; }
            set { m_EmailLicense = value; }
        }

        /// <summary>
        /// Register sets this to the key parsed from the server reply, then strips the "ACT_"
        /// prefix before looking up the license rows, so after an emailed registration it holds the
        /// key without that prefix.
        /// </summary>
        public string ActivationKey { get => m_ActivationKey; set => m_ActivationKey = value; }
        /// <summary>
        /// These contact properties read and write m_CustomerInfo directly, so whatever they hold
        /// when AddUserEx2 runs is what goes to the server. Phone is stored in the Mobile field.
        /// </summary>
        public string FullName { get => m_CustomerInfo.FullName; set => m_CustomerInfo.FullName = value; }
        public string Email { get => m_CustomerInfo.Email; set => m_CustomerInfo.Email = value; }
        public string Company { get => m_CustomerInfo.Company; set => m_CustomerInfo.Company = value; }
        public string Phone { get => m_CustomerInfo.Mobile; set => m_CustomerInfo.Mobile = value; }
        public string Country { get => m_CustomerInfo.Country; set => m_CustomerInfo.Country = value; }
        /// <summary>
        /// A value of -1, the field default, makes Register do nothing and return false with an
        /// empty message. InitializeValues sets it to 1 when no product id is given.
        /// </summary>
        public int ProductId { get => m_ProductID; set => m_ProductID = value; }
        public string ProductName { get => m_ProductName; set => m_ProductName = value; }
        public int MajorVersion { get => m_MajorVersion; set => m_MajorVersion = value; }
        public int MinorVersion { get => m_MinorVersion; set => m_MinorVersion = value; }
        public string Features { get => m_Features; set => m_Features = value; }
        /// <summary>
        /// Passed unchanged to key creation. When InitializeValues finds is_expdate, it caps the
        /// date at maxTrialDuration days after the current local time.
        /// </summary>
        public DateTime ExpDate { get => m_ExpDate; set => m_ExpDate = value; }
        /// <summary>
        /// Defaults to -1 when is_expduration is absent and is capped at maxTrialDuration. For
        /// example, a request for 90 with a cap of 30 is stored as 30.
        /// </summary>
        public int ExpDuration { get => m_ExpDuration; set => m_ExpDuration = value; }
        public string EmailTemplate { get => m_EmailTemplate; set => m_EmailTemplate = value; }
        public string EmailFrom { get => m_EmailFrom; set => m_EmailFrom = value; }
        public string EmailSubject { get => m_EmailSubject; set => m_EmailSubject = value; }
        public string ConfirmationMessage { get => m_ConfirmationMessage; set => m_ConfirmationMessage = value; }
        /// <summary>
        /// When UseMultipleActivationsKey is true, Register moves this count into NumSeats and sets
        /// it to 1, so five requested keys become one key with five seats.
        /// </summary>
        public int NumKeysToCreate { get => m_NumKeysToCreate; set => m_NumKeysToCreate = value; }
        public int NumSeats { get => m_NumSeats; set => m_NumSeats = value; }
        public int NumFloatingSeats { get => m_NumFloatingSeats; set => m_NumFloatingSeats = value; }
        /// <summary>
        /// Read from is_mak, defaulting to true, which makes the seat conversion in Register the
        /// normal path.
        /// </summary>
        public bool UseMultipleActivationsKey { get => m_UseMultipleActivationsKey; set => m_UseMultipleActivationsKey = value; }
        public string UserData { get => m_UserData; set => m_UserData = value; }
        public string AffiliateID { get => m_AffiliateID; set => m_AffiliateID = value; }
        public bool Maintenance { get => m_Maintenance; set => m_Maintenance = value; }
        /// <summary>
        /// Sent to the key-creation call. InitializeValues sets it from is_licensemodel, numeric
        /// first and then by enum name.
        /// </summary>
        public QlmAspService.ELicenseModel LicenseModel { get => this.m_LicenseModel; set => this.m_LicenseModel = value; }
        /// <summary>
        /// Both addresses are semicolon-separated lists. InitializeValues appends the
        /// server-configured recipients, and SendMail passes the fields to the SMTP helper for
        /// every message it sends.
        /// </summary>
        public string CcEmail { get => m_CcEmail; set => m_CcEmail = value; }
        public string BccEmail { get => m_BccEmail; set => m_BccEmail = value; }
        /// <summary>
        /// AddCustomerAndRegisterWithEcommerce sets the customer record's consent flag to true
        /// whatever this property holds.
        /// </summary>
        public bool PrivacyConsent { get => this.m_PrivacyConsent; set => this.m_PrivacyConsent = value; }
        /// <summary>
        /// Copied into the customer record's IncludeInMailList before the customer is added;
        /// defaults to true.
        /// </summary>
        public bool SubscribeToMailingList { get => this.m_SubscribeToMailingList; set => this.m_SubscribeToMailingList = value; }

        /// <summary>
        /// Created once per instance and backs the contact properties. The organization steps treat
        /// an OrganizationID of -1 as no organization found yet.
        /// </summary>
        private QlmLicenseLib.IQlmCustomerInfo m_CustomerInfo = new QlmLicenseLib.QlmCustomerInfo();

        /// <summary>
        /// Replaced with a new manager on each call to AddCustomerAndRegisterWithEcommerce, using
        /// the connection string from Settings.
        /// </summary>
        private QlmOrganizationMgr qlmOrgMgr;

        private string m_Vendor;
        private int m_DefaultTrialDuration = 15;
        private DateTime m_DefaultExpiryDate;

        private bool m_EmailLicense = true;

        private string m_ActivationKey;
        private string m_CcEmail;
        private string m_BccEmail;
        private int m_ProductID = -1;
        private string m_ProductName;
        private int m_MajorVersion;
        private int m_MinorVersion;
        private string m_Features;
        private DateTime m_ExpDate;
        private int m_ExpDuration;
        private string m_EmailTemplate;
        private string m_EmailFrom;
        private string m_EmailSubject;
        private string m_ConfirmationMessage;
        private int m_NumKeysToCreate;
        private int m_NumSeats;
        private int m_NumFloatingSeats;
        private bool m_UseMultipleActivationsKey;
        private string m_UserData;
        private string m_AffiliateID;
        private bool m_Maintenance;
        /// <summary>
        /// Default model for a new instance; InitializeValues always overwrites it.
        /// </summary>
        private QlmAspService.ELicenseModel m_LicenseModel = QlmAspService.ELicenseModel.trial;
        private bool m_PrivacyConsent;
        private bool m_SubscribeToMailingList = true;

        /// <summary>
        /// Leaves every field at its initializer, so the caller must set the properties or call
        /// InitializeValues before Register.
        /// </summary>
        public QlmUserRegistration()
        {
        }

        /// <summary>
        /// Create a license manager from the settings, register the customer
        /// and return the license information if successful.
        /// </summary>
        /// <param name="licenseInfo">License information</param>
        /// <param name="message">Result message</param>
        /// <returns>True if the registration succeeded</returns>
        public bool Register(out QlmLicenseLib.ILicenseInfo licenseInfo, out string message)
        {
            bool success = false;
            // Assigned before the try so the out parameter holds an empty LicenseInfo even if
            // building the license manager throws.
            licenseInfo = new QlmLicenseLib.LicenseInfo();

            try
            {
                // The manager is built with empty arguments and then given its version, web
                // service URL and both encryption keys from Settings. The overload called below
                // relies on these for every server call it makes.
                QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, "", "", "", false);  // create new instance of license manager

                license.Version = Settings.qlmVersion;
                license.DefaultWebServiceUrl = Settings.webServiceUrl;
                license.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
                license.AdminEncryptionKey = Settings.adminEncryptionKey;

                // The overload fills licenseInfo and message; its result is returned unchanged
                // unless an exception escapes it.
                success = Register(license, out licenseInfo, out message);
            }
            catch (Exception)
            {
                // Any exception gives an empty message and a false result, and nothing is logged
                // here.
                message = "";
            }
            return success;
        }

        /// <summary>
        /// Method to register a customer after an order has been placed in an e-commerce site
        /// </summary>
        /// <returns></returns>
        internal bool AddCustomerAndRegisterWithEcommerce(QlmLicenseLib.QlmLicense license, ref QlmLicenseLib.ILicenseInfo licenseInfo, out string message)
        {
            string sMethod = "AddCustomerAndRegisterWithEcommerce";
            // Starts true, so the method fails only through an empty email or a server error other
            // than Customer_Exists.
            bool registrationSuccess = true;
            message = string.Empty;

            // An email address is required to add the customer. Without one, an empty warning is
            // logged and false is returned, and Register then creates no key.
            if (!string.IsNullOrEmpty(m_CustomerInfo.Email))
            {
                // Consent is recorded as given for every customer added through this path.
                m_CustomerInfo.PrivacyConsent = true;
                m_CustomerInfo.IncludeInMailList = SubscribeToMailingList;

                qlmOrgMgr = new QlmOrganizationMgr(new QlmContext(Settings.qlmConnectionString));

                // The organization is chosen in a fixed order: an exact lookup by the trimmed
                // company name, then a match on the email domain, then a configured fallback. Each
                // later step runs only while the id is still -1.
                if (Settings.setOrganizationFromCompany && String.IsNullOrEmpty(Company) == false)
                {
                    QlmOrganization organization = qlmOrgMgr.DbFindOrganization(Company.Trim());
                    if (organization != null)
                    {
                        m_CustomerInfo.OrganizationInfo.OrganizationID = organization.OrganizationID;
                    }
                }
                if (m_CustomerInfo.OrganizationInfo.OrganizationID == -1 && Settings.setOrganizationFromEmail)
                {
                    // The domain match is skipped for generic and banned providers. Both checks
                    // take the full address and do a substring test, so a provider name anywhere
                    // in the address counts.
                    if (IsGenericEmailProvider(this.Email) == false && IsBannedEmailProvider(this.Email) == false)
                    {
                        // The manager loads its organizations from the database before
                        // FindMatchingDomain searches them; the exact company lookup above goes to
                        // the database directly.
                        qlmOrgMgr.LoadFromDb();
                        QlmOrganization organization = qlmOrgMgr.FindMatchingDomain(Company, Email, true, false);
                        if (organization != null)
                        {
                            m_CustomerInfo.OrganizationInfo.OrganizationID = organization.OrganizationID;
                        }
                    }
                }

                if (m_CustomerInfo.OrganizationInfo.OrganizationID == -1)
                {
                    bool useConsumerOrgWhenUnknown = QlmCustomerSiteApp.GetServerProperty("customerSite", "autoRegisterConsumersWithEcommerce", true);
                    // With autoRegisterConsumersWithEcommerce on, which is the default, an
                    // unmatched customer gets organization -2; with it off, the id stays -1.
                    m_CustomerInfo.OrganizationInfo.OrganizationID = useConsumerOrgWhenUnknown == true ? -2 : -1;
                }

                string results = string.Empty;

                license.AddUserEx2(license.DefaultWebServiceUrl, m_CustomerInfo, true, out results);

                string parseMessage = string.Empty;
                // On a successful parse, the parsed text becomes the result message and is logged.
                // On failure, the method still succeeds when the server reports Customer_Exists,
                // so an existing customer goes on to key creation with an empty message.
                if (license.ParseResults(results, ref licenseInfo, ref parseMessage))
                {
                    message = parseMessage;
                    QlmCustomerSiteApp.LogEvent(sOURCE, 170, QlmApp.EventType.Information, sMethod, "", parseMessage);
                }
                else
                {
                    registrationSuccess = licenseInfo.ServerErrorCode == QlmLicenseLib.EServerErrorCode.Customer_Exists;
                    QlmCustomerSiteApp.LogEvent(sOURCE, 171, QlmApp.EventType.Error, sMethod, "", parseMessage);
                }
            }
            else
            {
                // The message is still empty at this point, so the warning carries no text.
                QlmCustomerSiteApp.LogEvent(sOURCE, 175, QlmApp.EventType.Warning, sMethod, "", message);
                registrationSuccess = false;
            }

            return registrationSuccess;
        }

        /// <summary>
        /// Method to register and receive a license.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="licenseInfo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Register(QlmLicenseLib.QlmLicense license, out QlmLicenseLib.ILicenseInfo licenseInfo, out string message)
        {
            bool success = false;
            // Assigned before the try so both out parameters are set on every return path,
            // including the early return for a refused request.
            licenseInfo = new QlmLicenseLib.LicenseInfo();
            string results = string.Empty;
            message = string.Empty;

            try
            {
                // Without a product id, no customer is added and no key is created; the method
                // returns false and message stays empty.
                if (ProductId != -1)
                {
                    // The product must be defined on the license manager before the customer and
                    // key calls that follow.
                    license.DefineProduct(ProductId, ProductName, MajorVersion, MinorVersion, string.Empty, string.Empty);

                    if (AddCustomerAndRegisterWithEcommerce(license, ref licenseInfo, out message))
                    {
                        // Critical section used to serialise license generation requests.
                        // Because we are doing a multi-step generation we need to ensure that the steps
                        // are not interleaved (for example to prevent one webservice request changing the
                        // lastactivationkeyid value of a subscriptionmodule while another webservice request is amending
                        // a different subscriptionmodule.
                        lock (LockObject)
                        {
                            // Set only when the request is refused, to the limit message from
                            // LicenseRequestIsRefused.
                            string mailMessage;
                            // Runs inside the lock so the count of existing registrations and the
                            // key creation below are not interleaved with another request. A
                            // refused request returns false at once: no key, no email and no
                            // confirmation text.
                            if (LicenseRequestIsRefused(license, out mailMessage) == true)
                            {
                                message = mailMessage;
                                QlmCustomerSiteApp.LogEvent(sOURCE, 180, QlmApp.EventType.Warning, "Register", "", message);
                                return false;
                            }
                            else
                            {
                                // This text is the message unless the ParseResults call below,
                                // which takes message by ref, replaces it.
                                message = string.Format("Test registration for {0}", Email);
                                QlmCustomerSiteApp.LogEvent(sOURCE, 185, QlmApp.EventType.Information, "Register", "", message);

                                // Example: NumKeysToCreate 5 with UseMultipleActivationsKey true
                                // gives NumSeats 5 and NumKeysToCreate 1. The change stays on the
                                // instance afterwards.
                                if (UseMultipleActivationsKey)
                                {
                                    NumSeats = NumKeysToCreate;
                                    NumKeysToCreate = 1;
                                }

                                QlmCustomerSiteApp.LogEvent(sOURCE, 145, QlmApp.EventType.Verbose, "Register", "", String.Format("Creating an activation key for feature: {0} with {1} keys, {2} seats, {3} floating seats, UseMultipleActivationsKey: {4}, UserData: {5}, AffiliateID: {6}, ExpiryDate: {7}, ExpiryDuration: {8}, Maintenance: {9}, LicenseModel: {10}",
                                        m_Features, NumKeysToCreate, NumSeats, NumFloatingSeats, UseMultipleActivationsKey, UserData, AffiliateID, m_ExpDate.ToString(), m_ExpDuration,
                                        m_Maintenance, LicenseModel));

                                // The key goes to the customer's email for the listed features.
                                // The license manager's version is passed as the version argument,
                                // and the expiry date, duration, maintenance flag and license
                                // model come from the fields InitializeValues filled.
                                license.CreateActivationKeyWithExpiryDateEx4(license.DefaultWebServiceUrl, Email, m_Features,
                                                          NumKeysToCreate,
                                                          NumSeats, NumFloatingSeats, UseMultipleActivationsKey,
                                                          license.Version, "", UserData, AffiliateID, m_ExpDate,
                                                          m_ExpDuration, m_Maintenance, false, LicenseModel, out results);
                                // Only a successful parse stores the new key. On failure the error
                                // is logged and m_ActivationKey keeps its earlier value, which is
                                // null for a fresh instance, so the email and confirmation steps
                                // below are skipped.
                                if (license.ParseResults(results, ref licenseInfo, ref message) == true)
                                {
                                    m_ActivationKey = licenseInfo.ActivationKey;
                                }
                                else
                                {
                                    QlmCustomerSiteApp.LogEvent(sOURCE, 190, QlmApp.EventType.Error, "Register", "", message);
                                }
                            }
                        }

                        // In email mode with a key, the method returns whatever SendEmailLicense
                        // returns. Without a key it falls through to the check below, which also
                        // does nothing, so success stays false.
                        if (this.m_EmailLicense)
                        {
                            if (!string.IsNullOrEmpty(this.m_ActivationKey))
                            {
                                // The adapter's connection string is replaced with the site's
                                // connection string before the query runs.
                                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qryLicenseInfo = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                                qryLicenseInfo.Connection.ConnectionString = QlmCustomerSiteApp.GetConnectionString();

                                // Removes the "ACT_" text, so "ACT_K1" becomes "K1". The stripped
                                // key is used for the row lookup and later appears in placeholders
                                // and log entries.
                                this.m_ActivationKey = m_ActivationKey.Replace("ACT_", "");
                                LicenseInfoDs.qryLicenseInfoDataTable dt = qryLicenseInfo.GetLicenseInfo(m_ActivationKey);

                                // The email result decides the outcome of the whole registration,
                                // even though the customer and key were already created.
                                success = SendEmailLicense(dt, ref message);
                                return success;
                            }
                        }

                        // Without email, a created key is enough for success, and the confirmation
                        // text becomes the message.
                        if (!string.IsNullOrEmpty(this.m_ActivationKey))
                        {
                            // The placeholders are replaced in ConfirmationMessage itself, so the
                            // property holds the filled-in text afterwards.
                            ConfirmationMessage = ParseAndReplaceVariables(null, ConfirmationMessage);
                            message = ConfirmationMessage;
                            success = true;
                            QlmCustomerSiteApp.LogEvent(sOURCE, 160, QlmApp.EventType.Information, "Register", "", String.Format("Registration is in process.  Customer info successfully registered with CLM server", String.Empty));
                        }
                    }
                    else if (string.IsNullOrEmpty(message))
                    {
                        message = results;
                    }
                }
            }
            catch (Exception)
            {
                // The exception's own text is not logged; the entry carries whatever message held.
                // The method then returns the current value of success.
                QlmCustomerSiteApp.LogEvent(sOURCE, 165, QlmApp.EventType.Error, "Register", "", message);
            }
            return success;
        }

        /// <summary>
        /// Builds one email from the license rows of an activation key: the template's head, then
        /// its body once for each row that passes the filters, then its tail. Sends it to Email and
        /// returns true only when SendMail reports success. message receives the SMTP error or the
        /// filled-in confirmation text.
        /// </summary>
        public bool SendEmailLicense(LicenseInfoDs.qryLicenseInfoDataTable dt, ref string message)
        {
            string sMethod = "SendEmailLicense";
            bool success = false;

            try
            {
                QlmContext context = new QlmContext(QlmCustomerSiteApp.GetConnectionString());
                QlmCustomerSiteApp.LogEvent("EmailLicense", 195, QlmApp.EventType.Information, sMethod, "", String.Format("Sending Email License: {0} to {1}", m_ActivationKey, this.Email));

                // A null or empty table logs an error and returns false without sending anything.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string sCompanyName = QlmCustomerSiteApp.GetServerProperty("customer_registration", "companyName", "");
                    QlmEmailTemplatesMgr templateMgr = new QlmEmailTemplatesMgr(context, Settings.communicationEncryptionKey, sCompanyName);

                    // The first row is used later to fill the placeholders in the subject.
                    DataRow row = dt.Rows[0];
                    string sTemplate = string.Empty;
                    string sEmailSubject = string.Empty;
                    bool bHtmlFormat;

                    // Load all of the products
                    if (QlmApp.productMgr.Products.Count == 0)
                    {
                        string sError;
                        // The shared product list in QlmApp.productMgr is filled from the database
                        // only when it is empty. Any load error reported through sError is not
                        // acted on.
                        QlmDbUtils.LoadProductsFromDB(context, QlmApp.productMgr, out sError);
                    }

                    QlmCustomerSiteApp.LogEvent("EmailLicense", 135, QlmApp.EventType.Information, sMethod, "", String.Format("Attempting to Load Email Template.  Template: {0}", m_EmailTemplate));
                    string sEmail = string.Empty;

                    try
                    {
                        // The template is first requested through the template manager, which also
                        // gives the HTML flag and the subject. An exception there counts as not
                        // found, with plain text and no subject.
                        sEmail = templateMgr.LoadTemplate(string.Empty, m_EmailTemplate, out bHtmlFormat, out sEmailSubject);
                    }
                    catch
                    {
                        bHtmlFormat = false;
                        sEmailSubject = string.Empty;
                    }
                    // load the email template
                    if (string.IsNullOrEmpty(sEmail))
                    {
                        QlmCustomerSiteApp.LogEvent("EmailLicense", 140, QlmApp.EventType.Information, sMethod, "", String.Format("Attempting to Load Email Template from site directory.  Template: {0}", m_EmailTemplate));
                        // The fallback keeps only the file name, so a path such as
                        // "templates/a.htm" becomes "a.htm", which File.Exists resolves against
                        // the process's current directory.
                        sTemplate = Path.GetFileName(m_EmailTemplate);
                        sEmail = LoadTemplate(null, sTemplate);

                        if (string.IsNullOrEmpty(sEmail))
                        {
                            QlmCustomerSiteApp.LogEvent("EmailLicense", 145, QlmApp.EventType.Error, sMethod, "", String.Format("Error loading the email template specified:  {0}", sTemplate));
                        }
                    }
                    else
                    {
                        QlmCustomerSiteApp.LogEvent("EmailLicense", 150, QlmApp.EventType.Information, sMethod, "", String.Format("Template successfully loaded.  Template: {0}", m_EmailTemplate));
                    }

                    QlmCustomerSiteApp.LogEvent("EmailLicense", 151, QlmApp.EventType.Verbose, sMethod, "", String.Format("Email to be sent:  {0}", sEmail));
                    // The template is split into head, body and tail. Only the body is repeated
                    // for each row, so the result is head + body × kept rows + tail.
                    QlmEmailTemplatesMgr.DeconstructEmail(sEmail, out string sHead, out string sBody, out string sTail);
                    sEmail = sHead;

                    // Both filters are off by default, which means every row is included.
                    bool bFilterInactive = QlmCustomerSiteApp.GetServerProperty("email_licensing", "filterInactiveSubscriptions", false);
                    bool bFilterExpired = QlmCustomerSiteApp.GetServerProperty("email_licensing", "filterExpiredSubscriptions", false);

                    // Format the license data as text and replace the variable with this data
                    foreach (DataRow rowModule in dt.Rows)
                    {
                        // The Inactive column must hold a bool. Any other value throws out to the
                        // outer catch, which logs the error and returns false.
                        bool bInactive = (bool)rowModule["Inactive"];
                        bool bExpired = false;
                        try
                        {
                            // A null support date, or one at or below IsDate.MinAspValue, counts
                            // as not expired. Any other date counts as expired once it is earlier
                            // than UtcNow; one day ago gives TotalDays of about -1.
                            if (!rowModule.IsNull("SupportDate"))
                            {
                                DateTime supportDate = (DateTime)rowModule["SupportDate"];
                                if (supportDate <= IsUtils.IsDate.MinAspValue)
                                    bExpired = false; // don't count no date as expired
                                else
                                    bExpired = (supportDate - DateTime.UtcNow).TotalDays < 0;
                            }
                        }
                        catch { }

                        // A row is left out only when its filter is on and its condition holds. An
                        // expired row is dropped with the expired filter on, but an inactive row
                        // is kept while the inactive filter is off.
                        if (!(bFilterInactive && bInactive) && !(bFilterExpired && bExpired))
                        {
                            try
                            {
                                // Placeholders in the body are filled from this row's columns. If
                                // that throws, the raw body is appended instead, so the row still
                                // shows up as text.
                                sEmail += templateMgr.ReplaceVariables(null, rowModule, dt.Columns, sBody);
                            }
                            catch
                            {
                                sEmail += sBody; // output it anyway if no variables replaced so at least it has the text
                            }
                        }
                    }
                    sEmail += sTail;

                    QlmCustomerSiteApp.LogEvent("EmailLicense", 152, QlmApp.EventType.Verbose, sMethod, "", String.Format("Final Email:  {0}", sEmail));

                    // A subject set by the caller or by is_emailsubject takes priority; the
                    // template's subject is used only when that is empty.
                    if (string.IsNullOrEmpty(this.EmailSubject) && !string.IsNullOrEmpty(sEmailSubject))
                    {
                        this.EmailSubject = sEmailSubject;
                    }

                    // replace variables in subject using first row of data for product, features etc.
                    try
                    {
                        // Subject placeholders are filled from the first row. If that fails, the
                        // subject is left as it was.
                        this.EmailSubject = templateMgr.ReplaceVariables(null, row, dt.Columns, EmailSubject);
                    }
                    catch
                    {
                    }

                    try
                    {
                        // EmailFrom is passed as both the address and the display name; SendMail
                        // substitutes the smtp settings when they are empty. An exception thrown
                        // from SendMail is caught below, so success stays false.
                        success = SendMail(null, this.EmailFrom, this.EmailFrom, this.Email, this.EmailSubject, sEmail, bHtmlFormat, out message);
                        if (success)
                        {
                            ConfirmationMessage = ParseAndReplaceVariables(null, ConfirmationMessage);
                            message = ConfirmationMessage;
                        }
                        else // save error message to display to user
                        {
                            // On failure the SMTP error text replaces ConfirmationMessage, and
                            // message already holds the same text.
                            ConfirmationMessage = message;
                        }
                    }
                    catch (Exception exMail)
                    {
                        QlmCustomerSiteApp.LogEvent("EmailLicense", 5, QlmApp.EventType.Error, sMethod, "", exMail.Message);
                    }
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent("EmailLicense", 200, QlmApp.EventType.Error, sMethod, "", String.Format("Email not successfully sent, returned data content is null for activation key: {0}", m_ActivationKey));
                }
            }
            catch (Exception)
            {
                // Unexpected errors are logged with the current message text and leave success
                // false.
                QlmCustomerSiteApp.LogEvent("EmailLicense", 166, QlmApp.EventType.Error, sMethod, "", message);
            }
            return success;
        }

        /// <summary>
        /// Fills every registration setting from the request. Most values can come either from the
        /// query or from the parsed is_args collection, which is passed alongside the request to
        /// the Query helpers. Contact details are loaded last.
        /// </summary>
        public void InitializeValues(HttpRequest request)
        {
            string registrationArgsAsValue = QlmCustomerSiteApp.QueryString(request, "is_args");
            QlmCustomerSiteApp.LogEvent(sOURCE, 115, QlmApp.EventType.Information, "InitializeValues", "",
                      String.Format("args={0}", registrationArgsAsValue));

            NameValueCollection registrationArgs = null;
            if (!String.IsNullOrEmpty(registrationArgsAsValue))
            {
                try
                {
                    // is_args is first treated as the name of a property in the "custom" server
                    // group, whose value is a query string.
                    string registrationArgsAsString = QlmCustomerSiteApp.GetServerProperty("custom", registrationArgsAsValue, "");

                    if (String.IsNullOrEmpty(registrationArgsAsString))
                    {
                        try
                        {
                            // reset as value may have number indicating server val which is index into the Settings.registrationArgs list
                            int registrationArgsAsInt = Convert.ToInt32(registrationArgsAsValue);
                            // If no such property exists, is_args is treated as an index into
                            // Settings.registrationArgs, so "2" selects the third entry. A
                            // non-numeric or out-of-range value throws, the catch ignores it, and
                            // the string stays empty.
                            registrationArgsAsString = Settings.registrationArgs[registrationArgsAsInt];
                        }
                        catch
                        {
                        }
                    }

                    // The chosen string is parsed as URL query syntax; the resulting collection is
                    // used as the second source in the lookups below.
                    registrationArgs = HttpUtility.ParseQueryString(registrationArgsAsString);
                    QlmCustomerSiteApp.LogEvent(sOURCE, 120, QlmApp.EventType.Information, "QlmRegistrationForm.Page_Load", "",
                       String.Format("Successfully parsed {0} arguments in is_args: {1}. ",
                       registrationArgs.Count, registrationArgsAsValue));
                }
                catch (Exception exArgs)
                {
                    QlmCustomerSiteApp.LogEvent(sOURCE, 125, QlmApp.EventType.Error, "QlmRegistrationForm.Page_Load", "",
                        exArgs.Message);
                }
            }

            this.Features = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_features");
            this.ProductName = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_productname");
            // With no product id given, the product defaults to 1, major version 1 and minor
            // version 0.
            this.ProductId = QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_productid", 1);
            this.MajorVersion = QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_majorversion", 1);
            this.MinorVersion = QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_minorversion", 0);
            this.EmailLicense = QlmCustomerSiteApp.QueryBool(request, "is_sendmail", true);

            // The value none remains only when the numeric lookup below throws and no string form
            // parses.
            QlmAspService.ELicenseModel eLicenseModel = QlmAspService.ELicenseModel.none;
            try
            {
                // The numeric form is tried first, defaulting to 2 when absent, and the integer is
                // cast straight to the enum.
                eLicenseModel = (QlmAspService.ELicenseModel)QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_licensemodel", 2);
            }
            catch { } // if error try parsing as a string below

            try
            {
                string licenseModelAsString = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_licensemodel");
                // A non-empty string then replaces the numeric result. Enum.Parse accepts member
                // names or numeric text and is case-sensitive here; if it throws, the earlier
                // value stays.
                if (!string.IsNullOrEmpty(licenseModelAsString))
                    eLicenseModel = (QlmAspService.ELicenseModel)System.Enum.Parse(typeof(QlmAspService.ELicenseModel), licenseModelAsString);
            }
            catch { } // use the default if could not be obtained

            this.LicenseModel = eLicenseModel;

            EmailFrom = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_emailfrom");
            CcEmail = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_ccemail");
            BccEmail = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_bccemail");
            // Server-configured Bcc recipients are appended after any requested ones, so "A" plus
            // server "B" becomes "A;B"; with no request value, the server list is used alone.
            string bccrecipients = QlmCustomerSiteApp.GetServerProperty("customerSite", "bccRecipients", "");
            if (!string.IsNullOrEmpty(bccrecipients))
            {
                if (String.IsNullOrEmpty(m_BccEmail))
                    BccEmail = bccrecipients;
                else
                    BccEmail += ";" + bccrecipients;
            }
            // Cc recipients are merged in the same way but written to the field directly.
            string ccrecipients = QlmCustomerSiteApp.GetServerProperty("customerSite", "ccRecipients", "");
            if (!string.IsNullOrEmpty(ccrecipients))
            {
                if (String.IsNullOrEmpty(m_CcEmail))
                    m_CcEmail = ccrecipients;
                else
                    m_CcEmail += ";" + ccrecipients;
            }
            EmailSubject = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_emailsubject");
            EmailTemplate = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_emailtemplate");
            // An absent duration becomes -1, which is below any cap that is zero or more and so
            // stays unchanged.
            ExpDuration = QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_expduration", -1);

            // The cap comes from the server property options/maxTrialDuration, falling back to
            // Settings.maxTrialDuration, and limits both the duration and the expiry date.
            int iMaxDuration = QlmCustomerSiteApp.GetServerProperty("options", "maxTrialDuration", Settings.maxTrialDuration);
            if (ExpDuration > iMaxDuration)
            {
                ExpDuration = iMaxDuration;
            }

            // set the expiry date if specified, and limit to maxTrialDuration days from now
            string expDate = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_expdate");
            if (!String.IsNullOrEmpty(expDate))
            {
                ExpDate = QlmCustomerSiteApp.ConvertToDateTime(expDate);
                // Compared with local time: with a cap of 30, a requested date 60 days out becomes
                // 30 days from now.
                DateTime MaxDateTime = DateTime.Now.AddDays(iMaxDuration);
                if (ExpDate > MaxDateTime)
                    ExpDate = MaxDateTime;
            }

            ConfirmationMessage = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_confirmationmessage");
            // The quantity and floating seats default to -1 when absent; NumSeats is not read from
            // the request here.
            NumKeysToCreate = QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_quantity", -1);
            NumFloatingSeats = QlmCustomerSiteApp.QueryInt(request, registrationArgs, "is_floating", -1);
            // Defaults to true, so Register normally turns the quantity into seats on a single
            // key.
            UseMultipleActivationsKey = QlmCustomerSiteApp.QueryBool(request, registrationArgs, "is_mak", true);
            UserData = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_userData1");
            AffiliateID = QlmCustomerSiteApp.QueryString(request, registrationArgs, "is_affiliateid");
            Maintenance = QlmCustomerSiteApp.QueryBool(request, registrationArgs, "is_maintplan", false);

            // Contact fields are loaded last; they do not depend on the product values set above.
            LoadContactInformation(request);
            // NOTE: Contact information can be loaded from 3rd party source instead of from this registration form
            // go to LoadContactInformation() and customize for the data source of your choice

            QlmCustomerSiteApp.LogEvent(sOURCE, 130, QlmApp.EventType.Verbose, "InitializeValues", "",
                      String.Format("Successfully parsed arguments:  ProductName:{0}, ProductID: {1}, MajorVersion: {2}, MinorVersion: {3}, ExpDuration: {4}, ExpDate: {5}, NumKeysToCreate: {6}, NumFloatingSeats: {7}, UserData: {8}, AffiliateID: {9}",
                      ProductName, ProductId, MajorVersion, MinorVersion, ExpDuration, m_ExpDate, NumKeysToCreate, NumFloatingSeats, UserData, AffiliateID));
        }

        /// <summary>
        /// Fills the contact properties from the request in one of two modes, chosen by
        /// Settings.useThirdPartyRegistrationFields. Any exception is logged and ends the loading,
        /// leaving later fields as they were.
        /// </summary>
        private void LoadContactInformation(HttpRequest request)
        {
            try
            {
                // IMPORTANT: The following section can be customized to load customer contact information
                // from a 3rd party source if Use3rdPartyRegistrationFields is True.
                // See Settings.thirdPartyRegistrationFields to customise mapping of fields to load into
                // QLM customer email, fullname, country, phone fields.

                if (Settings.useThirdPartyRegistrationFields)
                {
                    QlmCustomerSiteApp.LogEvent(sOURCE, 15, QlmApp.EventType.Information, "Register", "", "Using 3rd party registration fields.");
                    // Third-party mode reads the field names from
                    // Settings.thirdPartyRegistrationFields in a fixed order: email, first name,
                    // last name, phone, company and optionally country. Each empty value falls
                    // back to the matching is_ field.
                    Email = QlmCustomerSiteApp.QueryString(request, Settings.thirdPartyRegistrationFields[0]);
                    if (string.IsNullOrEmpty(this.Email))
                        Email = QlmCustomerSiteApp.QueryString(request, "is_email");
                    string firstname = QlmCustomerSiteApp.QueryString(request, Settings.thirdPartyRegistrationFields[1]);
                    string lastname = QlmCustomerSiteApp.QueryString(request, Settings.thirdPartyRegistrationFields[2]);
                    // First and last names are joined with a space only when the first name is
                    // present: "A" and "B" give "A B", and a last name alone gives "B". When both
                    // are empty, is_fullname is used.
                    FullName = firstname;
                    if (!string.IsNullOrEmpty(firstname))
                        FullName += " "; 
                    FullName += lastname;
                    if (string.IsNullOrEmpty(FullName))
                        FullName = QlmCustomerSiteApp.QueryString(request, "is_fullname");
                    Phone = QlmCustomerSiteApp.QueryString(request, Settings.thirdPartyRegistrationFields[3]);
                    if (string.IsNullOrEmpty(this.Phone))
                        Phone = QlmCustomerSiteApp.QueryString(request, "is_phone");
                    Company = QlmCustomerSiteApp.QueryString(request, Settings.thirdPartyRegistrationFields[4]);
                    if (string.IsNullOrEmpty(Company))
                        Company = QlmCustomerSiteApp.QueryString(request, "is_company");
                    // Country is read only when the list has more than five entries; otherwise it
                    // stays unset in this mode.
                    if (Settings.thirdPartyRegistrationFields.Count > 5)
                    {
                        Country = QlmCustomerSiteApp.QueryString(request, Settings.thirdPartyRegistrationFields[5]);
                        if (string.IsNullOrEmpty(Country))
                            Country = QlmCustomerSiteApp.QueryString(request, "is_country");
                    }
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent(sOURCE, 20, QlmApp.EventType.Information, "Register", "", "Not using 3rd party registration fields.");
                    // In the standard mode only non-empty values overwrite, so contact values the
                    // caller set earlier survive missing fields.
                    string fullname = QlmCustomerSiteApp.QueryString(request, "is_fullname");
                    if (!String.IsNullOrEmpty(fullname)) FullName = fullname;
                    string email = QlmCustomerSiteApp.QueryString(request, "is_email");
                    if (!String.IsNullOrEmpty(email)) Email = email;
                    string company = QlmCustomerSiteApp.QueryString(request, "is_company");
                    if (!String.IsNullOrEmpty(company)) Company = company;
                    string phone = QlmCustomerSiteApp.QueryString(request, "is_phone");
                    if (!String.IsNullOrEmpty(phone)) Phone = phone;
                    string country = QlmCustomerSiteApp.QueryString(request, "is_country");
                    if (!String.IsNullOrEmpty(country)) Country = country;
                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(sOURCE, 5, QlmApp.EventType.Error, "QlmRegistration", "", ex.Message);
            }
        }

        /// <summary>
        /// Check the domain against the generic email providers list
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        private bool IsGenericEmailProvider(string domain)
        {
            // A case-insensitive substring test against each configured provider. The parameter
            // can therefore be a full address or the "%@domain" pattern built in
            // LicenseRequestIsRefused. A null argument throws at ToLower.
            domain = domain.ToLower();
            // check for provider
            foreach (string provider in Settings.genericEmailProviders)
            {
                if (domain.Contains(provider.ToLower()))
                    return true;
            }
            return false;
        }

        private bool IsBannedEmailProvider(string domain)
        {
            // Same substring test as IsGenericEmailProvider, using the banned provider list.
            domain = domain.ToLower();
            // check for provider
            foreach (string provider in Settings.bannedEmailProviders)
            {
                if (domain.Contains(provider.ToLower()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Refuse a license request when:
        ///   - the email uses a banned provider, or a generic provider that is not allowed
        ///   - the registration limit per company domain, customer, product or version has been met
        /// </summary>
        /// <param name="license"></param>
        /// <param name="errorMessage"></param>
        /// <returns>True if the request is refused</returns>
        private bool LicenseRequestIsRefused(QlmLicenseLib.QlmLicense license, out string errorMessage)
        {
            // Returns true to refuse the request, checking in this order: a limit of -1, an empty
            // email (allowed), a banned provider, a generic provider that is not allowed, and
            // finally the count of matching licenses reaching the limit. Only the count check
            // fills errorMessage. An exception is logged and the request is allowed.
            errorMessage = string.Empty;

            StringBuilder sb = new StringBuilder();

            try
            {
                // The per-user limit comes from the server property, falling back to
                // Settings.maxRegistrationsPerUser.
                int maxRegistrationsPerUser = QlmCustomerSiteApp.GetServerProperty("customerSite", "maxRegistrationsPerUser", Settings.maxRegistrationsPerUser);

                // A limit of -1 refuses every request without running the query.
                if (maxRegistrationsPerUser == -1)
                {
                    return true;
                }

                IsQueriesMgr qryLicenseInfo;
                qryLicenseInfo = new IsQueriesMgr();
                qryLicenseInfo.InitializeSqlSettings(Settings.sqlSyntax);

                // The query selects one ActivationKey per matching license row; the number of rows
                // returned is compared with the limit.
                StringBuilder sbFind = new StringBuilder("SELECT LicenseInfo.ActivationKey FROM LicenseInfo");
                bool filterWhereClause = false;
                string whereClause = string.Empty;

                // With no email, no limit can be applied, and the request is allowed.
                if (string.IsNullOrEmpty(this.Email))
                {
                    return false;
                }

                try
                {
                    string[] names = this.Email.Split(new char[] { '@' });
                    whereClause = "%@" + names[1].Replace("'", "''");
                }
                catch { } // don't fail just because couldn't strip out name

                // A banned domain refuses the request before any query is run.
                if (IsBannedEmailProvider(whereClause))
                {
                    QlmCustomerSiteApp.LogEvent(sOURCE, 215, QlmApp.EventType.Warning, "LicenseRequestIsPermitted", "", string.Format("Bypassing check for Banned Provider {0}", Email));
                    return true; // client email matches a banned provider, refuse until user edits his email to something else
                }

                bool emailMatchesGeneric = IsGenericEmailProvider(whereClause);

                // A generic domain refuses the request unless allowGenericEmailProviders is on;
                // the server property wins over the Settings default.
                if (emailMatchesGeneric && !QlmCustomerSiteApp.GetServerProperty("customerSite", "allowGenericEmailProviders", Settings.allowGenericEmailProviders))
                {
                    return true; // client email matches a generic provider that is not allowed, refuse until user edits his email to something else
                }

                // The per-domain check joins customerinfo and matches its email against the domain
                // pattern. It is skipped for generic providers, so many users of the same public
                // provider are not counted together.
                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerDomain", Settings.preventMultipleRegistrationsPerDomain))
                {
                    if (emailMatchesGeneric == false)   // generic providers like gmail or yahoo not checked with this setting on
                    {
                        sbFind.Append(String.Format(" LEFT OUTER JOIN customerinfo ON LicenseInfo.email = customerinfo.email"));
                        sbFind.Append(String.Format(" WHERE {0} {1} '{2}'", "customerinfo.email", "LIKE", whereClause));
                        filterWhereClause = true;
                    }
                }

                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventRegistrationsIfCustomer", Settings.preventRegistrationsIfCustomer))
                {
                    // The is-customer check also applies only to non-generic domains. It adds the
                    // domain match on customerinfo.email and joins that table first when the
                    // per-domain filter did not.
                    if (emailMatchesGeneric == false)   // generic providers like gmail or yahoo not checked with this setting on
                    {
                        try
                        {
                            if (filterWhereClause)
                                sbFind.Append(String.Format(" OR {0} {1} '{2}'", "customerinfo.email", "LIKE", whereClause));
                            else
                                sbFind.Append(String.Format(" LEFT OUTER JOIN customerinfo ON LicenseInfo.email = customerinfo.email"));
                            sbFind.Append(String.Format(" OR {0} LIKE '%{1}'", "customerinfo.email", whereClause));
                            filterWhereClause = true;
                        }
                        catch { } // ignore errors.
                    }
                }

                if (filterWhereClause)
                    sbFind.Append(")");    // close the bracket if we are starting a new filter clause
                else
                    sbFind.Append(" WHERE "); // open up a WHERE clause

                // License rows whose notes equal Settings.whereClauseNotesField are excluded from
                // the count.
                sbFind.Append(String.Format(" licenseinfo.notes <> '{0}'", Settings.whereClauseNotesField));

                // Each of the product, major and minor filters narrows the count only when its
                // setting is on and the value is not -1. For example, product id 3 adds " AND
                // licenseinfo.productid = 3".
                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerProduct", Settings.preventMultipleRegistrationsPerProduct))
                    if (ProductId != -1) sbFind.Append(String.Format(" AND {0} {1} {2}", "licenseinfo.productid", "=", ProductId.ToString()));

                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerMajorVersion", Settings.preventMultipleRegistrationsPerMajorVersion))
                    if (MajorVersion != -1) sbFind.Append(String.Format(" AND {0} {1} {2}", "licenseinfo.majorversion", "=", MajorVersion.ToString()));

                if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerMinorVersion", Settings.preventMultipleRegistrationsPerMinorVersion))
                    if (MinorVersion != -1) sbFind.Append(String.Format(" AND {0} {1} {2}", "licenseinfo.minorversion", "=", MinorVersion.ToString()));

                string results = string.Empty;
                string customSignature = string.Empty;
                string sql = sbFind.ToString();
                QlmCustomerSiteApp.LogEvent(sOURCE, 205, QlmApp.EventType.Information, "LicenseRequestIsPermitted", "", String.Format("Returned string from database:  {0}", sql));
                // The query text goes to the license web service under the "REGISTER" name, and
                // the XML reply is loaded into a DataSet.
                license.GetDataSetEx(license.DefaultWebServiceUrl, "REGISTER", sql, ref results, out customSignature);

                DataSet dsRegistrations = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(results);

                if (dsRegistrations != null && dsRegistrations.Tables.Count > 0)
                {
                    // Example: with a limit of 1, one existing matching license gives 1 >= 1, so
                    // the request is refused. A reply with no tables allows it.
                    int rows = dsRegistrations.Tables[0].Rows.Count;      // Check license-wide count
                    if (rows >= maxRegistrationsPerUser)
                    {
                        // The message names the email address when either the per-domain or the
                        // is-customer setting is on.
                        sb.Append("Registration limit for ");

                        if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventMultipleRegistrationsPerDomain", Settings.preventMultipleRegistrationsPerDomain))
                        {
                            sb.Append("email address ");
                        }
                        if (QlmCustomerSiteApp.GetServerProperty("customerSite", "preventRegistrationsIfCustomer", Settings.preventRegistrationsIfCustomer))
                        {
                            sb.Append("email address ");
                        }
                       sb.Append("has been met.");
                       errorMessage = sb.ToString();
                       return true;
                    }
                }
            }
            catch (Exception ex)
            {
			   // Any failure while building or running the query is logged, and the request then
			   // goes ahead.
			   QlmCustomerSiteApp.LogEvent(sOURCE, 110, QlmApp.EventType.Error, "LicenseRequestIsPermitted", "", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Replaces the %ActivationKey%, %FullName%, %Email%, %EmailFrom%, %ProductName%,
        /// %MajorVersion% and %MinorVersion% tokens with the current instance values. A null
        /// replacement value removes the token. A null input throws inside the try; the error is
        /// logged and null is returned. The context is used only to name the caller in the log.
        /// </summary>
        private string ParseAndReplaceVariables(HttpContext context, string emailContent)
        {
            string returnValue = emailContent;

            try
            {
                returnValue = returnValue.Replace("%ActivationKey%", m_ActivationKey);
                returnValue = returnValue.Replace("%FullName%", this.FullName);
                returnValue = returnValue.Replace("%Email%", this.Email);
                returnValue = returnValue.Replace("%EmailFrom%", this.m_EmailFrom);
                returnValue = returnValue.Replace("%ProductName%", this.m_ProductName);
                returnValue = returnValue.Replace("%MajorVersion%", this.m_MajorVersion.ToString());
                returnValue = returnValue.Replace("%MinorVersion%", this.m_MinorVersion.ToString());
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(sOURCE, 10, QlmApp.EventType.Error, "ParseAndReplaceEmail", QlmCustomerSiteApp.CallingUser(context), ex.Message);
            }

            return returnValue;
        }

        /// <summary>
        /// Reads a template file as UTF-8 and returns its text. A missing file or a read error is
        /// logged and gives an empty string, which SendEmailLicense then reports as a template load
        /// error.
        /// </summary>
        private string LoadTemplate(HttpContext context, string templateFile)
        {
            string returnValue = string.Empty;

            try
            {
                if (File.Exists(templateFile))
                {
                    using (FileStream sourceStream =
                        new FileStream(templateFile, FileMode.Open,
                          FileAccess.Read, FileShare.Read))
                    {
                        Byte[] buffer = new byte[1000];
                        int bytesRead = 0;
                        // One decoder is kept across the 1000-byte chunks so that a multi-byte
                        // character split at a chunk boundary is decoded whole in the next pass.
                        Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
                        while ((bytesRead = sourceStream.Read(buffer, 0, 1000)) != 0)
                        {
                            // The array is sized for this chunk, including any bytes the decoder
                            // carried over from the previous read.
                            char[] chars = new char[decoder.GetCharCount(buffer, 0, bytesRead)];
                            int charCount = decoder.GetChars(buffer, 0, bytesRead, chars, 0);
                            returnValue += new string(chars, 0, charCount);
                        }
                    } // end using
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent(sOURCE, 15, QlmApp.EventType.Error, "LoadTemplate", QlmCustomerSiteApp.CallingUser(context), String.Format("The file {0} does not exist", templateFile));

                }
            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(sOURCE, 20, QlmApp.EventType.Error, "LoadTemplate", QlmCustomerSiteApp.CallingUser(context), ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Sends one message through IsUtils.SoSmtp using the smtp group of server properties; port
        /// 0 and SSL off are the defaults. The instance's Cc and Bcc lists go with every message.
        /// Returns the helper's result. Failures are logged, and exceptions are logged and then
        /// passed to the caller.
        /// </summary>
        private bool SendMail(HttpContext context, string from, string fromDisplayName, string to, string subject, string body, bool htmlFormat, out string errorMessage)
        {
            bool returnValue = false;
            errorMessage = string.Empty;

            try
            {
                string smtpServer = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpServer", string.Empty);
                string smtpUser = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpUser", string.Empty);

                // The helper is built with the caller's from value before the fallbacks below are
                // applied; only the send call receives the substituted address and display name.
                IsUtils.SoSmtp soSmtp = new IsUtils.SoSmtp(from, from, smtpServer, 
                    QlmCustomerSiteApp.GetServerProperty("smtp", "smtpPort", 0), 
                    QlmCustomerSiteApp.GetServerProperty("smtp", "smtpEnableSSL", false), 
                    smtpUser, 
                    QlmCustomerSiteApp.GetServerProperty("smtp", "smtpPassword", string.Empty), true);

                QlmCustomerSiteApp.LogEvent(sOURCE, 25, QlmApp.EventType.Information, "SendMail", QlmCustomerSiteApp.CallingUser(context), string.Format("Sending mail to: {0} from {1} using SMTP server {2} with account {3}, HTML: {4}", to, from, smtpServer, smtpUser, htmlFormat));

                // An empty sender or display name is replaced from smtpFrom and
                // smtpFromDisplayName.
                if (string.IsNullOrEmpty(from))
                    from = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpFrom", string.Empty);

                if (string.IsNullOrEmpty(fromDisplayName))
                    fromDisplayName = QlmCustomerSiteApp.GetServerProperty("smtp", "smtpFromDisplayName", string.Empty);

                returnValue = soSmtp.SendMail(from, fromDisplayName, to, this.m_CcEmail, this.m_BccEmail, subject, body, htmlFormat, (System.Collections.Generic.List<string>)null, out errorMessage, out string sEventMessage);
                // A false result logs the helper's event message; errorMessage already holds the
                // text for the caller.
                if (returnValue == false)
                {
                    QlmCustomerSiteApp.LogEvent(sOURCE, 210, QlmApp.EventType.Error, "SendMail", QlmCustomerSiteApp.CallingUser(context), sEventMessage);
                }

            }
            catch (Exception ex)
            {
                QlmCustomerSiteApp.LogEvent(sOURCE, 30, QlmApp.EventType.Error, "SendMail", QlmCustomerSiteApp.CallingUser(context), ex.Message);
                // The exception goes back to SendEmailLicense, whose catch logs it again and
                // leaves the send counted as failed.
                throw ex;
            }
            return returnValue;
        }

        /// <summary>
        /// Static, so every instance in the process shares it and registrations from separate
        /// requests take turns through the refusal check and key creation.
        /// </summary>
        private static object LockObject = new object();
    }
}
