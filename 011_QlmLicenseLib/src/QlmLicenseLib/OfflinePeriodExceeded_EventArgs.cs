namespace QlmLicenseLib
{
    /// <summary>
    /// Arguments returned by the OfflinePeriodExceeded_Event
    /// </summary>
    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        /// <summary>
        /// Backing field only; no validation is applied, so any string including null can be
        /// stored.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Stored as given with no range check; zero or negative values pass through unchanged.
        /// </summary>
        private int offlinePeriod;
        private EServerErrorCode errorCode;



        /// <summary>
        /// The error message returned by this event
        /// </summary>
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

        /// <summary>
        /// The period (in the unit, such as Day) for which the client was offline
        /// </summary>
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

        /// <summary>
        /// The error code returned by this event
        /// </summary>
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
