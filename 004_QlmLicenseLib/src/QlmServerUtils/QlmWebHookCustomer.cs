/*
 * Sends customer data to one or more webhook URLs: each URL in a semicolon-separated list gets the
 * customer serialized to JSON and posted through the base class, and a failed post is queued for
 * retry.
 */
using QlmApp;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using System;

namespace QlmServerUtils {
    public class QlmWebHookCustomer : QlmWebHook {
        private const string SOURCE = "QlmWebHookCustomer";

        /// <summary>
        /// Lists customer event kinds; Invoke does not read it.
        /// </summary>
        public enum EWebhookCustomerEvent { customer_created, customer_modified, customer_deleted }
        /// <summary>
        /// Total overloading for QlmCMS webhook
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="loggingLevel"></param>
        /// <param name="maxRetries"></param>
        /// <param name="retryInterval"></param>
        /// <param name="secretKey"></param>
        public QlmWebHookCustomer(QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey) :
            base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey) {
        }
        public void Invoke(string webhookUrl, IQlmCustomerInfo ci) {
            int nx;

            try {
                if (String.IsNullOrEmpty(webhookUrl)) return;

                // Empty segments are dropped, so "a;;b;" yields two URLs.
                string[] whList = webhookUrl.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (nx = 0; nx < whList.Length; nx++) {
                    string whUrl;

                    whUrl = whList[nx];
                    // Null and default-valued properties are left out of the JSON.
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(ci, new Newtonsoft.Json.JsonSerializerSettings {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore
                    });
                    // A string argument does not fit this class's customer overload, so this calls
                    // the base synchronous Invoke(string, string), which only logs failures, hence
                    // the explicit queuing.
                    if (!Invoke(whUrl, json)) { // call webhook
                        AddToRetryQueue(whUrl, json);
                    }
                }
            } catch (Exception ex) {
                // One exception ends the loop, so URLs after the failing one are not called.
                LogEvent(SOURCE, 30, EventType.Error, "Invoke", callingUser, ex.Message);
            }
        }
    }
}
