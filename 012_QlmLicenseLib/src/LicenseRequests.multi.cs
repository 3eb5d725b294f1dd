/*
 * Sends license requests to a server and returns the reply text as a string. CallbackStateMachine
 * works out an endpoint and a list of candidate URLs, an operation name, a full URL and headers.
 * It then tries each URL in turn with two kinds of call, and stops at the first usable reply.
 * RequestStateMachine copies its inputs into an InvokeContext and awaits that context's
 * InvokeService on the thread pool. JsonValueSerializer offers blocking SendRequest overloads and
 * a SendRequestAsync that starts its own state machine. In both machines, fields hold the work
 * across awaits and are cleared on completion.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Diagnostics;
using System.Security.Cryptography;


#pragma warning disable CS1591
#pragma warning disable CS8981

static internal partial class LicenseRequests
{
    internal sealed partial class ActivationRequester : LicenseRequests.LicenseRequestBase
    {
        internal sealed partial class CallbackStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine
        {
            /// <summary>
            /// State -1 means running or not yet started, 0 means suspended on the first call, 1
            /// means suspended on the second call, and -2 means finished. The check (uint)state
            /// &gt; 1u is true only for negative states, so the setup runs once, on the first
            /// entry, and not on a resume.
            /// </summary>
            void global::System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                int state = State;
                string result = null;

                try
                {
                    if ((uint)state > 1u)
                    {
                        // When ActivationKey fails the BlankChecks.acbx test, the source text
                        // comes from ComputerIdResolver2.szt(License) instead. A null source gives
                        // a null Endpoint, which is then tested below.
                        string source = BlankChecks.acbx(ActivationKey) ? ComputerIdResolver2.szt(License) : ActivationKey;

                        Endpoint = source == null ? null : StaticSlot035.amtp(source);

                        if (BlankChecks.acbx(Endpoint))
                        {
                            throw InstanceHolder547.aegz(StringTable.Resolve(8858));
                        }

                        Urls = SelfHolder295.ugg();

                        // An endpoint matching StringTable.Resolve(8941), ignoring case, is used
                        // as the only URL. Any other endpoint gets three URLs, each built from
                        // that endpoint and a different suffix.
                        if (StaticSlot036.amtr(Endpoint, StringTable.Resolve(8941), global::System.StringComparison.OrdinalIgnoreCase))
                        {
                            SelfHolder296.ugi(Urls, Endpoint);
                        }
                        else
                        {
                            // The suffix from StringTable.Resolve(15670) is appended only when
                            // fgu.aemx does not already report it on the endpoint, so it is never
                            // added twice.
                            if (!fgu.aemx(Endpoint, StringTable.Resolve(15670)))
                            {
                                Endpoint = StringJoiner.szx(Endpoint, StringTable.Resolve(15670));
                            }

                            SelfHolder296.ugi(Urls, StringJoiner.szx(Endpoint, StringTable.Resolve(15668)));
                            SelfHolder296.ugi(Urls, StringJoiner.szx(Endpoint, StringTable.Resolve(15541)));
                            SelfHolder296.ugi(Urls, StringJoiner.szx(Endpoint, StringTable.Resolve(15378)));
                        }

                        // A null Tag is treated as empty, so Operation is never null before the
                        // parameter scan.
                        Operation = TextTrimmer.Trim(Tag ?? global::System.String.Empty);

                        // This scans the parameter names for one matching
                        // StringTable.Resolve(15525), ignoring case. A non-null value under that
                        // name replaces Operation. Parameters is then set to a copy built from
                        // Source, after that copy is handed to StaticSlot041.amub with the matched
                        // key.
                        if (Parameters != null)
                        {
                            Source = Parameters;
                            ItemEnumerator = StaticSlot038.amtv(inu.alal(StaticSlot037.amtt(Source)));

                            try
                            {
                                // The loop walks a List<string> enumerator built from Source, so
                                // the first match in that list's order wins, and the break skips
                                // any later match.
                                while (EnumeratorMoveNext.abqd(ref ItemEnumerator))
                                {
                                    Key = EnumeratorCurrentReader.abqb(ref ItemEnumerator);

                                    if (SelfHolder392.uns(Key, StringTable.Resolve(15525), global::System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        Value = StaticSlot039.amtx(Source, Key);

                                        if (Value != null)
                                        {
                                            Operation = TextTrimmer.Trim(SelfHolder0302.ToText(Value));
                                        }

                                        Copy = StaticSlot040.amtz(Source, SelfHolder379.ums());
                                        StaticSlot041.amub(Copy, Key);
                                        Parameters = Copy;
                                        break;
                                    }

                                    Key = null;
                                }
                            }
                            finally
                            {
                                // The enumerator is disposed even when the copy or the trimming
                                // throws. It is then reset so the machine holds no reference to
                                // Source.
                                ItemEnumerator.Dispose();
                            }

                            ItemEnumerator = default(global::System.Collections.Generic.List<string>.Enumerator);
                            Source = null;
                        }

                        // When fgu.aemx reports StringTable.Resolve(15510) on Operation, it is
                        // passed with '.' through SelfHolder311.uhm before being used in FullUrl
                        // and the header.
                        if (fgu.aemx(Operation, StringTable.Resolve(15510)))
                        {
                            Operation = SelfHolder311.uhm(Operation, '.');
                        }

                        FullUrl = StaticSlot045.amuj(Operation, Parameters);

                        // The first header wraps Operation between StringTable.Resolve(15605) and
                        // StringTable.Resolve(14755).
                        global::System.Collections.Generic.Dictionary<string, string> headers = SelfHolder380.umu(SelfHolder379.ums());

                        SelfHolder381.umw(headers, StringTable.Resolve(15608), SelfHolder323.uik(StringTable.Resolve(15605), Operation, StringTable.Resolve(14755)));

                        Headers = headers;

                        // The second header is added only when the License value from
                        // StaticSlot046.amul is not flagged by StringHelper.tcg. Both reads go
                        // through the same call.
                        if (!StringHelper.tcg(StaticSlot046.amul(License)))
                        {
                            jfc.amiz(Headers, StringTable.Resolve(14749), StaticSlot046.amul(License));
                        }

                        // Failure starts as null, so if no attempt ever records an exception, the
                        // generic error built below is thrown instead.
                        Failure = null;
                        UrlEnumerator = ListEnumeratorFactory.abpz(Urls);
                    }

                    try
                    {
                        // On a resume (state 0 or 1), the condition short-circuits so the
                        // enumerator is not advanced. The same URL continues from the await it
                        // left.
                        while ((uint)state <= 1u || EnumeratorMoveNext.abqd(ref UrlEnumerator))
                        {
                            if ((uint)state > 1u)
                            {
                                CurrentUrl = EnumeratorCurrentReader.abqb(ref UrlEnumerator);

                                // CancelToken is checked before each new URL. Anything thrown here
                                // is outside the per-URL catch, so it ends the loop and faults the
                                // whole task.
                                if (itb.alkx(ref CancelToken))
                                {
                                    StaticSlot008.amrn(ref CancelToken);
                                }
                            }

                            try
                            {
                                global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                                global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string> awaitable;
                                CallbackStateMachine machine;

                                // For each URL, the first call is made through StaticSlot047.amun.
                                // A MissingMethodException from it is swallowed, and the second
                                // call is tried instead. Any other exception skips the second call
                                // and reaches the per-URL catch.
                                if (state != 1)
                                {
                                    try
                                    {
                                        if (state != 0)
                                        {
                                            awaitable = StaticSlot031.amth(StaticSlot047.amun(License, CurrentUrl, Operation, Parameters, CancelToken), false);
                                            awaiter = StaticSlot032.amtj(ref awaitable);

                                            // If the call is not yet complete, the awaiter is
                                            // stored, state 0 is recorded, and MoveNext returns.
                                            // The builder calls MoveNext again on completion,
                                            // which then enters the else branch below.
                                            if (!StaticSlot033.amtl(ref awaiter))
                                            {
                                                State = state = 0;
                                                Awaiter = awaiter;
                                                machine = this;

                                                Builder.AwaitUnsafeOnCompleted<global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter, CallbackStateMachine>(ref awaiter, ref machine);

                                                return;
                                            }
                                        }
                                        else
                                        {
                                            awaiter = Awaiter;
                                            Awaiter = default(global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                                            State = state = -1;
                                        }

                                        RawReply = StaticSlot034.amtn(ref awaiter);
                                        ReplyText = RawReply;
                                        RawReply = null;

                                        // A reply that StringHelper.tcg does not flag becomes the
                                        // result and leaves the loop. A flagged reply falls
                                        // through to the second call for the same URL.
                                        if (!StringHelper.tcg(ReplyText))
                                        {
                                            result = ReplyText;
                                            break;
                                        }

                                        ReplyText = null;
                                    }
                                    catch (global::System.MissingMethodException)
                                    {
                                    }
                                }

                                if (state != 1)
                                {
                                    // The second call, through StaticSlot048.amup, sends the URL,
                                    // the full operation URL, the headers and the license. It
                                    // suspends with state 1 in the same way as the first call.
                                    awaitable = StaticSlot031.amth(StaticSlot048.amup(CurrentUrl, FullUrl, StringTable.Resolve(13247), Headers, License, CancelToken), false);
                                    awaiter = StaticSlot032.amtj(ref awaitable);

                                    if (!StaticSlot033.amtl(ref awaiter))
                                    {
                                        State = state = 1;
                                        Awaiter = awaiter;
                                        machine = this;

                                        Builder.AwaitUnsafeOnCompleted<global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter, CallbackStateMachine>(ref awaiter, ref machine);

                                        return;
                                    }
                                }
                                else
                                {
                                    awaiter = Awaiter;
                                    Awaiter = default(global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                                    State = state = -1;
                                }

                                PendingReply = StaticSlot034.amtn(ref awaiter);
                                Response = PendingReply;
                                PendingReply = null;

                                if (!StringHelper.tcg(Response))
                                {
                                    result = Response;
                                    break;
                                }

                                Response = null;
                            }
                            catch (global::System.Exception exception)
                            {
                                // Only the latest exception is kept. With three URLs, if the first
                                // throws A, the second gives flagged replies from both calls and
                                // the third throws B, the task ends with B.
                                Error = exception;
                                Failure = Error;
                            }

                            CurrentUrl = null;
                        }
                    }
                    finally
                    {
                        // The URL enumerator is disposed only when the machine is not suspended at
                        // an await (state 0 or 1), because a suspended run still needs it.
                        if (state < 0)
                        {
                            UrlEnumerator.Dispose();
                        }
                    }

                    // A null result means every URL failed or gave flagged replies, or the URL
                    // list was empty. In that case the last recorded exception, or a new one from
                    // ExceptionFactory.ajgf, is thrown and reaches the outer catch.
                    if (result == null)
                    {
                        UrlEnumerator = default(global::System.Collections.Generic.List<string>.Enumerator);

                        global::System.Exception failure = Failure;

                        if (failure == null)
                        {
                            failure = ExceptionFactory.ajgf(StringTable.Resolve(13223));
                        }

                        throw failure;
                    }
                }
                catch (global::System.Exception exception)
                {
                    // State -2 marks the machine as done, and the fields are cleared to drop
                    // references before the exception is handed with Builder to
                    // SelfHolder0072.tka.
                    State = -2;
                    Endpoint = null;
                    Urls = null;
                    Operation = null;
                    FullUrl = null;
                    Headers = null;
                    Failure = null;

                    SelfHolder0072.tka(ref Builder, exception);
                    return;
                }

                // The success path clears the same fields and passes the result with Builder to
                // SelfHolder0082.tkc.
                State = -2;
                Endpoint = null;
                Urls = null;
                Operation = null;
                FullUrl = null;
                Headers = null;
                Failure = null;

                SelfHolder0082.tkc(ref Builder, result);
            }

            /// <summary>
            /// Nothing is stored here. The machine is a class, so the builder keeps a reference to
            /// it without boxing.
            /// </summary>
            [global::System.Diagnostics.DebuggerHidden]
            void global::System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine stateMachine)
            {
            }
        }

        /// <summary>
        /// Runs one request off the calling thread: the inputs go into a fresh InvokeContext, and
        /// its InvokeService result is awaited.
        /// </summary>
        internal sealed class RequestStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine
        {
            public int State;

            public global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;

            public global::QlmLicenseLib.QlmLicense License;

            public string ProductKey;

            public string Email;

            public global::System.Collections.Generic.IDictionary<string, object> Parameters;

            public global::System.Threading.CancellationToken Cancellation;

            /// <summary>
            /// The context must survive the await, so it lives in a field and is cleared only when
            /// the machine finishes.
            /// </summary>
            private LicenseRequests.ActivationRequester.InvokeContext Context;

            private string Result;

            private global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;

            public RequestStateMachine()
            {
            }

            void global::System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
            {
                int state = State;
                string result;

                try
                {
                    global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

                    if (state != 0)
                    {
                        // Email becomes the context's Identifier and ProductKey becomes its Value.
                        // The other inputs keep their names.
                        Context = StaticSlot049.amur();
                        Context.Token = Cancellation;
                        Context.Identifier = Email;
                        Context.License = License;
                        Context.Parameters = Parameters;
                        Context.Value = ProductKey;

                        // The token is also passed to Task.Run, so a token that is already
                        // cancelled gives a cancelled task without InvokeService running. The
                        // false flag configures the await not to resume on the captured context.
                        global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string> awaitable = StaticSlot031.amth(global::System.Threading.Tasks.Task.Run<string>(new global::System.Func<string>(
                            Context.InvokeService), Context.Token), false);

                        awaiter = StaticSlot032.amtj(ref awaitable);

                        // If the work is not yet done, the machine records state 0 and returns.
                        // The resume takes the else branch and resets the state to -1.
                        if (!StaticSlot033.amtl(ref awaiter))
                        {
                            State = state = 0;
                            Awaiter = awaiter;

                            RequestStateMachine machine = this;

                            Builder.AwaitUnsafeOnCompleted<global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter,
                                RequestStateMachine>(
                                ref awaiter, ref machine);

                            return;
                        }
                    }
                    else
                    {
                        awaiter = Awaiter;
                        Awaiter = default(global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                        State = state = -1;
                    }

                    Result = StaticSlot034.amtn(ref awaiter);

                    result = Result;
                }
                catch (global::System.Exception exception)
                {
                    // Both exits set State to -2 and release the context before completing the
                    // builder.
                    State = -2;
                    Context = null;

                    SelfHolder0072.tka(ref Builder, exception);
                    return;
                }

                State = -2;
                Context = null;

                SelfHolder0082.tkc(ref Builder, result);
            }

            [global::System.Diagnostics.DebuggerHidden]
            void global::System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine stateMachine)
            {
            }
        }
    }

    internal sealed partial class JsonValueSerializer : LicenseRequests.LicenseRequestBase
    {
        /// <summary>
        /// This field is set only by the one-argument constructor. An instance made with the
        /// parameterless constructor leaves it null, and the timeout overload of SendRequest then
        /// throws.
        /// </summary>
        private readonly global::QlmLicenseLib.QlmLicense License;

        private static readonly System.Collections.Generic.HashSet<string> KnownKeys;

        public JsonValueSerializer()
        {
        }

        public JsonValueSerializer(global::QlmLicenseLib.QlmLicense license)
        {
            License = license;
        }

        /// <summary>
        /// Returns false for any key that StringHelper.tcg flags, without looking in KnownKeys.
        /// Otherwise it returns the result of the StaticSlot050.amut lookup.
        /// </summary>
        private static bool IsKnownKey(string key)
        {
            return !StringHelper.tcg(key) && StaticSlot050.amut(KnownKeys, key);
        }

        /// <summary>
        /// Checks License before delegating everything, including the timeout, to jla.amuv,
        /// together with this instance.
        /// </summary>
        public string SendRequest(string firstArg, string secondArg,
            global::System.Collections.Generic.IDictionary<string, object> values, int timeout)
        {
            if (License == null)
            {
                throw InstanceHolder334.adqp(StringTable.Resolve(19021));
            }

            string result = jla.amuv(this, License, firstArg, secondArg, values, timeout);
            return result;
        }

        /// <summary>
        /// The state machine starts with state -1. Builder.Start runs it synchronously up to its
        /// first incomplete await, and the returned Task completes when it finishes.
        /// </summary>
        public global::System.Threading.Tasks.Task<string> SendRequestAsync(string firstArg, string secondArg,
            global::System.Collections.Generic.IDictionary<string, object> values,
            global::System.Threading.CancellationToken cancellationToken)
        {
            LicenseRequests.JsonValueSerializer.SendRequestAsyncStateMachine stateMachine = new LicenseRequests.JsonValueSerializer.SendRequestAsyncStateMachine();

            stateMachine.builder = global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string>
                .Create();
            stateMachine.owner = this;
            stateMachine.firstArg = firstArg;
            stateMachine.secondArg = secondArg;
            stateMachine.values = values;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.state = -1;

            stateMachine.builder.Start<LicenseRequests.JsonValueSerializer.SendRequestAsyncStateMachine>(ref stateMachine);

            return stateMachine.builder.Task;
        }

        /// <summary>
        /// Uses the license argument rather than the License field. It passes HeaderProvider.afvf()
        /// in place of the timeout, and the calling thread waits for the task from jlb.amux through
        /// its TaskAwaiter.
        /// </summary>
        public string SendRequest(global::QlmLicenseLib.QlmLicense license, string firstArg, string secondArg,
            global::System.Collections.Generic.IDictionary<string, object> values, int timeout)
        {
            global::System.Runtime.CompilerServices.TaskAwaiter<string> awaiter = SelfHolder0912.tqn(jlb.amux(this, license, firstArg, secondArg, values, HeaderProvider.afvf()));

            string result = SelfHolder0932.tqr(ref awaiter);

            return result;
        }
    }
}
