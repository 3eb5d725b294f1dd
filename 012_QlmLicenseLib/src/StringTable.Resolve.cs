// Part 012's piece of the hidden-string lookup stand-in StringTable (its decoder and data are missing): the
// lookup that part 012 calls returns its key as text. The network tester (NetworkTester) reaches it too.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NetworkTester")]

internal static partial class StringTable
{
    public static string Resolve(int ident)
    {
        return ident.ToString();
    }
}
