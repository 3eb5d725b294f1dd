using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Holds the result of one background server ping, with the date the server reported.
    /// </summary>
    public class PingData
    {
        public string webServiceUrl;    // background web service url used for the ping.
        public string response;         // result that was returned by the background web server.
        public DateTime serverDate;
    }
}
