// Part 013's piece of the hidden-string lookup stand-in StringTable (its decoder and data are missing): the lookup
// that part 013 calls as StringTable.uza returns its key as text. The file signer (QlmSignFile) reaches this one
// stand-in.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmSignFile")]

internal static partial class StringTable
{
    public static string uza(int ident)
    {
        return ident.ToString();
    }
}
