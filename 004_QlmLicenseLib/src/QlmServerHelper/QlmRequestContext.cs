using System;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace QlmServerHelper
{
    /// <summary>
    /// Encapsulates per-request settings (culture, enc key hint, client version)
    /// without mutating shared HttpContext.Session.
    ///
    /// Populated from HTTP headers on each request:
    ///   X-QLM-Culture          - e.g. "de-DE"
    ///   X-QLM-User             - authenticated username
    ///   X-QLM-Password         - password of the caller
    ///   X-QLM-Client-Version   - QLM client version string
    ///   X-QLM-EncKeyHint       - encryption key hint
    ///   X-QLM-UtcOffset        - client UTC offset in minutes
    /// </summary>
    public class QlmRequestContext
    {
        public string CultureName { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int UtcOffset { get; set; } = 0;
        public string ClientVersion { get; set; }
        public string EncKeyHint { get; set; }

        /// <summary>
        /// Builds a QlmRequestContext from the current HTTP request headers.
        /// Falls back to empty/default values when not present.
        /// </summary>
        public static QlmRequestContext FromHttpContext(HttpContext context)
        {
            if (context == null)
                return new QlmRequestContext();

            var headers = context.Request.Headers;
            var ctx = new QlmRequestContext
            {
                CultureName = headers["X-QLM-Culture"].FirstOrDefault(),
                User = headers["X-QLM-User"].FirstOrDefault(),
                Password = headers["X-QLM-Password"].FirstOrDefault(),
                ClientVersion = headers["X-QLM-Client-Version"].FirstOrDefault(),
                EncKeyHint = headers["X-QLM-EncKeyHint"].FirstOrDefault()
            };

            // A missing or non-numeric offset keeps the default of 0.
            if (int.TryParse(headers["X-QLM-UtcOffset"].FirstOrDefault(), out int offset))
                ctx.UtcOffset = offset;

            return ctx;
        }

        /// <summary>
        /// Applies the culture to the current thread for the duration of the request.
        /// </summary>
        public void ApplyCulture()
        {
            if (!string.IsNullOrEmpty(CultureName))
            {
                try
                {
                    var culture = new System.Globalization.CultureInfo(CultureName);
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    System.Globalization.CultureInfo.CurrentCulture = culture;
                    System.Globalization.CultureInfo.CurrentUICulture = culture;
                }
                catch { }
            }
        }
    }
}
