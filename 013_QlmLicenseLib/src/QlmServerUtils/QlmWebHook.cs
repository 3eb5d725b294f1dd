/*
 * Posts JSON payloads to webhook URLs and signs each one with a SHA-256 hex hash of the payload
 * followed by the secret key, sent in a "signature" header. Successful synchronous sends are
 * written to the webhooks log table. Failures go to the event log table, filtered by the
 * logging-level bit mask, and callers can put them in the retry queue table. Constructing an
 * instance immediately runs a pass over that queue. Each database operation creates its own table
 * adapter, with a connection string built from the context.
 */
using QlmServerHelper;
using CalneLio.WebHooksQueueDsTableAdapters;
using CalneLio.WebHooksLogDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.IO;
#region QlmWebHook class
namespace QlmServerUtils
{
    /// <summary>
    /// This class implements a generic handler able to Invoke Webhooks 
    /// </summary>
    public class QlmWebHook
    {
        /// <summary>
        /// Source name passed to LogEvent by this class's methods; the subclasses declare their own
        /// constant with the same name, which their calls use instead.
        /// </summary>
        private const string msFILE = "QlmWebHook"; // For log: Name of this file (with double quotation)
        private QlmContext moQlmContext;
        /// <summary>
        /// Bit mask: LogEvent writes an event only when every bit of the event type's value is also
        /// set here. The only constructor overwrites these defaults.
        /// </summary>
        private int miLoggingLevel = 3;
        protected string callingUser = string.Empty;
        private int miMaxRetries = 5;
        /// <summary>
        /// Seconds; used in RetryFailedRequests to compute the cutoff time for queued requests.
        /// </summary>
        private int miRetryInterval = 60;
        /// <summary>
        /// Appended to the JSON text before hashing for the signature header; the constructor
        /// replaces this value.
        /// </summary>
        private string mSecretKey = "QUX3Rxd2@#$";
        /// <summary>
        /// Static, so all instances in the process share it and two log writes cannot read the same
        /// maximum LogID.
        /// </summary>
        private static readonly object moLogIdLock = new object();

        /// <summary>
        /// A generic handler to InvokeWebhooks. 
        /// </summary>
        public QlmWebHook(QlmContext qlmContext, int loggingLevel
            , int maxRetries, int retryInterval, string secretKey)
        {
            this.miLoggingLevel = loggingLevel;
            this.miMaxRetries = maxRetries;
            this.miRetryInterval = retryInterval;
            this.mSecretKey = secretKey;
            moQlmContext = qlmContext;
            // Passes null, so GetIpAddress returns at once and callingUser is always the empty
            // string.
            callingUser = GetIpAddress(null);
            // Runs a full retry pass synchronously, with database and HTTP calls, before the
            // caller can send anything new.
            RetryFailedRequests();
        }

        /// <summary>
        /// Produces lowercase hex at two characters per byte, so the result is always 64 characters
        /// long.
        /// </summary>
        public static string getHashSha256(string text)
        {
            string hashString = string.Empty;
            byte[] result;
            using (SHA256 hash = SHA256.Create())
            {
                byte[] bytes = hash.ComputeHash(Encoding.UTF8.GetBytes(text));
                result = bytes;
            }

            foreach (byte x in result)
            {
                // "{0:x2}" pads each byte to two digits, so byte 0x0a becomes "0a" and not "a".
                hashString += String.Format("{0:x2}", x);
            }
            return hashString;
        }


        /// <summary>
        /// Synchronous POST. Returns true only when the body is written and a response is obtained
        /// without an exception. GetResponse throws WebException for error status codes, so those
        /// return false and go only to the event log. A failure inside LogWebHookEvent is caught
        /// there and does not change the result.
        /// </summary>
        protected bool Invoke(string whUrl, string jsonContent)
        {
            byte[] data = null; // To store encoded data
            bool result = false;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(whUrl);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                data = Encoding.UTF8.GetBytes(jsonContent);
                webRequest.ContentLength = data.Length;
                // A receiver holding the same key can recompute this hash over the raw body to
                // check it.
                webRequest.Headers["signature"] =  getHashSha256(jsonContent + mSecretKey);
                using (var stream = webRequest.GetRequestStream())
                    stream.Write(data, 0, data.Length);

                using (var response = (HttpWebResponse)webRequest.GetResponse())
                    using (var sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        // Reached only when a response was obtained; records the status code and
                        // the full response body.
                        LogWebHookEvent(whUrl, jsonContent, (int)response.StatusCode, sr.ReadToEnd());
                    }
                result = true;
            }
            catch (Exception ex)
            {
                LogEvent(msFILE, 5, QlmApp.EventType.Error, "Invoke", callingUser, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// InvokeAsync webhook
        /// </summary>
        protected bool InvokeAsync(string whUrl, string jsonContent)
        {
            // Declared outside the try so that the continuation can dispose it.
            HttpRequestMessage request = null;
            bool result = false;

            try
            {
                HttpContent content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                // use object initializer here!!        
                request = new HttpRequestMessage()
                {
                    RequestUri = new Uri(whUrl),
                    Method = HttpMethod.Post,
                };
                request.Headers.Add("signature", getHashSha256(jsonContent + mSecretKey));
                request.Content = content;

                var client = new HttpClient();
                client.BaseAddress = new Uri(whUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The method returns true once the send has started; the outcome is only known in
                // the continuation.
                Task<HttpResponseMessage> task = client.SendAsync(request);
                // next log webhook 

                task.ContinueWith((taskwithmsg) =>
                {
                    // HttpClient does not fault the task for error status codes, so such responses
                    // take the else branch: they are printed to the console and not queued.
                    if (taskwithmsg.IsFaulted || taskwithmsg.IsCanceled)
                    {
                        LogEvent(msFILE, 6, QlmApp.EventType.Error, "InvokeAsync", callingUser, Convert.ToString(taskwithmsg.Exception));
                        AddToRetryQueue(whUrl, jsonContent);
                    }
                    else
                    {
                        var response = taskwithmsg.Result;
                        Console.WriteLine("UserCallback: {0}", response);
                        response.Dispose();
                    }
                    // Disposal happens in the continuation because the request and client must
                    // stay alive until the send completes.
                    request.Dispose();
                    client.Dispose();
                });
                result = true;
            }
            catch (Exception ex)
            {
                LogEvent(msFILE, 6, QlmApp.EventType.Error, "InvokeAsync", callingUser, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Add the given webhook request to the "failed requests" queue. That is also called "Retry Queue" 
        /// </summary>
        protected void AddToRetryQueue(string webhookUrl, string jsonContent)
        {
            // Stays 0 when the queue lookup below throws; for example, the cast fails when the
            // query returns null.
            long attempt = 0;

            try
            {
                WebHooksQueueTableAdapter da = new WebHooksQueueTableAdapter();
                da.Connection.ConnectionString = ConnectionString.GetNewConnection(moQlmContext);

                try
                {
                    // Is this item already in the queue?
                    attempt = (long)da.IsAlreadyInWebHookQueue();
                    // The stored attempt is one more than the value the lookup returns.
                    attempt += 1;
                }
                catch
                {
                } // It's OK, we found no previous record

                // insert the new request
                da.Insert(webhookUrl, 0, DateTime.Now, jsonContent, attempt);
            }
            catch (Exception ex)
            {
                // If queuing fails, the error is only logged and nothing else keeps the request.
                LogEvent(msFILE, 10, QlmApp.EventType.Error, "AddToRetryQueue", callingUser, ex.ToString());
            }
        }

        /// <summary>
        /// Retry all failed requests in the Retry Queue. 
        /// </summary>
        public void RetryFailedRequests()
        {
            try
            {
                WebHooksQueueTableAdapter da = new WebHooksQueueTableAdapter();
                da.Connection.ConnectionString = ConnectionString.GetNewConnection(moQlmContext);

                // With miRetryInterval 60 at 12:00:00, the cutoff passed to GetFailedRequests is
                // 11:59:00.
                TimeSpan tsRetryInterval = new TimeSpan(0, 0, miRetryInterval);
                CalneLio.WebHooksQueueDs.WebHooksQueueDataTable dt
                    = da.GetFailedRequests(DateTime.Now.Subtract(tsRetryInterval));
                if (dt == null)
                {
                    return;
                }
                // IDs are collected and deleted after the loop, so rows are not purged while dt is
                // being enumerated.
                List<long> purgedRows = new List<long>();
                foreach (CalneLio.WebHooksQueueDs.WebHooksQueueRow r in dt)
                {
                    try
                    {
                        // Uses the synchronous Invoke, so success is known here. A failed retry
                        // updates the existing row and does not insert a new one.
                        if (Invoke(r.WhUrl, r.JsonContent))
                        {
                            purgedRows.Add(r.ID);
                        }
                        else if (r.Attempt > MaxRetries)
                        {
                            // Gives up on the row. With MaxRetries 5, Attempt 6 is dropped and
                            // Attempt 5 is kept.
                            purgedRows.Add(r.ID);
                        }
                        else // keep in the wait queue for further retry
                        {
                            // Stamps this row's ID with the current time.
                            da.RequestRetry(DateTime.Now, r.ID);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error on one row is logged, and the loop continues with the next row.
                        LogEvent(msFILE, 15, QlmApp.EventType.Error, "RetryFailedReuest", callingUser, ex.ToString());
                    }
                } // Foreach webhook in failed queue

                // Now we can purge rows successfully sent once (by Retry of Invoke)
                foreach (int id in purgedRows)
                {
                    // Runs only after every row has been tried.
                    da.PurgeWebHooksQueue(id); // purge request
                }
            }
            catch (Exception ex)
            {
                LogEvent(msFILE, 20, QlmApp.EventType.Error, "RetryFailedReuest", callingUser, ex.ToString());
            }
        }

        /// <summary>
        /// Records Request, Response and Status into the WebHooksLog table
        /// </summary>
        private void LogWebHookEvent(string webHook, string request, int status, string response)
        {
            // Log to Database table
            try
            {
                WebHooksLogTableAdapter da = new WebHooksLogTableAdapter();
                da.Connection.ConnectionString = ConnectionString.GetNewConnection(moQlmContext);

                // The lock covers both the maximum-ID read and the insert; without it, two threads
                // could insert the same LogID.
                lock (moLogIdLock)
                {
                // calculate the LogID
                long? newLogId = da.GetMaxLogID();
                // If the maximum is 41, the new ID is 42; an empty table returns null, so the
                // first ID is 0.
                if (newLogId.HasValue)
                    newLogId = newLogId + 1;
                else
                    newLogId = 0;

                // execute insert
                da.Insert(webHook, status, DateTime.Now, request, response, newLogId.Value);
                }
            }
            catch (Exception ex)
            {
                // Logging errors become event-log entries, so Invoke still returns true.
                LogEvent(msFILE, 21, QlmApp.EventType.Error, "(LogWebHookEvent)", callingUser, ex.ToString());
            }
        }

        /// <summary>
        /// Record an Event in the Event Log. On error exception is eaten 
        /// </summary>
        protected void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            // Every failure, including adapter creation, is swallowed, so LogEvent never throws to
            // its callers.
            try
            {
                int iType = (int)type;
                // With a level of 3, a type value of 2 passes (3 & 2 == 2), while a type value of
                // 4 gives 0 and is skipped.
                if ((this.miLoggingLevel & iType) != iType)
                    return;

                EventLogTableAdapter da = new EventLogTableAdapter();
                da.Connection.ConnectionString = ConnectionString.GetNewConnection(moQlmContext);
                // The details are passed through Tools.StringTruncate before they are stored.
                da.Insert(source, eventID, (short)iType, DateTime.Now, category, user, Tools.StringTruncate(details));
            }
            catch
            {
                // Exeption has been eaten
            }
        }

        /// <summary>
        /// Get the Ip Address of the current request
        /// </summary>
        private string GetIpAddress(HttpContext context)
        {
            string ipAddress = String.Empty;
            try
            {
                // The constructor's null call ends here with the empty string.
                if (context == null)
                    return ipAddress;

                ipAddress = context.Connection.RemoteIpAddress.ToString();
                if (String.IsNullOrEmpty(ipAddress))
                {
                    IHttpConnectionFeature connectionfeature = context.Features.Get<IHttpConnectionFeature>();
                    // Falls back to the connection feature; if the feature is missing, the result
                    // is null. An exception here or above is swallowed, and the current value of
                    // ipAddress is returned.
                    ipAddress = connectionfeature?.RemoteIpAddress.ToString();
                }
            }
            catch
            {
                //exeption has been eaten
            }
            return ipAddress;
        }
        // Properties

        /// <summary>
        /// Max Number of (application level) retries for each webhook request
        /// </summary>
        public int MaxRetries
        {
            // Compared with each queue row's Attempt in RetryFailedRequests. A change only affects
            // later passes, because the constructor's pass has already run.
            get { return miMaxRetries; }
            set { miMaxRetries = value; }
        }
    }
} //namespace QlmServerUtils
#endregion
