internal static partial class LicenseRequests
{
    internal sealed partial class PostRequest
    {
        /// <summary>
        /// Sends Body to Uri and returns the response text. The steps run in order: a cancellation
        /// check, request settings, an optional proxy, optional credentials, extra headers, the
        /// body upload, then the response read. On success the result is never null. A WebException
        /// that carries a response becomes a new exception whose message holds the server's reply.
        /// One without a response is rethrown unchanged.
        /// </summary>
        internal string PostAndReadResponse()
        {
            // The token is tested only here, before any network work. Once the request starts,
            // nothing in this method looks at it again. When aioh reports true, ajsp gets the same
            // token by reference.
            if (global::CancellationChecker.aioh(ref this.CancellationToken))
                global::InstanceHolder230.ajsp(ref this.CancellationToken);
            // The object from abxl is cast to HttpWebRequest, so this line throws if abxl returns
            // any other type, before anything is sent.
            global::System.Net.HttpWebRequest request = (global::System.Net.HttpWebRequest)global::HolderNode025.abxl(this.Uri);
            global::InstanceHolder306.ajyl(request, global::StringTable.uza(93230));
            // ContentType is passed exactly as the object holds it. No default is substituted
            // here, unlike Body further down.
            global::InstanceHolder307.ajyn(request, this.ContentType);
            // A positive value from aerh is used as is; zero or a negative value falls back to
            // 100000. For example, 30000 gives 30000 and 0 gives 100000. When the value is
            // positive, aerh is called twice.
            global::InstanceHolder196.ajpz(request, global::eei.aerh(this.License) > 0 ? global::eei.aerh(this.License) : 100000);
            // A value read from the request with ajyp is written straight back through ajyr, so
            // this setting depends only on the request's own current state.
            global::InstanceHolder309.ajyr(request, global::InstanceHolder308.ajyp(request));
            // Proxy setup is best effort. Any exception in this block goes to the catch, which
            // calls abxx with null in place of a proxy.
            try
            {
                // A proxy is built only when abfd is true for the license and vho is false for the
                // abev value. Otherwise no proxy is handed to the request at this step.
                if (global::LicenseEmailReader.abfd(this.License) && !global::StringChecks.vho(global::LicenseExpiryReader.abev(this.License)))
                {
                    // The proxy is made from two license values, abev and abez, before any
                    // credentials are attached to it.
                    global::System.Net.WebProxy proxy = global::InstanceHolder091.ajhx(global::LicenseExpiryReader.abev(this.License), global::LicenseTypeReader2.abez(this.License));
                    // User, password and domain are read only when vho is false for the abfb
                    // value. Before abxt combines them, a null password or domain becomes an empty
                    // string; the user value is passed as read.
                    bool hasProxyUser = !global::StringChecks.vho(global::LicenseNameReader.abfb(this.License));
                    if (hasProxyUser)
                    {
                        string userName = global::LicenseNameReader.abfb(this.License);
                        string password = global::LicenseCountReader3.abex(this.License);
                        string domain = global::LicenseCompanyReader.abet(this.License);
                        global::InstanceHolder310.ajyt(proxy, global::HolderNode029.abxt(userName, password != null ? password : string.Empty, domain != null ? domain : string.Empty));
                    }

                    // The proxy goes to the request whether or not credentials were attached to it
                    // above.
                    global::HolderNode031.abxx(request, proxy);
                }
            }
            catch
            {
                global::HolderNode031.abxx(request, null);
            }

            // This is a second, independent credential source: the object returned by ajwp. Any
            // failure here is swallowed with no fallback, so the request simply goes out without
            // these credentials.
            try
            {
                // ajwp is called again for every read rather than cached. The block runs only when
                // ajwp returns non-null and vho is false for its aiov value.
                if (global::InstanceHolder282.ajwp(this.License) != null && !global::StringChecks.vho(global::SubscriptionStartText.aiov(global::InstanceHolder282.ajwp(this.License))))
                {
                    string userName = global::SubscriptionStartText.aiov(global::InstanceHolder282.ajwp(this.License));
                    string password = global::SubscriptionEndText.aiox(global::InstanceHolder282.ajwp(this.License));
                    string domain = global::gdi.aioz(global::InstanceHolder282.ajwp(this.License));
                    // Password and domain follow the same null-to-empty rule as the proxy user.
                    // abxt's result then goes onto the request itself through abxr, not onto a
                    // proxy.
                    global::HolderNode028.abxr(request, global::HolderNode029.abxt(userName, password != null ? password : string.Empty, domain != null ? domain : string.Empty));
                }
            }
            catch
            {
            }

            // Headers is optional; null skips this whole step.
            if (this.Headers != null)
            {
                // The enumerator is driven by hand so the finally below disposes it even if
                // advancing it throws.
                global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<string, string>> enumerator = this.Headers.GetEnumerator();
                try
                {
                    while (global::EnumeratorMoveNext4.vke(enumerator))
                    {
                        global::System.Collections.Generic.KeyValuePair<string, string> header = enumerator.Current;
                        // Each header is added inside its own try. A header that is rejected is
                        // dropped silently, and the loop goes on with the rest.
                        try
                        {
                            // The key and value are taken from the pair by reference through xnc
                            // and apb. They are passed with the collection that ajyv returns for
                            // the request.
                            global::InstanceHolder312.ajyx(global::InstanceHolder311.ajyv(request), global::aoz.xnc(ref header), global::apb.xng(ref header));
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                        global::DisposableReleaser.vkg(enumerator);
                }
            }

            // The same vki encoding encodes the body here and later decodes the response and error
            // text.
            global::System.Text.Encoding encoding = global::EncodingCatalog.vki();
            string body = this.Body;
            // A null Body is encoded as an empty string, so data is an empty array and its length
            // is 0, never a null reference.
            byte[] data = global::Utf8Encoder.wds(encoding, body != null ? body : string.Empty);
            // The byte count goes to the request before the request stream is obtained with ajzb.
            global::InstanceHolder313.ajyz(request, data.Length);
            // The upload happens outside the try that starts further down. An exception while
            // opening or writing the stream therefore leaves the method directly, without the
            // error-message wrapping below.
            global::System.IO.Stream requestStream = global::InstanceHolder314.ajzb(request);
            try
            {
                // The whole array is written in one call from offset 0, then wdw is called on the
                // stream. The finally disposes the stream even when the write throws.
                global::StreamWriter2.wdu(requestStream, data, 0, data.Length);
                global::xh.wdw(requestStream);
            }
            finally
            {
                if (requestStream != null)
                    global::DisposableReleaser.vkg(requestStream);
            }

            // responseText is assigned only on the success path. Every path out of the catch
            // throws, so the return is reached only after a response was read.
            string responseText;
            try
            {
                // abxz produces the response. A WebException from it or from reading the body goes
                // to the catch below.
                global::System.Net.HttpWebResponse response = (global::System.Net.HttpWebResponse)global::HolderNode032.abxz(request);
                try
                {
                    global::System.IO.Stream responseStream = global::HolderNode033.abyb(response);
                    try
                    {
                        // A null response stream is replaced by Stream.Null, so the reader still
                        // gets a stream and yields empty text instead of failing.
                        global::System.IO.StreamReader reader = global::HolderNode034.abyd(responseStream != null ? responseStream : global::System.IO.Stream.Null, global::EncodingCatalog.vki());
                        try
                        {
                            // A null from xcr becomes an empty string, which keeps the method's
                            // result non-null.
                            string text = global::LicenseStreamParser.xcr(reader);
                            responseText = text != null ? text : string.Empty;
                        }
                        finally
                        {
                            // Nested finally blocks dispose the reader, the stream and the
                            // response in reverse order of creation. Each one is released even if
                            // an inner step throws.
                            if (reader != null)
                                global::DisposableReleaser.vkg(reader);
                        }
                    }
                    finally
                    {
                        if (responseStream != null)
                            global::DisposableReleaser.vkg(responseStream);
                    }
                }
                finally
                {
                    if (response != null)
                        global::DisposableReleaser.vkg(response);
                }
            }
            catch (global::System.Net.WebException exception)
            {
                // Only a WebException that carries a response gets the detailed message. ajkh is
                // read twice, once to test for null and once for the cast.
                if (global::InstanceHolder122.ajkh(exception) != null)
                {
                    global::System.Net.HttpWebResponse errorResponse = (global::System.Net.HttpWebResponse)global::InstanceHolder122.ajkh(exception);
                    try
                    {
                        // The error body is read the same way as a normal one, with Stream.Null
                        // used when the stream is null.
                        global::System.IO.Stream errorStream = global::HolderNode033.abyb(errorResponse);
                        try
                        {
                            global::System.IO.StreamReader errorReader = global::HolderNode034.abyd(errorStream != null ? errorStream : global::System.IO.Stream.Null, global::EncodingCatalog.vki());
                            try
                            {
                                // Unlike the success path, a null from xcr is kept here and
                                // appended to the message as is.
                                string errorText = global::LicenseStreamParser.xcr(errorReader);
                                // Body is copied with null replaced by empty, so its length can be
                                // measured safely.
                                string requestBody = this.Body != null ? this.Body : string.Empty;
                                string requestText;
                                // A body that vmk measures at 1024 or less goes into the message
                                // whole. A longer one is cut with vum from 0 to 1024 and joined by
                                // vms with a StringTable suffix. For example, a 3000-character
                                // body gives its first 1024 characters plus the suffix, while a
                                // 1024-character body is kept whole.
                                if (global::StringLengthGetter.vmk(requestBody) <= 1024)
                                    requestText = requestBody;
                                else
                                    requestText = global::StringConcatenator.vms(global::StringSlicer.vum(requestBody, 0, 1024), global::StringTable.uza(93186));

                                // The arguments 28 and 5 are the literal length and the count of
                                // formatted values that DefaultInterpolatedStringHandler takes to
                                // size its first buffer. Five values follow: Uri, the numeric
                                // code, ajzd's value, the error text and the trimmed request text.
                                global::System.Runtime.CompilerServices.DefaultInterpolatedStringHandler message = new global::System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(28, 5);
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(94078));
                                global::ValueAppender.ycw(ref message, this.Uri);
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(94039));
                                // ajkj's value is cast to int and formatted as an int.
                                message.AppendFormatted<int>((int)global::InstanceHolder123.ajkj(errorResponse));
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(94005));
                                global::ValueAppender.ycw(ref message, global::InstanceHolder315.ajzd(errorResponse));
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(94048));
                                global::ValueAppender.ycw(ref message, errorText);
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(93193));
                                global::ValueAppender.ycw(ref message, requestText);
                                // ajzf receives the built text and the original WebException.
                                // Throwing here still runs the three finally blocks below, so the
                                // error reader, stream and response are disposed before the
                                // exception leaves.
                                throw global::InstanceHolder316.ajzf(global::InterpolationResultProvider.ycy(ref message), exception);
                            }
                            finally
                            {
                                if (errorReader != null)
                                    global::DisposableReleaser.vkg(errorReader);
                            }
                        }
                        finally
                        {
                            if (errorStream != null)
                                global::DisposableReleaser.vkg(errorStream);
                        }
                    }
                    finally
                    {
                        if (errorResponse != null)
                            global::DisposableReleaser.vkg(errorResponse);
                    }
                }

                // This is reached only when the exception has no response attached. The bare throw
                // keeps the original WebException and its stack trace.
                throw;
            }

            return responseText;
        }
    }

    /// <summary>
    /// Holds the inputs for GetAndReadResponse as public fields that the caller fills in first. The
    /// constructor does nothing, and no field is validated.
    /// </summary>
    internal sealed class GetRequest
    {
        public global::System.Threading.CancellationToken CancellationToken;
        public string Uri;
        /// <summary>
        /// License feeds the numeric request setting, the proxy block and both credential blocks in
        /// GetAndReadResponse.
        /// </summary>
        public global::QlmLicenseLib.QlmLicense License;
        /// <summary>
        /// Headers may be null. Each entry is added separately, and a failing entry is skipped.
        /// </summary>
        public global::System.Collections.Generic.IDictionary<string, string> Headers;
        public GetRequest()
        {
        }

        /// <summary>
        /// Follows the same sequence as PostAndReadResponse but sets no content type and sends no
        /// body. After setup it reads the response straight away, and its error message has four
        /// values and no request text.
        /// </summary>
        internal string GetAndReadResponse()
        {
            // As in the POST path, cancellation is checked once, before any request is built.
            if (global::CancellationChecker.aioh(ref this.CancellationToken))
                global::InstanceHolder230.ajsp(ref this.CancellationToken);
            global::System.Net.HttpWebRequest request = (global::System.Net.HttpWebRequest)global::HolderNode025.abxl(this.Uri);
            // The string given to ajyl comes from a different StringTable index than the one the
            // POST path uses.
            global::InstanceHolder306.ajyl(request, global::StringTable.uza(103670));
            // A positive aerh value is used as is, otherwise 100000; for example, -5 gives 100000.
            global::InstanceHolder196.ajpz(request, global::eei.aerh(this.License) > 0 ? global::eei.aerh(this.License) : 100000);
            global::InstanceHolder309.ajyr(request, global::InstanceHolder308.ajyp(request));
            // This proxy block matches the POST path: a proxy only when abfd is true and abev
            // passes vho, and abxx with null after any exception.
            try
            {
                if (global::LicenseEmailReader.abfd(this.License) && !global::StringChecks.vho(global::LicenseExpiryReader.abev(this.License)))
                {
                    global::System.Net.WebProxy proxy = global::InstanceHolder091.ajhx(global::LicenseExpiryReader.abev(this.License), global::LicenseTypeReader2.abez(this.License));
                    bool hasProxyUser = !global::StringChecks.vho(global::LicenseNameReader.abfb(this.License));
                    if (hasProxyUser)
                    {
                        string userName = global::LicenseNameReader.abfb(this.License);
                        string password = global::LicenseCountReader3.abex(this.License);
                        string domain = global::LicenseCompanyReader.abet(this.License);
                        global::InstanceHolder310.ajyt(proxy, global::HolderNode029.abxt(userName, password != null ? password : string.Empty, domain != null ? domain : string.Empty));
                    }

                    global::HolderNode031.abxx(request, proxy);
                }
            }
            catch
            {
                global::HolderNode031.abxx(request, null);
            }

            // The second credential source again has every failure ignored, so the request may go
            // out with no credentials at all.
            try
            {
                if (global::InstanceHolder282.ajwp(this.License) != null && !global::StringChecks.vho(global::SubscriptionStartText.aiov(global::InstanceHolder282.ajwp(this.License))))
                {
                    string userName = global::SubscriptionStartText.aiov(global::InstanceHolder282.ajwp(this.License));
                    string password = global::SubscriptionEndText.aiox(global::InstanceHolder282.ajwp(this.License));
                    string domain = global::gdi.aioz(global::InstanceHolder282.ajwp(this.License));
                    global::HolderNode028.abxr(request, global::HolderNode029.abxt(userName, password != null ? password : string.Empty, domain != null ? domain : string.Empty));
                }
            }
            catch
            {
            }

            // Headers are added one by one, and a rejected header is dropped without stopping the
            // loop.
            if (this.Headers != null)
            {
                global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<string, string>> enumerator = this.Headers.GetEnumerator();
                try
                {
                    while (global::EnumeratorMoveNext4.vke(enumerator))
                    {
                        global::System.Collections.Generic.KeyValuePair<string, string> header = enumerator.Current;
                        try
                        {
                            global::InstanceHolder312.ajyx(global::InstanceHolder311.ajyv(request), global::aoz.xnc(ref header), global::apb.xng(ref header));
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                        global::DisposableReleaser.vkg(enumerator);
                }
            }

            // Because no body is written, abxz is the first network step inside the try, so a
            // WebException from it reaches the handler below.
            string responseText;
            try
            {
                global::System.Net.HttpWebResponse response = (global::System.Net.HttpWebResponse)global::HolderNode032.abxz(request);
                try
                {
                    global::System.IO.Stream responseStream = global::HolderNode033.abyb(response);
                    try
                    {
                        // A null response stream is replaced by Stream.Null, and a null text
                        // becomes empty, so success never returns null.
                        global::System.IO.StreamReader reader = global::HolderNode034.abyd(responseStream != null ? responseStream : global::System.IO.Stream.Null, global::EncodingCatalog.vki());
                        try
                        {
                            string text = global::LicenseStreamParser.xcr(reader);
                            responseText = text != null ? text : string.Empty;
                        }
                        finally
                        {
                            if (reader != null)
                                global::DisposableReleaser.vkg(reader);
                        }
                    }
                    finally
                    {
                        if (responseStream != null)
                            global::DisposableReleaser.vkg(responseStream);
                    }
                }
                finally
                {
                    if (response != null)
                        global::DisposableReleaser.vkg(response);
                }
            }
            catch (global::System.Net.WebException exception)
            {
                // Only a WebException with an attached response is rewritten; otherwise the bare
                // throw below rethrows it.
                if (global::InstanceHolder122.ajkh(exception) != null)
                {
                    global::System.Net.HttpWebResponse errorResponse = (global::System.Net.HttpWebResponse)global::InstanceHolder122.ajkh(exception);
                    try
                    {
                        global::System.IO.Stream errorStream = global::HolderNode033.abyb(errorResponse);
                        try
                        {
                            global::System.IO.StreamReader errorReader = global::HolderNode034.abyd(errorStream != null ? errorStream : global::System.IO.Stream.Null, global::EncodingCatalog.vki());
                            try
                            {
                                string errorText = global::LicenseStreamParser.xcr(errorReader);
                                // The arguments 14 and 4 size the handler's buffer. The four
                                // values are Uri, the int code, ajzd's value and the error text.
                                global::System.Runtime.CompilerServices.DefaultInterpolatedStringHandler message = new global::System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(14, 4);
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(103575));
                                global::ValueAppender.ycw(ref message, this.Uri);
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(103653));
                                message.AppendFormatted<int>((int)global::InstanceHolder123.ajkj(errorResponse));
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(103569));
                                global::ValueAppender.ycw(ref message, global::InstanceHolder315.ajzd(errorResponse));
                                global::LiteralAppender.ycu(ref message, global::StringTable.uza(103591));
                                global::ValueAppender.ycw(ref message, errorText);
                                // The finally blocks below dispose the error reader, stream and
                                // response before this exception leaves the method.
                                throw global::InstanceHolder316.ajzf(global::InterpolationResultProvider.ycy(ref message), exception);
                            }
                            finally
                            {
                                if (errorReader != null)
                                    global::DisposableReleaser.vkg(errorReader);
                            }
                        }
                        finally
                        {
                            if (errorStream != null)
                                global::DisposableReleaser.vkg(errorStream);
                        }
                    }
                    finally
                    {
                        if (errorResponse != null)
                            global::DisposableReleaser.vkg(errorResponse);
                    }
                }

                throw;
            }

            return responseText;
        }
    }

    /// <summary>
    /// A state machine that picks one of two string values, awaits adaj with it, and completes
    /// Builder with the resulting string. State is 0 while suspended at its single await, -1 after
    /// resuming, and -2 once finished. Any other value on entry starts from the beginning.
    /// </summary>
    private sealed class AsyncLicenseRequest : global::System.Runtime.CompilerServices.IAsyncStateMachine
    {
        public int State;
        public global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;
        public global::QlmLicenseLib.QlmLicense License;
        public string Action;
        public string PrimaryValue;
        public string FallbackValue;
        public global::System.Collections.Generic.IDictionary<string, object> Parameters;
        public global::System.Threading.CancellationToken CancellationToken;
        /// <summary>
        /// resolvedValue sits in a field so it survives a suspension. It is set to null when the
        /// machine finishes, on success or failure.
        /// </summary>
        private string resolvedValue;
        private string result;
        /// <summary>
        /// The awaiter is stored only while suspended and is reset to default on resume.
        /// </summary>
        private global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
        public AsyncLicenseRequest()
        {
        }

        void global::System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
        {
            int state = this.State;
            string value;
            try
            {
                global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter currentAwaiter;
                if (state != 0)
                {
                    // PrimaryValue is chosen when wie is true for FallbackValue; otherwise
                    // FallbackValue is used.
                    this.resolvedValue = global::StringEmptinessChecker.wie(this.FallbackValue) ? this.PrimaryValue : this.FallbackValue;
                    // ajuv wraps the task from adaj with a false flag, producing a
                    // ConfiguredTaskAwaitable<string>. Its awaiter is taken next.
                    global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string> awaitable = global::InstanceHolder259.ajuv(global::HolderNode401.adaj(this.License, this.Action, this.resolvedValue, this.Parameters, this.CancellationToken), false);
                    currentAwaiter = global::InstanceHolder260.ajux(ref awaitable);
                    // If ajuz reports the awaiter already done, no suspension happens and the
                    // result is read synchronously below.
                    if (!global::InstanceHolder261.ajuz(ref currentAwaiter))
                    {
                        // State becomes 0 and the awaiter is saved before AwaitUnsafeOnCompleted
                        // registers this instance. The callback can then resume in the else
                        // branch, and the immediate return stops this pass.
                        this.State = state = 0;
                        this.awaiter = currentAwaiter;
                        global::LicenseRequests.AsyncLicenseRequest stateMachine = this;
                        this.Builder.AwaitUnsafeOnCompleted<global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter, global::LicenseRequests.AsyncLicenseRequest>(ref currentAwaiter, ref stateMachine);
                        return;
                    }
                }
                else
                {
                    // On resume the saved awaiter is taken back, its field is cleared and State
                    // becomes -1.
                    currentAwaiter = this.awaiter;
                    this.awaiter = default(global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    this.State = state = -1;
                }

                // ajvb yields the awaited string or throws the task's exception, which the catch
                // hands to the builder.
                this.result = global::InstanceHolder262.ajvb(ref currentAwaiter);
                value = this.result;
            }
            catch (global::System.Exception exception)
            {
                // On failure, State becomes -2 and resolvedValue is cleared before ajvd records
                // the exception on Builder. The return skips the success completion.
                this.State = -2;
                this.resolvedValue = null;
                global::InstanceHolder263.ajvd(ref this.Builder, exception);
                return;
            }

            // The success path does the same cleanup, then ajvf completes Builder with the awaited
            // string.
            this.State = -2;
            this.resolvedValue = null;
            global::InstanceHolder264.ajvf(ref this.Builder, value);
        }

        /// <summary>
        /// The body is empty; the instance is a class and is already passed by reference to
        /// AwaitUnsafeOnCompleted.
        /// </summary>
        [global::System.Diagnostics.DebuggerHidden]
        void global::System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine stateMachine)
        {
        }
    }

    /// <summary>
    /// A state machine that chooses one of two ActivatorBase objects based on Key, awaits ajzl with
    /// it, and completes Builder with the returned string. It uses the same state numbers: 0
    /// suspended, -1 resumed, -2 finished.
    /// </summary>
    private sealed class AsyncPostLicenseRequest : global::System.Runtime.CompilerServices.IAsyncStateMachine
    {
        public int State;
        public global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;
        public global::QlmLicenseLib.QlmLicense License;
        public string Key;
        public string Value;
        public global::System.Collections.Generic.IDictionary<string, object> Parameters;
        public global::System.Threading.CancellationToken CancellationToken;
        /// <summary>
        /// hasValue and transport are fields so they persist across a suspension. transport is set
        /// to null once the machine finishes.
        /// </summary>
        private bool hasValue;
        private global::LicenseRequests.ActivatorBase transport;
        private string result;
        private global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
        public AsyncPostLicenseRequest()
        {
        }

        void global::System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
        {
            int state = this.State;
            string value;
            try
            {
                global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter currentAwaiter;
                if (state != 0)
                {
                    // hasValue starts false and becomes true only when vho returns false for Key.
                    // An exception from vho is swallowed and leaves it false, so that case takes
                    // the ajzh branch.
                    this.hasValue = false;
                    try
                    {
                        if (!global::StringChecks.vho(this.Key))
                            this.hasValue = true;
                    }
                    catch
                    {
                    }

                    // ajzj supplies the transport when Key passed the check; otherwise ajzh does.
                    if (this.hasValue)
                        this.transport = global::InstanceHolder318.ajzj();
                    else
                        this.transport = global::InstanceHolder317.ajzh();

                    // ajzl receives the chosen transport plus every input unchanged, including
                    // Key, Value and the token.
                    global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string> awaitable = global::InstanceHolder259.ajuv(global::InstanceHolder319.ajzl(this.transport, this.License, this.Key, this.Value, this.Parameters, this.CancellationToken), false);
                    currentAwaiter = global::InstanceHolder260.ajux(ref awaitable);
                    // When the awaiter is not done, State 0 and the saved awaiter let the callback
                    // resume in the else branch. Otherwise the result is read at once.
                    if (!global::InstanceHolder261.ajuz(ref currentAwaiter))
                    {
                        this.State = state = 0;
                        this.awaiter = currentAwaiter;
                        global::LicenseRequests.AsyncPostLicenseRequest stateMachine = this;
                        this.Builder.AwaitUnsafeOnCompleted<global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter, global::LicenseRequests.AsyncPostLicenseRequest>(ref currentAwaiter, ref stateMachine);
                        return;
                    }
                }
                else
                {
                    // On resume the awaiter comes back from its field, the field is cleared, and
                    // State becomes -1.
                    currentAwaiter = this.awaiter;
                    this.awaiter = default(global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                    this.State = state = -1;
                }

                // ajvb returns the string or throws, and the catch forwards any exception to
                // Builder.
                this.result = global::InstanceHolder262.ajvb(ref currentAwaiter);
                value = this.result;
            }
            catch (global::System.Exception exception)
            {
                // On failure, State becomes -2 and transport is released before ajvd records the
                // exception.
                this.State = -2;
                this.transport = null;
                global::InstanceHolder263.ajvd(ref this.Builder, exception);
                return;
            }

            // On success, the same cleanup runs and then ajvf completes Builder with the string.
            this.State = -2;
            this.transport = null;
            global::InstanceHolder264.ajvf(ref this.Builder, value);
        }

        [global::System.Diagnostics.DebuggerHidden]
        void global::System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine stateMachine)
        {
        }
    }

    private sealed partial class AsyncGetLicenseRequest : global::System.Runtime.CompilerServices.IAsyncStateMachine
    {
        /// <summary>
        /// The fields follow the same layout as the other state machines: the caller sets Key,
        /// Headers, License and CancellationToken, while State and Builder drive completion.
        /// </summary>
        public int State;
        public global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;
        public string Key;
        public global::System.Collections.Generic.IDictionary<string, string> Headers;
        public global::QlmLicenseLib.QlmLicense License;
        public global::System.Threading.CancellationToken CancellationToken;
        /// <summary>
        /// request keeps a GetRequest across a suspension. result and awaiter hold the awaited
        /// string and the pending awaiter.
        /// </summary>
        private global::LicenseRequests.GetRequest request;
        private string result;
        private global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
        public AsyncGetLicenseRequest()
        {
        }
    }
}
