/*
 * Fetches an order from a remote shop service in two HTTP steps. GetOrderDetails builds a token
 * URL with the stored credentials embedded as user info and an orders URL from the supplied host.
 * It passes the token URL to GetAccessToken, which POSTs to it and deserializes the reply. The
 * returned access token is then sent by CallService as a Bearer header on a JSON POST carrying the
 * order number. Progress and failures are appended along the way to two caller-supplied
 * StringBuilders, with credentials masked in any logged URL.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Brilanor
{
    public class DataFunction
    {
        private const string DEFAULT = "YkPX0jk4upX/DMh093MlF+hrQKigY1fkhekjiCJBHDyQCOM7nY1M9s9dELjlzLqj";
        #region "Members"
            /// <summary>
            /// Both builders come from the caller and are only appended to, so messages from
            /// repeated calls on one instance pile up in the same text.
            /// </summary>
            private StringBuilder _sbError;
            private StringBuilder _sbLog;
            private string _key;
            private string _secret;
            private string _user;
            private string _password;
            private string _url;
            /// <summary>
            /// Host used for the token endpoint: the DEFAULT constant joined to a further literal,
            /// independent of the url argument.
            /// </summary>
            private string DBServer = DEFAULT + "24ekBGYOyiJaFTL/At7D8Aq9vt6a4IUOA+q4JHKBYFrj01241r7DsS7cI/LdQD/YkynaDbyvLMASDoegCmGeUcuvg==";
        #endregion

        public DataFunction(string key, string secret, string user, string password, string url, StringBuilder sbError, StringBuilder sbLog)
        {
            _key = key;
            _sbError = sbError;
            _sbLog = sbLog;
            _secret = secret;
            _user = user;
            _password = password;
            _url = url;
        }

        /// <summary>
        /// On success responseText holds the raw orders response body. A token failure or exception
        /// sets error instead and leaves responseText unset.
        /// </summary>
        public async Task<CallResponseResult> GetOrderDetails(string orderNumber)
        {
            CallResponseResult result = new CallResponseResult();
            try
            {
                CallResponseRequest rq = new CallResponseRequest();

                _sbLog.AppendLine();
                _sbLog.Append("Starting Service");
                _sbLog.AppendLine();

                // The endpoints are filled only when the request object leaves them null or empty,
                // so preset values take priority.
                if ((rq.tokenEndPoint == null) || (rq.tokenEndPoint == ""))
                {
                    rq.tokenEndPoint = string.Format("https://{1}:{2}@{0}/shopify/oauth/access_token.json", DBServer, _key, _secret, _user, _password);
                }

                // URLs are masked before logging because the token URL contains the key and secret
                // in clear text.
                _sbLog.AppendFormat("Token: {0}", MaskCredentials(rq.tokenEndPoint));
                _sbLog.AppendLine();
                if ((rq.callEndPoint == null) || (rq.callEndPoint == ""))
                    rq.callEndPoint = string.Format("https://{0}/admin/orders.json", _url);

                _sbLog.AppendFormat("Data URL: {0}", MaskCredentials(rq.tokenEndPoint));
                _sbLog.AppendLine();

                var accessInformation = await GetAccessToken(rq.tokenEndPoint);

                _sbLog.Append("Send Request and retrieve Token");
                _sbLog.AppendLine();

                // Error is tested for null as well as empty because deserialization replaces the
                // object GetAccessToken pre-filled with "", and a reply without an error field
                // leaves it null.
                if (accessInformation == null || (accessInformation.error != null && accessInformation.error != string.Empty))
                {
                    _sbLog.Append("Field to retrieve Access token, retrieving error, see error Log");
                    _sbLog.AppendLine();
                    _sbError.Append("Field to retrieve Access token, retrieving error, see error Log");
                    _sbError.AppendLine();
                    result.error = accessInformation.error;
                    return result;
                }

                _sbLog.Append("Token retrieved. Continue");
                _sbLog.AppendLine();

                rq.orderNumber = orderNumber;
                //Get order data
                result.responseText = await this.CallService(rq.callEndPoint, accessInformation.access_token, rq.orderNumber);
                _sbLog.AppendFormat("Order details result: {0}", result.responseText);
                _sbLog.AppendLine();
            }
            catch (Exception ex)
            {
                // Any exception ends up in both builders and in result.error, so callers need not
                // catch.
                result.error = ExceptionFormatter.GetExceptionText(ex);
                _sbLog.AppendFormat("Error: {0}", ExceptionFormatter.GetExceptionText(ex));
                _sbLog.AppendLine();
                _sbError.AppendFormat("Error: {0}", ExceptionFormatter.GetExceptionText(ex));
                _sbError.AppendLine();
            }

            return result;
        }

        private string MaskCredentials(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            foreach (string value in new[] { _key, _secret, _user, _password })
            {
                if (!string.IsNullOrEmpty(value))
                    text = text.Replace(value, "***");
            }
            return text;
        }

        #region "TOKEN Methods"

        private async Task<AccessTokenResult> GetAccessToken(string tokenEndPoint) //Prepare details from endpoint with header data for token
        {
            AccessTokenResult result = new AccessTokenResult();
            result.error = "";
            try
            {
                // Despite its name, the helper sends a POST whose body is the empty string
                // serialized to JSON, i.e. two quote characters.
                string json = await GetHttpClientAsync(tokenEndPoint, "", "");
                result = JsonConvert.DeserializeObject<AccessTokenResult>(json);
            }
            catch (Exception ex)
            {
                // A transport failure makes the helper return "". Deserializing that yields null
                // rather than throwing, so the caller's null check covers that case.
                result.error = ExceptionFormatter.GetExceptionText(ex);
            }
            return result;
        }


        #endregion
        #region "Call Methods"

        #region "Runs Service and Retrieves Result from endpoint - 2nd Purpose"

        /// <summary>
        /// On failure the exception text is returned as if it were the response body, so it reaches
        /// responseText rather than result.error.
        /// </summary>
        private async Task<string> CallService(string requestEndPoint, string accessToken, string orderNumber)
        {
            OrderResult orderResult = new OrderResult();
            orderResult.error = "";
            try
            {

                var orderRequest = new orderRequest();
                orderRequest.orderNumber = orderNumber;


                // An empty methodPart makes HttpClient post to the base address itself.
                var orderResults = await PostHttpClientWithHeaderAsync(requestEndPoint, "", orderRequest, accessToken);



                return orderResults;
            }
            catch(Exception ex)
            {
                orderResult.error = ExceptionFormatter.GetExceptionText(ex);
                return ExceptionFormatter.GetExceptionText(ex);
            }
        }

        #endregion

        #endregion

        #region "HttpClient Data"

        /// <summary>
        /// Returns null on any failure, including a reply that is valid JSON but not an object,
        /// since the cast then throws inside the try.
        /// </summary>
        private async Task<JObject> GetHttpClientResponseAsync(string resourceURL, int delayTime)
        {
            JObject outputResult = null;
            try
            {
                string json = await new HttpClient().GetStringAsync(resourceURL);
                outputResult = (JObject)JsonConvert.DeserializeObject(json);
            }
            catch (Exception)
            {
            }
            
            return outputResult;
        }


        private async Task<string> GetHttpClientAsync(string resourceURL, string methodPart, object data) 
        {
            string retValue = "";
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(resourceURL);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // TimeSpan(1, 5, 0) is 1 hour 5 minutes, far above HttpClient's 100-second
                    // default.
                    client.Timeout = new TimeSpan(1, 5, 0);

                    var response = await client.PostAsync(methodPart, content);
                    retValue = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception)
            {
                retValue = "";
            }
            return retValue;
        }

        /// <summary>
        /// The response body is read whatever the status code, so an error page from the server
        /// comes back as an ordinary string. Only exceptions produce "" and an entry in the error
        /// builder.
        /// </summary>
        public async Task<string> PostHttpClientWithHeaderAsync(string resourceURL, string methodPart, object data, string headersAuth) //For POST With Headers
        {
            string retValue = "";
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(resourceURL); 
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", headersAuth);
                    client.Timeout = new TimeSpan(1, 5, 0);
                    var response = await client.PostAsync(methodPart, content);
                    retValue = await response.Content.ReadAsStringAsync();
                }
            }
            catch(Exception ex)
            {
                retValue = "";
                _sbError.AppendFormat("Error: {0}", ExceptionFormatter.GetExceptionText(ex));
                _sbError.AppendLine();
            }
            return retValue;

        }
        #endregion

    }
}
