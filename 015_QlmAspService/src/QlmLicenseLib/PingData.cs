using System;

namespace QlmLicenseLib
{
	/// <summary>
	/// Summary description for PingData.
	/// </summary>
	public class PingData
	{
		/// <summary>
		/// The web service URL of the server that was connect to
		/// </summary>
		public string webServiceUrl;
		/// <summary>
		/// The response xml string that contains the response code of the server
		/// </summary>
		public string response;

		/// <summary>
		/// The server date / time when the server returned the ping.
		/// </summary>
		public DateTime serverDate;
	}
}
