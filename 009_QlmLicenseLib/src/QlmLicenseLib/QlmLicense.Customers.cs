using System;
using System.Linq;
using System.Net;
using System.Net.Mime;
using System.Runtime.InteropServices;
using System.Web;
using System.ComponentModel;

#pragma warning disable

namespace QlmLicenseLib
{
    #region QlmLicense Class

    /// <summary>
    /// Provides convenient interface to the Bratelor Web Service (WS)
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Member Variables Properties

        /// <summary>
        /// This method will call the ReleaseLicense web server function to deactivate the license and return all the activations associated with it
        /// back to the pool of available activations
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerID">Unique computer ID</param>
        /// <param name="computerKey">Unique computer key</param>
        /// <param name="logRelease">Optional parameter. Set it to false to not add this release entry to the activation log file.</param>
        /// <param name="response">Return value equals the response from the server. The response has the format "errorID;message;validateResult;detail". If response cannot be generated, an exception error message is returned.</param>
        public void ReleaseLicense(
            string webServiceUrl,
            string activationKey,
            string computerID,
            string computerKey,
            bool logRelease,
            out string response)
        {
            // Out parameters must be assigned before the call, even though the overload below
            // assigns response again.
            response = string.Empty;

            ReleaseLicense(
                webServiceUrl,
                activationKey,
                computerID,
                computerKey,
                logRelease,   // Log release
                false,   // Don't use activation count because computer key and computerID are always supplied.
                out response);
        }

        /// <summary>
        /// This method will call the ReleaseLicense web server function to deactivate the license and return all the activations associated with it
        /// back to the pool of available activations
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerID">Unique computer ID</param>
        /// <param name="computerKey">Unique computer key</param>
        /// <param name="logRelease">Optional parameter. Set it to false to not add this release entry to the activation log file.</param>
        /// <param name="useActivationCount">Set it to true to use the activation count to release a license. You will not need to supply the computer ID and key, for example, 
        /// when you just want to release one activation of a license that has been activated many times. This will decrese the number of activations by one.</param>
        /// <param name="response">Return value equals the response from the server. The response has the format "errorID;message;validateResult;detail". If response cannot be generated, an exception error message is returned.</param>
        public void ReleaseLicense(
            string webServiceUrl,
            string activationKey,
            string computerID,
            string computerKey,
            bool logRelease,
            bool useActivationCount,
            out string response)
        {
            // Out parameters must be assigned before the call, even though the overload below
            // assigns response again.
            response = string.Empty;

            ReleaseLicense(
                webServiceUrl,
                activationKey,
                computerID,
                computerKey,
                logRelease,
                useActivationCount,
                false,  // Use false for adminMode
                out response);
        }

        /// <summary>
        /// This method will call the ReleaseLicense web server function to deactivate the license and return all the activations associated with it
        /// back to the pool of available activations
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerID">Unique computer ID</param>
        /// <param name="computerKey">Unique computer key</param>
        /// <param name="logRelease">Optional parameter. Set it to false to not add this release entry to the activation log file.</param>
        /// <param name="useActivationCount">Set it to true to use the activation count to release a license. You will not need to supply the computer ID and key, for example, 
        /// when you just want to release one activation of a license that has been activated many times. This will decrese the number of activations by one.</param>
        /// <param name="adminMode">Sets whether a release license request is allowed even if the product's call home settings are disabled.</param>
        /// <param name="response">Return value equals the response from the server. The response has the format "errorID;message;validateResult;detail". If response cannot be generated, an exception error message is returned.</param>
        public void ReleaseLicense(
            string webServiceUrl,
            string activationKey,
            string computerID,
            string computerKey,
            bool logRelease,
            bool useActivationCount,
            bool adminMode,
            out string response)
        {
            // Assigned first so that response is defined even if a later step throws.
            response = string.Empty;

            // Runs before any network work in every public entry point of this class.
            DisplayNagDialog();

            // Runs before any network work. Its effect on a non-professional setup comes from code
            // outside these methods.
            CheckProfessionalApi(webServiceUrl);

            try
            {
                string encryptionKey = wsUtils.CommunicationEncryptionKey;

                // adminMode takes precedence over overrideEncryptionKey. The override is used only
                // when it is non-empty and adminMode is false. In every other case the
                // communication key is used.
                if (adminMode)
                {
                    encryptionKey = wsUtils.AdminEncryptionKey;
                }
                else if (!string.IsNullOrEmpty(this.overrideEncryptionKey))
                {
                    encryptionKey = this.overrideEncryptionKey;
                }

                // The key is encrypted as given, with hyphens kept. The delete methods below strip
                // hyphens before encrypting.
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, encryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The newer web API receives the encrypted key together with the release flags
                    // and adminMode unchanged.
                    response = this.ReleaseKeyEx4(GetWebServiceUrl(webServiceUrl), "ActivationKey", encryptedActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    // Temporary solution to deal with qlm7 services
                    try
                    {
                        // Blocking on .Result wraps any failure from the SOAP call in an
                        // AggregateException, so the catch below sees that type rather than the
                        // inner exception.
                        response = qlm.ReleaseKeyEx4Async(QlmWebServiceUtils.soapExtension,
                                     "ActivationKey",
                                     encryptedActivationKey,
                                     computerID,
                                     computerKey,
                                     logRelease,
                                     useActivationCount,
                                     adminMode).Result.result;
                    }
                    catch (AggregateException ex)
                    {
                        // Only this one HRESULT triggers a retry through the older ReleaseKeyEx2
                        // call, which cannot take useActivationCount or adminMode. Any other
                        // AggregateException is swallowed here, and response keeps the empty
                        // string it was given at the start.
                        int hr = Marshal.GetHRForException(ex);
                        // The fallback keys on the HRESULT and not on the exception type.
                        if (hr == -2146233088)
                        {
                            // The older call drops useActivationCount and adminMode, so a fallback
                            // release always behaves as a plain release by computer ID and key.
                            response = qlm.ReleaseKeyEx2Async(QlmWebServiceUtils.soapExtension,
                                "ActivationKey",
                                encryptedActivationKey,
                                computerID,
                                computerKey,
                                logRelease).Result.result;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo currLicenseInfo = new LicenseInfo();
            string res = string.Empty, pd = string.Empty;

            // The local license file is deleted only when the server reports success and
            // DownloadLicenseFile is set. A failed release leaves the file in place.
            if (ParseResults(response, ref currLicenseInfo, ref pd) && DownloadLicenseFile)
            {
                string message;
                DeleteLicenseFile(out message);
            }
        }

        /// <summary>
        /// This function will delete a license key from the database. This can also be used to delete an additional activation from an activation key when
        /// multipleActivationsKey is set to true.
        /// </summary>
        /// <param name="webServiceUrl">URL to the QLM web service</param>
        /// <param name="activationKey">Activation key value or activation key row ID value</param>
        /// <param name="computerID">Required only if deleting a multiple activations key. This value is ignored in all other cases</param>
        /// <param name="computerKey">Required only if deleting a multiple activations key. This value is ignored in all other cases</param>
        /// <param name="multipleActivationsKey">Required to be true if you are deleting a license key with multiple activations.</param>
        /// <param name="historyTable">Required to be true if you are deleting an expired license from the history table. In that case, the activation key and computer ID are required</param>
        /// <param name="response">License info returned from the server</param>
        /// <returns>Returns true if license was deleted or false otherwise</returns>
        public bool DeleteLicense(
             string webServiceUrl,
             string activationKey,
             string computerID,
             string computerKey,
             bool multipleActivationsKey,
             bool historyTable,
             out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // Strip the hyphens from the key
                activationKey = activationKey.Replace("-", "");

                // Delete operations always use the admin key and ignore overrideEncryptionKey.
                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                string lookupOption = "ActivationKey";

                // historyTable wins over multipleActivationsKey, so at most one of the two delete
                // paths below is taken.
                if (historyTable)
                    multipleActivationsKey = false;

                if (UseNetCoreServer(webServiceUrl))
                {
                    if (multipleActivationsKey)
                    {
                        // The newer web API path has no empty-computerID guard. Only the SOAP path
                        // below rejects an empty ID locally.
                        response = this.DeleteMultipleActivationsKeyLicenseEx(GetWebServiceUrl(webServiceUrl),
                            lookupOption, encryptedActivationKey, computerID, computerKey, historyTable);
                    }
                    else if (historyTable)
                    {
                        response = this.DeleteLicenseFromHistoryTable(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID);
                    }
                    else
                    {
                        // historyTable is always false at this point, because a true value is
                        // handled by the branch above.
                        response = this.DeleteLicense(GetWebServiceUrl(webServiceUrl), lookupOption, encryptedActivationKey, historyTable);
                    }
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    if (multipleActivationsKey)
                    {
                        // This check returns before ParseResults runs, so the caller gets false
                        // together with a local message instead of a server response.
                        if (string.IsNullOrEmpty(computerID))
                        {
                            response = "The computerID value cannot be empty when deleting a multiple activations key";
                            return false;
                        }

                        response = qlm.DeleteMultipleActivationsKeyLicenseExAsync(QlmWebServiceUtils.soapExtension,
                                lookupOption, encryptedActivationKey, computerID, computerKey, historyTable)
                            .Result.result;
                    }
                    else if (historyTable)
                    {
                        response = qlm.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension,
                            encryptedActivationKey, computerID).Result.result;
                    }
                    else
                    {
                        // historyTable is always false here, for the same reason as the other
                        // branch.
                        response = qlm.DeleteLicenseAsync(QlmWebServiceUtils.soapExtension,
                                                  lookupOption,
                                                  encryptedActivationKey, historyTable).Result.result;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo currLicenseInfo = new LicenseInfo();
            string res = string.Empty, pd = string.Empty;

            // success depends only on ParseResults, so an error response built from a WebException
            // yields false if ParseResults rejects it.
            if (ParseResults(response, ref currLicenseInfo, ref pd))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// This function will delete a license from the history of activated (and then deactivated) licenses
        /// </summary>
        /// <param name="webServiceUrl">URL to the QLM web service</param>
        /// <param name="activationKey">Activation key value</param>
        /// <param name="computerID">Unique computer ID</param>
        /// <param name="response">License info returned from the server</param>
        /// <returns>Returns true if license was deleted or false otherwise</returns>
        public bool DeleteLicenseFromHistory(
             string webServiceUrl,
             string activationKey,
             string computerID,
             out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // Strip the hyphens from the key
                activationKey = activationKey.Replace("-", "");

                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DeleteLicenseFromHistoryTable(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.DeleteLicenseFromHistoryTableAsync(QlmWebServiceUtils.soapExtension,
                        encryptedActivationKey, computerID).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo currLicenseInfo = new LicenseInfo();
            string res = string.Empty, pd = string.Empty;

            if (ParseResults(response, ref currLicenseInfo, ref pd))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// This function will delete a license from the history of activated (and then deactivated) licenses
        /// </summary>
        /// <param name="webServiceUrl">URL to the QLM web service</param>
        /// <param name="activationKey">Activation key value</param>
        /// <param name="computerID">Unique computer ID</param>
        /// <param name="licenseID">LicenseID of the license</param>
        /// <param name="response">License info returned from the server</param>
        /// <returns>Returns true if license was deleted or false otherwise</returns>
        public bool DeleteLicenseFromHistoryEx(
             string webServiceUrl,
             string activationKey,
             string computerID,
             int licenseID,
             out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // Strip the hyphens from the key
                activationKey = activationKey.Replace("-", "");

                string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // licenseID is sent unencrypted. Only the activation key is protected.
                    response = this.DeleteLicenseFromHistoryTableEx(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, licenseID);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.DeleteLicenseFromHistoryTableExAsync(QlmWebServiceUtils.soapExtension,
                        encryptedActivationKey, computerID, licenseID).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo currLicenseInfo = new LicenseInfo();
            string res = string.Empty, pd = string.Empty;

            if (ParseResults(response, ref currLicenseInfo, ref pd))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// This function will automatically insert a computer and creates an activation key for all computers running it
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="email">Email of the user who acquired the key (Should be used for 'Trial' and 'Beta' license types)</param>
        /// <param name="computerKey">Computer Key. In this case, 0</param>
        /// <param name="computerID">Unique identifier for this computer</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="qlmVersion">Must be set to the Product Web Service Version</param>
        /// <param name="userData1">Optional user defined data</param>
        /// <param name="affiliateID">Optional affiliate id</param>
        /// <param name="computerType">Indicates whether this is a real or virtual machine. This feature is not supported and it will be ignored</param>
        /// <param name="response">Return value equals the response from the server. The response has the format "errorID;message;validateResult;detail". If response cannot be generated, an exception error message is returned.</param>
        public bool ValidateAndActivateLicenseOnServer(
            string webServiceUrl,
            string activationKey,
            string email,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string affiliateID,
            EComputerType computerType,
            out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // The return value is not kept, and the plain activationKey is sent in both
                // branches below.
                wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // success is set as soon as the call returns, whatever the server reply says.
                    // Callers must inspect response to learn whether activation succeeded.
                    response = this.ValidateLicenseKeyEx(GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey, computerID, computerName, qlmVersion, userData1, affiliateID,
                            email, ProductID, MajorVersion, MinorVersion, true, true);

                    success = true;
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    // This SOAP call returns the string directly, unlike the wrapped
                    // .Result.result calls used elsewhere.
                    response = qlm.ValidateLicenseKeyExAsync(activationKey, computerKey, computerID, computerName,
                        qlmVersion, userData1, affiliateID, email,
                        ProductID, MajorVersion, MinorVersion, true, true).Result;

                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// This function will automatically insert a computer and creates an activation key for all computers running it
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="email">Email of the user who acquired the key (Should be used for 'Trial' and 'Beta' license types)</param>
        /// <param name="computerKey">Computer Key. In this case, 0</param>
        /// <param name="computerID">Unique identifier for this computer</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="qlmVersion">Must be set to the Product Web Service Version</param>
        /// <param name="userData1">Optional user defined data</param>
        /// <param name="aLogUserData1">Optional user defined data to be stored with the activation</param>
        /// <param name="affiliateID">Optional affiliate id</param>
        /// <param name="computerType">Indicates whether this is a real or virtual machine. This feature is not supported and it will be ignored</param>
        /// <param name="response">Return value equals the response from the server. The response has the format "errorID;message;validateResult;detail". If response cannot be generated, an exception error message is returned.</param>
        public bool ValidateAndActivateLicenseOnServerEx(
            string webServiceUrl,
            string activationKey,
            string email,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string aLogUserData1,
            string affiliateID,
            EComputerType computerType,
            out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // The return value is not kept, and the plain activationKey is sent in both
                // branches below.
                wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // success becomes true on any reply that does not throw. The reply is not
                    // parsed here.
                    response = this.ValidateLicenseKeyEx2(GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey, computerID, computerName, qlmVersion, userData1,
                            aLogUserData1, affiliateID,
                            email, ProductID, MajorVersion, MinorVersion, true, true);

                    success = true;
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.ValidateLicenseKeyEx2Async(activationKey, computerKey, computerID, computerName,
                        qlmVersion, userData1, aLogUserData1, affiliateID, email,
                        ProductID, MajorVersion, MinorVersion, true, true).Result;

                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Calls the server to get the license file content
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key. In this case, 0</param>
        /// <param name="computerID">Unique identifier for this computer</param>
        /// <param name="response">Base64 string version of the license file</param>
        /// <returns>Returns true if success</returns>
        public bool GetLicenseFile(
                string webServiceUrl,
                string activationKey,
                string computerKey,
                string computerID,
                out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // The return value is not kept, and the plain activationKey is sent below.
                wsUtils.ProtectArgument(activationKey, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // success means only that a reply arrived. response holds either the Base64
                    // license file or a server error string.
                    response = this.GetLicenseFile(GetWebServiceUrl(webServiceUrl),
                            activationKey, computerKey, computerID, ProductID, MajorVersion, MinorVersion, true, true);

                    success = true;
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.GetLicenseFileAsync(activationKey, computerKey, computerID,
                        ProductID, MajorVersion, MinorVersion, true, true).Result;

                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// This method will permanently delete an illegal computer
        /// </summary>
        /// <param name="webServiceUrl">URL to the QLM web service</param>
        /// <param name="id">Illegal computer id in the database</param>
        /// <param name="response">License info returned from the server</param>
        /// <returns>Returns true if illegal computer was deleted or false otherwise</returns>
        public bool DeleteIllegalComputer(
             string webServiceUrl,
             long id,
             out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            // This runs outside any try block, so an encryption failure propagates to the caller.
            // The ID is encrypted as its decimal string, for example 42 becomes "42".
            string encryptedId = wsUtils.ProtectArgument(id.ToString(), wsUtils.AdminEncryptionKey, this.encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // A WebException from the web API path is not caught, because the try block below
                // covers only the SOAP call.
                response = this.DeleteIllegalComputer(GetWebServiceUrl(webServiceUrl), encryptedId);
            }
            else
            {
                try
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.DeleteIllegalComputerAsync(QlmWebServiceUtils.soapExtension,
                        encryptedId).Result.result;
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
                }
            }

            // Unlike the other methods, this one catches every exception from parsing and replaces
            // response with a message that includes the ID.
            try
            {
                ILicenseInfo currLicenseInfo = new LicenseInfo();
                string res = string.Empty, pd = string.Empty;

                if (ParseResults(response, ref currLicenseInfo, ref pd))
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                response = string.Format("Exception in deleting the illegal computer with id={0}. Error: {1}", id, ex.Message);
            }

            return success;
        }

        /// <summary>
        /// This method will clear the illegal activation flag on a computer.
        /// </summary>
        /// <param name="webServiceUrl">URL to the QLM web service</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Activation key on the computer</param>        
        /// <param name="response">License info returned from the server</param>
        /// <returns>Returns true if the license was recovered</returns>
        public bool ResolveIllegalComputer(
             string webServiceUrl,
             string activationKey,
             string computerKey,
             out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            // This runs before the try block, so an encryption failure propagates to the caller.
            string encryptedActivationKey = wsUtils.ProtectArgument(activationKey, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.ResolveIllegalComputer(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerKey);
                }
                else
                {
                    try
                    {
                        QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                        // The SOAP path sends activationKey as given, while the web API path above
                        // sends the encrypted form.
                        response = qlm.ResolveIllegalComputerAsync(QlmWebServiceUtils.soapExtension,
                            activationKey, computerKey).Result.result;
                    }
                    catch (WebException ex)
                    {
                        response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
                    }
                }

                ILicenseInfo currLicenseInfo = new LicenseInfo();
                string res = string.Empty, pd = string.Empty;

                if (ParseResults(response, ref currLicenseInfo, ref pd))
                {
                    success = true;

                }
            }
            catch (Exception ex)
            {
                response = string.Format("Exception in deleting the illegal computer with akey={0}. Error: {1}", activationKey, ex.Message);
            }

            return success;
        }

        /// <summary>
        /// This function will insert a new user into the database when a customer acquires a new license
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public void AddUser(
            string webServiceUrl,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            out string response)
        {
            // The affiliate ID is empty, and updateIfExists is true, so an existing user is
            // updated rather than rejected.
            AddUserEx(webServiceUrl, customerName, customerEmail, customerPhone, customerFax, customerMobile,
                customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip,
                customerCountry, customerIP, customerNotes, includeInMailList, string.Empty,
                true,  // Update username if exists
                out response);
        }

        /// <summary>
        /// This function will insert a new user into the database when a customer acquires a new license
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public void AddUserEx(
            string webServiceUrl,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool updateIfExists,
            out string response)
        {
            // The argument order differs from this method's parameters. State comes before
            // country, followed by IP, zip and then city. The constructor's positional order must
            // be kept.
            QlmCustomerInfo qlmCustomerInfo = new QlmCustomerInfo(
                customerName, 
                customerEmail,
                customerPhone,
                customerFax,
                customerMobile,
                customerCompany,
                customerAddress1,
                customerAddress2,
                customerState,
                customerCountry,
                customerIP,
                customerZip,
                customerCity,
                customerNotes, 
                affiliateID,
                "",
                includeInMailList, false, -1, string.Empty, string.Empty, string.Empty, string.Empty);


            AddUserEx2(webServiceUrl, qlmCustomerInfo, updateIfExists, out response);
        }

        /// <summary>
        /// This function will insert a new user into the database when a customer acquires a new license
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public bool AddUserEx2(
            string webServiceUrl,
            IQlmCustomerInfo customerInfo,
            bool updateIfExists,
            out string response)
        {
            // createUserAccount is always false through this overload.
            return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
        }

        /// <summary>
        /// This function will insert a new user into the database when a customer acquires a new license
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="customerInfo">Customer Information</param>
        /// <param name="updateIfExists">Whether to update user information if the users already exists</param>
        /// <param name="createUserAccount">Whether to create an account on the web site via its API.</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public bool AddUserEx3(
            string webServiceUrl,
            IQlmCustomerInfo customerInfo,
            bool updateIfExists, 
            bool createUserAccount,
            out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // Only the email is encrypted. All other customer fields travel as given.
                string encryptedEmail = wsUtils.ProtectArgument(customerInfo.Email, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // A copy is made so that the caller's customerInfo keeps its plain email.
                    QlmCustomerInfo customer = new QlmCustomerInfo(customerInfo);
                    customer.Email = encryptedEmail;

                    response = this.AddUserEx5(GetWebServiceUrl(webServiceUrl),
                        customer, updateIfExists, createUserAccount);
                }
                else
                {
                    // The converted object is also a separate instance, so encrypting its email
                    // leaves customerInfo unchanged.
                    QlmAspService.QlmCustomerInfo aspCustomer = ConvertQlmCustomerInfo(customerInfo);
                    aspCustomer.Email = encryptedEmail;

                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        // We use try-catch to deal with QLM7 services
                        response = qlm.AddUserEx5Async(QlmWebServiceUtils.soapExtension,
                            aspCustomer, updateIfExists, createUserAccount).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Only this HRESULT falls back to AddUserEx2, which has no
                        // createUserAccount argument. Any other AggregateException leaves response
                        // empty.
                        int hr = Marshal.GetHRForException(ex);
                        if (hr == -2146233088)
                        {
                            response = qlm.AddUserEx2Async(QlmWebServiceUtils.soapExtension,
                                customerInfo.FullName, encryptedEmail, customerInfo.Phone,
                                customerInfo.Fax, customerInfo.Mobile, customerInfo.Company,
                                customerInfo.Address1, customerInfo.Address2, customerInfo.City,
                                customerInfo.State, customerInfo.Zip, customerInfo.Country,
                                customerInfo.IpAddress, customerInfo.Notes, customerInfo.IncludeInMailList,
                                customerInfo.CreatedByAffiliate, updateIfExists, customerInfo.PrivacyConsent)
                                .Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            try
            {
                string pd = string.Empty;

                // The result is parsed by the customer object itself, which may update
                // customerInfo from the reply.
                if (customerInfo.ParseResults(response, ref pd))
                {
                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// This function will update an user information in the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="previousEmail">User's current email used to identify the user in the database which will be replaced with a new email</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public void UpdateUser(
            string webServiceUrl,
            string previousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            out string response)
        {
            // This passes an empty affiliate ID.
            UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone,
                customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2,
                customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes,
                includeInMailList, string.Empty, out response);
        }

        /// <summary>
        /// This function will update an user information in the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="previousEmail">User's current email used to identify the user in the database which will be replaced with a new email</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public void UpdateUserEx(
            string webServiceUrl,
            string previousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            out string response)
        {
            // privacyConsent is always false through this overload.
            UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone,
                customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2,
                customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes,
                includeInMailList, affiliateID, false, out response);
        }

        /// <summary>
        /// This function will update an user information in the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="previousEmail">User's current email used to identify the user in the database which will be replaced with a new email</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public void UpdateUserEx2(
            string webServiceUrl,
            string previousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool privacyConsent,
            out string response)
        {
            // This method reports nothing beyond response, and the reply is not parsed.
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                // Only the previous email, which identifies the user, is encrypted. The new email
                // and the other fields are sent as given.
                string encryptedPreviousEmail = wsUtils.ProtectArgument(previousEmail, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.UpdateUserEx2(GetWebServiceUrl(webServiceUrl), encryptedPreviousEmail,
                        customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany,
                        customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry,
                        customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension,
                        encryptedPreviousEmail, customerName, customerEmail, customerPhone,
                        customerFax, customerMobile, customerCompany, customerAddress1,
                        customerAddress2, customerCity, customerState, customerZip,
                        customerCountry, customerIP, customerNotes, includeInMailList,
                        affiliateID, privacyConsent).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// This function will update an user information in the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        /// <param name="previousEmail">User's current email used to identify the user in the database which will be replaced with a new email</param>
        /// <param name="response">Return value equals "0;Success" when the method is successfull otherwise it returns the error message.</param>
        public void UpdateUserEx3(
            string webServiceUrl,
            string previousEmail,
            IQlmCustomerInfo customerInfo,
            out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            CheckProfessionalApi(webServiceUrl);

            try
            {
                string encryptedPreviousEmail =
                    wsUtils.ProtectArgument(previousEmail, wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // customerInfo.OrganizationInfo is dereferenced without a check, so a null
                    // value throws NullReferenceException, which the WebException catch below does
                    // not handle.
                    response = this.UpdateUserEx3(GetWebServiceUrl(webServiceUrl), encryptedPreviousEmail,
                        customerInfo.FullName, customerInfo.Email, customerInfo.Phone, customerInfo.Fax, 
                        customerInfo.Mobile, customerInfo.Company, 
                    customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Zip,
                    customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, 
                    customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent, 
                    customerInfo.OrganizationInfo.OrganizationID);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        response = qlm.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension,
                            encryptedPreviousEmail, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                            customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, 
                    customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State, customerInfo.Zip,
                    customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes, 
                    customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent,  customerInfo.OrganizationInfo.OrganizationID).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Only this HRESULT falls back to UpdateUserEx2, which has no organization
                        // ID. Any other AggregateException leaves response empty.
                        int hr = Marshal.GetHRForException(ex);
                        if (hr == -2146233088)
                        {
                            response = qlm.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension,
                                encryptedPreviousEmail, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                                customerInfo.Fax, customerInfo.Mobile, customerInfo.Company,
                                customerInfo.Address1, customerInfo.Address2, customerInfo.City, customerInfo.State,
                                customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress, customerInfo.Notes,  
                                customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// This function will add a new organization record into the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        public bool AddOrganization(
            string webServiceUrl,
            IQlmOrganizationInfo orgInfo,
            out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            // Organization calls check for the enterprise API rather than the professional one.
            CheckEnterpriseApi(webServiceUrl);

            try
            {
                // The conversion happens before the branch, so both paths share the encrypted name
                // even though the web API path uses its own copy.
                QlmAspService.QlmOrganizationInfo aspOrgInfo = ConvertQlmOrganizationInfo(orgInfo);

                string orgName = wsUtils.ProtectArgument(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                aspOrgInfo.OrganizationName = orgName;

                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmOrganizationInfo org = new QlmOrganizationInfo(orgInfo);
                    // The copy keeps the caller's orgInfo name unencrypted.
                    org.OrganizationName = orgName;

                    response = this.AddOrganization(GetWebServiceUrl(webServiceUrl), org);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.AddOrganizationAsync(QlmWebServiceUtils.soapExtension,
                        aspOrgInfo).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            try
            {
                string pd = string.Empty;
                ILicenseInfo currLicenseInfo = new LicenseInfo();

                if (ParseResults(response, ref currLicenseInfo, ref pd))
                {
                    // -1 means the reply carried no organization ID. In that case the caller's ID
                    // is left unchanged.
                    if (currLicenseInfo.OrganizationID != -1)
                    {
                        // On success, the ID assigned by the server is written back into the
                        // caller's object.
                        orgInfo.OrganizationID = currLicenseInfo.OrganizationID;
                    }

                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// This function will update an organization record in the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        public bool UpdateOrganization(
            string webServiceUrl,
            IQlmOrganizationInfo orgInfo,
            out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckEnterpriseApi(webServiceUrl);

            try
            {
                QlmAspService.QlmOrganizationInfo aspOrgInfo = ConvertQlmOrganizationInfo(orgInfo);

                string orgName = wsUtils.ProtectArgument(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                aspOrgInfo.OrganizationName = orgName;

                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmOrganizationInfo org = new QlmOrganizationInfo(orgInfo);
                    org.OrganizationName = orgName;

                    response = this.UpdateOrganization(GetWebServiceUrl(webServiceUrl), org);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension,
                        aspOrgInfo).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            try
            {
                string pd = string.Empty;
                ILicenseInfo currLicenseInfo = new LicenseInfo();

                if (ParseResults(response, ref currLicenseInfo, ref pd))
                {
                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// This function will delete an organization record in the database
        /// </summary>
        /// <param name="webServiceUrl">Url of the QLM Web Service</param>
        public bool DeleteOrganization(
            string webServiceUrl,
            IQlmOrganizationInfo orgInfo,
            out string response)
        {
            bool success = false;
            response = string.Empty;

            DisplayNagDialog();

            CheckEnterpriseApi(webServiceUrl);

            try
            {
                QlmAspService.QlmOrganizationInfo aspOrgInfo = ConvertQlmOrganizationInfo(orgInfo);

                string orgName = wsUtils.ProtectArgument(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);
                aspOrgInfo.OrganizationName = orgName;

                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmOrganizationInfo org = new QlmOrganizationInfo(orgInfo);
                    org.OrganizationName = orgName;

                    response = this.DeleteOrganization(GetWebServiceUrl(webServiceUrl), org);
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    response = qlm.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension,
                        aspOrgInfo).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            try
            {
                string pd = string.Empty;
                ILicenseInfo currLicenseInfo = new LicenseInfo();

                if (ParseResults(response, ref currLicenseInfo, ref pd))
                {
                    success = true;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Calls the soap service GetOrganization method to fetch data from an organization in the database
        /// </summary>
        /// <param name="webServiceUrl">URL to the QLM web service</param>
        /// <returns>Organization details if successful or null otherwise</returns>
        public IQlmOrganizationInfo GetOrganization(
             string webServiceUrl,
             int orgID,
             string orgName)
        {
            IQlmOrganizationInfo org = null;
            string response = string.Empty;
            QlmAspService.QlmOrganizationInfo orgInfo = null;

            DisplayNagDialog();

            CheckEnterpriseApi(webServiceUrl);

            try
            {
                // The web API branch returns directly from inside the try block, so the null
                // handling below applies only to the SOAP path and to a caught WebException.
                org = new QlmOrganizationInfo();
                org.OrganizationID = orgID;
                org.OrganizationName = orgName;

                string encryptedName = wsUtils.ProtectArgument(org.OrganizationName, wsUtils.AdminEncryptionKey, this.encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The web API result is parsed and returned as is. A WebException here falls
                    // through to the end and returns null.
                    return this.GetOrganization(GetWebServiceUrl(webServiceUrl), orgID, encryptedName).ParseOrganizationResponse();
                }
                else
                {
                    QlmWebService.QlmService qlm = CreateService(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetOrganizationRequest request = new QlmAspService.GetOrganizationRequest(
                        QlmWebServiceUtils.soapExtension, orgID, encryptedName);

                    QlmAspService.GetOrganizationResponse result = qlm.GetOrganizationAsync(request).Result;

                    orgInfo = result.organizationInfo;
                    response = result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // A missing organization in the SOAP reply or a network failure both yield null. The
            // error text in response is not returned to the caller.
            if (orgInfo != null)
            {
                org = ConvertAspOrganizationInfo(orgInfo);
            }
            else
            {
                org = null;
            }

            return org;
        }

        #endregion
    }

    #endregion
}
