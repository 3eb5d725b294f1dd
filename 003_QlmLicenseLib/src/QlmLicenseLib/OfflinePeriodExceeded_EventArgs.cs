/*
 * Holds an error message, an int offline period and a server error code as read-write properties,
 * implementing IOfflinePeriodExceeded_EventArgs so handlers can read whatever the raiser assigned.
 */
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        private string errorMessage;
        private int offlinePeriod;
        private EServerErrorCode errorCode;

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public int OfflinePeriod
        {
            get { return offlinePeriod; }
            set { offlinePeriod = value; }
        }

        public EServerErrorCode ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
    }
}
