using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Http;

namespace QlmServerHelper;

/// <summary>
/// Holds per-request context derived from HTTP headers.
/// </summary>
public class QlmRequestContext
{
    public string CultureName { get; set; }
    public string User { get; set; }
    public string Password { get; set; }
    public int UtcOffset { get; set; }
    public string ClientVersion { get; set; }
    public string EncKeyHint { get; set; }

    /// <summary>
    /// A null context gives an empty instance with every field null and UtcOffset set to 0.
    /// </summary>
    public static QlmRequestContext FromHttpContext(HttpContext context)
    {
        if (context is null)
        {
            return new QlmRequestContext();
        }

        var headers = context.Request.Headers;
        var ctx = new QlmRequestContext
        {
            CultureName = headers["X-QLM-Culture"].FirstOrDefault(),
            User = headers["X-QLM-User"].FirstOrDefault(),
            Password = headers["X-QLM-Password"].FirstOrDefault(),
            ClientVersion = headers["X-QLM-Client-Version"].FirstOrDefault(),
            EncKeyHint = headers["X-QLM-EncKeyHint"].FirstOrDefault(),
        };

        // A missing or non-numeric X-QLM-UtcOffset leaves UtcOffset at 0.
        if (int.TryParse(headers["X-QLM-UtcOffset"].FirstOrDefault(), out int utcOffset))
        {
            ctx.UtcOffset = utcOffset;
        }

        return ctx;
    }

    /// <summary>
    /// Sets the request's formatting and UI culture (as the other parts' copies do: the process-wide
    /// defaults were kept by every later request without the header). An unknown culture name is ignored.
    /// </summary>
    public void ApplyCulture()
    {
        if (!string.IsNullOrEmpty(CultureName))
        {
            try
            {
                var ci = new CultureInfo(CultureName);
                CultureInfo.CurrentUICulture = ci;
                Thread.CurrentThread.CurrentCulture = ci;
            }
            catch
            {
            }
        }
    }
}
