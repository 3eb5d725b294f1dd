/*
 * Sends JSON payloads as HTTP POST requests to webhook URLs, signing each with a SHA-256 hash of
 * the payload plus a key, sent in the qlm-fsc-hash header. Invoke posts synchronously and writes
 * every answered request to a webhook log table. Failed sends can be stored in a queue table by
 * AddToRetryQueue, and RetryFailedRequests, which the constructor runs at once, re-posts queued
 * entries and drops them on success or after too many tries. LogEvent writes errors to an event
 * log table filtered by a logging-level bit mask, and all tables use the QlmContext connection
 * string.
 */
using Newtonsoft.Json;
using QlmApp;
using QlmServerHelper;
using CalneLio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils {
    public class QlmWebHook {
        #region Local variables
        private const string SOURCE = "QlmWebHook";
        private QlmContext _ql;
        /// <summary>
        /// The initial values of the logging level, retry count, interval and key are all
        /// overwritten by the only constructor.
        /// </summary>
        private int _loggingLevel = 3;
        protected string callingUser = String.Empty;
        private int _maxRetries = 5;	// max retries
        private int _retryInterval = 60;// seconds
        private string SECRET_KEY = "<secret-key>"; //a secret key for coding the POST request to verify the authenticity
        /// <summary>
        /// Static, so one lock serialises webhook-log ID generation across every instance in the
        /// process.
        /// </summary>
        private static readonly object _logLock = new object();
        #endregion

        #region Construction
        /// <summary>
        /// Total overload
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="loggingLevel"></param>
        /// <param name="maxRetries"></param>
        /// <param name="retryInterval"></param>
        /// <param name="secretKey"></param>
        public QlmWebHook(QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey) {
            _loggingLevel = loggingLevel;
            _ql = qlmContext;
            _retryInterval = retryInterval;
            _maxRetries = maxRetries;
            SECRET_KEY = secretKey;
            // Passing null makes CallingUser return an empty string, so events logged by this
            // instance carry no user.
            callingUser = CallingUser(null);
            // Runs the whole retry pass synchronously, so construction waits on a network call for
            // each due queue entry.
            RetryFailedRequests();
        }
        #endregion

        #region Public static
        #endregion

        #region Public
        /// <summary>
        /// Builds lowercase hex, two characters per byte, so a byte 0x0a becomes "0a" and the
        /// 32-byte hash gives 64 characters.
        /// </summary>
        public static string getHashSha256(string text) {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            SHA256Managed hashstring = new SHA256Managed();
            byte[] hash = hashstring.ComputeHash(bytes);
            string hashString = string.Empty;
            for (int i = 0; i < hash.Length; i++) {
                hashString += string.Format("{0:x2}", hash[i]);
            }
            return hashString;
        }
        #endregion

        #region Protected
        protected bool Invoke(string whUrl, string jsonContent) {
            bool ok = false;
            try {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(whUrl);
                var data = UTF8Encoding.UTF8.GetBytes(jsonContent);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = data.Length;
                // The receiver can recompute SHA-256 over the body followed by the same key and
                // compare it with this header.
                httpWebRequest.Headers["qlm-fsc-hash"] = getHashSha256(jsonContent + SECRET_KEY); // additional security

                using (var stream = httpWebRequest.GetRequestStream()) {
                    stream.Write(data, 0, data.Length);
                }
                // GetResponse throws a WebException on non-success status codes, so only a success
                // response reaches the log call and sets ok.
                using (var response = (HttpWebResponse)httpWebRequest.GetResponse()) {
                    using (var reader = new System.IO.StreamReader(response.GetResponseStream(), UTF8Encoding.UTF8)) {
                        LogWebhook(whUrl, jsonContent, (int)response.StatusCode, reader.ReadToEnd());
                    }
                    ok = true;
                }


            } catch (Exception e) {
                // Failures are only logged here with event 5; queuing for retry is left to the
                // caller.
                LogEvent(SOURCE, 5, EventType.Error, "Invoke", callingUser, e.Message);
            }
            return ok;
        }

        /// <summary>
        /// Returns true once the send is started; a failed send is logged and queued for retry.
        /// </summary>
        protected bool InvokeAsync(string whUrl, string jsonContent) {
            bool ok = false;
            try {
                var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // With an empty request URI the client posts to its BaseAddress, which is whUrl.
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, "");
                httpRequestMessage.Headers.Add("qlm-fsc-hash", getHashSha256(jsonContent + SECRET_KEY)); // additional security
                httpRequestMessage.Content = new StringContent(string.Empty, Encoding.UTF8, "application/json");
                httpRequestMessage.Content = content;

                HttpClient client = new HttpClient {
                    BaseAddress = new Uri(whUrl),
                    DefaultRequestHeaders = { Accept = { new MediaTypeWithQualityHeaderValue("application/json") } }
                };
                // The continuation runs after the send finishes; a faulted or cancelled send is
                // logged with event 6 and queued for retry.
                var sendTask = client.SendAsync(httpRequestMessage)
                           .ContinueWith((responseTask) =>
                            {
                                try {
                                    if (responseTask.IsFaulted || responseTask.IsCanceled) {
                                        LogEvent(SOURCE, 6, EventType.Error, "InvokeAsync", callingUser, Convert.ToString(responseTask.Exception));
                                        AddToRetryQueue(whUrl, jsonContent);
                                    } else using (var response = responseTask.Result) {
                                        Console.WriteLine("Response: {0}", response);
                                    }
                                } finally {
                                    // Request and client are disposed only here, after the send
                                    // completes, because the send still uses them.
                                    httpRequestMessage.Dispose();
                                    client.Dispose();
                                }
                            });
                // Set as soon as the send is started, so true says nothing about the outcome.
                ok = true;
            } catch (Exception e) {
                LogEvent(SOURCE, 6, EventType.Error, "InvokeAsync", callingUser, e.Message);
            }
            return ok;
        }

        protected void AddToRetryQueue(string webhookUrl, string jsonContent) {
            long ID;
            try {
                // Entries are inserted with a retry count of 0 and the current UTC time.
                WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter ta = new WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
                ta.Connection.ConnectionString = _ql.ConnectionString;
                try {
                    ID = (long)ta.GetLastID();
                    ID++;
                } catch {
                    // If reading or casting the last ID throws, numbering starts again at 0.
                    ID = 0;
                }
                // I need to generate the new index for the identity. So I take the last index and I increment the value
                ta.Insert(webhookUrl, 0, DateTime.UtcNow, jsonContent, ID);
            } catch (Exception e) {
                // A failed insert is only logged, so that payload is lost.
                LogEvent(SOURCE, 10, EventType.Error, "AddtoRetryQueue", callingUser, e.Message);
            }
        }
        /// <summary>
        /// Processes each due queue entry once: success or an exhausted retry count removes it, any
        /// other failure keeps it and updates it.
        /// </summary>
        public void RetryFailedRequests() {
            TimeSpan timeout;
            WebHooksQueueDs.WebHooksQueueDataTable dt = null;
            List<long> toBeDeleted = new List<long>();
            try {
                WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter t = new WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
                t.Connection.ConnectionString = _ql.ConnectionString;

                // The cutoff is now minus _retryInterval seconds; with 60 it is one minute ago.
                timeout = new TimeSpan(0, 0, _retryInterval);
                if (dt == null)
                    dt = t.GetEntriesToRetry(DateTime.UtcNow.Subtract(timeout));

                if (dt == null)
                    return;

                foreach (var row in dt) {
                    try {
                        // A successful retry also writes a webhook-log row through Invoke; a
                        // failed one is not queued again here.
                        if (Invoke(row.WebHookUrl, row.Payload)) {
                            toBeDeleted.Add(row.ID);
                        } else if (row.NumRetries > MaxRetries) {	// max retriese
                            toBeDeleted.Add(row.ID);
                        } else {
                            // Stamps the current UTC time on the entry.
                            t.UpdateRetries(DateTime.UtcNow, row.ID);
                        }
                    } catch (Exception ex1) {
                        LogEvent(SOURCE, 15, EventType.Error, "RetryFailedRequests", callingUser, ex1.Message);
                    }
                }

                // Deletes run after every row has been tried; DeleteEntry takes an int, so the
                // long ID is narrowed.
                foreach (long i in toBeDeleted) {
                    t.DeleteEntry((int)i);
                }
            } catch (Exception ex) {
                // If the query or a delete throws, deletes not yet done are skipped.
                LogEvent(SOURCE, 20, EventType.Error, "RetryFailedRequests", callingUser, ex.Message);
            }
        }

        private void LogWebhook(string webhookUrl, string jsonContent, int status, string response) {
            // The lock keeps two concurrent calls from reading the same last ID and inserting the
            // same new one.
            lock (_logLock) try {
                WebHooksLogDsTableAdapters.WebHooksLogTableAdapter w = new WebHooksLogDsTableAdapters.WebHooksLogTableAdapter();
                w.Connection.ConnectionString = _ql.ConnectionString;
                long? ID = w.GetLastID();
                // An empty log table gives the first row ID 0; otherwise the new ID is the last ID
                // plus 1.
                if (ID == null) {
                    ID = 0;
                } else {
                    ID = ID + 1;
                }
                w.Insert(webhookUrl, status, DateTime.UtcNow, jsonContent, response, ID.Value);
            } catch (Exception e) {
                LogEvent(SOURCE, 21, EventType.Error, "LogWebhook", callingUser, e.Message);
            }
        }

        #endregion	// Protected

        #region Private
        /// <summary>
        /// Centralised logging method.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="eventID"></param>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="details"></param>
        protected void LogEvent(string source, int eventID, EventType type, string category, string user, string details) {
            // Any failure while logging is swallowed, so logging never throws to its caller.
            try {
                int logType = (int)type;
                // Logs only when every bit of the event type is set in the level; with level 3,
                // type value 1 passes (3 & 1 = 1) and 4 is skipped (3 & 4 = 0).
                if ((_loggingLevel & logType) == logType) {
                    EventLogDsTableAdapters.EventLogTableAdapter t = new EventLogDsTableAdapters.EventLogTableAdapter();
                    t.Connection.ConnectionString = _ql.ConnectionString;
                    t.AddEvent(source, eventID, (short)(int)type, DateTime.UtcNow, category, user, details.Trim());
                }
            } catch {
            }
        }

        /// <summary>
        /// Returns the authenticated name, falling back to the remote IP when the name is empty; a
        /// null context gives an empty string.
        /// </summary>
        private string CallingUser(Microsoft.AspNetCore.Http.HttpContext context) {
            string user = String.Empty;
            try {
                if (context != null) {
                    user = context.User.Identity.Name; //ok for LDAP
                    if (String.IsNullOrEmpty(user)) {
                        try {
                            user = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                        } catch {
                        }
                    }
                }
            } catch {
            }
            return user;
        }
        #endregion	// Private

        #region Properties
        /// <summary>
        /// Maximum number of retries
        /// </summary>
        public int MaxRetries {
            get {
                return _maxRetries;
            }
            set {
                _maxRetries = value;
            }
        }
        #endregion	// Properties
    }
}
