using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Adds a new user to the database using the 
        /// QLM License ASP.NET web service. 
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="customerInfo">A <see cref="QlmLicenseLib.IQlmCustomerInfo"/> object containing information about the customer.</param>
        /// <param name="updateIfExists">A boolean value indicating whether or not to update the user information if the email already exists.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        /// <returns>bool</returns>
        public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
        {
            // This is the same as AddUserEx3 with createUserAccount set to false.
            return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
        }

        /// <summary>
        /// Adds a new user to the database using the QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="customerInfo">A QlmCustomerInfo object containing information about the customer.</param>
        /// <param name="updateIfExists">A boolean value indicating whether or not to update the user information if the email already exists.</param>
        /// <param name="createUserAccount">A boolean value indicating whether or not the user account needs to be created.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        /// <returns>bool</returns>
        public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
        {
            //parameter checking
            if (webServiceUrl == null || webServiceUrl.Length == 0)
                this.WSConnectionError(webServiceUrl);
            // The email and customer name checks throw. The URL check above reports through
            // WSConnectionError instead.
            if (customerInfo == null)
                throw new ArgumentNullException(nameof(customerInfo));
            if (customerInfo.Email == null || customerInfo.Email.Length == 0)
                throw new QlmLicenseException("Email must be specified.");
            if (customerInfo.CustomerName == null || customerInfo.CustomerName.Length == 0)
                throw new QlmLicenseException("Customer Name must be specified.");


            //convert to the webservice class
            QlmCustomerInfo info = new QlmCustomerInfo();
            info.Email = customerInfo.Email;
            info.LicenseManagerPassword = customerInfo.LicenseManagerPassword;
            info.CustomerName = customerInfo.CustomerName;
            info.CustomerAddress1 = customerInfo.CustomerAddress1;
            info.CustomerAddress2 = customerInfo.CustomerAddress2;
            info.CustomerCity = customerInfo.CustomerCity;
            info.CustomerState = customerInfo.CustomerState;
            info.CustomerZip = customerInfo.CustomerZip;
            info.CustomerCountry = customerInfo.CustomerCountry;
            info.CustomerPhone = customerInfo.CustomerPhone;
            info.CustomerMobile = customerInfo.CustomerMobile;
            info.CustomerFax = customerInfo.CustomerFax;
            info.CustomerCompany = customerInfo.CustomerCompany;
            info.CustomerNotes = customerInfo.CustomerNotes;
            info.CustomerIP = customerInfo.CustomerIP;
            // Privacy
            info.MarketingConsent = customerInfo.MarketingConsent;
            info.CommercialConsent = customerInfo.CommercialConsent;
            info.DataCollectionConsent = customerInfo.DataCollectionConsent;
            info.DataSharingOptout = customerInfo.DataSharingOptOut;
            info.AffiliateID = customerInfo.AffiliateID;
            // The ternary only copies the bool unchanged.
            info.IncludeInMailList = customerInfo.IncludeInMailList ? true : false;
            // Convert.ToDecimal depends on the runtime type of CustomerId. It can throw on a value
            // that cannot be converted, and that happens before the try block, so no response
            // string is produced for it.
            info.CustomerId = Convert.ToDecimal(customerInfo.CustomerId);

            // The empty string is the result if neither service call assigns response, for example
            // when the fallback is skipped.
            response = string.Empty;
            bool result = false;
            try
            {
                // Only the email is encrypted here, and it travels as a separate argument beside
                // info. info.Email still holds the plain value.
                string email = wsUtils.EncryptData(customerInfo.Email, QlmWebServiceUtils.Algorithm, encryptionEncoding);
                // The choice between the older and newer protocol is made on each call from the
                // URL. The local name differs from the this.enableSoapExtension field passed to
                // CreateQlmServiceV9 below, and that field is what is used to build the client.
                bool enableSoapExtension = this.IsCustomerUsingV9Service(webServiceUrl);
                if (!enableSoapExtension)
                {
                    QlmLicenseLib.QlmAspService.QlmService ws = this.CreateQlmServiceV8(webServiceUrl);
                    response = ws.AddUserEx3(info, email, updateIfExists, createUserAccount);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.CreateQlmServiceV9(webServiceUrl, QlmWebServiceUtils.FindServiceUrl(webServiceUrl), this.enableSoapExtension);
                    try
                    {
                        // On the newer service the Task is blocked on synchronously, so a failure
                        // surfaces as an AggregateException rather than a WebException. That is
                        // why the inner catch handles it separately from the outer WebException
                        // handler.
                        response = ((QlmLicenseLib.QlmWebService.UserInfoResponse)ws.AddUserEx3Async(QlmWebServiceUtils.soapExtension, info, email, updateIfExists, createUserAccount).GetAwaiter().GetResult()).response;
                    }
                    catch (System.AggregateException aggEx)
                    {
                        var baseEx = aggEx.GetBaseException();
                        // GetBaseException unwraps nested AggregateExceptions down to the
                        // innermost cause, so the HResult test below sees the underlying error and
                        // not the wrapper.
                        bool serializationError = baseEx.HResult == unchecked((int)0x80131500);
                        // Only this HResult triggers the retry through the older AddUser2 call.
                        // Any other AggregateException is caught and dropped here, so response
                        // keeps the empty string set before the try and the validation step
                        // decides the result.
                        if (serializationError)
                        {
                            // The older AddUser2 call takes flat fields rather than the info
                            // object. It sends MarketingConsent as its only consent value, so
                            // CommercialConsent, DataCollectionConsent, DataSharingOptOut, the
                            // customer id and createUserAccount are not sent on this path.
                            response = ((QlmLicenseLib.QlmWebService.UserInfoResponse)ws.AddUser2Async(QlmWebServiceUtils.soapExtension, customerInfo.CustomerName, email, customerInfo.CustomerPhone, customerInfo.CustomerFax, customerInfo.CustomerMobile, customerInfo.CustomerCompany, customerInfo.CustomerAddress1, customerInfo.CustomerAddress2, customerInfo.CustomerCity, customerInfo.CustomerState, customerInfo.CustomerZip, customerInfo.CustomerCountry, customerInfo.CustomerIP, customerInfo.CustomerNotes, customerInfo.IncludeInMailList, customerInfo.AffiliateID, updateIfExists, customerInfo.MarketingConsent).GetAwaiter().GetResult()).response;
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                // HandleWebException turns a transport failure into the response string.
                // Validation still runs afterwards, so a connection failure normally yields false
                // rather than an exception.
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }

            try
            {
                string message = string.Empty;
                // Success is decided only by validating the response content against the customer.
                // The message output is discarded, so callers read the error from response.
                if (IsValidQlmResponseContent(customerInfo, response, out message))
                {
                    result = true;
                }
            }
            catch (WebException webEx)
            {
                // This is a separate guard for WebExceptions raised while validating. It replaces
                // response but leaves result false.
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Updates an existing user information in the database using the 
        /// QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="previousEmail">The previous email id of the user which will be used to serach for the user information.</param>
        /// <param name="customerName">The full name of the customer.</param>
        /// <param name="customerEmail">The email address of the user.</param>
        /// <param name="customerPhone">The phone number of the user.</param>
        /// <param name="customerFax">The fax number of the user.</param>
        /// <param name="customerMobile">The mobile number of the user.</param>
        /// <param name="customerCompany">The user's company name.</param>
        /// <param name="customerAddress1">The user's address line 1.</param>
        /// <param name="customerAddress2">The user's address line 2.</param>
        /// <param name="customerCity">The user's city.</param>
        /// <param name="customerState">The user's state or country subdivision.</param>
        /// <param name="customerZip">The user's ZIP code or postal code.</param>
        /// <param name="customerCountry">The user's country.</param>
        /// <param name="customerIP">The IP address of the user.</param>
        /// <param name="customerNotes">Notes about this customer.</param>
        /// <param name="includeInMailList">Indicates whether this customer should be included in the customer mailing list.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        public void UpdateUser(string webServiceUrl, string previousEmail, string customerName,
            string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip,
            string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            out string response)
        {
            // This delegates with an empty affiliate ID.
            this.UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2,
                customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
        }

        /// <summary>
        /// Updates an existing user information in the database using the 
        /// QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="previousEmail">The previous email id of the user which will be used to serach for the user information.</param>
        /// <param name="customerName">The full name of the customer.</param>
        /// <param name="customerEmail">The email address of the user.</param>
        /// <param name="customerPhone">The phone number of the user.</param>
        /// <param name="customerFax">The fax number of the user.</param>
        /// <param name="customerMobile">The mobile number of the user.</param>
        /// <param name="customerCompany">The user's company name.</param>
        /// <param name="customerAddress1">The user's address line 1.</param>
        /// <param name="customerAddress2">The user's address line 2.</param>
        /// <param name="customerCity">The user's city.</param>
        /// <param name="customerState">The user's state or country subdivision.</param>
        /// <param name="customerZip">The user's ZIP code or postal code.</param>
        /// <param name="customerCountry">The user's country.</param>
        /// <param name="customerIP">The IP address of the user.</param>
        /// <param name="customerNotes">Notes about this customer.</param>
        /// <param name="includeInMailList">Indicates whether this customer should be included in the customer mailing list.</param>
        /// <param name="affiliateID">The affiliate ID of the user. If set, this customer will be affiliated to the AffiliateID.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName,
            string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip,
            string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID,
            out string response)
        {
            // This delegates with privacyConsent set to false.
            this.UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2,
                customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, false, out response);
        }

        /// <summary>
        /// Updates an existing user information in the database using the 
        /// QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="previousEmail">The previous email id of the user which will be used to serach for the user information.</param>
        /// <param name="customerName">The full name of the customer.</param>
        /// <param name="customerEmail">The email address of the user.</param>
        /// <param name="customerPhone">The phone number of the user.</param>
        /// <param name="customerFax">The fax number of the user.</param>
        /// <param name="customerMobile">The mobile number of the user.</param>
        /// <param name="customerCompany">The user's company name.</param>
        /// <param name="customerAddress1">The user's address line 1.</param>
        /// <param name="customerAddress2">The user's address line 2.</param>
        /// <param name="customerCity">The user's city.</param>
        /// <param name="customerState">The user's state or country subdivision.</param>
        /// <param name="customerZip">The user's ZIP code or postal code.</param>
        /// <param name="customerCountry">The user's country.</param>
        /// <param name="customerIP">The IP address of the user.</param>
        /// <param name="customerNotes">Notes about this customer.</param>
        /// <param name="includeInMailList">Indicates whether this customer should be included in the customer mailing list.</param>
        /// <param name="affiliateID">The affiliate ID of the user. If set, this customer will be affiliated to the AffiliateID.</param>
        /// <param name="privacyConsent">When set to true. Indicates the user has agreed to receive mass/bulk emails from your company, i.e consent for marketing explicitly recorded.(marketing_consent will be set to true the next time the user account is saved). Also indicates the user has agreed to be contacted by your company regarding their usage of your software and activity within you company, i.e consent for commercial/administrative activity is explicitly recorded (commercial_consent will be set to true the next time the user account is saved).</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName,
            string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip,
            string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent,
            out string response)
        {
            // A null or empty previousEmail is not checked here and is passed straight to
            // EncryptData.
            if (webServiceUrl == null || webServiceUrl.Length == 0)
                this.WSConnectionError(webServiceUrl);

            response = string.Empty;

            try
            {
                // The previous email, not customerEmail, is encrypted because the server uses it
                // to find the existing user. The new email is sent as plain text among the other
                // fields.
                string email = wsUtils.EncryptData(previousEmail, QlmWebServiceUtils.Algorithm, encryptionEncoding);
                bool enableSoapExtension = this.IsCustomerUsingV9Service(webServiceUrl);
                if (!enableSoapExtension)
                {
                    QlmLicenseLib.QlmAspService.QlmService ws = this.CreateQlmServiceV8(webServiceUrl);
                    response = ws.UpdateUserEx2(email, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1,
                        customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP,
                        customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.CreateQlmServiceV9(webServiceUrl, QlmWebServiceUtils.FindServiceUrl(webServiceUrl), this.enableSoapExtension);
                    // This method has no retry path, so an AggregateException from the newer
                    // service propagates to the caller. Only a WebException is turned into
                    // response.
                    response = ((QlmLicenseLib.QlmWebService.UserInfoResponse)ws.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, email, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1,
                        customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP,
                        customerNotes, includeInMailList, affiliateID, privacyConsent).GetAwaiter().GetResult()).response;
                }
            }
            catch (WebException webEx)
            {
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Updates an existing user information in the database using the 
        /// QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="previousEmail">The previous email id of the user which will be used to serach for the user information.</param>
        /// <param name="customerInfo">A Qlm License object containing information about the customer.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            if (webServiceUrl == null || webServiceUrl.Length == 0)
                this.WSConnectionError(webServiceUrl);
            if (customerInfo == null)
                throw new ArgumentNullException(nameof(customerInfo));
            if (customerInfo.Email == null || customerInfo.Email.Length == 0)
                throw new QlmLicenseException("Email must be specified.");
            if (customerInfo.CustomerName == null || customerInfo.CustomerName.Length == 0)
                throw new QlmLicenseException("Customer Name must be specified.");

            response = string.Empty;

            try
            {
                // The lookup key is previousEmail, which is not validated. The checks above cover
                // customerInfo.Email, which is the new address.
                string email = wsUtils.EncryptData(previousEmail, QlmWebServiceUtils.Algorithm, encryptionEncoding);
                bool enableSoapExtension = IsCustomerUsingV9Service(webServiceUrl);
                if (!enableSoapExtension)
                {
                    QlmLicenseLib.QlmAspService.QlmService ws = this.CreateQlmServiceV8(webServiceUrl);
                    response = ws.UpdateUserEx3(email, customerInfo.Convert(), customerInfo.CustomField(), customerInfo.CustomField2());
                    // The early return keeps the older-protocol path from also running the
                    // newer-service code below.
                    return;
                }
                QlmLicenseLib.QlmWebService.QlmService ws1 = this.CreateQlmServiceV9(webServiceUrl, QlmWebServiceUtils.FindServiceUrl(webServiceUrl), this.enableSoapExtension);
                try
                {
                    // Only the newer service receives the consent object. The older call above
                    // sends the two custom fields without it.
                    response = ((QlmLicenseLib.QlmWebService.UserInfoResponse)ws1.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension, email, customerInfo.Convert(), customerInfo.CustomField(), customerInfo.CustomField2(), customerInfo.CustomerConsentObject()).GetAwaiter().GetResult()).response;
                }
                catch (System.AggregateException aggEx)
                {
                    var baseEx = aggEx.GetBaseException();
                    // This is the same HResult test as in AddUserEx3. Only a match falls back to
                    // UpdateUserEx2. Any other AggregateException is dropped and response stays
                    // empty.
                    bool serializationError = baseEx.HResult == unchecked((int)0x80131500);
                    if (serializationError)
                    {
                        // The fallback sends the encrypted previous email as the lookup key and
                        // customerInfo.Email as the new address. MarketingConsent fills the single
                        // privacyConsent slot, and the custom fields and the consent object are
                        // not sent.
                        response = ((QlmLicenseLib.QlmWebService.UserInfoResponse)ws1.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, email, customerInfo.CustomerName, customerInfo.Email, customerInfo.CustomerPhone, customerInfo.CustomerFax, customerInfo.CustomerMobile, customerInfo.CustomerCompany, customerInfo.CustomerAddress1,
                            customerInfo.CustomerAddress2, customerInfo.CustomerCity, customerInfo.CustomerState, customerInfo.CustomerZip, customerInfo.CustomerCountry, customerInfo.CustomerIP,
                            customerInfo.CustomerNotes, customerInfo.IncludeInMailList, customerInfo.AffiliateID, customerInfo.MarketingConsent).GetAwaiter().GetResult()).response;
                    }
                }
            }
            catch (WebException webEx)
            {
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
        }

        #endregion

        #region IQlmLicense2 Members

        /// <summary>
        /// Adds a new organization to the database using the 
        /// QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="orgInfo">A <see cref="QlmLicenseLib.IQlmOrganizationInfo"/> object containing information about the organization.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        /// <returns></returns>
        public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // A missing URL goes through WSConnectionError, and no orgInfo or Name check follows
            // it.
            if (webServiceUrl == null || webServiceUrl.Length == 0)
                this.WSConnectionError(webServiceUrl);

            response = string.Empty;
            bool result = false;
            try
            {
                // orgInfo is dereferenced here without a null check, inside a try that only
                // catches WebException, so a null orgInfo throws out to the caller.
                QlmOrganizationInfo info = orgInfo.Convert();
                // The organization name is encrypted and sent beside info as the identifying key,
                // in the same way the email is for users.
                string compName = wsUtils.EncryptData(orgInfo.Name, QlmWebServiceUtils.Algorithm, encryptionEncoding);
                bool enableSoapExtension = IsCustomerUsingV9Service(webServiceUrl);
                if (!enableSoapExtension)
                {
                    QlmLicenseLib.QlmAspService.QlmService ws = this.CreateQlmServiceV8(webServiceUrl);
                    response = ws.AddOrganization(info, compName);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.CreateQlmServiceV9(webServiceUrl, QlmWebServiceUtils.FindServiceUrl(webServiceUrl), this.enableSoapExtension);
                    // This blocks synchronously on the newer service and has no fallback. An
                    // AggregateException propagates to the caller.
                    response = ((QlmLicenseLib.QlmWebService.OrgInfoResponse)ws.AddOrganizationAsync(QlmWebServiceUtils.soapExtension, info, compName).GetAwaiter().GetResult()).response;
                }
            }
            catch (WebException webEx)
            {
                // A transport failure becomes the response text. The validation below then reports
                // false.
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
            try
            {
                string message = string.Empty;
                ILicenseInfo licInfo = LicenseInfoFactory.GetLicenseInfo();
                // licInfo from the factory is overwritten by the out argument. The factory
                // instance only serves as the initial value.
                if (this.IsValidQlmResponseContent(response, out licInfo, out message))
                {
                    // An OrgId of -1 means the response carried no id, so the caller's object
                    // keeps its existing OrgId. Otherwise the server-assigned id is written back
                    // into orgInfo.
                    if (licInfo.OrgId != -1)
                        orgInfo.OrgId = licInfo.OrgId;
                    result = true;
                }
            }
            catch (WebException webEx)
            {
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Update an existing organization in the database using the 
        /// QLM License ASP.NET web service.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="orgInfo">A <see cref="QlmLicenseLib.IQlmOrganizationInfo"/> object containing information about the organization.</param>
        /// <param name="response">The response message if there is an error processing the request.</param>
        /// <returns></returns>
        public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // The URL check works as in AddOrganization, and orgInfo is not checked for null.
            if (webServiceUrl == null || webServiceUrl.Length == 0)
                this.WSConnectionError(webServiceUrl);

            response = string.Empty;
            bool result = false;
            try
            {
                // This follows the same shape as AddOrganization, except that a successful update
                // does not copy OrgId back.
                QlmOrganizationInfo info = orgInfo.Convert();
                string compName = wsUtils.EncryptData(orgInfo.Name, QlmWebServiceUtils.Algorithm, encryptionEncoding);
                bool enableSoapExtension = IsCustomerUsingV9Service(webServiceUrl);
                if (!enableSoapExtension)
                {
                    QlmLicenseLib.QlmAspService.QlmService ws = this.CreateQlmServiceV8(webServiceUrl);
                    response = ws.UpdateOrganization(info, compName);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.CreateQlmServiceV9(webServiceUrl, QlmWebServiceUtils.FindServiceUrl(webServiceUrl), this.enableSoapExtension);
                    // There is no fallback to an older call here, so an AggregateException from
                    // the newer service reaches the caller.
                    response = ((QlmLicenseLib.QlmWebService.OrgInfoResponse)ws.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension, info, compName).GetAwaiter().GetResult()).response;
                }
            }
            catch (WebException webEx)
            {
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
            try
            {
                string message = string.Empty;
                ILicenseInfo licInfo = LicenseInfoFactory.GetLicenseInfo();
                // Only the validity of the response sets the result. The parsed licInfo and
                // message are not used.
                if (this.IsValidQlmResponseContent(response, out licInfo, out message))
                {
                    result = true;
                }
            }
            catch (WebException webEx)
            {
                response = this.HandleWebException(GetCurrentMethodName(), webEx, webServiceUrl);
            }
            return result;
        }

        #endregion
    }
}
