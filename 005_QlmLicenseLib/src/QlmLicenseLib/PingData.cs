using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// A serializable class which contains information about the returned ping response.
    /// </summary>
    public class PingData
    {
        /// <summary>
        /// The webServiceUrl ping was sent to.
        /// </summary>
        public string webServiceUrl;
        /// <summary>
        /// The response of the call.
        /// </summary>
        public string response;
        /// <summary>
        /// The server date of the server.
        /// </summary>
        public DateTime serverDate;
    }
}
