using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Plain holder with public fields. Nothing here fills or checks them.
    /// </summary>
    public class PingData
    {
        public string webServiceUrl;        // web service URL
        public string response;				// Ping response
        public DateTime serverDate;         // Server Date
    }
}
