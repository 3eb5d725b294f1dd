/*
 * Posts a customer's data as JSON to every webhook URL in a semicolon-separated list. Each URL
 * goes to the base class's QueueWebHook first, and SendWebHook is called directly only when that
 * returns false. Errors are logged through the base logError rather than thrown.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using QlmLicenseLib;

namespace QlmServerUtils
{
    public class QlmWebHookTask : QlmWebHook
    {
        const string mcn = "QlmWebHookTask";

        int maxRetries;
        /// <summary>
        /// All settings, including retry count and interval, go straight to the base constructor,
        /// and nothing is kept in this class.
        /// </summary>
        public QlmWebHookTask(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey) : 
            base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }

        // Send the customer info to each URL: queue it when possible, otherwise send it now
        public void Invoke(string webhookUrl, IQlmCustomerInfo ci)
        {
            // Any exception is logged and not rethrown; a failure on one URL does not stop the
            // URLs after it.
            try
            {
                // A null, empty or whitespace-only list sends nothing and logs nothing.
                if (!string.IsNullOrWhiteSpace(webhookUrl))
                {
                    char[] webhookSeparator = { ';' };
                    // Empty entries are dropped, so "a;;b;" yields two URLs. Spaces around an
                    // entry are not trimmed.
                    string[] urls = webhookUrl.Split(webhookSeparator, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < urls.Length; i++)
                    {
                        // Null values and default values such as 0 or false are left out of the
                        // JSON, and the same text is rebuilt for each URL.
                        string urlString = urls[i];
                        
                        // Serialize Customer info to JSON
                        string jsonString = JsonConvert.SerializeObject(
                            ci,
                            new JsonSerializerSettings() 
                            { 
                                NullValueHandling = NullValueHandling.Ignore,
                                DefaultValueHandling = DefaultValueHandling.Ignore
                            });

                        // Serialization sits outside this try, so an exception there skips the
                        // remaining URLs and reaches the outer catch.
                        try
                        {
                            if (!QueueWebHook(urlString, jsonString))
                            {
                                // Send web hook now
                                SendWebHook(urlString, jsonString);
                            }
                        }
                        catch (Exception ex)
                        {
                            logError(mcn+".Invoke", 30, QlmApp.EventType.Error, "Exception = ", callingUser, ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logError(mcn+".Invoke", 30, QlmApp.EventType.Error, "Exception = ", callingUser, ex.Message);
            }
        }

        public enum EWebhookCustomerEvent
        {
            customer_created,
            customer_modified,
            customer_deleted
        }

    }
}
