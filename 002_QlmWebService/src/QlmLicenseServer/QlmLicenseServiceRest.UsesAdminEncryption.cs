using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.ServiceModel;
using QlmServerLib;
using System.Text;
using CalneLio.LicenseKeysDsTableAdapters;
using QlmServerUtils;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (2 / 9)
        /// <summary>
        /// Determine if Current Request Uses Admin Encryption
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="eMethodName">It will be compared to a list of methods that require admin encryption.</param>
        /// <param name="results">
        /// A string containing information about the current request.
        /// The response will be valid xml starting with a &lt;Response&gt; node.
        /// If the response string contains an element called Result then the 
        /// operation was successful. If the response string contains an element called Error, 
        /// then the operation failed, in this case the ErrorNo element will contain the numeric error
        /// code and the ErrorMessage the associated description of the error.
        /// </param>
        /// <remarks>
        /// The implementation works only for the HTTP based web services.
        /// It allows a cloud service connector the ability to determine
        /// encryption requirements at runtime.
        /// </remarks>
        /// <example>
        /// <code language="C#" title="Example Request:">
        /// using System;
        /// using System.Collections.Specialized;
        /// using System.Text;
        /// using System.Web;
        /// using System.Net;
        /// using System.IO;
        /// 
        /// // The IP address of your webservice
        /// String reqIpAddr = "http://" + "127.0.0.1";
        /// 
        /// // the name of the method you want to execute on the Licensing Webservice, in this case UsesAdminEncryption
        /// String reqMethodName = "UsesAdminEncryption";
        /// 
        /// // port number for the webservice, defaults to 8080
        /// String reqPortNo = ":8080";
        /// 
        /// // The path to the webservice, the VDir is usually the friendly name of the application
        /// String reqServicePath = "LicenseWebService1/License_Service.asmx";
        /// 
        /// // req portion used to build query string for webservice request i.e. http://machinename/path/service.asmx/req=
        /// String req = "?req=";
        /// 
        /// String reqDataPlain = "UsesAdminEncryption";
        /// 
        /// // using our reqDataPlain string, create a query string to post to the web service.
        /// NameValueCollection nvcReqData = HttpUtility.ParseQueryString(string.Empty);
        /// nvcReqData["MethodName"] = reqMethodName;
        /// nvcReqData["EValue"] = reqDataPlain;
        /// String reqDataEncoded = nvcReqData.ToString();
        /// 
        /// String sRequest = reqIpAddr + reqPortNo + "/" + reqServicePath + "/" + reqMethodName + req + reqDataEncoded;
        /// 
        /// try
        /// {
        ///   HttpWebRequest request = (HttpWebRequest) WebRequest.Create(sRequest);
        ///   request.Credentials = System.Net.CredentialCache.DefaultCredentials;
        ///   request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
        ///   request.Method = "GET";
        ///   request.KeepAlive = false;
        ///     
        ///   WebResponse response = request.GetResponse();
        ///   Stream respStream = response.GetResponseStream();
        ///   StreamReader readStream = new StreamReader(respStream, Encoding.UTF8);
        ///   String xml = readStream.ReadToEnd();
        ///  
        ///   Console.WriteLine("Answer returned from service = {0}", xml);
        /// }
        /// catch(Exception ex)
        /// {
        ///   Console.WriteLine("** Method call failed: {0}", ex.Message);
        /// }
        /// </code>
        /// </example>
        public static void UsesAdminEncryption(QlmServerHelper.QlmContext qlmContext,
                                               String eMethodName,
                                               out String results)
        {
            String decMethodName = String.Empty;
            String errorMessage = String.Empty;
            QlmLicenseLib.EServerErrorCode errorCode;
            Microsoft.AspNetCore.Http.HttpContext httpContext;
            Brilanor.IsResult resp = new Brilanor.IsResult();
            Boolean boolValue = false;
            httpContext = qlmContext.HttpContext;

            try
            {
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION);
                {
                    // Logged at verbose level under event 1735 before validation, so every call is
                    // recorded, including invalid ones.
                    LogEvent(qlmContext, ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION, 1735, QlmLicenseLib.QlmEventType.Verbose, ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION, String.Empty, String.Format("Request Uses Admin Encryption"));

                    // The method name is decrypted with the communication key, because the caller
                    // cannot yet know whether admin encryption applies.
                    if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                             eMethodName,
                                                                             QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(),
                                                                             ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION,
                                                                             ref decMethodName,
                                                                             ref errorMessage,
                                                                             out errorCode) == false)
                    {
                        resp.WriteError(errorMessage, (int)errorCode);
                        return;
                    }

                    // Only this method's own name, compared ordinal and case-insensitively, is
                    // answered from the server property; any other name gets "No" without reading it.
                    if (String.Equals(decMethodName,
                                       ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION,
                                       StringComparison.OrdinalIgnoreCase))
                    {
                        // Reads the server property, falling back to the application setting as
                        // the default value.
                        boolValue = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext,
                                                                                            QlmLicenseSettings.QLM_SERVERPROP_NAME_RELEASELICENSEUSEADMINENCRYPTIONKEY,
                                                                                            QlmWebService.Properties.Settings.Default.releaseLicenseUseAdminEncryptionKey);                        
                        resp.WriteResult(boolValue ? String.Format("Yes, {0} requires Admin Encryption", decMethodName)
                                                   : String.Format("No, {0} does not require Admin Encryption", decMethodName));
                        // This extra element carries the flag as "True" or "False".
                        resp.WriteResultEx(ReadmeStrings.RESOURCE_RetString14, boolValue.ToString());
                    }
                    else
                    {
                        resp.WriteResult(String.Format("No, {0} does not require Admin Encryption", decMethodName));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is written to the reply before it is logged under event 1740.
                resp.WriteError(ex.Message, 3000);
                LogEvent(qlmContext, ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION, 1740, QlmLicenseLib.QlmEventType.Error, ReadmeStrings.WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION, String.Empty, ex.Message);
            }
            finally
            {
                // Closes and serializes the reply on every exit path.
                resp.WriteFullEndElement();
                results = resp.GetResult();
            }
        }
        #endregion
    }
}
