// Part 003's piece of the hidden-string lookup stand-in StringTable (its decoder and data are missing): the
// lookup that part 003 calls returns its key as text. The diagnostics window (QlmDiagTool) reaches it too.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QlmDiagTool")]

internal static partial class StringTable
{
    public static string Get(int ident)
    {
        return ident.ToString();
    }
}
