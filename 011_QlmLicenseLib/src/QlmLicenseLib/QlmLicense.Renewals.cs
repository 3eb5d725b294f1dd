/*
 * Sends license renewal and computer-legality requests to a licensing server and turns each text
 * reply into a bool. Every request method first transforms the activation key with wsUtils.dCode.
 * It then picks a transport: JSON over HTTP when the URL contains ".json", and a generated SOAP
 * client (QlmService) otherwise. Whatever text comes back, including error text built from a
 * caught WebException, goes through QlmWebServiceDeterminator.WasSuccess. The renewal methods
 * return its verdict as is, while the IsIllegalComputer family inverts it so that true means the
 * computer is not accepted. The dashboard overloads only fill in empty strings and forward the
 * call.
 */
using System;
using System.Globalization;

using System.Net;
using System.IO;
using System.Web;
using FileUtils;
using QlmLicenseLib.QlmWebService;
using System.Security.Principal;
using System.Management;
using QlmServerUtils;
using Microsoft.Win32.TaskScheduler;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Use this method to record an updated maintenance expiration date (recalculation of license) after a short term license has been renewed.
        /// </summary>
        /// <param name="webServiceUrl">Path to licensing server's web service file</param>
        /// <param name="activationKey">Customer's activation key in their license</param>
        /// <param name="expiryDate">The new expiration date for the license. If customer already has a license, the subscription expiry date in the license will update.</param>
        /// <param name="quantity">update or recalulate license quantity</param>
        /// <param name="floating">update or recalulate floating option</param>
        /// <param name="productProperties">Update or recalculate the product properties encoded into the license</param>
        /// <param name="errorMessage">If unsuccessful the retun is false and error message set</param>
        /// <returns>true if new expiry date recorded, otherwise false and error message set.</returns>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            // An out parameter must be assigned before a normal return. Here it is overwritten by
            // WasSuccess on every path that reaches the end of the method.
            errorMessage = string.Empty;
            // Both calls run before the try block and receive the URL exactly as the caller passed
            // it, before any EnsureUrl normalisation. Anything they throw goes straight to the
            // caller.
            InitializeRequest();
            PrepareWebServiceCall(webServiceUrl);
            string returnString = string.Empty;
            try
            {
                // The server receives the transformed key c, not the raw activation key, on both
                // transports. The transform uses the algorithm from wsUtils.Alg() and this
                // instance's encryptionEncoding.
                string c = wsUtils.dCode(activationKey, wsUtils.Alg(), encryptionEncoding);

                // String.Contains is an ordinal, case-sensitive match, so only a lower-case
                // ".json" anywhere in the URL selects the JSON path. Every other URL goes to SOAP.
                if (webServiceUrl.Contains(".json"))
                {
                    // Only the JSON path normalises the URL here. The operation name is joined to
                    // the result by plain concatenation, so the normalised URL must already end
                    // where a path segment can follow.
                    webServiceUrl = QlmWebServiceUtils.EnsureUrl(webServiceUrl);

                    // if web service url has the json suffix, then use JSON over HTTP service.
                    string payload = (string.Format(@"
                    {{
                        ""ActivationKey"": ""{0}"",                    
                        ""ExpiryDate"": ""{1}"",
                        ""Quantity"": ""{2}"",
                        ""Floating"": ""{3}"",
                        ""ProductProperties"": ""{4}"",
                        ""Password"": ""{5}""
                    }}", c, expiryDate.Date.ToString(CultureInfo.InvariantCulture), quantity, floating, HttpUtility.JavaScriptStringEncode(productProperties), GetWebServicePasswordHash()));
                    // The payload above is built with string.Format, where doubled braces give
                    // literal JSON braces. The expiry date keeps only its date part, with the time
                    // zeroed, and is formatted with the invariant culture so it does not vary with
                    // the machine locale. Quantity and the bool are written as quoted strings, so
                    // floating appears as "True" or "False". ProductProperties alone passes
                    // through JavaScriptStringEncode, so quotes or backslashes in it cannot end
                    // the JSON string early. The request posts to the RenewSubscriptionEx2
                    // operation.
                    HttpUtils.RequestType requestType = new HttpUtils.RequestType()
                    {
                        Url = webServiceUrl + @"RenewSubscriptionEx2",
                        Payload = payload,
                        RequestMethod = HttpUtils.RequestMethod.POST,
                        ResponseContentType = HttpUtils.ContentType.applicationjson, RequestContentType = HttpUtils.ContentType.applicationjson
                    };

                    // A WebException thrown by the request is caught below and turned into error
                    // text. Any other exception type propagates to the caller.
                    returnString = HttpUtils.Request(requestType);
                }
                else
                {
                    // The password hash is given both to the connection and to the call itself.
                    // enableSoapExtension decides how the connection is set up.
                    QlmService wsService = QlmService.CreateQlmWebServiceConnection(webServiceUrl, GetWebServicePasswordHash(), enableSoapExtension);
                    try
                    {
                        // .Result blocks until the async SOAP call finishes, and a failure inside
                        // it arrives wrapped in an AggregateException. Unlike the JSON path, the
                        // full DateTime is sent, time of day included.
                        returnString = wsService.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, c, expiryDate, quantity, floating, productProperties, GetWebServicePasswordHash()).Result.response;
                    }
                    catch (AggregateException aggregateException)
                    {
                        // Only an AggregateException with this HResult gets a second attempt,
                        // repeating the call without the password hash; any other
                        // AggregateException is turned into the error text, which
                        // WasSuccess then reports as a failure.
                        if (aggregateException.HResult == -2146233088)
                            returnString = wsService.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, c, expiryDate, quantity, floating, productProperties).Result.response;
                        else
                            returnString = string.Format(StringData.ExceptionAt, webServiceUrl, GetInnerMostException(aggregateException));
                    }
                }
            }
            catch (System.Net.WebException exc)
            {
                // Formatting the failure into returnString, instead of rethrowing it, lets the
                // single WasSuccess call below produce both the false result and the error
                // message.
                returnString = string.Format(StringData.WebServiceExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }

            ILicenseInfo result = QlmLicenseObject.CreateObject();

            // The bool returned here is the method's result, and errorMessage comes from the same
            // call.
            return QlmWebServiceDeterminator.WasSuccess(returnString, out result, out errorMessage);
        }

        /// <summary>
        /// Renews the maintenance plan of a license
        /// </summary>
        /// <param name="webServiceUrl">Full url path to a Qlm ASP.net web service eg QlmService.asmx</param>
        /// <param name="activationKey">Supplied by the software developer and used to identify the end customer and their license</param>
        /// <param name="renewalDate">The renewal date of the maintenance plan</param>
        /// <param name="errorMessage">Returns the error message if there are any problems</param>
        /// <returns>True if successful</returns>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
        {
            // Starts false so that either catch block below ends the method with a false result.
            bool result = false;
            string returnString = string.Empty;
            errorMessage = string.Empty;

            try
            {
                // Unlike RenewSubscriptionEx, this method normalises the URL before the ".json"
                // test. The transport choice is therefore made on the normalised URL, and the SOAP
                // path also receives it.
                webServiceUrl = QlmWebServiceUtils.EnsureUrl(webServiceUrl);
                string c = wsUtils.dCode(activationKey, wsUtils.Alg(), encryptionEncoding);

                bool isJson = webServiceUrl.Contains(".json");
                if (!isJson)
                {
                    // This connection is created from the guid field, with no password hash or
                    // enableSoapExtension argument. The call below passes only the key and the
                    // date.
                    QlmService wsService = QlmService.CreateQlmWebServiceConnection(webServiceUrl, guid);
                    // An AggregateException raised by .Result is not a WebException, so the
                    // general Exception handler below reports it.
                    returnString = wsService.RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, c, renewalDate).Result.response;
                }
                else
                {
                    // This body carries only the password hash and the renewal date, reduced to
                    // its date part and formatted with the invariant culture. The key travels in
                    // the URL instead.
                    string payload =
                    string.Format(@"
                    {{
                        ""WebServicePassword"": ""{0}"",
                        ""RenewalDate"": ""{1}""                        
                    }}", GetWebServicePasswordHash(), renewalDate.Date.ToString(CultureInfo.InvariantCulture));

                    // The transformed key c is appended as is, as the last path segment of a PUT
                    // request, and no content type is declared for either direction. For example,
                    // a base URL ending in "/" followed by key text k gives
                    // ".../RenewMaintenancePlanEx/k".
                    HttpUtils.RequestType requestType = new HttpUtils.RequestType()
                    {
                        Url = webServiceUrl + "RenewMaintenancePlanEx/" + c,
                        Payload = payload,
                        RequestMethod = HttpUtils.RequestMethod.PUT,
                        ResponseContentType = HttpUtils.ContentType.none,
                        RequestContentType = HttpUtils.ContentType.none
                    };

                    returnString = HttpUtils.Request(requestType);
                }

                ILicenseInfo result1 = null;

                // Only a reply that WasSuccess accepts turns result true. The parsed license
                // object is not used afterwards.
                result = QlmWebServiceDeterminator.WasSuccess(returnString, out result1, out errorMessage);

            }
            catch (System.Net.WebException exc)
            {
                // This catch must stay before the general Exception catch, because C# rejects a
                // catch clause that an earlier clause already covers. That order makes network
                // failures get the web-service wording.
                errorMessage = string.Format(StringData.WebServiceExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }
            catch (Exception exc)
            {
                // Every other failure, including a null URL or an AggregateException from .Result,
                // is reported as text instead of being thrown, and result stays false.
                errorMessage = string.Format(StringData.ExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }

            return result;
        }

        /// <summary>
        /// see if licensing server knows this computerID  is for a computer it considers to be illegal
        /// and illegal means limit of machines have been exceeded or this computerID is blacklisted
        /// or an issue with the license.
        /// </summary>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = string.Empty;
            InitializeRequest();
            PrepareWebServiceCall(webServiceUrl);
            // The SOAP path is taken only when the URL lacks ".json". That path reads the reply's
            // results member, not response.
            QlmService wsService = null;

            try
            {
                string c = wsUtils.dCode(activationKey, wsUtils.Alg(), encryptionEncoding);
                EComputerType computerType = this.GetComputerType();

                if (!webServiceUrl.Contains(".json"))
                {
                    wsService = QlmService.CreateQlmWebServiceConnection(webServiceUrl, GetWebServicePasswordHash(), enableSoapExtension);

                    // Only a WebException is caught here. An AggregateException from .Result
                    // propagates out of this method.
                    response = wsService.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, c, computerKey, computerID, computerName, qlmVersion).Result.results;
                }
                else
                {
                    // if web service url has the json suffix, then use JSON over HTTP service.

                    string payload = (string.Format(@"
                                    {{
                                        ""ActivationKey"": ""{0}"",                    
                                        ""ComputerKey"": ""{1}"",
                                        ""ComputerID"": ""{2}"",
                                        ""ComputerName"": ""{3}"",
                                        ""QlmVersion"": ""{4}"",
                                        ""Password"": ""{5}""                        
                                    }}", c, computerKey, computerID, computerName, qlmVersion, GetWebServicePasswordHash()));

                    // Normalisation happens after the payload is built and only on the JSON path.
                    // The computer fields and version are placed into the JSON text without
                    // escaping.
                    webServiceUrl = QlmWebServiceUtils.EnsureUrl(webServiceUrl);

                    // POSTs the JSON body to the IsIllegalComputer operation and expects a JSON
                    // reply.
                    HttpUtils.RequestType requestType = new HttpUtils.RequestType()
                    {
                        Url = webServiceUrl + @"IsIllegalComputer",
                        Payload = payload,
                        RequestMethod = HttpUtils.RequestMethod.POST,
                        ResponseContentType = HttpUtils.ContentType.applicationjson,
                        RequestContentType = HttpUtils.ContentType.applicationjson
                    };

                    response = HttpUtils.Request(requestType);
                }

            }
            catch (System.Net.WebException exc)
            {
                // The error text then goes through the same WasSuccess check as a real server
                // reply.
                response = string.Format(StringData.WebServiceExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }

            ILicenseInfo qlmLicense = QlmLicenseObject.CreateObject();
            string errorMessage = string.Empty;
            // WasSuccess fills qlmLicense from the reply, and its Status is read on the next line.
            bool result = QlmWebServiceDeterminator.WasSuccess(response, out qlmLicense, out errorMessage);

            // The result is true ("illegal") when WasSuccess rejects the reply or when the parsed
            // license reports ReturnStatus.Error. If the server cannot be reached, the
            // WebException text replaces the reply. Whenever WasSuccess rejects that text, the
            // method returns true, the same as a real refusal.
            bool returnValue = !result || qlmLicense.Status() == ReturnStatus.Error;

            return returnValue ? true : false;
        }

        /// <summary>
        /// Runs the same check as IsIllegalComputer and also forwards autoActivate to the server.
        /// The JSON path posts to the IsIllegalComputerEx operation, and the return value is
        /// inverted in the same way, so true means the computer was refused or the reply could not
        /// be validated.
        /// </summary>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            response = string.Empty;
            InitializeRequest();
            PrepareWebServiceCall(webServiceUrl);
            try
            {
                string c = wsUtils.dCode(activationKey, wsUtils.Alg(), encryptionEncoding);

                if (!webServiceUrl.Contains(".json"))
                {
                    QlmService wsService = QlmService.CreateQlmWebServiceConnection(webServiceUrl, GetWebServicePasswordHash(), enableSoapExtension);

                    // On the SOAP path this calls the overload without a computer type.
                    response = wsService.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, c, computerKey, computerID, computerName, qlmVersion, autoActivate).Result.results;
                }
                else
                {                    
                    // autoActivate is written through string.Format, so the server receives the
                    // quoted strings "True" or "False", not JSON booleans.
                    string payload =                    
                    string.Format(@"
                    {{
                        ""ActivationKey"": ""{0}"",                    
                        ""ComputerKey"": ""{1}"",
                        ""ComputerID"": ""{2}"",
                        ""ComputerName"": ""{3}"",
                        ""QlmVersion"": ""{4}"",
                        ""AutoActivate"": ""{5}"",
                        ""Password"": ""{6}""                        
                     }}", c, computerKey, computerID, computerName, qlmVersion, autoActivate, GetWebServicePasswordHash());

                    // Normalisation follows payload construction, as in IsIllegalComputer.
                    webServiceUrl = QlmWebServiceUtils.EnsureUrl(webServiceUrl);

                    HttpUtils.RequestType requestType = new HttpUtils.RequestType()
                    {
                        Url = webServiceUrl + @"IsIllegalComputerEx",
                        Payload = payload,
                        RequestMethod = HttpUtils.RequestMethod.POST,
                        ResponseContentType = HttpUtils.ContentType.applicationjson,
                        RequestContentType = HttpUtils.ContentType.applicationjson
                    };

                    response = HttpUtils.Request(requestType);
                }

            }
            catch (System.Net.WebException exc)
            {
                // The error text is reported through WasSuccess and, through the inversion below,
                // usually gives a true result.
                response = string.Format(StringData.WebServiceExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }

            ILicenseInfo qlmLicense = QlmLicenseObject.CreateObject();
            string errorMessage = string.Empty;
            bool result = QlmWebServiceDeterminator.WasSuccess(response, out qlmLicense, out errorMessage);

            // Same inversion rule as IsIllegalComputer: true on a rejected reply or on a license
            // Status of Error.
            bool returnValue = !result || qlmLicense.Status() == ReturnStatus.Error;

            return returnValue ? true : false;
        }

        /// <summary>
        /// Adds a computer type to the IsIllegalComputerEx check. Only the SOAP path forwards that
        /// type. The JSON payload has no computer-type field and posts to the same
        /// IsIllegalComputerEx operation, so over JSON this method sends exactly what
        /// IsIllegalComputerEx sends.
        /// </summary>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            response = string.Empty;
            InitializeRequest();
            PrepareWebServiceCall(webServiceUrl);
            try
            {
                string c = wsUtils.dCode(activationKey, wsUtils.Alg(), encryptionEncoding);

                if (!webServiceUrl.Contains(".json"))
                {
                    QlmService wsService = QlmService.CreateQlmWebServiceConnection(webServiceUrl, GetWebServicePasswordHash(), enableSoapExtension);
                    // The enum is passed by its integer value to the SOAP overload that takes a
                    // computer type.
                    response = wsService.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, c, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType).Result.results;
                }
                else
                {
                    // if web service url has the json suffix, then use JSON over HTTP service.

                    string payload = (string.Format(@"
                                        {{
                                            ""ActivationKey"": ""{0}"",                    
                                            ""ComputerKey"": ""{1}"",
                                            ""ComputerID"": ""{2}"",
                                            ""ComputerName"": ""{3}"",
                                            ""QlmVersion"": ""{4}"",
                                            ""AutoActivate"": ""{5}"",
                                            ""Password"": ""{6}""                        
                                        }}", c, computerKey, computerID, computerName, qlmVersion, autoActivate, GetWebServicePasswordHash()));

                    // The URL is normalised only here on the JSON path, after the body is built.
                    webServiceUrl = QlmWebServiceUtils.EnsureUrl(webServiceUrl);

                    HttpUtils.RequestType requestType = new HttpUtils.RequestType()
                    {
                        Url = webServiceUrl + @"IsIllegalComputerEx",
                        Payload = payload,
                        RequestMethod = HttpUtils.RequestMethod.POST,
                        ResponseContentType = HttpUtils.ContentType.applicationjson,
                        RequestContentType = HttpUtils.ContentType.applicationjson
                    };

                    response = HttpUtils.Request(requestType);

                }
            }
            catch (System.Net.WebException exc)
            {
                response = string.Format(StringData.WebServiceExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }

            ILicenseInfo qlmLicense = QlmLicenseObject.CreateObject();
            string errorMessage = string.Empty;
            bool result = QlmWebServiceDeterminator.WasSuccess(response, out qlmLicense, out errorMessage);

            // Same inversion rule as the other IsIllegalComputer methods.
            bool returnValue = !result || qlmLicense.Status() == ReturnStatus.Error;

            return returnValue ? true : false;
        }

        /// <summary>
        /// Adds an application version to the legality check. Blank arguments fall back to instance
        /// state: the version to the applicationVersion field, and EComputerType.None to the
        /// machine's detected type. Over JSON the version is sent to the IsIllegalComputerEx2
        /// operation, but the computer type is not part of that payload.
        /// </summary>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            response = string.Empty;
            InitializeRequest();
            PrepareWebServiceCall(webServiceUrl);
            try
            {
                string c = wsUtils.dCode(activationKey, wsUtils.Alg(), encryptionEncoding);
                // Null, empty or whitespace-only input, such as "  ", falls back to the instance's
                // applicationVersion field. Any other text is sent unchanged.
                string ver = string.IsNullOrWhiteSpace(_applicationVersion) ? applicationVersion : _applicationVersion;

                // None is replaced by the computer type this instance detects. That replacement
                // reaches only the SOAP call, because the JSON payload carries no computer type.
                if (computerType == EComputerType.None)
                    computerType = this.GetComputerType();

                if (!webServiceUrl.Contains(".json"))
                {
                    QlmService wsService = QlmService.CreateQlmWebServiceConnection(webServiceUrl, GetWebServicePasswordHash(), enableSoapExtension);
                    // This SOAP overload takes the computer type as an int and the chosen version
                    // as its last argument.
                    response = wsService.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, c, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, ver).Result.results;
                }
                else
                {
                    // if web service url has the json suffix, then use JSON over HTTP service.
                    string payload = (string.Format(@"
                                    {{
                                        ""ActivationKey"": ""{0}"",                    
                                        ""ComputerKey"": ""{1}"",
                                        ""ComputerID"": ""{2}"",
                                        ""ComputerName"": ""{3}"",
                                        ""QlmVersion"": ""{4}"",
                                        ""AutoActivate"": ""{5}"",
                                        ""Password"": ""{6}"",                        
                                        ""ApplicationVersion"": ""{7}""                        
                                    }}", c, computerKey, computerID, computerName, qlmVersion, autoActivate, GetWebServicePasswordHash(), ver));

                    // The version appears in the JSON body as "ApplicationVersion", unescaped,
                    // placed after the password hash.
                    webServiceUrl = QlmWebServiceUtils.EnsureUrl(webServiceUrl);

                    // This method posts to the IsIllegalComputerEx2 operation, not
                    // IsIllegalComputerEx.
                    HttpUtils.RequestType requestType = new HttpUtils.RequestType()
                    {
                        Url = webServiceUrl + @"IsIllegalComputerEx2",
                        Payload = payload,
                        RequestMethod = HttpUtils.RequestMethod.POST,
                        ResponseContentType = HttpUtils.ContentType.applicationjson,
                        RequestContentType = HttpUtils.ContentType.applicationjson
                    };

                    response = HttpUtils.Request(requestType);
                }
            }
            catch (System.Net.WebException exc)
            {
                response = string.Format(StringData.WebServiceExceptionAt, webServiceUrl, GetInnerMostException(exc));
            }

            ILicenseInfo qlmLicense = QlmLicenseObject.CreateObject();
            string errorMessage = string.Empty;
            bool result = QlmWebServiceDeterminator.WasSuccess(response, out qlmLicense, out errorMessage);

            // true means the reply was rejected by WasSuccess or the parsed license status is
            // Error.
            bool returnValue = !result || qlmLicense.Status() == ReturnStatus.Error;

            return returnValue ? true : false;
        }

        /// <summary>
        /// Forwards with an empty filter, so the result is exactly what GetDashboardInfoEx returns
        /// for the same counts.
        /// </summary>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            // Passes string.Empty as the final argument, so the work happens entirely inside
            // GetDashboardInfoEx2.
            return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }
    }

}
