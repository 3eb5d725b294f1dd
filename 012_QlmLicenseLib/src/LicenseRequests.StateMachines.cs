/*
 * Defines a request contract and five hand-driven async state machines that turn license and
 * analytics requests into Task<string> or Task<bool> results. Each machine is started by its
 * builder and runs MoveNext until it meets an unfinished awaiter. It then saves that awaiter and a
 * state number, and the builder re-enters it when the awaiter completes. State -1 means running or
 * not yet started, 0 to 2 mean suspended at a particular await, and -2 means finished. Four
 * machines forward one call each, to a send helper, a session, or an owner object run on the
 * thread pool. The fifth probes a base URL's candidate endpoints with GET and POST until one
 * answers with recognised content.
 */
#pragma warning disable CS8625
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal static partial class LicenseRequests
{
    /// <summary>
    /// Contract shared by the session types. Each request can be sent asynchronously with a
    /// cancellation token or synchronously with an integer timeout, with or without a license
    /// object, and every form returns the response as a string.
    /// </summary>
    internal interface LicenseRequestBase
    {
        Task<string> SendRequestAsync(QlmLicense license, string formName, string serialNumber, IDictionary<string, object> customColValues, CancellationToken cancellationToken);

        string SendRequest(QlmLicense license, string formName, string serialNumber, IDictionary<string, object> customColValues, int timeout);

        Task<string> SendRequestAsync(string formName, string serialNumber, IDictionary<string, object> customColValues, CancellationToken cancellationToken);

        string SendRequest(string formName, string serialNumber, IDictionary<string, object> customColValues, int timeout);
    }

    private sealed partial class LicenseStringRequest : IAsyncStateMachine
    {
        /// <summary>
        /// First entry (state -1) picks the target and starts the send; a later entry (state 0)
        /// resumes from the saved awaiter. Either way the response string or the exception ends up
        /// on the builder, and State becomes -2.
        /// </summary>
        void IAsyncStateMachine.MoveNext()
        {
            // The local copy drives branching; the State field is written only where a suspension
            // or completion must be visible to the next MoveNext call.
            int state = State;
            string result;
            try
            {
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                if (state != 0)
                {
                    // A blank preferred value falls back to the default, so the send always
                    // receives one of the two; for example, a blank preferred value with default D
                    // sends D.
                    FirstUrl = BlankChecks.IsBlank(PreferredValue) ? DefaultValue : PreferredValue;
                    // ConfigureAwait(false) lets the continuation run without returning to the
                    // caller's synchronization context.
                    awaiter = AnalyticsRequestBuilder.SendAsync(License, RequestPath, FirstUrl, Parameters, CancelToken).ConfigureAwait(false).GetAwaiter();
                    // When the task has already finished, execution falls through to GetResult
                    // synchronously without suspending.
                    if (!awaiter.IsCompleted)
                    {
                        // State and awaiter are stored before scheduling because the builder may
                        // call MoveNext again, possibly on another thread, as soon as the task
                        // completes, and that call reads both fields.
                        State = state = 0;
                        Awaiter = awaiter;
                        LicenseStringRequest machine = this;
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                        return;
                    }
                }
                else
                {
                    awaiter = Awaiter;
                    // Resetting the field drops the reference to the completed task.
                    Awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    State = state = -1;
                }
                // GetResult rethrows any fault or cancellation from the send, which the catch
                // below passes to the builder.
                Result = awaiter.GetResult();
                result = Result;
            }
            catch (Exception exception)
            {
                // FirstUrl is cleared on both the fault and the success path, so a finished
                // machine keeps no URL.
                State = -2;
                FirstUrl = null;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            FirstUrl = null;
            Builder.SetResult(result);
        }

        /// <summary>
        /// Left empty because the machine is a class handed to the builder by reference at each
        /// await, so there is no boxed copy to re-link.
        /// </summary>
        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    /// <summary>
    /// Chooses a trial or a standard session depending on whether a product code was given,
    /// forwards the request to it, and completes with its string response.
    /// </summary>
    private sealed class LicenseFetchRequest : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder<string> Builder;

        public QlmLicense License;

        public string ProductCode;

        public string Channel;

        public IDictionary<string, object> Parameters;

        public CancellationToken CancelToken;

        /// <summary>
        /// True only when ProductCode is non-empty; it selects the trial session factory.
        /// </summary>
        private bool IsTrial;

        private LicenseRequestBase Session;

        private string Result;

        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int state = State;
            string result;
            try
            {
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                if (state != 0)
                {
                    // Any exception thrown by the emptiness check is swallowed, which leaves
                    // IsTrial false and the standard session in use.
                    IsTrial = false;
                    try
                    {
                        if (!StringHelper.IsEmpty(ProductCode))
                        {
                            IsTrial = true;
                        }
                    }
                    catch { }
                    // A new session is created for each request and released when the machine
                    // finishes.
                    Session = IsTrial ? TrialSessionFactory.Create() : StandardSessionFactory.Create();
                    // ProductCode goes in the form-name position and Channel in the serial-number
                    // position of the interface's async overload that takes a license.
                    awaiter = Session.SendRequestAsync(License, ProductCode, Channel, Parameters, CancelToken).ConfigureAwait(false).GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        State = state = 0;
                        Awaiter = awaiter;
                        LicenseFetchRequest machine = this;
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                        return;
                    }
                }
                else
                {
                    awaiter = Awaiter;
                    Awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    State = state = -1;
                }
                Result = awaiter.GetResult();
                result = Result;
            }
            catch (Exception exception)
            {
                State = -2;
                Session = null;
                Builder.SetException(exception);
                return;
            }
            // Clearing Session on both exits lets the session be collected once the result is
            // delivered.
            State = -2;
            Session = null;
            Builder.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    /// <summary>
    /// Builds an owner from the factory and copies the URL, license, headers and token into it. It
    /// then runs the owner's blocking Fetch on the thread pool and completes with the returned
    /// string.
    /// </summary>
    private sealed class ProductStringRequest : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder<string> Builder;

        public string Value;

        public IDictionary<string, string> Headers;

        public QlmLicense License;

        public CancellationToken CancelToken;

        /// <summary>
        /// Holds the owner only while the fetch is in flight; it is set to null once the machine
        /// finishes.
        /// </summary>
        private GetRequest2 Owner;

        private string Result;

        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int state = State;
            string result;
            try
            {
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                if (state != 0)
                {
                    // A fresh owner is made for each call, and its fields are assigned before the
                    // Task.Run call below so they are in place when Fetch starts.
                    Owner = OwnerFactory.Create();
                    Owner.CancelToken = CancelToken;
                    Owner.Url = Value;
                    Owner.License = License;
                    Owner.Headers = Headers;
                    // If the token is already cancelled, Task.Run cancels the task without calling
                    // Fetch, and GetResult then throws; the catch hands that to the builder. Fetch
                    // itself can also see the token through Owner.CancelToken.
                    awaiter = Task.Run<string>(new Func<string>(Owner.Fetch), Owner.CancelToken).ConfigureAwait(false).GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        State = state = 0;
                        Awaiter = awaiter;
                        ProductStringRequest machine = this;
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                        return;
                    }
                }
                else
                {
                    awaiter = Awaiter;
                    Awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    State = state = -1;
                }
                // Rethrows a fault from Fetch or a cancellation so the builder's task reflects it.
                Result = awaiter.GetResult();
                result = Result;
            }
            catch (Exception exception)
            {
                State = -2;
                Owner = null;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Owner = null;
            Builder.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    /// <summary>
    /// Follows the same pattern as the GET machine above but fills a POST owner with extra
    /// user-agent and body fields before running its Send on the thread pool.
    /// </summary>
    private sealed class FetchLicenseStateMachine : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder<string> Builder;

        public string ProductId;

        public string Version;

        public string Edition;

        public IDictionary<string, string> Headers;

        public QlmLicense License;

        public CancellationToken CancelToken;

        private PostRequest Owner;

        private string Result;

        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;

        void IAsyncStateMachine.MoveNext()
        {
            int state = State;
            string result;
            try
            {
                ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                if (state != 0)
                {
                    // ProductId becomes the URL, Edition the user agent and Version the request
                    // body; Headers, License and the token are copied unchanged.
                    Owner = ProductOwnerFactory.Create();
                    Owner.CancelToken = CancelToken;
                    Owner.Url = ProductId;
                    Owner.UserAgent = Edition;
                    Owner.License = License;
                    Owner.Headers = Headers;
                    Owner.Body = Version;
                    // Send blocks, so it runs on a thread-pool thread, and the awaiter resumes
                    // this machine with its string result.
                    awaiter = Task.Run<string>(new Func<string>(Owner.Send), Owner.CancelToken).ConfigureAwait(false).GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        State = state = 0;
                        Awaiter = awaiter;
                        FetchLicenseStateMachine machine = this;
                        Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                        return;
                    }
                }
                else
                {
                    awaiter = Awaiter;
                    Awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    State = state = -1;
                }
                Result = awaiter.GetResult();
                result = Result;
            }
            catch (Exception exception)
            {
                State = -2;
                Owner = null;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Owner = null;
            Builder.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }

    /// <summary>
    /// Reports whether a base URL gives a recognised response at any of six candidate addresses. A
    /// failure on one candidate only moves the probe on to the next, and exceptions raised while
    /// creating the client or probing are swallowed and reported as false.
    /// </summary>
    private sealed class UrlReachabilityCheck : IAsyncStateMachine
    {
        public int State;

        public AsyncTaskMethodBuilder<bool> Builder;

        public string BaseUrl;

        public QlmLicense License;

        /// <summary>
        /// Created on first entry, kept alive across suspended awaits, and disposed when the probe
        /// finishes.
        /// </summary>
        private HttpClient Client;

        private int Timeout;

        private string BasePath;

        private string[] Candidates;

        private string[] Paths;

        /// <summary>
        /// Position in Paths of the candidate being tried; it advances after each failure or
        /// non-matching body.
        /// </summary>
        private int Index;

        private string CurrentUrl;

        private HttpResponseMessage Response;

        private string Body;

        private string ContentType;

        private HttpResponseMessage PendingResponse;

        private StringContent Content;

        private HttpResponseMessage TempResponse;

        private string Text;

        private ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter ResponseAwaiter;

        private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter StringAwaiter;

        /// <summary>
        /// Three awaits give three suspension states: 0 after the GET, 1 after the POST and 2 after
        /// reading the body. Each re-entry jumps straight back into the loop at that point instead
        /// of redoing the setup.
        /// </summary>
        void IAsyncStateMachine.MoveNext()
        {
            int state = State;
            bool result;
            try
            {
                bool found = false;
                // The unsigned cast folds the negative states into "greater than 2": state -1
                // becomes 4294967295, so this test means a fresh start, while 0, 1 and 2 mean
                // resuming. A blank base URL is rejected only on a fresh start, before any client
                // is created.
                if ((uint)state > 2u && BlankChecks.IsBlank(BaseUrl))
                {
                    result = false;
                }
                else
                {
                    try
                    {
                        if ((uint)state > 2u)
                        {
                            Client = SelfHolder1552.CreateClient();
                        }
                        try
                        {
                            if ((uint)state > 2u)
                            {
                                // Uses the license's timeout when a license exists and reports a
                                // positive value, otherwise 5000 ms. For example, a null license
                                // or a timeout of 0 gives 5000, and a timeout of 12000 gives
                                // 12000.
                                Timeout = License != null && LicenseInfoReader3.GetTimeout(License) > 0 ? LicenseInfoReader3.GetTimeout(License) : 5000;
                                Client.Timeout = TimeSpan.FromMilliseconds(Timeout);
                                // TrimEnd removes every trailing slash, so each suffix below is
                                // appended to a base that ends without one.
                                BasePath = BaseUrl.TrimEnd('/');
                                // Five table suffixes followed by the bare base give six
                                // candidates, tried in this order.
                                Candidates = new string[]
                                {
                                    BasePath + StringTable.Resolve(8875),
                                    BasePath + StringTable.Resolve(8905),
                                    BasePath + StringTable.Resolve(15813),
                                    BasePath + StringTable.Resolve(14885),
                                    BasePath + StringTable.Resolve(14134),
                                    BasePath
                                };
                                Paths = Candidates;
                                Index = 0;
                            }
                            // On resume the loop is re-entered without checking Index, because the
                            // suspended candidate still has to be finished.
                            while ((uint)state <= 2u || Index < Paths.Length)
                            {
                                if ((uint)state > 2u)
                                {
                                    CurrentUrl = Paths[Index];
                                }
                                try
                                {
                                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter stringAwaiter;
                                    // State 2 means the body read was pending, so the saved
                                    // awaiter is taken and execution continues at the text check.
                                    if (state == 2)
                                    {
                                        stringAwaiter = StringAwaiter;
                                        StringAwaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                                        State = state = -1;
                                    }
                                    else
                                    {
                                        ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter responseAwaiter;
                                        // The GET is skipped when resuming after the POST (state
                                        // 1); state 0 resumes the pending GET, and any other state
                                        // starts it.
                                        if (state != 1)
                                        {
                                            if (state == 0)
                                            {
                                                responseAwaiter = ResponseAwaiter;
                                                ResponseAwaiter = default(ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter);
                                                State = state = -1;
                                            }
                                            else
                                            {
                                                responseAwaiter = Client.GetAsync(CurrentUrl).ConfigureAwait(false).GetAwaiter();
                                                if (!responseAwaiter.IsCompleted)
                                                {
                                                    State = state = 0;
                                                    ResponseAwaiter = responseAwaiter;
                                                    UrlReachabilityCheck machine = this;
                                                    Builder.AwaitUnsafeOnCompleted(ref responseAwaiter, ref machine);
                                                    return;
                                                }
                                            }
                                            // The GET result lands in Response; PendingResponse is
                                            // only a transfer slot and is cleared at once.
                                            PendingResponse = responseAwaiter.GetResult();
                                            Response = PendingResponse;
                                            PendingResponse = null;
                                        }
                                        // A GET that is not successful falls back to a POST to the
                                        // same URL, with a fixed table body, a table encoding and
                                        // a table media type.
                                        if (state == 1 || !Response.IsSuccessStatusCode)
                                        {
                                            if (state == 1)
                                            {
                                                responseAwaiter = ResponseAwaiter;
                                                ResponseAwaiter = default(ConfiguredTaskAwaitable<HttpResponseMessage>.ConfiguredTaskAwaiter);
                                                State = state = -1;
                                            }
                                            else
                                            {
                                                Content = new StringContent(StringTable.Resolve(14106), SelfHolder0532.GetEncoding(), StringTable.Resolve(14088));
                                                responseAwaiter = Client.PostAsync(CurrentUrl, Content).ConfigureAwait(false).GetAwaiter();
                                                if (!responseAwaiter.IsCompleted)
                                                {
                                                    State = state = 1;
                                                    ResponseAwaiter = responseAwaiter;
                                                    UrlReachabilityCheck machine = this;
                                                    Builder.AwaitUnsafeOnCompleted(ref responseAwaiter, ref machine);
                                                    return;
                                                }
                                            }
                                            TempResponse = responseAwaiter.GetResult();
                                            Response = TempResponse;
                                            TempResponse = null;
                                            Content = null;
                                        }
                                        // When the POST also fails, the probe moves on; Index++
                                        // followed by continue skips the increment at the end of
                                        // the loop body.
                                        if (!Response.IsSuccessStatusCode)
                                        {
                                            Index++;
                                            continue;
                                        }
                                        // Reading the body may suspend the machine with state 2.
                                        stringAwaiter = Response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter();
                                        if (!stringAwaiter.IsCompleted)
                                        {
                                            State = state = 2;
                                            StringAwaiter = stringAwaiter;
                                            UrlReachabilityCheck machine = this;
                                            Builder.AwaitUnsafeOnCompleted(ref stringAwaiter, ref machine);
                                            return;
                                        }
                                    }
                                    Text = stringAwaiter.GetResult();
                                    Body = Text;
                                    Text = null;
                                    // An empty body counts as no answer, and the next candidate is
                                    // tried.
                                    if (StringHelper.IsEmpty(Body))
                                    {
                                        Index++;
                                        continue;
                                    }
                                    // ContentType holds the normalized response body, not a
                                    // header. It is compared against four table values, the last
                                    // being the same entry used as the POST media type.
                                    ContentType = StringBuilderHelper.Normalize(Body);
                                    if (SelfHolder310.Matches(ContentType, StringTable.Resolve(19640))
                                        || SelfHolder310.Matches(ContentType, StringTable.Resolve(19602))
                                        || SelfHolder310.Matches(ContentType, StringTable.Resolve(19596))
                                        || SelfHolder310.Matches(ContentType, StringTable.Resolve(14088)))
                                    {
                                        // A match ends the search, and the break leaves the loop
                                        // with Client and the candidate fields still set.
                                        found = true;
                                        break;
                                    }
                                    Response = null;
                                    Body = null;
                                    ContentType = null;
                                }
                                catch
                                {
                                    // Any exception for this candidate, such as a request timeout
                                    // or an invalid URL, is swallowed and the next candidate is
                                    // tried.
                                    Index++;
                                    continue;
                                }
                                CurrentUrl = null;
                                Index++;
                            }
                            // Without a match, the candidate arrays and base path are dropped
                            // before returning.
                            if (!found)
                            {
                                Paths = null;
                                BasePath = null;
                                Candidates = null;
                            }
                        }
                        finally
                        {
                            // This finally block also runs when MoveNext returns to wait on an
                            // await. The state check keeps the client alive while suspended
                            // (states 0 to 2) and disposes it only once the loop is done or an
                            // exception escapes.
                            if (state < 0 && Client != null)
                            {
                                Client.Dispose();
                            }
                        }
                        if (!found)
                        {
                            Client = null;
                        }
                    }
                    catch
                    {
                    }
                    // The result is false unless a match set found; an exception swallowed above
                    // also leaves it false.
                    result = found;
                }
            }
            catch (Exception exception)
            {
                // Only failures outside the swallowing blocks reach here, such as one from the
                // blank-URL check, and they fault the returned task.
                State = -2;
                Builder.SetException(exception);
                return;
            }
            State = -2;
            Builder.SetResult(result);
        }

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }
    }
}
