using System;
using Newtonsoft.Json;

namespace QlmServerUtils
{
    /// <summary>
    /// Each Invoke serializes one customer and posts it to every listed URL in order.
    /// </summary>
    public class QlmWebHookTask : QlmWebHook
    {
        private const string ClassName = "QlmWebHookTask";

        /// <summary>
        /// Types of events for which a webhook can be generated
        /// </summary>
        public enum EWebhookCustomerEvent
        {
            customer_created,
            customer_modified,
            customer_deleted
        }

        public QlmWebHookTask(QlmServerHelper.QlmContext qlmContext,
            int loggingLevel, int maxRetries, int retryInterval, string secretKey) :
           base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }

        /// <summary>
        /// Invokes a webhook using a list of (semicolon-delimited) URLS...
        /// </summary>
        /// <param name="webhookUrl"></param>
        /// <param name="ci"></param>
        public void Invoke(string webhookUrl, QlmLicenseLib.IQlmCustomerInfo ci)
        {
            try
            {
                int index = 0;
                if (string.IsNullOrEmpty(webhookUrl))
                {
                    // nothing to do
                    return;
                }
                // Multiple URLs can be provided
                char[] separators;
                separators = new char[] { ';' };
                string[] urls;
                // RemoveEmptyEntries drops blanks from doubled or trailing semicolons: "a;;b;"
                // gives two URLs. Spaces are not trimmed.
                urls = webhookUrl.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                for (; index < urls.Length; index++)
                {
                    string url;
                    url = urls[index];
                    // Put together the webhook data
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.NullValueHandling = NullValueHandling.Ignore;
                    settings.DefaultValueHandling = DefaultValueHandling.Ignore;
                    string payload;
                    // Null and default-valued properties are left out of the JSON, so a zero or
                    // false field is absent rather than sent.
                    payload = JsonConvert.SerializeObject(ci, settings);
                    // The exclusion check gets the payload as well as the URL, so a URL may be
                    // skipped for one customer and called for another.
                    if (IsExcluded(url, payload))
                    {
                        // Webhook url is excluded.  Skip this one...
                        continue;
                    }

                    Post(url, payload);
                }
            }
            catch (Exception e)
            {
                // Any exception, from splitting, serializing or posting, ends the loop, so URLs
                // after a failing one are not called; the error goes to the event log and the
                // caller never sees it.
                Misc2.AddEventLogEntry(this, "Error invoking webhook",
                    30,
                    QlmApp.EventType.Error,
                    "247664",
                    callingUser,
                    e.ToString());
            }
        }
    }
}
