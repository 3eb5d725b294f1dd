/*
 * Reads the X-QLM request headers into one object and can apply the requested culture to the
 * current thread. QlmContext builds it through FromHttpContext and then calls ApplyCulture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Http;

namespace QlmServerHelper
{
    /// <summary>Per-request values read from X-QLM-* headers.</summary>
    public class QlmRequestContext
    {
        public string CultureName { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public int UtcOffset { get; set; }

        public string ClientVersion { get; set; }

        public string EncKeyHint { get; set; }

        public static QlmRequestContext FromHttpContext(HttpContext context)
        {
            // A null context gives an empty object, with every string null and UtcOffset 0.
            if (context == null)
                return new QlmRequestContext();
            var h = context.Request.Headers;
            // Only the first value of each header is kept, and a missing header leaves its
            // property null.
            var ctx = new QlmRequestContext
            {
                CultureName = h["X-QLM-Culture"].FirstOrDefault(),
                User = h["X-QLM-User"].FirstOrDefault(),
                Password = h["X-QLM-Password"].FirstOrDefault(),
                ClientVersion = h["X-QLM-Client-Version"].FirstOrDefault(),
                EncKeyHint = h["X-QLM-EncKeyHint"].FirstOrDefault(),
            };
            // A missing or non-numeric offset leaves UtcOffset at 0.
            if (int.TryParse(h["X-QLM-UtcOffset"].FirstOrDefault(), out var tz))
                ctx.UtcOffset = tz;

            return ctx;
        }

        public void ApplyCulture()
        {
            if (string.IsNullOrEmpty(CultureName))
                return;
            // An unknown culture name makes the CultureInfo constructor throw; the catch leaves
            // the current culture unchanged.
            try
            {
                var ci = new CultureInfo(CultureName);
                CultureInfo.CurrentCulture = ci;
                CultureInfo.CurrentUICulture = ci;
                Thread.CurrentThread.CurrentCulture = ci;
            }
            catch
            {
                // Ignore invalid culture names
            }
        }
    }
}
