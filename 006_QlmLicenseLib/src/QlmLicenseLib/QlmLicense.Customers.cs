/*
 * Client-side wrappers for customer, organization and license-key calls to a licensing web
 * service, plus converters between library types and the QlmAspService proxy types and a binding
 * factory. Each public call shows the nag dialog, runs a debugger license check, encrypts the
 * identifying argument (email, organization name or activation key), then picks a path per URL. If
 * UseNetCoreServer is true, a same-named overload on this receives GetWebServiceUrl(url) and
 * returns the raw response string. Otherwise a SOAP proxy from CreateConfiguredService is called
 * and blocked on with .Result. Many methods then pass that response string to ParseResults,
 * ParseBooleanResult or ParseIntResult to produce their bool or int result.
 */
using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Forwards to UpdateUserEx2 with privacyConsent fixed to false, so callers of this signature
    /// always send consent as false.
    /// </summary>
    public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail,
        string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1,
        string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
        string customerIP, string customerNotes, bool includeInMailList, string affiliateID, out string response)
    {
        UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile,
            customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry,
            customerIP, customerNotes, includeInMailList, affiliateID, false, out response);
    }

    /// <summary>
    /// Only previousEmail, which identifies the record to change, is encrypted; the new field
    /// values travel as given. The server reply is handed back in response unparsed, so callers
    /// must inspect it themselves.
    /// </summary>
    public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail,
        string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1,
        string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry,
        string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent,
        out string response)
    {
        // The out parameter is assigned up front so it is set on every return path; it stays empty
        // if neither branch assigns it.
        response = string.Empty;

        // The nag dialog and debugger check run before any encryption or network work, the same
        // order every public call here uses.
        DisplayNagDialog();

        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            // Customer calls encrypt with CommunicationEncryptionKey, while organization calls and
            // user deletion use AdminEncryptionKey.
            var encodedPreviousEmail = wsUtils.BuildEncryptedArgs(previousEmail,
                wsUtils.CommunicationEncryptionKey,
                encryptionEncoding);

            // The server kind is decided per call from the URL, so one instance can talk to both
            // kinds of server.
            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                // The .NET Core overload receives the URL after GetWebServiceUrl, whereas the SOAP
                // branch gives the raw URL to CreateConfiguredService.
                response = this.UpdateUserEx2(GetWebServiceUrl(webServiceUrl), encodedPreviousEmail,
                    customerName,
                    customerEmail, customerPhone,
                    customerFax, customerMobile, customerCompany, customerAddress1,
                    customerAddress2, customerCity,
                    customerState, customerZip,
                    customerCountry, customerIP, customerNotes,
                    includeInMailList, affiliateID, privacyConsent);
            }
            else
            {
                // QlmWebServiceUtils.soapExtension is passed as the first argument of every proxy
                // call in this file.
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

                // .Result blocks the calling thread until the SOAP call finishes and yields the
                // server's response string.
                response = web.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, encodedPreviousEmail, customerName,
                    customerEmail, customerPhone,
                    customerFax, customerMobile, customerCompany, customerAddress1,
                    customerAddress2, customerCity,
                    customerState, customerZip,
                    customerCountry, customerIP, customerNotes,
                    includeInMailList, affiliateID, privacyConsent).Result.response;
            }
        }
        catch (WebException ex)
        {
            // Only a WebException is turned into an error response that names the URL; any other
            // exception propagates to the caller.
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }
    }


    /// <summary>
    /// Same update as UpdateUserEx2 but fed from a customer object, and it also sends the
    /// organization ID, so customerInfo.OrganizationInfo must be non-null.
    /// </summary>
    public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            var encodedPreviousEmail = wsUtils.BuildEncryptedArgs(previousEmail,
                wsUtils.CommunicationEncryptionKey,
                encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                response = this.UpdateUserEx3(GetWebServiceUrl(webServiceUrl), encodedPreviousEmail,
                    customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                    customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                    customerInfo.Address2,
                    customerInfo.City, customerInfo.State, customerInfo.Zip,
                    customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes,
                    customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent,
                    customerInfo.OrganizationInfo.OrganizationID);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

                try
                {
                    // Tries the newer proxy operation first, which carries OrganizationID.
                    response = web.UpdateUserEx3Async(
                        QlmWebServiceUtils.soapExtension,
                        encodedPreviousEmail, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                        customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                        customerInfo.Address2,
                        customerInfo.City, customerInfo.State, customerInfo.Zip,
                        customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes,
                        customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent,
                        customerInfo.OrganizationInfo.OrganizationID).Result.response;
                }
                catch (AggregateException agEx)
                {
                    // An AggregateException whose HRESULT equals this value triggers a retry
                    // through UpdateUserEx2Async, which has no organization parameter, so the
                    // organization is not sent on that path; other HRESULTs are caught without
                    // rethrow and response stays empty.
                    var ex = Marshal.GetHRForException(agEx);
                    if (ex == unchecked((int)0x80131500))
                    {
                        response = web.UpdateUserEx2Async(
                            QlmWebServiceUtils.soapExtension,
                            encodedPreviousEmail, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                            customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                            customerInfo.Address2,
                            customerInfo.City, customerInfo.State, customerInfo.Zip,
                            customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes,
                            customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate,
                            customerInfo.PrivacyConsent).Result.response;
                    }
                }
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }
    }

    /// <summary>
    /// Requires the enterprise debugger check. On success, writes the ID returned by the server
    /// back into the caller's orgInfo.
    /// </summary>
    public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
        var res = false;
        response = string.Empty;

        DisplayNagDialog();

        CheckEnterpriseLicenseFromDebugger(webServiceUrl);

        try
        {
            // The SOAP-shaped copy is built before the branch, so it exists even when the .NET
            // Core path is taken.
            var orgInf = ConvertQlmOrganizationInfo(orgInfo);

            var encodedOrganizationName = wsUtils.BuildEncryptedArgs(orgInfo.OrganizationName,
                wsUtils.AdminEncryptionKey,
                encryptionEncoding);

            // The plaintext name is replaced by the encrypted one only in the converted object;
            // orgInfo itself is never assigned the encrypted name here.
            orgInf.OrganizationName = encodedOrganizationName;

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                // The .NET Core overload takes the library type, so a separate QlmOrganizationInfo
                // is built from orgInfo and given the encrypted name.
                var orgInfoTmp = new QlmOrganizationInfo(orgInfo);
                orgInfoTmp.OrganizationName = encodedOrganizationName;

                response = this.AddOrganization(GetWebServiceUrl(webServiceUrl), orgInfoTmp);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                response = web.AddOrganizationAsync(QlmWebServiceUtils.soapExtension, orgInf).Result.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        // Runs for every outcome, including a constructed error response, so the bool result
        // always reflects what ParseResults makes of response.
        try
        {
            var errorMsg = string.Empty;

            ILicenseInfo licInfo = new LicenseInfo();
            var parseResult = ParseResults(response, ref licInfo, ref errorMsg);

            if (parseResult)
            {
                // OrganizationID of -1 means the reply carried no ID, so the caller's value is
                // left as it was; for example, a reply with ID 42 sets orgInfo.OrganizationID to
                // 42.
                if (licInfo.OrganizationID != -1)
                {
                    orgInfo.OrganizationID = licInfo.OrganizationID;
                }

                res = true;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        return res;
    }

    /// <summary>
    /// Same steps as AddOrganization, except that nothing from the reply is copied back into
    /// orgInfo; only the parse outcome is returned.
    /// </summary>
    public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
        var res = false;
        response = string.Empty;

        DisplayNagDialog();


        CheckEnterpriseLicenseFromDebugger(webServiceUrl);

        try
        {
            var orgInf = ConvertQlmOrganizationInfo(orgInfo);


            var encodedOrganizationName = wsUtils.BuildEncryptedArgs(orgInfo.OrganizationName,
                wsUtils.AdminEncryptionKey,
                encryptionEncoding);

            orgInf.OrganizationName = encodedOrganizationName;

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                var orgInfoTmp = new QlmOrganizationInfo(orgInfo);
                orgInfoTmp.OrganizationName = encodedOrganizationName;

                response = this.UpdateOrganization(GetWebServiceUrl(webServiceUrl), orgInfoTmp);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

                response = web.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension, orgInf).Result.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }


        try
        {
            var errorMsg = string.Empty;

            ILicenseInfo licInfo = new LicenseInfo();

            // licInfo is filled by ParseResults but only the success flag is used.
            var parseResult = ParseResults(response, ref licInfo, ref errorMsg);

            if (parseResult)
            {
                res = true;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        return res;
    }

    /// <summary>
    /// Same shape as UpdateOrganization; the whole organization record is sent with its name
    /// encrypted, and the result is true only when the reply parses as success.
    /// </summary>
    public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
        var res = false;
        response = string.Empty;

        DisplayNagDialog();

        CheckEnterpriseLicenseFromDebugger(webServiceUrl);

        try
        {
            var orgInf = ConvertQlmOrganizationInfo(orgInfo);

            var encodedOrganizationName = wsUtils.BuildEncryptedArgs(orgInfo.OrganizationName,
                wsUtils.AdminEncryptionKey,
                encryptionEncoding);

            orgInf.OrganizationName = encodedOrganizationName;

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                var orgInfoTmp = new QlmOrganizationInfo(orgInfo);
                orgInfoTmp.OrganizationName = encodedOrganizationName;

                response = this.DeleteOrganization(GetWebServiceUrl(webServiceUrl), orgInfoTmp);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                response = web.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension, orgInf).Result.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        try
        {
            var errorMsg = string.Empty;

            ILicenseInfo licInfo = new LicenseInfo();

            var parseResult = ParseResults(response, ref licInfo, ref errorMsg);

            if (parseResult)
            {
                res = true;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        return res;
    }

    /// <summary>
    /// Looks up an organization by orgID and the encrypted orgName and returns the server's record,
    /// or null when the SOAP call returns none or fails with a WebException.
    /// </summary>
    public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
    {
        IQlmOrganizationInfo result = null;
        var response = string.Empty;
        QlmAspService.QlmOrganizationInfo organization = null;
        DisplayNagDialog();

        CheckEnterpriseLicenseFromDebugger(webServiceUrl);

        try
        {
            // This object is only a holder for the name to encrypt; the method's result is
            // replaced by the converted reply, or by null.
            result = new QlmOrganizationInfo();
            result.OrganizationID = orgID;
            result.OrganizationName = orgName;

            var encodedOrgName = wsUtils.BuildEncryptedArgs(result.OrganizationName,
                wsUtils.AdminEncryptionKey,
                encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                // The .NET Core path returns whatever ParseOrganizationResponse produces,
                // bypassing the null handling below.
                var rs = QlmLicenseWebServiceExtensions.GetOrganization(this, GetWebServiceUrl(webServiceUrl), orgID, encodedOrgName);
                var rs2 = QlmLicenseWebServiceExtensions.ParseOrganizationResponse(rs);

                return rs2;
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                // The request object bundles the extension, ID and encrypted name for the
                // generated proxy.
                var request = new QlmAspService.GetOrganizationRequest(QlmWebServiceUtils.soapExtension, orgID, encodedOrgName);

                var ret = web.GetOrganizationAsync(request).Result;
                organization = ret.organizationInfo;
                // response is kept for symmetry but is not returned; only the organization object
                // decides the result.
                response = ret.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        // A WebException leaves organization null, so a failed SOAP request returns null rather
        // than an error text.
        if (organization != null)
        {
            result = ConvertAspOrganizationInfo(organization);
        }
        else
        {
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Maps a proxy license record to a LicenseInfo; a null input returns null.
    /// </summary>
    internal static LicenseInfo ConvertAspLicenseInfo(QlmAspService.LicenseInfo l)
    {
        LicenseInfo result;
        if (l == null)
        {
            return null;
        }

        result = new LicenseInfo();

        try
        {
            // Activation, expiry and order dates must match RETURN_DATE_FORMAT, while the
            // maintenance renewal date uses DATE_FORMAT, all under the invariant culture.
            result.ActivationDate = DateTime.ParseExact(l.activationDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
            result.ActivationKey = l.avkey;
            result.MaintenanceRenewalDate = DateTime.ParseExact(l.maintenanceRenewalDate, DATE_FORMAT, CultureInfo.InvariantCulture);
            result.Company = l.userCompany;
            result.Country = l.country;
            result.ComputerKey = l.pckey;
            result.ComputerID = l.computerID;
            result.ComputerName = l.computerName;
            result.Duration = l.duration;
            result.Email = l.userEmail;
            result.ExpiryDate = DateTime.ParseExact(l.expiryDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
            result.Features = l.features;
            result.FloatingLicenseLocation = l.floatingLicenseLocation;
            result.FullName = l.userFullName;
            // The integer casts to enums do not check that the value is a defined member.
            result.LicenseModel = (ELicenseModel)l.licenseModel;
            result.OrderID = l.orderID;
            result.ReceiptID = l.receiptID;
            result.ProductID = l.productID;
            result.MajorVersion = l.majorVersion;
            result.MinorVersion = l.minorVersion;
            result.NumLicenses = l.numLicenses;
            result.FloatingSeats = l.floatingSeats;
            result.UserData = l.userData;
            result.AffiliateID = l.affiliateID;
            result.UserID = l.userID;
            result.ComputerType = (EComputerType)l.computerType;
            result.OrderStatus = (EOrderStatus)l.orderStatus;
            result.Comment = l.comment;
            result.LegacyKey = l.legacyKey;
            result.GenericLicense = l.genericLicense;
            result.AvailableLicenses = l.availableLicenses;
            result.RevokedLicense = l.disabled;
            result.OrderDate = DateTime.ParseExact(l.orderDate, RETURN_DATE_FORMAT, CultureInfo.InvariantCulture);
            result.ActivationCount = l.activationCount;
            result.ProductProperties = l.productProperties;
            result.BundleID = l.bundleID;
            result.ProductName = l.productName;
            result.MaxReleaseCount = l.maxReleaseCount;
            result.MaxReleasePeriodInDays = l.maxReleasePeriodInDays;
            result.OrganizationID = l.organizationID;
        }
        catch
        {
        }

        return result;
    }

    /// <summary>
    /// Field-by-field copy into the proxy customer type for the UpdateUserEx4 SOAP call;
    /// ci.OrganizationInfo must be non-null because its ID is read.
    /// </summary>
    private QlmAspService.QlmCustomerInfo ConvertCustomerInfo(IQlmCustomerInfo ci)
    {
        var result = new QlmAspService.QlmCustomerInfo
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
            EmailDistributionList = ci.EmailDistributionList,
        };

        return result;
    }

    /// <summary>
    /// Copies the organization fields as they are; callers then overwrite OrganizationName with the
    /// encrypted value before sending.
    /// </summary>
    public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
    {
        var result = new QlmAspService.QlmOrganizationInfo
        {
            PrimaryContactID = oi.PrimaryContactID,
            SecondaryContactID = oi.SecondaryContactID,
            OrganizationName = oi.OrganizationName,
            OrganizationID = oi.OrganizationID,
            OrganizationNotes = oi.OrganizationNotes,
            AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses,
            UserGroupID = oi.UserGroupID,
            Domains = oi.Domains,
        };

        return result;
    }

    /// <summary>
    /// Builds a proxy array of the same length as ArgumentList, so an empty list yields a
    /// zero-length array. Each Value is sent as its ToString text, so every Value must be non-null.
    /// </summary>
    public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
    {
        var result = new QlmAspService.QlmArguments();
        result.ArgumentList = new QlmAspService.QlmArgument[qlmArguments.ArgumentList.Count];

        for (var i = 0; i < qlmArguments.ArgumentList.Count; i++)
        {
            result.ArgumentList[i] = new QlmAspService.QlmArgument
            {
                Name = qlmArguments.ArgumentList[i].Name,
                Type = qlmArguments.ArgumentList[i].Type,
                Value = qlmArguments.ArgumentList[i].Value.ToString()
            };
        }

        return result;
    }

    /// <summary>
    /// Reverse of ConvertQlmOrganizationInfo; OrganizationName is copied exactly as the server sent
    /// it, with no decryption here.
    /// </summary>
    public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
    {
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

    /// <summary>
    /// Sends the whole customer record in one object rather than as separate fields.
    /// </summary>
    public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            var encodedPreviousEmail = wsUtils.BuildEncryptedArgs(previousEmail,
                wsUtils.CommunicationEncryptionKey,
                encryptionEncoding);

            // Conversion runs before the branch, so a null OrganizationInfo throws here even when
            // the .NET Core path would be taken.
            var ci = ConvertCustomerInfo(customerInfo);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                // The .NET Core overload receives the original customerInfo, not the converted
                // proxy object.
                response = this.UpdateUserEx4(GetWebServiceUrl(webServiceUrl), encodedPreviousEmail, customerInfo);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

                try
                {
                    response = web.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension, encodedPreviousEmail, ci).Result.response;
                }
                catch (AggregateException agEx)
                {
                    // On an AggregateException with this HRESULT, falls back to
                    // UpdateUserEx2Async. That call carries only the basic contact fields, so
                    // login name, user data, external ID, distribution list and organization are
                    // not sent on that path.
                    var ex = Marshal.GetHRForException(agEx);
                    if (ex == unchecked((int)0x80131500))
                    {
                        response = web.UpdateUserEx2Async(
                            QlmWebServiceUtils.soapExtension,
                            encodedPreviousEmail, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                            customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1,
                            customerInfo.Address2,
                            customerInfo.City, customerInfo.State, customerInfo.Zip,
                            customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes,
                            customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate,
                            customerInfo.PrivacyConsent).Result.response;
                    }
                }
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }
    }

    /// <summary>
    /// Sets the privacy consent flag for the customer identified by email and returns true only
    /// when the reply parses as success.
    /// </summary>
    public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            var encodedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.CommunicationEncryptionKey,
                encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                response = this.UpdatePrivacyConsent(GetWebServiceUrl(webServiceUrl), encodedEmail, consent);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

                // This SOAP operation exposes its reply as result rather than response.
                response = web.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, encodedEmail, consent).Result.result;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        ILicenseInfo licInfo = new LicenseInfo();

        var errorMsg = string.Empty;
        var errorLocation = string.Empty;

        var parseResult = ParseResults(response, ref licInfo, ref errorMsg);

        return parseResult ? true : false;
    }

    /// <summary>
    /// Deletes only the customer record, passing deleteUserAccount as false.
    /// </summary>
    public bool DeleteUser(string webServiceUrl, string email, out string response)
    {
        var isResp = DeleteUserEx(webServiceUrl, email, false, out response);
        return isResp;
    }

    /// <summary>
    /// Encrypts the email with AdminEncryptionKey, unlike the customer update calls, yet runs the
    /// plain rather than the enterprise debugger check.
    /// </summary>
    public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            var encodedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                response = this.DeleteUserEx(GetWebServiceUrl(webServiceUrl), encodedEmail, deleteUserAccount);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                response = web.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, encodedEmail, deleteUserAccount).Result.result;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        ILicenseInfo licInfo = new LicenseInfo();

        var errorMsg = string.Empty;
        var errorLocation = string.Empty;

        var parseResult = ParseResults(response, ref licInfo, ref errorMsg);

        return parseResult ? true : false;
    }

    /// <summary>
    /// Returns the server's raw reply for the key without parsing it; IsLicenseKeyRevoked and
    /// CheckLicenseKeyStatus parse this reply.
    /// </summary>
    public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
    {
        response = string.Empty;

        DisplayNagDialog();

        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            // A null or empty key returns before any encryption or network call.
            if (string.IsNullOrEmpty(activationKey))
            {
                CreateServerErrorResponse(Resources.strLicenseMissingActivationKey, null, webServiceUrl,
                    EServerErrorCode.License_MissingArgument);

                return;
            }

            var encodedActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey,
                encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                response = this.IsLicenseKeyValid(GetWebServiceUrl(webServiceUrl), encodedActivationKey);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                response = web.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, encodedActivationKey).Result.response;
            }
        }
        catch (WebException ex)
        {
            // Unlike the other methods here, a WebException is turned into a result document by
            // CreateErrorResultXml, which is not given the URL.
            response = CreateErrorResultXml(Resources.strWebServiceRequestFailed, ex);
        }
    }

    /// <summary>
    /// Returns true whenever the parsed status is Error, whichever value ParseResults returns; the
    /// two ternary branches give the same answer.
    /// </summary>
    public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
    {
        var response = string.Empty;
        IsLicenseKeyValid(webServiceUrl, activationKey, out response);

        ILicenseInfo licInfo = new LicenseInfo();

        var errorMsg = string.Empty;
        var errorLocation = string.Empty;

        var parseResult = ParseResults(response, ref licInfo, ref errorMsg);

        return parseResult
            ? licInfo.Status == ReturnStatus.Error ? true : false
            : licInfo.Status == ReturnStatus.Error
                ? true
                : false;
    }

    /// <summary>
    /// Same query as IsLicenseKeyRevoked but also hands back the server error code and message. The
    /// return value of ParseResults is ignored, and true means the parsed status is Error.
    /// </summary>
    private bool CheckLicenseKeyStatus(string webServiceUrl, string activationKey, out EServerErrorCode serverErrorCode,
        out string errorMsg)
    {
        errorMsg = string.Empty;

        var response = string.Empty;
        IsLicenseKeyValid(webServiceUrl, activationKey, out response);

        ILicenseInfo licInfo = new LicenseInfo();

        ParseResults(response, ref licInfo, ref errorMsg);

        serverErrorCode = licInfo.ServerErrorCode;

        return licInfo.Status == ReturnStatus.Error;
    }

    /// <summary>
    /// Asks whether the key is activated on computerID. A null or empty key returns false with a
    /// missing-key message before any network call.
    /// </summary>
    public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
    {
        DisplayNagDialog();
        CheckLicenseFromDebugger(webServiceUrl);

        var response = string.Empty;
        try
        {
            if (string.IsNullOrEmpty(activationKey))
            {
                errorMsg = Resources.strLicenseMissingActivationKey;
                return false;
            }

            var encodedActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey,
                encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                response = this.IsLicenseKeyActivated(GetWebServiceUrl(webServiceUrl), encodedActivationKey, computerID);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                response = web.IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension, encodedActivationKey, computerID).Result.response;
            }
        }
        catch (WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        ILicenseInfo licInfo = new LicenseInfo();

        var errorLocation = string.Empty;
        // Reads the licenseKeyActivated value from the reply, defaulting to false, and lets
        // ParseBooleanResult supply errorMsg.
        return ParseBooleanResult(response, "licenseKeyActivated", false, out errorMsg);
    }

    /// <summary>
    /// There is no empty-key check here, so the key is encrypted and sent as given.
    /// </summary>
    public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
    {
        var response = string.Empty;
        DisplayNagDialog();
        CheckLicenseFromDebugger(webServiceUrl);

        try
        {
            var encodedActivationKey =
                wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

            var useNetCore = UseNetCoreServer(webServiceUrl);

            if (useNetCore)
            {
                response = this.GetRemainingActivations(GetWebServiceUrl(webServiceUrl), encodedActivationKey);
            }
            else
            {
                var web = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                response = web.GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension, encodedActivationKey).Result.response;
            }
        }
        catch (Exception failure) when (AsWebException(failure) is WebException ex)
        {
            response = ConstructErrorResponse(Resources.strWebServiceRequestFailed, ex, webServiceUrl);
        }

        // -1 is the default when remainingActivations cannot be read, so callers can tell a
        // failure from a real count of 0.
        return ParseIntResult(response, "remainingActivations", -1, out errorMsg);
    }

    /// <summary>
    /// Revoking and restoring are both done through UpdateLicenseInfo with a small XML argument.
    /// revoke true sends Disabled="-1" and false sends Disabled="0", and the result of
    /// UpdateLicenseInfo is returned unchanged.
    /// </summary>
    public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
    {
        var arguments = "";

        if (revoke)
        {
            arguments = "<licenseArguments Disabled=\"-1\" />";
        }
        else
        {
            arguments = "<licenseArguments Disabled=\"0\" />";
        }

        var isResp = UpdateLicenseInfo(webServiceUrl, activationKey, arguments, out response);
        return isResp;
    }

    /// <summary>
    /// https selects transport security, and anything else selects no security, so the URL scheme
    /// and this flag must agree.
    /// </summary>
    public BasicHttpBinding ConfigBinding(bool https)
    {
        BasicHttpBinding binding;

        if (https)
        {
            binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
        }
        else
        {
            binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
        }

        binding.Name = "Bratelor";
        binding.CloseTimeout = TimeSpan.FromMinutes(1);
        binding.OpenTimeout = TimeSpan.FromMinutes(1);

        // The floor is 1000 * 60 * 30 = 1,800,000 ms. A larger Timeout such as 3,600,000 raises
        // send and receive to 60 minutes, while a smaller one such as 5,000 still leaves 30
        // minutes.
        var timeout = (long)(1000 * 60 * 30); // 30 mins

        if (Timeout > timeout)
        {
            timeout = Timeout;
        }

        binding.ReceiveTimeout = TimeSpan.FromMilliseconds(timeout);
        binding.SendTimeout = TimeSpan.FromMilliseconds(timeout);
        binding.BypassProxyOnLocal = false;
        // Message, array and string limits are raised to int.MaxValue so large replies are not
        // rejected, while depth, bytes per read and name table stay bounded.
        binding.MaxBufferPoolSize = int.MaxValue;
        binding.MaxReceivedMessageSize = int.MaxValue;
        binding.TextEncoding = Encoding.UTF8;
        binding.UseDefaultWebProxy = true;
        binding.AllowCookies = false;

        binding.ReaderQuotas.MaxDepth = 32;
        binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
        binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
        binding.ReaderQuotas.MaxBytesPerRead = 4096;
        binding.ReaderQuotas.MaxNameTableCharCount = 163840;

        // Transport security is applied again and client credentials are set to none, so only the
        // server is authenticated over TLS.
        if (https)
        {
            binding.Security.Mode = BasicHttpSecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
        }

        return binding;
    }
}
