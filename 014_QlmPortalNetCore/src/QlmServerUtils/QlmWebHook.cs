/*
 * Sends signed JSON webhook POST requests and keeps a database queue of failed deliveries for
 * later retry. Each request carries an X-QLM-Signature header holding the SHA-256 hex of the body
 * followed by the secret key. Invoke posts synchronously and records the status and response in
 * the webhook log table. InvokeAsync starts a send and, if it faults, adds the payload to the
 * queue table through AddToRetryQueue. RetryFailedRequests, which the constructor runs once,
 * re-posts queued rows through Invoke and deletes rows that succeed or have gone past MaxRetries;
 * all database work uses the context's connection string, and most failures go to LogEvent.
 */
using System;
using System.Net.Http;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
    public class QlmWebHook
    {
        #region Constructors...
        private const string QlmWebHookConstName = "QlmWebHook";


        /// <summary>
        /// Stores the settings and then drains the retry queue, so building any instance, including
        /// every subclass, makes blocking HTTP calls and database work for each row
        /// GetEntriesToRetry returns before the constructor returns.
        /// </summary>
        public QlmWebHook(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries , int retryInterval, string secretKey)
        {
            this.mQlmContext = qlmContext;
            this.mLoggingLevel = loggingLevel;
            this.mMaxRetries = maxRetries;
            this.mRetryInterval = retryInterval;
            this.mSecretKey = secretKey;
            
            // This runs before callingUser is assigned, so errors logged during this pass carry
            // the field's initial empty value.
            RetryFailedRequests();
            
            // With a null context CallingUser skips every lookup and returns an empty string, so
            // callingUser stays empty unless a subclass sets it.
            callingUser = CallingUser(null);
        }
        #endregion
        #region Properties...
        private int mMaxRetries;
        /// <summary>
        /// Only RetryFailedRequests reads this, so changing it after construction affects later
        /// calls and not the pass the constructor already ran.
        /// </summary>
        public int MaxRetries
        {
            get
            {
                return mMaxRetries;
            }
            set
            {
                mMaxRetries = value;
            }
        }

        #endregion

        /// <summary>
        /// Hashes the UTF-8 bytes and appends each byte as two lowercase hex digits, which gives a
        /// 64-character string; for example the byte 0x0A becomes "0a". A receiver that has the
        /// same secret can hash the raw body plus the secret and compare the result with the
        /// header.
        /// </summary>
        public static string getHashSha256(string text)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
            System.Security.Cryptography.SHA256Managed hashstring = new System.Security.Cryptography.SHA256Managed();
            byte[] hash = hashstring.ComputeHash(bytes);
            string hashString = string.Empty;
            foreach (byte x in hash)
            {
                hashString += string.Format("{0:x2}", x);
            }
            return hashString;
        }

        /// <summary>
        /// Returns true only when a response arrives without an exception. HttpWebRequest throws
        /// WebException for error status codes, so those cases return false and are not written to
        /// the webhook log. The method never queues a retry itself; each caller decides that.
        /// </summary>
        protected bool Invoke(string whUrl, string jsonContent)
        {
            bool bSuccess = false;
            try
            {
                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(whUrl);
                httpWebRequest.Headers["X-QLM-Signature"] = getHashSha256(jsonContent + this.mSecretKey);
                byte[] byteArray = (new System.Text.UTF8Encoding()).GetBytes(jsonContent);
                // This must equal the number of UTF-8 bytes written below, which differs from the
                // character count for non-ASCII text.
                httpWebRequest.ContentLength = byteArray.Length;
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = "POST";
                using (System.IO.Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                }

                using (var httpResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var tr = new System.IO.StreamReader(httpResponse.GetResponseStream(), System.Text.Encoding.UTF8))
                    {
                        // logWebHookResult catches its own errors, so a failed log insert cannot
                        // turn a delivered webhook into a failure.
                        logWebHookResult(whUrl, jsonContent, (int)httpResponse.StatusCode, tr.ReadToEnd());
                    }
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                LogEvent("QlmWebHook", 10, QlmApp.EventType.Error, "InvokeWH", callingUser, ex.Message);
            }

            return bSuccess;
        }



        /// <summary>
        /// Returns true as soon as the send is scheduled, not when it completes. The continuation
        /// handles the outcome: on a fault or cancellation it logs event 35 and queues the payload,
        /// and on success it only writes the response to the console. Errors before scheduling,
        /// such as an invalid URL in new Uri, return false without queuing.
        /// </summary>
        protected bool InvokeAsync(string whUrl, string jsonContent)
        {
            HttpRequestMessage request = null;
            bool bSuccess = false;
            try
            {
                HttpContent httpContent = new StringContent(jsonContent, System.Text.Encoding.UTF8, "application/json"); ;

                // The empty request URI makes the request go to the client's BaseAddress, which is
                // whUrl.
                request = new HttpRequestMessage(HttpMethod.Post, String.Empty);

                request.Headers.Add("X-QLM-Signature", getHashSha256(jsonContent + this.mSecretKey));

                request.Content = new StringContent(string.Empty, System.Text.Encoding.UTF8, "application/json");

                request.Content = httpContent;

                HttpClient Client = new()
                {
                    BaseAddress = new Uri(whUrl),
                    DefaultRequestHeaders = { Accept = {  new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json") } }
                };
                // Nothing awaits this task, so the continuation disposes the request and the
                // client itself once the send finishes.
                var task = Client.SendAsync(request).ContinueWith(responseTask =>
                {
                    if (responseTask.IsFaulted || responseTask.IsCanceled)
                    {
                        LogEvent("QlmWebHook", 35, QlmApp.EventType.Error, "InvokeWH_Async", callingUser, Convert.ToString(responseTask.Exception));
                        AddToRetryQueue(whUrl, jsonContent);
                    }
                    else using (var response = responseTask.Result)
                        Console.WriteLine("Response: {0}", response);
                    request.Dispose();
                    Client.Dispose();
                });
                bSuccess = true;
            }
            catch (System.Exception ex)
            {
                LogEvent("QlmWebHook", 35, QlmApp.EventType.Error, "InvokeWH_Async", callingUser, ex.Message);
            }

            return bSuccess;
        }

        /// <summary>
        /// Inserts a queue row with the URL, the current UTC time and the payload. The row ID is
        /// computed here as the last ID plus one and is not generated by the database.
        /// </summary>
        protected void AddToRetryQueue(string webhookUrl, string jsonContent)
        {
            try
            {
                CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter webHooksQueueTableAdapter = new CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
                webHooksQueueTableAdapter.Connection.ConnectionString = this.mQlmContext.ConnectionString;

                long lNextID = 0;
                // If GetLastID or the cast to long throws, the empty catch leaves the ID at 0 and
                // the insert still runs.
                try
                {
                    lNextID = (long)webHooksQueueTableAdapter.GetLastID();
                    lNextID += 1;
                }
                catch
                {
                }

                webHooksQueueTableAdapter.Insert(
                    webhookUrl,
                    0,
                    System.DateTime.UtcNow,
                    jsonContent,
                    lNextID
                    );


            }
            catch (System.Exception ex)
            {
                LogEvent("QlmWebHook", 15, QlmApp.EventType.Error, "AddToRetryQueue", callingUser, ex.Message);
            }
        }

        /// <summary>
        /// Each selected row gets one synchronous attempt through Invoke, which never queues
        /// anything, so a failed retry updates the existing row and does not add a duplicate.
        /// </summary>
        public void RetryFailedRequests()
        {
            try
            {
                CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter webHooksQueueTableAdapter = new CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
                webHooksQueueTableAdapter.Connection.ConnectionString = this.mQlmContext.ConnectionString;

                // determine retry interval:
                TimeSpan interval;
                // The TimeSpan arguments are hours, minutes and seconds, so mRetryInterval counts
                // seconds; for example 300 sets the cutoff to five minutes before now.
                interval = new(0, 0, this.mRetryInterval);

                CalneLio.WebHooksQueueDs.WebHooksQueueDataTable oWebHooksQueueDataTable = webHooksQueueTableAdapter.GetEntriesToRetry(System.DateTime.UtcNow.Subtract(interval));
                if (oWebHooksQueueDataTable != null)
                {
                    var lstIDs = new System.Collections.Generic.List<long>();
                    foreach (CalneLio.WebHooksQueueDs.WebHooksQueueRow tableRow in oWebHooksQueueDataTable.Rows)
                    {
                        try
                        {
                            var whSuccess = Invoke(tableRow.WebHookUrl, tableRow.Payload);
                            // A row is dropped when it succeeds or when its stored NumRetries is
                            // strictly greater than MaxRetries. With MaxRetries 3, a row showing 3
                            // gets UpdateRetries and another try later, while a row showing 4 is
                            // deleted after this failed attempt.
                            if (whSuccess)
                            {
                                // transaction succeeds -> remove it from queue
                                lstIDs.Add(tableRow.ID);
                            }
                            else
                            {
                                // check with num retries > configure value
                                // then flag for deletion
                                if (tableRow.NumRetries > MaxRetries)
                                {
                                    // delete from queue table
                                    lstIDs.Add(tableRow.ID);
                                }
                                else
                                {
                                    // increment retries
                                    webHooksQueueTableAdapter.UpdateRetries(System.DateTime.UtcNow, tableRow.ID);
                                }
                            }

                        }
                        catch (System.Exception ex)
                        {
                            LogEvent("QlmWebHook", 20, QlmApp.EventType.Error, "UpdateDatabase_Retries", callingUser, ex.Message);
                        }
                    }

                    // delete the marked rows above
                    foreach (var iD in lstIDs)
                    {
                        // Deletes run only after every row has been tried. An exception here
                        // reaches only the outer catch, which skips the remaining deletes.
                        webHooksQueueTableAdapter.DeleteEntry((int)iD);
                    }
                }
            
            }
            catch (System.Exception ex)
            {
                LogEvent("QlmWebHook", 20, QlmApp.EventType.Error, "UpdateDatabase_Retries", callingUser, ex.Message);
            }
        }



        protected string callingUser = "";
        private QlmServerHelper.QlmContext mQlmContext;
        private int mLoggingLevel;
        private string mSecretKey = "";
        private int mRetryInterval;
        /// <summary>
        /// The lock object is static, so it serializes log inserts across all instances and
        /// subclasses in the process and stops the read-last-ID-then-insert pair from interleaving.
        /// </summary>
        private static readonly object mLogLock = new object();
        #region Logging events...

        /// <summary>
        /// The next ID is the last ID plus one, or 0 when GetLastID returns null; for example a
        /// last ID of 41 gives 42.
        /// </summary>
        private void logWebHookResult(string webhookUrl, string jsonContent, int status, string response)
        {
            lock (mLogLock) try
            {
                CalneLio.WebHooksLogDsTableAdapters.WebHooksLogTableAdapter webHooksLogTableAdapter = new CalneLio.WebHooksLogDsTableAdapters.WebHooksLogTableAdapter();
                webHooksLogTableAdapter.Connection.ConnectionString = this.mQlmContext.ConnectionString;

                var lNextID = webHooksLogTableAdapter.GetLastID();
                if (lNextID == null)
                    lNextID = 0;
                else
                    lNextID = lNextID + 1;

                webHooksLogTableAdapter.Insert(webhookUrl,
                                        status,
                                        System.DateTime.UtcNow,
                                        jsonContent,
                                        response,
                    (long)lNextID
                        );


            }
            catch (System.Exception ex)
            {
                LogEvent("QlmWebHook", 25, QlmApp.EventType.Error, "LogResult", callingUser, ex.Message);
            }
        }

        /// <summary>
        /// Writes an event only when every bit of the type's value is also set in mLoggingLevel.
        /// For example, a level of 6 with a type value of 2 gives 6 &amp; 2 = 2, so the event is
        /// written; a type value of 1 gives 0, so it is skipped. All exceptions are swallowed, so
        /// logging never throws back into the catch blocks that call it.
        /// </summary>
        protected void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                int iType = (int)type;
                if ((this.mLoggingLevel & iType) == iType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter evtLog = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    evtLog.Connection.ConnectionString = this.mQlmContext.ConnectionString;
                    evtLog.AddEvent(source, eventID, (short)type, System.DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the authenticated user name, or the remote IP address when the name is empty. A
        /// null context or any failure gives an empty string.
        /// </summary>
        private string CallingUser(HttpContext context)
        {
            string sUser = "";
            try
            {
                if (context != null)
                {
                    {
                        sUser = context.User.Identity.Name;
                        if ((string.IsNullOrEmpty(sUser)))
                        {
                            try
                            {
                                sUser = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                            }
                            catch
                            { }
                        }
                    }

                }
            }
            catch
            { }
            return sUser;
        }
        #endregion
    }
}
