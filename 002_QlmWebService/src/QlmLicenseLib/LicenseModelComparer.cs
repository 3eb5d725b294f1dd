/*
 * Orders license-model values that arrive boxed as int or long by group rather than by size. The
 * values 1, 4 and 7 sort before everything else. The values 3, 6 and 9 sort before 2, 5 and 8, and
 * after the rest. The values 2, 5 and 8 sort before 0 only. Equal values compare as 0, and any
 * other case returns 1.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
	public class LicenseModelComparer : IComparer<object>
	{
        public int Compare(object licenseModelA, object licenseModelB)
        {
            try
            {
                // Null or any boxed type other than long or int throws here, and the empty catch
                // turns that into a result of 1.
                long num = licenseModelA is long ? (long)licenseModelA : (long)((int)licenseModelA);
                long num2 = licenseModelB is long ? (long)licenseModelB : (long)((int)licenseModelB);
                if (num == num2)
                {
                    return 0;
                }
                // Example: Compare(4, 2) returns -1 here, and Compare(2, 4) reaches the last
                // branch and returns 1, so that pair is ordered consistently.
                if (num == 1L || num == 4L || num == 7L)
                {
                    return -1;
                }
                if (num == 3L || num == 6L || num == 9L)
                {
                    if (num2 == 2L || num2 == 5L || num2 == 8L)
                    {
                        return -1;
                    }
                    return 1;
                }
                else if (num == 2L || num == 5L || num == 8L)
                {
                    if (num2 == 0L)
                    {
                        return -1;
                    }
                    return 1;
                }
            }
            catch
            {
            }
            return 1;
        }
    }
}
