// Stand-in for the hidden-string lookup StringResources (its decoder and data are missing): each lookup
// returns its key as text. Global namespace, built in QlmLicenseLib: part 010's library files (DorveTo, IsUtils,
// QlmLicenseLib) and its controls (DorleNor, which sees the library's internals) call it.
internal static class StringResources
{
    public static string GetString(int ident)
    {
        return ident.ToString();
    }
}
