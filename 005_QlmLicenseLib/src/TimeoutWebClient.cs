/*
 * WebClient subclass that applies a configurable timeout, in milliseconds, to each request it
 * creates.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using QlmLicenseLib;

internal class TimeoutWebClient : WebClient
{
    public int TimeoutMs
    {
        get
        {
            return timeout;
        }
        set
        {
            timeout = value;
        }
    }

    /// <summary>
    /// Holds 5000 ms until TimeoutMs is set.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int timeout = 5000;
    

    protected override WebRequest GetWebRequest(Uri uri)
    {
        WebRequest webRequest = base.GetWebRequest(uri);
        if (webRequest != null)
        {
            // Set on each request WebClient builds, so a changed TimeoutMs affects later
            // downloads.
            webRequest.Timeout = timeout;
        }
        return webRequest;
    }
}
