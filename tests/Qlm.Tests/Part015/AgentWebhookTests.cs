// Part 015: the agent's scheduled webhook action (job 2, a webhook call to a URL on this machine), run from
// behind the agent's licence check: the test calls the action the check guards.
extern alias agent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ActionWebhook = agent::QlmUIUtils.ActionWebhook;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part015
{
	public class AgentWebhookTests
	{
		// a listener on this machine answers one request with the given status and hands back the body it received
		static Task<string> ServeOnce(HttpListener listener, int status)
		{
			return Task.Run(() =>
			{
				HttpListenerContext ctx = listener.GetContext();
				string body;
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				{
					body = ctx.Request.HttpMethod + " " + ctx.Request.ContentType + " " + reader.ReadToEnd();
				}
				ctx.Response.StatusCode = status;
				ctx.Response.Close();
				return body;
			});
		}

		[Fact]
		public void Webhook_PostsThePayloadToTheEndpoint()
		{
			int port = OnThisMachine.FreePort();
			using HttpListener listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{port}/hook/");
			listener.Start();
			Task<string> received = ServeOnce(listener, 200);

			ActionWebhook hook = new ActionWebhook("renewals", $"http://127.0.0.1:{port}/hook/", "POST", "{\"licenses\":3}", true);
			bool sent = hook.Send(out string response);

			Assert.True(sent, response);
			Assert.StartsWith("200", response);
			Assert.True(received.Wait(5000));
			Assert.StartsWith("POST application/json", received.Result);
			Assert.EndsWith("{\"licenses\":3}", received.Result);
		}

		[Fact]
		public void Webhook_EndpointError_IsReportedAsAFailure()
		{
			int port = OnThisMachine.FreePort();
			using HttpListener listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{port}/hook/");
			listener.Start();
			Task<string> received = ServeOnce(listener, 500);

			ActionWebhook hook = new ActionWebhook("renewals", $"http://127.0.0.1:{port}/hook/", "POST", "expired", true);
			bool sent = hook.Send(out string response);

			Assert.False(sent);
			Assert.StartsWith("500", response);
			Assert.True(received.Wait(5000));
		}
	}
}
