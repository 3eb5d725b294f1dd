/*
 * Carries an error message, an offline period value and a server error code for the
 * IOfflinePeriodExceeded_EventArgs contract, as plain settable properties that store any value
 * given, without checks.
 */
namespace QlmLicenseLib
{
	public class OfflinePeriodExceeded_EventArgs : IOfflinePeriodExceeded_EventArgs
	{
		private string _errorMessage;

		private int _offlinePeriod;

		private EServerErrorCode _errorCode;

		public string ErrorMessage
		{
			get
			{
				return _errorMessage;
			}
			set
			{
				_errorMessage = value;
			}
		}

		public int OfflinePeriod
		{
			get
			{
				return _offlinePeriod;
			}
			set
			{
				_offlinePeriod = value;
			}
		}

		public EServerErrorCode ErrorCode
		{
			get
			{
				return _errorCode;
			}
			set
			{
				_errorCode = value;
			}
		}
	}
}
