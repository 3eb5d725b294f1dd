namespace QlmLicenseLib
{
    /// <summary>
    /// Written from its callers (FormEncoding.AsyncSoapCaller.cs, FormEncoding.ValueFormatting.cs), no file holds it: the comparer of the form
    /// encoder's known method names. Ordinal, as FormEncoding.SoapRequests.cs builds the same set ("The match is case-sensitive").
    /// </summary>
    internal static class KnownMethodNameComparer
    {
        internal static System.StringComparer Get()
        {
            return System.StringComparer.Ordinal;
        }
    }
}
