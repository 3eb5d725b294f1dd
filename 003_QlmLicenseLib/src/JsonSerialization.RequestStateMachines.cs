/*
 * Escapes text for JSON, builds a fixed set of reserved names once, and runs two async state
 * machines that fetch text for a license. The fetch machine checks that its owner holds a license,
 * awaits one call and passes the string on. The licensed request machine works out a base URL from
 * its input or the license and builds one or two candidate URLs. It tries them in order, sending
 * the parameters either in a query string or in a body, until a non-empty reply arrives; otherwise
 * it throws the last failure or a new error. Both machines keep their locals in fields so MoveNext
 * can resume after an await: State 0 or 1 means suspended, -1 running and -2 finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using QlmLicenseLib;

internal static partial class JsonSerialization
{
    internal sealed partial class FormEncoder : ApiRequestBase
    {
        /// <summary>
        /// Filled once by the static constructor, and after that only read, so every FormEncoder
        /// sees the same set.
        /// </summary>
        private static readonly HashSet<string> ReservedNames;

        /// <summary>
        /// Copies the input one character at a time into a pooled builder. Seven characters get
        /// fixed replacement text from the string table, other characters outside the printable
        /// range get a prefix plus their code, and the rest are copied as they are. Input that
        /// StringChecks.kqi flags returns an empty string without touching the builder.
        /// </summary>
        private static string EscapeJsonString(string value)
        {
            if (StringChecks.kqi(value))
            {
                return string.Empty;
            }
            var builder = StringBuilderFactory.kqk();
            for (var index = 0; index < TextLength.kbr(value); index++)
            {
                var source = value;
                var character = KeyCharReader.kbp(source, index);
                // The switch cases are tested before the range check in the default branch. So
                // '\n' (code 10), although it is below space, gets its own replacement text rather
                // than the numeric form.
                switch (character)
                {
                    case '\b':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(49169));
                        break;
                    }

                    case '\f':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(49610));
                        break;
                    }

                    case '\n':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(64157));
                        break;
                    }

                    case '\r':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(64158));
                        break;
                    }

                    case '\t':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(64171));
                        break;
                    }

                    case '"':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(49172));
                        break;
                    }

                    case '\\':
                    {
                        StringBuilderAppender.kch(builder, StringTable.jkz(49245));
                        break;
                    }

                    default:
                    {
                        // Space is 32 and '~' is 126, so codes 32 to 126 are copied unchanged. For
                        // example, 'A' (65) is kept, while 31, 127 or 233 take the prefixed
                        // numeric form.
                        if (character < ' ' || character > '~')
                        {
                            var prefix = StringTable.jkz(64164);
                            // The character is widened into an int local because BaseConverter.les
                            // takes its value by ref, and a char cannot be passed where a ref int
                            // is expected.
                            int code = character;
                            // The code is formatted by BaseConverter.les using a format string
                            // from the table and then joined after the prefix, so each escaped
                            // character adds a prefix followed by its formatted code.
                            StringBuilderAppender.kch(builder, StringJoiner.jtx(prefix, BaseConverter.les(ref code, StringTable.jkz(64161))));
                        }
                        else
                        {
                            CharAppender.kbl(builder, character);
                        }

                        break;
                    }
                }
            }

            return StringBuilderText.jxd(builder);
        }

        /// <summary>
        /// Runs once, before FormEncoder is first used. It adds 32 names from the string table to a
        /// set built with ContextProvider.nvd() as its argument. The static field is assigned only
        /// after every add has run, so the set is published complete.
        /// </summary>
        static FormEncoder()
        {
            var names = SingletonHolder313.wzm(ContextProvider.nvd());
            SingletonHolder314.wzo(names, StringTable.jkz(64116));
            SingletonHolder314.wzo(names, StringTable.jkz(64044));
            SingletonHolder314.wzo(names, StringTable.jkz(64049));
            SingletonHolder314.wzo(names, StringTable.jkz(64474));
            SingletonHolder314.wzo(names, StringTable.jkz(64502));
            SingletonHolder314.wzo(names, StringTable.jkz(64412));
            SingletonHolder314.wzo(names, StringTable.jkz(63993));
            SingletonHolder314.wzo(names, StringTable.jkz(63876));
            SingletonHolder314.wzo(names, StringTable.jkz(63891));
            SingletonHolder314.wzo(names, StringTable.jkz(63932));
            SingletonHolder314.wzo(names, StringTable.jkz(63816));
            SingletonHolder314.wzo(names, StringTable.jkz(63832));
            SingletonHolder314.wzo(names, StringTable.jkz(63850));
            SingletonHolder314.wzo(names, StringTable.jkz(63775));
            SingletonHolder314.wzo(names, StringTable.jkz(63793));
            SingletonHolder314.wzo(names, StringTable.jkz(63170));
            SingletonHolder314.wzo(names, StringTable.jkz(63212));
            SingletonHolder314.wzo(names, StringTable.jkz(63226));
            SingletonHolder314.wzo(names, StringTable.jkz(63132));
            SingletonHolder314.wzo(names, StringTable.jkz(63150));
            SingletonHolder314.wzo(names, StringTable.jkz(63157));
            SingletonHolder314.wzo(names, StringTable.jkz(63068));
            SingletonHolder314.wzo(names, StringTable.jkz(63084));
            SingletonHolder314.wzo(names, StringTable.jkz(63096));
            SingletonHolder314.wzo(names, StringTable.jkz(63091));
            SingletonHolder314.wzo(names, StringTable.jkz(62990));
            SingletonHolder314.wzo(names, StringTable.jkz(62998));
            SingletonHolder314.wzo(names, StringTable.jkz(63008));
            SingletonHolder314.wzo(names, StringTable.jkz(63435));
            SingletonHolder314.wzo(names, StringTable.jkz(63471));
            SingletonHolder314.wzo(names, StringTable.jkz(63476));
            SingletonHolder314.wzo(names, StringTable.jkz(63367));
            ReservedNames = names;
        }

        /// <summary>
        /// Implements one await by hand. The caller fills Path, Query, Headers, CancelToken and
        /// Owner before starting it. State 0 means it is suspended at the single await.
        /// </summary>
        internal sealed class FetchAsyncStateMachine : IAsyncStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder<string> Builder;
            public string Path;
            public string Query;
            public IDictionary<string, object> Headers;
            public CancellationToken CancelToken;
            public FormEncoder Owner;
            private string Result;
            private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;

            /// <summary>
            /// On any state other than 0 this is the first run, and it issues the request. On state
            /// 0 it resumes with the awaiter that was saved when it suspended.
            /// </summary>
            void IAsyncStateMachine.MoveNext()
            {
                var state = State;
                string result;
                try
                {
                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                    if (state != 0)
                    {
                        // A missing license throws inside the try, so it reaches the catch and
                        // faults the returned task. It is not thrown straight to the caller.
                        if (Owner.license == null)
                        {
                            throw ErrorFactory.ndp(StringTable.jkz(63396));
                        }
                        // The Owner, its license and all the request fields are passed to
                        // SingletonHolder292.wxw. The false flag makes the result a
                        // ConfiguredTaskAwaitable, so the continuation is not tied to the captured
                        // context.
                        var awaitable = SingletonHolder268.wwa(SingletonHolder292.wxw(Owner, Owner.license, Path, Query, Headers, CancelToken), false);
                        awaiter = SingletonHolder269.wwc(ref awaitable);
                        // If the call has not finished, the machine saves state 0 and the awaiter,
                        // registers itself for the continuation and returns. If the call already
                        // finished, it falls through and reads the result in the same run.
                        if (!SingletonHolder270.wwe(ref awaiter))
                        {
                            State = state = 0;
                            Awaiter = awaiter;
                            var machine = this;
                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                            return;
                        }
                    }
                    else
                    {
                        // On resume the awaiter field is cleared so it does not keep the finished
                        // operation alive, and State becomes -1 while the machine runs.
                        awaiter = Awaiter;
                        Awaiter = default;
                        State = state = -1;
                    }
                    // Reading the result rethrows any failure of the awaited call, which then
                    // reaches the catch below and faults the task.
                    Result = SingletonHolder271.wwg(ref awaiter);
                    result = Result;
                }
                catch (Exception error)
                {
                    // -2 marks the machine as finished on both the failure path and the success
                    // path.
                    State = -2;
                    SingletonHolder272.wwi(ref Builder, error);
                    return;
                }
                State = -2;
                SingletonHolder273.wwk(ref Builder, result);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        /// <summary>
        /// Tries each candidate URL for a licensed request and stops at the first non-empty reply.
        /// State 0 means it is suspended in the query-string request and state 1 in the body
        /// request. Fields such as BaseUrl and Failure carry data across awaits.
        /// </summary>
        internal sealed class LicensedRequestStateMachine : IAsyncStateMachine
        {
            public int State;
            public AsyncTaskMethodBuilder<string> Builder;
            public QlmLicense License;
            public string Input;
            public string Suffix;
            public IDictionary<string, object> Parameters;
            public CancellationToken CancelToken;
            public FormEncoder Owner;
            private string Url;
            private List<string> Urls;
            private Dictionary<string, string> Mappings;
            private bool SkipCheck;
            private Exception Failure;
            private List<string>.Enumerator UrlEnumerator;
            private string BaseUrl;
            private string QueryPart;
            private string FullUrl;
            private string Response;
            private string RawResponse;
            private Exception CaughtError;
            private string Body;
            private string Text;
            private string RawText;
            private Exception ErrorDetail;
            private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                var state = State;
                string result = null;
                try
                {
                    // Setup runs only on the first entry. Resumes at state 0 or 1 skip it and go
                    // straight back into the loop.
                    if (state != 0 && state != 1)
                    {
                        // When Input fails the KeyValidityChecker.nky test, the URL source is read
                        // from the license instead. A null source leaves Url null, which the next
                        // check rejects.
                        var source = KeyValidityChecker.nky(Input) ? LicenseCodeReader.nki(License) : Input;
                        Url = source == null ? null : SingletonHolder274.wwm(source);
                        if (KeyValidityChecker.nky(Url))
                        {
                            // An unusable URL faults the task with an argument error before any
                            // request is made.
                            throw ArgumentErrorFactory.kps(StringTable.jkz(63334));
                        }
                        // Any exception from the SingletonHolder315.wzq rewrite is swallowed, so
                        // Url keeps the value it had before the call.
                        try
                        {
                            Url = SingletonHolder315.wzq(LicenseKeyReader.nls(License), Url, ConfigPathResolver.nli(License));
                        }
                        catch
                        {
                        }
                        // The table suffix is appended only when Url does not already end with it,
                        // so it never appears twice.
                        if (!StringEndsWith.oig(Url, StringTable.jkz(63243)))
                        {
                            Url = StringJoiner.jtx(Url, StringTable.jkz(63243));
                        }
                        Urls = ListFactory3.jwh();
                        // When Url contains the table text (compared ignoring case), only Url plus
                        // Suffix is tried. Otherwise the bare Url is tried first and then Url plus
                        // Suffix, giving two attempts.
                        if (SingletonHolder316.wzs(Url, StringTable.jkz(63237), StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            ListAdder2.jwx(Urls, StringJoiner.jtx(Url, Suffix));
                        }
                        else
                        {
                            ListAdder2.jwx(Urls, Url);
                            ListAdder2.jwx(Urls, StringJoiner.jtx(Url, Suffix));
                        }
                        // Mappings and SkipCheck are computed once and shared by every attempt.
                        Mappings = SingletonHolder317.wzu(Owner, License);
                        SkipCheck = SingletonHolder318.wzw(Suffix);
                        // Failure holds only the most recent exception from an attempt. Each new
                        // failure replaces the previous one.
                        Failure = null;
                        UrlEnumerator = ListEnumerator.jvt(Urls);
                    }

                    var found = false;
                    try
                    {
                        // On resume, BaseUrl is already the current element. Calling MoveNext on
                        // the enumerator here would skip the reply of the attempt that was in
                        // progress.
                        var resuming = state == 0 || state == 1;
                        while (resuming || EnumeratorMoveNext.jvx(ref UrlEnumerator))
                        {
                            if (!resuming)
                            {
                                BaseUrl = EnumeratorCurrent3.jvv(ref UrlEnumerator);
                                // The token is checked once before each attempt. When
                                // CancelRequested reports a request, SingletonHolder239.wtu is
                                // called with the token.
                                if (CancelRequested.vmo(ref CancelToken))
                                {
                                    SingletonHolder239.wtu(ref CancelToken);
                                }
                            }
                            resuming = false;

                            // State 0 resumes the query-string branch and state 1 resumes the body
                            // branch. A fresh attempt takes the query-string branch only when
                            // SkipCheck is true; with SkipCheck false it sends a body.
                            if (state == 0 || (state != 1 && SkipCheck))
                            {
                                try
                                {
                                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                                    if (state != 0)
                                    {
                                        QueryPart = SingletonHolder319.wzy(Parameters);
                                        // The query part is joined after the table separator. When
                                        // StringChecks.kqi flags the query as empty, FullUrl is
                                        // BaseUrl alone.
                                        FullUrl = StringJoiner.jtx(BaseUrl, StringChecks.kqi(QueryPart) ? "" : StringJoiner.jtx(StringTable.jkz(63235), QueryPart));
                                        var awaitable = SingletonHolder268.wwa(SingletonHolder320.xaa(FullUrl, Mappings, License, CancelToken), false);
                                        awaiter = SingletonHolder269.wwc(ref awaitable);
                                        if (!SingletonHolder270.wwe(ref awaiter))
                                        {
                                            State = state = 0;
                                            Awaiter = awaiter;
                                            var machine = this;
                                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        awaiter = Awaiter;
                                        Awaiter = default;
                                        State = state = -1;
                                    }
                                    RawResponse = SingletonHolder271.wwg(ref awaiter);
                                    Response = RawResponse;
                                    RawResponse = null;
                                    // A non-empty reply ends the search. An empty reply clears
                                    // this attempt's fields, and the loop moves on to the next
                                    // URL.
                                    if (!StringChecks.kqi(Response))
                                    {
                                        result = Response;
                                        found = true;
                                    }
                                    else
                                    {
                                        QueryPart = null;
                                        FullUrl = null;
                                        Response = null;
                                    }
                                }
                                catch (Exception requestError)
                                {
                                    // A failed attempt is recorded rather than thrown, so the
                                    // remaining URLs are still tried.
                                    CaughtError = requestError;
                                    Failure = CaughtError;
                                }
                            }
                            else
                            {
                                try
                                {
                                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
                                    if (state != 1)
                                    {
                                        // The body branch sends the parameters encoded by
                                        // SingletonHolder309.wze to BaseUrl, together with a fixed
                                        // table string, the mappings and the license.
                                        Body = SingletonHolder309.wze(Parameters);
                                        var awaitable = SingletonHolder268.wwa(SingletonHolder288.wxo(BaseUrl, Body, StringTable.jkz(63261), Mappings, License, CancelToken), false);
                                        awaiter = SingletonHolder269.wwc(ref awaitable);
                                        if (!SingletonHolder270.wwe(ref awaiter))
                                        {
                                            State = state = 1;
                                            Awaiter = awaiter;
                                            var machine = this;
                                            Builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        awaiter = Awaiter;
                                        Awaiter = default;
                                        State = state = -1;
                                    }
                                    RawText = SingletonHolder271.wwg(ref awaiter);
                                    Text = RawText;
                                    RawText = null;
                                    if (!StringChecks.kqi(Text))
                                    {
                                        result = Text;
                                        found = true;
                                    }
                                    else
                                    {
                                        Body = null;
                                        Text = null;
                                    }
                                }
                                catch (Exception requestError)
                                {
                                    // Same rule as the query-string branch: the exception is kept
                                    // in Failure and the loop goes on to the next URL.
                                    ErrorDetail = requestError;
                                    Failure = ErrorDetail;
                                }
                            }

                            if (found)
                            {
                                break;
                            }
                            BaseUrl = null;
                        }
                    }
                    finally
                    {
                        // The enumerator is disposed only when state is below 0. Returning while
                        // suspended at state 0 or 1 must leave it open for the resume.
                        if (state < 0)
                        {
                            UrlEnumerator.Dispose();
                        }
                    }

                    // When every URL has been tried without success, the last recorded failure is
                    // thrown. If every reply was simply empty and nothing was recorded, a new
                    // error from ErrorFactory2 is thrown instead.
                    if (!found)
                    {
                        UrlEnumerator = default;
                        var failure = Failure;
                        if (failure == null)
                        {
                            failure = ErrorFactory2.tgo(StringTable.jkz(63293));
                        }
                        throw failure;
                    }
                }
                catch (Exception error)
                {
                    // The reference fields are cleared on both exit paths, so a finished machine
                    // does not keep URLs, mappings or exceptions alive.
                    State = -2;
                    Url = null;
                    Urls = null;
                    Mappings = null;
                    Failure = null;
                    SingletonHolder272.wwi(ref Builder, error);
                    return;
                }
                State = -2;
                Url = null;
                Urls = null;
                Mappings = null;
                Failure = null;
                SingletonHolder273.wwk(ref Builder, result);
            }

            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }
    }

    internal sealed partial class BlockingPostSender
    {
        /// <summary>
        /// Holds the token, endpoint, action, license, headers and body for one post. No logic here
        /// reads or checks these fields.
        /// </summary>
        public CancellationToken CancelToken;
        public string Endpoint;
        public string Action;
        public QlmLicense License;
        public IDictionary<string, string> Headers;
        public string Body;
    }
}
