namespace QlmServerUtils {
    using System;
    using System.Net.Http;
    using System.Net;
    using System.Data;
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.AspNetCore.Http;
    using System.IO;
    using System.ServiceModel;
    using QlmLicenseLib;


	/// <summary>
	/// Call webhooks when specific events occur
	/// </summary>
    public class QlmWebHook
    {

        /// <summary>
        /// Webhook sender: posts signed JSON, queues failures for retry, and logs responses and
        /// errors to database tables.
        /// </summary>
        private const string CLASS_NAME = "QlmWebHook";
        private QlmServerHelper.QlmContext qlmContext;
        private int logging = 3;
        // calling user 
        protected string callingUser = String.Empty;

        // Max no. of retry attempts
        private int maxRetries = 5;

        // Time interval between retry attempts (in seconds)
        private int retryInterval = 60;

		// Secret key used to sign payload
		private string secretKey = "QlmLicenseSV";

		// The queue's "last ID + 1" and its insert, under one lock as AddNewUser's are: two failures at once took one ID.
		private static readonly object retryQueueLock = new object();
		// The log's "last ID + 1" and its insert too: two posts answered at once took one ID.
		private static readonly object logLock = new object();
		// One instance resends the due rows at a time: events at once each read the same row and posted it again.
		private static readonly object retryLock = new object();

		#region Constructor

		/// <summary>
		/// The constructor runs RetryFailedRequests, so every new instance first resends queued
		/// calls that are due (unless another instance is resending them) before it sends anything new.
		/// </summary>
		public QlmWebHook(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
        {
            logging = loggingLevel;
            // Passing null always yields an empty string here, so logged events carry no user
            // name.
            callingUser = CallingUser(null);
            this.qlmContext = qlmContext;
            this.maxRetries = maxRetries;
            this.retryInterval = retryInterval;
            this.secretKey = secretKey;

            // any unsent webhook calls?
            RetryFailedRequests();
        }

        #endregion Constructor

        /// <summary>
        /// Hashes the UTF-16 bytes of the text, not UTF-8, and writes each byte as "0x" plus two
        /// hex digits, so 32 bytes give a 128-character string.
        /// </summary>
        public static String getHashSha256(String text)
        {
            String str = "";
            byte[] textToHash = System.Text.Encoding.Unicode.GetBytes(text);
            System.Security.Cryptography.SHA256Managed SHA256 = new System.Security.Cryptography.SHA256Managed();
            byte[] result = SHA256.ComputeHash(textToHash);
            for (int i = 0; i < result.Length; i++)
            {
                str += "0x" + result[i].ToString("X2");
            }
            return str;
        }

		protected bool Invoke(string whUrl, string jsonContent)
		{
			bool retVal = false;
			try
			{
				// Create a Http Request to invoke webhook
				byte[] payload;
				System.Net.WebRequest webRequest = System.Net.HttpWebRequest.Create(whUrl);
				webRequest.Method = "POST";

				// encode the payload
				payload = System.Text.Encoding.UTF8.GetBytes(jsonContent);
				webRequest.ContentLength = payload.Length;

				// create signature with the key
				webRequest.Headers.Add("X-KeyAuth-Signature", getHashSha256(jsonContent + secretKey));

				webRequest.ContentType = "application/json";

				// The body must be written before GetResponse; ContentLength was set to the UTF-8
				// byte count, which is the exact length written.
				using (Stream dataStream = webRequest.GetRequestStream())
					dataStream.Write(payload, 0, payload.Length);

				// A non-success status throws a WebException, so only a success response reaches
				// the log entry and sets the return value to true.
				using (var response = (HttpWebResponse)webRequest.GetResponse())
				{
					using (var streamReader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
					{
						LogEntry(whUrl, jsonContent, (int)response.StatusCode, streamReader.ReadToEnd());
					}
					retVal = true;
				}
			}
			catch (Exception ex)
			{
                // Any failure, including a refused connection or an error status, is logged and
                // returns false, which sends the caller down the retry-queue path.
                LogEvent("Invoke", 5, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
			}

			return retVal;
		}

		/// <summary>
		/// The send is started but not awaited: true means it was started. A failed send or an
		/// error status is logged and queued for retry when it completes.
		/// </summary>
		protected bool InvokeAsync(string whUrl, string jsonContent)
		{
            HttpRequestMessage requestMessage = null;
			bool retVal = false;
			try
			{
				// add content 
				HttpContent content = new StringContent(jsonContent, System.Text.Encoding.UTF8, "application/json");
                requestMessage = new HttpRequestMessage(HttpMethod.Post, String.Empty);
                requestMessage.Content = new StringContent(String.Empty, System.Text.Encoding.UTF8, "application/json");
                requestMessage.Content = content;

				// Add secret key
                requestMessage.Headers.Add("X-KeyAuth-Signature", getHashSha256(jsonContent + secretKey));

				HttpClient httpClient = new HttpClient();
				httpClient.BaseAddress = new Uri(whUrl);
				httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

				var postTask = httpClient.SendAsync(requestMessage);
				postTask.ContinueWith(
					responseTask =>
					{
						try
						{
							bool completed = responseTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion;
							if (!completed || !responseTask.Result.IsSuccessStatusCode)
							{
								LogEvent("QlmWebHook", 6, QlmApp.EventType.Error, "Invoke", callingUser,
									completed ? responseTask.Result.StatusCode.ToString() : (responseTask.Exception?.GetBaseException().Message ?? "Request canceled"));
								AddToRetryQueue(whUrl, jsonContent);
							}
							if (completed)
								using (var response = responseTask.Result)
									System.Diagnostics.Debug.Print(response.StatusCode.ToString());
						}
						finally
						{
							requestMessage.Dispose();
							httpClient.Dispose();
						}
					});

				retVal = true;
			}
			catch (Exception ex)
			{
                LogEvent("QlmWebHook", 6, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
			}

			return retVal;
		}

		protected void AddToRetryQueue(string webhookUrl, string jsonContent)
        {
            long id = 0;
            lock (retryQueueLock)
            try
            {
				CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter wh = new CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
                wh.Connection.ConnectionString = qlmContext.ConnectionString;

                // get the last logging ID
                try
                {
                    // A failing GetLastID leaves the id at 0, so an empty queue gets its first row
                    // with id 0.
                    id = (long)wh.GetLastID();
                    id++;
                }
                catch { }

                // add webhook to queue
                wh.Insert(webhookUrl, 0, DateTime.Now, jsonContent, id);
            }
            catch (Exception ex)
            {
                LogEvent("AddToRetryQueue", 10, QlmApp.EventType.Error, "AddToRetryQueue", callingUser, ex.Message);
            }
        }

		public void RetryFailedRequests()
		{
			if (!System.Threading.Monitor.TryEnter(retryLock)) return;
			try
			{
				TimeSpan interval;
				CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter wh = new CalneLio.WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
				wh.Connection.ConnectionString = qlmContext.ConnectionString;


				// get entries where time elapsed > interval
				CalneLio.WebHooksQueueDs.WebHooksQueueDataTable entries;

				// Only rows last tried at least retryInterval seconds ago are fetched; with 60, a
				// row tried at 10:00:00 is due again from 10:01:00.
				interval = new TimeSpan(0, 0, this.retryInterval);
				entries = wh.GetEntriesToRetry(DateTime.UtcNow.Subtract(interval).ToLocalTime());
				if (entries != null)
				{
					// list of successfully retried webhooks
					List<long> donewith = new List<long>();

					// retry sending the webhook
					foreach (CalneLio.WebHooksQueueDs.WebHooksQueueRow wq in entries)
					{
						try
						{
							// did we re-try successfully!
							if (Invoke(wq.WebHookUrl, wq.Payload))
							{
								// add to exclusion list
								donewith.Add(wq.ID);
							}
							else
							{
								// have we tried MAX no of  times?
								if (wq.NumRetries > this.maxRetries)
								{
									// give up!
									donewith.Add(wq.ID);
								}
								else
								{
									// increment retries
									wh.UpdateRetries(DateTime.Now, wq.ID);
								}
							}
						}
						catch (Exception ex)
						{
							LogEvent("RetryFailedRequests", 15, QlmApp.EventType.Error, "RetryFailedRequests", callingUser, ex.Message);

						}
					}

					// remove ones done with
					foreach (var id in donewith)
					{
						wh.DeleteEntry((int)id);
					}
				}

			}
			catch (Exception ex)
			{
                LogEvent("RetryFailedRequests", 20, QlmApp.EventType.Error, "RetryFailedRequests", callingUser, ex.Message);
			}
			finally { System.Threading.Monitor.Exit(retryLock); }
		}

		private void LogEntry(string webhookUrl, string jsonContent, int status, string response)
		{
			lock (logLock)
			try
			{
				CalneLio.WebHooksLogDsTableAdapters.WebHooksLogTableAdapter log = new CalneLio.WebHooksLogDsTableAdapters.WebHooksLogTableAdapter();
				log.Connection.ConnectionString = qlmContext.ConnectionString;

				// get the last logging ID
				long? id = log.GetLastID();
				if (id is null)
				{
					// empty table
					id = 0;
				}
				else
				{
					// At this point id is never null, so this always adds one to the last id.
					id = (id is null) ? (long?) null : id.Value + 1;
				}

				// record log entry
				log.Insert(webhookUrl, status, DateTime.Now, jsonContent, response, id.Value);
			}
			catch (Exception ex)
			{
                LogEvent("LogEntry", 21, QlmApp.EventType.Error, "LogEntry", callingUser, ex.Message);
			}
		}

        protected void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            try
            {
                // check if we are to log this event
                int iType = (int)type;
                // The logging level is a bit mask, so an event is written only when every bit of
                // its type is set; the default of 3 keeps types 1 and 2.
                if ((logging & iType) != iType)
                {
                    return;
                }

                // log the event
                CalneLio.EventLogDsTableAdapters.EventLogTableAdapter log = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                log.Connection.ConnectionString = qlmContext.ConnectionString;
                log.AddEvent(source, eventID, (short)type, DateTime.Now, category, user, details ?? String.Empty);
            }
            catch { }
        }

        private string CallingUser(HttpContext context)
        {
            string user = String.Empty;
            try
            {
                if (! (context is null))
                {
                    user = context.User.Identity.Name;
                    if (String.IsNullOrEmpty(user))
                    {
                        try
                        {
                            // Falls back to the remote IP address when the user has no name; any
                            // failure leaves the name empty.
                            user = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }

            return user;
        }

        public int MaxRetries
        {
            set { maxRetries = value; }
            get { return maxRetries; }
        }

    }
}
