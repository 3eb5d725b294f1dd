/*
 * Public fields hold a web service URL, its response text and a server date.
 */
using System;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

public class PingData
{
   public string webServiceUrl,
      response;

   public DateTime serverDate;
}
