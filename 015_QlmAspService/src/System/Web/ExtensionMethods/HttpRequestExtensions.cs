/*
 * Renders an ASP.NET Core request as text. ToRaw writes the method with the encoded path and
 * query, then one line per header, then a blank line and the body. GetBody writes only the body.
 * Both call WriteBody, which rewinds the body stream afterwards so that later readers still see
 * the whole body.
 */
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;

namespace System.Web.ExtensionMethods
{
    public static class HttpRequestExtensions
    {
        public static string ToRaw(this HttpRequest request)
        {
            var writer = new StringWriter();

            WriteStartLine(request, writer);
            WriteHeaders(request, writer);
            WriteBody(request, writer);

            return writer.ToString();
        }

        public static string GetBody(this HttpRequest request)
        {
            var writer = new StringWriter();
            WriteBody(request, writer);
            return writer.ToString();
        }

        private static void WriteStartLine(HttpRequest request, StringWriter output)
        {
            output.Write(request.Method);
            output.Write(ResourceStrings.GetMessage(324529) + request.GetEncodedPathAndQuery());

            // Returns null when the server offers no server-variables feature, and the value
            // is then left empty.
            var items = request.HttpContext.Features.Get<IServerVariablesFeature>();
            output.WriteLine(ResourceStrings.GetMessage(324529) + items?[ResourceStrings.GetMessage(324556)]);
        }

        private static void WriteHeaders(HttpRequest request, StringWriter output)
        {
            foreach (var key in request.Headers.Keys)
            {
                output.WriteLine(string.Format(ResourceStrings.GetMessage(321578), key, (object)request.Headers[key]));
            }

            // The empty line separates the header block from the body, as in an HTTP message.
            output.WriteLine();
        }

        private static void WriteBody(HttpRequest request, StringWriter output)
        {
            // The reader is not disposed, because disposing a StreamReader also closes the request
            // stream it wraps.
            StreamReader reader = new StreamReader(request.Body);
            try
            {
                var body = reader.ReadToEnd();
                output.WriteLine(body);
            }
            finally
            {
                // Runs even when reading fails. Setting Position needs a seekable body stream; on
                // a non-seekable stream it throws NotSupportedException.
                reader.BaseStream.Position = 0;
            }
        }
    }
}
