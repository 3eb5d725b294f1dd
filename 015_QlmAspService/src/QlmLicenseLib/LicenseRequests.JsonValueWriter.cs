/*
 * Turns arbitrary .NET values into JSON-style text by checking the value's runtime type in a fixed
 * order and choosing a formatting branch for each kind. SerializeValue and SerializeCompactValue
 * share that dispatch but use different resource messages, and only SerializeValue has a
 * reflection branch for plain objects. Nested dictionary values and collection items are handed to
 * ValueFormatter.bxob rather than formatted here. EscapeString rewrites a string one character at
 * a time, the static constructor fills the shared set aghk, and the two structs carry the state of
 * asynchronous license requests through IAsyncStateMachine.
 */
#nullable disable
namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class JsonValueWriter : LicenseRequests.JsonWriterBase
        {
            /// <summary>
            /// Branch order matters: string is tested before IEnumerable because string enumerates
            /// its chars, bool before the numeric list, and the generic dictionary before
            /// IDictionary, which is tested before IEnumerable because every IDictionary is also
            /// enumerable. A value that matches no branch ends at the quoted fallback at the
            /// bottom.
            /// </summary>
            private static string SerializeValue(object value)
            {
                // A null value never reaches the type tests below, so later branches can
                // dereference value without a check.
                if (value == null)
                    return ResourceStrings.GetMessage(376577);
                // The text goes through JsonStringEscaper.bxnz and is then wrapped with the same
                // resource message on both sides by MessageFormatter2.apuh.
                string text = value as string;
                if (text != null)
                    return MessageFormatter2.apuh(ResourceStrings.GetMessage(376651), JsonStringEscaper.bxnz(text), ResourceStrings.GetMessage(376651));
                // The boxed bool is unboxed and mapped to one of two fixed resource messages, with
                // no culture formatting.
                if (value is bool)
                {
                    bool flag = (bool)value;
                    if (!flag)
                        return ResourceStrings.GetMessage(376653);
                    return ResourceStrings.GetMessage(376643);
                }
                // Only these nine numeric types take this branch. Others, such as sbyte, ushort or
                // an enum, fall through to the later branches. ObjectFormatter.bxod always gets
                // the culture from CultureInfoProvider.azea, so the output does not change with
                // the thread's culture.
                if (value is int || value is long || value is short || value is byte || value is uint ||
                    value is ulong || value is decimal || value is double || value is float)
                    return ObjectFormatter.bxod(value, CultureInfoProvider.azea());
                // The DateTime is copied into a local because DateFormatter3.awvc takes it by ref.
                // The result is wrapped with the same message used for strings.
                if (value is global::System.DateTime)
                {
                    global::System.DateTime d =
                        (global::System.DateTime)value;
                    return MessageFormatter2.apuh(ResourceStrings.GetMessage(376651), DateFormatter3.awvc(ref d, ResourceStrings.GetMessage(376664), CultureInfoProvider.azea()), ResourceStrings.GetMessage(376651));
                }

                // A Dictionary<string, object> also implements the non-generic IDictionary, so
                // this test catches it first and sends it whole to DictionaryWriter.bxoj.
                global::System.Collections.Generic.IDictionary<string, object> genericDictionary =
                    value as global::System.Collections.Generic.IDictionary<string, object>;
                if (genericDictionary != null)
                    return DictionaryWriter.bxoj(genericDictionary);
                // This branch handles non-generic dictionaries, such as a Hashtable, by building
                // the object text directly.
                global::System.Collections.IDictionary dictionary = value as global::System.Collections.IDictionary;
                if (dictionary != null)
                {
                    global::System.Text.StringBuilder stringBuilder = StringBuilderFactory2.arkm();
                    // flag is true only before the first entry, so a comma goes before every entry
                    // except the first. For example, two entries give an opening brace, the first
                    // entry, a comma, the second entry and a closing brace.
                    bool flag = true;
                    stringBuilder.Append('{');
                    // The enumerator is taken by hand rather than through foreach, so the finally
                    // block below has to release it.
                    global::System.Collections.IDictionaryEnumerator enumerator = DictionaryEnumeratorFactory2.bxmr(dictionary);
                    try
                    {
                        while (EnumeratorAdvancer.aqpr(enumerator))
                        {
                            global::System.Collections.DictionaryEntry current =
                                (global::System.Collections.DictionaryEntry)EnumeratorCurrent.aruu(enumerator);
                            if (!flag)
                                stringBuilder.Append(',');
                            flag = false;
                            // The key comes from EntryKeyExtractor.ayxm and is passed through bxnz
                            // after a literal double quote. Resource message 376666 follows it,
                            // and then the entry value is appended as formatted by
                            // ValueFormatter.bxob.
                            StringBuilderAppender2.argu(StringBuilderAppender2.argu(stringBuilder.Append('"'), JsonStringEscaper.bxnz(EntryKeyExtractor.ayxm(EntryKeyAccessor.awla(ref current)))),
                                ResourceStrings.GetMessage(376666));
                            StringBuilderAppender2.argu(stringBuilder, ValueFormatter.bxob(EntryValueAccessor.awle(ref current)));
                        }
                    }
                    finally
                    {
                        // Only an enumerator that implements IDisposable is released. Release
                        // happens even when formatting an entry throws, and the exception still
                        // propagates to the caller.
                        global::System.IDisposable disposable = enumerator as global::System.IDisposable;
                        if (disposable != null)
                            DisposableReleaser.aptl(disposable);
                    }

                    StringBuilderAppender.argp(stringBuilder, '}');
                    return ObjectToStringConverter.apox(stringBuilder);
                }

                // Arrays, lists and other sequences become a bracketed list. Each item is
                // formatted by ValueFormatter.bxob, with the same first-item flag deciding where
                // commas go.
                global::System.Collections.IEnumerable enumerable = value as global::System.Collections.IEnumerable;
                if (enumerable != null && !(value is string))
                {
                    global::System.Text.StringBuilder stringBuilder = StringBuilderFactory2.arkm();
                    bool flag = true;
                    stringBuilder.Append('[');
                    global::System.Collections.IEnumerator enumerator = EnumeratorFactory.arus(enumerable);
                    try
                    {
                        while (EnumeratorAdvancer.aqpr(enumerator))
                        {
                            object obj = EnumeratorCurrent.aruu(enumerator);
                            if (!flag)
                                stringBuilder.Append(',');
                            flag = false;
                            StringBuilderAppender2.argu(stringBuilder, ValueFormatter.bxob(obj));
                        }
                    }
                    finally
                    {
                        global::System.IDisposable disposable = enumerator as global::System.IDisposable;
                        if (disposable != null)
                            DisposableReleaser.aptl(disposable);
                    }

                    StringBuilderAppender.argp(stringBuilder, ']');
                    return ObjectToStringConverter.apox(stringBuilder);
                }

                // This branch runs only when PrimitiveTypeCheck.bxnr accepts the type,
                // SerializableTypeCheck.bxnp rejects it, and SingletonHolder089.bawl returns true
                // for the type and string's runtime type. If any of these checks fails, the value
                // drops to the quoted fallback.
                global::System.Type type = ObjectTypeGetter.atam(value);
                if (PrimitiveTypeCheck.bxnr(type) && !SerializableTypeCheck.bxnp(type))
                {
                    if (SingletonHolder089.bawl(type, TypeHandleResolver.aroq(typeof(string).TypeHandle)))
                    {
                        // Only public instance properties are read. A type with none of them does
                        // not produce empty braces: it skips this block and ends up as a quoted
                        // string at the bottom.
                        global::System.Reflection.PropertyInfo[] properties = PropertyReader2.bxnt(type,
                            global::System.Reflection.BindingFlags.Instance |
                            global::System.Reflection.BindingFlags.Public);
                        if (properties.Length > 0)
                        {
                            global::System.Text.StringBuilder stringBuilder = StringBuilderFactory2.arkm();
                            bool flag = true;
                            StringBuilderAppender.argp(stringBuilder, '{');
                            for (int index = 0; index < properties.Length; ++index)
                            {
                                global::System.Reflection.PropertyInfo propertyInfo = properties[index];
                                // Properties rejected by NullPropertyCheck.bxnv are skipped and
                                // add nothing to the output.
                                if (NullPropertyCheck.bxnv(propertyInfo))
                                {
                                    object obj;
                                    // A getter that throws is skipped silently. flag is cleared
                                    // only after a successful read, so a skipped first property
                                    // does not leave a leading comma.
                                    try
                                    {
                                        obj = PropertyValueGetter.bcxj(propertyInfo, value);
                                    }
                                    catch
                                    {
                                        continue;
                                    }

                                    if (!flag)
                                        StringBuilderAppender.argp(stringBuilder, ',');
                                    flag = false;
                                    StringBuilderAppender2.argu(
                                        StringBuilderAppender2.argu(stringBuilder.Append('"'),
                                            JsonStringEscaper.bxnz(ObjectTypeNameProvider.arwe(propertyInfo))),
                                        ResourceStrings.GetMessage(376666));
                                    StringBuilderAppender2.argu(stringBuilder, ValueFormatter.bxob(obj));
                                }
                            }

                            StringBuilderAppender.argp(stringBuilder, '}');
                            return ObjectToStringConverter.apox(stringBuilder);
                        }
                    }
                }

                // The fallback takes the text from ObjectToStringConverter.apox, escapes it with
                // bxnz and wraps it like a string value. An unrecognised value therefore always
                // comes out quoted.
                return MessageFormatter2.apuh(ResourceStrings.GetMessage(376651), JsonStringEscaper.bxnz(ObjectToStringConverter.apox(value)), ResourceStrings.GetMessage(376651));
            }

            /// <summary>
            /// Uses the same dispatch as SerializeValue but with its own resource messages and no
            /// reflection branch. Any plain object goes straight to the quoted fallback.
            /// </summary>
            private static string SerializeCompactValue(object value)
            {
                object obj = value;

                if (obj == null)
                    return ResourceStrings.GetMessage(375684);

                string s = obj as string;
                if (s != null)
                    return MessageFormatter2.apuh(ResourceStrings.GetMessage(375705), JsonStringEscaper.bxnz(s), ResourceStrings.GetMessage(375705));

                // The pattern match unboxes and tests in one step: a true value picks message
                // 375776 and false picks 375757.
                if (obj is bool b)
                    return b ? ResourceStrings.GetMessage(375776) : ResourceStrings.GetMessage(375757);

                // The numeric list matches SerializeValue's exactly, so the same types fall
                // through to the later branches.
                if (obj is int || obj is long || obj is short || obj is byte ||
                    obj is uint || obj is ulong || obj is decimal || obj is double ||
                    obj is float)
                    return ObjectFormatter.bxod(obj, CultureInfoProvider.azea());

                if (obj is System.DateTime dt)
                    return MessageFormatter2.apuh(ResourceStrings.GetMessage(375705),
                        DateFormatter3.awvc(ref dt, ResourceStrings.GetMessage(375781), CultureInfoProvider.azea()),
                        ResourceStrings.GetMessage(375705));

                // The generic dictionary is again tested before IDictionary, so Dictionary<string,
                // object> never reaches the hand-built branch.
                if (obj is System.Collections.Generic.IDictionary<string, object> genericDict)
                    return DictionaryWriter.bxoj(genericDict);

                if (obj is System.Collections.IDictionary dict)
                {
                    var sb = StringBuilderFactory2.arkm();
                    bool first = true;
                    sb.Append('{');
                    // foreach casts each item to DictionaryEntry and releases a disposable
                    // enumerator by itself, which replaces the try/finally used in SerializeValue.
                    foreach (System.Collections.DictionaryEntry entry in dict)
                    {
                        System.Collections.DictionaryEntry current = entry;
                        if (!first) sb.Append(',');
                        first = false;
                        sb.Append('"').Append(JsonStringEscaper.bxnz(EntryKeyExtractor.ayxm(EntryKeyAccessor.awla(ref current)))).Append(ResourceStrings.GetMessage(375783));
                        sb.Append(ValueFormatter.bxob(EntryValueAccessor.awle(ref current)));
                    }

                    sb.Append('}');
                    return sb.ToString();
                }

                // Any IEnumerable that is not a dictionary becomes a bracketed list. For example,
                // a list holding 1 and 2 yields an opening bracket, bxob(1), a comma, bxob(2) and
                // a closing bracket.
                if (obj is System.Collections.IEnumerable enumerable && !(obj is string))
                {
                    var sb = StringBuilderFactory2.arkm();
                    bool first = true;
                    sb.Append('[');
                    foreach (var item in enumerable)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        sb.Append(ValueFormatter.bxob(item));
                    }

                    sb.Append(']');
                    return sb.ToString();
                }

                // Anything left over, including plain objects, is turned into text by apox,
                // escaped and wrapped in message 375705.
                return MessageFormatter2.apuh(ResourceStrings.GetMessage(375705), JsonStringEscaper.bxnz(ObjectToStringConverter.apox(obj)), ResourceStrings.GetMessage(375705));
            }

            /// <summary>
            /// Builds the output one character at a time. Seven specific characters get fixed
            /// replacement messages, printable ASCII is copied unchanged, and every other character
            /// is written as its numeric code.
            /// </summary>
            private static string EscapeString(string text)
            {
                // Whenever StringChecker.apvn accepts the input, the method returns string.Empty
                // without entering the loop.
                if (StringChecker.apvn(text))
                    return string.Empty;
                var sb = StringBuilderFactory2.arkm();
                // The length is re-read through StringLengthReader.apoh on every pass. It does not
                // change, because the string is not modified.
                for (int index = 0; index < StringLengthReader.apoh(text); ++index)
                {
                    char ch = CharAccessor.aqmt(text, index);
                    switch (ch)
                    {
                        case '\b':
                            sb.Append(ResourceStrings.GetMessage(370317));
                            break;
                        case '\t':
                            sb.Append(ResourceStrings.GetMessage(369436));
                            break;
                        case '\n':
                            sb.Append(ResourceStrings.GetMessage(370392));
                            break;
                        case '\f':
                            sb.Append(ResourceStrings.GetMessage(370342));
                            break;
                        case '\r':
                            sb.Append(ResourceStrings.GetMessage(369349));
                            break;
                        case '"':
                            sb.Append(ResourceStrings.GetMessage(370290));
                            break;
                        case '\\':
                            sb.Append(ResourceStrings.GetMessage(370276));
                            break;
                        default:
                            // Only codes 32 to 126 are copied as they are. Code 127 and everything
                            // above 126, such as 'é' (233), go to the numeric branch.
                            if (ch >= 32 && ch <= 126)
                            {
                                sb.Append(ch);
                                break;
                            }

                            // The char is widened to int so dju.avtm can format it by ref with
                            // format message 370871. MessageBuilder.aqon then joins the result
                            // with prefix message 370863. For 'é', code holds 233 before
                            // formatting.
                            int code = ch;
                            sb.Append(MessageBuilder.aqon(ResourceStrings.GetMessage(370863),
                                dju.avtm(ref code, ResourceStrings.GetMessage(370871))));
                            break;
                    }
                }

                return ObjectToStringConverter.apox(sb);
            }
            /// <summary>
            /// Runs once, before the first use of JsonValueWriter, and fills aghk with 32 resource
            /// messages.
            /// </summary>
            static JsonValueWriter()
            {
                // The set is created by ris.bxon with the comparer from ComparerFactory.aqpv, so
                // membership checks follow that comparer rather than default string equality.
                var hashSet = ris.bxon(ComparerFactory.aqpv());
                hashSet.Add(ResourceStrings.GetMessage(370941));
                hashSet.Add(ResourceStrings.GetMessage(370976));
                hashSet.Add(ResourceStrings.GetMessage(371019));
                hashSet.Add(ResourceStrings.GetMessage(371030));
                hashSet.Add(ResourceStrings.GetMessage(371073));
                hashSet.Add(ResourceStrings.GetMessage(371095));
                hashSet.Add(ResourceStrings.GetMessage(371150));
                hashSet.Add(ResourceStrings.GetMessage(371155));
                hashSet.Add(ResourceStrings.GetMessage(371192));
                hashSet.Add(ResourceStrings.GetMessage(371211));
                hashSet.Add(ResourceStrings.GetMessage(371231));
                hashSet.Add(ResourceStrings.GetMessage(371247));
                hashSet.Add(ResourceStrings.GetMessage(371259));
                hashSet.Add(ResourceStrings.GetMessage(371294));
                hashSet.Add(ResourceStrings.GetMessage(415474));
                hashSet.Add(ResourceStrings.GetMessage(414700));
                hashSet.Add(ResourceStrings.GetMessage(414718));
                hashSet.Add(ResourceStrings.GetMessage(416794));
                hashSet.Add(ResourceStrings.GetMessage(417055));
                hashSet.Add(ResourceStrings.GetMessage(415997));
                hashSet.Add(ResourceStrings.GetMessage(416029));
                hashSet.Add(ResourceStrings.GetMessage(416038));
                hashSet.Add(ResourceStrings.GetMessage(416079));
                hashSet.Add(ResourceStrings.GetMessage(416107));
                hashSet.Add(ResourceStrings.GetMessage(416140));
                hashSet.Add(ResourceStrings.GetMessage(416193));
                hashSet.Add(ResourceStrings.GetMessage(416233));
                hashSet.Add(ResourceStrings.GetMessage(416251));
                hashSet.Add(ResourceStrings.GetMessage(416260));
                hashSet.Add(ResourceStrings.GetMessage(416298));
                hashSet.Add(ResourceStrings.GetMessage(416313));
                hashSet.Add(ResourceStrings.GetMessage(416338));
                // The set is fully filled before it is assigned, so no reader of aghk sees a
                // partly filled set.
                LicenseRequests.JsonValueWriter.aghk = hashSet;
            }

            /// <summary>
            /// LayoutKind.Auto lets the runtime order the fields as it likes, since this struct has
            /// no fixed memory layout to keep.
            /// </summary>
            [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
            internal struct RequestAsyncStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine
            {
                /// <summary>
                /// State 0 means the struct is suspended on Awaiter, -1 means it is running after a
                /// resume, and -2 means the builder has been completed. Any value other than 0 is
                /// treated as a fresh start.
                /// </summary>
                public int State;
                public global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;
                public global::QlmLicenseLib.LicenseRequests.JsonValueWriter Writer;
                public string Argument1;
                public string Argument2;
                public global::System.Collections.Generic.IDictionary<string, object> Parameters;
                public global::System.Threading.CancellationToken CancellationToken;
                private global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.
                    ConfiguredTaskAwaiter Awaiter;

                /// <summary>
                /// Each call either starts the request, resumes it after the awaited task finishes,
                /// or ends it. Every exception, including the missing-license check, is caught and
                /// stored in the builder, so callers see it through the returned task and not as a
                /// synchronous throw.
                /// </summary>
                void global::System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext()
                {
                    global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.
                        ConfiguredTaskAwaiter awaiter;
                    string result;
                    try
                    {
                        // Any State other than 0 is treated as a fresh start.
                        if (this.State != 0)
                        {
                            // If Writer.license is null, the exception from ExceptionFactory4.axyk
                            // is thrown inside the try, so it faults the task instead of escaping
                            // MoveNext.
                            if (this.Writer.license == null)
                                throw ExceptionFactory4.axyk(ResourceStrings.GetMessage(416375));
                            // ConfigureAwait(false) means the continuation does not try to return
                            // to the caller's synchronization context.
                            awaiter = LicenseFetchTaskFactory
                                .bxnf(this.Writer, this.Writer.license, this.Argument1, this.Argument2, this.Parameters, this.CancellationToken)
                                .ConfigureAwait(false).GetAwaiter();
                            // When the fetch has already finished, the method skips suspending and
                            // goes straight to GetResult on the same call.
                            if (!awaiter.IsCompleted)
                            {
                                int state = 0;
                                this.State = state;
                                this.Awaiter = awaiter;
                                // The awaiter and State are saved before registering, because the
                                // continuation may run at once on another thread. ref this lets
                                // the builder move the struct into its own storage so the saved
                                // fields survive.
                                this.Builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            // On resume the saved awaiter is taken back and the field is reset to
                            // default, so the struct no longer holds the finished task. State -1
                            // marks it as running.
                            awaiter = this.Awaiter;
                            this.Awaiter = new global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<
                                string>.ConfiguredTaskAwaiter();
                            int state = -1;
                            this.State = state;
                        }

                        // GetResult returns the fetched string or rethrows the fetch's failure,
                        // which the catch below turns into a faulted task.
                        result = awaiter.GetResult();
                    }
                    catch (global::System.Exception ex)
                    {
                        // State is set to -2 before the builder is faulted so the machine cannot
                        // be resumed again.
                        this.State = -2;
                        AsyncBuilderFaults.bxmd(ref this.Builder, ex);
                        return;
                    }

                    // On success State also becomes -2, and then AsyncBuilderResults.bxmf
                    // completes the builder with the fetched string.
                    this.State = -2;
                    AsyncBuilderResults.bxmf(ref this.Builder, result);
                }

                [global::System.Diagnostics.DebuggerHidden]
                void global::System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(
                    global::System.Runtime.CompilerServices.IAsyncStateMachine stateMachine)
                {
                    // Forwards to the builder, which needs the boxed copy of this struct when it
                    // stores it on the heap.
                    this.Builder.SetStateMachine(stateMachine);
                }
            }

            [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
            internal partial struct ExportAsyncState : global::System.Runtime.CompilerServices.IAsyncStateMachine
            {
                /// <summary>
                /// The public fields are the inputs set before the machine starts. They hold a key,
                /// a QlmLicense, a value string, the owning writer, a cancellation token and the
                /// parameter dictionary.
                /// </summary>
                public int State;
                public global::System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;
                public string Key;
                public global::QlmLicenseLib.QlmLicense License;
                public string Value;
                public global::QlmLicenseLib.LicenseRequests.JsonValueWriter Writer;
                public global::System.Threading.CancellationToken CancellationToken;
                public global::System.Collections.Generic.IDictionary<string, object> Parameters;
                /// <summary>
                /// These private fields can only be set from inside the struct: a string-to-string
                /// dictionary, a finished flag, a stored exception, a List&lt;string&gt; enumerator
                /// and an awaiter for a string-returning task.
                /// </summary>
                private global::System.Collections.Generic.Dictionary<string, string> Values;
                private bool Finished;
                private global::System.Exception Error;
                private global::System.Collections.Generic.List<string>.Enumerator KeyEnumerator;
                private global::System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.
                    ConfiguredTaskAwaiter Awaiter;
            }
        }
    }
}
