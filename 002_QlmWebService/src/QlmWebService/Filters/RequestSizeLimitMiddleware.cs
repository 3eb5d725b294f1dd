using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;

namespace QLMLicenseServer.Filters
{
    /// <summary>
    /// Limits the size of request bodies: the setting RequestSizeLimit (bytes, default 30,000,000, the server's
    /// usual limit) caps the body; a request whose Content-Length is larger is answered 413 without running the
    /// rest of the pipeline.
    /// </summary>
    public class RequestSizeLimitMiddleware
    {
        private const long DefaultLimit = 30_000_000;
        private readonly RequestDelegate _next;
        private readonly long _limit;

        public RequestSizeLimitMiddleware(RequestDelegate next, IConfiguration configuration)
        {
            _next = next;
            _limit = configuration.GetValue<long?>("RequestSizeLimit") ?? DefaultLimit;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            if (context.Request.ContentLength > _limit)
            {
                context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge;
                return;
            }
            var feature = context.Features.Get<IHttpMaxRequestBodySizeFeature>();
            if (feature != null && !feature.IsReadOnly)
                feature.MaxRequestBodySize = _limit;
            await _next(context);
        }
    }
}
