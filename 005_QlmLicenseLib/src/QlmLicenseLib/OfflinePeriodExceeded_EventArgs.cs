namespace QlmLicenseLib
{
    /// <summary>
    /// Event arguments which are sent back to the host application when the
    /// offline period has been exceeded.
    /// </summary>
    public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
    {
        private string _sMsg;
        private int _iTimeOut;
        private EServerErrorCode _iErrorCode;

        /// <summary>
        /// Unset, ErrorMessage is null and ErrorCode is default(EServerErrorCode); no setter
        /// validates.
        /// </summary>
        public string ErrorMessage
        {
            get { return _sMsg; }
            set { _sMsg = value; }
        }

        /// <summary>
        /// The offline period.
        /// </summary>
        public int OfflinePeriod
        {
            // OfflinePeriod is stored in _iTimeOut, so the host receives whatever value the raiser
            // assigned.
            get { return _iTimeOut; }
            set { _iTimeOut = value; }
        }

        public EServerErrorCode ErrorCode
        {
            get { return _iErrorCode; }
            set { _iErrorCode = value; }
        }
    }
}
