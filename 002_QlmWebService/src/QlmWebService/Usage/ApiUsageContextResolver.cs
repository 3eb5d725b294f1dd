using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Options;

namespace QlmWebService.Usage
{
    public sealed class ApiUsageContextResolver
    {
        private readonly ApiUsageOptions _options;

        public ApiUsageContextResolver(IOptions<ApiUsageOptions> options)
        {
            _options = options.Value;
        }

        /// <summary>
        /// Precedence: the segment just before the first known API segment, then the first segment
        /// when no API segment exists, then the configured default, then the host (only when an API
        /// segment was seen), then the unknown-customer value.
        /// </summary>
        public string ResolveCustomer(HttpRequest request)
        {
            // The site is already a customer segment (e.g. /<customer>/qlmlicense/v3)
            // which distinguishes customers even though the host is always the same.
            // The segment immediately before any well-known API segment is the customer.
            string[] segments = GetSegments(request.PathBase, request.Path);

            bool sawApiSegment = false;
            for (int i = 0; i < segments.Length; i++)
            {
                if (!IsNonCustomerSegment(segments[i]))
                {
                    continue;
                }

                sawApiSegment = true;
                // A leading API segment, or two adjacent API segments, yields no customer here;
                // scanning stops after the first API segment either way.
                if (i > 0 && !IsNonCustomerSegment(segments[i - 1]))
                {
                    return segments[i - 1];
                }

                // Only the first API segment is considered, so a later API segment never supplies
                // a customer.
                break;
            }

            // No well-known API segment at all (bare host, root path, some .asmx
            // endpoints). A first non-empty segment is then a genuine customer
            // token — also the robust fallback for unknown path shapes.
            // Custom site names that are not on the exclusion list go here too.
            if (!sawApiSegment && segments.Length > 0 && !IsNonCustomerSegment(segments[0]))
            {
                return segments[0];
            }

            // No customer segment found: fall back to the configured default customer.
            if (!string.IsNullOrEmpty(_options.DefaultCustomer))
            {
                return _options.DefaultCustomer;
            }

            if (sawApiSegment)
            {
                string host = request.Host.Host;
                if (!string.IsNullOrEmpty(host))
                {
                    return host;
                }
            }

            return _options.UnknownCustomer;
        }

        public string ResolveOperation(HttpContext context)
        {
            RouteValueDictionary values = context.Request.RouteValues;
            // Route values win over the SOAP header and the path, so MVC requests always report
            // their action, or the controller when no action is routed.
            if (values.TryGetValue("action", out object? action) &&
                action is string actionName &&
                !string.IsNullOrEmpty(actionName))
            {
                return actionName;
            }

            if (values.TryGetValue("controller", out object? controller) &&
                controller is string controllerName &&
                !string.IsNullOrEmpty(controllerName))
            {
                return controllerName;
            }

            string soapAction = context.Request.Headers["SOAPAction"].ToString();
            if (!string.IsNullOrWhiteSpace(soapAction))
            {
                string value = soapAction.Trim('"', ' ');
                int slash = value.LastIndexOf('/');
                return slash >= 0 && slash < value.Length - 1
                    ? value[(slash + 1)..]
                    : value;
            }

            // May return null when the path is empty or consists only of slashes.
            return LastSegment(context.Request.Path);
        }

        private bool IsNonCustomerSegment(string segment) =>
            _options.NonCustomerSegments.Any(s =>
                string.Equals(s, segment, StringComparison.OrdinalIgnoreCase));

        private static string[] GetSegments(PathString pathBase, PathString path)
        {
            // Path base and path are joined before splitting so a customer segment held in the
            // path base is still found.
            string value = (pathBase.HasValue ? pathBase.Value : string.Empty) +
                           (path.HasValue ? path.Value : string.Empty);

            return string.IsNullOrEmpty(value)
                ? Array.Empty<string>()
                : value.Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        private static string? LastSegment(PathString path)
        {
            if (!path.HasValue)
            {
                return null;
            }

            string[] segments = path.Value!.Split('/', StringSplitOptions.RemoveEmptyEntries);
            return segments.Length == 0 ? null : segments[^1];
        }
    }
}
