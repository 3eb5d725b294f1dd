using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Http;

namespace QlmServerHelper
{
    /// <summary>
    /// Per-request context holding culture and authentication information
    /// sent by the QLM client via HTTP headers.
    /// </summary>
    public class QlmRequestContext
    {
        /// <summary>Culture name sent by the client, e.g. "fi-FI", "en-US", "de-DE".</summary>
        public string CultureName { get; set; }

        /// <summary>Username for QLM portal authentication.</summary>
        public string User { get; set; }

        /// <summary>Password for QLM portal authentication.</summary>
        public string Password { get; set; }

        /// <summary>UTC offset in minutes.</summary>
        public int UtcOffset { get; set; }

        /// <summary>Client/API version string.</summary>
        public string ClientVersion { get; set; }

        /// <summary>Encryption key hint.</summary>
        public string EncKeyHint { get; set; }

        /// <summary>
        /// Builds a <see cref="QlmRequestContext"/> from QLM-* HTTP headers
        /// already present in <paramref name="context"/>.
        /// </summary>
        public static QlmRequestContext FromHttpContext(HttpContext context)
        {
            // A null context gives an empty context: nulls, and a UtcOffset of 0.
            if (context == null)
                return new QlmRequestContext();

            var h = context.Request.Headers;

            var ctx = new QlmRequestContext
            {
                CultureName   = h["X-QLM-Culture"].FirstOrDefault(),
                User          = h["X-QLM-User"].FirstOrDefault(),
                Password      = h["X-QLM-Password"].FirstOrDefault(),
                ClientVersion = h["X-QLM-Client-Version"].FirstOrDefault(),
                EncKeyHint    = h["X-QLM-EncKeyHint"].FirstOrDefault()
            };

            var utcOffsetStr = h["X-QLM-UtcOffset"].FirstOrDefault();
            // A missing or non-integer offset leaves UtcOffset at 0, the same as UTC.
            if (int.TryParse(utcOffsetStr, out int offset))
                ctx.UtcOffset = offset;

            return ctx;
        }

        /// <summary>
        /// Applies <see cref="CultureName"/> to the current thread so that
        /// all downstream date/number formatting respects the client's locale.
        /// </summary>
        public void ApplyCulture()
        {
            if (string.IsNullOrEmpty(CultureName))
                return;

            try
            {
                // Names that are not known cultures make CultureInfo throw. The exception is
                // swallowed and the culture is left unchanged.
                var ci = new CultureInfo(CultureName);
                // Sets both the formatting culture and the UI culture.
                CultureInfo.CurrentCulture    = ci;
                CultureInfo.CurrentUICulture  = ci;
                Thread.CurrentThread.CurrentCulture   = ci;
            }
            catch { /* ignore invalid culture names */ }
        }
    }
}
