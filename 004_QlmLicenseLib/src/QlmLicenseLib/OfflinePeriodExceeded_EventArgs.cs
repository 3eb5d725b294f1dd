/*
 * Carries an error message, an offline period count and a server error code as a plain mutable
 * IOfflinePeriodExceeded_EventArgs, each property backed by its own field.
 */
namespace QlmLicenseLib
{
    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        private string errorMessage;
        private int offlinePeriod;
        private EServerErrorCode errorCode;

        public string ErrorMessage { get => errorMessage; set => errorMessage = value; }
        public int OfflinePeriod { get => offlinePeriod; set => offlinePeriod = value; }
        public EServerErrorCode ErrorCode { get => errorCode; set => errorCode = value; }
    }
}
