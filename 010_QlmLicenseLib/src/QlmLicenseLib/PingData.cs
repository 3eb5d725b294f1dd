/*
 * Holds a web service URL, its response text and a server date as public fields.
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
