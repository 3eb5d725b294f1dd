// Part 015's piece of the hidden-string lookup stand-in StringTable (its decoder and data are missing): the lookup
// that part 015's CodeGenerator calls as StringTable.GetString returns its key as text. The agent (QlmAgentSvc) reaches
// it through InternalsVisibleTo (015 QlmLicenseLib/AssemblyInfo.Agent.cs).
using System.Globalization;

internal static partial class StringTable
{
    public static string GetString(int ident)
    {
        return ident.ToString(CultureInfo.InvariantCulture);
    }
}
