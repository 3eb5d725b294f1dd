/*
 * Serializes customer information to JSON and posts it to each URL in a semicolon-separated list
 * through the base class's synchronous send. Any URL whose send fails is added to the base retry
 * queue.
 */
using System;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
    public class QlmWebHookCustomer : QlmWebHook
    {
        #region Constructors...
        private const string QlmWebHookCustomerConstName = "QlmWebHookCustomer";

        public enum EWebhookCustomerEvent
        {
            customer_created,
            customer_modified,
            customer_deleted
        }

        public QlmWebHookCustomer(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
            : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }
        #endregion
        #region Properties...
        private int mEventTypeFilter;

        #endregion
        /// <summary>
        /// A null or empty list returns at once, and empty entries are dropped, so "a;;b;" gives
        /// two targets. The JSON leaves out null and default-valued properties. Invoke(url,
        /// jsonContent) binds to the base string overload. An exception ends the loop, skips the
        /// remaining URLs and is logged as event 30.
        /// </summary>
        public void Invoke(string webhookUrl, QlmLicenseLib.IQlmCustomerInfo ci)
        {
            try
            {
                if (string.IsNullOrEmpty(webhookUrl))
                    return;

                char[] charSplitter = { ';' };
                var urls = webhookUrl.Split(charSplitter, StringSplitOptions.RemoveEmptyEntries);
                foreach (var url in urls)
                {
                    string jsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(ci,
                                        new Newtonsoft.Json.JsonSerializerSettings
                                        {
                                            NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                                            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore
                                        });

                    bool bSuccess = Invoke(url, jsonContent);
                    if (bSuccess == false)
                    {
                        base.AddToRetryQueue(url, jsonContent);
                    }
                }

            }
            catch (Exception ex)
            {
                LogEvent(QlmWebHookCustomerConstName, 30, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
            }
        }
    }
}
