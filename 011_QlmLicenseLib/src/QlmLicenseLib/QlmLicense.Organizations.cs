/*
 * Creates, deletes and fetches organization records on a license web service, and converts between
 * the library's own types and the wire types in QlmAspService. For each call,
 * IsActivationKeyEncrypted decides the transport. When it is true, the request goes to the REST
 * address from GetRestServiceUrl; otherwise it goes through the SOAP client from GetWebService.
 * Update and Delete encrypt the password with the wsUtils key and encryptionEncoding before
 * sending. They then judge success only by passing the server's reply text to
 * PrivacyConsentValidateResponse. A WebException becomes friendly response text instead of
 * propagating.
 */
using System;
using System.Globalization;
using System.Net;
namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true only when the reply text passes PrivacyConsentValidateResponse. The out
        /// parameter carries either the raw server reply or, after a WebException, the friendly
        /// message built from it.
        /// </summary>
        public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            bool flag = false;
            bool flag2 = false;
            QlmOrganizationInfo organizationInfo = null;
            response = string.Empty;
            // These two run before the try, so anything they raise reaches the caller instead of
            // being turned into response text.
            this.ThrowIfDisposed();
            this.ValidateUrlScheme(webServiceUrl);
            try
            {
                // The SOAP payload is built first and its copied plain password is overwritten.
                // The REST branch builds its own object and receives the same encrypted string, so
                // either transport sends the encrypted value rather than orgInfo.Password.
                QlmAspService.QlmOrganizationInfo qlmOrganizationInfo = ConvertQlmOrganizationInfo(orgInfo);
                string encryptedPassword = this.wsUtils.EncryptString(orgInfo.Password, this.wsUtils.EncryptionKey, this.encryptionEncoding);
                qlmOrganizationInfo.password = encryptedPassword;
                // Picks the transport per URL. True means a REST call to the derived service
                // address; false means the SOAP client built with the current proxy and extension
                // setting.
                flag2 = this.IsActivationKeyEncrypted(webServiceUrl);
                if (flag2)
                {
                    organizationInfo = ToOrganizationInfo(orgInfo);
                    organizationInfo.Password = encryptedPassword;
                    response = this.UpdateOrganizationHttp(this.GetRestServiceUrl(webServiceUrl), organizationInfo);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
                    // Result blocks the calling thread until the SOAP call completes; only the
                    // reply's response text is kept.
                    response = service.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension, qlmOrganizationInfo).Result.response;
                }
            }
            catch (WebException ex) { response = this.FriendlyWebException(QlmLicenseStuff.GetPublicContributionUrl(), ex, webServiceUrl); }
            // This second step always runs, even after a WebException. In that case the friendly
            // message is what gets validated, and the result is true only if that text passes.
            try
            {
                string text = string.Empty;
                ILicenseInfo li = new LicenseInfo();
                // li and text only satisfy the ref parameters; the boolean alone sets the result.
                if (this.PrivacyConsentValidateResponse(response, ref li, ref text))
                {
                    flag = true;
                }
            }
            catch (WebException ex) { response = this.FriendlyWebException(QlmLicenseStuff.GetPublicContributionUrl(), ex, webServiceUrl); }
            return flag;
        }
        /// <summary>
        /// Same flow as UpdateOrganization, step for step, except that the REST and SOAP delete
        /// endpoints are called.
        /// </summary>
        public bool DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            bool flag = false;
            bool flag2 = false;
            QlmOrganizationInfo organizationInfo = null;
            response = string.Empty;
            this.ThrowIfDisposed();
            this.ValidateUrlScheme(webServiceUrl);
            try
            {
                QlmAspService.QlmOrganizationInfo qlmOrganizationInfo = ConvertQlmOrganizationInfo(orgInfo);
                string encryptedPassword = this.wsUtils.EncryptString(orgInfo.Password, this.wsUtils.EncryptionKey, this.encryptionEncoding);
                qlmOrganizationInfo.password = encryptedPassword;
                flag2 = this.IsActivationKeyEncrypted(webServiceUrl);
                if (flag2)
                {
                    organizationInfo = ToOrganizationInfo(orgInfo);
                    organizationInfo.Password = encryptedPassword;
                    response = this.DeleteOrganizationHttp(this.GetRestServiceUrl(webServiceUrl), organizationInfo);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
                    response = service.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension, qlmOrganizationInfo).Result.response;
                }
            }
            catch (WebException ex) { response = this.FriendlyWebException(QlmLicenseStuff.GetPublicContributionUrl(), ex, webServiceUrl); }
            try
            {
                string text = string.Empty;
                ILicenseInfo li = new LicenseInfo();
                if (this.PrivacyConsentValidateResponse(response, ref li, ref text))
                {
                    flag = true;
                }
            }
            catch (WebException ex) { response = this.FriendlyWebException(QlmLicenseStuff.GetPublicContributionUrl(), ex, webServiceUrl); }
            return flag;
        }
        /// <summary>
        /// Returns the organization the server reports for orgID, or null. orgName is placed on the
        /// request object but is not passed to either transport call, and the response text is kept
        /// only locally.
        /// </summary>
        public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
        {
            IQlmOrganizationInfo result = null;
            string response = string.Empty;
            QlmAspService.QlmOrganizationInfo item = null;
            this.ThrowIfDisposed();
            this.ValidateUrlScheme(webServiceUrl);
            try
            {
                IQlmOrganizationInfo iQlmOrganizationInfo = new QlmOrganizationInfo();
                iQlmOrganizationInfo.Id = orgID;
                iQlmOrganizationInfo.OrganizationName = orgName;
                // The password comes from a fresh QlmOrganizationInfo, so it is whatever that
                // type's constructor leaves in Password, not a caller-supplied value.
                string password = this.wsUtils.EncryptString(iQlmOrganizationInfo.Password, this.wsUtils.EncryptionKey, this.encryptionEncoding);
                bool flag = this.IsActivationKeyEncrypted(webServiceUrl);
                if (flag)
                {
                    // The REST branch returns from inside the try with the deserialized JSON,
                    // bypassing the null check and conversion below.
                    string json = this.GetOrganizationHttp(this.GetRestServiceUrl(webServiceUrl), orgID, password);
                    return DeserializeOrganizationInfo(json);
                }
                QlmLicenseLib.QlmWebService.QlmService service = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
                QlmAspService.GetOrganizationRequest request = new QlmAspService.GetOrganizationRequest(QlmWebServiceUtils.soapExtension, orgID, password);
                QlmAspService.GetOrganizationResponse getOrganizationResponse = service.GetOrganizationAsync(request).Result;
                // The SOAP reply carries both an organization and a response string; only the
                // organization decides the result.
                item = getOrganizationResponse.organizationInfo;
                response = getOrganizationResponse.response;
            }
            catch (WebException ex) { response = this.FriendlyWebException(QlmLicenseStuff.GetPublicContributionUrl(), ex, webServiceUrl); }
            // item stays null when SOAP returns no organization or a WebException was caught, and
            // the method then returns null.
            if (item != null)
                result = ConvertFromQlmOrganizationInfo(item);
            else
                result = null;
            return result;
        }

        /// <summary>
        /// Maps a wire LicenseInfo to the library type; a null input gives null. Fields are copied
        /// in order inside a catch-all. If one throws, the partly filled object is still returned.
        /// For example, if ExpiryDateTime fails to parse, CreationDate and ActivationKey are
        /// already set, but ComputerKey and every later field keep their defaults.
        /// </summary>
        internal static LicenseInfo ToLicenseInfo(QlmAspService.LicenseInfo li)
        {
            if (li == null)
            {
                return null;
            }
            LicenseInfo result = new LicenseInfo();
            try
            {
                // Creation, last-accessed and activation dates share one format lookup; the expiry
                // date uses a different one. Parsing uses the invariant culture, so the text must
                // match the format exactly.
                result.CreationDate = DateTime.ParseExact(li.CreationDate, StringTable.Lookup(185257), CultureInfo.InvariantCulture);
                result.ActivationKey = li.ActivationKey;
                result.ExpiryDateTime = DateTime.ParseExact(li.ExpiryDateTime, StringTable.Lookup(185238), CultureInfo.InvariantCulture);
                result.ComputerKey = li.ComputerKey;
                result.ComputerID = li.ComputerID;
                result.ComputerName = li.ComputerName;
                result.CustomerID = li.CustomerID;
                result.Email = li.Email;
                result.Features = li.Features;
                result.FullName = li.FullName;
                result.LastAccessedDate = DateTime.ParseExact(li.LastAccessedDate, StringTable.Lookup(185257), CultureInfo.InvariantCulture);
                result.LicenseID = li.LicenseID;
                result.NumLicenses = li.NumLicenses;
                result.OrderID = li.OrderID;
                // Enum casts here are plain numeric casts, so a number with no defined member
                // passes through without error.
                result.LicenseModel = (ELicenseModel)li.LicenseModel;
                result.ProductID = li.ProductID;
                result.MajorVersion = li.MajorVersion;
                result.MinorVersion = li.MinorVersion;
                result.ProductName = li.ProductName;
                result.Released = li.Released;
                result.Revoked = li.Revoked;
                result.AvailableLicenses = li.AvailableLicenses;
                result.UsedLicenses = li.UsedLicenses;
                result.UserData1 = li.UserData1;
                result.UserData2 = li.UserData2;
                result.ComputerType = (EComputerType)li.ComputerType;
                result.OrderStatus = (EOrderStatus)li.OrderStatus;
                result.Company = li.Company;
                result.Reseller = li.Reseller;
                result.LicenseType = li.LicenseType;
                result.Notes = li.Notes;
                result.Status = li.Status;
                result.ActivationDate = DateTime.ParseExact(li.ActivationDate, StringTable.Lookup(185257), CultureInfo.InvariantCulture);
                result.ClientVersion = li.ClientVersion;
                result.OSVersion = li.OSVersion;
                result.IsTrial = li.IsTrial;
                result.DeactivationCount = li.DeactivationCount;
                result.ActivationCount = li.ActivationCount;
                result.Session = li.Session;
                result.UserData3 = li.UserData3;
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Copies customer fields one to one into the wire type. ci.Organization is dereferenced
        /// for its name, so a null Organization raises NullReferenceException.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ToQlmCustomerInfo(IQlmCustomerInfo ci)
        {
            QlmAspService.QlmCustomerInfo result = new QlmAspService.QlmCustomerInfo();
            result.id = ci.Id;
            result.fullName = ci.FullName;
            result.firstName = ci.FirstName;
            result.lastName = ci.LastName;
            result.email = ci.Email;
            result.company = ci.Company;
            result.phone = ci.Phone;
            result.mobile = ci.Mobile;
            result.fax = ci.Fax;
            result.address1 = ci.Address1;
            result.address2 = ci.Address2;
            result.city = ci.City;
            result.state = ci.State;
            result.postalCode = ci.PostalCode;
            result.country = ci.Country;
            result.title = ci.Title;
            result.notes = ci.Notes;
            result.organizationName = ci.Organization.OrganizationName;
            result.userName = ci.UserName;
            result.includeInMailList = ci.IncludeInMailList;
            result.website = ci.Website;
            result.address3 = ci.Address3;
            result.userDefined1 = ci.UserDefined1;
            result.userDefined2 = ci.UserDefined2;
            result.userDefined3 = ci.UserDefined3;
            result.createdDate = ci.CreatedDate;
            result.lastModifiedDate = ci.LastModifiedDate;
            return result;
        }
        /// <summary>
        /// Copies Password unchanged; Update and Delete overwrite it with the encrypted form after
        /// this returns.
        /// </summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            QlmAspService.QlmOrganizationInfo result = new QlmAspService.QlmOrganizationInfo();
            result.id = oi.Id;
            result.description = oi.Description;
            result.password = oi.Password;
            result.organizationName = oi.OrganizationName;
            result.email = oi.Email;
            result.phone = oi.Phone;
            result.contactName = oi.ContactName;
            result.status = oi.Status;
            return result;
        }
        /// <summary>
        /// Builds a wire argument array the same length as the source list, keeping each item's
        /// index. An empty list gives a zero-length array, not null.
        /// </summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            QlmAspService.QlmArguments result = new QlmAspService.QlmArguments();
            result.arguments = new QlmAspService.QlmArgument[qlmArguments.Arguments.Count];
            for (int i = 0; i < qlmArguments.Arguments.Count; i++)
            {
                // Order is turned into text with Convert.ToString, while alias and name are copied
                // as they are.
                result.arguments[i] = new QlmAspService.QlmArgument
                {
                    alias = qlmArguments.Arguments[i].Alias,
                    name = qlmArguments.Arguments[i].Name,
                    order = Convert.ToString(qlmArguments.Arguments[i].Order)
                };
            }
            return result;
        }
    }
}
