/*
 * Adds extension methods to QlmLicense that each forward one request through ServiceInvoker2.yok.
 * Every call passes the instance, the caller's web service URL, a string looked up by number from
 * StringResourceLookup.kol, and an array of pairs that couple further looked-up strings with
 * argument values. Most methods return yok's string unchanged. GetServerProperties, both
 * UpdateLicenseInfoEx variants and GetLicenseKeyInformationEx instead pass that reply to
 * DataSetCleaner.stq with a dataSet string by reference, and return whatever the reply variable
 * holds afterwards. ParseUpgradeLicenseResponse calls no service; it reads such a reply through
 * ResultResponseParser.yps.
 */
using System;
using System.Web;
using QlmAspService;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends eUserAccount as the only paired value and returns yok's reply as is. Nothing here
        /// checks the account string, so null or empty values go into the pair unchanged.
        /// </summary>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            string str;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74634), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74652), eUserAccount)
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// updatedUtcDate is boxed into the pair's object slot as given. Nothing here converts it
        /// or checks its Kind, so the caller must already supply a UTC value.
        /// </summary>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            string str;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74667), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74681), eVendorsXml),
                new ValueTuple<string, object>(StringResourceLookup.kol(74565), updatedUtcDate)
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// dataSet belongs to the caller and goes to stq by ref. Any value stq writes there reaches
        /// the caller, and the caller's earlier value is what stq sees on entry.
        /// </summary>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string str;
            string serverProperties;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74578), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74598), eFilter)
            });
            str = str2;
            serverProperties = str;
            string text = serverProperties;
            // stq receives the raw reply both as text and by ref through serverProperties. The
            // returned string is therefore the reply as it stands after stq, which may differ from
            // what yok returned.
            DataSetCleaner.stq(text, ref dataSet, ref serverProperties);
            str = serverProperties;
            return str;
        }

        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            string b;
            // historyTable only chooses which of two looked-up strings fills the third pair. The
            // operation and the other arguments stay the same in both branches.
            if (historyTable)
            {
                b = StringResourceLookup.kol(74618);
            }
            else
            {
                b = StringResourceLookup.kol(74606);
            }
            string text;
            text = b;
            string str2;
            var str3 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74504), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74524), eActivationKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(74541), xmlData),
                new ValueTuple<string, object>(StringResourceLookup.kol(74549), text),
                new ValueTuple<string, object>(StringResourceLookup.kol(74559), filter),
                new ValueTuple<string, object>(StringResourceLookup.kol(74436), StringResourceLookup.kol(74449))
            });
            string str4 = str3;
            string serverProperties = str4;
            // This dataSet is a local that starts empty, and it is dropped once stq returns. Only
            // the possibly rewritten reply leaves the method; UpdateLicenseInfoEx2 is the variant
            // that hands dataSet back.
            string dataSet = string.Empty;
            string text2 = serverProperties;
            DataSetCleaner.stq(text2, ref dataSet, ref serverProperties);
            str4 = serverProperties;
            str2 = str4;
            return str2;
        }

        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            // An out parameter must be definitely assigned before it can be passed by ref to stq,
            // so it starts empty. The caller gets an empty string unless stq writes to it.
            dataSet = string.Empty;
            string b;
            // This is the same two-way choice as in UpdateLicenseInfoEx, but every lookup in this
            // method uses its own numeric keys.
            if (historyTable)
            {
                b = StringResourceLookup.kol(74466);
            }
            else
            {
                b = StringResourceLookup.kol(74454);
            }
            string text;
            text = b;
            string str2;
            var str3 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74480), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74375), eActivationKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(74388), xmlData),
                new ValueTuple<string, object>(StringResourceLookup.kol(74396), text),
                new ValueTuple<string, object>(StringResourceLookup.kol(74406), filter),
                new ValueTuple<string, object>(StringResourceLookup.kol(74415), StringResourceLookup.kol(74424))
            });
            string str4 = str3;
            string serverProperties = str4;
            string text3 = serverProperties;
            DataSetCleaner.stq(text3, ref dataSet, ref serverProperties);
            str4 = serverProperties;
            str2 = str4;
            return str2;
        }

        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
        {
            string str;
            // computerID is not sent raw. MessageFormatter.mro combines it with two looked-up
            // strings, and that result fills the fourth pair. Two other pairs carry fixed
            // looked-up values that callers cannot change.
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74305), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74324), eActivationKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(74341), xmlData),
                new ValueTuple<string, object>(StringResourceLookup.kol(74349), StringResourceLookup.kol(74359)),
                new ValueTuple<string, object>(StringResourceLookup.kol(74245), MessageFormatter.mro(StringResourceLookup.kol(74250), computerID, StringResourceLookup.kol(74265))),
                new ValueTuple<string, object>(StringResourceLookup.kol(74267), StringResourceLookup.kol(74276))
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// The two keys go out in separately labelled pairs, and their roles depend only on the
        /// order of the arguments here. Swapping eCurrentKey and eNewKey at the call site swaps
        /// what the service receives.
        /// </summary>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            string str;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(74285), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(74303), eCurrentKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(81357), eNewKey)
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// No range is checked here. Any int, including zero or a negative value, is boxed and
        /// sent.
        /// </summary>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            string str;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(81367), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(81384), loggingLevel)
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// eOrderID and orderStatus are sent as given. orderStatus is boxed with no check on its
        /// value.
        /// </summary>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            string str;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(81399), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(81289), eOrderID),
                new ValueTuple<string, object>(StringResourceLookup.kol(81296), orderStatus)
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// A null features is replaced by an empty int array, so this pair always holds an array.
        /// For example, null is sent as new int[0], while { 3, 7 } is sent unchanged.
        /// </summary>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[]? features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            var str = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(81308), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(81327), eActivationKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(81340), productID),
                new ValueTuple<string, object>(StringResourceLookup.kol(81222), majorVersion),
                new ValueTuple<string, object>(StringResourceLookup.kol(81237), minorVersion),
                new ValueTuple<string, object>(StringResourceLookup.kol(81248), qlmVersion),
                new ValueTuple<string, object>(StringResourceLookup.kol(81261), features == null ? new int[0] : features),
                new ValueTuple<string, object>(StringResourceLookup.kol(81268), dtExpiry),
                new ValueTuple<string, object>(StringResourceLookup.kol(81279), expiryDuration),
                new ValueTuple<string, object>(StringResourceLookup.kol(81164), comment)
            });
            var str2 = str;
            var str3 = str2;
            return str3;
        }

        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[]? features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            string str;
            // Unlike UpgradeLicense, this method sends a null features as null. The ! operator
            // only silences the nullable warning and does not change the value.
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(81172), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(81191), eActivationKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(81204), productID),
                new ValueTuple<string, object>(StringResourceLookup.kol(81214), majorVersion),
                new ValueTuple<string, object>(StringResourceLookup.kol(81101), minorVersion),
                new ValueTuple<string, object>(StringResourceLookup.kol(81112), qlmVersion),
                new ValueTuple<string, object>(StringResourceLookup.kol(81125), features!),
                new ValueTuple<string, object>(StringResourceLookup.kol(81132), dtExpiry),
                new ValueTuple<string, object>(StringResourceLookup.kol(81143), expiryDuration),
                new ValueTuple<string, object>(StringResourceLookup.kol(81028), comment)
            });
            str = str2;
            return str;
        }

        /// <summary>
        /// Both outputs are set to null first because ref arguments must be definitely assigned.
        /// yps may then fill them, and its bool is returned as is. If yps writes neither, the
        /// caller receives null for both.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string? newActivationKey, out string? result)
        {
            bool flag;
            newActivationKey = null;
            result = null;
            var result2 = ResultResponseParser.yps(response, StringResourceLookup.kol(81036), ref newActivationKey, ref result);
            flag = result2;
            return flag;
        }

        /// <summary>
        /// eFilter is the only argument. Its content is passed through without checks, and the
        /// reply is returned unchanged.
        /// </summary>
        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            string str;
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(81055), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(81085), eFilter)
            });
            str = str2;
            return str;
        }

        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            string str;
            string keyInformationEx;
            // extendedInformation is boxed into the third pair's object slot, next to the key and
            // computer ID strings.
            var str2 = ServiceInvoker2.yok(instance, webServiceUrl, StringResourceLookup.kol(80965), new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>(StringResourceLookup.kol(80990), eActivationKey),
                new ValueTuple<string, object>(StringResourceLookup.kol(81007), computerID),
                new ValueTuple<string, object>(StringResourceLookup.kol(81016), extendedInformation)
            });
            str = str2;
            keyInformationEx = str;
            string text = keyInformationEx;
            // dataSet and the reply are handled as in GetServerProperties. The caller's dataSet
            // may be overwritten, and the returned string is the reply after stq.
            DataSetCleaner.stq(text, ref dataSet, ref keyInformationEx);
            str = keyInformationEx;
            return str;
        }
    }
}
