using QlmApp;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using System;
using Newtonsoft.Json;

namespace QlmServerUtils {
    public class QlmWebHookLicense : QlmWebHook {
        private const string SOURCE = "QlmWebHookLicense";

        /// <param name="qlmContext">QlmContext info</param>
        /// <param name="loggingLevel">As from EventType description: Error=0x0001, SoftError=0x0002, Info=0x0004, Infrastructure=0x0008</param>
        /// <param name="maxRetries">Max. number of retries to apply after one POST failure.</param>
        /// <param name="retryInterval">Retry interval in seconds</param>
        /// <param name="secretKey">Optional secret key appended to the payload before hashing; the SHA-256 hash is sent
        /// in a request header so the receiver can verify the request.</param>
        public QlmWebHookLicense(QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey) :
            base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey) {
        }

        public void Invoke(string webhookUrl, ILicenseInfo licenseInfo) {
            try {
                if (String.IsNullOrEmpty(webhookUrl)) return;

                // Several addresses may be given separated by ';'; empty segments are skipped.
                string[] whList = webhookUrl.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < whList.Length; i++) {
                    string whUrl = whList[i];
                    var settings = new JsonSerializerSettings {
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore
                    };
                    // Null and default-valued properties are omitted, so zero, false and null
                    // fields do not appear in the payload.
                    string json = JsonConvert.SerializeObject(licenseInfo, settings);
                    // Each address is posted and queued independently; one failure does not stop
                    // delivery to the others.
                    if (!Invoke(whUrl, json)) { // --> invoke a POST request
                        AddToRetryQueue(whUrl, json);
                    }
                }
            } catch (Exception ex) {
                LogEvent(SOURCE, 25, EventType.Error, "Invoke", callingUser, ex.Message);
            }
        }
    }
}
