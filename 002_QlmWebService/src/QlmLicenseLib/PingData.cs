/*
 * Groups a web service URL, a response text and a server date.
 */
using System;

namespace QlmLicenseLib
{
	public class PingData
	{
		public string webServiceUrl;

		public string response;

		public DateTime serverDate;
	}
}
