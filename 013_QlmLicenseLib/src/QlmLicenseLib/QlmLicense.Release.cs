using System;
using System.Net;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Activates a product license given a valid authorization code. The response holds the license parameters as a URL-encoded string.
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="authorizationCode">Customer's authorization code.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerName">Customer's Computername.</param> 
    /// <param name="qlmVersion">QLM version.</param> 
    /// <param name="userData1">User-defined text or leave it empty.</param>
    /// <param name="affiliateID">Could be used to track affiliates. Leave it empty if you do not intend to use this parameter.</param> 
    /// <param name="email">Customer's email address.</param> 
    /// <param name="incrementActivationCount">True to increment the Activation-count for each successfully license activation, otherwise false.</param> 
    /// <param name="response">Server response from the web service call.</param>
    public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1,
                                                                 string affiliateID, string email, bool incrementActivationCount, out string response)
    {
        // response is set before anything can throw, so callers that catch an exception still see
        // an empty string rather than a stale value.
        response = String.Empty;
        // Initialization must happen before the URL check and encryption, because both read
        // instance state such as wsUtils.
        HolderNode148.EnsureInitialized(this);
        HolderNode149.VerifyWebServiceUrl(this, webServiceUrl);

        try
        {
            EComputerType computerType = ComputerTypeResolver.GetComputerType(this);

            string authorizationCodeKey = PayloadEncryptor.Encrypt(wsUtils, authorizationCode, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

            // This check selects REST or SOAP for the given URL. The same test chooses the
            // transport in every method of this class.
            bool requiresComputerKey = HolderNode150.RequiresComputerKey(this, webServiceUrl);

            if (requiresComputerKey)
            {
                string computerKey = ComputerKeySource.GetComputerKey(this);
                // The REST builder is given an empty string instead of null when no computer key
                // is available.
                if (computerKey == null)
                {
                    computerKey = string.Empty;
                }
                response = ActivationRequestBuilder.Activate(this, HolderNode151.GetBaseUrl(this, webServiceUrl), authorizationCodeKey, computerID, computerName,
                                ActivationCountSource.GetActivationCount(this), ClientVersionProvider.GetClientVersion(this), ClientPlatformProvider.GetClientPlatform(this),
                                qlmVersion, userData1, affiliateID, 0, email, computerKey, incrementActivationCount);
            }
            else
            {
                // The SOAP branch passes GetComputerKey's result as is, without the null-to-empty
                // substitution. It sends the client ID where the REST branch sends qlmVersion, and
                // the resolved computer type where the REST branch sends 0.
                var service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                response = ActivationSoapResponseReader.End(ActivationSoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, authorizationCodeKey, computerID, computerName,
                                ActivationCountSource.GetActivationCount(this), ClientVersionProvider.GetClientVersion(this), ClientPlatformProvider.GetClientPlatform(this),
                                ClientIdProvider.GetClientId(this), userData1, affiliateID, (int)computerType, email, ComputerKeySource.GetComputerKey(this), incrementActivationCount)).response;
            }
        }
        catch (WebException ex)
        {
            // Only WebException is turned into a response string. Other exceptions, including
            // those from initialization and URL checks above the try, reach the caller.
            response = HolderNode182.WebExceptionStatus(this, HolderNode181.GetLicenseServicesUrl(), ex, webServiceUrl);
            return;
        }

    }

    /// <summary>
    /// Activates a product license, given a valid username and password. The response holds the license parameters as a URL-encoded string.
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="username">Customer's username.</param>
    /// <param name="password">Customer's password.</param>
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerName">Customer's Computername.</param> 
    /// <param name="qlmVersion">QLM version.</param> 
    /// <param name="userData1">User-defined text or leave it empty.</param>
    /// <param name="affiliateID">Could be used to track affiliates. Leave it empty if you do not intend to use this parameter.</param> 
    /// <param name="incrementActivationCount">True to increment the Activation-count for each successfully license activation, otherwise false.</param> 
    /// <param name="response">Server response from the web service call.</param>
    public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID, string computerName,
                                                                        string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out String response)
    {
        response = String.Empty;
        HolderNode148.EnsureInitialized(this);
        HolderNode149.VerifyWebServiceUrl(this, webServiceUrl);

        try
        {
            EComputerType computerType = ComputerTypeResolver.GetComputerType(this);

            string encryptedPassword = PayloadEncryptor.Encrypt(wsUtils, password, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

            bool requiresComputerKey = HolderNode150.RequiresComputerKey(this, webServiceUrl);

            if (requiresComputerKey)
            {
                string computerKey = ComputerKeySource.GetComputerKey(this);
                // The REST builder is given an empty string instead of null when no computer key
                // is available.
                if (computerKey == null)
                {
                    computerKey = string.Empty;
                }
                response = BasicAuthActivationRequestBuilder.Activate(this, HolderNode151.GetBaseUrl(this, webServiceUrl), username, encryptedPassword, computerID, computerName,
                                ActivationCountSource.GetActivationCount(this), ClientVersionProvider.GetClientVersion(this), ClientPlatformProvider.GetClientPlatform(this),
                                qlmVersion, userData1, affiliateID, 0, computerKey, incrementActivationCount);
            }
            else
            {
                // The SOAP branch passes GetComputerKey's result unchanged, without the
                // null-to-empty substitution. It sends the client ID instead of qlmVersion and the
                // resolved computer type instead of 0.
                var service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                response = BasicAuthSoapResponseReader.End(BasicAuthSoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, username, encryptedPassword, computerID, computerName,
                                ActivationCountSource.GetActivationCount(this), ClientVersionProvider.GetClientVersion(this), ClientPlatformProvider.GetClientPlatform(this),
                                ClientIdProvider.GetClientId(this), userData1, affiliateID, (int)computerType, ComputerKeySource.GetComputerKey(this), incrementActivationCount)).response;
            }
        }
        catch (WebException ex)
        {
            // A network failure becomes a status text in response. The caller must inspect the
            // string, since no exception is raised.
            response = HolderNode182.WebExceptionStatus(this, HolderNode181.GetLicenseServicesUrl(), ex, webServiceUrl);
            return;
        }

    }

    /// <summary>
    /// Authenticates user's username and password. The response holds the license parameters as a URL-encoded string.
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="username">Customer's username.</param>
    /// <param name="password">Customer's password.</param>
    /// <param name="response">Server response from the web service call.</param>
    public void AuthenticateUser(string webServiceUrl, string username, string password, out String response)
    {
        response = string.Empty;
        HolderNode148.EnsureInitialized(this);
        // Authentication uses its own URL validator instead of VerifyWebServiceUrl.
        AuthenticationUrlValidator.Validate(this, webServiceUrl);

        try
        {
            // Only the password is encrypted. The user name is sent as given.
            string encryptedPassword = PayloadEncryptor.Encrypt(wsUtils, password, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

            if (HolderNode150.RequiresComputerKey(this, webServiceUrl))
            {
                response = AuthenticationRequestBuilder.Authenticate(this, HolderNode151.GetBaseUrl(this, webServiceUrl), username, encryptedPassword);
            }
            else
            {
                var service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                response = AuthenticationSoapResponseReader.End(AuthenticationSoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, username, encryptedPassword)).response;
            }
        }
        catch (WebException ex)
        {
            // A network failure is reported through response in the same way as in the activation
            // methods.
            response = HolderNode182.WebExceptionStatus(this, HolderNode181.GetLicenseServicesUrl(), ex, webServiceUrl);
        }
    }

    /// <summary>
    /// Releases a product license that is associated with the Activation-key. 
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="activationKey">Your product's activationkey.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="response">Server response from the web service call.</param>
    public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out String response)
    {
        response = string.Empty;
        // The overload without a computer key passes an empty string in its place.
        ReleaseLicenseRecorder.Release(this, webServiceUrl, activationKey, computerID, string.Empty, ref response);
    }

    /// <summary>
    /// Releases a product license that is associated with the Activation-key. 
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="activationKey">Your product's activationkey.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerKey">The computerKey which is obtained through activation.</param>
    /// <param name="response">Server response from the web service call.</param>
    public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
    {
        response = string.Empty;
        // logRelease defaults to true here, and the last flag is fixed to false.
        ReleaseWithKeyRequestBuilder.Release(this, webServiceUrl, activationKey, computerID, computerKey, true, false, ref response);
    }

    /// <summary>
    /// Releases a product license that is associated with the Activation-key. 
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="activationKey">Your product's activationkey.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerKey">The computerKey which is obtained through activation.</param>
    /// <param name="logRelease">Log this ReleaseLicense call.</param>
    /// <param name="response">Server response from the web service call.</param>
    public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out String response)
    {
        response = string.Empty;
        ReleaseWithKeyRequestBuilder.Release(this, webServiceUrl, activationKey, computerID, computerKey, logRelease, false, ref response);
    }

    /// <summary>
    /// Releases a product license that is associated with the Activation-key. 
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="activationKey">Your product's activationkey.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerKey">The computerKey which is obtained through activation.</param>
    /// <param name="logRelease">Log this ReleaseLicense call.</param>
    /// <param name="useActivationCount">True to update the Activation-count.</param>
    /// <param name="response">Server response from the web service call.</param>
    public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount,
                                                                out String response)
    {
        response = string.Empty;
        // All the shorter overloads fix the final flag to false, so only the full overload can
        // enable admin mode.
        ReleaseWithCountRequestBuilder.Release(this, webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, ref response);
    }

    /// <summary>
    /// Releases a product license that is associated with the Activation-key. 
    /// </summary>
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="activationKey">Your product's activationkey.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerKey">The computerKey which is obtained through activation.</param>
    /// <param name="logRelease">Log this ReleaseLicense call.</param>
    /// <param name="useActivationCount">True to update the Activation-count.</param>
    /// <param name="adminMode">If True, the administrator encryption key is used.</param>
    /// <param name="response">Server response from the web service call.</param>
    public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode,
                                                                out String response)
    {
        response = String.Empty;
        HolderNode148.EnsureInitialized(this);
        HolderNode149.VerifyWebServiceUrl(this, webServiceUrl);

        try
        {
            string encryptEnvKey = EncryptionKeyProvider.GetEncryptionKey(wsUtils);

            // In admin mode the key from GetEncryptionKeyEx always wins, and overrideEncryptionKey
            // is considered only outside admin mode.
            if (adminMode)
            {
                encryptEnvKey = HolderNode183.GetEncryptionKeyEx(wsUtils);
            }
            else
            {
                // A null or empty override leaves the default key in place.
                if (!StringChecks.IsNullOrEmpty(overrideEncryptionKey))
                {
                    encryptEnvKey = overrideEncryptionKey;
                }
            }

            string activationKeyKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, encryptEnvKey, encryptionEncoding);

            if (HolderNode150.RequiresComputerKey(this, webServiceUrl))
            {
                // The same fixed table string goes to the server as the first argument on both the
                // REST and SOAP paths.
                response = ReleaseRequestBuilder.Release(this, HolderNode151.GetBaseUrl(this, webServiceUrl), StringTable.Get(118984),
                                activationKeyKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
            }
            else
            {
                var service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                // The inner try handles only the SOAP fallback. WebException from either attempt
                // is still caught by the outer handler.
                try
                {
                    response = ReleaseSoapResponseReader.End(ReleaseSoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, StringTable.Get(118984), activationKeyKey, computerID, computerKey, logRelease, useActivationCount, adminMode)).result;
                }
                catch (AggregateException catchException)
                {
                    // If the SOAP release fails and the failure's HResult is 0x80131500, the call
                    // is retried with the shorter request. Any other AggregateException is left
                    // unhandled here and propagates to the caller.
                    if (ExceptionCodeReader.GetHResult(catchException) == unchecked((int)0x80131500))
                    {
                        // The retry does not pass useActivationCount or adminMode. Only the
                        // activation key, computer ID, computer key and the log flag reach the
                        // server on this path.
                        response = ReleaseWithoutKeySoapResponseReader.End(ReleaseWithoutKeySoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, StringTable.Get(118984), activationKeyKey, computerID, computerKey, logRelease)).result;
                    }
                }

            }


        }
        catch (WebException ex)
        {
            // After a network failure the status text is still passed to the XML check below. It
            // normally fails that check, so nothing more happens.
            response = HolderNode182.WebExceptionStatus(this, HolderNode181.GetLicenseServicesUrl(), ex, webServiceUrl);
        }

        // A fresh info object is created for each call, and nothing from a previous call is
        // reused.
        ILicenseInfo licInfo = LicenseInfoFactory.Create();
        string restoreActivationKey = string.Empty;

        // The response is parsed only to decide whether it is a well-formed license reply. licInfo
        // and restoreActivationKey are filled by reference but not returned to the caller.
        if (HolderNode180.IsXmlResponse(this, response, ref licInfo, ref restoreActivationKey))
        {
            // The stored computer key is reloaded only when the server's reply parsed as XML and
            // computer-key handling is enabled.
            if (ComputerKeyChecker.IsEnabled(this))
            {
                string storedComputerKey = null;
                ComputerKeyLoader.Load(this, ref storedComputerKey);
            }
        }
    }

    /// <summary>
    /// Deletes a product license that is associated with the Activation-key.
    /// </summary>         
    /// <param name="webServiceUrl">The license web service URL.</param>
    /// <param name="activationKey">Your product's activationkey.</param> 
    /// <param name="computerID">Customer's Computer-id.</param> 
    /// <param name="computerKey">computerKey that was passed to create the Activation-key.</param> 
    /// <param name="multipleActivationsKey">True for a multiple activations key. Ignored when <i>historyTable</i> is true.</param>
    /// <param name="historyTable">True to delete from the history table.</param> 
    /// <param name="response">Server response from the web service call.</param>
    /// <returns>true if the server returned a valid license response</returns>
    public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response)
    {
        // The method returns true only when the server's reply parses as a license response. An
        // error text in response yields false.
        bool returnValue = false;
        response = String.Empty;
        HolderNode148.EnsureInitialized(this);
        HolderNode149.VerifyWebServiceUrl(this, webServiceUrl);

        try
        {
            // A fixed substring is removed from the key before encryption, so the server receives
            // the key without it.
            activationKey = StringReplacer.Replace(activationKey, StringTable.Get(119826), "");
            // Deletion always encrypts with the extended key from GetEncryptionKeyEx. It ignores
            // overrideEncryptionKey and the default key.
            string activationKeyKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, HolderNode183.GetEncryptionKeyEx(wsUtils), encryptionEncoding);
            // The same fixed table string is sent as the key argument on the multiple-activations
            // and history paths.
            string fakeKey = StringTable.Get(119811);
            bool deleteBackup = historyTable;

            // A history-table delete always uses the single-key path, so multipleActivationsKey is
            // forced to false. This matches the documented rule that the flag is ignored when
            // historyTable is true.
            if (deleteBackup)
                multipleActivationsKey = false;

            if (HolderNode150.RequiresComputerKey(this, webServiceUrl))
            {
                if (multipleActivationsKey)
                {
                    response = DeleteLicenseRequestBuilder.Delete(this, HolderNode151.GetBaseUrl(this, webServiceUrl), fakeKey, activationKeyKey, computerID, computerKey, historyTable);
                }
                else
                {
                    // deleteBackup equals historyTable, so the else branch below always sends
                    // historyTable as false.
                    if (deleteBackup)
                        response = DeleteByKeyRequestBuilder.Delete(this, HolderNode151.GetBaseUrl(this, webServiceUrl), activationKeyKey, computerID);
                    else
                        response = DeleteByHistoryRequestBuilder.Delete(this, HolderNode151.GetBaseUrl(this, webServiceUrl), fakeKey, activationKeyKey, historyTable);
                }
            }
            else
            {
                var service = HolderNode154.GetService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);

                if (multipleActivationsKey)
                {
                    // Only the SOAP path checks this. A multiple-activations delete without a
                    // computer ID returns false immediately with a fixed message and never calls
                    // the server. The REST path sends the request regardless.
                    if (StringChecks.IsNullOrEmpty(computerID))
                    {
                        response = StringTable.Get(119821);
                        return false;
                    }
                    response = DeleteSoapResponseReader.End(DeleteSoapRequestBuilder.Begin(
                                    service, QlmWebServiceUtils.soapExtension, fakeKey, activationKeyKey, computerID, computerKey, historyTable)).result;
                }
                else
                {
                    if (deleteBackup)
                        response = DeleteByKeySoapResponseReader.End(DeleteByKeySoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, activationKeyKey, computerID)).result;
                    else
                        response = DeleteHistorySoapResponseReader.End(DeleteHistorySoapRequestBuilder.Begin(service, QlmWebServiceUtils.soapExtension, fakeKey, activationKeyKey, historyTable)).result;
                }
            }
        }
        catch (WebException ex)
        {
            response = HolderNode182.WebExceptionStatus(this, HolderNode181.GetLicenseServicesUrl(), ex, webServiceUrl);
        }

        ILicenseInfo licInfo = LicenseInfoFactory.Create();
        string restoreActivationKey = String.Empty;

        // After a network failure response holds status text, which is expected to fail this
        // check, so the method returns false.
        if (HolderNode180.IsXmlResponse(this, response, ref licInfo, ref restoreActivationKey))
        {
            returnValue = true;
        }

        return returnValue;
    }

}
