// Written for the build: QlmLicenseLib.LicenseWebClient, the administration client of the licence server
// that part 015's agent calls (ScheduledTasksMgr's daily purge, QlmDataConnection), written from its callers: a
// QlmLicense that talks to the server whose URL it is given, through the built QlmLicense/QlmLicenseWebServiceExtensions
// operations: the server's time comes from its Ping reply. The licence server has no operation that runs SQL:
// ExecuteSql reports the failure the way its caller handles one (false and a message), so the daily purge logs a
// warning for each profile.
using System;

namespace QlmLicenseLib
{
	public class LicenseWebClient : QlmLicense
	{
		/// <summary>The URL of the licence server this client talks to.</summary>
		public string LicenseServerUrl { get; set; }

		/// <summary>Gets the server's time from its Ping reply; false (and the reply as message) when it does not answer.</summary>
		public bool GetServerTime(string url, ref string message, ref DateTime serverTime)
		{
			bool answered = Ping(String.IsNullOrEmpty(url) ? LicenseServerUrl : url, out string response, out DateTime serverDate);
			message = response;
			if (answered)
			{
				serverTime = serverDate;
			}
			return answered;
		}

		/// <summary>Runs a SQL statement on the server; the server has no such operation, so this reports the failure.</summary>
		public bool ExecuteSql(string url, string sql, ref string response)
		{
			response = String.Format("The license server {0} has no operation that runs SQL.",
				String.IsNullOrEmpty(url) ? LicenseServerUrl : url);
			return false;
		}
	}
}
