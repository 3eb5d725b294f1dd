/*
 * Delivers JSON webhook notifications by HTTP POST and signs each body with a SHA-256 hash of the
 * body plus a shared secret, sent in a User-Info header. The blocking Invoke returns whether a
 * response arrived and writes it to the webhook log table. Callers queue failed deliveries with
 * AddToRetryQueue, and RetryFailedRequests later replays queued rows, deleting them on success or
 * once their attempt count passes MaxRetries. InvokeAsync queues a failed send itself from its
 * continuation. Errors at each step are swallowed and written to the event log through LogEvent,
 * filtered by the logging-level bitmask given to the constructor, which also supplies the
 * connection string, limits and secret.
 */
namespace QlmServerUtils
{
    using QlmLicenseLib;
    using CalneLio.EventLogDsTableAdapters;
    using CalneLio.WebHooksLogDsTableAdapters;
    using CalneLio.WebHooksQueueDsTableAdapters;
    using QlmApp;
    using QlmServerHelper;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using Microsoft.AspNetCore.Http;
    using QlmClientUtils;
    using QlmAspService;

    // This class processes the webooks call.
    public class QlmWebHook
    {
        private const string strClassName = "QlmWebHook";

        // Gets or sets the maximum retries counter of webhooks.
        public int MaxRetries
        {
            get { return _maxRetries; }
            set { _maxRetries = value; }
        }

        private QlmServerHelper.QlmContext _qlmContext;

        /// <summary>
        /// Bitmask checked against each EventType value in LogEvent; the constructor always
        /// overwrites this default.
        /// </summary>
        int _logginglevel = 3;
        protected string callingUser = string.Empty;
        int _maxRetries = 5;
        /// <summary>
        /// Seconds subtracted from now to form the cutoff passed to the queue query in
        /// RetryFailedRequests.
        /// </summary>
        int _retryInterval = 60;
        string _secretKey = string.Empty;
        /// <summary>
        /// Static, so it serialises log-code allocation across every instance in the process, not
        /// just within one.
        /// </summary>
        static readonly object _logLock = new object();

        // ***************************************************
        // Constructor 
        // ***************************************************

        public QlmWebHook(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
        {
            _qlmContext = qlmContext;
            _logginglevel = loggingLevel;

            _maxRetries = maxRetries;
            _retryInterval = retryInterval;
            _secretKey = secretKey;

            // getIPFromContext is given null here, so callingUser is the empty string for every
            // event this instance logs.
            callingUser = getIPFromContext(null);
        }

        // ***************************************************
        // getHashSha256() 
        // ***************************************************

        public static string getHashSha256(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            var hashstring = new System.Security.Cryptography.SHA256Managed();
            byte[] hash = hashstring.ComputeHash(bytes);

            string hashString = string.Empty;
            foreach (byte x in hash)
            {
                // Appends two lowercase hex digits per byte, so the 32-byte digest becomes a
                // 64-character string; for example, byte 0x0A adds "0a".
                hashString += $"{x:x2}";
            }

            return hashString;
        }

        // ***************************************************
        // Invoke() 
        // ***************************************************

        protected bool Invoke(string whUrl, string jsonContent)
        {
            var result = false;

            try
            {
                // Blocking POST: it returns true only after a response has been read and logged,
                // which lets callers decide whether to queue a retry.
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(whUrl);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = "POST";

                // The body is encoded as UTF-8, the same encoding the signature hashes.
                byte[] data = Encoding.UTF8.GetBytes(jsonContent);
                httpWebRequest.ContentLength = data.Length;
                // The receiver can recompute the SHA-256 of the raw body followed by the shared
                // secret and compare it with this header value.
                httpWebRequest.Headers.Add("User-Info", getHashSha256(jsonContent + _secretKey));

                using (var postStream = httpWebRequest.GetRequestStream())
                    postStream.Write(data, 0, data.Length);

                // GetResponse throws WebException for non-success statuses such as 404 or 500, so
                // those go to the catch and yield false instead of being logged as a delivery.
                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
                        WriteWebHookLog(whUrl, jsonContent, (int)httpResponse.StatusCode, streamReader.ReadToEnd());

                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A network, status or logging failure is recorded with event ID 5, and the method
                // returns false.
                LogEvent(strClassName, 5, EventType.Error, MsgCode.msgModuleStarting, callingUser, ex.Message);
            }

            return result;
        }

        // ***************************************************
        // InvokeAsync() 
        // ***************************************************

        // The send method is asynchronous. Does not wait for a response. 

        protected bool InvokeAsync(string whUrl, string jsonContent)
        {
            var result = false;

            try
            {
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                // The empty relative URI is resolved against BaseAddress, which is set below, so
                // the request goes to whUrl itself.
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "");

                request.Content = new StringContent(String.Empty, Encoding.UTF8, "application/json");

                request.Headers.Add("User-Info", getHashSha256(jsonContent + _secretKey));

                // This replaces the empty JSON content set above; the body keeps the JSON media
                // type.
                request.Content = content;

                var httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(whUrl);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Not awaited: the method returns before the POST completes, and the continuation
                // takes over disposal of the request and the client.
                httpClient.SendAsync(request).ContinueWith(responseTask =>
                {
                    // A faulted or canceled send is logged with event ID 6 and queued for retry;
                    // HttpClient does not fault on HTTP error statuses, so those only reach the
                    // console.
                    if (responseTask.IsFaulted || responseTask.IsCanceled)
                    {
                        LogEvent(strClassName, 6, EventType.Error, MsgCode.msgModuleStarting, callingUser, Convert.ToString(responseTask.Exception));
                        AddToRetryQueue(whUrl, jsonContent);
                    }
                    else using (var response = responseTask.Result)
                        Console.Write("Response: " + response);
                    request.Dispose();
                    httpClient.Dispose();
                });
                result = true;
            }
            catch (Exception ex)
            {
                // Only failures while building the request reach this catch, for example a
                // malformed whUrl in the Uri constructor; these are not queued.
                LogEvent(strClassName, 6, EventType.Error, MsgCode.msgModuleStarting, callingUser, ex.Message);
            }

            // True means the send was started; a failed send is logged and queued for retry.
            return result;
        }

        // ***************************************************
        // AddToRetryQueue() 
        // ***************************************************

        protected void AddToRetryQueue(string webhookUrl, string jsonContent)
        {
            long queueCode = 0;
            try
            {
                // Generate a message code for the queue.
                var adapterServer = new WebHooksQueueTableAdapter();
                adapterServer.Connection.ConnectionString = _qlmContext.ConnectionString;

                // The next code is the current maximum plus one, so 41 becomes 42; if CodeMax
                // throws or its result can't be cast to long, the code stays 0.
                try { queueCode = (long)adapterServer.CodeMax(); queueCode++; } catch { }

                DateTime status_time;
                Int32? attempts;
                // A new row starts at zero attempts and is stamped with the current time, which is
                // the value the retry query's cutoff is later compared against.
                attempts = 0;
                status_time = DateTime.Now;

                adapterServer.InsertQuery(webhookUrl, attempts, status_time, jsonContent, queueCode);
            }
            catch (Exception ex)
            {
                // A failure to queue is logged with event ID 10, and the payload is not stored
                // anywhere else.
                LogEvent(strClassName, 10, EventType.Error, MsgCode.msgModuleExpired, callingUser, ex.Message);
            }
        }

        // ***************************************************
        // RetryFailedRequests() 
        // ***************************************************

        public void RetryFailedRequests()
        {
            try
            {
                // Pick ALL cold data that has been stored for a period of XXX seconds.

                var adapterServer = new WebHooksQueueTableAdapter();
                adapterServer.Connection.ConnectionString = _qlmContext.ConnectionString;

                // GetCode receives now minus _retryInterval seconds; for example, 60 gives a
                // cutoff one minute ago, matched against the times stamped on insert and after
                // each failed retry.
                var queueTimeout = new TimeSpan(0, 0, _retryInterval);

                var table = adapterServer.GetCode(DateTime.Now - queueTimeout);

                if (table != null)
                {
                    var lstCodes = new List<long>();

                    foreach (CalneLio.WebHooksQueueDs.WebHooksQueueRow row in table.Rows)
                    {
                        try
                        {
                            // Uses the blocking Invoke, so each delivery finishes before the next
                            // row is tried; success marks the row for deletion.
                            if (Invoke(row.url, row.content))
                            {
                                lstCodes.Add((long)row.code);
                                continue;
                            }

                            // The comparison is strictly greater: with MaxRetries 5, a row with 5
                            // attempts is kept and re-stamped, while one with 6 is dropped.
                            if (row.attempts > this.MaxRetries)
                            {
                                lstCodes.Add((long)row.code);
                            }
                            else
                            {
                                // Re-stamps the row with the current time, so it is compared
                                // against a later cutoff on the next pass.
                                adapterServer.UpdateByCode(DateTime.Now, row.code);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one row is logged with event ID 15, and the loop moves
                            // on to the next row.
                            LogEvent(strClassName, 15, EventType.Error, MsgCode.msgModuleUpdating, callingUser, ex.Message);
                        }
                    }

                    // Removes the delivered and exhausted rows only after every row has been
                    // tried.
                    foreach (int code in lstCodes)
                    {
                        adapterServer.DeleteByCode(code);
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(strClassName, 20, EventType.Error, MsgCode.msgModuleUpdating, callingUser, ex.Message);
            }
        }

        // ***************************************************
        // WriteWebHookLog() 
        // ***************************************************

        private void WriteWebHookLog(string url, string jsonRequest, int status, string jsonResult)
        {
            // The lock keeps CodeMax and InsertQuery together, so two threads in this process
            // cannot read the same maximum and insert the same code.
            lock (_logLock) try
            {
                var adapterLog = new WebHooksLogTableAdapter();
                adapterLog.Connection.ConnectionString = _qlmContext.ConnectionString;
                var code = adapterLog.CodeMax();

                // An empty log table returns null, which starts codes at 0; otherwise the code is
                // the maximum plus one, so 7 becomes 8.
                if (code == null) { code = new long(); } else { code++; }

                adapterLog.InsertQuery(url, status, DateTime.Now, jsonRequest, jsonResult, code.Value);
            }
            catch (Exception ex)
            {
                LogEvent(strClassName, 21, EventType.Error, MsgCode.msgModuleWriting, callingUser, ex.Message);
            }
        }

        // ***************************************************
        // LogEvent() 
        // ***************************************************

        protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details)
        {
            // If the incoming message type is not to be logged, leave. 
            // This is used to log only errors, or to log everything.

            try
            {
                var logType = (int)type;
                // Logs only types whose bits are all set in _logginglevel: with level 3, a type
                // value of 1 or 2 passes, while 4 gives 3 & 4 = 0 and returns.
                if ((_logginglevel & logType) != logType) { return; }

                var adapterServer = new EventLogTableAdapter();
                adapterServer.Connection.ConnectionString = _qlmContext.ConnectionString;

                // The type is stored as a short; any failure of this insert is dropped by the
                // empty catch, since there is nowhere further to report it.
                adapterServer.InsertQuery(source, eventID, (short)type, DateTime.Now, category, user, details);
            }
            catch { }
        }

        // ***************************************************
        // getIPFromContext() 
        // ***************************************************

        private string getIPFromContext(HttpContext context)
        {
            var userIp = string.Empty;

            try
            {
                // A null context, as the constructor passes, skips directly to returning the empty
                // string.
                if (context != null)
                {
                    // A null RemoteIpAddress throws here, and the outer catch returns the empty
                    // string.
                    userIp = context.Connection.RemoteIpAddress.ToString();
                    if (String.IsNullOrEmpty(userIp))
                    {
                        try
                        {
                            // Falls back to the connection feature when the address renders empty;
                            // any exception leaves userIp unchanged.
                            var xFF = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>();
                            userIp = xFF?.RemoteIpAddress.ToString();
                        }
                        catch { }
                    }
                }
            }
            catch { }

            return userIp;
        }
    }
}
