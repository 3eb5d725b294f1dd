/*
 * Sends license information to each URL in a semicolon-separated list. It serializes the license
 * object to JSON without null or default values, posts it through the base class's synchronous
 * Invoke, and queues any failed URL for retry.
 */
using System;
using QlmServerHelper;
using Newtonsoft.Json;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// This class implements a specific Webhook handler for license activation and obsolescence
    /// </summary>
    public class QlmWebHookLicense : QlmWebHook
    {
        private const string msFILE = "QlmWebHookLicense";
        public QlmWebHookLicense(QlmContext qlmContext, int loggingLevel
            , int maxRetries, int retryInterval, string secretKey):
            base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }

        public void Invoke(string webhookUrl, ILicenseInfo licenseInfo)
        {
            try
            {
                if (string.IsNullOrEmpty(webhookUrl))
                    return;

                char[] delimiterChar = { ';' };
                // Empty entries are dropped, so "x;;y" sends to two URLs.
                string[] webhookUrls = webhookUrl.Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);

                JsonSerializerSettings oJsonSetting;
                var oJsonNullSettings = new JsonSerializerSettings();
                oJsonNullSettings.NullValueHandling = NullValueHandling.Ignore;
                oJsonNullSettings.DefaultValueHandling = DefaultValueHandling.Ignore; ;
                oJsonSetting = oJsonNullSettings;

                // Iterate on each provided Webhook url
                for (int i = 0; i < webhookUrls.Length; i++)
                {
                    string sJsonContent;
                    // Re-serialized on each pass even though the object and the settings do not
                    // change.
                    sJsonContent = JsonConvert.SerializeObject(licenseInfo, oJsonSetting);

                    string currWebhookUrl = webhookUrls[i];

                    // Binds to the base class's Invoke(string, string); a false result means no
                    // response was obtained.
                    if (!Invoke(currWebhookUrl, sJsonContent))
                        AddToRetryQueue(currWebhookUrl, sJsonContent);
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the loop, so the later URLs are skipped.
                LogEvent(msFILE, 25, QlmApp.EventType.Error, "Invoke", callingUser, ex.ToString());
            }
        }
    }
} //namespace QlmServerUtils
