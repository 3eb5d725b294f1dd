/*
 * Holds the details of an offline-period failure: an error message, the offline period and a
 * server error code, each in a private field exposed through a plain get/set property with no
 * checks.
 */
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        private string errorMessage;
        /// <summary>
        /// Stored as given; no unit or range is enforced here.
        /// </summary>
        private int offlinePeriod;
        private EServerErrorCode errorCode;
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }
        public int OfflinePeriod
        {
            get
            {
                return offlinePeriod;
            }
            set
            {
                offlinePeriod = value;
            }
        }
        public EServerErrorCode ErrorCode
        {
            get
            {
                return errorCode;
            }
            set
            {
                errorCode = value;
            }
        }
    }
}
