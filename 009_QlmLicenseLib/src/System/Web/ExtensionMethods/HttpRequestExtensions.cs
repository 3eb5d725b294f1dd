/*
 * Turns an ASP.NET Core HttpRequest into text: ToRaw writes a start line, the headers, a blank
 * line and the body, and GetBody writes only the body. Reading the body rewinds the request stream
 * afterwards so other code can read it again.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System.IO;

namespace System.Web.ExtensionMethods
{
	public static class HttpRequestExtensions
	{
		public static string ToRaw(this HttpRequest request)
		{
			var httpRequestExtensions = new StringWriter();

			WriteStartLine(request, httpRequestExtensions);
			WriteHeaders(request, httpRequestExtensions);
			WriteBody(request, httpRequestExtensions);

			return httpRequestExtensions.ToString();
		}
		
		public static string GetBody(this HttpRequest request)
		{
			var httpRequestExtensions = new StringWriter();
			WriteBody(request, httpRequestExtensions);
			return httpRequestExtensions.ToString();
		}

		static void WriteStartLine(HttpRequest request, StringWriter writer)
		{
			writer.Write(request.Method);
			writer.Write(" " + request.Path);
			// Needs IServerVariablesFeature from the server. When it is absent, Get returns null
			// and the protocol is left empty.
			writer.WriteLine(" " + request.HttpContext.Features.Get<IServerVariablesFeature>()?["SERVER_PROTOCOL"]);
		}

		static void WriteHeaders(HttpRequest request, StringWriter writer)
		{
			foreach (var key in request.Headers.Keys)
			{
				// A header with several values prints them through StringValues.ToString, which
				// joins them with commas.
				writer.WriteLine($"{key}: {request.Headers[key]}");
			}

			// The blank line separates the headers from the body, as in an HTTP message.
			writer.WriteLine();
		}

		static void WriteBody(HttpRequest request, StringWriter writer)
		{
			// Reading starts at the stream's current position. The reader is not disposed, which
			// leaves request.Body open.
			var clone = new StreamReader(request.Body);

			try
			{
				var body = clone.ReadToEnd();
				writer.WriteLine(body);
			}
			finally
			{
				// Rewinds so later readers see the whole body again. Setting Position needs a
				// seekable body, such as one buffered with EnableBuffering; otherwise it throws.
				clone.BaseStream.Position = 0;
			}
		}	
	}
}
