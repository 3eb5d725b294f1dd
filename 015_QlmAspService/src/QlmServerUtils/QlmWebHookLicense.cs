/*
 * Posts a license record to each webhook URL in a semicolon-separated list, using the base class
 * for signing, sending, retry queueing and event logging. The license info is serialised to JSON
 * without null or default-valued members. A URL whose blocking POST does not get a successful
 * response has its payload added to the retry queue.
 */
namespace QlmServerUtils
{
    using QlmLicenseLib;
    using QlmApp;
    using System;
    using System.Text.Json;
    using System.Net.Http;
    using Newtonsoft.Json;

    // This class processes the webooks call.
    public class QlmWebHookLicense : QlmWebHook
    {
        private const string strClassName = "QlmWebHookLicense";

        public QlmWebHookLicense(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey) : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }

        /// <summary> Sends a request to an URL, when some license event has happened. </summary>
        /// <param name="webhookUrl"> notify webhook description. </param>
        /// <param name="licenseInfo"> Event record. </param>
        public void Invoke(string webhookUrl, ILicenseInfo licenseInfo)
        {
            try
            {
                // A null or empty list returns at once without logging.
                if (String.IsNullOrEmpty(webhookUrl)) { return; }

                char[] seps = { ';' };
                string[] webHooks;
                // Blank segments are removed, so ";x;y" gives the two URLs x and y.
                webHooks = webhookUrl.Split(seps, StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < webHooks.Length; i++)
                {
                    var url = webHooks[i];

                    var _jsonSettings = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        DefaultValueHandling = DefaultValueHandling.Ignore
                    };

                    var serializedLicenseInfo = JsonConvert.SerializeObject(licenseInfo, _jsonSettings);

                    // Calls the base Invoke(string, string); false covers both connection errors
                    // and non-success statuses, and either queues a retry.
                    if (!Invoke(url, serializedLicenseInfo))
                    {
                        AddToRetryQueue(url, serializedLicenseInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with event ID 25; an exception here skips any URLs not yet processed.
                LogEvent(strClassName, 25, EventType.Error, MsgCode.msgModuleRefreshing, callingUser, ex.Message);
            }
        }
    }
}
