// Stand-in for the hidden-string lookup I (its class and data are not in the repository), as the MFA code page
// calls it: I.L(key) returns its key.
namespace QlmPortalNetCore
{
    internal static class I
    {
        public static string L(string key) => key;
    }
}
