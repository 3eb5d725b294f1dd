/*
 * Sends a customer record to one or more webhook URLs, reusing the base class's signed POST, retry
 * queue and event log. Invoke splits a semicolon-separated URL list and serialises the customer
 * info to JSON without null or default-valued properties. It posts the JSON to each URL with the
 * blocking base Invoke and queues that URL's payload for retry when the post fails.
 */
namespace QlmServerUtils
{
    using Newtonsoft.Json;
    using QlmLicenseLib;
    using QlmApp;
    using System;

    // This class processes the webooks call.
    public class QlmWebHookCustomer : QlmWebHook
    {
        private const string strClassName = "QlmWebHookCustomer";

        private Int32 intUserAction;

        public enum EWebhookCustomerEvent
        {
            customer_created,
            customer_modified,
            customer_deleted
        };

        public QlmWebHookCustomer(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey) : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }

        /// <summary> Sends a request to an URL, when some customer event has happened. </summary>
        /// <param name="webhookUrl"> notify webhook description. </param>
        /// <param name="ci"> Event record. </param>
        public void Invoke(string webhookUrl, IQlmCustomerInfo ci)
        {
            try
            {
                // A null or empty list sends nothing and logs nothing.
                if (String.IsNullOrEmpty(webhookUrl)) { return; }

                char[] seps = { ';' };
                string[] webHooks;
                // Empty entries are dropped, so "a;;b;" yields the two URLs a and b.
                webHooks = webhookUrl.Split(seps, StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < webHooks.Length; i++)
                {
                    var url = webHooks[i];

                    var _jsonSettings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore
                    };

                    var serializedCustomerBenediction = JsonConvert.SerializeObject(ci, _jsonSettings);

                    // Resolves to the base Invoke(string, string); a false result queues this
                    // URL's payload, and the remaining URLs are still tried.
                    if (!Invoke(url, serializedCustomerBenediction))
                    {
                        AddToRetryQueue(url, serializedCustomerBenediction);
                    }
                }
            }
            catch (Exception ex)
            {
                // Event ID 30 marks failures outside the base sends, such as serialisation errors,
                // which stop the loop for any remaining URLs.
                LogEvent(strClassName, 30, EventType.Error, MsgCode.msgModuleLongRunning, callingUser, ex.Message);
            }
        }
    }
}
