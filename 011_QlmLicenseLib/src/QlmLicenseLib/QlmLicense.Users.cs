/*
 * Registers and updates customers and organizations on a license server. The many-parameter
 * overloads build or forward their data into AddUserEx3, UpdateUserEx2, UpdateUserEx3 or
 * AddOrganization, and those methods do the work. Each one first runs the restriction and feature
 * checks, then encrypts the identifying email with wsUtils. It then calls a REST helper on the
 * converted global URL when IsNetworkAvailable returns true, and otherwise calls the SOAP
 * QlmService on the original URL. A WebException becomes an error message in response, and the add
 * methods then parse response to produce their boolean result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Runtime.Versioning;

using QlmLicenseLib.QlmWebService;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Forwards to AddUserEx with an empty affiliate ID and updateIfExists set to true.
        /// </summary>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile,
                customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP,
                customerNotes, includeInMailList, string.Empty, true, out response);
        }

        /// <summary>
        /// Packs the loose fields into a QlmCustomerInfo and lets AddUserEx2 do the rest. The
        /// boolean that AddUserEx2 returns is dropped, so callers of this overload see only
        /// response.
        /// </summary>
        public void AddUserEx(string webServiceUrl, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID,
            bool updateIfExists, out string response)
        {
            QlmCustomerInfo customerInfo;
            // The constructor takes its arguments in its own order (state, country, IP, zip, then
            // city), not in this method's parameter order, so keep that order when editing this
            // call.
            customerInfo = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax,
                customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip,
                customerCity, customerNotes, affiliateID, "", includeInMailList, false, -1,
                string.Empty, string.Empty, string.Empty, string.Empty);
            AddUserEx2(webServiceUrl, customerInfo, updateIfExists, out response);
        }

        /// <summary>
        /// Same as AddUserEx3 with createUserAccount set to false.
        /// </summary>
        public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
        {
            return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
        }

        /// <summary>
        /// Returns true only when the server's response parses as a successful operation. Whatever
        /// happens on the way, response holds either the server's reply, an error message, or an
        /// empty string.
        /// </summary>
        public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
        {
            bool result = false;
            response = string.Empty;

            // Both checks run outside the try blocks, so anything they throw reaches the caller
            // directly.
            ValidateLicenseProviderIsNotRestricted();
            CheckProductFeatureForWebAPIs(webServiceUrl);

            try
            {
                // The email is encrypted once here and used on both paths. It is set on objects
                // built in this method, never on the caller's customerInfo.
                var sEmail = wsUtils.Encrypt(customerInfo.Email, wsUtils.encryptionKey, encryptionEncoding);

                // When this returns true, the call goes to the REST endpoint through the converted
                // URL. Otherwise the SOAP service is used with the URL as given.
                var isNetworkAvailable = IsNetworkAvailable(webServiceUrl);
                if (isNetworkAvailable)
                {
                    var qlmCustomerInfo = new QlmCustomerInfo(customerInfo);
                    qlmCustomerInfo.EncryptedEmail = sEmail;
                    response = AddUserRest(ConvertWebService2GlobalWebServiceUrl(webServiceUrl), qlmCustomerInfo, updateIfExists, createUserAccount);
                }
                else
                {
                    QlmAspService.QlmCustomerInfo ci = ConvertCustomerInfo(customerInfo);
                    ci.EncryptedEmail = sEmail;

                    QlmWebService.QlmService q = GetService(webServiceUrl, GetProxy(), enableSoapExtension);
                    try
                    {
                        // Reading .Result blocks until the SOAP call completes, and a faulted call
                        // surfaces as an AggregateException rather than as the inner exception.
                        response = q.AddUserEx3Async(QlmWebServiceUtils.soapExtension, ci, updateIfExists, createUserAccount).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException with this exact HResult triggers the older
                        // AddUserEx2 operation. Any other AggregateException is swallowed and
                        // leaves response empty. The fallback sends the fields one by one with the
                        // encrypted email in the email slot, and it has no createUserAccount
                        // argument.
                        if (ex.HResult == -2146233088)
                        {
                            response = q.AddUserEx2Async(QlmWebServiceUtils.soapExtension, customerInfo.Name, sEmail,
                                customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile, customerInfo.Company,
                                customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                                customerInfo.Zip, customerInfo.Country, customerInfo.IP, customerInfo.Notes,
                                customerInfo.IncludeInMailList, customerInfo.AffiliateID, updateIfExists, customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // Execution continues after this catch, so the error text is also run through the
                // success check below, which decides the result.
                response = GetServerConnectionErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            try
            {
                string errMsg = string.Empty;
                // errMsg is not used further. Whether result becomes true depends only on how
                // Reports reads customerInfo and response.
                if (Reports.IsReportOperationSuccessful(customerInfo, response, out errMsg))
                {
                    result = true;
                }
            }
            catch (System.Net.WebException ex)
            {
                // A WebException raised while checking the response replaces response with
                // connection error text, and result stays false.
                response = GetServerConnectionErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            return result; 
        }

        /// <summary>
        /// Forwards to UpdateUserEx with an empty affiliate ID.
        /// </summary>
        public void UpdateUser(string webServiceUrl,
            string previousEmail, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany,
                customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList,
                string.Empty, out response);
        }

        /// <summary>
        /// Forwards to UpdateUserEx2 with privacyConsent set to false.
        /// </summary>
        public void UpdateUserEx(string webServiceUrl,
            string previousEmail, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            string affiliateID, out string response)
        {
            UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany,
                customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList,
                affiliateID, false, out response);
        }

        public void UpdateUserEx2(string webServiceUrl,
            string previousEmail, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            string affiliateID, bool privacyConsent, out string response)
        {
            // response starts empty, so a caller still gets a defined string if no branch assigns
            // one.
            response = string.Empty;
            ValidateLicenseProviderIsNotRestricted();
            CheckProductFeatureForWebAPIs(webServiceUrl);

            try
            {
                // The previous email, encrypted, identifies the record to update. The new
                // customerEmail is passed as a plain field among the others.
                var e_email = wsUtils.Encrypt(previousEmail, wsUtils.encryptionKey, encryptionEncoding);

                var isNetworkAvailable = IsNetworkAvailable(webServiceUrl);
                if (isNetworkAvailable)
                {
                    // Both paths call the privacy-consent update operation, and this method has no
                    // older-operation fallback. Because only WebException is caught, an
                    // AggregateException from .Result on the SOAP path reaches the caller.
                    response = UpdatePrivacyConsentExRest(ConvertWebService2GlobalWebServiceUrl(webServiceUrl), e_email, customerName, customerEmail,
                        customerPhone, customerFax, customerMobile, customerCompany,
                        customerAddress1, customerAddress2, customerCity, customerState,
                        customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
                else
                {
                    QlmWebService.QlmService q = GetService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = q.UpdatePrivacyConsentExAsync(QlmWebServiceUtils.soapExtension, e_email, customerName, customerEmail,
                        customerPhone, customerFax, customerMobile, customerCompany,
                        customerAddress1, customerAddress2, customerCity, customerState,
                        customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetServerConnectionErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as UpdateUserEx2, but it takes the fields from an IQlmCustomerInfo and also
        /// sends CustomData. CustomData must be non-null, or the ToString call throws a
        /// NullReferenceException before any request is made.
        /// </summary>
        public void UpdateUserEx3(string webServiceUrl,
            string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            ValidateLicenseProviderIsNotRestricted();
            CheckProductFeatureForWebAPIs(webServiceUrl);

            try
            {
                var e_email = wsUtils.Encrypt(previousEmail, wsUtils.encryptionKey, encryptionEncoding);

                var isNetworkAvailable = IsNetworkAvailable(webServiceUrl);
                if (isNetworkAvailable)
                {
                    response = UpdateUserRest(ConvertWebService2GlobalWebServiceUrl(webServiceUrl), e_email,
                        customerInfo.Name, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
                        customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                        customerInfo.Zip, customerInfo.Country, customerInfo.IP, customerInfo.Notes, customerInfo.IncludeInMailList,
                        customerInfo.AffiliateID, customerInfo.PrivacyConsent, customerInfo.CustomData.ToString());
                    // Returning here keeps the SOAP block below from running after a REST update.
                    return;
                }

                QlmWebService.QlmService q = GetService(webServiceUrl, GetProxy(), enableSoapExtension);
                try
                {
                    // This newer SOAP operation sends CustomData along with the fields used by the
                    // privacy-consent call.
                    response = q.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension, e_email,
                        customerInfo.Name, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
                        customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                        customerInfo.Zip, customerInfo.Country, customerInfo.IP, customerInfo.Notes, customerInfo.IncludeInMailList,
                        customerInfo.AffiliateID, customerInfo.PrivacyConsent, customerInfo.CustomData.ToString()).Result.response;
                }
                catch (AggregateException ex)
                {
                    // If the newer SOAP operation fails with this HResult, the update is retried
                    // through the privacy-consent operation, which carries no CustomData, so
                    // custom data is not sent on this path. Other AggregateExceptions are
                    // swallowed and leave response empty.
                    if (ex.HResult == -2146233088)
                    {
                        response = q.UpdatePrivacyConsentExAsync(QlmWebServiceUtils.soapExtension, e_email,
                            customerInfo.Name, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
                            customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                            customerInfo.Zip, customerInfo.Country, customerInfo.IP, customerInfo.Notes, customerInfo.IncludeInMailList,
                            customerInfo.AffiliateID, customerInfo.PrivacyConsent).Result.response;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetServerConnectionErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Adds an organization and returns true when the response parses as successful. On success
        /// it may also write the server-assigned ID back into the caller's orgInfo.
        /// </summary>
        public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            bool bResult = false;
            response = string.Empty;

            ValidateLicenseProviderIsNotRestricted();
            // Uses the organization feature check instead of the web API check that the user
            // methods use.
            CheckProductFeatureForOrganizations(webServiceUrl);

            try
            {
                // xo and its encrypted admin email are prepared before the path is chosen, but
                // only the SOAP branch sends xo. The REST branch builds its own
                // QlmOrganizationInfo with the same encrypted email.
                QlmAspService.QlmOrganizationInfo xo = QlmWebServiceUtils.ConvertOrganizationInfo(orgInfo);
                var encrKey = wsUtils.Encrypt(orgInfo.AdminEmail, wsUtils.encryptionKey, encryptionEncoding);
                xo.EncryptedEmail = encrKey;

                var isNetworkAvailable = IsNetworkAvailable(webServiceUrl);
                if (isNetworkAvailable)
                {
                    var qlmOrgInfo = new QlmOrganizationInfo(orgInfo);
                    qlmOrgInfo.EncryptedEmail = encrKey;
                    response = AddOrganizationRest(ConvertWebService2GlobalWebServiceUrl(webServiceUrl), qlmOrgInfo);
                }
                else
                {
                    QlmWebService.QlmService q = GetService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = q.AddOrganizationExAsync(QlmWebServiceUtils.soapExtension, xo).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetServerConnectionErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            try
            {
                string errMsg = string.Empty;
                // This LicenseInfo is replaced by the out argument of
                // IsWebServiceOperationSuccessful, which fills licInfo from response.
                ILicenseInfo licInfo = new LicenseInfo();
                if (IsWebServiceOperationSuccessful(response, out licInfo, out errMsg))
                {
                    // When the parsed OrganizationID is -1, orgInfo.ID keeps its old value. Any
                    // other ID overwrites it, for example 42 from the response becomes orgInfo.ID
                    // = 42.
                    if (licInfo.OrganizationID != -1)
                    {
                        orgInfo.ID = licInfo.OrganizationID;
                    }
                    bResult = true;
                }
            }
            catch (System.Net.WebException ex)
            {
                // As in AddUserEx3, a WebException while parsing replaces response with error text
                // and leaves bResult false.
                response = GetServerConnectionErrorMessage(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            return bResult;
        }

        #endregion
    }
}
