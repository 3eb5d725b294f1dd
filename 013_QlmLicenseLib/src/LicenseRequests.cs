/*
 * Passes requests to helper calls along with a QlmLicense and builds request text. LicenseClient
 * can store a license from its constructor: the first Fetch requires that stored license, while
 * the second takes a license on each call. FormatParameters writes fixed table strings and the
 * method name, then adds one entry per parameter, choosing a format by the value's runtime type.
 * ToSafeString turns null into an empty string before converting it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using QlmLicenseLib;

internal static partial class LicenseRequests
{
    internal sealed partial class LicenseClient : ActivatorBase
    {
        /// <summary>
        /// Set only by the one-argument constructor and never changed afterwards; it stays null
        /// when the parameterless constructor is used.
        /// </summary>
        private readonly QlmLicense license;

        /// <summary>
        /// Leaves the license null, so the first Fetch overload throws on this instance; the
        /// overload that takes a license still works.
        /// </summary>
        public LicenseClient()
        {
        }

        public LicenseClient(QlmLicense license)
        {
            this.license = license;
        }

        public string Fetch(string serviceName, string operation, IDictionary<string, object> arguments, int timeout)
        {
            bool missing = this.license == null;
            // This guard runs before any helper call, so without a stored license ajqp is never
            // reached and the exception built by yso is thrown instead.
            if (missing)
            {
                throw SingletonHolder082.yso(StringTable.uza(27840));
            }

            string result = InstanceHolder204.ajqp(this, this.license, serviceName, operation, arguments, timeout);
            return result;
        }

        /// <summary>
        /// Reads only the license argument, never the stored field, so it behaves the same on
        /// instances made with either constructor.
        /// </summary>
        public string Fetch(QlmLicense license, string key, string product, IDictionary<string, object> parameters, int timeout)
        {
            var awaiter = HolderNode402.adal(InstanceHolder205.ajqr(this, license, key, product, parameters, SingletonHolder079.ysi()));
            string result = HolderNode403.adan(ref awaiter);
            return result;
        }

        /// <summary>
        /// Output order is: the fixed opening strings, an entry with the method name, one entry per
        /// parameter in enumeration order, a closing entry with the method name, and a final fixed
        /// string.
        /// </summary>
        private static string FormatParameters(string methodName, IDictionary<string, object> parameters)
        {
            StringBuilder builder = StringBuilderFactory.vnk();
            StringBuilderAppender.vnm(builder, StringTable.uza(28549));
            StringBuilderAppender.vnm(builder, StringTable.uza(28502));
            StringBuilderAppender.vnm(builder, StringTable.uza(28445));
            StringBuilderAppender.vnm(builder, StringTable.uza(28635));
            StringBuilderAppender.vnm(builder, StringTable.uza(28655));
            SingletonHolder227.zds(builder, StringTable.uza(28270), InstanceHolder206.ajqt(methodName));

            // A null map still gives the opening and closing text around the method name, with no
            // parameter entries.
            if (parameters != null)
            {
                IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator();
                try
                {
                    while (EnumeratorMoveNext4.vke(enumerator))
                    {
                        KeyValuePair<string, object> entry = enumerator.Current;
                        string key = InstanceHolder207.ajqv(ref entry);
                        if (key == null)
                        {
                            // A null key becomes an empty name, so ajqt is never given null here.
                            key = string.Empty;
                        }

                        string name = InstanceHolder206.ajqt(key);
                        // Null values are checked first and use a format that takes only the name,
                        // so every type test below sees a non-null object.
                        if (InstanceHolder208.ajqx(ref entry) == null)
                        {
                            SingletonHolder227.zds(builder, StringTable.uza(28236), name);
                            continue;
                        }

                        string text = InstanceHolder208.ajqx(ref entry) as string;
                        if (text != null)
                        {
                            LogEntryWriter.aenj(builder, StringTable.uza(37913), name, InstanceHolder206.ajqt(text));
                            continue;
                        }

                        object value = InstanceHolder208.ajqx(ref entry);
                        if (value is DateTime)
                        {
                            DateTime date = (DateTime)value;
                            // The date is formatted with a format string from the table and the
                            // provider from wak, then passed through ajqt like the other values.
                            LogEntryWriter.aenj(builder, StringTable.uza(37913), name, InstanceHolder206.ajqt(DateFormatter2.wbk(ref date, StringTable.uza(38096), CultureProvider.wak())));
                            continue;
                        }

                        // This check must stay before the general IEnumerable branch. An int[] is
                        // also IEnumerable, but this order gives it the 37913 format instead of
                        // the 38088 list format.
                        int[] numbers = InstanceHolder208.ajqx(ref entry) as int[];
                        if (numbers != null)
                        {
                            LogEntryWriter.aenj(builder, StringTable.uza(37913), name, InstanceHolder206.ajqt(string.Join<int>(StringTable.uza(38108), numbers)));
                            continue;
                        }

                        IEnumerable items = InstanceHolder208.ajqx(ref entry) as IEnumerable;
                        bool isList = items != null && !(InstanceHolder208.ajqx(ref entry) is string);
                        if (isList)
                        {
                            List<string> values = ListFactory.wpg();
                            IEnumerator itemEnumerator = EnumerableEnumeratorFactory.xww(items);
                            try
                            {
                                while (EnumeratorMoveNext4.vke(itemEnumerator))
                                {
                                    object item = EnumeratorCurrent5.vju(itemEnumerator);
                                    // A null item, or an item whose text comes back null, becomes
                                    // an empty entry, so every position is kept in the join. For
                                    // example, the items 1, null and 7 give three entries, and the
                                    // middle one is empty.
                                    string itemText = item != null ? ObjectFormatter.vns(item) : null;
                                    if (itemText == null)
                                    {
                                        itemText = string.Empty;
                                    }

                                    ListAdder.wqg(values, itemText);
                                }
                            }
                            finally
                            {
                                // A non-generic enumerator need not be disposable, so it is
                                // released only when this cast succeeds.
                                IDisposable disposable = itemEnumerator as IDisposable;
                                if (disposable != null)
                                {
                                    DisposableReleaser.vkg(disposable);
                                }
                            }

                            LogEntryWriter.aenj(builder, StringTable.uza(38088), name, InstanceHolder206.ajqt(ListJoiner.yik(StringTable.uza(38108), values)));
                        }
                        else
                        {
                            // Any other value, including a string-like object that is not a
                            // string, is converted with vns and written in the single-value
                            // format.
                            LogEntryWriter.aenj(builder, StringTable.uza(37913), name, InstanceHolder206.ajqt(ObjectFormatter.vns(InstanceHolder208.ajqx(ref entry))));
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        // Releases the dictionary's enumerator even when formatting a value
                        // throws.
                        DisposableReleaser.vkg(enumerator);
                    }
                }
            }

            SingletonHolder227.zds(builder, StringTable.uza(38706), InstanceHolder206.ajqt(methodName));
            StringBuilderAppender.vnm(builder, StringTable.uza(38658));
            string result = ObjectFormatter.vns(builder);
            return result;
        }

        private static string ToSafeString(string value)
        {
            string text = value;
            if (value == null)
            {
                text = string.Empty;
            }

            // Null becomes an empty string, so ajqz always receives a non-null string.
            return InstanceHolder209.ajqz(text);
        }
    }
}
