/*
 * Bundles a web service URL, its response text and the server's date as public fields.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public class PingData
    {
        public string webServiceUrl;
        public string response;
        public DateTime serverDate;
    }
}
