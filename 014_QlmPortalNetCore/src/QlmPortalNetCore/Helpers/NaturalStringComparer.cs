/*
 * Orders strings naturally: nulls sort first, other characters compare case-insensitively by
 * upper-cased character code, and each pair of aligned digit runs compares as whole numbers
 * through CompareDigitRuns, so "file9" sorts before "file10".
 */
using System.Collections.Generic;

namespace QlmPortalNetCore.Helpers
{
    /// <summary>
    /// Compares strings case-insensitively, ordering runs of digits by their numeric value.
    /// </summary>
    internal sealed class NaturalStringComparer : IComparer<string>
    {
        /// <summary>
        /// The comparer keeps no state, so this one shared object serves every caller.
        /// </summary>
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

                    // Runs of equal value but different zero padding, such as "007" and "7", tie
                    // here, and the scan moves on past both runs.
                    int numberResult = CompareDigitRuns(x, startX, posX, y, startY, posY);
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

            // This is reached only when every aligned part tied, so length decides: "a007" against
            // "a7" gives 4 against 2, which is positive.
            return x.Length.CompareTo(y.Length);
        }

        private static int CompareDigitRuns(string x, int startX, int endX, string y, int startY, int endY)
        {
            while (startX < endX && char.GetNumericValue(x[startX]) == 0)
                startX++;
            while (startY < endY && char.GetNumericValue(y[startY]) == 0)
                startY++;

            // Once leading zeros are skipped, a longer run is a larger number; no integer is
            // built, so long runs cannot overflow.
            int lengthResult = (endX - startX).CompareTo(endY - startY);
            if (lengthResult != 0)
                return lengthResult;

            // With equal lengths, the first differing digit decides, as in "123" against "129".
            for (; startX < endX; startX++, startY++)
            {
                int digitResult = char.GetNumericValue(x[startX]).CompareTo(char.GetNumericValue(y[startY]));
                if (digitResult != 0)
                    return digitResult;
            }

            return 0;
        }
    }
}
