internal static partial class LicenseRequests {
    internal sealed partial class JsonValueSerializer : LicenseRequests.LicenseRequestBase {
        /// <summary>
        /// Turns an arbitrary object into JSON text by trying its runtime type against a fixed
        /// sequence of branches, most specific first. Null, strings, booleans, numbers and dates
        /// return at once. Dictionaries and sequences are built in a StringBuilder, and each nested
        /// value is formatted through JsonValueProxy.Format. Other reference types become an object
        /// of their readable public properties, and anything left is quoted ToText output.
        /// </summary>
        private static string FormatValue2(object a) {
            if (a == null) {
                return StringTable.Resolve(98310);
            }
            // Strings are handled before the IEnumerable branch because string implements
            // IEnumerable; otherwise a string would come out as an array of characters.
            string text = a as string;
            if (text != null) {
                return SelfHolder323.Concat(StringTable.Resolve(98425), JsonEscapeProxy.Escape(text), StringTable.Resolve(98425));
            }
            if (a is bool) {
                bool flag = (bool)a;
                // Booleans map to one of two string-table entries and are not wrapped in quotes,
                // unlike strings and dates.
                return flag ? StringTable.Resolve(98417) : StringTable.Resolve(98431);
            }
            // Only these nine boxed numeric types count as numbers and are formatted with the
            // culture from CultureProvider. Types such as char, sbyte or ushort fail this test,
            // are not classes, and so end in the final quoted branch; for example (ushort)5 comes
            // out as its ToText text inside quotes.
            if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is decimal || a is double || a is float) {
                return NumberTextProxy.Format(a, CultureProvider.GetCulture());
            }
            // A DateTime is formatted with the format string from table entry 98420 and wrapped in
            // the same quote entry that strings use.
            if (a is System.DateTime) {
                System.DateTime date = (System.DateTime)a;
                return SelfHolder323.Concat(StringTable.Resolve(98425), DateFormatter.Format(ref date, StringTable.Resolve(98420), CultureProvider.GetCulture()), StringTable.Resolve(98425));
            }
            // The generic string-keyed dictionary is checked before the non-generic IDictionary,
            // and both before IEnumerable, because dictionaries are also enumerable and would
            // otherwise become arrays of entries.
            System.Collections.Generic.IDictionary<string, object> map = a as System.Collections.Generic.IDictionary<string, object>;
            if (map != null) {
                return DictionaryJsonProxy.Serialize(map);
            }
            System.Collections.IDictionary dictionary = a as System.Collections.IDictionary;
            if (dictionary != null) {
                System.Text.StringBuilder builder = SelfHolder0262.CreateBuilder();
                StringBuilderAppender.AppendChar(builder, '{');
                // The first flag puts a comma before every entry except the first, so an empty
                // dictionary yields just the two braces.
                bool first = true;
                System.Collections.IDictionaryEnumerator entries = StaticSlot042.GetEnumerator(dictionary);
                try {
                    while (SelfHolder446.MoveNext2(entries)) {
                        System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)SelfHolder434.GetCurrent(entries);
                        if (!first) {
                            StringBuilderAppender.AppendChar(builder, ',');
                        }
                        first = false;
                        // The key may be any object, so it is turned into text, escaped and
                        // quoted, then followed by the separator from table entry 98386 before the
                        // value.
                        SelfHolder0162.AppendText(SelfHolder0162.AppendText(StringBuilderAppender.AppendChar(builder, '"'), JsonEscapeProxy.Escape(StaticSlot044.GetText(StaticSlot043.GetKey(ref entry)))), StringTable.Resolve(98386));
                        SelfHolder0162.AppendText(builder, JsonValueProxy.Format(EntryValueProxy.GetValue(ref entry)));
                    }
                } finally {
                    // The non-generic enumerator is disposed only if it happens to implement
                    // IDisposable, and this runs even when formatting a value throws partway
                    // through.
                    System.IDisposable disposable = entries as System.IDisposable;
                    if (disposable != null) {
                        StreamDisposer.Dispose(disposable);
                    }
                }
                StringBuilderAppender.AppendChar(builder, '}');
                return SelfHolder0302.ToText(builder);
            }
            System.Collections.IEnumerable items = a as System.Collections.IEnumerable;
            if (items != null && !(a is string)) {
                System.Text.StringBuilder builder = SelfHolder0262.CreateBuilder();
                // Each item is formatted on its own and joined with commas; an empty sequence
                // gives just the two brackets.
                StringBuilderAppender.AppendChar(builder, '[');
                bool first = true;
                System.Collections.IEnumerator enumerator = EnumerableProxy.GetEnumerator(items);
                try {
                    while (SelfHolder446.MoveNext2(enumerator)) {
                        object item = SelfHolder434.GetCurrent(enumerator);
                        if (!first) {
                            StringBuilderAppender.AppendChar(builder, ',');
                        }
                        first = false;
                        SelfHolder0162.AppendText(builder, JsonValueProxy.Format(item));
                    }
                } finally {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) {
                        StreamDisposer.Dispose(disposable);
                    }
                }
                StringBuilderAppender.AppendChar(builder, ']');
                return SelfHolder0302.ToText(builder);
            }
            System.Type type = SelfHolder427.GetObjectType(a);
            // Only reference types other than string reach reflection. Structs not matched above
            // skip this block and fall to the final quoted branch.
            if (TypeClassProxy.IsClass(type) && !TypePrimitiveProxy.IsPrimitive(type) && TypeInequalityProxy.Differs(type, TypeHandleProvider.FromHandle(typeof(string).TypeHandle))) {
                System.Reflection.PropertyInfo[] properties = PropertyListProxy.GetProperties(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                // A class with no public instance properties skips the object form and is emitted
                // as its quoted ToText text. If it has properties but every one is skipped below,
                // the result is two braces with nothing between them.
                if (properties.Length != 0) {
                    System.Text.StringBuilder builder = SelfHolder0262.CreateBuilder();
                    StringBuilderAppender.AppendChar(builder, '{');
                    bool first = true;
                    for (int index = 0; index < properties.Length; index++) {
                        System.Reflection.PropertyInfo property = properties[index];
                        // Write-only properties are skipped before the comma logic runs, so no
                        // stray comma is left behind.
                        if (!PropertyReadProxy.CanRead(property)) {
                            continue;
                        }
                        object value;
                        // A getter that throws is not allowed to abort the whole serialization:
                        // the property is silently left out and the loop moves on.
                        try {
                            value = SelfHolder430.GetValue(property, a);
                        } catch {
                            continue;
                        }
                        if (!first) {
                            StringBuilderAppender.AppendChar(builder, ',');
                        }
                        first = false;
                        // The property name comes from ByteStreamFactory.GetName, is escaped and
                        // quoted, and is followed by the same key separator that the dictionary
                        // branch uses.
                        SelfHolder0162.AppendText(SelfHolder0162.AppendText(StringBuilderAppender.AppendChar(builder, '"'), JsonEscapeProxy.Escape(ByteStreamFactory.GetName(property))), StringTable.Resolve(98386));
                        SelfHolder0162.AppendText(builder, JsonValueProxy.Format(value));
                    }
                    StringBuilderAppender.AppendChar(builder, '}');
                    return SelfHolder0302.ToText(builder);
                }
            }
            // The fallback for every type the branches above did not claim: its ToText text is
            // escaped and quoted, so it always produces a JSON string.
            return SelfHolder323.Concat(StringTable.Resolve(98425), JsonEscapeProxy.Escape(SelfHolder0302.ToText(a)), StringTable.Resolve(98425));
        }
        /// <summary>
        /// Follows the same branch order as FormatValue2 but uses different string-table entries
        /// for null, quotes, booleans, the date format and the key separator. It has no
        /// public-property branch, so a plain object always ends as quoted ToText text.
        /// </summary>
        private static string FormatValueAlternate(object a) {
            if (a == null) {
                return StringTable.Resolve(104377);
            }
            string text = a as string;
            if (text != null) {
                return SelfHolder323.Concat(StringTable.Resolve(104364), JsonEscapeProxy.Escape(text), StringTable.Resolve(104364));
            }
            if (a is bool) {
                bool flag = (bool)a;
                return flag ? StringTable.Resolve(102831) : StringTable.Resolve(102843);
            }
            if (a is int || a is long || a is short || a is byte || a is uint || a is ulong || a is decimal || a is double || a is float) {
                return NumberTextProxy.Format(a, CultureProvider.GetCulture());
            }
            if (a is System.DateTime) {
                System.DateTime date = (System.DateTime)a;
                return SelfHolder323.Concat(StringTable.Resolve(104364), DateFormatter.Format(ref date, StringTable.Resolve(102429), CultureProvider.GetCulture()), StringTable.Resolve(104364));
            }
            System.Collections.Generic.IDictionary<string, object> map = a as System.Collections.Generic.IDictionary<string, object>;
            if (map != null) {
                string serialized = DictionaryJsonProxy.Serialize(map);
                return serialized;
            }
            System.Collections.IDictionary dictionary = a as System.Collections.IDictionary;
            if (dictionary != null) {
                System.Text.StringBuilder builder = SelfHolder0262.CreateBuilder();
                StringBuilderAppender.AppendChar(builder, '{');
                bool first = true;
                System.Collections.IDictionaryEnumerator entries = StaticSlot042.GetEnumerator(dictionary);
                try {
                    while (SelfHolder446.MoveNext2(entries)) {
                        System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)SelfHolder434.GetCurrent(entries);
                        if (!first) {
                            StringBuilderAppender.AppendChar(builder, ',');
                        }
                        first = false;
                        SelfHolder0162.AppendText(SelfHolder0162.AppendText(StringBuilderAppender.AppendChar(builder, '"'), JsonEscapeProxy.Escape(StaticSlot044.GetText(StaticSlot043.GetKey(ref entry)))), StringTable.Resolve(102525));
                        SelfHolder0162.AppendText(builder, JsonValueProxy.Format(EntryValueProxy.GetValue(ref entry)));
                    }
                } finally {
                    System.IDisposable disposable = entries as System.IDisposable;
                    if (disposable != null) {
                        StreamDisposer.Dispose(disposable);
                    }
                }
                StringBuilderAppender.AppendChar(builder, '}');
                return SelfHolder0302.ToText(builder);
            }
            System.Collections.IEnumerable items = a as System.Collections.IEnumerable;
            if (items != null && !(a is string)) {
                System.Text.StringBuilder builder = SelfHolder0262.CreateBuilder();
                StringBuilderAppender.AppendChar(builder, '[');
                bool first = true;
                System.Collections.IEnumerator enumerator = EnumerableProxy.GetEnumerator(items);
                try {
                    while (SelfHolder446.MoveNext2(enumerator)) {
                        object item = SelfHolder434.GetCurrent(enumerator);
                        if (!first) {
                            StringBuilderAppender.AppendChar(builder, ',');
                        }
                        first = false;
                        SelfHolder0162.AppendText(builder, JsonValueProxy.Format(item));
                    }
                } finally {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) {
                        StreamDisposer.Dispose(disposable);
                    }
                }
                StringBuilderAppender.AppendChar(builder, ']');
                return SelfHolder0302.ToText(builder);
            }
            // Every type not matched above, including classes that have public properties, ends
            // here as an escaped, quoted string.
            return SelfHolder323.Concat(StringTable.Resolve(104364), JsonEscapeProxy.Escape(SelfHolder0302.ToText(a)), StringTable.Resolve(104364));
        }
        /// <summary>
        /// Escapes text for use inside a JSON string one UTF-16 char at a time. Null and empty
        /// input both return an empty string. Quote, backslash and the five named control
        /// characters get their own replacement entries, printable ASCII is copied as is, and every
        /// other char is written as a prefix entry plus its numeric code.
        /// </summary>
        private static string EscapeString(string a) {
            if (StringHelper.IsNullOrEmpty(a)) {
                return string.Empty;
            }
            System.Text.StringBuilder b = SelfHolder0262.CreateBuilder();
            string text = a;
            int index = 0;
            // The loop runs over UTF-16 code units, so a character outside the Basic Multilingual
            // Plane arrives as two surrogate chars, and each one is escaped separately by the
            // numeric branch.
            while (index < SelfHolder385.GetLength(text)) {
                char c = CharAccessor.GetChar(text, index);
                switch (c) {
                    case '"':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(108918));
                        break;
                    case '\\':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(110524));
                        break;
                    case '\b':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(108988));
                        break;
                    case '\f':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(109044));
                        break;
                    case '\n':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(109033));
                        break;
                    case '\r':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(109038));
                        break;
                    case '\t':
                        SelfHolder0162.AppendText(b, StringTable.Resolve(109027));
                        break;
                    default:
                        // Anything below space (32) or above '~' (126) that has no case of its own
                        // is written as a numeric code. For example 'é' is 233, which exceeds 126,
                        // so it is emitted as table entry 108604 followed by 233 formatted with
                        // the format string in entry 108599.
                        if (c < ' ' || c > '~') {
                            int code = c;
                            SelfHolder0162.AppendText(b, StringJoiner.Concat(StringTable.Resolve(108604), DateFormatter3.Format(ref code, StringTable.Resolve(108599))));
                            break;
                        }
                        StringBuilderAppender.AppendChar(b, c);
                        break;
                }
                index++;
            }
            return SelfHolder0302.ToText(b);
        }
        /// <summary>
        /// Fills a HashSet of 32 string-table entries, compared with the comparer from
        /// SelfHolder379.GetComparer. Any duplicate under that comparer would be stored once, so
        /// the set holds at most 32 keys.
        /// </summary>
        static JsonValueSerializer() {
            System.Collections.Generic.HashSet<string> a = HashSetFactory.Create(SelfHolder379.GetComparer());
            HashSetAdder.Add(a, StringTable.Resolve(108789));
            HashSetAdder.Add(a, StringTable.Resolve(108757));
            HashSetAdder.Add(a, StringTable.Resolve(109352));
            HashSetAdder.Add(a, StringTable.Resolve(109333));
            HashSetAdder.Add(a, StringTable.Resolve(109417));
            HashSetAdder.Add(a, StringTable.Resolve(109395));
            HashSetAdder.Add(a, StringTable.Resolve(109492));
            HashSetAdder.Add(a, StringTable.Resolve(109471));
            HashSetAdder.Add(a, StringTable.Resolve(109442));
            HashSetAdder.Add(a, StringTable.Resolve(109559));
            HashSetAdder.Add(a, StringTable.Resolve(109531));
            HashSetAdder.Add(a, StringTable.Resolve(109515));
            HashSetAdder.Add(a, StringTable.Resolve(109511));
            HashSetAdder.Add(a, StringTable.Resolve(109092));
            HashSetAdder.Add(a, StringTable.Resolve(109170));
            HashSetAdder.Add(a, StringTable.Resolve(109159));
            HashSetAdder.Add(a, StringTable.Resolve(109141));
            HashSetAdder.Add(a, StringTable.Resolve(109247));
            HashSetAdder.Add(a, StringTable.Resolve(109221));
            HashSetAdder.Add(a, StringTable.Resolve(109195));
            HashSetAdder.Add(a, StringTable.Resolve(109310));
            HashSetAdder.Add(a, StringTable.Resolve(109285));
            HashSetAdder.Add(a, StringTable.Resolve(109269));
            HashSetAdder.Add(a, StringTable.Resolve(107833));
            HashSetAdder.Add(a, StringTable.Resolve(107824));
            HashSetAdder.Add(a, StringTable.Resolve(107819));
            HashSetAdder.Add(a, StringTable.Resolve(107795));
            HashSetAdder.Add(a, StringTable.Resolve(107777));
            HashSetAdder.Add(a, StringTable.Resolve(107880));
            HashSetAdder.Add(a, StringTable.Resolve(107858));
            HashSetAdder.Add(a, StringTable.Resolve(107843));
            HashSetAdder.Add(a, StringTable.Resolve(107954));
            // KnownKeys is assigned only after every Add has run, so code reading it never sees a
            // partly filled set.
            KnownKeys = a;
        }
        /// <summary>
        /// Runs one awaited call as a resumable state machine. Each MoveNext either starts the send
        /// or resumes after it, and in both cases it ends by completing builder with the response
        /// string or with the exception that was raised.
        /// </summary>
        internal sealed class SendRequestAsyncStateMachine : System.Runtime.CompilerServices.IAsyncStateMachine {
            /// <summary>
            /// State -1 or any other non-zero value means start from the beginning, 0 means
            /// suspended on awaiter, and -2 means finished, with the result or exception already
            /// set on builder.
            /// </summary>
            public int state;
            public System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> builder;
            public string firstArg;
            public string secondArg;
            public System.Collections.Generic.IDictionary<string, object> values;
            public System.Threading.CancellationToken cancellationToken;
            public LicenseRequests.JsonValueSerializer owner;
            private string result;
            private System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
            public SendRequestAsyncStateMachine() {
            }
            void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext() {
                int currentState = state;
                string text;
                try {
                    System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter currentAwaiter;
                    if (currentState != 0) {
                        // The missing-license exception is thrown inside the try, so it reaches
                        // the caller as a faulted task through SetException and is not thrown
                        // directly out of MoveNext.
                        if (owner.License == null) {
                            throw InstanceHolder334.CreateException(StringTable.Resolve(107923));
                        }
                        // ConfigureAwait(false) means the continuation does not need to return to
                        // the caller's synchronization context when the send completes.
                        System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string> awaitable = StaticSlot031.ConfigureAwait(LicenseRequestProxy.SendAsync(owner, owner.License, firstArg, secondArg, values, cancellationToken), false);
                        currentAwaiter = StaticSlot032.GetAwaiter(ref awaitable);
                        // If the send has already completed, the machine does not suspend and goes
                        // straight to GetResult in the same call.
                        if (!StaticSlot033.IsCompleted(ref currentAwaiter)) {
                            state = currentState = 0;
                            // The awaiter is saved in a field, and state is set to 0 before
                            // scheduling, so the next MoveNext takes the resume branch and finds
                            // the pending operation.
                            awaiter = currentAwaiter;
                            LicenseRequests.JsonValueSerializer.SendRequestAsyncStateMachine stateMachine = this;
                            builder.AwaitUnsafeOnCompleted<System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter, LicenseRequests.JsonValueSerializer.SendRequestAsyncStateMachine>(ref currentAwaiter, ref stateMachine);
                            return;
                        }
                    } else {
                        // On resume the stored awaiter is taken back and the field is reset to
                        // default, which drops the reference to the finished operation. State
                        // returns to -1 while the machine runs.
                        currentAwaiter = awaiter;
                        awaiter = default(System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                        state = currentState = -1;
                    }
                    // GetResult returns the response string, or rethrows the send's exception,
                    // which the catch below turns into a faulted task.
                    result = StaticSlot034.GetResult(ref currentAwaiter);
                    text = result;
                } catch (System.Exception ex) {
                    // State is set to -2 before SetException so the machine is marked finished
                    // whichever way it ends.
                    state = -2;
                    SelfHolder0072.SetException(ref builder, ex);
                    return;
                }
                state = -2;
                // Success path: SetResult completes the task with the response string from the
                // send.
                SelfHolder0082.SetResult(ref builder, text);
            }
            /// <summary>
            /// Intentionally empty: there is no state to set up when a machine reference is handed
            /// over.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine a) {
            }
        }
        internal sealed partial class LicenseSerializeState : System.Runtime.CompilerServices.IAsyncStateMachine {
            /// <summary>
            /// Public fields carry the inputs: the license, a default URL, a tag, the parameter
            /// map, a cancellation token and the owning serializer.
            /// </summary>
            public int State;
            public System.Runtime.CompilerServices.AsyncTaskMethodBuilder<string> Builder;
            public QlmLicenseLib.QlmLicense License;
            public string DefaultUrl;
            public string Tag;
            public System.Collections.Generic.IDictionary<string, object> Parameters;
            public System.Threading.CancellationToken CancelToken;
            public LicenseRequests.JsonValueSerializer Owner;
            private string Url;
            private System.Collections.Generic.List<string> Urls;
            private System.Collections.Generic.Dictionary<string, string> Headers;
            private bool Verified;
            private System.Exception Error;
            /// <summary>
            /// List&lt;string&gt;.Enumerator is a mutable struct. Keeping it in a field, instead of
            /// a copy, is what lets an iteration keep its position between calls.
            /// </summary>
            private System.Collections.Generic.List<string>.Enumerator UrlEnumerator;
            private string CurrentUrl;
            private string Query;
            private string Target;
            private string ResponseText;
            private string RawResponse;
            private System.Exception Failure;
            private string Reply;
            private string ReplyText;
            private string ReplyRaw;
            private System.Exception ReplyFailure;
            /// <summary>
            /// Holds a pending awaiter of the same string-producing task type that
            /// SendRequestAsyncStateMachine awaits.
            /// </summary>
            private System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter Awaiter;
            public LicenseSerializeState() {
            }
        }
    }
}
