namespace QlmLicenseLib {
    using System;
    
    
    /// <summary>
    /// Data passed from a QlmServer ping
    /// </summary>
    public class PingData
    {
        /// <summary>
        /// The WebService that was pinged
        /// </summary>
        public string webServiceUrl;

        /// <summary>
        /// Returns 'Ok', or <ErrorResponse> if an error occured
        /// </summary>
        public string response;

        /// <summary>
        /// Returns the date and time of the server to which you are connected
        /// </summary>
        public DateTime serverDate;
    }
}
