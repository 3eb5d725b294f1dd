/*
 * Client-side wrappers that send administrative data (computer properties, organizations, user
 * accounts, vendors, e-commerce providers) to the license web service and fetch license data sets
 * back. Each public method follows the same sequence: show the nag dialog, run a validate or
 * verify step against the URL, encode the payload with the admin encryption key and this
 * instance's encryptionEncoding, then send it. The payload goes through a REST overload when
 * UseNetCoreServer says so, otherwise through a SOAP QlmService client built with this.GUID. A
 * WebException becomes an error reply string, and the boolean methods pass that reply to
 * ParseResults with a throw-away LicenseInfo; its result becomes the return value. The two
 * data-set methods skip parsing and hand the raw reply and data set straight back to the caller.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Data.SqlClient;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Encodes propertiesXml, sends it over REST or SOAP, and returns whether ParseResults
        /// accepts the server reply; message receives the text ParseResults extracts.
        /// </summary>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {

            message = string.Empty;
            string response = string.Empty;
            ILicenseInfo licenseInfo;

            // DisplayNagDialog and ValidateOnWebService run before the try block, so anything they
            // throw reaches the caller without being converted into an error reply.
            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // The payload is encoded once, and the same string is used by whichever transport
                // is chosen below.
                string propertiesEncrypted = wsUtils.EncodeRequestData(propertiesXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The REST overload is given the URL as returned by GetWebServiceUrl and hands
                    // back the reply string directly, so both branches leave response in the same
                    // form for ParseResults.
                    response = this.UploadComputerProperties(GetWebServiceUrl(webServiceUrl), propertiesEncrypted);
                }
                else
                {

                    // A new SOAP client is built on every call from the URL, this.GUID and the
                    // enableSoapExtension field; nothing is reused between calls.
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    try
                    {
                        // This SOAP call and UploadOrganizations are wrapped for AggregateException;
                        // the other methods let a faulted .Result escape unhandled.
                        response = qlmService.UploadComputerPropertiesAsync(QlmWebServiceUtils.soapExtension, propertiesEncrypted).Result.result;
                    }
                    catch (AggregateException ae)
                    {

                        // Only an AggregateException with exactly this HResult is turned into
                        // error details for ParseResults; any other one is rethrown and leaves the
                        // method without a return value.
                        if (ae.HResult == -2146233088)
                        {
                            response = BuildErrorDetails(string.Empty, ae);
                        }
                        else
                        {
                            throw ae;
                        }
                    }
                }
            }
            catch (WebException wexc)
            {
                // This handler covers the encoding step and both transports. It replaces the reply
                // with one built from the resource text, the exception and the URL, so the parsing
                // below still runs on a network failure.
                response = this.ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }

            // The fresh LicenseInfo serves only as ParseResults' ref target and is discarded
            // afterwards, so only the boolean and message reach the caller.
            licenseInfo = new LicenseInfo();

            if (ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Sends the encoded organization XML plus lastUpdate, which both transports receive
        /// unencoded; the text ParseResults extracts goes to output.
        /// </summary>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {

            output = string.Empty;
            string response = string.Empty;
            ILicenseInfo licenseInfo;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string encrypted = wsUtils.EncodeRequestData(orgXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadOrganizations(GetWebServiceUrl(webServiceUrl), encrypted, lastUpdate);
                }
                else
                {

                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    // Blocking on .Result waits for the SOAP call to finish, and a faulted task
                    // surfaces as the AggregateException handled below.
                    response = qlmService.UploadOrganizationsAsync(
                    QlmWebServiceUtils.soapExtension,
                    encrypted,
                    lastUpdate
                    ).Result.result;

                }
            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }
            catch (AggregateException ae)
            {
                // Unlike UploadComputerProperties, every AggregateException here becomes error
                // details whatever its HResult, so the method always reaches ParseResults.
                response = BuildErrorDetails(string.Empty, ae);
            }

            licenseInfo = new LicenseInfo();
            string userStatus = string.Empty;

            if (ParseResults(response, ref licenseInfo, ref output))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The out parameter carries the raw server reply (or the error reply), not the text
        /// extracted by ParseResults. The extracted text lands in the local strippedMessage and
        /// goes no further.
        /// </summary>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {

            ILicenseInfo licenseInfo;
            response = string.Empty;
            string strippedMessage;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Encoded with the same admin key and encoding as the other upload payloads.
                string encrypted = wsUtils.EncodeRequestData(userAccountsXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadUserAccounts(GetWebServiceUrl(webServiceUrl), encrypted);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    // Both the SOAP and REST branches send the encoded copy of userAccountsXml.
                    response = qlmService.UploadUserAccountsAsync(
                    QlmWebServiceUtils.soapExtension,
                    encrypted
                    ).Result.result;
                }

            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }

            strippedMessage = string.Empty;
            licenseInfo = new LicenseInfo();
            // The boolean from ParseResults is the only parsed outcome this method exposes.
            if (ParseResults(response, ref licenseInfo, ref strippedMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Encodes only the account name, sends it to the unlock operation, and reports the parsed
        /// outcome through message.
        /// </summary>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            string response = string.Empty;
            ILicenseInfo licenseInfo;
            message = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string userAccountEncrypted = wsUtils.EncodeRequestData(userAccount, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UnlockUserAccount(GetWebServiceUrl(webServiceUrl), userAccountEncrypted);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = qlmService.UnlockUserAccountAsync(
                    QlmWebServiceUtils.soapExtension,
                    userAccountEncrypted
                    ).Result.result;

                }
            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }

            licenseInfo = new LicenseInfo();

            if (ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Only userAccountName is encoded; the QlmUserAccount object ua is passed unencoded to the
        /// REST overload or placed in the SOAP request.
        /// </summary>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            // Account creation, update and deletion and GetDataSetFromFeatures call
            // VerifyOnWebService, while the upload, unlock and GetDataSet methods call
            // ValidateOnWebService.
            VerifyOnWebService(webServiceUrl);

            ILicenseInfo licenseInfo;

            try
            {
                string userAccountEncrypted = wsUtils.EncodeRequestData(userAccountName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.CreateUserAccount(GetWebServiceUrl(webServiceUrl), userAccountEncrypted, ua);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = qlmService.CreateUserAccountAsync(
                    QlmWebServiceUtils.soapExtension,
                    userAccountEncrypted,
                    ua
                    ).Result.result;
                }

            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }
            // As in the other methods, a WebException reply reaches ParseResults here just like a
            // server reply.
            licenseInfo = new LicenseInfo();
            if (ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same request shape as CreateUserAccount, an encoded name plus an unencoded ua, sent to
        /// the update operation instead.
        /// </summary>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);

            ILicenseInfo licenseInfo;

            try
            {
                string userAccountEncrypted = wsUtils.EncodeRequestData(userAccountName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpdateUserAccount(GetWebServiceUrl(webServiceUrl), userAccountEncrypted, ua);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = qlmService.UpdateUserAccountAsync(
                    QlmWebServiceUtils.soapExtension,
                    userAccountEncrypted,
                    ua
                    ).Result.result;
                }

            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }

            licenseInfo = new LicenseInfo();

            if (ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends only the encoded account name to the delete operation and reports the parsed
        /// outcome through message.
        /// </summary>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName, out string message)
        {
            message = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);
            ILicenseInfo licenseInfo;

            try
            {
                string userAccountEncrypted = wsUtils.EncodeRequestData(userAccountName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DeleteUserAccount(GetWebServiceUrl(webServiceUrl), userAccountEncrypted);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = qlmService.DeleteUserAccountAsync(
                    QlmWebServiceUtils.soapExtension,
                    userAccountEncrypted
                    ).Result.result;
                }
            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }

            licenseInfo = new LicenseInfo();

            if (ParseResults(response, ref licenseInfo, ref message))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like UploadUserAccounts, the out parameter carries the raw reply while the text
        /// extracted by ParseResults is dropped. lastVendorUpdate travels unencoded on both
        /// transports.
        /// </summary>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate, out string response)
        {

            ILicenseInfo licenseInfo;
            response = string.Empty;
            string strippedMessage;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string encrypted = wsUtils.EncodeRequestData(vendorsXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadVendors(GetWebServiceUrl(webServiceUrl), encrypted, lastVendorUpdate);
                }
                else
                {

                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = qlmService.UploadVendorsAsync(
                    QlmWebServiceUtils.soapExtension,
                    encrypted,
                    lastVendorUpdate
                    ).Result.result;
                }

            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }
            strippedMessage = string.Empty;
            licenseInfo = new LicenseInfo();

            if (ParseResults(response, ref licenseInfo, ref strippedMessage))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Follows the UploadUserAccounts pattern: the providers XML is encoded, the raw reply is
        /// returned through response, and only the boolean reflects ParseResults.
        /// </summary>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml, out string response)
        {
            ILicenseInfo licenseInfo;
            response = string.Empty;
            string strippedMessage;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                string encrypted = wsUtils.EncodeRequestData(providersXml, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UploadECommerceProviders(GetWebServiceUrl(webServiceUrl), encrypted);
                }
                else
                {

                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    response = qlmService.UploadECommerceProvidersAsync(
                    QlmWebServiceUtils.soapExtension,
                    encrypted
                    ).Result.result;
                }

            }
            catch (WebException wexc)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }
            strippedMessage = string.Empty;
            licenseInfo = new LicenseInfo();

            if (ParseResults(response, ref licenseInfo, ref strippedMessage))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Encodes the features string, serializes licenseInfoFilter to XML when one is given, and
        /// passes featureOperator through unchanged. The reply is never parsed here, so callers
        /// must inspect response themselves.
        /// </summary>
        public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            VerifyOnWebService(webServiceUrl);
            try
            {
                string encryptedString = wsUtils.EncodeRequestData(features, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                string filter = string.Empty;
                string spFilter = string.Empty;

                // A null filter object is sent as an empty string rather than serialized.
                if (licenseInfoFilter != null)
                {
                    filter = licenseInfoFilter.SerializeToXml();
                }

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The REST overload returns the reply and writes the data set through its ref
                    // argument, matching how the SOAP branch copies res.dataSet.
                    response = this.GetDataSetFromFeatures(GetWebServiceUrl(webServiceUrl), encryptedString, filter, featureOperator, ref dataSet);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    // The incoming dataSet value goes out in the request, and the reply's data set
                    // replaces it two lines below.
                    QlmAspService.GetDataSetFromFeaturesRequest req = new QlmAspService.GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension, encryptedString, filter, featureOperator, dataSet);
                    QlmAspService.GetDataSetFromFeaturesResponse res = qlmService.GetDataSetFromFeaturesAsync(req).Result;
                    response = res.result;
                    dataSet = res.dataSet;
                }

            }
            catch (WebException wexc)
            {
                // Only WebException is converted. On this path dataSet is not reset, so it holds
                // whatever value it had when the exception was thrown.
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }
        }

        /// <summary>
        /// Queries licenses with an optional WHERE-style filter and returns the raw reply and data
        /// set. dataSet is cleared on entry, so its incoming value is never sent.
        /// </summary>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;

            DisplayNagDialog();
            ValidateOnWebService(webServiceUrl);
            try
            {
                // Normalizes the filter to begin with WHERE. For example, "  Status = 1 " is
                // trimmed and becomes "WHERE Status = 1", while "WHERE Status = 1" is left as it
                // is. The check is ordinal and case-sensitive, so a filter starting with lowercase
                // "where" still gets the prefix. Null or empty filters pass through unchanged.
                if (!String.IsNullOrEmpty(filter))
                {
                    filter = filter.Trim();
                    if (!filter.StartsWith("WHERE", StringComparison.Ordinal))
                    {
                        filter = "WHERE " + filter;
                    }
                }

                // The request key is a fixed string encoded the same way as the other payloads,
                // while the filter itself is sent unencoded on both transports.
                string encrypted = wsUtils.EncodeRequestData("LICS", wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                string orderBY = string.Empty;

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetDataSet(GetWebServiceUrl(webServiceUrl), encrypted, filter, ref dataSet);
                }
                else
                {
                    QlmService qlmService = CreateWebServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    // The SOAP request carries the cleared dataSet, and the reply's data set is
                    // copied back through the ref parameter.
                    QlmAspService.GetDataSetRequest req = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, encrypted, filter, dataSet);
                    QlmAspService.GetDataSetResponse res = qlmService.GetDataSetAsync(req).Result;
                    response = res.result;
                    dataSet = res.dataSet;
                }

            }

            catch (WebException wexc)
            {
                // response holds the error reply here, and dataSet keeps whatever value it had
                // when the exception was thrown, which is the empty string if no reply arrived.
                response = ConstructErrorResponse(Resources.LocalizedString28, wexc, webServiceUrl);
            }

        }

    }
}
