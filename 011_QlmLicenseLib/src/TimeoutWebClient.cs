/*
 * A WebClient whose requests use a configurable timeout in milliseconds, 5000 by default, set on
 * each request the base class creates.
 */
#pragma warning disable CA1416
using System;
using System.Diagnostics;
using System.Net;

internal class TimeoutWebClient : WebClient
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int timeout = 5000;

    public int Timeout
    {
        get { return timeout; }
        set { timeout = value; }
    }

    protected override WebRequest GetWebRequest(Uri address)
    {
        WebRequest? request;

        request = base.GetWebRequest(address);

        // The timeout is set only when the base class returns a request.
        if (request != null)
        {
            request.Timeout = Timeout;
        }

        return request;
    }
}

#pragma warning restore CA1416
