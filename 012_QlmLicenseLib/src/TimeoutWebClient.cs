/*
 * WebClient subclass whose requests come from RequestFactory; when one is created, ProxyAssigner
 * gives it the proxy from ProxyProvider. It also holds a settable timeout value that starts at
 * 5000.
 */
using System;
using System.Windows.Forms;

internal class TimeoutWebClient : System.Net.WebClient
{

    public int TimeoutMilliseconds
    {
        get
        {
            return timeoutMilliseconds;
        }
        set
        {
            timeoutMilliseconds = value;
        }
    }

    protected override System.Net.WebRequest GetWebRequest(System.Uri address)
    {
        System.Net.WebRequest request = RequestFactory.amov(this, address);
        if (request != null)
        {
            ProxyAssigner.amoz(request, ProxyProvider.amox(this));
        }

        return request;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int timeoutMilliseconds = 5000;
}
