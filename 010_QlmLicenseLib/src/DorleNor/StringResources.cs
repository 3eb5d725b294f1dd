// Stand-in for the hidden-string lookup StringResources (its decoder and data are missing): each lookup
// returns its key as text.
namespace DorleNor
{
    internal static class StringResources
    {
        public static string GetString(int ident)
        {
            return ident.ToString();
        }
    }
}
