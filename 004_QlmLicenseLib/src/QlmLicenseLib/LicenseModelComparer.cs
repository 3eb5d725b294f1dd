/*
 * Ranks boxed license-model numbers by three fixed groups rather than by numeric size. Compare
 * returns -1 whenever the first value is 1, 4 or 7 and differs from the second. Values 3, 6 and 9
 * come before 2, 5 and 8, and 2, 5 and 8 come before 0 only. Any other pair returns 1.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public class LicenseModelComparer : IComparer<object>
    {
        public int Compare(object licenseModelA, object licenseModelB)
        {
            int intResult = 1;

            try
            {
                // A boxed long is unboxed directly and anything else is unboxed as int. A boxed
                // short, a string or null therefore throws here, and the catch returns 1.
                long intLicenseModelA = (licenseModelA is long) ? (long)licenseModelA : (int)licenseModelA;
                long intLicenseModelB = (licenseModelB is long) ? (long)licenseModelB : (int)licenseModelB;

                if (intLicenseModelA == intLicenseModelB)
                {
                    return 0;
                }
                else if (intLicenseModelA == 1L ||
                         intLicenseModelA == 4L ||
                         intLicenseModelA == 7L)
                {
                    return -1;
                }
                else if (intLicenseModelA == 3L ||
                         intLicenseModelA == 6L ||
                         intLicenseModelA == 9L)
                {
                    if (intLicenseModelB == 2L ||
                        intLicenseModelB == 5L ||
                        intLicenseModelB == 8L)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else if (intLicenseModelA == 2L ||
                         intLicenseModelA == 5L ||
                         intLicenseModelA == 8L)
                {
                    // Example: Compare(5, 0) gives -1, while Compare(0, 5) falls through to the
                    // final return and gives 1.
                    if (intLicenseModelB == 0L)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            catch
            {
                return 1;
            }
            // Reached only when the first value lies outside 1 to 9, for example 0 or 10, and
            // differs from the second, so such values always compare as greater.
            return intResult;
        }
    }
}
