// Written for part 002: names the controllers use and no file holds, written from their use:
// the texts of the PayPal IPN controller's log (PayPalIpnRes: plain strings, the {0} where the log passes a value;
// the two header prefixes are the request headers it leaves out of the logged form) and the two static fields that
// WebServiceController's static constructor fills (klh: four hidden strings; kli: a lock object).
namespace QlmWebService.Controllers
{
    internal static class PayPalIpnRes
    {
        public const string ipn_notification_received = "PayPal IPN notification received from {RemoteIp}";
        public const string ipn_form_fields = "PayPal IPN form with {Count} fields";
        public const string ipn_no_form_post_body = "PayPal IPN request without a form body (content type {ContentType})";
        public const string ipn_processing_error = "PayPal IPN processing error";
        public const string ipn_url = "IPN URL: ";
        public const string ipn_form = "IPN form:";
        public const string user_agent_header = "User-Agent";
        public const string accept_header = "Accept";
        public const string ipn_logging_request_error = "PayPal IPN: the request could not be logged";
    }

    public partial class WebServiceController
    {
        private static string[] klh;
        private static object kli;
    }
}
