/*
 * Sends HTTP POST and GET requests configured from a QlmLicense and returns each response body as
 * text. It also holds hand-written async state machines that wrap other request calls. Each
 * request-state class gets its URL, headers, license and cancellation token through fields set
 * before the call. Post and Get share one pattern: check cancellation, build an HttpWebRequest
 * with a license-derived timeout, an optional proxy, optional credentials and headers, then read
 * the UTF-8 response. An HTTP error that carries a response is turned into a new exception whose
 * message holds the status and error body, and any other WebException is rethrown unchanged. The
 * state machines follow the async builder protocol: start the inner call, finish at once if it
 * already completed, or suspend and resume through their builder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class PostRequestState
    {
        /// <summary>
        /// Returns the response body, never null, or throws; cancellation is observed only at the
        /// start, so a token cancelled during the network call has no effect here.
        /// </summary>
        internal string Post()
        {
            Token.ThrowIfCancellationRequested();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            // The HTTP method name comes from a resource lookup rather than a literal.
            request.Method = ResourceStrings.kol(56302);
            request.ContentType = ContentType;
            // Timeout is in milliseconds; a license value of zero or below falls back to 100000 ms
            // (100 seconds), and a value of 5000 would be used as is.
            request.Timeout = LicenseTimeouts.ume(License) > 0 ? LicenseTimeouts.ume(License) : 100000;
            gts.zuf(request, gtr.zud(request));
            WebProxy webProxy = null;
            // Any exception while building the proxy sets request.Proxy to null, so the request is
            // still sent with no proxy instead of failing.
            try
            {
                // A proxy is used only when the license flag from cit.qyh is true and the proxy
                // address from cip.qxz is not empty according to StringChecks.lny.
                bool useProxy = cit.qyh(License) && !StringChecks.lny(cip.qxz(License));
                if (useProxy)
                {
                    webProxy = glh.zdi(cip.qxz(License), cir.qyd(License));
                    // Proxy credentials are attached only when a proxy user name is present; a
                    // null password or domain becomes an empty string so NetworkCredential always
                    // gets non-null parts.
                    bool hasProxyUser = !StringChecks.lny(cis.qyf(License));
                    if (hasProxyUser)
                    {
                        string proxyUser = cis.qyf(License);
                        string proxyPassword = ciq.qyb(License);
                        if (proxyPassword == null)
                        {
                            proxyPassword = string.Empty;
                        }
                        string proxyDomain = cio.qxx(License);
                        if (proxyDomain == null)
                        {
                            proxyDomain = string.Empty;
                        }
                        webProxy.Credentials = new NetworkCredential(proxyUser, proxyPassword, proxyDomain);
                    }
                    request.Proxy = webProxy;
                }
            }
            catch
            {
                request.Proxy = null;
            }
            try
            {
                // Server credentials are set only when gsq.zsb returns an object whose user name
                // is non-empty; otherwise, or if any step throws, the request goes out without
                // credentials.
                bool hasCredentials = gsq.zsb(License) != null && !StringChecks.lny(CredentialUserReader.yke(gsq.zsb(License)));
                if (hasCredentials)
                {
                    string user = CredentialUserReader.yke(gsq.zsb(License));
                    string password = CredentialPasswordReader.ykg(gsq.zsb(License));
                    if (password == null)
                    {
                        password = string.Empty;
                    }
                    string domain = CredentialDomainReader.yki(gsq.zsb(License));
                    if (domain == null)
                    {
                        domain = string.Empty;
                    }
                    request.Credentials = new NetworkCredential(user, password, domain);
                }
            }
            catch
            {
            }
            if (Headers != null)
            {
                // Headers are added one by one, so a header that throws is skipped and the
                // remaining headers are still applied.
                foreach (KeyValuePair<string, string> header in Headers)
                {
                    try
                    {
                        gtv.zul(request.Headers, header.Key, header.Value);
                    }
                    catch
                    {
                    }
                }
            }
            // A null Body sends an empty body; ContentLength counts UTF-8 bytes, not characters,
            // so the body "é" gives a length of 2.
            byte[] bytes = Encoding.UTF8.GetBytes(Body ?? string.Empty);
            request.ContentLength = bytes.Length;
            // ContentLength must be set before GetRequestStream is opened, and the whole body is
            // written before GetResponse sends the request.
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
            }
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        // A null response stream is read through Stream.Null, which yields an
                        // empty string.
                        using (StreamReader reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                        {
                            string text = reader.ReadToEnd();
                            if (text == null)
                            {
                                text = string.Empty;
                            }
                            return text;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Only failures that carry a server response, such as an HTTP error status, are
                // wrapped; those without one, such as a connection failure, reach the bare rethrow
                // below.
                if (ex.Response != null)
                {
                    using (HttpWebResponse errorResponse = (HttpWebResponse)ex.Response)
                    {
                        using (Stream errorStream = errorResponse.GetResponseStream())
                        {
                            using (StreamReader errorReader = new StreamReader(errorStream ?? Stream.Null, Encoding.UTF8))
                            {
                                string errorBody = errorReader.ReadToEnd();
                                string requestBody = Body ?? string.Empty;
                                string bodyPreview;
                                // The request body is cut to 1024 characters for the message; a
                                // 3000-character body contributes its first 1024 characters
                                // followed by a resource-provided suffix.
                                if (requestBody.Length <= 1024)
                                {
                                    bodyPreview = requestBody;
                                }
                                else
                                {
                                    bodyPreview = requestBody.Substring(0, 1024) + ResourceStrings.kol(56212);
                                }
                                // The message joins resource labels with the URL, numeric status
                                // code, status description, error body and body preview; the
                                // original WebException becomes the inner exception, and the using
                                // blocks dispose the error response as the exception leaves.
                                throw gtz.zut($"{ResourceStrings.kol(53934)}{Url}{ResourceStrings.kol(53859)}{(int)errorResponse.StatusCode}{ResourceStrings.kol(53962)}{errorResponse.StatusDescription}{ResourceStrings.kol(53952)}{errorBody}{ResourceStrings.kol(54058)}{bodyPreview}", ex);
                            }
                        }
                    }
                }
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
    }

    /// <summary>
    /// Holds the inputs for one GET call; the caller fills the public fields and then calls Get,
    /// which mirrors Post without a content type, a body or a body preview.
    /// </summary>
    internal sealed class GetRequestState
    {
        public CancellationToken Token;
        public string Url;
        public QlmLicense License;
        /// <summary>
        /// Null means no extra headers are added.
        /// </summary>
        public IDictionary<string, string> Headers;

        /// <summary>
        /// Returns the response body, never null, or throws; the proxy, credential and header rules
        /// are the same as for Post.
        /// </summary>
        internal string Get()
        {
            // Cancellation is checked only here, before the request is created.
            Token.ThrowIfCancellationRequested();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = ResourceStrings.kol(43756);
            // Zero or negative license timeouts fall back to 100000 ms, the same rule as Post.
            request.Timeout = LicenseTimeouts.ume(License) > 0 ? LicenseTimeouts.ume(License) : 100000;
            gts.zuf(request, gtr.zud(request));
            WebProxy webProxy = null;
            // Any failure while setting up the proxy leaves the request with no proxy.
            try
            {
                bool useProxy = cit.qyh(License) && !StringChecks.lny(cip.qxz(License));
                if (useProxy)
                {
                    webProxy = glh.zdi(cip.qxz(License), cir.qyd(License));
                    bool hasProxyUser = !StringChecks.lny(cis.qyf(License));
                    if (hasProxyUser)
                    {
                        string proxyUser = cis.qyf(License);
                        string proxyPassword = ciq.qyb(License);
                        if (proxyPassword == null)
                        {
                            proxyPassword = string.Empty;
                        }
                        string proxyDomain = cio.qxx(License);
                        if (proxyDomain == null)
                        {
                            proxyDomain = string.Empty;
                        }
                        webProxy.Credentials = new NetworkCredential(proxyUser, proxyPassword, proxyDomain);
                    }
                    request.Proxy = webProxy;
                }
            }
            catch
            {
                request.Proxy = null;
            }
            // Credential failures are swallowed, so the request proceeds unauthenticated.
            try
            {
                bool hasCredentials = gsq.zsb(License) != null && !StringChecks.lny(CredentialUserReader.yke(gsq.zsb(License)));
                if (hasCredentials)
                {
                    string user = CredentialUserReader.yke(gsq.zsb(License));
                    string password = CredentialPasswordReader.ykg(gsq.zsb(License));
                    if (password == null)
                    {
                        password = string.Empty;
                    }
                    string domain = CredentialDomainReader.yki(gsq.zsb(License));
                    if (domain == null)
                    {
                        domain = string.Empty;
                    }
                    request.Credentials = new NetworkCredential(user, password, domain);
                }
            }
            catch
            {
            }
            if (Headers != null)
            {
                foreach (KeyValuePair<string, string> header in Headers)
                {
                    try
                    {
                        gtv.zul(request.Headers, header.Key, header.Value);
                    }
                    catch
                    {
                    }
                }
            }
            // No request stream is opened, so GetResponse sends the GET directly.
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(responseStream ?? Stream.Null, Encoding.UTF8))
                        {
                            string text = reader.ReadToEnd();
                            if (text == null)
                            {
                                text = string.Empty;
                            }
                            return text;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    using (HttpWebResponse errorResponse = (HttpWebResponse)ex.Response)
                    {
                        using (Stream errorStream = errorResponse.GetResponseStream())
                        {
                            using (StreamReader errorReader = new StreamReader(errorStream ?? Stream.Null, Encoding.UTF8))
                            {
                                string errorBody = errorReader.ReadToEnd();
                                // Unlike the POST message, this one has no request-body preview
                                // because a GET sends no body.
                                throw gtz.zut($"{ResourceStrings.kol(48329)}{Url}{ResourceStrings.kol(41481)}{(int)errorResponse.StatusCode}{ResourceStrings.kol(42327)}{errorResponse.StatusDescription}{ResourceStrings.kol(42322)}{errorBody}", ex);
                            }
                        }
                    }
                }
                // Failures without a response are rethrown unchanged.
                throw;
            }
        }
    }

    /// <summary>
    /// Drives an async call that picks a value and awaits RequestBuilder.stz. State 0 means
    /// suspended on the awaiter, -1 means running after resume, and -2 means finished; any nonzero
    /// value on entry is treated as a first run.
    /// </summary>
    private sealed class PostAsyncStateMachine : IAsyncStateMachine
    {
        public int State;
        public AsyncTaskMethodBuilder<string> Builder;
        public QlmLicense License;
        public string Endpoint;
        /// <summary>
        /// Used in place of Value when SingletonHolder131.nij accepts Value.
        /// </summary>
        public string DefaultValue;
        public string Value;
        public IDictionary<string, object> Headers;
        public CancellationToken Token;
        /// <summary>
        /// Cleared on both completion paths so the chosen value is not kept after the task ends.
        /// </summary>
        private string resolvedValue;
        private string result;
        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            string value;
            try
            {
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter pending;
                if (State != 0)
                {
                    // If SingletonHolder131.nij(Value) is true, DefaultValue is sent; otherwise
                    // Value is sent unchanged.
                    resolvedValue = SingletonHolder131.nij(Value) ? DefaultValue : Value;
                    // ConfigureAwait(false) lets the continuation run without the captured
                    // synchronization context.
                    pending = RequestBuilder.stz(License, Endpoint, resolvedValue, Headers, Token).ConfigureAwait(false).GetAwaiter();
                    // An already finished task falls through to GetResult in the same call, with
                    // no suspension.
                    if (!pending.IsCompleted)
                    {
                        // State and awaiter are stored before the continuation is registered,
                        // because the continuation may call MoveNext again on another thread at
                        // once.
                        State = 0;
                        awaiter = pending;
                        PostAsyncStateMachine stateMachine = this;
                        Builder.AwaitUnsafeOnCompleted(ref pending, ref stateMachine);
                        return;
                    }
                }
                else
                {
                    // On resume, the awaiter field is reset to default so it holds no reference to
                    // the finished task.
                    pending = awaiter;
                    awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    State = -1;
                }
                // GetResult rethrows a faulted task's exception, which the catch below hands to
                // Builder.SetException.
                result = pending.GetResult();
                value = result;
            }
            catch (Exception exception)
            {
                // Setting -2 marks the machine finished, so a later MoveNext cannot restart the
                // work.
                State = -2;
                resolvedValue = null;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            resolvedValue = null;
            Builder.SetResult(value);
        }

        /// <summary>
        /// Left empty because the machine is a class, so the builder already holds a reference to
        /// it and has nothing to store.
        /// </summary>
        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    /// <summary>
    /// Same state protocol as PostAsyncStateMachine; it chooses a handler from ProductCode and
    /// awaits guc.zuz with it.
    /// </summary>
    private sealed class QueryProvidersStateMachine : IAsyncStateMachine
    {
        public int State;
        public AsyncTaskMethodBuilder<string> Builder;
        public QlmLicense License;
        public string ProductCode;
        public string Version;
        public IDictionary<string, object> Headers;
        public CancellationToken Token;
        private bool useProxy;
        private FormatterBase handler;
        private string result;
        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            string value;
            try
            {
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter pending;
                if (State != 0)
                {
                    // useProxy becomes true only when ProductCode is non-empty; if the check
                    // throws, it stays false.
                    useProxy = false;
                    try
                    {
                        if (!StringChecks.lny(ProductCode))
                        {
                            useProxy = true;
                        }
                    }
                    catch
                    {
                    }
                    // The false case takes the handler from gua.zuv and the true case from
                    // gub.zux, so an empty ProductCode uses the gua handler.
                    if (!useProxy)
                    {
                        handler = gua.zuv();
                    }
                    else
                    {
                        handler = gub.zux();
                    }
                    // The chosen handler, license, product code, version, headers and token are
                    // all passed through to guc.zuz.
                    pending = guc.zuz(handler, License, ProductCode, Version, Headers, Token).ConfigureAwait(false).GetAwaiter();
                    if (!pending.IsCompleted)
                    {
                        State = 0;
                        awaiter = pending;
                        QueryProvidersStateMachine stateMachine = this;
                        Builder.AwaitUnsafeOnCompleted(ref pending, ref stateMachine);
                        return;
                    }
                }
                else
                {
                    pending = awaiter;
                    awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    State = -1;
                }
                result = pending.GetResult();
                value = result;
            }
            catch (Exception exception)
            {
                // handler is cleared on failure as on success, so the finished task keeps no
                // handler alive.
                State = -2;
                handler = null;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            handler = null;
            Builder.SetResult(value);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    private sealed partial class ActivateKeyStateMachine : IAsyncStateMachine
    {
        public int State;
        public AsyncTaskMethodBuilder<string> Builder;
        public string RequestKey;
        /// <summary>
        /// Typed string-to-string, like GetRequestState.Headers, unlike the object-valued headers
        /// of the two machines above.
        /// </summary>
        public IDictionary<string, string> Headers;
        public QlmLicense License;
        public CancellationToken Cancellation;
        /// <summary>
        /// Typed as the GET request holder defined above.
        /// </summary>
        private GetRequestState Context;
        private string Result;
        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;
    }
}
