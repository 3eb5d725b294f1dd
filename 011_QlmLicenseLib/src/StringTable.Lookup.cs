// Stand-in for the hidden-string lookup StringTable (its decoder, StringTable.cs of this part, reads data that
// the repository does not hold and stays out of the build). Each lookup returns its key as text.
internal static partial class StringTable
{
    public static string Lookup(int ident)
    {
        return ident.ToString();
    }
}
