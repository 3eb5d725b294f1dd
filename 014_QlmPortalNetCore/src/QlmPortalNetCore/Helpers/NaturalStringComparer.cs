using System.Collections.Generic;

namespace QlmPortalNetCore.Helpers
{
    /// <summary>
    /// Compares strings case-insensitively, ordering runs of digits by their numeric value.
    /// </summary>
    internal sealed class NaturalStringComparer : IComparer<string>
    {
        public static readonly NaturalStringComparer Instance = new NaturalStringComparer();

        public int Compare(string? x, string? y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            int posX = 0;
            int posY = 0;

            while (posX < x.Length && posY < y.Length)
            {
                if (char.IsAsciiDigit(x[posX]) && char.IsAsciiDigit(y[posY]))
                {
                    int startX = posX;
                    int startY = posY;

                    while (posX < x.Length && char.IsAsciiDigit(x[posX]))
                        posX++;
                    while (posY < y.Length && char.IsAsciiDigit(y[posY]))
                        posY++;

                    long numberX = long.Parse(x.Substring(startX, posX - startX));
                    long numberY = long.Parse(y.Substring(startY, posY - startY));

                    int numberResult = numberX.CompareTo(numberY);
                    if (numberResult != 0)
                        return numberResult;

                    continue;
                }

                int charResult = char.ToUpperInvariant(x[posX]).CompareTo(char.ToUpperInvariant(y[posY]));
                if (charResult != 0)
                    return charResult;

                posX++;
                posY++;
            }

            return x.Length.CompareTo(y.Length);
        }
    }
}
