using System;
using System.Net;

/// <summary>
/// Helper class to fix the WebClient omission of not supporting Timeout.
/// </summary>
class TimeoutWebClient : WebClient
{
    /// <summary>
    /// Timeout in milliseconds, default = 5000 msec
    /// </summary>
    public int TimeoutMilliseconds { get; set; } = 5000;
    protected override WebRequest GetWebRequest(Uri address)
    {
        WebRequest request = base.GetWebRequest(address);

        // The base call may return null. Otherwise every request this client creates gets the
        // timeout.
        if (request != null)
            request.Timeout = TimeoutMilliseconds;

        return request;
    }
}
