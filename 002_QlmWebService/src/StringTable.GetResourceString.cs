// Part 002's piece of the hidden-string lookup stand-in StringTable (its decoder and data are missing): the lookup
// that part 002 calls returns its key as text. The server assemblies reach this one stand-in.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmServer")]
[assembly: InternalsVisibleTo("QlmWebService")]

internal static partial class StringTable
{
    public static string GetResourceString(int ident)
    {
        return ident.ToString();
    }
}
