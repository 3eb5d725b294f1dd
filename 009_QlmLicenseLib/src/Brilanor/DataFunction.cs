/*
 * Fetches an order's details from a Salesforce org in two HTTP steps: it first gets an OAuth
 * access token with the password grant, then posts the order number as JSON to an Apex REST
 * endpoint with that token as a bearer header. GetOrderDetails drives the flow, builds both URLs
 * from the credentials and org URL given to the constructor, and packs the raw reply or an error
 * message into a CallResponseResult. Progress and failures are appended to two caller-supplied
 * StringBuilders shared across these calls. Both POST helpers catch their own exceptions and
 * return an empty string, so failure shows up as an empty or error-bearing result rather than as a
 * thrown exception.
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
        /// <summary>
        /// Both builders belong to the caller and are appended to without null checks, so they must
        /// be non-null before GetOrderDetails runs.
        /// </summary>
        StringBuilder sbError = null;
        StringBuilder sbLog = null;
        string API_key = null;
        string API_secret = null;

        string sf_username = null;
        string sf_password = null;
        string sf_url = null;

        /// <summary>
        /// Token requests always go to this fixed login host; the org-specific sf_url is used only
        /// for the order call.
        /// </summary>
        string sf_token_url = "https://login.salesforce.com";

        public DataFunction(string key, string secret, string user, string password, string url, StringBuilder sbError, StringBuilder sbLog)
        {

            this.API_key = key;
            this.API_secret = secret;
            this.sf_username = user;
            this.sf_password = password;
            this.sf_url = url;

            this.sbError = sbError;
            this.sbLog = sbLog;
        }

        /// <summary>
        /// If the token step fails it returns early with error set and responseText still null;
        /// otherwise responseText holds whatever body the order endpoint returned.
        /// </summary>
        public async Task<CallResponseResult> GetOrderDetails(string orderNumber)
        {
            CallResponseResult result = new CallResponseResult();

            try
            {
                this.sbLog.AppendLine();
                this.sbLog.Append("ProcessResponseAsync_1:");
                this.sbLog.AppendLine();

                CallResponseRequest spr = new CallResponseRequest();

                // A freshly built request has no endpoints, so this branch and the one below
                // always run here. Escaping keeps a password such as "a&b" as "a%26b", so it
                // cannot split the query, and the ?? turns a null credential into an empty
                // parameter instead of an exception from EscapeDataString.
                if (spr.tokenEndPoint == null || spr.tokenEndPoint == "")
                {
                    spr.tokenEndPoint = string.Format("{0}/services/oauth2/token?grant_type=password&client_id={1}&client_secret={2}&username={3}&password={4}",
                                        sf_token_url,
                                        Uri.EscapeDataString(API_key ?? ""),
                                        Uri.EscapeDataString(API_secret ?? ""),
                                        Uri.EscapeDataString(sf_username ?? ""),
                                        Uri.EscapeDataString(sf_password ?? ""));
                }

                // Only the path is logged, not the query string that carries the credentials.
                this.sbLog.AppendFormat("ProcessResponseAsync_2: {0}", sf_token_url + "/services/oauth2/token");
                this.sbLog.AppendLine();

                if (spr.callEndPoint == null || spr.callEndPoint == "")
                {
                    spr.callEndPoint = string.Format("{0}/services/apexrest/QlmOrderRESTApi", this.sf_url);
                }

                this.sbLog.AppendFormat("ProcessResponseAsync_3: {0}", spr.callEndPoint);
                this.sbLog.AppendLine();

                AccessTokenResult objAccessToken = await GetAccessTokenAsync(spr.tokenEndPoint);
                this.sbLog.Append("ProcessResponseAsync_4: GetAccessTokenAsync");
                this.sbLog.AppendLine();

                // Null covers an empty token reply, which deserializes to null. A non-empty error
                // covers both an error JSON body from the server and an exception message set in
                // GetAccessTokenAsync.
                if (objAccessToken == null || (objAccessToken.error != null && objAccessToken.error != ""))
                {
                    this.sbLog.Append("ProcessResponseAsync_5: Failed to get access token");
                    this.sbLog.AppendLine();

                    this.sbError.Append("ProcessResponseAsync_5: Failed to get access token");
                    this.sbError.AppendLine();

                    // For a reply of {"error":"invalid_grant"} the caller sees "invalid_grant"; a
                    // null token object gets the fixed message instead.
                    result.error = objAccessToken != null ? objAccessToken.error : "Failed to get access token";

                    return result;
                }

                this.sbLog.Append("ProcessResponseAsync_6: Got Access Toekn");
                this.sbLog.AppendLine();

                spr.orderNumber = orderNumber;
                string responseResult = await callResponseAsync(spr.callEndPoint, objAccessToken.access_token, spr.orderNumber);

                result.responseText = responseResult;

                // An empty string comes from the catch in PostHttpClientWithHeaderAsync or from an
                // empty body; responseText is still set to that empty value.
                if (string.IsNullOrEmpty(responseResult))
                {
                    result.error = "Failed to get order details";
                }

                this.sbLog.AppendFormat("ProcessResponseAsync_7: {0}", result.responseText);
                this.sbLog.AppendLine();

                return result;
            }
            catch (Exception ex)
            {
                // Fields set before the exception, such as responseText, stay on the returned
                // result.
                result.error = ex.Message;

                this.sbLog.AppendFormat("ProcessResponseAsync_8: Exception: {0}", ex.Message);
                this.sbLog.AppendLine();

                this.sbError.AppendFormat("ProcessResponseAsync_8: Exception: {0}", ex.Message);
                this.sbError.AppendLine();
            }

            return result;

        }

        private async Task<AccessTokenResult> GetAccessTokenAsync(string tokenEndPoint)
        {
            AccessTokenResult accessTokenResult = new AccessTokenResult();

            try
            {
                accessTokenResult.error = "";

                // The empty method part makes the POST go to the token URL itself, query included;
                // the body is the JSON string literal "" because the data argument is serialized.
                string textResult = await PostHttpClientAsync(tokenEndPoint, "", "");

                // This replaces the object created above, so the empty error set earlier is lost.
                // A reply without an "error" key leaves error null, which GetOrderDetails accepts
                // as success.
                accessTokenResult = JsonConvert.DeserializeObject<AccessTokenResult>(textResult);

            }
            catch (Exception ex)
            {
                // Reached only when the reply is not valid JSON, since PostHttpClientAsync catches
                // its own exceptions; the pre-built object is returned with the message.
                accessTokenResult.error = ex.Message;
            }

            return accessTokenResult;
        }

        /// <summary>
        /// Returns the raw response text, not the OrderResult built here. On an exception it
        /// returns the exception message, which GetOrderDetails then treats as a non-empty
        /// response.
        /// </summary>
        private async Task<string> callResponseAsync(string resourceURL, string access_token, string orderNumber)
        {
            string textResult = "";
            OrderResult result = new OrderResult();

            try
            {
                result.error = "";

                orderRequest restOrderRequest = new orderRequest();

                // Newtonsoft serializes this object as the JSON body of the order request.
                restOrderRequest.orderNumber = orderNumber;

                textResult = await PostHttpClientWithHeaderAsync(resourceURL, "", restOrderRequest, access_token);

            }
            catch (Exception ex)
            {
                result.error = ex.Message;
                textResult = ex.Message;
            }

            return textResult;
        }

        /// <summary>
        /// Returns null when either the download or the parsing fails, because the exception is
        /// discarded.
        /// </summary>
        private async Task<JObject> GetJObjectAsync(string url, int timeout)
        {
            JObject result = null;

            try
            {
                var httpClient = new HttpClient();
                string textResult = await httpClient.GetStringAsync(url);
                result = JObject.Parse(textResult);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// PostAsync does not throw on an error status, so an error reply's body is returned just
        /// like a success body. Only transport failures, timeouts or an invalid URI yield "".
        /// </summary>
        private async Task<string> PostHttpClientAsync(string resourceURL, string methodPart, object data)
        {
            string result = "";

            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(resourceURL);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // TimeSpan(1, 5, 0) is one hour and five minutes, so a stalled token call can
                    // hold GetOrderDetails that long.
                    httpClient.Timeout = new TimeSpan(1, 5, 0);
                    var response = await httpClient.PostAsync(methodPart, content);
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception)
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Works like PostHttpClientAsync but sends the token as "Authorization: Bearer
        /// &lt;token&gt;" and also records any exception in sbError.
        /// </summary>
        public async Task<string> PostHttpClientWithHeaderAsync(string resourceURL, string methodPart, object data, string headersAuth)
        {
            string result = "";

            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(resourceURL);
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", headersAuth);
                    // The same one hour five minute timeout applies to the order call.
                    httpClient.Timeout = new TimeSpan(1, 5, 0);
                    var response = await httpClient.PostAsync(methodPart, content);
                    result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result = "";
                this.sbError.AppendFormat("PostHttpClientWithHeaderAsync: Exception: {0}", ex.Message);
                this.sbError.AppendLine();
            }

            return result;
        }
    }

    /// <summary>
    /// Holds the two endpoint URLs and the order number for a single GetOrderDetails call.
    /// </summary>
    public class CallResponseRequest
    {
        string _tokenEndPoint;
        string _callEndPoint;
        string _orderNumber;

        public string tokenEndPoint
        {
            get { return _tokenEndPoint; }
            set { _tokenEndPoint = value; }
        }

        public string callEndPoint
        {
            get { return _callEndPoint; }
            set { _callEndPoint = value; }
        }

        public string orderNumber
        {
            get { return _orderNumber; }
            set { _orderNumber = value; }
        }
    }

    /// <summary>
    /// Returned to callers of GetOrderDetails; a non-empty error marks failure, and responseText
    /// carries the raw order reply.
    /// </summary>
    public class CallResponseResult
    {
        string _error;
        bool _success;
        OrderResult _orderResult;
        string _responseText;

        public string error
        {
            get { return _error; }
            set { _error = value; }
        }

        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }

        public OrderResult orderResult
        {
            get { return _orderResult; }
            set { _orderResult = value; }
        }

        public string responseText
        {
            get { return _responseText; }
            set { _responseText = value; }
        }
    }

    /// <summary>
    /// The property names match the token reply's JSON keys, so JsonConvert fills them by name. The
    /// error value comes either from an error reply's "error" key or from a caught exception.
    /// </summary>
    public class AccessTokenResult
    {
        string _access_token;
        string _instance_url;
        string _token_type;
        string _issued_at;
        string _signature;
        string _error;

        public string access_token
        {
            get { return _access_token; }
            set { _access_token = value; }
        }

        public string instance_url
        {
            get { return _instance_url; }
            set { _instance_url = value; }
        }

        public string token_type
        {
            get { return _token_type; }
            set { _token_type = value; }
        }

        public string issued_at
        {
            get { return _issued_at; }
            set { _issued_at = value; }

        }

        public string signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        public string error
        {
            get { return _error; }
            set { _error = value; }
        }
    }
}
