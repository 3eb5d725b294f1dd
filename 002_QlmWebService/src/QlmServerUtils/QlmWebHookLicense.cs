/*
 * Posts license details as JSON to each URL in a semicolon-separated list, one at a time, waiting
 * for each answer. A URL whose post fails goes into the retry queue. The base constructor resends
 * due queued calls before any new post.
 */
namespace QlmServerUtils {
    using System;
    using Newtonsoft.Json;
    using System.ServiceModel;
    using System.Net.Http;
    using QlmRegEngine;
    using QlmLicenseLib;
    using QlmLicensePortalLib;


	public class QlmWebHookLicense : QlmWebHook
	{
		private const string CLASS_NAME = "QlmWebHookLicense";
		public QlmWebHookLicense(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
		   : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
		{

		}

		/// <summary>
		/// A null or empty URL string sends nothing. Errors thrown while splitting or serializing
		/// are logged at Error level with event ID 25.
		/// </summary>
		public void Invoke(string webhookUrl, ILicenseInfo licenseInfo)
		{
			try
			{
				// any URLs configured?
				if (string.IsNullOrEmpty(webhookUrl))
				{
					return;
				}

				var hostList = webhookUrl.Split(';', StringSplitOptions.RemoveEmptyEntries);
				foreach (var host in hostList)
				{
					var jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore };
					var jsonContent = JsonConvert.SerializeObject(licenseInfo, jsonSettings);
					if (!base.Invoke(host, jsonContent))
					{
						// queue webhook for sending later
						AddToRetryQueue(host, jsonContent);
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent(CLASS_NAME, 25, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
			}
		}
	}
}
