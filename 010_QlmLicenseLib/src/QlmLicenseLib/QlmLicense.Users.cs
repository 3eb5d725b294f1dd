using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Microsoft.Win32;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    [Serializable]
    [ToolboxItem(false)]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ComVisible(true)]
    [ProgId("Bratelor.QlmLicense")]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Removes the license for one computer from history. Returns true only when the server's
        /// reply passes ValidateWebResponse. A transport failure returns false, and the error text
        /// is left in response.
        /// </summary>
        public bool DeleteLicenseFromHistoryEx(string webServiceUrl, string activationKey, string computerID, int licenseID, out string response)
        {
            response = "";
            bool success = false;

            // Both precondition checks run before any encryption or network call, so a missing
            // internal key or URL fails before the server is contacted.
            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            try
            {
                // All white space is stripped before encryption, so a key pasted with spaces or
                // line breaks encrypts to the same value as the compact key.
                activationKey = StringUtils.ReplaceWhiteSpacesWith(activationKey, "");         // ignore white space

                string encryptedActivationKey = EncryptUtils.Encrypt(wsUtils, activationKey, wsUtils.InternalActivationKey, encryptionEncoding);
                // Only one transport is tried. When neither the custom nor the QLM service
                // applies, response stays empty and validation decides the result.
                if (UseCustomSoapService(webServiceUrl))
                {
                    response = QlmWebServiceUtils.DeleteLicenseFromHistoryEx(GetCustomSoapServiceUrl(webServiceUrl), encryptedActivationKey, computerID, licenseID);
                }
                else if (UseQlmSoapService(webServiceUrl))
                {
                    QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                    // The URL is re-read from the created service so that the catch block reports
                    // the address that was actually called, which may differ from the one passed
                    // in.
                    webServiceUrl = service.Url;
                    response = service.DeleteLicenseFromHistoryEx(encryptedActivationKey, computerID, licenseID);
                }
            }
            catch (WebException ex)
            {
                // The error text becomes the response and still goes through the validation below,
                // so the method returns false in this case rather than throwing.
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }

            // This value is replaced by the out parameter of ValidateWebResponse. The parsed
            // license info is not used further here.
            ILicenseInfo dataResponse = new LicenseInfo();

            if (ValidateWebResponse(response, out dataResponse, out _))
            {
                success = true;
            }

            return success;
        }



        /// <summary>
        /// This function validates the specified activation key and activates (registers the current computer with) it if validation is successful.
        /// The computer must be authorized to use the license key, otherwise the server will reject it.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL. This is the URL of a page that contains the server code to validate the license key and to activate it on the server if validation succeeds. You can also overwrite the QlmLicense.WebServiceUrl variable, so that you do not need to specify the web service URL each time.</param>
        /// <param name="activationKey">A QLM license key that you want to validate and activate (register) with the current machine.</param>
        /// <param name="email">The email address for the customer to whom you want to assign the activation key. When the license key has been activated, the activation key is automatically assigned this email address, which is handy if you are using QLM to just record customer details or to sell somewhere else (such as Paypal) and if you don't want to add customer support data. If the customer already exists in the customer support database, the activation key is assigned the existing customer's record, and if it doesn't exist, a new record is automatically created. If your client application does not use this feature, simply leave it blank.
        /// </param>
        /// <param name="computerKey">This is a product specific computer key. You dynamically generate it using the ProductKey.EncodeComputerKey function in your software product if your software does not use activation keys or else you can find it in Evaluator.ComputerKey object. Please read QLM Protection document to learn more about computer key.
        /// </param>
        /// <param name="computerID">A unique string that identifies a computer. Default is to use the system ComputerID that you get from the QLM.SystemUtils.GetSystemID() function in the QLM API. You may optionally use a different scheme to generate a unique computer ID using any variety of strings.
        /// </param>
        /// <param name="computerName">The name of the computer. QLM will automatically retrieve and store this for computers that it activates under the corresponding activation key. If you are using the QLM.SystemUtils.GetSystemID() function to get a computer ID, it is recommended that you use the QLM.SystemUtils.GetHostName() function to get a corresponding computer name.
        /// </param>
        /// <param name="qlmVersion">The QLM client library version that your product is using. This is returned in the ClientLibraryVersion variable of the QLM.LocalLicense class. You can optionally store some data in your LocalLicense class that will be automatically saved to the server. Examples are username, client computer information, etc. However, we do not recommend using true/false or numeric values for this field because they may not be human readable. You may however, for example, use "true" to indicate that a particular user wants to use a feature and "false" for a feature they are not using. This kind of information makes it possible to report on how many times a particular feature has been used, for example.
        /// </param>
        /// <param name="userData1">Optionally allows you to specify some extra information to send to the server when activating it. The server will save this in the licensing database. Currently this feature is only used by the evaluation licensing system to send additional data such as the current version of the product that is doing the evaluation.
        /// </param>
        /// <param name="affiliateID">This is set to the name of your affiliate, and is used when QLM automatically creates a new customer record. The affiliate name you specify here will be automatically assigned to this new customer record.
        /// </param>
        /// <param name="response"> Returned XML containing the error code, limit reached status, and other relevant data about the validation process. Refer to WebLicenseResponse class for additional info.
        /// </param>
        public bool ValidateAndActivateLicenseOnServer(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            // The method returns true as soon as either service call returns, whatever the server
            // answered. Callers must inspect response to learn whether activation was accepted. It
            // returns false with an empty response when neither service applies, or with error
            // text after a WebException.
            response = "";
            bool success = false;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            try
            {
                EncryptUtils.Encrypt(wsUtils, activationKey, wsUtils.InternalActivationKey, encryptionEncoding);

                if (UseCustomSoapService(webServiceUrl))
                {
                    // The two trailing true arguments are passed unchanged to the server call. The
                    // custom service receives the raw activation key, the same as the QLM service
                    // below.
                    response = QlmWebServiceUtils.ActivateLicenseEx(GetCustomSoapServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, CompanyName, ProductName, ProductVersion, true, true);
                    success = true;
                }
                else if (UseQlmSoapService(webServiceUrl))
                {
                    QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                    // The resolved service URL replaces the argument so that the WebException
                    // handler names the endpoint that failed.
                    webServiceUrl = service.Url;

                    response = service.ActivateLicenseEx(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID, email, CompanyName, ProductName, ProductVersion, true, true);
                    success = true;
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught. Other exceptions from encryption or the service
                // call propagate to the caller.
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }

            return success;
        }




        /// <summary>
        /// This function validates the specified activation key and activates (registers the current computer with) it if validation is successful.
        /// The computer must be authorized to use the license key, otherwise the server will reject it.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL. This is the URL of a page that contains the server code to validate the license key and to activate it on the server if validation succeeds. You can also overwrite the QlmLicense.WebServiceUrl variable, so that you do not need to specify the web service URL each time.</param>
        /// <param name="activationKey">A QLM license key that you want to validate and activate (register) with the current machine.</param>
        /// <param name="email">The email address for the customer to whom you want to assign the activation key. When the license key has been activated, the activation key is automatically assigned this email address, which is handy if you are using QLM to just record customer details or to sell somewhere else (such as Paypal) and if you don't want to add customer support data. If the customer already exists in the customer support database, the activation key is assigned the existing customer's record, and if it doesn't exist, a new record is automatically created. If your client application does not use this feature, simply leave it blank.
        /// </param>
        /// <param name="computerKey">This is a product specific computer key. You dynamically generate it using the ProductKey.EncodeComputerKey function in your software product if your software does not use activation keys or else you can find it in Evaluator.ComputerKey object. Please read QLM Protection document to learn more about computer key.
        /// </param>
        /// <param name="computerID">A unique string that identifies a computer. Default is to use the system ComputerID that you get from the QLM.SystemUtils.GetSystemID() function in the QLM API. You may optionally use a different scheme to generate a unique computer ID using any variety of strings.
        /// </param>
        /// <param name="computerName">The name of the computer. QLM will automatically retrieve and store this for computers that it activates under the corresponding activation key. If you are using the QLM.SystemUtils.GetSystemID() function to get a computer ID, it is recommended that you use the QLM.SystemUtils.GetHostName() function to get a corresponding computer name.
        /// </param>
        /// <param name="qlmVersion">The QLM client library version that your product is using. This is returned in the ClientLibraryVersion variable of the QLM.LocalLicense class. You can optionally store some data in your LocalLicense class that will be automatically saved to the server. Examples are username, client computer information, etc. However, we do not recommend using true/false or numeric values for this field because they may not be human readable. You may however, for example, use "true" to indicate that a particular user wants to use a feature and "false" for a feature they are not using. This kind of information makes it possible to report on how many times a particular feature has been used, for example.
        /// </param>
        /// <param name="userData1">Optionally allows you to specify some extra information to send to the server when activating it. The server will save this in the licensing database. Currently this feature is only used by the evaluation licensing system to send additional data such as the current version of the product that is doing the evaluation.
        /// </param>
        /// <param name="affiliateID">This is set to the name of your affiliate, and is used when QLM automatically creates a new customer record. The affiliate name you specify here will be automatically assigned to this new customer record.
        /// </param>
        /// <param name="response"> Returned XML containing the error code, limit reached status, and other relevant data about the validation process. Refer to WebLicenseResponse class for additional info.
        /// </param>
        public bool ValidateAndActivateLicenseOnServerEx(string webServiceUrl, string activationKey, string email, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, EComputerType computerType, out string response)
        {
            // Same flow as ValidateAndActivateLicenseOnServer, except that aLogUserData1 is also
            // forwarded. On the QLM service it goes through ActivateLicenseEx_2. The result is
            // true whenever a call returns, so callers must check response.
            response = "";
            bool success = false;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            try
            {
                EncryptUtils.Encrypt(wsUtils, activationKey, wsUtils.InternalActivationKey, encryptionEncoding);

                if (UseCustomSoapService(webServiceUrl))
                {
                    // The argument order is positional: aLogUserData1 sits between userData1 and
                    // affiliateID, and it must keep that slot in both calls.
                    response = QlmWebServiceUtils.ActivateLicenseEx(GetCustomSoapServiceUrl(webServiceUrl), activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, CompanyName, ProductName, ProductVersion, true, true);
                    success = true;
                }
                else if (UseQlmSoapService(webServiceUrl))
                {
                    QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                    webServiceUrl = service.Url;

                    response = service.ActivateLicenseEx_2(activationKey, computerKey, computerID, computerName, qlmVersion, userData1, aLogUserData1, affiliateID, email, CompanyName, ProductName, ProductVersion, true, true);
                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }

            return success;
        }



        /// <summary>
        /// Gets the license file for the specified activation key and computer.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL. This is the URL of a page that contains the server code to validate the license key and to activate it on the server if validation succeeds. You can also overwrite the QlmLicense.WebServiceUrl variable, so that you do not need to specify the web service URL each time.</param>
        /// <param name="activationKey">A QLM license key that you want to validate and activate (register) with the current machine.</param>
        /// <param name="computerKey">This is a product specific computer key. You dynamically generate it using the ProductKey.EncodeComputerKey function in your software product if your software does not use activation keys or else you can find it in Evaluator.ComputerKey object. Please read QLM Protection document to learn more about computer key.
        /// </param>
        /// <param name="computerID">A unique string that identifies a computer. Default is to use the system ComputerID that you get from the QLM.SystemUtils.GetSystemID() function in the QLM API. You may optionally use a different scheme to generate a unique computer ID using any variety of strings.
        /// </param>
        /// <param name="response">The license file XML in a string. This can be loaded into QLM.LocalLicense object, which can be used in the client application.
        /// </param>
        public bool GetLicenseFile(string webServiceUrl, string activationKey, string computerKey, string computerID, out string response)
        {
            // response starts empty, so the caller receives an empty string when neither service
            // applies. success stays false in that case.
            response = string.Empty;
            bool success = false;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            try
            {
                EncryptUtils.Encrypt(wsUtils, activationKey, wsUtils.InternalActivationKey, encryptionEncoding);

                if (UseCustomSoapService(webServiceUrl))
                {
                    // success is set as soon as the license file text comes back. It is not
                    // validated here, so the caller must check the XML before loading it.
                    response = QlmWebServiceUtils.GetLicenseFileEx(GetCustomSoapServiceUrl(webServiceUrl), activationKey, computerKey, computerID, CompanyName, ProductName, ProductVersion, true, true);
                    success = true;
                }
                else if (UseQlmSoapService(webServiceUrl))
                {
                    QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                    webServiceUrl = service.Url;

                    response = service.GetLicenseFileEx(activationKey, computerKey, computerID, CompanyName, ProductName, ProductVersion, true, true);
                    success = true;
                }
            }
            catch (WebException ex)
            {
                // The error text is returned in response while success stays false, so callers can
                // tell a transport failure apart.
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Deletes the illegal computer.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL. This is the URL of a page that contains the server code to validate the license key and to activate it on the server if validation succeeds. You can also overwrite the QlmLicense.WebServiceUrl variable, so that you do not need to specify the web service URL each time.</param>
        /// <param name="id">The illegal computer ID.</param>
        /// <param name="response">QlmWebServiceResponse in XML format indicating the web service response.</param>
        /// <returns>true or false</returns>
        public bool DeleteIllegalComputer(string webServiceUrl, long id, out string response)
        {
            // Deletes the illegal-computer record with this id. The id is sent encrypted as its
            // decimal string, for example 42 becomes "42" before encryption.
            response = string.Empty;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            // Encryption runs outside any try block, so a failure here propagates to the caller.
            string encryptedID = EncryptUtils.Encrypt(wsUtils, id.ToString(), wsUtils.InternalActivationKey, encryptionEncoding);
            // The custom service call sits outside the WebException handler below, so a
            // WebException from this path reaches the validation try and is rewritten there as the
            // generic error text.
            if (UseCustomSoapService(webServiceUrl))
            {
                response = QlmWebServiceUtils.DeleteIllegalComputer(GetCustomSoapServiceUrl(webServiceUrl), encryptedID);
            }
            else
            {
                // Only the QLM service path converts a WebException into a WebServiceError
                // response.
                try
                {
                    if (UseQlmSoapService(webServiceUrl))
                    {
                        QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                        webServiceUrl = service.Url;

                        response = service.DeleteIllegalComputer(encryptedID);
                    }
                }
                catch (WebException ex)
                {
                    response = WebServiceError(MethodInfo(), ex, webServiceUrl);
                }
            }

            // Validation failures of any exception type are caught, and the response is replaced
            // with a message naming the id. The method then returns false.
            try
            {
                if (ValidateWebResponse(response, out ILicenseInfo _, out _))
                    return true;
            }
            catch (Exception ex)
            {
                response = $"Error while deleting illegal computer with id {id}: " + ex.ToReportString();
            }

            return false;
        }

        /// <summary>
        /// Resolves the illegal computer.
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL. This is the URL of a page that contains the server code to validate the license key and to activate it on the server if validation succeeds. You can also overwrite the QlmLicense.WebServiceUrl variable, so that you do not need to specify the web service URL each time.</param>
        /// <param name="activationKey">A QLM license key that you want to validate and activate (register) with the current machine.</param>
        /// <param name="computerKey">This is a product specific computer key. You dynamically generate it using the ProductKey.EncodeComputerKey function in your software product if your software does not use activation keys or else you can find it in Evaluator.ComputerKey object. Please read QLM Protection document to learn more about computer key.
        /// </param>
        /// <param name="response">QlmWebServiceResponse in XML format indicating the web service response.</param>
        /// <returns>true or false</returns>
        public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            // Resolves an illegal computer for the given activation key and computer key. Returns
            // true only when the reply validates. Any exception raised inside the outer try
            // becomes a descriptive response, and the method returns false.
            response = string.Empty;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            // This is encrypted before the try, so an encryption failure propagates instead of
            // being reported in response.
            string encryptedActivationKey = EncryptUtils.Encrypt(wsUtils, activationKey, wsUtils.InternalActivationKey, encryptionEncoding);

            try
            {
                if (UseCustomSoapService(webServiceUrl))
                {
                    response = QlmWebServiceUtils.ResolveIllegalComputer(GetCustomSoapServiceUrl(webServiceUrl), encryptedActivationKey, computerKey);
                }
                else
                {
                    // The inner handler turns QLM transport failures into error text. That text
                    // then fails validation and the method returns false without reaching the
                    // outer catch.
                    try
                    {
                        if (UseQlmSoapService(webServiceUrl))
                        {
                            QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                            webServiceUrl = service.Url;

                            response = service.ResolveIllegalComputer(activationKey, computerKey);
                        }
                    }
                    catch (WebException ex)
                    {
                        response = WebServiceError(MethodInfo(), ex, webServiceUrl);
                    }
                }

                // Validation runs inside the outer try, so a parse failure is reported through
                // response rather than thrown.
                if (ValidateWebResponse(response, out ILicenseInfo _, out _))
                    return true;
            }
            catch (Exception ex)
            {
                // The message includes the activation key exactly as passed in, with no white
                // space removed.
                response = $"Error while resolving illegal computer with activation key {activationKey}: " + ex.ToReportString();
            }

            return false;
        }


        /// <summary>
        /// AddUser function is used to allow users to insert their contact information to User Data.
        /// </summary>
        /// <param name="customerName">Customer Name</param>
        /// <param name="customerEmail">Customer Email Address, is also used for primary key and any updates</param>
        /// <param name="customerPhone">Customer Phone Number</param>
        /// <param name="customerFax">Customer Fax Number</param>
        /// <param name="customerMobile">Customer Mobile Phone Number</param>
        /// <param name="customerCompany">Customer Company</param>
        /// <param name="customerAddress1">Customer Address - Line1</param>
        /// <param name="customerAddress2">Customer Address - Line2</param>
        /// <param name="customerCity">Customer City</param>
        /// <param name="customerState">Customer State</param>
        /// <param name="customerZip">Customer Zip Code</param>
        /// <param name="customerCountry">Customer Country</param>
        /// <param name="customerIP">Customer Public IP Address</param>
        /// <param name="customerNotes">Any extra information to be passed</param>
        /// <param name="includeInMailList">Check if the customer check to be included in the email list</param>
        /// <param name="response">Error Response String</param>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            // Adds a customer or, since updateIfExists is true, updates the existing record with
            // the same email. No affiliate is assigned. The boolean result of AddUserEx3 is not
            // surfaced, so the caller must read response.
            AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty /* affiliateID */, true /* updateIfExists */, out response);
        }

        /// <summary>
        /// Updates user.
        /// </summary>
        /// <param name="previousEmail">The previousEmail.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerEmail">The customerEmail.</param>
        /// <param name="customerPhone">The customerPhone.</param>
        /// <param name="customerFax">The customerFax.</param>
        /// <param name="customerMobile">The customerMobile.</param>
        /// <param name="customerCompany">The customerCompany.</param>
        /// <param name="customerAddress1">The customerAddress1.</param>
        /// <param name="customerAddress2">The customerAddress2.</param>
        /// <param name="customerCity">The customerCity.</param>
        /// <param name="customerState">State of the customer.</param>
        /// <param name="customerZip">The customerZip.</param>
        /// <param name="customerCountry">The customerCountry.</param>
        /// <param name="customerIP">The customerIP.</param>
        /// <param name="customerNotes">The customerNotes.</param>
        /// <param name="includeInMailList">if set to <c>true</c> [include in mail list].</param>
        /// <param name="response">Server response. if successfully updated a customer then the response is empty string</param>
        public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, out string response)
        {
            // Forwards with an empty affiliate ID. UpdateUserEx2 then sends privacy consent as
            // false.
            UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
        }


        public void AddUserEx(string webServiceUrl, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool updateIfExists, out string response)
        {
            // The constructor arguments are positional and their order differs from this method's
            // parameters (state, country, IP, zip, city). Keep this order when editing. The id is
            // -1 and the account fields are empty.
            QlmCustomerInfo customerInfo = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry, customerIP, customerZip, customerCity, customerNotes, affiliateID, "" /*cultureName*/, includeInMailList, false /*newsletterType*/, -1 /*id*/, string.Empty /* userName */, string.Empty /* password */, string.Empty /* companyName */, string.Empty /* department */);
            AddUserEx2(webServiceUrl, customerInfo, updateIfExists, out response);
        }

        public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
        {
            // No user account is created on this path.
            return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false /* createUserAccount */, out response);
        }

        public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
        {
            // Returns true only when customerInfo.ValidateWebResponse accepts the reply. response
            // holds the raw server text in every case.
            response = string.Empty;
            bool success = false;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            try
            {
                // The whole customer record is serialized and encrypted, and the result is sent in
                // the Password field of the copy that goes to the server. The caller's
                // customerInfo object is not modified.
                string encryptedPassword = EncryptUtils.Encrypt(wsUtils, QlmCustomerInfo.CustomerInfoToString(customerInfo), wsUtils.InternalActivationKey, encryptionEncoding);
                if (UseCustomSoapService(webServiceUrl))
                {
                    // A copy is made so that setting Password does not change the caller's
                    // instance.
                    QlmCustomerInfo qlmCustomerInfo = new QlmCustomerInfo(customerInfo);
                    qlmCustomerInfo.Password = encryptedPassword;
                    response = QlmWebServiceUtils.AddUserEx(GetCustomSoapServiceUrl(webServiceUrl), qlmCustomerInfo, updateIfExists, createUserAccount);
                }
                else if (UseQlmSoapService(webServiceUrl))
                {
                    QlmLicenseLib.QlmAspService.QlmCustomerInfo qlmCustomerInfo = ToAspCustomerInfo(customerInfo);
                    qlmCustomerInfo.Password = encryptedPassword;
                    QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                    webServiceUrl = service.Url;
                    // If the server rejects the structured call with a SoapException, the call is
                    // retried through the flat-parameter AddUserEx overload. The encrypted payload
                    // goes in the second slot. createUserAccount is not passed on that path, and
                    // customerInfo.Subscribe is passed instead.
                    try
                    {
                        response = service.AddUserEx(qlmCustomerInfo, updateIfExists, createUserAccount);
                    }
                    catch (System.Web.Services.Protocols.SoapException)
                    {
                        // Argument order matters because the overload is positional. City comes
                        // before State and Zip here.
                        response = service.AddUserEx(customerInfo.Name, encryptedPassword, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country, customerInfo.IP, customerInfo.Notes, customerInfo.IncludeInMailList, updateIfExists, customerInfo.Subscribe);
                    }
                }
            }
            catch (WebException ex)
            {
                // Only WebException is handled. A SoapException raised by the fallback call
                // propagates to the caller.
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }

            // Validation is delegated to the customer info object. Any exception other than
            // WebException escapes from here.
            try
            {
                string targetResponse = string.Empty;
                if (customerInfo.ValidateWebResponse(response, out targetResponse))
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }

            // success is never set to true, so every path that does not pass validation returns
            // false.
            return success;
        }


        /// <summary>
        /// Updates user.
        /// </summary>
        /// <param name="previousEmail">The previousEmail.</param>
        /// <param name="customerName">Name of the customer.</param>
        /// <param name="customerEmail">The customerEmail.</param>
        /// <param name="customerPhone">The customerPhone.</param>
        /// <param name="customerFax">The customerFax.</param>
        /// <param name="customerMobile">The customerMobile.</param>
        /// <param name="customerCompany">The customerCompany.</param>
        /// <param name="customerAddress1">The customerAddress1.</param>
        /// <param name="customerAddress2">The customerAddress2.</param>
        /// <param name="customerCity">The customerCity.</param>
        /// <param name="customerState">State of the customer.</param>
        /// <param name="customerZip">The customerZip.</param>
        /// <param name="customerCountry">The customerCountry.</param>
        /// <param name="customerIP">The customerIP.</param>
        /// <param name="customerNotes">The customerNotes.</param>
        /// <param name="includeInMailList">if set to <c>true</c> [include in mail list].</param>
        /// <param name="response">Server response. if successfully updated a customer then the response is empty string</param>
        public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, out string response)
        {
            // Privacy consent is always sent as false from this overload.
            UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent: false, response: out response);
        }


        public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, out string response)
        {
            // Updates the customer found by previousEmail. No validation is done, so the caller
            // must read response. An empty response is returned when neither service applies, and
            // the documentation for UpdateUser treats an empty response as a successful update.
            response = string.Empty;

            RequireInternalActivationKey();
            EnsureWebServiceUrlIsSet(webServiceUrl);

            try
            {
                // Only the previous email, which locates the record, is encrypted. The new field
                // values are sent as given.
                string encryptedEmail = EncryptUtils.Encrypt(wsUtils, previousEmail, wsUtils.InternalActivationKey, encryptionEncoding);
                if (UseCustomSoapService(webServiceUrl))
                {
                    response = QlmWebServiceUtils.UpdateUserEx(GetCustomSoapServiceUrl(webServiceUrl), encryptedEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
                else if (UseQlmSoapService(webServiceUrl))
                {
                    QlmService service = CreateQlmService(webServiceUrl, CurrentWebServiceUrl, enableSoapExtension);
                    // The URL is replaced so that a WebException is reported against the endpoint
                    // that was actually called.
                    webServiceUrl = service.Url;
                    response = service.UpdateUserEx(encryptedEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
            }
            catch (WebException ex)
            {
                // Only WebException is converted into response text. Encryption and other failures
                // propagate.
                response = WebServiceError(MethodInfo(), ex, webServiceUrl);
            }
        }

    }
}
