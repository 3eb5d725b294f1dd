using System.Globalization;

// Written from its callers (QlmWebServiceHelper's SQL date helpers), which no file of the code base holds.
namespace QlmWebService
{
    internal static class DateTimeFormatInfoExtensions
    {
        // Takes the server's SQL date pattern as the format's date pattern, as QlmLicenseServiceRest.HttpContext.cs does by hand.
        internal static void SetCastConvert(this DateTimeFormatInfo fmt, string pattern)
        {
            fmt.ShortDatePattern = pattern;
        }
    }
}
