using System;
using System.Collections;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// Orders boxed license model ids so that preferred contract types sort first, by returning
    /// negative when the first model should come before the second.
    /// </summary>
    public class LicenseModelComparer : System.Collections.Generic.IComparer<object>
    {
        /// <summary>
        /// Compares two license contracts based soley on the license model id.
        /// </summary>
        public int Compare(object licenseModelA, object licenseModelB)
        {
            // A null or any boxed type other than long or int makes a cast throw, and the catch
            // then ranks the first model after the second.
            try
            {
                // Boxed int ids are widened to long so int and long inputs compare alike.
                long iA, iB;

                if (licenseModelA is long)
                {
                    iA = (long)licenseModelA;
                }
                else
                {
                    iA = (int)licenseModelA;
                }

                if (licenseModelB is long)
                {
                    iB = (long)licenseModelB;
                }
                else
                {
                    iB = (int)licenseModelB;
                }

                // identical model types are equal
                if (iA == iB)
                    return 0;

                /* Node locked, offline floating and single use checked out take priority */
                if (iA == 1 || iA == 4 || iA == 7)
                    return -1;

                /* Unlimited and unlocked license models should be last */
                if (iA == 3 || iA == 6 || iA == 9)
                {
                    /* But not over the other 3 more preferential license types */
                    if (iB == 2 || iB == 5 || iB == 8)
                        return -1;
                    else
                        return 1;
                }

                /* Online floating and concurrent are preferred only over model 0 */
                if (iA == 2 || iA == 5 || iA == 8)
                {
                    // Model 2 against model 0 gives -1, while model 2 against model 3 falls
                    // through to 1.
                    if (iB == 0)
                        return -1;
                }

                // Model 0 and any unlisted id rank after every different model.
                return 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }
}
