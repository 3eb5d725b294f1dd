/*
 * Posts a customer record as JSON to each URL in a semicolon-separated list, waiting for each
 * answer. A failed post is stored for retry. Constructing the object first resends queued calls
 * that are due.
 */
namespace QlmServerUtils {
    using System;
    using Newtonsoft.Json;
    using System.ServiceModel;
    using System.Net.Http;
    using QlmRegEngine;
    using QlmLicenseLib;
    using QlmLicensePortalLib;

	public class QlmWebHookTask : QlmWebHook
	{
		private const string CLASS_NAME = "QlmWebHookTask";

		public enum EWebhookCustomerEvent {
			customer_created,
			customer_modified,
			customer_deleted
		}

		/// <summary>
		/// Every argument goes to the base constructor, so creating this object may resend queued
		/// webhooks before it returns.
		/// </summary>
		public QlmWebHookTask(QlmServerHelper.QlmContext qlmContext, int loggingLevel, int maxRetries, int retryInterval, string secretKey)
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

				var hostList = webhookUrl.Split(';', StringSplitOptions.RemoveEmptyEntries);
				foreach (var host in hostList)
                {
					// Null and default-valued properties are omitted, so a property holding its
					// type's default never appears in the payload.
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
