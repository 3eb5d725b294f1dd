using System.IO.Compression;

using QlmLicenseLib.BroadcastServiceReference;
using QlmLicenseLib.AnalyticsService;
using System.Collections.Generic;


namespace QlmLicenseLib
{
    /// <summary>
    /// Represents the information passed in the BroadcastService.OfflinePeriodExceeded_EventHandler event.
    /// </summary>
    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        private string                          errorMessage;
        private int                             offlinePeriod;
        private EServerErrorCode                errorCode;

        /// <summary>
        /// Get the server error message.
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        /// Get the specified offline deadline in seconds.
        /// </summary>
        public int OfflinePeriod
        {
            get { return offlinePeriod; }
            set { offlinePeriod = value; }
        }

        /// <summary>
        /// Get the server error code.
        /// </summary>
        public EServerErrorCode ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
    }

    /// <summary>
    /// Provides a custom IComparer so that licenses can be sorted by license model.
    /// </summary>
    public class LicenseModelComparer : IComparer<object>
    {
        /// <summary>
        /// Compares licenses according to their license model.
        /// </summary>
        /// <param name="licenseModelA">license model of the first license</param>
        /// <param name="licenseModelB">license model of the second license</param>
        /// <returns></returns>
        public int Compare(object licenseModelA, object licenseModelB)
        {
            long                        intLicenseModelA;
            long                        intLicenseModelB;

            try
            {
                // Only boxed long or int are accepted; any other type or null throws here and
                // lands in the catch, giving 1.
                if (licenseModelA is long) { intLicenseModelA = (long) licenseModelA; } else { intLicenseModelA = (int) licenseModelA; }
                if (licenseModelB is long) { intLicenseModelB = (long) licenseModelB; } else { intLicenseModelB = (int) licenseModelB; }

                // Equal models compare as 0 before any group check, so two 4s are equal but 1 and
                // 4 are not.
                if (intLicenseModelA == intLicenseModelB)
                {
                    return 0;
                }
                // Models 1, 4 and 7 sort ahead of every different model, regardless of what B is.
                if (intLicenseModelA == 1 ||
                    intLicenseModelA == 4 ||
                    intLicenseModelA == 7)
                {
                    return -1;
                }
                if (intLicenseModelA == 3 ||
                    intLicenseModelA == 6 ||
                    intLicenseModelA == 9)
                {
                    // Models 3, 6 and 9 come before 2, 5 and 8 but after everything else,
                    // including 0.
                    if (intLicenseModelB == 2 ||
                        intLicenseModelB == 5 ||
                        intLicenseModelB == 8)
                    {
                        return -1;
                    }
                    return 1;
                }
                if (intLicenseModelA == 2 ||
                    intLicenseModelA == 5 ||
                    intLicenseModelA == 8)
                {
                    // Models 2, 5 and 8 come before model 0 only; against any other model they
                    // sort later.
                    if (intLicenseModelB == 0)
                    {
                        return -1;
                    }
                    return 1;
                }
            }
            catch
            {
            }
            // Reached for model 0, for any model outside 1 to 9, and after a failed unboxing, so A
            // sorts after B.
            return 1;
        }
    }
}
