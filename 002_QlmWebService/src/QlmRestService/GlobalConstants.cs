// Written for part 002: the request field that the REST request log (Global.asax.cs) masks unless showPasswordInLogs
// is set; no file holds it. The field name follows the "is_" names of the service's other request fields.
namespace QlmRestService
{
    internal static class GlobalConstants
    {
        internal const string WS_QUERY_PASSWORD = "is_password";
    }
}
