/*
 * Minimal REST client for the 2Checkout API. Each request carries a freshly computed
 * authentication header built from the merchant code, the current UTC time and an HMAC-SHA256
 * keyed with the secret key. Get and Post return the response body as a string, and errors from
 * the request propagate to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Brilanor
{
	public class TwoCheckout
	{
		private readonly string merchantCode;
		private readonly string secretKey;
		private readonly string baseAddress = "https://api.2checkout.com/rest/6.0";

		public TwoCheckout(string merchantCode, string secretKey)
		{
			this.merchantCode = merchantCode;
			this.secretKey = secretKey;
		}

		private string GetCredentialsForHeader()
		{
			// Base64 of "merchantCode:secretKey" in UTF-8.
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(merchantCode + ":" + secretKey));
		}

		private string GetSignatureForHeader()
		{
			string date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			// Each part is prefixed by its length, e.g. code "ABC" gives "3ABC19" followed by the
			// date, since the date format always has 19 characters.
			string payload = $"{merchantCode.Length}{merchantCode}{date.Length}{date}";

			string signature = GetHashAlgorithm(payload, secretKey);
			return $"code=\"{merchantCode}\" date=\"{date}\" hash=\"{signature}\" algo=\"sha256\"";
		}

		private string GetHashAlgorithm(string payload, string secretKey)
		{
			var encoder = new UTF8Encoding();
			using (var hmacsha256 = new HMACSHA256(encoder.GetBytes(secretKey)))
			{
				// The hash is lower-case hex without dashes: 64 characters for SHA-256.
				return BitConverter.ToString(hmacsha256.ComputeHash(encoder.GetBytes(payload))).Replace("-", "").ToLower();
			}
		}

		private WebRequest createRequest(string endpoint, string method)
		{
			// The endpoint is joined after a slash, so it should not begin with one.
			WebRequest request = WebRequest.Create(baseAddress + "/" + endpoint);
			request.Method = method;

			// The header is built per request because it embeds the current time.
			request.Headers["X-Avangate-Authentication"] = GetSignatureForHeader();
			request.ContentType = "application/json";
			return request;
		}

		public string Get(string endpoint)
		{
			var request = createRequest(endpoint, "GET");
			// GetResponse throws on an error status, so only successful bodies are returned.
			using (WebResponse response = request.GetResponse())
			{
				using (Stream dataStream = response.GetResponseStream())
				{
					using (var reader = new StreamReader(dataStream))
					{
						return reader.ReadToEnd();
					}
				}
			}
		}

		public string Post(string endpoint, string jsonContent)
		{
			WebRequest request = createRequest(endpoint, "POST");

			// The body must be fully written and the stream closed before GetResponse sends the
			// request.
			using (var streamWriter = new StreamWriter(request.GetRequestStream()))
			{
				streamWriter.Write(jsonContent);
				streamWriter.Flush();
				streamWriter.Close();
			}

			using (WebResponse response = request.GetResponse())
			{
				using (Stream dataStream = response.GetResponseStream())
				{
					using (var reader = new StreamReader(dataStream))
					{
						return reader.ReadToEnd();
					}
				}
			}
		}
	}
}
