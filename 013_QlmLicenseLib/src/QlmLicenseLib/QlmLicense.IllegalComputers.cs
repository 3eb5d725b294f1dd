/*
 * Client-side calls to the license server for deleting license history entries, activating a
 * license, fetching a license file, deleting or resolving blocked computers, and registering
 * customers. Each server call runs in the same order: PrepareWebServiceCall, then
 * RegisterWebServiceUrl, then a key or id is encrypted with the company key where the server
 * expects it. IsRestServiceUrl then chooses between a REST helper, which gets the URL without its
 * protocol, and a SOAP proxy from GetWebService. A WebException becomes a readable message in the
 * out response. The delete and resolve methods return whether ParseResult accepts that response;
 * activation and license-file methods return true once the call finishes, leaving the response for
 * the caller to read.
 */
#region

using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Serialization;

#endregion

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region delegates

        #endregion

        #region IQlmLicense Members

        #region Webservice Methods

        /// <summary>
        /// Removes a license key from the server's history for the given computer. Returns true
        /// only when ParseResult accepts the server's reply; otherwise the reply or error text is
        /// left in response.
        /// </summary>
        public bool DeleteLicenseFromHistory(string webServiceUrl, string activationKey, string computerID,
            out string response)
        {
            // Stays false unless ParseResult succeeds below, including when a WebException message
            // replaced the reply.
            var result = false;
            var aReturnCode = string.Empty;
            var aReturnMessage = string.Empty;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            try
            {
                // Removes every occurrence of QlmKeyDashMask, so the key is sent without that
                // separator in both the REST and SOAP branches.
                activationKey = activationKey.Replace(QlmLicense.QlmKeyDashMask, string.Empty);

                var aCompanyKey = wsUtils.GetCompanyKey();
                // The key is encrypted with the company key and encryptionEncoding; both branches
                // send only this encrypted value, not the plain key.
                var encryptedKey = wsUtils.Encrypt(activationKey, aCompanyKey, encryptionEncoding);

                if (IsRestServiceUrl(webServiceUrl))
                {
                    // RemoveProtocol strips the scheme before the REST helper is called, while the
                    // SOAP branch keeps the full URL.
                    response = DeleteLicenseFromHistoryRest(RemoveProtocol(webServiceUrl), encryptedKey,
                        computerID);
                }
                else
                {
                    var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);
                    // Result waits synchronously for the SOAP task, and the inner result string is
                    // the raw server reply.
                    response =
                        service.DeleteLicenseFromHistory(QlmWebServiceUtils.soapExtension, encryptedKey, computerID)
                            .Result.result;
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (WebException ex)
            {
                // Only WebException is caught here; the friendly text becomes the response and
                // then goes through ParseResult like any reply.
                response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex, webServiceUrl);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            // The context read here is replaced by the out argument of ParseResult, so the shared
            // context value itself is not passed in.
            var ctx = LicenseInfo.GetSharedContext();

            // aReturnCode receives the server's return code, but only the boolean outcome reaches
            // the caller.
            if (ParseResult(response, out ctx, out aReturnCode))
                result = true;

            return result;
        }

        /// <summary>
        ///     Removes a license key from the list of purchased keys. This only works if the key has not been activated on a
        ///     computer. If previously activated, use DeleteActivation.
        /// </summary>
        /// <param name="webServiceUrl">A reference to the license service.</param>
        /// <param name="activationKey">A reference to the license key.</param>
        /// <param name="response">Any result from the request.</param>
        /// <returns></returns>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID,
            int licenseID, out string response)
        {
            // Same flow as DeleteLicenseFromHistory, with licenseID added to pick the history
            // entry; result stays false unless ParseResult succeeds.
            var result = false;
            var aReturnCode = string.Empty;
            var aReturnMessage = string.Empty;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            try
            {
                // Removes the dash mask so the server receives the key without that separator.
                activationKey = activationKey.Replace(QlmLicense.QlmKeyDashMask, string.Empty);

                var aCompanyKey = wsUtils.GetCompanyKey();
                // Both the REST and SOAP branches below send this encrypted key rather than the
                // plain key.
                var encryptedKey = wsUtils.Encrypt(activationKey, aCompanyKey, encryptionEncoding);

                if (IsRestServiceUrl(webServiceUrl))
                {
                    // licenseID is forwarded unchanged to both the REST helper and the SOAP proxy.
                    response = DeleteLicenseFromHistoryExRest(RemoveProtocol(webServiceUrl), encryptedKey,
                        computerID, licenseID);
                }
                else
                {
                    var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);
                    // Blocks on the SOAP task and takes its inner result string as the raw reply.
                    response =
                        service.DeleteLicenseFromHistoryEx(QlmWebServiceUtils.soapExtension, encryptedKey,
                            computerID, licenseID).Result.result;
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (WebException ex)
            {
                // A network failure is turned into readable text that is still parsed below, so it
                // yields false.
                response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex, webServiceUrl);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            var ctx = LicenseInfo.GetSharedContext();

            // Only ParseResult decides the return value; the return code it produces is discarded.
            if (ParseResult(response, out ctx, out aReturnCode))
                result = true;

            return result;
        }

        /// <summary>
        ///     Web service to activate a license.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="email"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="computerName"></param>
        /// <param name="qlmVersion"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email,
            string computerKey, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            // Returns true as soon as either transport finishes without a WebException; whether
            // activation succeeded has to be read from response.
            var result = false;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            try
            {
                var encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.GetCompanyKey(), encryptionEncoding);

                if (IsRestServiceUrl(webServiceUrl))
                {
                    // The REST call adds the client IP, machine name and logged-in user name from
                    // local helpers, followed by two true flags.
                    response = ValidateAndActivateLicenseRest(RemoveProtocol(webServiceUrl),
                        activationKey, computerKey, computerID, computerName, qlmVersion, userData1,
                        affiliateID, email, GetUserIP(), GetMachineName(),
                        GetLoggedInUserName(), true, true);
                }
                else
                {
                    var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);
                    // The SOAP reply is passed through QlmResultObject.Deserialize so both
                    // branches leave the same string form in response.
                    response = QlmResultObject.Deserialize(service.ValidateAndActivateLicenseEx(
                        activationKey, computerKey, computerID, computerName, qlmVersion, userData1,
                        affiliateID, email, GetUserIP(), GetMachineName(),
                        GetLoggedInUserName(), true,
                        true));
                }

                // Reached only when no exception was thrown, so true here means the server
                // answered, not that the license is valid.
                result = true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (WebException ex)
            {
                // On a WebException result stays false and response holds the friendly error text
                // instead of server output.
                response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex, webServiceUrl);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <summary>
        ///     Web service to activate a license + log additional user data up to 200 characters.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="email"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="computerName"></param>
        /// <param name="qlmVersion"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email,
            string computerKey, string computerID, string computerName, string qlmVersion,
            string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
        {
            // Same contract as ValidateAndActivateLicenseOnServer: true means the call completed,
            // and the server's verdict is in response.
            var result = false;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            try
            {
                var encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.GetCompanyKey(), encryptionEncoding);

                if (IsRestServiceUrl(webServiceUrl))
                {
                    // aLogUserData1 is passed right after userData1; the summary above limits this
                    // extra user data to 200 characters.
                    response = ValidateAndActivateLicenseExRest(RemoveProtocol(webServiceUrl), activationKey,
                        computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1,
                        affiliateID, email, GetUserIP(), GetMachineName(),
                        GetLoggedInUserName(), true,
                        true);
                }
                else
                {
                    var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);

                    // Same argument list as the REST branch, with the SOAP reply deserialized into
                    // the response string.
                    response = QlmResultObject.Deserialize(service.ValidateAndActivateLicenseEx(activationKey,
                        computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1,
                        affiliateID, email, GetUserIP(), GetMachineName(),
                        GetLoggedInUserName(), true, true));
                }

                // Set only after a call returns without throwing, so a server-side rejection still
                // yields true.
                result = true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (WebException ex)
            {
                response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex, webServiceUrl);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <summary>
        ///     Web service to return a license string from the activation key + computer key.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey,
            string computerID, out string response)
        {
            // Asks the server for a license string built from the activation key and computer key;
            // true only means the request completed.
            var result = false;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            try
            {
                var encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.GetCompanyKey(), encryptionEncoding);

                if (IsRestServiceUrl(webServiceUrl))
                {
                    // Passes the client IP, machine name and logged-in user name with two true
                    // flags, the same extras the activation calls send.
                    response = GetLicenseFileRest(RemoveProtocol(webServiceUrl), activationKey,
                        computerKey, computerID, GetUserIP(), GetMachineName(),
                        GetLoggedInUserName(), true, true);
                }
                else
                {
                    var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);

                    // Uses the Ex form of the SOAP method and deserializes its reply so the caller
                    // gets one string format from either transport.
                    response = QlmResultObject.Deserialize(service.GetLicenseFileEx(
                        activationKey, computerKey, computerID, GetUserIP(), GetMachineName(),
                        GetLoggedInUserName(), true, true));
                }

                // The license content or a server error both end up in response; the caller must
                // tell them apart.
                result = true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (WebException ex)
            {
                // A WebException leaves result false with readable error text in response.
                response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex, webServiceUrl);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <summary>
        ///     Deletes and illegal computer. (Admin only)
        /// </summary>
        /// <param name="webServiceUrl">A reference to the license service.</param>
        /// <param name="id">ID of the computer to delete.</param>
        /// <param name="response">Any result from the request.</param>
        /// <returns></returns>
        public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
        {
            // Returns true only when ParseResult accepts the reply; parse exceptions are turned
            // into a formatted message instead of thrown.
            var result = false;
            string aReturnCode;
            var aReturnMessage = string.Empty;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            // The numeric id is turned into text with ToString and encrypted with the company key
            // before it is sent. This step runs outside any try block, so an exception here leaves
            // the method.
            var encryptedId = wsUtils.Encrypt(id.ToString(), wsUtils.GetCompanyKey(),
                encryptionEncoding);

            if (IsRestServiceUrl(webServiceUrl))
            {
                // Only the SOAP branch below is inside a WebException handler; an exception from
                // this REST call is not caught in this method.
                response = DeleteIllegalComputerRest(RemoveProtocol(webServiceUrl), encryptedId);
            }
            else
            {
                try
                {
                    var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);
                    // Waits synchronously for the SOAP task and takes its inner result string.
                    response =
                        service.DeleteIllegalComputer(QlmWebServiceUtils.soapExtension, encryptedId).Result.result;
                }
#pragma warning disable CA1031 // Do not catch general exception types
                catch (WebException ex)
                {
                    // The friendly network-error text takes the reply's place and is then parsed
                    // like a normal reply, giving false.
                    response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex, webServiceUrl);
                }
#pragma warning restore CA1031 // Do not catch general exception types
            }

            // ParseResult runs inside a catch-all so that a malformed reply yields false and a
            // message rather than an exception.
            try
            {
                var ctx = LicenseInfo.GetSharedContext();
                if (ParseResult(response, out ctx, out aReturnCode))
                    result = true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                // Builds the message from the DelIllegalCompFailed resource, with the id and the
                // exception text as format arguments 0 and 1.
                response = string.Format(ABMessageBox.GetString("DelIllegalCompFailed"), id, ex.Message);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <summary>
        ///     Removes a license key from the pirated blocked list. The key can only be used again on a blocked computer if the
        ///     key is initially removed. The ResolveIllegalComputerRequest can only be made
        ///     on a blocked computer otherwise an error response will be returned. The activationkey is only removed from the
        ///     blocked list only if the pirated attempt was made using
        ///     the activationkey. Licnese keys used as a computer key will not be removed.
        /// </summary>
        /// <param name="webServiceUrl">A reference to the license service url.</param>
        /// <param name="activationKey">A reference to the activation key to remove.</param>
        /// <param name="computerKey">A reference to the computer key to remove.</param>
        /// <param name="response">Any result from the request.</param>
        /// <returns></returns>
        public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey,
            out string response)
        {
            // Returns true only when ParseResult accepts the reply; any exception in the outer
            // block becomes a formatted message in response.
            var result = false;
            string aReturnCode;
            var aReturnMessage = string.Empty;
            response = string.Empty;

            PrepareWebServiceCall();
            RegisterWebServiceUrl(webServiceUrl);

            // Encrypted before the try block, so an exception during encryption is not turned into
            // a message here.
            var encryptedKey = wsUtils.Encrypt(activationKey, wsUtils.GetCompanyKey(),
                encryptionEncoding);

            try
            {
                if (IsRestServiceUrl(webServiceUrl))
                {
                    // The REST helper receives the encrypted activation key, while the SOAP call
                    // below receives activationKey as passed in.
                    response = ResolveIllegalComputerRest(RemoveProtocol(webServiceUrl), encryptedKey,
                        computerKey);
                }
                else
                {
                    try
                    {
                        var service = GetWebService(webServiceUrl, GetWebServiceOptions(), enableSoapExtension);
                        // Waits synchronously on the SOAP task; a WebException is handled by the
                        // inner catch so parsing still runs.
                        response =
                            service.ResolveIllegalComputer(QlmWebServiceUtils.soapExtension, activationKey,
                                computerKey).Result.result;
                    }
#pragma warning disable CA1031 // Do not catch general exception types
                    catch (WebException ex)
                    {
                        response = FriendlyMessageForException(ABMessageBox.GetString("WebService"), ex,
                            webServiceUrl);
                    }
#pragma warning restore CA1031 // Do not catch general exception types
                }

                var ctx = LicenseInfo.GetSharedContext();
                // Placed inside the outer try so both transport errors from the REST branch and
                // parse errors end in the catch-all below.
                if (ParseResult(response, out ctx, out aReturnCode))
                    result = true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                // Uses the ResolveIllegalCompFailed resource with the activation key and exception
                // text as arguments; result stays false.
                response = string.Format(ABMessageBox.GetString("ResolveIllegalCompFailed"), activationKey,
                    ex.Message);
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return result;
        }

        /// <summary>
        ///     Adds a user to an auto-generated keys + Emails the user to activate the license key.
        /// </summary>
        /// <param name="webServiceUrl">A reference to the license service url.</param>
        /// <param name="response">Any result from the request.</param>
        /// <returns></returns>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            out string response)
        {
            // Forwards every argument to AddUserEx with an empty affiliate ID and updateIfExists
            // set to true, so an existing customer is updated rather than rejected.
            AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile,
                customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip,
                customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, true, out response);
        }

        /// <summary>
        ///     Adds an affiliate ID and user data. The user data are sent in email.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="customerName"></param>
        /// <param name="customerEmail"></param>
        /// <param name="customerPhone"></param>
        /// <param name="customerFax"></param>
        /// <param name="customerMobile"></param>
        /// <param name="customerCompany"></param>
        /// <param name="customerAddress1"></param>
        /// <param name="customerAddress2"></param>
        /// <param name="customerCity"></param>
        /// <param name="customerState"></param>
        /// <param name="customerZip"></param>
        /// <param name="customerCountry"></param>
        /// <param name="customerIP"></param>
        /// <param name="customerNotes"></param>
        /// <param name="includeInMailList"></param>
        /// <param name="affiliateID"></param>
        /// <param name="updateIfExists"></param>
        /// <param name="response"></param>
        public void AddUserEx(string webServiceUrl, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            string affiliateID,
            bool updateIfExists,
            out string response)
        {
            // Arguments are positional, so their order has to match the QlmCustomerInfo
            // constructor; here state and country come before IP, zip and city, unlike this
            // method's parameter order. The remaining values are fixed: an empty string, false, -1
            // and four empty strings.
            var customerInfo = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax,
                customerMobile, customerCompany, customerAddress1, customerAddress2, customerState,
                customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "",
                includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);

            // Hands the assembled customer record to the AddUserEx overload that takes a
            // QlmCustomerInfo, which fills response.
            AddUserEx(webServiceUrl, customerInfo, updateIfExists, out response);
        }

        #endregion

        #endregion
    }
}
