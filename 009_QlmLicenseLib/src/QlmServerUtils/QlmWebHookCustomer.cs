/*
 * Sends a customer record as signed JSON to each URL in a semicolon-separated list, and queues any
 * URL whose synchronous delivery fails so the base class's retry pass resends it.
 */
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmServerHelper;
using System;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
  public class QlmWebHookCustomer : QlmWebHook
  {
    private const string MODULE_NAME = "QlmWebHookCustomer";

    public enum EWebhookCustomerEvent
    {
      customer_created = 0,
      customer_modified = 1,
      customer_deleted = 2,
    }

    private int _injectCounter;

    public QlmWebHookCustomer(QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
      : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
    {
    }

    public void Invoke(string webhookUrl, IQlmCustomerInfo ci)
    {
      try
      {
        if (string.IsNullOrEmpty(webhookUrl))
          return;

        char[] sep = new char[] { ';' };
        // Empty pieces are dropped, so "a;;b;" yields two URLs and a string of only separators
        // sends nothing.
        string[] lstUrls = webhookUrl.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string whUrl in lstUrls)
        {
          // Null and default-valued properties are left out of the JSON, so an absent field may
          // mean either null or default.
          string jsonContent = JsonConvert.SerializeObject(ci, new JsonSerializerSettings
          {
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore
          });

          // Calls the base string overload; a false result means the POST failed, and the payload
          // is queued for that URL only.
          if (!Invoke(whUrl, jsonContent))
          {
            AddToRetryQueue(whUrl, jsonContent);
          }
        }
      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 30, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
      }
    }

  }
}
