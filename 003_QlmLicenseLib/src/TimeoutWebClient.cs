using System;
using System.Net;

/// <summary>
/// WebClient exposes no timeout of its own, so each request it creates gets this value in
/// milliseconds.
/// </summary>
class TimeoutWebClient: WebClient {
	int _timeout = 5000;

	public int TimeoutMilliseconds {
		get{ return _timeout; }
		set{ _timeout = value; }
		}

	// Overriding the WebClient.GetWebRequest(Uri) method and setting its Timeout property
	protected override WebRequest GetWebRequest(Uri address) {
		WebRequest request = base.GetWebRequest(address);
		// The base may return no request; the null check passes that through without setting a
		// timeout.
		if(request != null) {
			request.Timeout = TimeoutMilliseconds;
			}
		return request;
		}
	}
