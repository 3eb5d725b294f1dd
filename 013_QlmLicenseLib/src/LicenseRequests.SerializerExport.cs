/*
 * Escapes strings character by character, fills a static set of names once per type, and sends
 * license requests through helper calls. ExecuteAsync needs the instance's license field and hands
 * the work to InstanceHolder280.ajwl. ExportAsync builds a name from the product id or the license
 * and turns it into one or two candidate paths using the suffix. It sends the candidates in order
 * with one shared header dictionary and returns the first non-empty response. An exception on a
 * candidate is kept and the next candidate is tried; once every candidate is used up, the last
 * kept exception, or a new one, is thrown.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal static partial class LicenseRequests
{
    internal sealed partial class DictionarySerializer : ActivatorBase
    {
        /// <summary>
        /// Builds the escaped form in one pass over the input, so the output length depends on how
        /// many characters need replacing.
        /// </summary>
        private static string EscapeString(string body)
        {
            string escaped;
            // When StringChecks.vho reports the input, the result is string.Empty and the loop is
            // never reached.
            if (StringChecks.vho(body))
            {
                escaped = string.Empty;
            }
            else
            {
                StringBuilder stringBuilder = StringBuilderFactory.vnk();
                string text = body;
                // The length is read again on each pass; the text is never changed inside the
                // loop, so it stays the same.
                for (int index = 0; index < StringLengthGetter.vmk(text); index++)
                {
                    char c = ByteReader.vru(text, index);
                    switch (c)
                    {
                        case '\\':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(84592));
                            break;
                        case '"':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(84549));
                            break;
                        case '\b':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(84524));
                            break;
                        case '\f':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(85399));
                            break;
                        case '\n':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(85396));
                            break;
                        case '\r':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(85401));
                            break;
                        case '\t':
                            StringBuilderAppender.vnm(stringBuilder, StringTable.uza(85406));
                            break;
                        default:
                            // Only the seven characters above have their own replacements. Other
                            // characters below ' ' (32) or above '~' (126) become a prefix plus
                            // their formatted code. For example 'A' (65) is copied unchanged, but
                            // U+00E9 (233) takes the code path.
                            if (c < ' ' || c > '~')
                            {
                                int code = c;
                                // The char is widened to its int code and passed by ref to the
                                // formatter together with a format string from the table.
                                StringBuilderAppender.vnm(stringBuilder, StringConcatenator.vms(StringTable.uza(85379), ErrorCodeFormatter2.vuw(ref code, StringTable.uza(85100))));
                            }
                            else
                            {
                                CharAppender.vuy(stringBuilder, c);
                            }
                            break;
                    }
                }
                // The builder's text becomes the result; printable ASCII input comes back
                // unchanged.
                escaped = ObjectFormatter.vns(stringBuilder);
            }
            return escaped;
        }

        /// <summary>
        /// Runs once, before the type is first used, so allowedNames is complete before any
        /// instance code reads it.
        /// </summary>
        static DictionarySerializer()
        {
            // The set comes from InstanceHolder299.ajxx with the value of ContextProvider.xtm; it
            // is filled by 32 add calls below, and a repeated entry would be stored only once.
            HashSet<string> set = InstanceHolder299.ajxx(ContextProvider.xtm());
            InstanceHolder300.ajxz(set, StringTable.uza(97118));
            InstanceHolder300.ajxz(set, StringTable.uza(97033));
            InstanceHolder300.ajxz(set, StringTable.uza(97816));
            InstanceHolder300.ajxz(set, StringTable.uza(98037));
            InstanceHolder300.ajxz(set, StringTable.uza(98009));
            InstanceHolder300.ajxz(set, StringTable.uza(97971));
            InstanceHolder300.ajxz(set, StringTable.uza(97940));
            InstanceHolder300.ajxz(set, StringTable.uza(90380));
            InstanceHolder300.ajxz(set, StringTable.uza(90599));
            InstanceHolder300.ajxz(set, StringTable.uza(90580));
            InstanceHolder300.ajxz(set, StringTable.uza(90568));
            InstanceHolder300.ajxz(set, StringTable.uza(90552));
            InstanceHolder300.ajxz(set, StringTable.uza(91456));
            InstanceHolder300.ajxz(set, StringTable.uza(91429));
            InstanceHolder300.ajxz(set, StringTable.uza(91635));
            InstanceHolder300.ajxz(set, StringTable.uza(91616));
            InstanceHolder300.ajxz(set, StringTable.uza(91257));
            InstanceHolder300.ajxz(set, StringTable.uza(91200));
            InstanceHolder300.ajxz(set, StringTable.uza(91198));
            InstanceHolder300.ajxz(set, StringTable.uza(91180));
            InstanceHolder300.ajxz(set, StringTable.uza(91144));
            InstanceHolder300.ajxz(set, StringTable.uza(91347));
            InstanceHolder300.ajxz(set, StringTable.uza(91331));
            InstanceHolder300.ajxz(set, StringTable.uza(92016));
            InstanceHolder300.ajxz(set, StringTable.uza(91977));
            InstanceHolder300.ajxz(set, StringTable.uza(91980));
            InstanceHolder300.ajxz(set, StringTable.uza(91931));
            InstanceHolder300.ajxz(set, StringTable.uza(91913));
            InstanceHolder300.ajxz(set, StringTable.uza(92128));
            InstanceHolder300.ajxz(set, StringTable.uza(92122));
            InstanceHolder300.ajxz(set, StringTable.uza(92042));
            InstanceHolder300.ajxz(set, StringTable.uza(91769));
            // The field is assigned only after every add has run, so it never holds a partly
            // filled set.
            allowedNames = set;
        }

        public async Task<string> ExecuteAsync(string baseUrl, string operation, IDictionary<string, object> parameters, CancellationToken cancellationToken = default)
        {
            // A null license field fails at once with an exception, before any request is built.
            if (license == null)
            {
                throw SingletonHolder082.yso(StringTable.uza(91727));
            }

            // Passes this instance, the stored license and all caller arguments straight through;
            // the result string is whatever that call produces.
            return await InstanceHolder259.ajuv(InstanceHolder280.ajwl(this, license, baseUrl, operation, parameters, cancellationToken), false);
        }

        internal async Task<string> ExportAsync(QlmLicense license, string productId, string suffix, IDictionary<string, object> options, CancellationToken cancellationToken)
        {
            // An explicit productId wins. Only when StringEmptinessChecker.wie reports it does the
            // name come from the license through cip.abab.
            string source = StringEmptinessChecker.wie(productId) ? cip.abab(license) : productId;
            string result;
            if (source == null)
            {
                result = null;
            }
            else
            {
                result = InstanceHolder265.ajvh(source);
            }

            var appName = result;
            // A null source gives a null name, which lands here too, so an unusable name always
            // throws before any request is sent.
            if (StringEmptinessChecker.wie(appName))
            {
                throw InvalidOperationExceptions.abpf(StringTable.uza(91800));
            }

            try
            {
                // Any exception from this replacement is swallowed, and appName keeps the value
                // checked above.
                appName = InstanceHolder301.ajyb(cjd.abbd(license), appName, ServiceUrlResolver.abaz(license));
            }
            catch
            {
            }

            // Adds the table suffix only when ctf.abvf does not report it, so the suffix is never
            // added twice.
            if (!ctf.abvf(appName, StringTable.uza(92521)))
            {
                appName = StringConcatenator.vms(appName, StringTable.uza(92521));
            }

            List<string> queryParts = ListFactory.wpg();
            // The search ignores case. When the marker is found only appName+suffix is tried;
            // otherwise appName is tried first, then appName+suffix, and order decides which
            // response wins.
            int marker = StringIndexFinder.wjg(appName, StringTable.uza(92504), StringComparison.OrdinalIgnoreCase);
            if (marker >= 0)
            {
                ListAdder.wqg(queryParts, StringConcatenator.vms(appName, suffix));
            }
            else
            {
                ListAdder.wqg(queryParts, appName);
                ListAdder.wqg(queryParts, StringConcatenator.vms(appName, suffix));
            }

            // Headers are built once and reused for every candidate path.
            Dictionary<string, string> headers = InstanceHolder302.ajyd(this, license);
            // Decided once from the suffix: every candidate takes the same branch.
            bool isCached = InstanceHolder303.ajyf(suffix);
            Exception failure = null;
            List<string>.Enumerator pathEnumerator = EnumeratorStarter.wpw(queryParts);
            try
            {
                while (EnumeratorMoveNext.wqc(ref pathEnumerator))
                {
                    string currentPath = EnumeratorCurrent.wpy(ref pathEnumerator);
                    // This check sits outside the per-candidate try, so anything thrown by
                    // InstanceHolder230.ajsp leaves the method and is not kept as a failure.
                    if (CancellationChecker.aioh(ref cancellationToken))
                    {
                        InstanceHolder230.ajsp(ref cancellationToken);
                    }

                    if (isCached)
                    {
                        try
                        {
                            string extraKey = InstanceHolder304.ajyh(options);
                            // A separator and the key are appended only when the key is non-empty;
                            // otherwise the path is sent as is.
                            string extraKeyText = (StringChecks.vho(extraKey) ? "" : StringConcatenator.vms(StringTable.uza(92482), extraKey));
                            string requestPath = StringConcatenator.vms(currentPath, extraKeyText);
                            string responseText = await InstanceHolder259.ajuv(InstanceHolder305.ajyj(requestPath, headers, license, cancellationToken), false);
                            // An empty response is not a failure: the loop moves on and failure
                            // keeps any earlier exception.
                            if (!StringChecks.vho(responseText))
                            {
                                return responseText;
                            }
                        }
                        catch (Exception caughtError)
                        {
                            // Only the latest exception is kept. If the first path throws and the
                            // second returns empty, the first exception is the one thrown at the
                            // end.
                            failure = caughtError;
                        }
                    }
                    else
                    {
                        try
                        {
                            string extraValue = InstanceHolder296.ajxr(options);
                            // This branch sends the path, a value taken from options and a fixed
                            // table string together with the shared headers.
                            string fallbackText = await InstanceHolder259.ajuv(InstanceHolder276.ajwd(currentPath, extraValue, StringTable.uza(92480), headers, license, cancellationToken), false);
                            if (!StringChecks.vho(fallbackText))
                            {
                                return fallbackText;
                            }
                        }
                        catch (Exception fallbackError)
                        {
                            failure = fallbackError;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early returns inside the loop.
                pathEnumerator.Dispose();
            }

            // Reached only when no candidate gave a non-empty response; with no exception kept,
            // fbe.agkv makes the thrown exception.
            throw failure ?? fbe.agkv(StringTable.uza(92454));
        }
    }
}
