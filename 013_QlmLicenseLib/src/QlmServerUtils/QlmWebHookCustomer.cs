/*
 * Sends customer information to each URL in a semicolon-separated list. For each URL it serializes
 * the customer object to JSON without null or default values, posts it with the base class's
 * synchronous Invoke, and adds a failed send to the retry queue.
 */
using System;
using QlmServerHelper;
using Newtonsoft.Json;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// This class implements a specific Webhook handler for customer events
    /// </summary>
    public class QlmWebHookCustomer:QlmWebHook
    {
        private const string msFILE = "QlmWebHookCustomer"; // For log: Name of this file (with double quotation)
        private int mEventTypeCode = (int)EWebhookCustomerEvent.customer_created;

        public QlmWebHookCustomer(QlmContext qlmContext, int loggingLevel
            , int maxRetries, int retryInterval, string secretKey)
            : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }

        public enum EWebhookCustomerEvent
        {
            customer_created = 0
            , customer_modified = 1
            , customer_deleted = 2
        }

        public void Invoke(string webhookUrl, IQlmCustomerInfo ci)
        {
            try
            {
                if (string.IsNullOrEmpty(webhookUrl))
                    return;

                char[] delimiterChar = { ';' };
                // "a;;b;" yields ["a", "b"]; empty entries are dropped, and a null or empty list
                // returns earlier.
                string[] webhookUrls = webhookUrl.Split(delimiterChar, StringSplitOptions.RemoveEmptyEntries);

                // Iterate on each provided Webhook url
                for (int i = 0; i < webhookUrls.Length; i++)
                {
                    string currWebhookUrl = webhookUrls[i];
                        // The settings are rebuilt and the object re-serialized for every URL, so
                        // each URL receives the same JSON.
                        JsonSerializerSettings oJsonSetting;
                        var oJsonNullSettings = new JsonSerializerSettings();
                        oJsonNullSettings.NullValueHandling = NullValueHandling.Ignore;
                        // Null members and members holding their type's default, such as 0 or
                        // false, are left out of the JSON.
                        oJsonNullSettings.DefaultValueHandling = DefaultValueHandling.Ignore; ;
                        oJsonSetting = oJsonNullSettings;

                        string sJsonContent;
                        sJsonContent = JsonConvert.SerializeObject(ci, oJsonSetting);

                        // The two string arguments bind to the base class's protected synchronous
                        // Invoke, not to this overload.
                        if (!Invoke(currWebhookUrl, sJsonContent))
                        {
                            // We got an Invoke error!
                            AddToRetryQueue(currWebhookUrl, sJsonContent);
                        }
                }
            }
            catch (Exception ex)
            {
                // An exception, for example during serialization, ends the loop, and the remaining
                // URLs are not sent.
                LogEvent(msFILE, 30, QlmApp.EventType.Error, "Invoke", callingUser, ex.ToString());
            }
        }
    }
} //namespace QlmServerUtils
