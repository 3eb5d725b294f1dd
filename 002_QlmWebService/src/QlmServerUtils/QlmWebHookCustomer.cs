/*
 * Sends a customer record as JSON to each configured webhook URL, and the base constructor first
 * resends any queued calls that are due. Invoke posts to each URL in turn and waits for the
 * answer. A URL whose post fails is queued for a later retry, and the remaining URLs are still
 * tried.
 */
namespace QlmServerUtils {
    using System;
    using Newtonsoft.Json;
    using System.ServiceModel;
    using System.Net.Http;
    using QlmRegEngine;
    using QlmLicenseLib;
    using QlmLicensePortalLib;

	public class QlmWebHookCustomer : QlmWebHook
	{
		private const string CLASS_NAME = "QlmWebHookCustomer";

		public enum EWebhookCustomerEvent {
			customer_created,
			customer_modified,
			customer_deleted
		}

		public QlmWebHookCustomer(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
		   : base(qlmContext, loggingLevel, maxRetries, retryInterval, secretKey)
		{

		}

		public void Invoke(string webhookUrl, IQlmCustomerInfo ci )
        {
			try
            {
				// any URLs configured?
				if (string.IsNullOrEmpty(webhookUrl))
				{
					return;
				}

				// A semicolon-separated list, so "urlA;;urlB" yields two URLs because empty
				// entries are dropped.
				var hostList = webhookUrl.Split(';', StringSplitOptions.RemoveEmptyEntries);
				foreach (var host in hostList)
                {
					// Null and default-valued properties are left out of the payload.
					var jsonContent = JsonConvert.SerializeObject(ci, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore });
					if (!base.Invoke(host, jsonContent))
					{
						// queue webhook for sending later
						AddToRetryQueue(host, jsonContent);
					}
				}
			}
			catch (Exception ex)
			{
				LogEvent(CLASS_NAME, 30, QlmApp.EventType.Error, "Invoke", callingUser, ex.Message);
			}
		}
	}
}
