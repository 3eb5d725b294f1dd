using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.ServiceModel;
using QlmLicenseLib.WebService;
using Microsoft.Win32;
using QRCoder;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QlmLicenseLib
{
	/// <summary>
	/// The main QLM License object.
	/// </summary>
	[ProgId("Bratelor.QlmLicense"), Guid("767AB2C7-C527-42C4-9874-8FCABD40B755"), ComVisible(true), Serializable, ToolboxItem(false)]
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		internal delegate IntPtr NativeHandleProvider();

		/// <summary>
		/// Initiated when the software is in offline mode and it may need to contact the QLM to refresh the license.
		/// </summary>
		/// <param name="sender">Source object.</param>
		/// <param name="e">Event arguments.</param>
		public delegate void OfflinePeriodExceeded_EventHandler(object sender, OfflinePeriodExceeded_EventArgs e);

		/// <summary>
		/// Initiated when the software is in offline mode and it may need to contact the QLM to refresh the license.
		/// </summary>
		/// <param name="e">Event arguments in interface format.</param>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

		/// <summary>
		/// Pings the license server and reports the outcome within the given timeout.
		/// </summary>
		/// <returns>The outcome of the ping.</returns>
		public async Task<PingData> PingLicenseServerAsync(string? webServiceUrl, int millisecondsTimeout)
		{
			// The context carries the target and a result that is filled in before the ping runs,
			// so the caller always gets a non-null PingData even when the ping never completes.
			PingContext context = new PingContext();
			context.Owner = this;
			context.PingTarget = webServiceUrl;
			context.Result = new PingData
			{
				webServiceUrl = context.PingTarget,
				response = string.Empty,
				serverDate = DateTime.MinValue
			};

			// The timeout starts counting here, before the ping is queued, so time spent
			// scheduling counts against millisecondsTimeout.
			using CancellationTokenSource cts = new CancellationTokenSource();
			cts.CancelAfter(millisecondsTimeout);
			try
			{
				// ConfigureAwait(false) lets the method resume on any thread, so nothing after
				// this await may depend on the caller's context.
				Task pingTask = Task.Run(new Action(context.InvokePing), cts.Token);
				if (await Task.WhenAny(pingTask, Task.Delay(System.Threading.Timeout.Infinite, cts.Token)).ConfigureAwait(false) != pingTask)
				{
					throw new OperationCanceledException(cts.Token);
				}
				await pingTask.ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				// A cancelled token means our own time limit fired; any other
				// OperationCanceledException is reported separately as a plain cancellation.
				if (cts.Token.IsCancellationRequested)
				{
					context.Result.response = $"Could not reach the web service in {millisecondsTimeout} milliseconds";
				}
				else
				{
					context.Result.response = "Ping cancelled";
				}

				// DateTime.MinValue in serverDate marks a ping that got no server answer.
				context.Result.serverDate = DateTime.MinValue;
			}
			catch (Exception ex)
			{
				// Failures are returned in the response text rather than thrown, so callers must
				// inspect response instead of catching.
				context.Result.response = "Exception Raised:" + ExceptionFormatter.GetExceptionText(ex);
				context.Result.serverDate = DateTime.MinValue;
			}
			return context.Result;
		}
	}
}
