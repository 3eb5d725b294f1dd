/*
 * Gives QlmLicense its calls for updating and deleting user accounts, uploading vendor and
 * e-commerce provider XML, and reading data sets from the license web service. Each method takes
 * the same path: apply the trapped-exception policy through wsUtils, validate the URL, and encrypt
 * the account name, XML or table with the product code. It then either calls
 * LicenseWebServiceImplementation directly when IsWebServiceInDirectProcess reports an in-process
 * service, or sends a SOAP request through a QlmService made by wsUtils.CreateService. A
 * System.Net.WebException is turned into a response string by wsUtils.ExceptionResponse, while
 * other exceptions reach the caller. The account and upload methods parse that string into a
 * success flag; the data set methods return the raw response and data set instead.
 */
using System;

namespace QlmLicenseLib
{
    #region QlmLicense Class
    /// <summary>
    /// This COM object is the Central interface for QLM operations. 
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Updates the user account.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="userAccountName">Name of the user account.</param>
        /// <param name="ua">The ua.</param>
        /// <param name="message">The message.</param>
        /// <returns>true if successful, false otherwise</returns>
        public bool UpdateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua,
             out string message)
        {
            // message stays empty until WebResponseToILicenseInfo fills it at the end, and the
            // direct path, the SOAP path and the WebException path all feed that same parse.
            message = string.Empty;
            string result = string.Empty;

            // Applied before the URL is validated, the same order every method in this file uses.
            wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
            // Sits outside the try block, so any exception it raises is not converted by
            // ExceptionResponse and goes straight to the caller.
            ValidateWebServiceUrl(webServiceUrl);

            QlmAspService.UpdateUserAccountRequest ur = null;
            QlmWebService.QlmService service = null;
            string secureUserAccountName;

            try
            {
                // The account name is encrypted with the product code and encryptionEncoding
                // before either path sees it, so only the encrypted form is sent.
                secureUserAccountName = wsUtils.UIEncrypt(userAccountName, wsUtils.GetProductCode(), encryptionEncoding);

                // An in-process service is called through LicenseWebServiceImplementation with the
                // same encrypted arguments, so no proxy is built and ServiceTimeout plays no part.
                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    result = LicenseWebServiceImplementation.UpdateUserAccount(webServiceUrl, secureUserAccountName, ua);
                }
                else
                {
                    // A new service proxy is made on every call with ServiceTimeout and the
                    // enableSoapExtension setting; nothing is kept between calls.
                    service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);
                    // The request carries QlmWebServiceUtils.soapExtension first, then the
                    // encrypted name, then the account object exactly as the caller passed it.
                    ur = new QlmAspService.UpdateUserAccountRequest(QlmWebServiceUtils.soapExtension, secureUserAccountName, ua);
                    QlmAspService.UpdateUserAccountResponse updateUserAccountResponse = service.UpdateUserAccount(ur);
                    result = updateUserAccountResponse.result;
                }
            }
            catch (System.Net.WebException we)
            {
                // Only WebException is caught here: it is rewritten as a response string that
                // names the failed operation and the URL, so the parse below handles it like any
                // other reply.
                result = wsUtils.ExceptionResponse(WebServiceErrorMessages.UpdateUserAccount, we, webServiceUrl);
            }
            // li receives the parsed license data, which this method never returns; only the bool
            // and message reach the caller.
            ILicenseInfo li = LicenseInfo.Empty;
            bool retval = wsUtils.WebResponseToILicenseInfo(result, ref li, ref message);
            return retval;
        }

        /// <summary>
        /// Deletes the user account.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="userAccountName">Name of the user account.</param>
        /// <param name="message">The message.</param>
        public bool DeleteUserAccount(string webServiceUrl, string userAccountName,
            out string message)
        {
            // Same flow as UpdateUserAccount, except that the request carries only the encrypted
            // account name and no account object.
            message = string.Empty;
            string result = string.Empty;

            wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
            ValidateWebServiceUrl(webServiceUrl);

            QlmAspService.DeleteUserAccountRequest ur = null;
            QlmWebService.QlmService service = null;
            string secureUserAccountName;

            try
            {
                secureUserAccountName = wsUtils.UIEncrypt(userAccountName, wsUtils.GetProductCode(), encryptionEncoding);

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    result = LicenseWebServiceImplementation.DeleteUserAccount(webServiceUrl, secureUserAccountName);
                }
                else
                {
                    service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);
                    ur = new QlmAspService.DeleteUserAccountRequest(QlmWebServiceUtils.soapExtension, secureUserAccountName);
                    QlmAspService.DeleteUserAccountResponse deleteUserAccountResponse = service.DeleteUserAccount(ur);
                    result = deleteUserAccountResponse.result;
                }
            }
            catch (System.Net.WebException we)
            {
                // The error text is tagged with the DeleteUserAccount message, so a caller can
                // tell which operation failed from message.
                result = wsUtils.ExceptionResponse(WebServiceErrorMessages.DeleteUserAccount, we, webServiceUrl);
            }
            ILicenseInfo li = LicenseInfo.Empty;
            bool retval = wsUtils.WebResponseToILicenseInfo(result, ref li, ref message);
            return retval;
        }

        /// <summary>
        /// Uploads the vendors.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="vendorsXml">The vendors XML.</param>
        /// <param name="lastVendorUpdate">The last vendor update.</param>
        /// <param name="response">The response.</param>
        /// <returns>true if successful, false otherwise</returns>
        public bool UploadVendors(string webServiceUrl, string vendorsXml, DateTime lastVendorUpdate,
             out string response)
        {
            // response is the out value the caller sees: the raw service reply, or the
            // ExceptionResponse text after a WebException.
            response = string.Empty;

            wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
            ValidateWebServiceUrl(webServiceUrl);

            QlmWebService.QlmService service = null;
            QlmAspService.UploadVendorsRequest req = null;
            string secureVendorsXml;

            try
            {
                // The whole vendors XML is encrypted as one string, while lastVendorUpdate goes to
                // both paths unencrypted.
                secureVendorsXml = wsUtils.UIEncrypt(vendorsXml, wsUtils.GetProductCode(), encryptionEncoding);

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    response = LicenseWebServiceImplementation.UploadVendors(webServiceUrl, secureVendorsXml, lastVendorUpdate);
                }
                else
                {
                    service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);
                    req = new QlmAspService.UploadVendorsRequest(QlmWebServiceUtils.soapExtension, secureVendorsXml, lastVendorUpdate);
                    QlmAspService.UploadVendorsResponse uploadVendorsResponse = service.UploadVendors(req);
                    response = uploadVendorsResponse.result;
                }
            }
            catch (System.Net.WebException we)
            {
                response = wsUtils.ExceptionResponse(WebServiceErrorMessages.UploadVendors, we, webServiceUrl);
            }
            ILicenseInfo li = LicenseInfo.Empty;
            // message is local here, so the parsed text is dropped and the caller reads the raw
            // response instead; only the returned bool reflects the parse.
            string message = string.Empty;
            bool retval = wsUtils.WebResponseToILicenseInfo(response, ref li, ref message);
            return retval;
        }

        /// <summary>
        /// Uploads the e-commerce providers.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="providersXml">The providers XML.</param>
        /// <param name="response">The response.</param>
        public bool UploadECommerceProviders(string webServiceUrl, string providersXml,
             out string response)
        {
            // Same flow as UploadVendors without a date: the raw reply goes out through response
            // and the parse only decides the returned bool.
            response = string.Empty;

            wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
            ValidateWebServiceUrl(webServiceUrl);

            QlmWebService.QlmService service = null;
            QlmAspService.UploadECommerceProvidersRequest req = null;
            string secureProvidersXml;

            try
            {
                // The providers XML is encrypted as one string with the product code, exactly as
                // the vendors XML is.
                secureProvidersXml = wsUtils.UIEncrypt(providersXml, wsUtils.GetProductCode(), encryptionEncoding);

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    response = LicenseWebServiceImplementation.UploadECommerceProviders(webServiceUrl, secureProvidersXml);
                }
                else
                {
                    service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);
                    req = new QlmAspService.UploadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, secureProvidersXml);
                    QlmAspService.UploadECommerceProvidersResponse uploadECommerceProvidersResponse = service.UploadECommerceProviders(req);
                    response = uploadECommerceProvidersResponse.result;
                }
            }
            catch (System.Net.WebException we)
            {
                response = wsUtils.ExceptionResponse(WebServiceErrorMessages.UploadECommerceProviders, we, webServiceUrl);
            }
            ILicenseInfo li = LicenseInfo.Empty;
            string message = string.Empty;
            bool retval = wsUtils.WebResponseToILicenseInfo(response, ref li, ref message);
            return retval;
        }

        /// <summary>
        /// dataSet is not reset here, unlike in the other data set methods, so the caller's
        /// incoming value is sent on both paths. Nothing is returned; success has to be read from
        /// response.
        /// </summary>
        public void GetDataSetFromFeatures(string webServiceUrl, string features, LicenseInfo licenseInfoFilter, string featureOperator, 
            ref string dataSet, out string response)
        {
            response = string.Empty;

            wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                #region Prepare Request
                QlmAspService.GetDataSetFromFeaturesRequest gd = null;
                QlmWebService.QlmService service = null;
                string filter = String.Empty;

                string secureTable;
                // The features string is what gets encrypted and placed where the other data set
                // requests put the table.
                secureTable = wsUtils.UIEncrypt(features, wsUtils.GetProductCode(), encryptionEncoding);

                // With no licenseInfoFilter the filter stays empty; otherwise its FilterSQL text
                // is sent as it is, without the RemoveSQLInjectionFilters step the other data set
                // methods apply.
                if (licenseInfoFilter != null)
                    filter = licenseInfoFilter.FilterSQL;
                #endregion

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    response = LicenseWebServiceImplementation.GetDataSetFromFeatures(webServiceUrl, secureTable, filter,
                        featureOperator, ref dataSet);
                }
                else
                {
                    service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);

                    #region Execute ws
                    gd = new QlmAspService.GetDataSetFromFeaturesRequest(QlmWebServiceUtils.soapExtension, secureTable, filter,
                        featureOperator, dataSet);

                    QlmAspService.GetDataSetFromFeaturesResponse gr = service.GetDataSetFromFeatures(gd);
                    response = gr.result;
                    // dataSet is only overwritten once a reply arrives; after a WebException it
                    // still holds the value the caller passed in.
                    dataSet = gr.dataSet;
                    #endregion
                }
            }
            catch (System.Net.WebException we)
            {
                response = wsUtils.ExceptionResponse(WebServiceErrorMessages.GetDataSetFromFeatures, we, webServiceUrl);
            }
        }

        /// <summary>
        /// dataSet is cleared on entry, so whatever the caller passes by ref is ignored and an
        /// empty string goes to the service.
        /// </summary>
        public void GetDataSet(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            dataSet = string.Empty;
            response = string.Empty;

            try
            {
                // Here the policy call and URL check sit inside the try, but only a WebException
                // from them is converted into response.
                wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
                ValidateWebServiceUrl(webServiceUrl);

                #region sanitize filter
                // A null or empty filter skips sanitizing and is sent unchanged, with no prefix
                // added.
                if (!string.IsNullOrEmpty(filter))
                {
                    //stop injection
                    filter = filter.RemoveSQLInjectionFilters();

                    // The check runs on the sanitized text: if it lacks the string looked up with
                    // 84565, the string looked up with 84571 is put in front. A filter that
                    // already contains it is sent exactly as RemoveSQLInjectionFilters returned
                    // it.
                    if (!filter.Contains(StringResourceLookup.kol(84565)))
                    {
                        filter = StringResourceLookup.kol(84571) + filter;
                    }
                }
                #endregion

                QlmAspService.GetDataSetRequest gd = null;

                // The table is fixed by the lookup with 84579 rather than chosen by the caller,
                // and it is encrypted like every other identifier in this file.
                string secureTable = wsUtils.UIEncrypt(StringResourceLookup.kol(84579), wsUtils.GetProductCode(), encryptionEncoding);

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    response = LicenseWebServiceImplementation.GetDataSet(webServiceUrl, secureTable, filter, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);

                    #region Execute ws
                    gd = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, secureTable, filter, dataSet);
                    QlmAspService.GetDataSetResponse gr = service.GetDataSet(gd);
                    response = gr.result;
                    // After a WebException dataSet stays empty because of the reset on entry, and
                    // response holds the error text.
                    dataSet = gr.dataSet;
                    #endregion                    
                }
            }
            catch (System.Net.WebException we)
            {
                response = wsUtils.ExceptionResponse(WebServiceErrorMessages.GetDataSet, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Works like GetDataSet, except that the caller names the table and the filter prefix uses
        /// its own pair of lookups.
        /// </summary>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = String.Empty;
            dataSet = string.Empty;

            try
            {
                wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
                ValidateWebServiceUrl(webServiceUrl);

                #region sanitize filter
                if (!string.IsNullOrEmpty(filter))
                {
                    //stop injection
                    filter = filter.RemoveSQLInjectionFilters();

                    // If the sanitized filter lacks the string looked up with 83436, the string
                    // looked up with 83452 is put in front; empty filters never reach this check.
                    if (!filter.Contains(StringResourceLookup.kol(83436)))
                    {
                        filter = StringResourceLookup.kol(83452) + filter;
                    }
                }
                #endregion

                QlmAspService.GetDataSetRequest gd = null;

                // The caller's table name is encrypted with the product code before it is placed
                // in the request.
                string secureTable = wsUtils.UIEncrypt(table, wsUtils.GetProductCode(), encryptionEncoding);

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    // The direct path reuses the same GetDataSet implementation as the method
                    // above; only the table and filter differ.
                    response = LicenseWebServiceImplementation.GetDataSet(webServiceUrl, secureTable, filter, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);

                    #region Execute ws
                    gd = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, secureTable, filter, dataSet);
                    QlmAspService.GetDataSetResponse gr = service.GetDataSet(gd);
                    response = gr.result;
                    dataSet = gr.dataSet;
                    #endregion
                }
            }
            catch (System.Net.WebException we)
            {
                response = wsUtils.ExceptionResponse(WebServiceErrorMessages.GetDataSetEx, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Adds maxRecords, distinctFieldValue and uniqueIDField to the GetDataSetEx flow; this
        /// method passes them to both paths without checking or encrypting them.
        /// </summary>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue,
            string uniqueIDField,
            ref string dataSet, out string response)
        {
            response = String.Empty;
            dataSet = string.Empty;

            try
            {
                wsUtils.SetBratelorWindowsTrappedExceptionPolicy(this);
                ValidateWebServiceUrl(webServiceUrl);

                #region sanitize filter
                if (!string.IsNullOrEmpty(filter))
                {
                    //stop injection
                    filter = filter.RemoveSQLInjectionFilters();

                    // If the sanitized filter lacks the string looked up with 83206, the string
                    // looked up with 83226 is put in front.
                    if (!filter.Contains(StringResourceLookup.kol(83206)))
                    {
                        filter = StringResourceLookup.kol(83226) + filter;
                    }
                }
                #endregion

                QlmAspService.GetDataSetEx2Request gd = null;

                // Only the table is encrypted; the filter and the three extra arguments travel as
                // plain values.
                string secureTable = wsUtils.UIEncrypt(table, wsUtils.GetProductCode(), encryptionEncoding);

                if (QlmLicense.IsWebServiceInDirectProcess(webServiceUrl))
                {
                    response = LicenseWebServiceImplementation.GetDataSetEx2(webServiceUrl, secureTable, filter, maxRecords,
                        distinctFieldValue, uniqueIDField, ref dataSet);
                }
                else
                {
                    QlmWebService.QlmService service = wsUtils.CreateService(webServiceUrl, ServiceTimeout, enableSoapExtension);

                    #region Execute ws
                    // The extra arguments go between the filter and dataSet, in the same order as
                    // on the direct path.
                    gd = new QlmAspService.GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, secureTable, filter, maxRecords,
                        distinctFieldValue, uniqueIDField,
                        dataSet);
                    QlmAspService.GetDataSetEx2Response gr = service.GetDataSetEx2(gd);
                    response = gr.result;
                    // dataSet was cleared on entry, so after a WebException the caller gets an
                    // empty data set and the error text in response.
                    dataSet = gr.dataSet;
                    #endregion
                }
            }
            catch (System.Net.WebException we)
            {
                response = wsUtils.ExceptionResponse(WebServiceErrorMessages.GetDataSetEx, we, webServiceUrl);
            }
        }
    }
    #endregion
}
