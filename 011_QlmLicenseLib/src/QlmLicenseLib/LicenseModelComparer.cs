/*
 * Orders license model numbers, boxed as long or int, by ranking their values in groups so that a
 * list can be sorted. Equal values compare as 0, and any value that cannot be unboxed is placed
 * after the other.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// Compare two license models
    /// </summary>
    public class LicenseModelComparer : IComparer<object>
    {
        /// <summary>
        /// Compare two license models
        /// </summary>
        /// <param name="licenseModelA"></param>
        /// <param name="licenseModelB"></param>
        /// <returns></returns>
        public int Compare(object licenseModelA, object licenseModelB)
        {
            try
            {
                // =============================================
                //    Cast to long
                // =============================================
                long licenseModelLongA;
                long licenseModelLongB;

                // Only a boxed long or a boxed int unboxes here; any other type or null throws
                // inside the try and ends in the catch, which returns 1.
                if (licenseModelA is long)
                {
                    licenseModelLongA = (long) licenseModelA;
                }
                else
                {
                    licenseModelLongA = (int) licenseModelA;
                }

                if (licenseModelB is long)
                {
                    licenseModelLongB = (long)licenseModelB;
                }
                else
                {
                    licenseModelLongB = (int)licenseModelB;
                }

                // =============================================
                //    Check value
                // =============================================
                if (licenseModelLongA == licenseModelLongB)
                {
                    return 0;
                }

                // An A of 1, 4 or 7 is always ordered first, whatever B is.
                if (licenseModelLongA == 1 || licenseModelLongA == 4 || licenseModelLongA == 7)
                {
                    return -1;
                }

                // An A of 3, 6 or 9 comes before B only when B is 2, 5 or 8; for example,
                // Compare(3, 5) returns -1.
                if (licenseModelLongA == 3 || licenseModelLongA == 6 || licenseModelLongA == 9)
                {
                    if (licenseModelLongB == 2 || licenseModelLongB == 5 || licenseModelLongB == 8)
                    {
                        return -1;
                    }

                    return 1;
                }

                // An A of 2, 5 or 8 comes after any nonzero B, so Compare(5, 3) returns 1, but it
                // comes before 0.
                if (licenseModelLongA == 2 || licenseModelLongA == 5 || licenseModelLongA == 8)
                {
                    if (licenseModelLongB != 0)
                    {
                        return 1;
                    }

                    return -1;
                }

                // Any other A, such as 0 or 10, is placed after B.
                return 1;
            }
            catch
            {
            }
            return 1;
        }
    }
}
