/*
 * Sends user, organization, privacy-consent and illegal-computer requests from the license object
 * to a license web service, and turns the replies into success flags or objects. Each public call
 * first runs DisplayNagDialog and a web-service check. It then masks identifying values through
 * wsUtils.EncodeRequestData: emails with the communication key, and organization names and the
 * activation key with the admin key. UseNetCoreServer picks the transport: either the
 * QlmLicenseWebServiceExtensions calls, or a SOAP client whose async call is blocked on with
 * .Result. Several SOAP paths retry a narrower operation when the fault's HRESULT matches a fixed
 * value, and the static Convert helpers map between the library's info types and the SOAP proxy
 * types.
 */
using QlmLicenseLib.QlmAspService;
using QlmLicenseLib.QlmWebService;
using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>Resolves the illegal computer.</summary>
        public bool ResolveIllegalComputer(string webServiceUrl, string activationKey, string computerKey,
            out string response)
        {
            // flag stays false unless the reply parses successfully, so every exception path below
            // leaves the method returning false.
            bool flag = false;
            // response is assigned before any check runs, so the out parameter holds a defined
            // value even if a later step throws out of the method.
            response = "";
            // DisplayNagDialog runs before the web-service check here and in every other public
            // method in this file, so that order holds across all operations.
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            // Encoding happens before the try, so an exception thrown while encoding reaches the
            // caller rather than becoming a response string. The encoded key is passed only on the
            // .NET Core branch; the SOAP call below receives activationKey as given.
            var activationKey2 = wsUtils.EncodeRequestData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
            try
            {
                // UseNetCoreServer chooses the transport from the URL, and GetWebServiceUrl
                // supplies the address handed to the extension call.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.ResolveIllegalComputer(this,
                        GetWebServiceUrl(webServiceUrl), activationKey2, computerKey);
                }
                else
                {
                    // This inner catch covers only the SOAP branch. A WebException from the .NET
                    // Core branch falls through to the outer catch-all, which builds its message
                    // from a resource template instead of ConstructErrorResponse.
                    try
                    {
                        var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                        // .Result blocks the caller until the SOAP call completes; the reply text
                        // is read from the result field of the response object.
                        response = soapClient.ResolveIllegalComputerAsync(QlmWebServiceUtils.soapExtension,
                            activationKey, computerKey).Result.result;
                    }
                    catch (WebException ex)
                    {
                        // On a transport failure the error text replaces the reply. That text
                        // still goes through ParseResults below, and ParseResults decides the
                        // flag.
                        response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
                    }
                }

                // A fresh LicenseInfo receives whatever ParseResults extracts. Only the boolean
                // outcome is kept, and the parsed license data is dropped when the method returns.
                ILicenseInfo licenseInfo = new LicenseInfo();
                var errorMessage = string.Empty;
                if (ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    flag = true;
                }
            }
            catch (Exception ex2)
            {
                // Any other exception replaces the reply with a message built from a
                // resource-table template, the unencoded activation key and the exception text;
                // flag stays false.
                response = StringFormatter.FormatTemplate(StringTable.GetResourceString(124317), activationKey,
                    ExceptionFormatter.GetExceptionText(ex2));
            }


            return flag;
        }


        /// <summary>Adds the user.</summary>
        public void AddUser(string webServiceUrl, string customerName, string customerEmail, string customerPhone,
            string customerFax, string customerMobile, string customerCompany, string customerAddress1,
            string customerAddress2, string customerCity, string customerState, string customerZip,
            string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            out string response)
        {
            // Passes an empty affiliate ID and updateIfExists as true. Because this method returns
            // void, the success flag produced further down the AddUserEx chain is lost to callers
            // of AddUser.
            AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile,
                customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip,
                customerCountry, customerIP, customerNotes, includeInMailList, "", true, out response);
        }


        /// <summary>Adds the user ex.</summary>
        public void AddUserEx(string webServiceUrl, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes,
            bool includeInMailList, string affiliateID, bool updateIfExists, out string response)
        {
            // Arguments match the QlmCustomerInfo constructor by position, so they follow that
            // constructor's order rather than this method's. For example, customerState comes
            // before customerCountry, customerIP, customerZip and customerCity. The trailing
            // literals fill the remaining constructor slots.
            var qlmCustomerInfo = new QlmCustomerInfo(customerName, customerEmail, customerPhone, customerFax,
                customerMobile, customerCompany, customerAddress1, customerAddress2, customerState, customerCountry,
                customerIP, customerZip, customerCity, customerNotes, affiliateID,
                "", includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);
            // The boolean returned by AddUserEx2 is discarded; only the raw reply reaches the
            // caller through response.
            AddUserEx2(webServiceUrl, qlmCustomerInfo, updateIfExists, out response);
        }


        /// <summary>Adds the user ex2.</summary>
        public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists,
            out string response)
        {
            // Fixes createUserAccount to false; AddUserEx3 does all the work.
            return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
        }


        /// <summary>Adds the user ex3.</summary>
        public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists,
            bool createUserAccount, out string response)
        {
            // flag becomes true only when customerInfo.ParseResults accepts the reply at the end.
            var flag = false;
            response = string.Empty;
            // The nag dialog and the service check run before anything is encoded or sent,
            // matching the order used by the other calls.
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Only the email is masked, with the communication key; every other customer field
                // goes out as given.
                var maskedEmailValue = wsUtils.EncodeRequestData(customerInfo.Email,
                    wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The masked email is set through the object initializer on the new instance,
                    // after its constructor runs. The assignment therefore targets that instance
                    // and not the caller's customerInfo.
                    var qlmCustomerInfo = new QlmCustomerInfo(customerInfo)
                    {
                        Email = maskedEmailValue
                    };
                    response = QlmLicenseWebServiceExtensions.AddUserEx5(this, GetWebServiceUrl(webServiceUrl),
                        qlmCustomerInfo, updateIfExists, createUserAccount);
                }
                else
                {
                    // ConvertQlmCustomerInfo reads customerInfo.OrganizationInfo.OrganizationID,
                    // so a null OrganizationInfo throws here. The resulting NullReferenceException
                    // is not handled by the WebException catch below.
                    var qlmCustomerInfo = ConvertQlmCustomerInfo(customerInfo);
                    qlmCustomerInfo.Email = maskedEmailValue;
                    // The client is created outside the inner try so that the fallback call in the
                    // catch block can reuse it.
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // .Result wraps any fault of the task in an AggregateException, which is
                        // why the inner catch is typed that way rather than as WebException.
                        response = soapClient.AddUserEx5Async(QlmWebServiceUtils.soapExtension, qlmCustomerInfo,
                            updateIfExists, createUserAccount).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Marshal.GetHRForException reads the HRESULT of the AggregateException
                        // itself, and only this fixed value triggers the fallback. For any other
                        // value the exception ends here and response stays empty, so ParseResults
                        // below is given an empty string.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            // The fallback sends the listed fields one by one, with the masked
                            // email. It passes neither createUserAccount nor fields outside this
                            // list, such as OrganizationID, LoginName or ExternalID.
                            response = soapClient.AddUserEx2Async(QlmWebServiceUtils.soapExtension,
                                customerInfo.FullName,
                                maskedEmailValue, customerInfo.Phone, customerInfo.Fax,
                                customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                                customerInfo.Address2, customerInfo.City, customerInfo.State,
                                customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress,
                                customerInfo.Notes, customerInfo.IncludeInMailList,
                                customerInfo.CreatedByAffiliate, updateIfExists,
                                customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex2)
            {
                // The error text becomes the reply and is still handed to ParseResults below.
                response = ConstructErrorResponse(Resources.LocalizedString28, ex2, webServiceUrl);
            }

            try
            {
                var errorMessage = string.Empty;
                // Success is judged by the ParseResults method on the caller's customerInfo
                // object, not by the class-level ParseResults that the other methods here use. A
                // WebException thrown from it is turned into an error response, and flag stays
                // false.
                if (customerInfo.ParseResults(response, ref errorMessage))
                {
                    flag = true;
                }
            }
            catch (WebException ex3)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex3, webServiceUrl);
            }

            return flag;
        }


        /// <summary>Updates the user.</summary>
        public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            out string response)
        {
            // Passes an empty affiliate ID; the rest forwards unchanged to UpdateUserEx.
            UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax,
                customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState,
                customerZip, customerCountry, customerIP,
                customerNotes, includeInMailList, "", out response);
        }


        /// <summary>Updates the user ex.</summary>
        public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            string affiliateID, out string response)
        {
            // privacyConsent is fixed to false, so every update made through UpdateUser or
            // UpdateUserEx sends consent as false.
            UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax,
                customerMobile, customerCompany,
                customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry,
                customerIP,
                customerNotes, includeInMailList, affiliateID, false, out response);
        }


        /// <summary>Updates the user ex2.</summary>
        public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail,
            string customerPhone, string customerFax, string customerMobile, string customerCompany,
            string customerAddress1, string customerAddress2, string customerCity, string customerState,
            string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList,
            string affiliateID, bool privacyConsent, out string response)
        {
            // The nag dialog and the web-service check follow once response holds its empty
            // default.
            response = string.Empty;
            
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Only previousEmail is masked. customerEmail and all other fields travel as given
                // on both branches.
                var maskedPreviousEmail = wsUtils.EncodeRequestData(previousEmail,
                    wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // This method never calls ParseResults. The caller gets the raw reply in
                    // response and has to interpret success itself.
                    response = QlmLicenseWebServiceExtensions.UpdateUserEx2(this, GetWebServiceUrl(webServiceUrl),
                        maskedPreviousEmail, customerName,
                        customerEmail, customerPhone, customerFax, customerMobile, customerCompany,
                        customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry,
                        customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // This SOAP path has no fallback call. A fault surfaces from .Result as an
                    // AggregateException, which the WebException catch does not take, so it leaves
                    // the method.
                    response = soapClient.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, maskedPreviousEmail,
                            customerName,
                            customerEmail, customerPhone, customerFax, customerMobile,
                            customerCompany, customerAddress1, customerAddress2, customerCity, customerState,
                            customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent)
                        .Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }
        }


        /// <summary>Updates the user ex3.</summary>
        public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo,
            out string response)
        {
            // The reply starts empty and stays empty if the matching-HRESULT test below fails.
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // previousEmail is masked with the communication key; customerInfo.Email is sent
                // unmasked.
                var maskedPreviousEmailValue = wsUtils.EncodeRequestData(previousEmail,
                    wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Both branches read customerInfo.OrganizationInfo.OrganizationID, so
                    // OrganizationInfo must be non-null before this method is called.
                    response = QlmLicenseWebServiceExtensions.UpdateUserEx3(this, GetWebServiceUrl(webServiceUrl),
                        maskedPreviousEmailValue,
                        customerInfo.FullName,
                        customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
                        customerInfo.Company,
                        customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                        customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes,
                        customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent,
                        customerInfo.OrganizationInfo.OrganizationID);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The full call carries the organization ID as its last argument,
                        // alongside the flat customer fields.
                        response = soapClient.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension,
                                maskedPreviousEmailValue, customerInfo.FullName,
                                customerInfo.Email, customerInfo.Phone, customerInfo.Fax, customerInfo.Mobile,
                                customerInfo.Company, customerInfo.Address1, customerInfo.Address2, customerInfo.City,
                                customerInfo.State, customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress,
                                customerInfo.Notes, customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate,
                                customerInfo.PrivacyConsent, customerInfo.OrganizationInfo.OrganizationID)
                            .Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // On the matching HRESULT the call is retried as UpdateUserEx2, which has
                        // no organization ID parameter. Any other HRESULT is absorbed here and
                        // leaves response empty.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            response = soapClient.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension,
                                maskedPreviousEmailValue,
                                customerInfo.FullName,
                                customerInfo.Email, customerInfo.Phone, customerInfo.Fax,
                                customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                                customerInfo.Address2,
                                customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country,
                                customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList,
                                customerInfo.CreatedByAffiliate,
                                customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex2)
            {
                // The constructed error text replaces the reply; no ParseResults step follows, so
                // the caller sees it directly.
                response = ConstructErrorResponse(Resources.LocalizedString28, ex2, webServiceUrl);
            }
        }

        /// <summary>Adds the organization.</summary>
        public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // flag turns true only after ParseResults accepts the reply in the second try block.
            var flag = false;
            response = string.Empty;
            DisplayNagDialog();
            // The organization methods call VerifyOnWebService, while the user methods in this
            // file call ValidateOnWebService.
            VerifyOnWebService(webServiceUrl);
            try
            {
                // ConvertQlmOrganizationInfo returns a new proxy object. Replacing its name with
                // the admin-key encoding therefore leaves the caller's orgInfo.OrganizationName
                // unencoded.
                QlmAspService.QlmOrganizationInfo qlmOrganizationInfo = ConvertQlmOrganizationInfo(orgInfo);
                var orgName = wsUtils.EncodeRequestData(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey,
                    encryptionEncoding);
                qlmOrganizationInfo.OrganizationName = orgName;
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core branch sends its own QlmOrganizationInfo carrying the same
                    // encoded name.
                    var qlmOrgInfo = new QlmOrganizationInfo(orgInfo);
                    qlmOrgInfo.OrganizationName = orgName;
                    response = QlmLicenseWebServiceExtensions.AddOrganization(this, GetWebServiceUrl(webServiceUrl),
                        qlmOrgInfo);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // .Result blocks until the SOAP call returns; the reply string is taken from
                    // its response field.
                    response = soapClient.AddOrganizationAsync(QlmWebServiceUtils.soapExtension, qlmOrganizationInfo)
                        .Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            try
            {
                var errorMessage = string.Empty;
                // li collects the values ParseResults reads from the reply, including any
                // organization ID.
                ILicenseInfo li = new LicenseInfo();
                if (ParseResults(response, ref li, ref errorMessage))
                {
                    // Only an ID other than -1 is written back into the caller's object. For
                    // example, a reply whose parsed OrganizationID is 42 sets
                    // orgInfo.OrganizationID to 42, while a parsed -1 leaves the caller's value as
                    // it was.
                    if (li.OrganizationID != -1)
                    {
                        orgInfo.OrganizationID = li.OrganizationID;
                    }

                    // Success is reported whether or not an ID was copied back.
                    flag = true;
                }
            }
            catch (WebException ex2)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex2, webServiceUrl);
            }

            return flag;
        }


        /// <summary>Updates the organization.</summary>
        public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // Follows the same check, encode, send and parse sequence as AddOrganization, but
            // copies nothing from the parsed reply back into orgInfo.
            var flag = false;
            response = string.Empty;
            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);
            try
            {
                QlmAspService.QlmOrganizationInfo qlmOrganizationInfo = ConvertQlmOrganizationInfo(orgInfo);
                var orgName = wsUtils.EncodeRequestData(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey,
                    encryptionEncoding);
                // The caller's orgInfo keeps its plain name; only the new proxy object carries the
                // encoded one.
                qlmOrganizationInfo.OrganizationName = orgName;
                if (UseNetCoreServer(webServiceUrl))
                {
                    var qlmOrgInfo = new QlmOrganizationInfo(orgInfo);
                    qlmOrgInfo.OrganizationName = orgName;
                    response = QlmLicenseWebServiceExtensions.UpdateOrganization(this,
                        GetWebServiceUrl(webServiceUrl), qlmOrgInfo);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = soapClient.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension, qlmOrganizationInfo)
                        .Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            try
            {
                var errorMessage = string.Empty;
                ILicenseInfo li = new LicenseInfo();
                // Only the parse outcome matters here; li is dropped afterwards.
                if (ParseResults(response, ref li, ref errorMessage))
                {
                    flag = true;
                }
            }
            catch (WebException ex2)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex2, webServiceUrl);
            }

            return flag;
        }


        /// <summary>Deletes the organization.</summary>
        public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            // Mirrors UpdateOrganization: the whole organization record is sent with its name
            // masked, and the flag reflects ParseResults alone.
            var flag = false;
            response = string.Empty;
            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);
            try
            {
                QlmAspService.QlmOrganizationInfo qlmOrganizationInfo = ConvertQlmOrganizationInfo(orgInfo);
                var orgName = wsUtils.EncodeRequestData(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey,
                    encryptionEncoding);
                // The organization name is masked even for deletion, so the service receives the
                // same encoded form as in add and update.
                qlmOrganizationInfo.OrganizationName = orgName;
                if (UseNetCoreServer(webServiceUrl))
                {
                    var qlmOrgInfo = new QlmOrganizationInfo(orgInfo);
                    qlmOrgInfo.OrganizationName = orgName;
                    response = QlmLicenseWebServiceExtensions.DeleteOrganization(this,
                        GetWebServiceUrl(webServiceUrl), qlmOrgInfo);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = soapClient.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension, qlmOrganizationInfo)
                        .Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            try
            {
                var errorMessage = string.Empty;
                ILicenseInfo li = new LicenseInfo();
                // A reply that does not parse, including an empty or error reply, yields false.
                if (ParseResults(response, ref li, ref errorMessage))
                {
                    flag = true;
                }
            }
            catch (WebException ex2)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex2, webServiceUrl);
            }

            return flag;
        }


        /// <summary>Gets the organization.</summary>
        public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
        {
            // Both locals start as null, and null is what the method returns when the SOAP path
            // yields no organization or a WebException occurs.
            IQlmOrganizationInfo qlmOrganizationInfo = null;
            QlmAspService.QlmOrganizationInfo aspQlmOrgInfo = null;
            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);
            try
            {
                // This temporary object only carries orgID and orgName into the encoding step; it
                // is overwritten before the method returns.
                qlmOrganizationInfo = new QlmOrganizationInfo();
                qlmOrganizationInfo.OrganizationID = orgID;
                qlmOrganizationInfo.OrganizationName = orgName;
                // The name is masked with the admin key, while orgID is sent as a plain integer.
                var maskedOrgName = wsUtils.EncodeRequestData(qlmOrganizationInfo.OrganizationName,
                    wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core branch returns from inside the try and skips the conversion
                    // below; ParseOrganizationResponse builds the result from the raw reply.
                    return QlmLicenseWebServiceExtensions.ParseOrganizationResponse(
                        QlmLicenseWebServiceExtensions.GetOrganization(this, GetWebServiceUrl(webServiceUrl), orgID,
                            maskedOrgName));
                }

                var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                // The SOAP operation takes a request object holding the extension header, the ID
                // and the masked name.
                var request = new GetOrganizationRequest(QlmWebServiceUtils.soapExtension, orgID, maskedOrgName);
                var getOrganizationResponse = soapClient.GetOrganizationAsync(request).Result;
                aspQlmOrgInfo = getOrganizationResponse.organizationInfo;
            }
            catch (WebException ex)
            {
                // On a WebException aspQlmOrgInfo stays null, so the method returns null and
                // passes no error text to the caller.
                ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            // Converting only a non-null proxy object meets ConvertAspOrganizationInfo's need for
            // a non-null argument.
            if (aspQlmOrgInfo != null)
            {
                qlmOrganizationInfo = ConvertAspOrganizationInfo(aspQlmOrgInfo);
            }
            else
            {
                qlmOrganizationInfo = null;
            }

            return qlmOrganizationInfo;
        }


        /// <summary>Converts the license information.</summary>
        internal static LicenseInfo ConvertLicenseInfo(QlmAspService.LicenseInfo aspli)
        {
            // A null proxy object maps to null rather than to an empty LicenseInfo.
            if (aspli == null)
            {
                return null;
            }

            var licenseInfo = new LicenseInfo();
            // The empty catch stops copying at the first failure, and the partial object is still
            // returned. For example, if maintenanceRenewalDate does not match DATE_FORMAT,
            // ActivationDate and ActivationKey are already set, but Company, ExpiryDate and every
            // field after them keep their defaults.
            try
            {
                // Activation, expiry and order dates use RETURN_DATE_FORMAT, while the maintenance
                // renewal date uses DATE_FORMAT. All four parse with the invariant culture, so the
                // machine's locale cannot change the result.
                licenseInfo.ActivationDate = DateTime.ParseExact(aspli.activationDate, RETURN_DATE_FORMAT,
                    CultureInfo.InvariantCulture);
                licenseInfo.ActivationKey = aspli.avkey;
                licenseInfo.MaintenanceRenewalDate = DateTime.ParseExact(aspli.maintenanceRenewalDate,
                    DATE_FORMAT, CultureInfo.InvariantCulture);
                licenseInfo.Company = aspli.userCompany;
                licenseInfo.Country = aspli.country;
                licenseInfo.ComputerKey = aspli.pckey;
                licenseInfo.ComputerID = aspli.computerID;
                licenseInfo.ComputerName = aspli.computerName;
                licenseInfo.Duration = aspli.duration;
                licenseInfo.Email = aspli.userEmail;
                licenseInfo.ExpiryDate = DateTime.ParseExact(aspli.expiryDate, RETURN_DATE_FORMAT,
                    CultureInfo.InvariantCulture);
                licenseInfo.Features = aspli.features;
                licenseInfo.FloatingLicenseLocation = aspli.floatingLicenseLocation;
                licenseInfo.FullName = aspli.userFullName;
                // The integer codes are cast to enums; a code without a named member still casts
                // without error.
                licenseInfo.LicenseModel = (ELicenseModel) aspli.licenseModel;
                licenseInfo.OrderID = aspli.orderID;
                licenseInfo.ReceiptID = aspli.receiptID;
                licenseInfo.ProductID = aspli.productID;
                licenseInfo.MajorVersion = aspli.majorVersion;
                licenseInfo.MinorVersion = aspli.minorVersion;
                licenseInfo.NumLicenses = aspli.numLicenses;
                licenseInfo.FloatingSeats = aspli.floatingSeats;
                licenseInfo.UserData = aspli.userData;
                licenseInfo.AffiliateID = aspli.affiliateID;
                licenseInfo.UserID = aspli.userID;
                licenseInfo.ComputerType = (EComputerType) aspli.computerType;
                licenseInfo.OrderStatus = (EOrderStatus) aspli.orderStatus;
                licenseInfo.Comment = aspli.comment;
                licenseInfo.LegacyKey = aspli.legacyKey;
                licenseInfo.GenericLicense = aspli.genericLicense;
                licenseInfo.AvailableLicenses = aspli.availableLicenses;
                // The proxy's disabled flag becomes RevokedLicense.
                licenseInfo.RevokedLicense = aspli.disabled;
                licenseInfo.OrderDate = DateTime.ParseExact(aspli.orderDate, RETURN_DATE_FORMAT,
                    CultureInfo.InvariantCulture);
                licenseInfo.ActivationCount = aspli.activationCount;
                licenseInfo.ProductProperties = aspli.productProperties;
                licenseInfo.BundleID = aspli.bundleID;
                licenseInfo.ProductName = aspli.productName;
                licenseInfo.MaxReleaseCount = aspli.maxReleaseCount;
                licenseInfo.MaxReleasePeriodInDays = aspli.maxReleasePeriodInDays;
                licenseInfo.OrganizationID = aspli.organizationID;
            }
            catch
            {
            }


            return licenseInfo;
        }


        /// <summary>
        /// Copies each listed customer field into a new SOAP proxy object and flattens
        /// OrganizationInfo to its ID, which requires OrganizationInfo to be non-null. No masking
        /// happens here; callers overwrite Email or pass a masked previous email separately.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ConvertQlmCustomerInfo(IQlmCustomerInfo ci)
        {
            QlmAspService.QlmCustomerInfo result = new QlmAspService.QlmCustomerInfo
            {
                Address1 = ci.Address1,
                Address2 = ci.Address2,
                City = ci.City,
                Company = ci.Company,
                Country = ci.Country,
                CreatedByAffiliate = ci.CreatedByAffiliate,
                CreationDate = ci.CreationDate,
                CustomerID = ci.CustomerID,
                Email = ci.Email,
                Fax = ci.Fax,
                FullName = ci.FullName,
                IncludeInMailList = ci.IncludeInMailList,
                IpAddress = ci.IpAddress,
                LoginName = ci.LoginName,
                Mobile = ci.Mobile,
                ModifiedDate = ci.ModifiedDate,
                Notes = ci.Notes,
                OrganizationID = ci.OrganizationInfo.OrganizationID,
                Phone = ci.Phone,
                PrivacyConsent = ci.PrivacyConsent,
                PrivacyConsentLastUpdate = ci.PrivacyConsentLastUpdate,
                State = ci.State,
                TransientData = ci.TransientData,
                Zip = ci.Zip,
                UserData1 = ci.UserData1,
                ExternalID = ci.ExternalID,
                EmailDistributionList = ci.EmailDistributionList
            };
            return result;
        }

        /// <summary>Converts the qlm organization information.</summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            // Copies the organization fields into a new SOAP proxy object. Because the result is a
            // separate instance, callers can replace its name without touching oi.
            QlmAspService.QlmOrganizationInfo result = new QlmAspService.QlmOrganizationInfo
            {
                PrimaryContactID = oi.PrimaryContactID,
                SecondaryContactID = oi.SecondaryContactID,
                OrganizationName = oi.OrganizationName,
                OrganizationID = oi.OrganizationID,
                OrganizationNotes = oi.OrganizationNotes,
                AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses,
                UserGroupID = oi.UserGroupID,
                Domains = oi.Domains
            };
            return result;
        }


        /// <summary>Converts the qlm arguments.</summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            // qlmArguments.ArgumentList must be non-null. An empty list yields an empty array, and
            // a list of three arguments yields a three-element proxy array in the same order.
            var qlmArguments2 = new QlmAspService.QlmArguments();
            qlmArguments2.ArgumentList = new QlmAspService.QlmArgument[qlmArguments.ArgumentList.Length];
            for (var i = 0; i < qlmArguments.ArgumentList.Length; i++)
            {
                // Name and Type are copied as they are, while each Value is turned into text with
                // ValueConverter.ToText, since the proxy argument holds a textual value.
                qlmArguments2.ArgumentList[i] = new QlmAspService.QlmArgument
                {
                    Name = qlmArguments.ArgumentList[i].Name,
                    Type = qlmArguments.ArgumentList[i].Type,
                    Value = ValueConverter.ToText(qlmArguments.ArgumentList[i].Value)
                };
            }

            return qlmArguments2;
        }


        /// <summary>Converts the qlm organization information.</summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            // This reverse mapping reads oi without a null check, so callers must pass a non-null
            // object; GetOrganization tests for null first.
            IQlmOrganizationInfo result = new QlmOrganizationInfo();
            result.PrimaryContactID = oi.PrimaryContactID;
            result.SecondaryContactID = oi.SecondaryContactID;
            result.OrganizationName = oi.OrganizationName;
            result.OrganizationID = oi.OrganizationID;
            result.OrganizationNotes = oi.OrganizationNotes;
            result.AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses;
            result.UserGroupID = oi.UserGroupID;
            result.Domains = oi.Domains;
            return result;
        }
        
        /// <summary>Updates the user ex.</summary>
        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo,
            out string response)
        {
            // The reply starts empty and stays empty if a SOAP fault has a non-matching HRESULT.
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Only previousEmail is masked; the customer's own email travels unmasked on both
                // branches.
                var maskedPreviousEmailValue = wsUtils.EncodeRequestData(previousEmail,
                    wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // The conversion runs before the branch is chosen, so a null OrganizationInfo
                // throws even on the .NET Core path, which sends customerInfo directly.
                QlmAspService.QlmCustomerInfo qlmCustomerInfo = ConvertQlmCustomerInfo(customerInfo);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The .NET Core branch receives the caller's customerInfo object together with
                    // the masked previous email.
                    response = QlmLicenseWebServiceExtensions.UpdateUserEx4(this, GetWebServiceUrl(webServiceUrl),
                        maskedPreviousEmailValue, customerInfo);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // The whole converted record goes out in one SOAP call.
                        response = soapClient.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension,
                                maskedPreviousEmailValue, qlmCustomerInfo)
                            .Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // On the matching HRESULT the update is retried as UpdateUserEx2 with only
                        // the listed flat fields. Organization, login name, user data, external ID
                        // and email distribution list are not sent.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            response = soapClient.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension,
                                maskedPreviousEmailValue,
                                customerInfo.FullName,
                                customerInfo.Email, customerInfo.Phone, customerInfo.Fax,
                                customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                                customerInfo.Address2,
                                customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country,
                                customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList,
                                customerInfo.CreatedByAffiliate,
                                customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex2)
            {
                // As in the other update methods, no parse step follows, so the error text is what
                // the caller receives.
                response = ConstructErrorResponse(Resources.LocalizedString28, ex2, webServiceUrl);
            }
        }

        /// <summary>Updates the privacy consent.</summary>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            // The reply starts empty, which ParseResults at the end also receives if nothing is
            // sent.
            response = string.Empty;
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // The email that identifies the consent record is masked with the communication
                // key.
                var maskedEmail = wsUtils.EncodeRequestData(email, wsUtils.CommunicationEncryptionKey,
                    encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdatePrivacyConsent(this,
                        GetWebServiceUrl(webServiceUrl), maskedEmail, consent);
                }
                else
                {
                    var soapClient = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // The SOAP reply for this operation is read from its result field rather than
                    // a response field.
                    response = soapClient.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, maskedEmail,
                        consent).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            // ParseResults runs outside any try block, so an exception it throws reaches the
            // caller instead of becoming a false result.
            ILicenseInfo li = new LicenseInfo();
            var errorMessage = string.Empty;
            if (ParseResults(response, ref li, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        /// <summary>Deletes the user.</summary>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            // Forwards to DeleteUserEx with false as the third argument, and returns its flag and
            // reply unchanged.
            return DeleteUserEx(webServiceUrl, email, false, out response);
        }
    }
}
