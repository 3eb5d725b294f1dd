/*
 * Sends license-service calls and checks whether a service URL answers. InvokeAsync packs its
 * arguments into a PostRequest and runs the blocking Send on the thread pool. CheckServiceAsync
 * builds candidate URLs from one base address, tries each with GET and then POST, and returns true
 * on the first successful response whose body holds one of several markers. QlmService wraps a
 * generated SOAP client and exposes its endpoint address, user-name credentials and send timeout
 * as settable properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class Conversions
	{
		internal static async Task<string> InvokeAsync(CancellationToken token, string webServiceUrl, string methodName, QlmLicense license, IDictionary<string, string> parameters, string extraArg)
		{
			PostRequest request = new PostRequest();
			request.Url = webServiceUrl;
			// The method name is carried in ContentType and the parameter map in Headers, not in
			// the body.
			request.ContentType = methodName;
			request.Body = extraArg;
			request.CancelToken = token;
			request.Headers = parameters;
			request.License = license;

			// Send blocks, so it runs on a pool thread; a token that is already cancelled stops it
			// from starting.
			return await Task.Run(new Func<string>(request.Send), request.CancelToken).ConfigureAwait(false);
		}

		internal static async Task<bool> CheckServiceAsync(string serviceUrl, QlmLicense license)
		{
			// Blank or whitespace URLs return false without any network call.
			if (string.IsNullOrWhiteSpace(serviceUrl))
			{
				return false;
			}

			try
			{
				using (HttpClient httpClient = new HttpClient())
				{
					// A positive license timeout wins; a null license or a timeout of zero or less
					// uses the default.
					int timeout = (license != null && license.Timeout > 0) ? license.Timeout : BlobArrayReader.GetInt32(1197);
					httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);

					// Trailing copies of one character are removed before each suffix is appended.
					string baseUrl = serviceUrl.TrimEnd((char)BlobArrayReader.GetInt32(193));
					string[] urls = new string[BlobArrayReader.GetInt32(36)];
					urls[0] = baseUrl + ResourceStrings.GetString(184780);
					urls[1] = baseUrl + ResourceStrings.GetString(184609);
					urls[2] = baseUrl + ResourceStrings.GetString(184989);
					urls[BlobArrayReader.GetInt32(7)] = baseUrl + ResourceStrings.GetString(185078);
					urls[BlobArrayReader.GetInt32(8)] = baseUrl + ResourceStrings.GetString(185030);
					urls[BlobArrayReader.GetInt32(6)] = baseUrl;

					// URLs are tried in array order; an exception for one URL, such as a timeout,
					// is swallowed and the next is tried.
					foreach (string currentUrl in urls)
					{
						try
						{
							HttpResponseMessage response = await httpClient.GetAsync(currentUrl).ConfigureAwait(false);
							// A failed GET is retried once as a POST with a fixed body and media
							// type.
							if (!response.IsSuccessStatusCode)
							{
								StringContent stringContent = new StringContent(ResourceStrings.GetString(185032), Encoding.UTF8, ResourceStrings.GetString(185054));
								response = await httpClient.PostAsync(currentUrl, stringContent).ConfigureAwait(false);
							}

							if (!response.IsSuccessStatusCode)
							{
								continue;
							}

							string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
							if (string.IsNullOrEmpty(text))
							{
								continue;
							}

							// The body is lowercased before matching, so its original case does
							// not matter.
							string lowerText = text.ToLowerInvariant();
							if (lowerText.Contains(ResourceStrings.GetString(184879))
								|| lowerText.Contains(ResourceStrings.GetString(184929))
								|| lowerText.Contains(ResourceStrings.GetString(184947))
								|| lowerText.Contains(ResourceStrings.GetString(185054)))
							{
								return true;
							}
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}

			// Reached when no URL matched or client setup threw.
			return false;
		}

		internal interface ConverterBase
		{
			Task<string> InvokeAsync(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken ct);
			string Invoke(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs);
			Task<string> InvokeAsync(string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken ct);
			string Invoke(string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs);
		}
	}
}

namespace QlmLicenseLib.QlmWebService
{
	[ToolboxItem(false)]
	public class QlmService : QlmAspService.QlmServiceSoapClient
	{
		public QlmService(QlmAspService.QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) : base(endpointConfiguration)
		{
		}

		public QlmService(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{

		}

		public string Url
		{
			get
			{
				return Endpoint.Address.ToString();
			}
			set
			{
				// Setting Url replaces the endpoint address used by later calls.
				Endpoint.Address = new EndpointAddress(value);
			}
		}

		public NetworkCredential Credentials
		{
			set
			{
				// The user name is built by formatting domain and user name with a stored pattern;
				// a null credential throws here.
				ClientCredentials.UserName.UserName = string.Format(ResourceStrings.GetString(185738), value.Domain, value.UserName);
				ClientCredentials.UserName.Password = value.Password;
			}
		}

		public IWebProxy Proxy
		{
			set
			{
			}
		}

		public int Timeout
		{
			set
			{
				// Values of zero or less leave the binding's send timeout unchanged.
				if (value > 0)
				{
					Endpoint.Binding.SendTimeout = TimeSpan.FromMilliseconds(value);
				}
			}
		}
	}
}
