/*
 * Sends a license record as signed JSON to every URL in a semicolon-separated list, handing each
 * failed delivery to the base class's retry queue.
 */
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmServerHelper;
using System;

namespace QlmServerUtils
{
  public class QlmWebHookLicense : QlmWebHook
  {
    private const string MODULE_NAME = "QlmWebHookLicense";

    public QlmWebHookLicense(QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
      : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
    {
    }

    public void Invoke(string webhookUrl, ILicenseInfo licenseInfo)
    {
      try
      {
        if (string.IsNullOrEmpty(webhookUrl))
          return;

        char[] sep = new char[] { ';' };
        // RemoveEmptyEntries drops blanks, so a trailing or doubled semicolon adds no request.
        string[] lstUrls = webhookUrl.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string whUrl in lstUrls)
        {
          JsonSerializerSettings serializerSettings = new JsonSerializerSettings
          {
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore
          };
          // Omitting nulls and default values keeps only populated license fields in the body, and
          // that reduced body is also what gets signed.
          string jsonContent = JsonConvert.SerializeObject(licenseInfo, serializerSettings);

          // Each URL succeeds or fails on its own: a failed URL is queued, and the loop goes on to
          // the next.
          if (!Invoke(whUrl, jsonContent))
          {
            AddToRetryQueue(whUrl, jsonContent);
          }
        }
      }
      catch (Exception ex)
      {
        LogEvent(MODULE_NAME, 25, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
      }
    }

  }
}
