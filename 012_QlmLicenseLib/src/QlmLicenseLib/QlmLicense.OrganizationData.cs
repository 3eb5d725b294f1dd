using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

using Resources = CyreRen.Properties.Resources;
namespace QlmLicenseLib
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

public partial class QlmLicense : IQlmLicense, IDisposable
{
   
    #region ICryptoLicense Members

    /// <summary>
    /// Returns an empty string for null or empty input. Any exception is swallowed and whatever was
    /// appended up to that point is returned.
    /// </summary>
    internal static string StripInvalidXmlCharacters(string s)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        try
        {
            string text = string.Empty;
            if (s == null || s == string.Empty)
            {
                return text;
            }
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // Ampersands are removed rather than escaped, so "A&B" becomes "AB".
                if (c == '&')
                {
                    continue;
                }
                if (c != '\t' && c != '\n' && c != '\r' && (c < ' ' || c > '\ud7ff') && (c < '\ue000' || c > '\ufffd'))
                {
                    continue;
                }
                stringBuilder.Append(c);
            }
        }
        catch
        {
        }
        return stringBuilder.ToString();
    }

    private string ExtractValue(string xml)
    {
        string result = string.Empty;
        if (xml != string.Empty)
        {
            // An empty input stays empty, but a null input is not equal to string.Empty and is
            // passed on to HtmlEncode.
            result = HttpUtility.HtmlEncode(xml);
        }

        return result;
    }

    /// <summary>
    /// Download organizations from the Internet
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="lastUpdate">returns last update date</param>
    /// <param name="dataSet">returns the String DataSet retrieved.</param>
    /// <param name="response">Returns the full Web Service Response (a String).</param>
    public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
    {
        response = string.Empty;

        //Create webservice in case the product was just configured without restarting the program
        ServiceInitializer.Initialize(this);
        // Must run after Initialize and before the connection check, so that both request paths
        // use the URL given here.
        ServiceUrlConfigurator.Configure(this, webServiceUrl);

        string downloadedData = string.Empty;
        try
        {
            // The request body is a fixed string encrypted with the admin encryption password, and
            // the server answers with an encrypted data set.
            string data = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(66712), AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            // When the check passes, the request goes through the direct caller. Otherwise the
            // generated service client is used. Both paths send the same encrypted payload.
            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                // ref lastUpdate is filled in by the direct caller, which mirrors the date
                // returned from the client response in the other branch.
                response = OrganizationDownloadCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), data, ref lastUpdate, ref downloadedData);
            }
            else
            {
                //Get the web service
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                // lastUpdate goes out with the request and downloadedData is still empty at this
                // point.
                var request = new DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, data, lastUpdate, downloadedData);
                var webResponse = service.DownloadOrganizations(request);


                response = webResponse.result;
                downloadedData = webResponse.eDataSet;
                // The server's date is written back so that the next call can send it as
                // lastUpdate.
                lastUpdate = webResponse.lastUpdate;
            }
        }
        catch (WebException webEx)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }
        catch (Exception ex)
        {
            response = ErrorResponseBuilder.FormatError(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
        }

        string encryptedData = string.Empty;

        // Decrypt the downloaded data. If an error occurs, 
        // the decryptedData will contain the error information.
        ResultDataSetWriter.Decrypt(wsUtils, downloadedData, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding, ref dataSet, ref encryptedData);

    }

    /// <summary>
    /// Download organizations from the Internet that match a filter.
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="filter">Filter query that will be applied during the download. "1=1" will download all organizations.</param>
    /// <param name="dataSet">returns the String DataSet retrieved.</param>
    /// <param name="response">Returns the full Web Service Response (a String).</param>
    /// <example>
    /// //Download all Organizations.
    /// GetOrganizations(webServiceUrl, "1=1", ref dataSet, out response);
    /// 
    /// //Download the Organization that matches a license id.
    /// GetOrganizations(webServiceUrl, "license_id='SAMPLE'", ref dataSet, out response);
    /// </example>
    public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
    {
        response = string.Empty;

        //Create webservice in case the product was just configured without restarting the program
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);

        string downloadedData = string.Empty;
        try
        {
            // The filter is sent encrypted. The documented example "1=1" matches every
            // organization.
            string data = InstanceHolder381.Encrypt(wsUtils, filter, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                response = OrganizationsFilterCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), data, ref downloadedData);
            }
            else
            {
                // Get web service
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                // An empty output buffer is sent along with the filter. The response's
                // eDataSet then replaces dataSet after decryption.
                var request = new GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, data, downloadedData);
                var webResponse = service.GetOrganizations(request);


                response = webResponse.result;

                // Set data set
                downloadedData = webResponse.eDataSet;
            }
        }
        catch (WebException webEx)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }
        
        string encryptedData = string.Empty;
        // As in DownloadOrganizations, this runs after a WebException too. Other exception types
        // are not caught here and skip the decrypt.
        ResultDataSetWriter.Decrypt(wsUtils, downloadedData, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding, ref dataSet, ref encryptedData);

    }
    /// <summary>
    /// Updates organization to a new value. Only works on the license in the registry. No licenses are changed in databases.
    /// Only works if EnableOrganizationServices is true.
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="organization">Organization.</param>
    /// <param name="output">the result</param>
    /// <returns>true if the organization was changed</returns>
    public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
    {
        bool result = false;
        string encryptedData = String.Empty;
        output = string.Empty;

        //Create webservice in case the product was just configured without restarting the program
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {

            string data = InstanceHolder381.Encrypt(wsUtils, organization, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                encryptedData = DomainOrganizationUpdateCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), data);
            }
            else
            {
                // Get web service
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                var request = new UpdateCustomersOrganizationByDomainRequest(QlmWebServiceUtils.soapExtension, data);
                var webResponse = service.UpdateCustomersOrganizationByDomain(request);
                encryptedData = webResponse.result;
            }


            // A fresh license object receives the parsed server result, and output is filled by
            // the parser.
            ILicenseInfo lic = LicenseInfoFactory.GetLicense();

            // Reached only when no WebException occurred. Other exceptions propagate to the
            // caller.
            result = LicenseResponseParser.SaveUnencryptedLicenseString(this, encryptedData, ref lic, ref output);
        }
        catch (WebException webEx)

        {
            output = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }

        return result;
    }

    /// <summary>
    /// Updates organization to a new value but sends an e-mail to confirm the change. The change will take place after
    /// the change is confirmed or after a certain period has elaspsed. 
    /// Only works if EnableOrganizationServices is true.
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="organization">Organization.</param>
    /// <param name="customerEmail">Email to confirm changes.</param>
    /// <param name="output">the result</param>
    /// <returns>true if the organization was changed</returns>
    public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
    {
        bool result = false;
        string encryptedData = String.Empty;
        output = string.Empty;

        //Create webservice in case the product was just configured without restarting the program
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {

            string data = InstanceHolder381.Encrypt(wsUtils, organization, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                // The customer e-mail is sent in plain form alongside the encrypted organization.
                encryptedData = CustomerOrganizationUpdateCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), data, customerEmail);
            }
            else
            {
                // Get web service
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                var request = new UpdateCustomerOrganizationRequest(QlmWebServiceUtils.soapExtension, data, customerEmail);
                var webResponse = service.UpdateCustomerOrganization(request);
                encryptedData = webResponse.result;
            }


            ILicenseInfo lic = LicenseInfoFactory.GetLicense();

            result = LicenseResponseParser.SaveUnencryptedLicenseString(this, encryptedData, ref lic, ref output);
        }
        catch (WebException webEx)

        {
            output = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }

        return result;
    }

    /// <summary>
    /// Updates organization contacts.Organization must be in the database.
    /// Only works if EnableOrganizationServices is true.
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="organization">Organization.</param>
    /// <param name="primaryContactID">ID of Primary Contact</param>
    /// <param name="secondaryContactID">ID of Secondary Contact</param>
    /// <param name="output">the result</param>
    /// <returns>true if the organization was changed</returns>
    public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
    {
        bool result = false;
        string encryptedData = String.Empty;
        output = string.Empty;

        //Create webservice in case the product was just configured without restarting the program
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {

            string data = InstanceHolder381.Encrypt(wsUtils, organization, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                // Contact IDs are sent unencrypted alongside the encrypted organization. No range
                // check is made on them here.
                encryptedData = OrganizationContactsCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), data, primaryContactID, secondaryContactID);
            }
            else
            {
                // Get web service
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                var request = new UpdateOrganizationContactsRequest(QlmWebServiceUtils.soapExtension, data, primaryContactID, secondaryContactID);
                var webResponse = service.UpdateOrganizationContacts(request);
                encryptedData = webResponse.result;
            }


            ILicenseInfo lic = LicenseInfoFactory.GetLicense();

            result = LicenseResponseParser.SaveUnencryptedLicenseString(this, encryptedData, ref lic, ref output);
        }
        catch (WebException webEx)

        {
            output = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }

        return result;
    }


    /// <summary>
    /// Upload queries to a server, so that it can store them.
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="queriesXml">Queries in Xml format</param>
    /// <param name="response">Returns the full Web Service Response (a String).</param>
    /// <returns>True if the query update was successful</returns>
    public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
    {
        response = String.Empty;

        //Create webservice in case the product was just configured without restarting the program
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {
            string data = InstanceHolder381.Encrypt(wsUtils, queriesXml, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                response = UploadQueriesCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), data);
            }
            else
            {
                // Get web service
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                var request = new UploadQueriesHttpRequest(QlmWebServiceUtils.soapExtension, data);
                var webResponse = service.UploadQueriesHttp(request);
                response = webResponse.result;
            }
        }
        catch (WebException webEx)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }
        // The license is parsed from response even when response holds the error text produced by
        // the WebException handler; the method's return value is whatever that parse reports.
        ILicenseInfo lic = LicenseInfoFactory.GetLicense();
        string response2 = string.Empty;
        // The parser's output text goes into a local and is discarded, so callers only see the raw
        // response.
        bool result = LicenseResponseParser.SaveUnencryptedLicenseString(this, response, ref lic, ref response2);

        return result;
    }

    /// <summary>
    /// Downloads queries
    /// </summary>
    /// <param name="webServiceUrl">Web service URL.</param>
    /// <param name="lastQueriesUpdate">Returns last queries update date</param>
    /// <param name="dataSet">returns the String dataset downloaded</param>
    /// <param name="response">Returns the full Web Service Response (a String).</param>
    public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
    {
        response = string.Empty;

        // Cleared before the call, so a failed download leaves dataSet built only from what the
        // decrypt step writes.
        dataSet = string.Empty; ;

        // Get web service
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);

        string downloadedData = string.Empty;
        try
        {


            // The encrypted fixed request string is reused unchanged if the fallback to the older
            // call is needed.
            string encryptedData = InstanceHolder381.Encrypt(wsUtils, StringTable.Resolve(67472), AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding);

            if (ConnectionChecker.CheckConnection(this, webServiceUrl))
            {
                response = DownloadQueriesCaller.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedData, ref lastQueriesUpdate, ref downloadedData);
            }
            else
            {
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                try
                {
                    var request = new DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, encryptedData, lastQueriesUpdate, downloadedData);
                    var webResponse = service.DownloadQueriesEx(request);


                    lastQueriesUpdate = webResponse.lastQueriesUpdate;
                    response = webResponse.result;
                    downloadedData = webResponse.eDataSet;
                }
                catch (AggregateException e)
                {
                    // Only a failure whose HResult matches this value (the one System.Exception
                    // itself carries) triggers the fallback; any other AggregateException is
                    // swallowed here, leaving response and downloadedData empty.
                    bool isGeneralFailure = ExceptionHelper.GetHResult(e) == -2146233088;

                    if (isGeneralFailure)
                    {
                        // The older DownloadQueries call takes no date, so lastQueriesUpdate keeps
                        // the value the caller passed in when this path is used.
                        var request = new DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, encryptedData, downloadedData);
                        var webResponse = service.DownloadQueries(request);
                        response = webResponse.result;
                        downloadedData = webResponse.eDataSet;
                    }
                }
            }
        }
        catch (WebException webEx)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webEx, webServiceUrl);
        }

    string encryptedData2 = String.Empty;

        // Decrypt the downloaded data. If an error occurs, 
        // the decryptedData will contain the error information.
        ResultDataSetWriter.Decrypt(wsUtils, downloadedData, AdminKeyReader.GetEncryptionPassword(wsUtils), encryptionEncoding, ref dataSet, ref encryptedData2);


    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member



    #endregion

}

}
