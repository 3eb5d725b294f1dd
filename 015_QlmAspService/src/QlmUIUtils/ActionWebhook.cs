// Written for the build: the webhook action of a scheduled task: when the task's query selects
// records, the payload is sent to the endpoint with the given HTTP method (see Action.cs).
using System;
using System.ComponentModel;
using System.Data;
using System.Net.Http;
using System.Text;
using System.Xml;

namespace QlmUIUtils
{
	public class ActionWebhook : Action
	{
		public ActionWebhook(string name, string endpoint, string method, string payload, bool enabled)
			: base(name, enabled)
		{
			Endpoint = endpoint;
			Method = string.IsNullOrEmpty(method) ? "POST" : method;
			Payload = payload ?? string.Empty;
		}

		public string Endpoint { get; set; }
		public string Method { get; set; }
		public string Payload { get; set; }

		public override bool Execute(BackgroundWorker worker, ScheduledTask scheduledTask,
			QlmServerUtils.WebServiceProfile wsProfile, QlmServerUtils.IsQuery query, DateTime startedAt)
		{
			DateTime started = DateTime.Now;
			if (!Enabled)
			{
				scheduledTask.ScheduledTaskLogger.LastRun = started;
				return true;
			}
			try
			{
				DataTable rows = RunQuery(wsProfile, query, startedAt);
				if (rows.Rows.Count == 0)
				{
					LogRun(scheduledTask, started, true, "no records");
					return true;
				}
				bool success = Send(out string response);
				LogRun(scheduledTask, started, success, response);
				return success;
			}
			catch (Exception ex)
			{
				LogRun(scheduledTask, started, false, ex.Message);
				return false;
			}
		}

		// send the payload to the endpoint; the response text (or the status) comes back in response
		public bool Send(out string response)
		{
			using (HttpClient client = new HttpClient())
			using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(Method), Endpoint))
			{
				if (!string.IsNullOrEmpty(Payload) && !string.Equals(Method, "GET", StringComparison.OrdinalIgnoreCase))
				{
					string mediaType = Payload.TrimStart().StartsWith("{") || Payload.TrimStart().StartsWith("[") ? "application/json" : "text/plain";
					request.Content = new StringContent(Payload, Encoding.UTF8, mediaType);
				}
				using (HttpResponseMessage httpResponse = client.Send(request))
				{
					response = string.Format("{0} {1}", (int)httpResponse.StatusCode, httpResponse.ReasonPhrase);
					return httpResponse.IsSuccessStatusCode;
				}
			}
		}

		public override Action Duplicate()
		{
			return new ActionWebhook(Name, Endpoint, Method, Payload, Enabled);
		}

		public override void Save(XmlTextWriter tw)
		{
			tw.WriteStartElement("action-webhook");
			tw.WriteElementString("endpoint", Endpoint);
			tw.WriteElementString("method", Method);
			tw.WriteElementString("payload", Payload);
			tw.WriteElementString("enabled", Enabled.ToString());
			tw.WriteEndElement();
		}
	}
}
