/*
 * Turns license data and request parameters into text for license server calls.
 * BuildLicenseHeaders builds a string map from base entries plus values read from the license and
 * the local clock, and ExecuteLicensedAsync starts LicenseRequestStateMachine with the caller's
 * arguments and returns its task. BuildQueryString flattens a parameter dictionary into '&'-joined
 * key=value pairs, passing values that gss.zsf accepts on to gst.zsh. AppendProperties writes an
 * object's public properties the same way under prefixed names. These writers share one
 * StringBuilder and pass isFirstPair by reference, so the rule of writing '&' before every pair
 * but the first holds across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class IdentifierFormatter : FormatterBase
    {
        /// <summary>
        /// Returns the map of header values for a license request; a value is added only when its
        /// check passes, so a missing field drops its key rather than sending an empty value.
        /// </summary>
        private Dictionary<string, string> BuildLicenseHeaders(QlmLicense license)
        {
            // Base entries come from DictionaryCopier.zgu over SingletonHolder141.njd(); every
            // assignment below uses the indexer, which replaces any value already stored under the
            // same key, including a base one.
            Dictionary<string, string> payload = DictionaryCopier.zgu(SingletonHolder141.njd());
            if (!StringChecks.lny(cji.qzl(license)))
            {
                payload[ResourceStrings.kol(50803)] = cji.qzl(license);
            }

            if (!StringChecks.lny(gsp.zrz(license)))
            {
                payload[ResourceStrings.kol(49378)] = gsp.zrz(license);
            }

            // The credential object is read only when gsq.zsb returns non-null; its two values are
            // checked independently, so either can be sent without the other.
            if (gsq.zsb(license) != null)
            {
                if (!StringChecks.lny(CredentialUserReader.yke(gsq.zsb(license))))
                {
                    payload[ResourceStrings.kol(56373)] = CredentialUserReader.yke(gsq.zsb(license));
                }

                if (!StringChecks.lny(CredentialPasswordReader.ykg(gsq.zsb(license))))
                {
                    payload[ResourceStrings.kol(56382)] = CredentialPasswordReader.ykg(gsq.zsb(license));
                }
            }

            // The current offset is turned into a double, and the entry is written only when that
            // number is nonzero; a zero offset leaves key 57295 out entirely.
            DateTimeOffset now = gnc.zgy();
            TimeSpan offset = gnd.zha(ref now);
            double offsetValue = dun.twa(ref offset);
            bool hasOffset = offsetValue != 0d;
            if (hasOffset)
            {
                // The nonzero offset is written as text using the pattern from resource 57329.
                payload[ResourceStrings.kol(57295)] = gne.zhc(ref offsetValue, ResourceStrings.kol(57329));
            }

            // This entry is written last, so it replaces any earlier value stored under the same
            // key.
            if (!StringChecks.lny(gsi.zrl(license)))
            {
                payload[ResourceStrings.kol(57336)] = gsi.zrl(license);
            }

            return payload;
        }

        /// <summary>
        /// Packs the arguments and this formatter into LicenseRequestStateMachine and returns the
        /// task that its builder completes; the request logic runs inside that state machine.
        /// </summary>
        public Task<string> ExecuteLicensedAsync(QlmLicense license, string productId, string suffix, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            var stateMachine = new LicenseRequestStateMachine();
            stateMachine.builder = AsyncTaskMethodBuilder<string>.Create();
            stateMachine.formatter = this;
            stateMachine.license = license;
            stateMachine.productId = productId;
            stateMachine.suffix = suffix;
            stateMachine.parameters = parameters;
            stateMachine.cancellationToken = cancellationToken;
            // The state -1 marks the machine as not yet started, so its first step begins at the
            // top.
            stateMachine.state = -1;
            // Start runs the machine on the calling thread until it first suspends or finishes, so
            // any exception thrown before then is stored in the returned task instead of being
            // thrown here.
            stateMachine.builder.Start(ref stateMachine);
            return stateMachine.builder.Task;
        }

        /// <summary>
        /// Flattens the dictionary into a form-style string, writing pairs in the order the
        /// dictionary enumerates them.
        /// </summary>
        private static string BuildQueryString(IDictionary<string, object> payloadObject)
        {
            bool isPayloadNull = payloadObject == null;
            bool hasPayloadValues = !isPayloadNull && DictionaryChecks.zpr(payloadObject) > 0;
            // Both a null dictionary and a count of zero from DictionaryChecks.zpr return an empty
            // string without taking a builder.
            bool shouldReturnEmpty = isPayloadNull || !hasPayloadValues;
            if (shouldReturnEmpty)
            {
                return string.Empty;
            }

            StringBuilder formPayload = StringBuilderPool.loa();
            // Stays true until the first pair is written; it decides whether '&' is placed before
            // each pair, including pairs written by gst.zsh.
            bool isFirstPair = true;
            foreach (KeyValuePair<string, object> pair in payloadObject)
            {
                KeyValuePair<string, object> payloadItem = pair;
                // A null value still produces the key followed by '=' and nothing after it, so
                // {"a": null} gives "a=".
                bool isNullPair = PairValues.zmj(ref payloadItem) == null;
                if (isNullPair)
                {
                    bool shouldAppendDelimiter = !isFirstPair;
                    if (shouldAppendDelimiter)
                    {
                        BitWriter.kzb(formPayload, '&');
                    }

                    isFirstPair = false;
                    // Concatenating with string.Empty turns a null key into an empty string before
                    // it is encoded.
                    StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(string.Empty + PairKeys.zmh(ref payloadItem)));
                    BitWriter.kzb(formPayload, '=');
                    continue;
                }

                // Integer arrays are tested before gss.zsf, so they never reach it; each element
                // repeats the key, so {"ids": [1, 2]} gives "ids=1&ids=2", and an empty array
                // writes nothing, not even the key.
                if (PairValues.zmj(ref payloadItem) is int[] numericListValues)
                {
                    bool hasNumericListValues = numericListValues.Length > 0;
                    if (!hasNumericListValues)
                    {
                        continue;
                    }

                    foreach (int numericListValue in numericListValues)
                    {
                        int numericValue = numericListValue;
                        bool shouldAppendNumericSeparator = !isFirstPair;
                        if (shouldAppendNumericSeparator)
                        {
                            BitWriter.kzb(formPayload, '&');
                        }

                        isFirstPair = false;
                        StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(string.Empty + PairKeys.zmh(ref payloadItem)));
                        BitWriter.kzb(formPayload, '=');
                        StringBuilderAppender.kzv(formPayload, ComputerIdFormatter.lza(ref numericValue));
                    }

                    continue;
                }

                // Values that gss.zsf accepts are written by gst.zsh under the key; isFirstPair is
                // passed by reference so separators stay correct after that call returns.
                if (gss.zsf(PairValues.zmj(ref payloadItem)))
                {
                    string keyName = string.Empty + PairKeys.zmh(ref payloadItem);
                    gst.zsh(formPayload, keyName, PairValues.zmj(ref payloadItem), ref isFirstPair);
                    continue;
                }

                bool shouldAppendStandardSeparator = !isFirstPair;
                if (shouldAppendStandardSeparator)
                {
                    BitWriter.kzb(formPayload, '&');
                }

                isFirstPair = false;
                StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(string.Empty + PairKeys.zmh(ref payloadItem)));
                BitWriter.kzb(formPayload, '=');
                // From here on, key and '=' are already written, so every branch below only
                // appends the value text.
                bool hasStringValue = (PairValues.zmj(ref payloadItem) as string) != null;
                if (hasStringValue)
                {
                    StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(PairValues.zmj(ref payloadItem) as string));
                    continue;
                }

                bool isDateTimeValue = PairValues.zmj(ref payloadItem) is DateTime;
                bool shouldFormatDate = isDateTimeValue;
                if (shouldFormatDate)
                {
                    DateTime payloadDate = (DateTime)PairValues.zmj(ref payloadItem);
                    // Dates are formatted with the pattern from resource 57101 and the culture
                    // from CultureProvider2.loc, then encoded.
                    StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(DateFormatter2.mjo(ref payloadDate, ResourceStrings.kol(57101), CultureProvider2.loc())));
                    continue;
                }

                bool isBooleanValue = PairValues.zmj(ref payloadItem) is bool;
                bool shouldWriteBoolean = isBooleanValue;
                if (shouldWriteBoolean)
                {
                    bool payloadBool = (bool)PairValues.zmj(ref payloadItem);
                    // Booleans write one of two resource strings unencoded, 57109 for true and
                    // 57103 for false.
                    StringBuilderAppender.kzv(formPayload, payloadBool ? ResourceStrings.kol(57109) : ResourceStrings.kol(57103));
                    continue;
                }

                // Strings were handled above, so this catches other sequences; each item is
                // converted to text, null items become empty strings, and the joined text uses the
                // separator from resource 57114.
                var enumerable = PairValues.zmj(ref payloadItem) as IEnumerable;
                bool isCollectionValue = enumerable != null && !(PairValues.zmj(ref payloadItem) is string);
                bool shouldSerializeCollection = isCollectionValue;
                if (shouldSerializeCollection)
                {
                    var payloadList = SingletonHolder129.nif();
                    foreach (object collectionItem in enumerable)
                    {
                        string itemText = collectionItem != null ? StringConverter.lal(collectionItem) : null;
                        SingletonHolder130.nih(payloadList, itemText ?? string.Empty);
                    }

                    // An empty sequence leaves just "key=" in the output, because the key and '='
                    // were appended before this branch.
                    bool shouldWriteCollection = payloadList.Count > 0;
                    if (shouldWriteCollection)
                    {
                        StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(SingletonHolder353.nzm(ResourceStrings.kol(57114), payloadList)));
                    }

                    continue;
                }

                // Any other value falls back to StringConverter.lal and is encoded.
                StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(StringConverter.lal(PairValues.zmj(ref payloadItem))));
            }

            return StringConverter.lal(formPayload);
        }

        /// <summary>
        /// Returns true only for a non-null value whose type passes PrimitiveTypeCheck.zsn and has
        /// at least one public instance property, after the exclusions below.
        /// </summary>
        private static bool IsSimpleValue(object value)
        {
            if (value == null)
            {
                return false;
            }

            Type payloadType = TypeResolver.mos(value);
            // Types flagged by EnumTypeCheck.zsj or TypeChecks.swx are rejected first.
            bool isExcludedType = EnumTypeCheck.zsj(payloadType) || TypeChecks.swx(payloadType);
            if (isExcludedType)
            {
                return false;
            }

            // String, DateTime, decimal and Guid are rejected by an explicit match through
            // gqk.znp, whatever the later checks would return.
            if (gqk.znp(payloadType, typeof(string)) || gqk.znp(payloadType, typeof(DateTime)) || gqk.znp(payloadType, typeof(decimal)) || gqk.znp(payloadType, typeof(Guid)))
            {
                return false;
            }

            // Types that gpy.zmr relates to IEnumerable are rejected when
            // AssignableTypeChecker.zsl also holds against string.
            if (gpy.zmr(typeof(IEnumerable), payloadType) && AssignableTypeChecker.zsl(payloadType, typeof(string)))
            {
                return false;
            }

            return PrimitiveTypeCheck.zsn(payloadType) && PropertyLister.zsp(payloadType, BindingFlags.Instance | BindingFlags.Public).Length > 0;
        }

        /// <summary>
        /// Writes each readable, non-null public instance property of propertyOwner as a pair named
        /// from prefix; a null owner writes nothing and leaves isFirstPair unchanged.
        /// </summary>
        private static void AppendProperties(StringBuilder formPayload, string prefix, object propertyOwner, ref bool isFirstPair)
        {
            if (propertyOwner == null)
            {
                return;
            }

            Type propertyOwnerType = TypeResolver.mos(propertyOwner);
            PropertyInfo[] publicProperties = PropertyLister.zsp(propertyOwnerType, BindingFlags.Instance | BindingFlags.Public);
            int propertyIndex = 0;
            while (propertyIndex < publicProperties.Length)
            {
                PropertyInfo propertyInfo = publicProperties[propertyIndex];
                // Properties that fail IndexedPropertyCheck.zsr are skipped before any read is
                // tried.
                bool cannotReadProperty = !IndexedPropertyCheck.zsr(propertyInfo);
                if (cannotReadProperty)
                {
                    propertyIndex++;
                    continue;
                }

                object propertyValue;
                try
                {
                    // Any exception from reading a property is swallowed and that property is
                    // skipped, so one failing getter does not stop the rest.
                    propertyValue = PropertyValueReader.zqb(propertyInfo, propertyOwner);
                }
                catch
                {
                    propertyIndex++;
                    continue;
                }

                // Unlike top-level null values, which still write "key=", a null property writes
                // nothing.
                bool hasNoPropertyValue = propertyValue == null;
                if (hasNoPropertyValue)
                {
                    propertyIndex++;
                    continue;
                }

                // With no prefix the bare property name is used; otherwise MessageFormatter.mro
                // joins prefix and name with the text from resource 56145, which builds longer
                // names as nesting goes deeper.
                string propertyPrefix = StringChecks.lny(prefix) ? PropertyNameResolver.wwj(propertyInfo) : MessageFormatter.mro(prefix, ResourceStrings.kol(56145), PropertyNameResolver.wwj(propertyInfo));
                // Values accepted by gss.zsf go to gst.zsh under the combined name, with
                // isFirstPair passed through so separators stay consistent.
                bool isTerminalValue = gss.zsf(propertyValue);
                bool shouldAppendTerminalValue = isTerminalValue;
                if (shouldAppendTerminalValue)
                {
                    gst.zsh(formPayload, propertyPrefix, propertyValue, ref isFirstPair);
                    propertyIndex++;
                    continue;
                }

                bool shouldAppendSeparator = !isFirstPair;
                if (shouldAppendSeparator)
                {
                    BitWriter.kzb(formPayload, '&');
                }

                isFirstPair = false;
                StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(propertyPrefix));
                BitWriter.kzb(formPayload, '=');
                bool hasStringPropertyValue = (propertyValue as string) != null;
                if (hasStringPropertyValue)
                {
                    StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(propertyValue as string));
                    propertyIndex++;
                    continue;
                }

                bool isDateTimePropertyValue = propertyValue is DateTime;
                bool shouldFormatDateTimeValue = isDateTimePropertyValue;
                if (shouldFormatDateTimeValue)
                {
                    DateTime propertyDate = (DateTime)propertyValue;
                    // Property dates and booleans use different resource entries from
                    // BuildQueryString (56081 for the date pattern, 56053 and 56020 for true and
                    // false), so changing one set does not change the other.
                    StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(DateFormatter2.mjo(ref propertyDate, ResourceStrings.kol(56081), CultureProvider2.loc())));
                    propertyIndex++;
                    continue;
                }

                bool isBooleanPropertyValue = propertyValue is bool;
                bool shouldWriteBooleanPropertyValue = isBooleanPropertyValue;
                if (shouldWriteBooleanPropertyValue)
                {
                    bool propertyBool = (bool)propertyValue;
                    StringBuilderAppender.kzv(formPayload, propertyBool ? ResourceStrings.kol(56053) : ResourceStrings.kol(56020));
                    propertyIndex++;
                    continue;
                }

                // Sequences are joined as at the top level.
                var propertyEnumerable = propertyValue as IEnumerable;
                // Null items become empty strings, and an empty sequence leaves only "name=" in
                // the output.
                if (propertyEnumerable != null)
                {
                    var propertyList = SingletonHolder129.nif();
                    foreach (object collectionItem in propertyEnumerable)
                    {
                        string itemText = collectionItem != null ? StringConverter.lal(collectionItem) : null;
                        SingletonHolder130.nih(propertyList, itemText ?? string.Empty);
                    }

                    if (propertyList.Count > 0)
                    {
                        StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(SingletonHolder353.nzm(ResourceStrings.kol(57114), propertyList)));
                    }

                    propertyIndex++;
                    continue;
                }

                // Remaining values are converted with StringConverter.lal and encoded.
                StringBuilderAppender.kzv(formPayload, UrlEncoder.zsd(StringConverter.lal(propertyValue)));
                propertyIndex++;
            }
        }
    }
}
