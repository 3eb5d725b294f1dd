internal static partial class ConversionHelpers {
    internal sealed partial class DefaultJsonSerializer : ConversionHelpers.IJsonSerializer {
        /// <summary>
        /// Builds a URL query string of key=value pairs joined by '&amp;', with each key
        /// URL-encoded. A null or empty dictionary yields an empty string. Entries whose value is
        /// null are left out entirely, key included.
        /// </summary>
        private static string BuildQueryString2(System.Collections.Generic.IDictionary<string, object> parameters) {
            if(parameters == null || DictionaryHelper.becf(parameters) == 0) {
                return string.Empty;
            }

            var builder = Holder518.agiv();
            // Tracks whether anything has been written yet, so that '&' goes only between pairs
            // and never before the first one.
            var first = true;
            foreach(var pair in parameters) {
                var entry = pair;
                if(KeyValueAccessor.bdzl(ref entry) == null) {
                    continue;
                }

                // Integer arrays are handled before the general sequence case so that each element
                // gets its own pair under the same key. For example, ids = [3, 5] gives
                // "ids=3&ids=5", and the numbers are appended without URL-encoding.
                if(KeyValueAccessor.bdzl(ref entry) is int[] numbers) {
                    // An empty integer array still emits the key once with nothing after '=', for
                    // example "ids=".
                    if(numbers.Length == 0) {
                        if(!first) CharAppender.akjx(builder, '&');
                        first = false;
                        Holder523.agjf(builder, UrlEncoder.arro(KeyValueReader.bdzj(ref entry) ?? string.Empty));
                        CharAppender.akjx(builder, '=');
                        continue;
                    }

                    for(var index = 0; index < numbers.Length; index++) {
                        var number = numbers[index];
                        if(!first) CharAppender.akjx(builder, '&');
                        first = false;
                        Holder523.agjf(builder, UrlEncoder.arro(KeyValueReader.bdzj(ref entry) ?? string.Empty));
                        CharAppender.akjx(builder, '=');
                        Holder523.agjf(builder, Holder473.agfj(ref number));
                    }

                    continue;
                }

                // The key and '=' are written before the value's type is checked, so each branch
                // below only appends the value text. A value the branches skip leaves "key=" in
                // the output.
                if(!first) CharAppender.akjx(builder, '&');
                first = false;
                Holder523.agjf(builder, UrlEncoder.arro(KeyValueReader.bdzj(ref entry) ?? string.Empty));
                CharAppender.akjx(builder, '=');

                if(KeyValueAccessor.bdzl(ref entry) is string text) {
                    Holder523.agjf(builder, UrlEncoder.arro(text));
                    continue;
                }

                if(KeyValueAccessor.bdzl(ref entry) is System.DateTime date) {
                    // A date is formatted with a pattern and a second argument, both taken from
                    // the shared tables, and the result is then URL-encoded.
                    Holder523.agjf(builder, UrlEncoder.arro(DateFormatter.ahjd(ref date, StringTable.Lookup(162975), Holder290.afrh())));
                    continue;
                }

                if(KeyValueAccessor.bdzl(ref entry) is bool flag) {
                    // A boolean is written as one of two string-table entries and is not
                    // URL-encoded.
                    Holder523.agjf(builder, flag ? StringTable.Lookup(163606) : StringTable.Lookup(163631));
                    continue;
                }

                // Any other sequence becomes a single value. Each item is converted to text, null
                // items become empty strings, and the items are joined with a separator from the
                // string table and encoded once.
                var sequence = KeyValueAccessor.bdzl(ref entry) as System.Collections.IEnumerable;
                if(sequence != null && !(KeyValueAccessor.bdzl(ref entry) is string)) {
                    var items = ListFactory2.ahqn();
                    var enumerator = EnumeratorFactory2.akwr(sequence);
                    try {
                        while(Holder427.agbv(enumerator)) {
                            var item = Holder421.agbj(enumerator);
                            ListAdder.agzf(items, (item != null ? ValueConverter3.aeet(item) : null) ?? string.Empty);
                        }
                    }
                    finally {
                        if(enumerator is System.IDisposable disposable) {
                            ResourceReleaser.aeff(disposable);
                        }
                    }

                    // An empty sequence appends nothing, so the pair stays as "key=".
                    if(ListCounter2.arqu(items) > 0) {
                        Holder523.agjf(builder, UrlEncoder.arro(StringJoiner.asyw(StringTable.Lookup(163392), items)));
                    }

                    continue;
                }

                // The fallback for every other value type converts the value to text and
                // URL-encodes it.
                Holder523.agjf(builder, UrlEncoder.arro(ValueConverter3.aeet(KeyValueAccessor.bdzl(ref entry))));
            }

            return ValueConverter3.aeet(builder);
        }

        /// <summary>
        /// Copies the parameters into a new dictionary, renaming keys that appear in the alias
        /// table. A null or empty input is returned as-is rather than copied.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, object> NormalizeParameters(System.Collections.Generic.IDictionary<string, object> parameters, string scope) {
            if(parameters == null || DictionaryHelper.becf(parameters) == 0) {
                return parameters;
            }

            // The alias table is rebuilt on every call, and several source keys can map to the
            // same target name, as the first two additions do.
            var aliases = DictionaryFactory.alwf(InstanceHolder535.ajud());
            DictionaryAdder.alwh(aliases, StringTable.Lookup(160899), StringTable.Lookup(160918));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161650), StringTable.Lookup(160918));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161660), StringTable.Lookup(161587));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161540), StringTable.Lookup(161698));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161717), StringTable.Lookup(161722));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161678), StringTable.Lookup(161684));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161689), StringTable.Lookup(161390));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161397), StringTable.Lookup(161347));
            DictionaryAdder.alwh(aliases, StringTable.Lookup(161304), StringTable.Lookup(161522));
            var result = DictionaryFactory4.axqi(InstanceHolder535.ajud());
            // Holds the alias that the lookup writes out. It is reused across iterations and only
            // read when the lookup succeeds.
            string alias = null;
            foreach(var pair in parameters) {
                var entry = pair;
                // A key with no alias keeps its original name.
                var name = KeyMatcher.beep(aliases, KeyValueReader.bdzj(ref entry), ref alias) ? alias : KeyValueReader.bdzj(ref entry);
                // For one particular key, matched ignoring case against the original name, an
                // empty integer array is stored as null under the mapped name instead of being
                // stored as the array.
                if(StringEqualityChecker.ajwn(KeyValueReader.bdzj(ref entry), StringTable.Lookup(161529), System.StringComparison.OrdinalIgnoreCase)) {
                    if(KeyValueAccessor.bdzl(ref entry) == null || (KeyValueAccessor.bdzl(ref entry) is int[] numbers && numbers.Length == 0)) {
                        DictionaryWriter.axqk(result, name, null);
                        continue;
                    }
                }

                DictionaryWriter.axqk(result, name, KeyValueAccessor.bdzl(ref entry));
            }

            return result;
        }

        /// <summary>
        /// Writes the dictionary as a JSON object: quoted, escaped keys, a separator string from
        /// the table, values formatted by JsonValueFormatter.beet, and commas between entries. An
        /// empty dictionary gives "{}", and a null one returns a fixed string-table entry instead.
        /// </summary>
        private static string ToJsonString(System.Collections.Generic.IDictionary<string, object> values) {
            if(values == null) {
                return StringTable.Lookup(158155);
            }

            var builder = Holder518.agiv();
            CharAppender.akjx(builder, '{');
            var first = true;
            foreach(var pair in values) {
                var entry = pair;
                if(!first) {
                    CharAppender.akjx(builder, ',');
                }

                first = false;
                CharAppender.akjx(builder, '"');
                // A null key is written as an empty quoted name rather than being skipped.
                Holder523.agjf(builder, JsonStringEscaper.beer(KeyValueReader.bdzj(ref entry) ?? string.Empty));
                CharAppender.akjx(builder, '"');
                Holder523.agjf(builder, StringTable.Lookup(158152));
                Holder523.agjf(builder, JsonValueFormatter.beet(KeyValueAccessor.bdzl(ref entry)));
            }

            CharAppender.akjx(builder, '}');
            return ValueConverter3.aeet(builder);
        }
    }
}
