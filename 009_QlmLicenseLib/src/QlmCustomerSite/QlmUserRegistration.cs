/*
 * Handles customer registration on the customer site. Callers first fill the customer, product and
 * email properties, and Authenticate can check a vendor's credentials through an ecommerce
 * provider. RegisterUserCore then runs the request through a fixed chain of IP, referer, country
 * and email-domain gates before submitting customerInfo to the license server with AddUserEx2.
 * Each refusal logs an event, writes an audit entry and returns a message that LocalizeMessage can
 * pick from a configured 'lang::text||lang::text' string. CreateLicense supplies the configured
 * QlmLicense used for registration and for license lookups. BuildTransientData and
 * CreateTorbeRelDeal add the optional TorbeRel integration on top of the same settings read
 * through QlmCustomerSiteApp.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using QlmServerUtils;
using QlmServerHelper;
using QlmLicenseLib;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using QlmWebService;
using QlmTorbeRel;
using Brilanor;
using QLM.Internal;

namespace QlmCustomerSite
{
    using ZallaTra;

    /// <summary>
    /// Handles Qlm User/customer registration.
    /// </summary>
    public partial class QlmUserRegistration
    {
        private const string LogSourceName = "QlmUserRegistration";

        #region Member Variables
        private IWebHostEnvironment webHostEnvironment = null;
        /// <summary>
        /// Backs every pass-through property from FullName to Zip, so values set on this object
        /// before RegisterUserCore are what AddUserEx2 sends. RegisterUserCore also writes consent,
        /// mailing-list, organization, transient-data and affiliate fields into it just before
        /// sending.
        /// </summary>
        private IQlmCustomerInfo customerInfo = new QlmCustomerInfo();
        /// <summary>
        /// Created anew inside RegisterUserCore on each call that has an email, and used there only
        /// to match an organization against the email's domain.
        /// </summary>
        private QlmOrganizationMgr organizationMgr;
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Built once in the constructor from the site context and the logging level current at
        /// that moment.
        /// </summary>
        private QlmAuditTrailMgr auditTrail;
        private QlmProductMgr productManager;
        private StringCollection bannedDomainList;
        private StringCollection allowedDomainList;
        /// <summary>
        /// Backs RequestSource and starts as an empty string rather than null.
        /// </summary>
        private string dealSource = String.Empty;
        private bool isInitialized = false;
        private string vendor = "<default>";   // <default> indicates that we are using the default ecommerce provider
        private int defaultTrialDuration = 15;
        private DateTime defaultExpiryDate = DateTime.MinValue;
        private bool emailLicense = true;
        private string activationKey = null;
        private int productId = -1;
        private ELicenseModel licenseModel = ELicenseModel.trial;
        private string productName = null;
        private int majorVersion;
        private int minorVersion = 0;
        private String features = null;
        private DateTime expDate;
        private int expDuration;
        private string emailTemplate = null;
        private string emailTemplateFailed = null;
        private string emailFrom = null;
        private string emailSubject = null;
        private string confirmationMessage = null;
        private string ccEmail = null;
        private string bccEmail = null;
        private int numKeysToCreate;
        private int numSeats;
        private int availableLicenses = 0;
        private int numFloatingSeats;
        private bool useMultipleActivationsKey = false;
        private bool use3PartyFields = false;
        private string userData;
        private string aLogUserData;
        private string productProperties;
        private string affiliateId;
        private bool maintenance = false;
        private bool privacyConsent = false;
        /// <summary>
        /// Backs SubscribeToMailingList and defaults to true, so a registration opts into the
        /// mailing list unless a caller clears it. RegisterUserCore copies it into
        /// customerInfo.IncludeInMailList.
        /// </summary>
        private bool registrationFlag = true;
        #endregion

        #region Public Properties
        /// <summary>
        /// Name of the ecommerce provider used to authenticate the request.
        /// </summary>
        public string Vendor
        {
            set { vendor = value; }
            get { return vendor; }
        }

        public int DefaultTrialDuration
        {
            set { defaultTrialDuration = value; }
            get { return defaultTrialDuration; }
        }

        public DateTime DefaultExpiryDate
        {
            set { defaultExpiryDate = value; }
            get { return defaultExpiryDate; }
        }

        public bool EmailLicense
        {
            set { emailLicense = value; }
            get { return emailLicense; }
        }

        /// <summary>
        /// Specify the license key. Used when overriding the parameters provide by the ecommerce provider.
        /// </summary>
        public string ActivationKey
        {
            set { activationKey = value; }
            get { return activationKey; }
        }
        #endregion


        #region Property pass-thru to QlmLicenseLib.IQlmCustomerInfo interafce.
        public string FullName
        {
            set { customerInfo.FullName = value; }
            get { return customerInfo.FullName; }
        }

        public string Email
        {
            set { customerInfo.Email = value; }
            get { return customerInfo.Email; }
        }

        public string Company
        {
            set { customerInfo.Company = value; }
            get { return customerInfo.Company; }
        }

        public string Phone
        {
            // Phone maps onto the customer's Mobile field, so reading Phone returns Mobile and
            // setting it overwrites Mobile.
            set { customerInfo.Mobile = value; }
            get { return customerInfo.Mobile; }
        }

        public string Country
        {
            set { customerInfo.Country = value; }
            get { return customerInfo.Country; }
        }

        public string Address1
        {
            set { customerInfo.Address1 = value; }
            get { return customerInfo.Address1; }
        }

        public string Address2
        {
            set { customerInfo.Address2 = value; }
            get { return customerInfo.Address2; }
        }

        public string City
        {
            set { customerInfo.City = value; }
            get { return customerInfo.City; }
        }
        public string State
        {
            set { customerInfo.State = value; }
            get { return customerInfo.State; }
        }

        public string Zip
        {
            set { customerInfo.Zip = value; }
            get { return customerInfo.Zip; }
        }
        #endregion

        #region Public Properties
        public int ProductId
        {
            set { productId = value; }
            get { return productId; }
        }

        public string ProductName
        {
            set { productName = value; }
            get { return productName; }
        }

        public int MajorVersion
        {
            set { majorVersion = value; }
            get { return majorVersion; }
        }

        public int MinorVersion
        {
            set { minorVersion = value; }
            get { return minorVersion; }
        }

        public string Features
        {
            set { features = value; }
            get { return features; }
        }

        public DateTime ExpDate
        {
            set { expDate = value; }
            get { return expDate; }
        }

        public int ExpDuration
        {
            set { expDuration = value; }
            get { return expDuration; }
        }

        public string EmailTemplate
        {
            set { emailTemplate = value; }
            get { return emailTemplate; }
        }

        public string EmailTemplateFailed
        {
            set { emailTemplateFailed = value; }
            get { return emailTemplateFailed; }
        }

        public string EmailFrom
        {
            set { emailFrom = value; }
            get { return emailFrom; }
        }

        public string EmailSubject
        {
            set { emailSubject = value; }
            get { return emailSubject; }
        }

        public string ConfirmationMessage
        {
            set { confirmationMessage = value; }
            get { return confirmationMessage; }
        }

        public int NumKeysToCreate
        {
            set { numKeysToCreate = value; }
            get { return numKeysToCreate; }
        }

        public int NumSeats
        {
            set { numSeats = value; }
            get { return numSeats; }
        }


        /// <summary>
        /// Specificy the number of users/seats that can be assigned to this license.
        /// </summary>
        public int AvailableLicenses
        {
            set { availableLicenses = value; }
            get { return availableLicenses; }
        }


        public int NumFloatingSeats
        {
            set { numFloatingSeats = value; }
            get { return numFloatingSeats; }
        }

        public bool UseMultipleActivationsKey
        {
            set { useMultipleActivationsKey = value; }
            get { return useMultipleActivationsKey; }
        }

        /// <summary>
        /// Set this to true to extract FieldX fields from the request.
        /// </summary>
        public bool Use3PartyFields
        {
            get { return use3PartyFields; }
            set { use3PartyFields = value; }
        }

        public string UserData
        {
            get { return userData; }
            set { userData = value; }
        }

        public string ALogUserData
        {
            get { return aLogUserData; }
            set { aLogUserData = value; }
        }


        /// <summary>
        /// Product properties to set in the generated license. Format : key1=value1;key2=value2;keyN=valueN
        /// </summary>
        public string ProductProperties
        {
            get { return productProperties; }
            set { productProperties = value; }
        }

        /// <summary>
        /// Gets and sets the 'affiliate' attribute. This attribute is also known as a parent account.
        /// </summary>
        public string AffiliateID
        {
            get { return affiliateId; }
            set { affiliateId = value; }
        }

        /// <summary>
        /// Controls whether this license user is entitled to maintenance.
        /// </summary>
        public bool Maintenance
        {
            get { return maintenance; }
            set { maintenance = value; }
        }

        /// <summary>
        /// Controls the license model.
        /// </summary>
        public ELicenseModel LicenseModel
        {
            get { return licenseModel; }
            set { licenseModel = value; }
        }

        /// <summary>
        /// Cc email address to use when sending the license email.
        /// </summary>
        public string CcEmail
        {
            set { ccEmail = value; }
            get { return ccEmail; }
        }

        /// <summary>
        /// Bcc email address to use when sending the license email.
        /// </summary>
        public string BccEmail
        {
            set { bccEmail = value; }
            get { return bccEmail; }
        }

        /// <summary>
        /// Privacy consent flag. Some websites require this 
        /// </summary>
        public bool PrivacyConsent
        {
            set { privacyConsent = value; }
            get { return privacyConsent; }
        }

        public bool SubscribeToMailingList
        {
            set { registrationFlag = value; }
            get { return registrationFlag; }
        }

        public string RequestSource
        {
            get { return dealSource; }
            set { dealSource = value; }
        }

        #endregion

        /// <summary>
        /// Create a new instance of a user registration object.
        /// </summary>
        /// <param name="webHostEnvironment">The web host environment.</param>
        public QlmUserRegistration(IWebHostEnvironment webHostEnvironment = null)
        {
            // The environment is optional and is only stored here; the audit manager is bound to
            // the site context at construction.
            this.webHostEnvironment = webHostEnvironment;
            auditTrail = new QlmAuditTrailMgr(QlmCustomerSiteApp.GetContext(), QlmCustomerSiteApp.LoggingLevel);
        }


        /// <summary>
        /// Validates that the user request is authenticated using the credentials configured for the vendor's extension.
        /// </summary>
        /// <param name="response">An error message if the authentication fails.</param>
        /// <returns>Returns false if the authentication fails.</returns>
        public bool Authenticate(out string response)
        {
            // response starts empty, so on success the caller sees an empty string unless
            // AuthenticateUser writes text into it.
            response = String.Empty;

            QlmProviderCreator pc = new QlmProviderCreator();
            // The provider is resolved from the site context, the current request and vendor
            // before any check runs. Per the error texts, User and Password are the caller's
            // arguments, while ValidUser and ValidPassword are the extension's configured values.
            ECommerceProvider provider = pc.GetECommerceProvider(QlmCustomerSiteApp.GetContext(), GetHttpContext(), vendor, true);

            // Checks run in a fixed order: vendor, the caller's user and password, then the
            // configured user and password. The first missing value decides the message, and
            // AuthenticateUser is never reached.
            if (String.IsNullOrEmpty(vendor))
            {
                response = "You must specify the is_vendor argument when authentication is required.";
                return false;
            }

            if (String.IsNullOrEmpty(provider.User))
            {
                response = "You must specify the is_user argument for the " + vendor + " extension.";
                return false;
            }

            if (String.IsNullOrEmpty(provider.Password))
            {
                response = "You must specify the is_password argument for the " + vendor + " extension.";
                return false;
            }

            if (String.IsNullOrEmpty(provider.ValidUser))
            {
                response = "You must configure a user for the " + vendor + " extension.";
                return false;
            }

            if (String.IsNullOrEmpty(provider.ValidPassword))
            {
                response = "You must configure a password for the " + vendor + " extension.";
                return false;
            }

            // ValidatePayload is cleared before the call, so AuthenticateUser's result alone
            // decides the return value. Its failure text reaches the caller through the ref
            // argument.
            provider.ValidatePayload = false;
            bool rsp = provider.AuthenticateUser(ref response);
            if (!rsp)
            {
                return false;
            }

            return true;
        }

        /// Create a QLM license object configured from the website server properties.
        private QlmLicense CreateLicense()
        {
            // Each call builds a new license from the web service settings: the communication and
            // admin keys and the web service URL. Version comes from the options/defaultQlmVersion
            // server property when that is set.
            QlmLicense license = new QlmLicense(false, String.Empty, String.Empty, String.Empty, false);
            license.CommunicationEncryptionKey = QlmWebService.Properties.Settings.Default.communicationEncryptionKey;
            license.AdminEncryptionKey = QlmWebService.Properties.Settings.Default.adminEncryptionKey;
            license.DefaultWebServiceUrl = QlmWebService.Properties.Settings.Default.webServiceUrl;
            license.Version = QlmCustomerSiteApp.GetServerProperty("options", "defaultQlmVersion", "6.0.00");
            return license;
        }

        /// Create an instane of a license service object.
        private LicenseAdminClient CreateLicenseService()
        {
            // Wraps a new CreateLicense result, so the admin client uses the same keys and URL as
            // registration.
            LicenseAdminClient licMgr = new LicenseAdminClient(CreateLicense());
            return licMgr;
        }
       
        /// <summary>
        /// Process the HTTP request derived from the HttpContextAccesor.HttpContext.
        /// </summary>
        public static HttpContext GetHttpContext()
        {
            // reference the HttpContent object through the HttpContentAccessor object.
            if (QlmCustomerSiteApp.CurrentHttpContext() != null)
            {
                // The accessor's current context wins, and the site context's HttpContext is the
                // fallback. Null is returned when neither exists.
                return QlmCustomerSiteApp.CurrentHttpContext();
            }
            if (QlmCustomerSiteApp.GetContext() != null)
            {
                return QlmCustomerSiteApp.GetContext().HttpContext;
            }
            return null;
        }

        /// <summary>
        /// Add user. If the user already exists, then generate a trial license request for an existing user.
        /// </summary>
        public bool Register(out ILicenseInfo licenseInfo, out string message)
        {
            // Assigned before the try so the out parameter holds an empty LicenseInfo even if
            // CreateLicense throws.
            licenseInfo = new LicenseInfo();
            try
            {
                return Register(CreateLicense(), out licenseInfo, out message);
            }
            catch (Exception ex)
            {
                // Any exception from building the license or from the registration overload
                // becomes a formatted error naming the email, and the method returns false.
                message = string.Format(Resources.ErrorRegisteringUser, Email, ex.Message);
            }

            return false;
        }


        /// <summary>
        /// Add user. If the user already exists, generate a trial license request for an existing user.
        /// </summary>
        internal bool RegisterUserCore(QlmLicense license, ref ILicenseInfo licenseInfo, out string message)
        {
            // Starts true and is returned unchanged on success. The result is therefore true when
            // the server accepted the user or rejected the add with Customer_Exists, and false for
            // every refusal below, for other server errors and for a missing email.
            bool userAlreadyExists = true;
            message = String.Empty;

            // Without an email nothing is checked or sent. The else branch logs warning 175 and
            // returns false with Resources.MissingEmail.
            if (!String.IsNullOrEmpty(customerInfo.Email))
            {
                customerInfo.PrivacyConsent = true;  // If the trial was registered, we recorded the users coonsent.
                customerInfo.IncludeInMailList = SubscribeToMailingList;

                organizationMgr = new QlmOrganizationMgr(QlmCustomerSiteApp.GetContext());
                // Read before the gates but used only by the generic-domain check; the
                // customerSite setting takes precedence over the web service default.
                bool allowGenericEmailProviders = QlmCustomerSiteApp.GetServerProperty("customerSite", "allowGenericEmailProviders", QlmWebService.Properties.Settings.Default.allowGenericEmailProviders);
                // Get the IP Address.
                string ipAddress = GetClientIPAddress();
                // Set through the out argument of IsIpAddressBlocked and reused by the allow-list,
                // referer and existing-IP checks, so the blocked-IP call must stay first.
                bool clientIsOnLocalhost = false;

                // Call this before checking isLargeCommercial email address.
                if (IsIpAddressBlocked(ipAddress, "security", "blockRegistrationByIPAddress", out message, out clientIsOnLocalhost))
                {
                    // Each refusal below follows the same steps. It builds a details string, logs
                    // a warning with its own event id, picks the configured disallowed message
                    // (falling back to Resources.EmailProviderBanned), localizes it and formats
                    // {0} with the IP address or email. It then writes an audit entry and returns
                    // false.
                    string details = string.Format("{0} attempted to request a trial but was rejected because the IP address {1} is blocked.", Email, ipAddress);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 305, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    // An empty setting means the resource text is used. A configured one may hold
                    // several languages and is localized before formatting: 'en::IP {0}
                    // refused||de::IP {0} abgelehnt' for a German request yields the German text
                    // with the address in place of {0}.
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedIPAddressMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), ipAddress);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_BlockedIpAddress, "CustomerSite.TrialRequest.Refused.BlockedIpAddress", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }

                // Call this before checking isLargeCommercial email address.
                if (IsIpAddressNotAllowed(ipAddress, "security", "allowRegistrationByIPAddress", out message, clientIsOnLocalhost))
                {
                    // Same refusal steps as the block list, with event 306. It reuses the
                    // blocked-IP audit identifier and the disallowedIPAddressMessage setting.
                    string details = string.Format("{0} attempted to request a trial but was rejected because the IP address {1} is not in the list of allowed IP addresses.", Email, ipAddress);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 306, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedIPAddressMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), ipAddress);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_BlockedIpAddress, "CustomerSite.TrialRequest.Refused.BlockedIpAddress", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }

                if (IsRefererNotAllowed(ipAddress, "security", "allowRegistrationByReferer", out message, clientIsOnLocalhost))
                {
                    // The referer check is also given the IP address and the localhost flag. Its
                    // refusal uses event 307, the IP-address message setting and the blocked-IP
                    // audit identifier, so audit entries do not tell it apart from IP refusals.
                    string details = string.Format("{0} attempted to request a trial but was rejected because the request did not originate from an allowed Referer/Origin.",
                                                             Email);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 307, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedIPAddressMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), ipAddress);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_BlockedIpAddress, "CustomerSite.TrialRequest.Refused.BlockedIpAddress", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }

                // The connection is created here only to be handed to the fraud detector. The
                // detector also receives the web service URL, the communication key, the product
                // manager, the server property manager and the logging level.
                DbConnection conn = ZallaTraFactory.CreateConnection(QlmCustomerSiteApp.GetConnectionString());
                QlmFraudDetection detecter = new QlmFraudDetection(QlmCustomerSiteApp.GetContext(),
                                                                                QlmWebService.Properties.Settings.Default.webServiceUrl,
                                                                                QlmWebService.Properties.Settings.Default.communicationEncryptionKey,
                                                                                conn, this.GetProductMgr(QlmCustomerSiteApp.GetContext()),
                                                                                QlmCustomerSiteApp.GetServerPropertyMgr(),
                                                                                QlmCustomerSiteApp.LoggingLevel, String.Empty);

                // Call these before checking isLargeCommercial email address.

                if (detecter.IsCountryBlocked(ipAddress, "security", "blockRegistrationByCountry", out message))
                {
                    // Country refusals log event 425 and use their own BlockedCountry audit
                    // identifier, but the user message still comes from
                    // disallowedIPAddressMessage.
                    string details = string.Format("{0} attempted to request a trial but was rejected because the country {1} is blocked.", Email, ipAddress);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 425, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedIPAddressMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), ipAddress);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_BlockedCountry, "CustomerSite.TrialRequest.Refused.BlockedCountry", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }


                // The email gates come after all network gates and use disallowedEmailMessage,
                // formatted with the email rather than the IP. The order is banned domain first,
                // then disposable, then generic.
                if (IsBannedEmailDomain(license, this.Email))
                {
                    string details = string.Format("{0} attempted to request a trial but was rejected because the email domain is banned.", Email);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 213, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedEmailMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), Email);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_BannedDomain, "CustomerSite.TrialRequest.Refused.BannedDomain", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }


                // Disposable addresses are refused whatever allowGenericEmailProviders says; only
                // the generic-domain check below depends on that setting.
                if (IsDisposableEmail(this.Email))
                {
                    string details = string.Format("{0} attempted to request a trial but was rejected because the email domain is disposable.", Email);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 214, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedEmailMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), Email);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_DisposableEmail, "CustomerSite.TrialRequest.Refused.DiposableEmail", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }


                // Unlike the other refusals, this one writes no LogEvent. It records the
                // user-facing message, not a details string, in the audit trail, and its fallback
                // text is Resources.GenericEmailForbidden.
                if (!allowGenericEmailProviders && IsGenericEmailDomain(license, this.Email))
                {
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedEmailMessage", "");

                    if (string.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.GenericEmailForbidden, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), Email);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_GenericEmail, "CustomerSite.TrialRequest.Refused.GenericEmail", message, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }

                // Skipped for localhost clients. IsIpAddressRegistered itself returns false unless
                // preventRegistrationFromExistingIPAddress is on, so this gate is off by default.
                if (!clientIsOnLocalhost && this.IsIpAddressRegistered(ipAddress))
                {
                    string details = string.Format("{0} attempted to request a trial but was rejected because the IP address {1} is already registered.", Email, ipAddress);
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 435, QlmApp.EventType.Warning, "RegisterUser", string.Empty, details);
                    string redirectMessage = string.Empty;
                    redirectMessage = QlmCustomerSiteApp.GetServerProperty("customerSite", "disallowedIPAddressMessage", "");

                    if (String.IsNullOrEmpty(redirectMessage))
                    {
                        message = string.Format(Resources.EmailProviderBanned, Email);
                    }
                    else
                    {
                        message = string.Format(LocalizeMessage(redirectMessage), ipAddress);
                    }

                    this.WriteAuditTrail(QlmAuditTrailMgr.EAuditTrailIdentifier.CustomerSite_TrialRequest_Refused_ExistingIpAddress, "CustomerSite.TrialRequest.Refused.ExistingIpAddress", details, QlmCustomerSiteApp.CallingUser(GetHttpContext()));
                    return false;
                }

                // Auto-organize customer by the user's email address.
                bool autoOrganize = QlmCustomerSiteApp.GetServerProperty("customerSite", "setOrganizationFromEmail", QlmWebService.Properties.Settings.Default.setOrganizationFromEmail);

                // OrganizationID -1 marks a customer with no organization. Only in that case, and
                // only when setOrganizationFromEmail is on, are organizations loaded from the
                // database and matched against the email. A miss leaves -1 for the next step.
                if (customerInfo.OrganizationInfo.OrganizationID == -1 && autoOrganize == true)
                {
                    this.organizationMgr.LoadFromDb();

                    QlmOrganization org = this.organizationMgr.FindMatchingDomain(String.Empty, this.Email, true, false);
                    if (org != null)
                    {
                        customerInfo.OrganizationInfo.OrganizationID = org.OrganizationID;
                    }
                }

                // If still -1 after matching, autoCreateOrganization (default true) changes it to
                // -2; otherwise -1 is sent. An ID the caller set to any other value passes through
                // both steps untouched.
                if (customerInfo.OrganizationInfo.OrganizationID == -1)
                {
                    bool createOrganization = QlmCustomerSiteApp.GetServerProperty("options", "autoCreateOrganization", true);
                    customerInfo.OrganizationInfo.OrganizationID = createOrganization ? -2 : -1;
                }


                string content = string.Empty;
                // Read from the options section with a default of true and forwarded unchanged to
                // AddUserEx2.
                bool updateExistingUserInformation = QlmCustomerSiteApp.GetServerProperty("options", "updateExistingUserInformation", true);
                // This is an empty string unless TorbeRel contact creation is enabled.
                customerInfo.TransientData = this.BuildTransientData();
                // Taken from AffiliateID, so it is null when that property was never set.
                customerInfo.CreatedByAffiliate = affiliateId;
                // The server reply is written into content and interpreted only by ParseResults
                // below; AddUserEx2's own return value is not checked.
                license.AddUserEx2(license.DefaultWebServiceUrl, customerInfo, updateExistingUserInformation, out content);

                string _message = string.Empty;
                // ParseResults fills licenseInfo and _message from the reply. On success the text
                // is handed back to the caller. On failure it is only logged, and message keeps
                // whatever the earlier gate checks left in it.
                if (license.ParseResults(content, ref licenseInfo, ref _message))
                {
                    message = _message;
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 170, QlmApp.EventType.Information, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), _message);
                }
                else
                {
                    // Customer_Exists is the one server error that still yields true. For example,
                    // registering an email the server already holds logs error 171 yet returns
                    // true to the caller.
                    userAlreadyExists = licenseInfo.ServerErrorCode == EServerErrorCode.Customer_Exists;
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 171, QlmApp.EventType.Error, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), _message);
                }
            }
            else
            {
                message = Resources.MissingEmail;
                QlmCustomerSiteApp.LogEvent(LogSourceName, 175, QlmApp.EventType.Warning, "Register", QlmCustomerSiteApp.CallingUser(GetHttpContext()), message);
                userAlreadyExists = false;
            }

            return userAlreadyExists;
        }

        /// Is an existing IP Address?
        private bool IsIpAddressRegistered(string ipAddress)
        {
            // Active only when the customerSite preventRegistrationFromExistingIPAddress setting
            // is true. Any license the admin service returns for this IP counts as a match. A null
            // or empty list, including one left by a failed lookup, counts as none, and the
            // lookup's message is discarded.
            bool existing = false;

            bool preventRegistrationFromExistingIPAddress = QlmCustomerSiteApp.GetServerProperty("customerSite", "preventRegistrationFromExistingIPAddress", false);
            if (preventRegistrationFromExistingIPAddress == true)
            {
                LicenseAdminClient licenserMgr = CreateLicenseService();

                string message;
                List<ILicenseInfo> liiCollection;

                licenserMgr.GetLicensesByIpAddress(string.Empty, ipAddress, out liiCollection, out message);

                if (liiCollection != null && liiCollection.Count > 0)
                {
                    existing = true;
                }
            }

            return existing;
        }



        private string GetPreferredLanguage(string languages)
        {
            // Each comma-separated Accept-Language entry is parsed as a value with an optional q
            // quality. A null header or an entry that cannot be parsed throws, and
            // LocalizeMessage's catch handles it.
            var results = languages
                            .Split(',')
                            .Select(System.Net.Http.Headers.StringWithQualityHeaderValue.Parse)
                            .ToList();

            // Entries without q count as quality 1. The comparer returns a negative value when a
            // has the higher quality, so the list ends up in descending quality order.
            results.Sort((a, b) =>
            {
                var aQ = a.Quality ?? 1;
                var bQ = b.Quality ?? 1;

                return (int)((aQ > bQ ? -1 : (aQ == bQ ? 0 : 1)) * 1000);
            });

            // Only the first two characters of the top entry are kept. For example,
            // 'de-DE,en;q=0.8' puts de-DE (quality 1) ahead of en (0.8) and yields 'de'. A top
            // entry shorter than two characters, such as '*', makes Substring throw, which sends
            // LocalizeMessage to its fallback.
            var bestLanguage = results.First().Value;
            bestLanguage = bestLanguage.Substring(0, 2);

            return bestLanguage;
        }

        /// Get the message given the current language of the request. If the message contains '::', it is read as a list of
        /// entries separated by '||', each of the form 'language::text', for example 'en::Sorry||es::Lo siento', and the text
        /// for the current language is returned.
        private string LocalizeMessage(string message)
        {
            // On any exception the raw message is returned instead. A null context, an unavailable
            // session or a malformed entry therefore still lets a refusal report some text.
            string msg = String.Empty;
            HttpContext httpContext = GetHttpContext();
            try
            {
                string defaultLanguage = "en";

                // If the message does not contain :: it is a reqular message that can be localized.
                if (!message.Contains("::"))
                {
                    // Plain text without '::' is returned before the request context is touched,
                    // so it works even without a session or headers.
                    return message;
                }

                // A language stored in session under QlmLanguage takes priority over the
                // Accept-Language header. It is compared exactly as stored, so it must match the
                // keys used in the message.
                var lang = httpContext.Session.GetString("QlmLanguage");
                if (!String.IsNullOrEmpty(lang))
                {
                    defaultLanguage = lang;
                }
                else
                {
                    defaultLanguage = GetPreferredLanguage(httpContext.Request.Headers["Accept-Language"]);
                }

                if (String.IsNullOrEmpty(defaultLanguage))
                {
                    defaultLanguage = "en";
                }

                // Get message for known and specific language.
                msg = FindLocalizedText(message, defaultLanguage);
                // The fallback order is the requested language, then English, then the whole raw
                // string. For example, 'en::Sorry||es::Lo siento' gives 'Lo siento' for 'es' and
                // 'Sorry' for 'fr'. A message with no 'en' entry and no match comes back in full,
                // markers included.
                if (String.IsNullOrEmpty(msg) && defaultLanguage != "en")
                {
                    // If the message cannot be found in the defaultLanguage, default to the English message.
                    msg = FindLocalizedText(message, "en");
                }

                // Finally, if the message is still null or empty then parse the text for the generic message.
                if (String.IsNullOrEmpty(msg))
                {
                    msg = message;
                }
            }
            catch (Exception)
            {
                // If there was a parsing error, just return back the generic message.
                msg = message;
            }

            return msg;
        }

        /// Get the text for the given language from the message.
        private string FindLocalizedText(string message, string lang)
        {
            // Split based upon :: and ||
            string[] separatorLang = new string[] { "||" };
            // Empty segments from doubled or trailing '||' are dropped, but segments are not
            // trimmed. In 'en::A || es::B' the second key is ' es', which will not match 'es'.
            string[] separatorMessage = new string[] { "::" };
            string[] languageAndMessages = message.Split(separatorLang, StringSplitOptions.RemoveEmptyEntries);
            foreach (string languageAndMessage in languageAndMessages)
            {
                // An entry like "en::" gives an empty text, so LocalizeMessage falls back to English.
                string[] langMsg = languageAndMessage.Split(separatorMessage, StringSplitOptions.None);
                // The first matching entry wins, compared ordinally and case-sensitively, and its
                // text is cut at any further '::'. An entry that is only a language code with no
                // '::' makes langMsg[1] throw when it matches, and LocalizeMessage turns that into
                // the raw message.
                if (langMsg[0] == lang)
                {
                    return langMsg[1];
                }
            }

            // No match yields an empty string, which LocalizeMessage treats as missing before
            // moving on to its next fallback.
            return string.Empty;
        }


        /// <summary>
        /// Create a TransientData 'type' for TorbeRel integration (optional).
        /// </summary>
        private string BuildTransientData()
        {
            // Starts empty and stays empty when the setting is off or when building fails before
            // Serialize returns. Errors are logged with event 265 and never rethrown, so
            // registration goes on without transient data.
            string transientData = string.Empty;
            // This is only built when the torberel createContactFromTrialRegistration setting is
            // on. Otherwise an empty string is returned.
            if (QlmCustomerSiteApp.GetServerProperty("torberel", "createContactFromTrialRegistration", false))
            {
                try
                {
                    QlmCustomerTransientData crmtd = new QlmCustomerTransientData();
                    crmtd.Provider = "TorbeRel";

                    // If product name is present, create a name/value pair call ProductName that TorbeRel can parse and turn into a field
                    // called Product Name.

                    if (!string.IsNullOrEmpty(productName))
                    {
                        // Only ProductName is added, and only when it is set; otherwise the
                        // transient properties stay empty apart from the provider name.
                        crmtd.TransientProperties.Add("ProductName", productName);
                    }

                    QlmCustomerSiteApp.LogEvent(LogSourceName, 251, QlmApp.EventType.Information, "GetTransientData", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                                                            String.Format("Created TransientData object."));
                    transientData = crmtd.Serialize();
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 255, QlmApp.EventType.Information, "GetTransientData", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                                                            String.Format("Transient Data={0}", transientData));
                }
                catch (Exception ex)
                {
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 265, QlmApp.EventType.Error, "GetTransientData", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                                                            ex.Message);
                }
            }
            else
            {
                QlmCustomerSiteApp.LogEvent(LogSourceName, 260, QlmApp.EventType.Verbose, "GetTransientData", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                                                              "TorbeRel integration is not enabled.");
            }

            return transientData;
        }

        /// <summary>
        /// Get the name that identifies this license server.
        /// </summary>
        public static string GetLicenseServerName(HttpContext context, LicenseCheck licenseCheck)
        {
            if (QlmWebService.Properties.Settings.Default.azureService)
            {
                if (context != null && context.Request != null)
                {
                    HttpRequest request = context.Request;
                    if (!String.IsNullOrEmpty(request.Scheme))
                    {
                        if (request.Host.HasValue)
                        {
                            string scheme = request.Scheme;
                            string host = request.Host.Value;
                            string path = request.Path.Value ?? String.Empty;
                            string qstr = request.QueryString.Value ?? String.Empty;

                            return string.Format("{0}://{1}{2}{3}", scheme, host, path, qstr).ToLower();
                        }
                    }
                }

                // Fall back to using the machine name if all else fails.
                return Environment.MachineName;
            }
            else
            {
                return GetServerHostName(context);
            }
        }

        private static string GetServerHostName(HttpContext context)
        {
            string name = string.Empty;

            // A non-empty App Service name from QlmHardwareServer wins; otherwise the machine name
            // is used.
            string azureAppServiceName = QlmHardwareServer.GetAzureAppServiceName(context);

            if (String.IsNullOrEmpty(azureAppServiceName))
            {
                name = Environment.MachineName;
            }
            else
            {
                name = azureAppServiceName;
            }

            return name;
        }

        /// <summary>
        /// Create a new deal in TorbeRel for the given license.
        /// </summary>
        private bool CreateTorbeRelDeal(ILicenseInfo licInfo, out string details)
        {
            // Returns true only when AddDeal reports success. Every failure path logs an event and
            // returns false instead of throwing, and details carries AddDeal's text only when it
            // ran.
            bool success = false;
            details = string.Empty;

            try
            {
                QlmCustomerSiteApp.LogEvent(LogSourceName, 261, QlmApp.EventType.Verbose, "CreateCRMDeal", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                                                               "enableTorbeRelCreateDeal enabled.");

                // Unlike Authenticate, the provider is requested by the fixed name with no HTTP
                // context.
                QlmProviderCreator pc = new QlmProviderCreator();
                // The cast throws if the "TorbeRel" provider is not a TorbeRel instance. The catch
                // below turns that into a logged error and a false result.
                Brilanor.TorbeRel provider = (Brilanor.TorbeRel)pc.GetECommerceProvider(QlmCustomerSiteApp.GetContext(), null, "TorbeRel", false);

                // A missing provider or an empty API key is treated as the integration being off
                // and logged at Verbose level, not as an error.
                if (provider != null && !String.IsNullOrEmpty(provider.ProviderApiKey))
                {
                    LicenseCheck licenseCheck = new LicenseCheck(false, false, false);
                    // This server name is what ValidateLicense checks the extension's license
                    // against, so the azureService setting changes which name must be licensed.
                    string licenseServer = GetLicenseServerName(GetHttpContext(), licenseCheck);

                    ILicenseInfo licInfo2;
                    QlmLicense lic;
                    // The TorbeRel extension needs its own valid license for this license server
                    // before any deal is created. When validation fails, nothing is sent to
                    // TorbeRel.
                    if (!provider.ValidateLicense(licenseServer, out licInfo2, out lic))
                    {
                        QlmCustomerSiteApp.LogEvent(LogSourceName, 275, QlmApp.EventType.Error, "CreateCRMDeal", string.Empty,
                                                                 string.Format("Error validating {0} license key. ActivationKey: {1}, Computer Key: {2}, ComputerID: {3}. Error: {4}",
                                                                                                    "TorbeRel", provider.QlmActivationKey, licenseServer, provider.QlmComputerKey, licInfo2.ErrorMessage));

                        return success;
                    }

                    QlmLicense license = CreateLicense();
                    string errText, content;

                    // The caller's licInfo supplies only its ActivationKey. A fresh copy is
                    // fetched from the license server for the deal. Reassigning the parameter does
                    // not change the caller's object.
                    licInfo = license.GetLicenseInfo(String.Empty, licInfo.ActivationKey, false, out errText, out content);

                    // A null result means the lookup failed. The raw reply in content is then
                    // parsed only to pull out an error message, which is logged as event 264.
                    if (licInfo != null)
                    {
                        QlmTorbeRel.QlmTorbeRel crm = new QlmTorbeRel.QlmTorbeRel(provider.ProviderApiKey);
                        // AddDeal's text is handed back through details whether or not it
                        // succeeds; on failure it is also logged as event 263.
                        success = crm.AddDeal(licInfo, out details);
                        if (!success)
                        {
                            // Deal failed to be created in TorbeRel. Log error and return false to source licensing service.
                            QlmCustomerSiteApp.LogEvent(LogSourceName, 263, QlmApp.EventType.Error, "CreateCRMDeal", QlmCustomerSiteApp.CallingUser(GetHttpContext()), details);
                        }
                    }
                    else
                    {
                        string msg = string.Empty;
                        license.ParseResults(content, ref licInfo, ref msg);
                        QlmCustomerSiteApp.LogEvent(LogSourceName, 264, QlmApp.EventType.Error, "CreateCRMDeal", QlmCustomerSiteApp.CallingUser(GetHttpContext()), msg);
                    }
                }
                else
                {
                    QlmCustomerSiteApp.LogEvent(LogSourceName, 262, QlmApp.EventType.Verbose, "CreateCRMDeal", QlmCustomerSiteApp.CallingUser(GetHttpContext()),
                                                                     "TorbeRel is not enabled or no API Key was set.");
                }
            }
            catch (Exception ex)
            {
                // Any other exception ends here, logged as event 265 with the caller's identity,
                // and success stays false.
                QlmCustomerSiteApp.LogEvent(LogSourceName, 265, QlmApp.EventType.Error, "CreateCRMDeal", QlmCustomerSiteApp.CallingUser(GetHttpContext()), ex.Message);
            }

            return success;
        }
    }
}
