/*
 * Builds license web-service calls on top of RequestBuilder.prw. The three request methods fill a
 * parameter dictionary, pick an operation name from ResourceStringLookup.jkz and block until the
 * asynchronous call returns its string reply. ExecuteLicenseRequest maps request strings onto
 * operation names and passes a non-empty reply through DataSetDecoder.prm, which can rewrite both
 * the reply and message. SendLicenseQuery and SendLicenseUpdate return the reply unchanged.
 * ExtractXmlValue reads the text of one selected node from an XML string.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Xml;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        internal static string ExecuteLicenseRequest(QlmLicense qlmLicense, string url, string request, ref string message)
        {
            string stringValue = string.Empty;
            string result = string.Empty;
            // Several request strings share one operation name. The first matching branch sets
            // result, and a request that matches none leaves it empty.
            if (request == ResourceStringLookup.jkz(68170) || request == ResourceStringLookup.jkz(68257) || request == ResourceStringLookup.jkz(68278))
            {
                result = ResourceStringLookup.jkz(68514);
            }
            else if (request == ResourceStringLookup.jkz(68188) || request == ResourceStringLookup.jkz(68204))
            {
                result = ResourceStringLookup.jkz(68425);
            }
            else if (request == ResourceStringLookup.jkz(68198) || request == ResourceStringLookup.jkz(68108))
            {
                result = ResourceStringLookup.jkz(68442);
            }
            else if (request == ResourceStringLookup.jkz(68121) || request == ResourceStringLookup.jkz(68132))
            {
                result = ResourceStringLookup.jkz(68478);
            }
            else if (request == ResourceStringLookup.jkz(68150))
            {
                result = ResourceStringLookup.jkz(68355);
            }
            else if (request == ResourceStringLookup.jkz(68555) || request == ResourceStringLookup.jkz(68561))
            {
                result = ResourceStringLookup.jkz(68399);
            }
            else if (request == ResourceStringLookup.jkz(68582) || request == ResourceStringLookup.jkz(68594))
            {
                result = ResourceStringLookup.jkz(68403);
            }
            else if (request == ResourceStringLookup.jkz(68509) || request == ResourceStringLookup.jkz(68524))
            {
                result = ResourceStringLookup.jkz(67797);
            }
            // The dictionary stays empty, so the call is identified only by the operation name in
            // result.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // GetAwaiter().GetResult() blocks the calling thread until the call finishes. It
            // rethrows any exception directly instead of wrapping it in an AggregateException.
            stringValue = RequestBuilder.prw(qlmLicense, url, result, dictionary, ClientOptionsProvider.pru()).GetAwaiter().GetResult();
            if (!string.IsNullOrEmpty(stringValue))
            {
                // stringValue is passed by ref, so the decoded value replaces the raw reply that
                // is returned.
                DataSetDecoder.prm(stringValue, ref message, ref stringValue);
            }
            return stringValue;
        }

        private static string ExtractXmlValue(string xml)
        {
            string value = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(xml)) return value;

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // document references.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNode root = doc.SelectSingleNode(ResourceStringLookup.jkz(67810));

                if (root != null)
                {
                    value = root.InnerText;
                    // An empty InnerText falls back to NodeTextReader.ofo on the same node.
                    if (string.IsNullOrEmpty(value))
                        value = NodeTextReader.ofo(root);
                }
            }
            catch
            {
            }
            // Any exception while parsing or reading is swallowed, and the method then returns an
            // empty string.
            return value;
        }

        internal static string SendLicenseQuery(QlmLicense qlmLicense, string url, string valueId)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The single parameter carries valueId under a name looked up at run time.
            dictionary.Add(ResourceStringLookup.jkz(67828), valueId);
            return RequestBuilder.prw(qlmLicense, url, ResourceStringLookup.jkz(67717), dictionary, ClientOptionsProvider.pru()).GetAwaiter().GetResult();
        }

        internal static string SendLicenseUpdate(QlmLicense qlmLicense, string url, string valueId, string characteristicValues, bool isWmpRenewal)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add(ResourceStringLookup.jkz(67745), valueId);
            dictionary.Add(ResourceStringLookup.jkz(67771), characteristicValues);
            // isWmpRenewal is boxed as a bool in the object dictionary, next to the two strings.
            dictionary.Add(ResourceStringLookup.jkz(67663), isWmpRenewal);
            // Blocks in the same way as ExecuteLicenseRequest but returns the reply without
            // decoding it.
            return RequestBuilder.prw(qlmLicense, url, ResourceStringLookup.jkz(67731), dictionary, ClientOptionsProvider.pru()).GetAwaiter().GetResult();
        }
    }
}
