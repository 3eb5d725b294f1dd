/*
 * Serializes license information to JSON and posts it to each URL in a semicolon-separated list
 * through the base class's synchronous send. Any URL whose send fails is added to the base retry
 * queue.
 */
using System;
using Microsoft.AspNetCore.Http;

namespace QlmServerUtils
{
    public class QlmWebHookLicense : QlmWebHook
    {
        #region Constructors...
        private const string QlmWebHookLicenseConstName = "QlmWebHookLicense";


        public QlmWebHookLicense(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
            : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
        {
        }
        #endregion

        /// <summary>
        /// A null or empty list returns at once, and empty entries are dropped, so "a;;b" gives two
        /// targets. Null and default-valued properties are left out of the JSON. An exception ends
        /// the loop, skips the remaining URLs and is logged as event 25.
        /// </summary>
        public void Invoke(string webhookUrl, QlmLicenseLib.ILicenseInfo licenseInfo)
        {
            try
            {
                if (string.IsNullOrEmpty(webhookUrl))
                    return;

                char[] charSplitter = { ';' };
                var urls = webhookUrl.Split(charSplitter, StringSplitOptions.RemoveEmptyEntries);
                foreach (var url in urls)
                {
                    var settings = new Newtonsoft.Json.JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore
                    };
                    string jsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(licenseInfo, settings);

                    bool bSuccess = Invoke(url, jsonContent);
                    if (bSuccess == false)
                    {
                        base.AddToRetryQueue(url, jsonContent);
                    }
                }

            }
            catch (Exception ex)
            {
                LogEvent(QlmWebHookLicenseConstName, 25, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
            }
        }
    }
}
