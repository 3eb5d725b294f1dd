using System;
using QlmLicenseLib;
using System.Net.Http;
using System.Text.Json;
using Newtonsoft.Json;

namespace QlmServerUtils
{
    /// <summary>
    /// QLM webhook class that can be used to schedule a webhook task.
    /// </summary>
    public class QlmWebHookTask : QlmWebHook
    {
        // **********************************************************************************
        // Constructor and destructor
        // **********************************************************************************

        /// <summary> 
        /// This is a constructor for the webhook task.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="loggingLevel"></param>
        /// <param name="maxRetries"></param>
        /// <param name="retryInterval"></param>
        /// <param name="secretKey"></param>
        public QlmWebHookTask(
            QlmServerHelper.QlmContext qlmContext,
            Int32 loggingLevel,
            Int32 maxRetries,
            Int32 retryInterval,
            string secretKey) : base(
                qlmContext,
                loggingLevel,
                maxRetries,
                retryInterval,
                secretKey)
        {
        }


        // **********************************************************************************
        // Private/Protected methods and properties
        // **********************************************************************************

        // Loggable method and class names.
        private const String kModuleName = nameof(QlmWebHookTask);

        private Int32 mWebhookUrlCounter = 0;  

        // **********************************************************************************
        // Public methods and properties
        // **********************************************************************************

        public enum EWebhookCustomerEvent
        {
            customer_created,       // Customer created event
            customer_modified,      // Customer modified event
            customer_deleted        // Customer deleted event
        }

        /// <summary>
        /// This method performs the webhook task.
        /// </summary>
        /// <param name="webhookUrl"></param>
        /// <param name="ci"></param>
        public void Invoke(string webhookUrl, IQlmCustomerInfo ci)
        {
            try
            {
                // A null or empty list means no webhooks are configured, so nothing is sent or
                // logged.
                if (string.IsNullOrEmpty(webhookUrl))
                {
                    return;
                }
                char[] splitDelimiter = { ';' };

                // Empty entries are dropped, so "a;;b;" yields two endpoints and a string of only
                // semicolons sends nothing.
                string[] webhookUrls = webhookUrl.Split(splitDelimiter, StringSplitOptions.RemoveEmptyEntries);

                for (Int32 urlIndex = 0; urlIndex < webhookUrls.Length; urlIndex++)
                {
                    var singleWebhookUrl = webhookUrls[urlIndex];

                    // The payload is rebuilt for every endpoint from the same customer record;
                    // null and default-valued properties are left out of the JSON, so receivers
                    // must treat absent fields as null or default.
                    var eventData = JsonConvert.SerializeObject(ci, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });


                    // A false result from the base call queues only this endpoint for retry; the
                    // loop continues so one failing address never blocks delivery to the rest.
                    if (!base.Invoke(singleWebhookUrl, eventData))
                    {
                        AddToRetryQueue(singleWebhookUrl, eventData);
                    }
                }
            }
            catch (System.Exception e)
            {

                // Any exception ends the loop, so endpoints after the failing one are neither sent
                // nor queued; the error is logged rather than thrown to the caller.
                LogEvent("", 30, QlmApp.EventType.Error, "Exception in QlmWebhookTask:Invoke", callingUser, e.Message);
            }

        }

    }
}
