/*
 * Delivers JSON webhook payloads by HTTP POST, signs each one with a SHA-256 header, and keeps
 * failed deliveries in a database queue for later resends. The synchronous Invoke logs each
 * answered call to a webhook log table and reports failure to its caller. InvokeAsync instead
 * queues failures itself from a continuation. RetryFailedRequests resends queued entries through
 * Invoke and deletes those that succeed or have used up their retries; the constructor runs it
 * once, so each new instance first works through the due entries synchronously. Each database step
 * builds its own table adapter from the context's connection string, and errors go to LogEvent
 * instead of being thrown.
 */
using QlmServerHelper;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.WebHooksLogDsTableAdapters;
using CalneLio.WebHooksQueueDsTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace QlmServerUtils
{
  public class QlmWebHook
  {
    private const string MODULE_NAME = "QlmWebHook";
    private QlmContext _qlmContext = null;
    /// <summary>
    /// Bit mask of the event types LogEvent records; the constructor always replaces this default
    /// with its argument.
    /// </summary>
    private int _loggingLevel = 0x0003;
    protected string callingUser = string.Empty;
    private int _maxRetries = 5;
    private int _retryInterval = 60;   // Seconds
    private string _secretKey = "YOUR-WEBHOOK-SECRET-KEY";
    /// <summary>
    /// Static, so one lock covers every instance in the process while AddToLog reads the last log
    /// ID and inserts the next one.
    /// </summary>
    private static readonly object _logLock = new object();

    public QlmWebHook(QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
    {
      _loggingLevel = loggingLevel;
      // Passing null makes GetUserIpAddress return an empty string, so callingUser is empty in the
      // event log entries written here.
      callingUser = GetUserIpAddress(null);
      _maxRetries = maxRetries;
      _retryInterval = retryInterval;
      _secretKey = secretKey;
      _qlmContext = qlmContext;
      // Runs after _qlmContext is set because the retry pass needs its connection string;
      // construction does not return until every due entry has been tried.
      RetryFailedRequests();
    }

    public static string getHashSha256(string text)
    {
      // Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving a
      // 64-character string.
      byte[] bytes = Encoding.UTF8.GetBytes(text);
      SHA256Managed hashstring = new SHA256Managed();
      byte[] hash = hashstring.ComputeHash(bytes);
      string hashString = string.Empty;
      foreach (byte x in hash)
      {
        hashString += String.Format("{0:x2}", x);
      }
      return hashString;
    }

    protected bool Invoke(string whUrl, string jsonContent)
    {
      bool retVal = false;
      try
      {
        var request = (HttpWebRequest)WebRequest.Create(whUrl);

        request.Method = "POST";
        byte[] byteArray = (new UTF8Encoding()).GetBytes(jsonContent);
        request.ContentLength = byteArray.Length;
        request.ContentType = @"application/json";

        // The signature is the SHA-256 of the payload with the secret key appended, so a receiver
        // holding the same key can recompute it from the body.
        request.Headers["X-QLM-Signature"] = getHashSha256(jsonContent + _secretKey);

        using (Stream dataStream = request.GetRequestStream())
        {
          dataStream.Write(byteArray, 0, byteArray.Length);

        }
        // GetResponse throws WebException for error status codes as well as network faults, so
        // those land in the catch, are logged and return false; only successful answers reach
        // AddToLog.
        using (var response = (HttpWebResponse)request.GetResponse())
        {
          using (var streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
          {
            AddToLog(whUrl, jsonContent, (int)response.StatusCode, streamReader.ReadToEnd());
          }
          retVal = true;
        }
      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 5, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
      }
      return retVal;
    }

    /// <summary>
    /// Returns true as soon as the send has started, not when it succeeds; the continuation logs
    /// and queues any failure, so callers should not queue it again.
    /// </summary>
    protected bool InvokeAsync(string whUrl, string jsonContent)
    {
      bool retVal = false;

      try
      {
        HttpContent content = new StringContent(jsonContent, System.Text.Encoding.UTF8, "application/json"); 

        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "/");
        request.Content = new StringContent("", System.Text.Encoding.UTF8, "application/json");
        request.Headers.Add("X-QLM-Signature", getHashSha256(jsonContent + _secretKey));
        request.Content = content;

        HttpClient client = new HttpClient
        {
          BaseAddress = new Uri(whUrl)
        };
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        Task<HttpResponseMessage> response = client.SendAsync(request);

        response.ContinueWith(task =>
        {
          // A faulted or canceled send counts as not completed, and Result is read only when the
          // task ran to completion, since reading it otherwise would throw.
          bool completed = task.Status == TaskStatus.RanToCompletion;
          if (!completed || !task.Result.IsSuccessStatusCode)
          {
            string details = completed ? task.Result.StatusCode.ToString() : (task.Exception?.GetBaseException().Message ?? "Request canceled");
            LogEvent(MODULE_NAME, 6, QlmApp.EventType.Error, "Invoke", callingUser, details);
            AddToRetryQueue(whUrl, jsonContent);
          }
          else
          {
            Console.WriteLine("Response: {0}", task.Result);
          }
          if (completed)
          {
            task.Result.Dispose();
          }
          // Disposal happens in the continuation because the method has already returned while the
          // send was still pending.
          request.Dispose();
          client.Dispose();
        });

        retVal = true;

      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 6, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
      }

      return retVal;
    }

    protected void AddToRetryQueue(string webhookUrl, string jsonContent)
    {
      try
      {
        WebHooksQueueTableAdapter wbQueue = new WebHooksQueueTableAdapter();

        wbQueue.Connection.ConnectionString = _qlmContext.ConnectionString;
        // If GetLastID or the cast throws, newID stays 0 and the insert still runs; otherwise the
        // next ID is the last plus one, so 41 gives 42.
        long newID = 0;
        try
        {
          newID = (long)wbQueue.GetLastID();
          newID++;
        }
        catch { }

        // Arguments are the URL, 0, the current UTC time, the payload and the new ID; a failed
        // insert is only logged, so a lost queue entry shows up only in the event log.
        wbQueue.Insert(
          webhookUrl,
          0,
          DateTime.UtcNow,
          jsonContent,
          newID);

      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 10, QlmApp.EventType.Error, "AddToRetryQueue", callingUser, ex.Message);
      }
    }

    public void RetryFailedRequests()
    {
      try
      {
        WebHooksQueueTableAdapter wbQueue = new WebHooksQueueTableAdapter();

        wbQueue.Connection.ConnectionString = _qlmContext.ConnectionString;

        // The cutoff is now minus _retryInterval seconds; with 60 it is one minute ago, and that
        // time is what GetEntriesToRetry receives.
        TimeSpan age = new TimeSpan(0, 0, _retryInterval);

        CalneLio.WebHooksQueueDs.WebHooksQueueDataTable table = wbQueue.GetEntriesToRetry(DateTime.UtcNow.Subtract(age));
        if (null != table)
        {
          List<long> lstIDs = new List<long>();
          foreach (CalneLio.WebHooksQueueDs.WebHooksQueueRow row in table.Rows)
          {
            try
            {
              // Each row is resent synchronously through Invoke, which logs its own failure; an
              // exception in one row is logged and the loop moves on to the next.
              if (Invoke(row.WebHookUrl, row.Payload))
              {
                lstIDs.Add(row.ID);
              }
              else if (row.NumRetries > MaxRetries)
              {
                // Reached only when the resend failed and NumRetries exceeds MaxRetries; with
                // MaxRetries 5 a row at 6 is dropped, while a row at 5 is kept.
                lstIDs.Add(row.ID);
              }
              else
              {
                // A failed row that may still be retried stays queued, and UpdateRetries is called
                // with the current time and its ID.
                wbQueue.UpdateRetries(DateTime.UtcNow, row.ID);
              }
            }
            catch (Exception ex)
            {
              LogEvent(MODULE_NAME, 15, QlmApp.EventType.Error, "RetryFailedRequests", callingUser, ex.Message);
            }
          }

          // Deletions run after the whole pass, once every row's outcome is known; the long ID is
          // cast to int for DeleteEntry.
          foreach (long lId in lstIDs)
          {
            int nID = (int)lId;
            wbQueue.DeleteEntry(nID);
          }
        }
      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 20, QlmApp.EventType.Error, "RetryFailedRequests", callingUser, ex.Message);
      }
    }

    private void AddToLog(string webhookUrl, string jsonContent, int responseCode, string responseBody)
    {
      // The lock spans reading the last ID and inserting, so two threads in this process cannot
      // compute the same next ID.
      lock (_logLock) try
      {
        WebHooksLogTableAdapter wbLog = new WebHooksLogTableAdapter();

        wbLog.Connection.ConnectionString = _qlmContext.ConnectionString;

        // A null last ID starts the log at 0; otherwise the next ID is the last plus one, so 41
        // becomes 42.
        long? lastID = wbLog.GetLastID();
        if (!lastID.HasValue)
          lastID = 0;
        else
          lastID++;

        wbLog.Insert(
          webhookUrl,
          responseCode,
          DateTime.UtcNow,
          jsonContent,
          responseBody,
          (long)lastID);

      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 21, QlmApp.EventType.Error, "AddToRetryQueue", callingUser, ex.Message);
      }
    }

    protected void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
    {
      // Any failure while writing the event is swallowed, because LogEvent is the error path for
      // every other method here.
      try
      {
        int iType = (int)type;
        // An event is kept only if all of its type's bits are set in _loggingLevel: with level 3,
        // types valued 1, 2 or 3 pass, while 4 gives 3 & 4 = 0 and is skipped.
        if ((_loggingLevel & iType) == iType)
        {
          EventLogTableAdapter evtLog = new EventLogTableAdapter();
          evtLog.Connection.ConnectionString = _qlmContext.ConnectionString;
          evtLog.AddEvent(source, (int)eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Prefers the authenticated user name and falls back to the remote IP address; a null context
    /// or any exception yields an empty string, and a missing connection feature yields null.
    /// </summary>
    private string GetUserIpAddress(Microsoft.AspNetCore.Http.HttpContext context)
    {
      String result = string.Empty;

      try
      {
        if (null != context)
        {
          result = context.User.Identity.Name;  // Try user name
          if (string.IsNullOrEmpty(result))
          {
            // No user, use IP address 
            try
            {
              result = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
            }
            catch { }
          }
        }
      }
      catch
      {
      }
      return result;
    }

    /// <summary>
    /// Read by RetryFailedRequests; a change after construction affects later passes only, since
    /// the constructor's pass already used the value given to it.
    /// </summary>
    public int MaxRetries
    { 
      get { return _maxRetries; }
      set { _maxRetries = value; }
    }
  }
}
