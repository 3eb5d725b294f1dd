/*
 * Extends QlmLicense with wrappers that each call one named web-service operation at a
 * caller-given URL through ServiceInvoker2.Invoke, passing arguments as an array of name-value
 * tuples. Wrappers with no output return the invoker's string unchanged. The rest hand that string
 * to a parser (ResultResponseParser, DataSetCleaner, DateParser2, StringListParser or the XML
 * element helpers), which fills a ref output. Most of these parsers also take the response by ref,
 * so the string returned to the caller is whatever the parser leaves in it.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region ISimpleAdmin
        
        /// <summary>
        /// The tuple names become the operation's parameter names, so they must match what the
        /// service expects; the invoker's string is returned as is.
        /// </summary>
        public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "SetFloatingLicenseLocation",
                new ( string, object )[] { ("eActivationKey", eActivationKey), ("location", location) }
            );

            return error;
        }

        public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
        {
            string response = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "GetServerPropertyEx",
                new (string, object)[] { ("eProperty", eProperty), ("category", category) }
            );

            // Both value and response go by ref, so the returned string may differ from the
            // invoker's raw reply, and whether value changes is up to the parser.
            ResultResponseParser.ParseValue(response, "ePropertyValue", ref value, ref response);

            return response;
        }

        public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "DownloadServerProperties",
                new (string, object)[] { ("eFilter", eFilter) }
            );

            // The data set text is extracted into dataSet, and response may be rewritten the same
            // way as in GetServerPropertyEx.
            DataSetCleaner.Parse(response, ref dataSet, ref response);

            return response;
        }

        public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
        {
            string response = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "GetSubscriptionExpiryDate",
                new (string, object)[] { ("eActivationKey", eActivationKey), ("eComputerKey", eComputerKey) }
            );

            // The date is read from the subscriptionExpiryDate field of the reply into the
            // caller's DateTime, with response again open to replacement.
            DateParser2.Parse(response, "subscriptionExpiryDate", ref subscriptionExpiryDate, ref response);

            return response;
        }

        /// <summary>
        /// UploadServerProperties, UploadServerPropertiesEx and SetServerProperties share this
        /// shape and differ only in the operation name sent.
        /// </summary>
        public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "UploadServerProperties",
                new (string, object)[] { ("ePropertiesXml", ePropertiesXml) }
            );

            return error;
        }

        public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "UploadServerPropertiesEx",
                new (string, object)[] { ("ePropertiesXml", ePropertiesXml) }
            );

            return error;
        }

        public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "SetServerProperties",
                new (string, object)[] { ("ePropertiesXml", ePropertiesXml) }
            );

            return error;
        }

        /// <summary>
        /// Three parameters are sent in this order: property name, category and the new value,
        /// which is passed as a string.
        /// </summary>
        public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "SetServerProperty",
                new (string, object)[] { ("ePropertyName", ePropertyName), ("propertyCategory", propertyCategory), ("value", value) }
            );

            return error;
        }

        /// <summary>
        /// The bools, the int and both DateTime bounds are boxed into the object slot of each
        /// tuple, so the invoker receives them untyped.
        /// </summary>
        public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "ArchiveLicenses",
                new (string, object)[] { ("eActivationKeys", eActivationKeys), ("revoked", revoked), ("expiredTrials", expiredTrials), ("expiredDays", expiredDays), ("from", from), ("to", to), ("simulate", simulate) }
            );

            return error;
        }

        public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
        {
            string error = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "UnarchiveLicenses",
                new (string, object)[] { ("eActivationKeys", eActivationKeys) }
            );

            return error;
        }

        #endregion

        #region ISimpleRepoter

        /// <summary>
        /// An empty tuple array invokes the operation with no parameters.
        /// </summary>
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            string response = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "GetGenericEmailProviders",
                new (string, object)[] {}
            );

            StringCollection responseCollection = null;

            // The caller's array is replaced only when the parser returns true; otherwise it stays
            // as passed in, which may be null.
            if (StringListParser.Parse(response, "genericEmailProviders", ref responseCollection, ref response) == true)
            {
                // The array is sized to the collection's count, so CopyTo from index 0 fills it
                // exactly with no empty slots.
                genericEmailProviders = new string[responseCollection.Count];
                responseCollection.CopyTo(genericEmailProviders, 0);
            }

            return response;
        }
        
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            string response = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "GetBannedEmailProviders",
                new (string, object)[] {}
            );

            StringCollection responseCollection = null;

            if (StringListParser.Parse(response, "bannedEmailProviders", ref responseCollection, ref response) == true)
            {
                bannedEmailProviders = new string[responseCollection.Count];
                responseCollection.CopyTo(bannedEmailProviders, 0);
            }

            return response;
        }

        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            // A local receives the parsed number, so the caller's ref argument is written only
            // after a successful parse.
            int value = 0;

            string response = ServiceInvoker2.Invoke(
                instance,
                webServiceUrl,
                "GetNonInstalledOrdersCountEx",
                new (string, object)[] { ("eFilter", eFilter) }
            );

            XElement responseElement = XmlElementParser.Parse(response);

            // A reply that yields no element skips all lookups, and the raw response is still
            // returned.
            if (responseElement != null)
            {
                // The names use LINQ to XML's {namespace}local form, and the path is walked in
                // order: first nonInstalledOrdersCount, then Record beneath it.
                XElement element = ElementPathFinder.Find(responseElement, new string[] { "{http://www.qlmlicensing.com/webservice/simplereporter}nonInstalledOrdersCount", "{http://www.qlmlicensing.com/webservice/simplereporter}Record" });

                if (element != null)
                {
                    // Example: element text "12" sets value to 12 and the output to 12, while text
                    // "abc" fails the parse and leaves the caller's count as it was.
                    if (SingletonHolder335.TryParseInt(ElementTextReader.Read(element), ref value))
                    {
                        nonInstalledOrdersCount = value;
                    }
                }
            }

            // Unlike the other reading wrappers, this one never rewrites response, so the caller
            // gets the invoker's reply unchanged.
            return response;
        }

        #endregion
    }
}
