/*
 * Exposes remote license-server operations as extension methods on QlmLicense. Each method packs
 * its arguments into name/value pairs and passes them, with the instance, the service URL and a
 * remote method name, to WebServiceCaller.ExecuteWebServiceMethod. Most methods return that reply
 * directly. A few also pull one value out of the reply into a ref argument:
 * GetFloatingLicenseLocation does this itself with XmlDocumentParser, ElementFinder and
 * ElementTextReader, while the others hand the reply to a helper. No state is kept here between
 * calls beyond what the passed instance holds.
 */
using System;

namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        public static String GetDashboardLicenseInfo(this QlmLicense instance, String webServiceUrl, String eActivationKey, String computerKey, String computerID)
        {
            // The first item of each pair is the parameter name sent to the remote method, and the
            // second is its value.
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "GetDashboardLicenseInfo", new (String, Object)[] { ("ActivationKey", eActivationKey), ("ComputerKey", computerKey), ("ComputerID", computerID) });

        }

        public static String RemoteLogEvent(this QlmLicense instance, String webServiceUrl, String eSource, Int32 eventID, Int32 type, String category, String details)
        {
            // The remote method is named "LogEvent", not RemoteLogEvent, and the two Int32
            // arguments travel boxed as Object in the pairs.
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "LogEvent", new (String, Object)[] { ("Source", eSource), ("EventID", eventID), ("Type", type), ("Category", category), ("Details", details) });
        }

        /// <summary>
        /// location is ref so that the caller's value is left as passed in when the reply holds no
        /// usable path element.
        /// </summary>
        public static String GetFloatingLicenseLocation(this QlmLicense instance, String webServiceUrl, String eActivationKey, ref String location)
        {
            var result = WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "GetFloatingLicenseLocation", new (String, Object)[] { ("ActivationKey", eActivationKey) });
            // If parsing yields null, the element lookup is skipped entirely.
            var document = XmlDocumentParser.ParseDocument(result);
            var isDocumentExists = document != null;
            if (isDocumentExists)
            {
                // The lookup walks a path of four names obtained from ResourceStringLookup, so
                // changing those resource entries changes which element is read.
                var pathElement = ElementFinder.FindElement(document, new String[] { ResourceStringLookup.GetString(70011), ResourceStringLookup.GetString(69891), ResourceStringLookup.GetString(69931), ResourceStringLookup.GetString(69922) });
                var isPathElementExists = pathElement != null;
                if (isPathElementExists)
                {
                    // This is the only place location is assigned, and it happens only when both
                    // the document and the element exist.
                    location = ElementTextReader.ReadText(pathElement);
                }
            }

            // The raw reply is returned whether or not a location was extracted, so callers need
            // another way to tell if location changed.
            return result;
        }

        public static String SetFloatingLicenseLocation(this QlmLicense instance, String webServiceUrl, String eActivationKey, String location)
        {
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "SetFloatingLicenseLocation", new (String, Object)[] { ("ActivationKey", eActivationKey), ("Location", location) });
        }

        public static String GetServerPropertyEx(this QlmLicense instance, String webServiceUrl, String eProperty, String category, ref String value)
        {
            var result = WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "GetServerPropertyEx", new (String, Object)[] { ("Property", eProperty), ("Category", category) });
            // result is also passed by ref, so the helper can replace the string returned to the
            // caller, besides filling value from the element named "Value".
            PropertyExtractor.ParseXmlDocumentElementValueByName(result, "Value", ref value, ref result);
            return result;
        }

        public static String DownloadServerProperties(this QlmLicense instance, String webServiceUrl, String eFilter, ref String dataSet)
        {
            var result = WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "DownloadServerProperties", new (String, Object)[] { ("Filter", eFilter) });
            // The helper fills dataSet from the reply and may overwrite result, following the same
            // by-ref pattern.
            DataSetDecoder.DecompressDataSetPropertyFromXmlString(result, ref dataSet, ref result);
            return result;
        }

        public static String GetSubscriptionExpiryDate(this QlmLicense instance, String webServiceUrl, String eActivationKey, String eComputerKey, ref DateTime subscriptionExpiryDate)
        {
            var result = WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "GetSubscriptionExpiryDate", new (String, Object)[] { ("ActivationKey", eActivationKey), ("ComputerKey", eComputerKey) });
            // The DateTime is read from the "SubscriptionExpiry" element and written back through
            // ref, since DateTime is a value type.
            DateExtractor.ParseXmlDocumentElementDateTimeValueByName(result, "SubscriptionExpiry", ref subscriptionExpiryDate, ref result);
            return result;
        }

        public static String UploadServerProperties(this QlmLicense instance, String webServiceUrl, String ePropertiesXml)
        {
            // UploadServerProperties, UploadServerPropertiesEx and SetServerProperties send the
            // same single PropertiesXml pair and differ only in the remote method name.
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "UploadServerProperties", new (String, Object)[] { ("PropertiesXml", ePropertiesXml) });
        }

        public static String UploadServerPropertiesEx(this QlmLicense instance, String webServiceUrl, String ePropertiesXml)
        {
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "UploadServerPropertiesEx", new (String, Object)[] { ("PropertiesXml", ePropertiesXml) });
        }

        public static String SetServerProperties(this QlmLicense instance, String webServiceUrl, String ePropertiesXml)
        {
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "SetServerProperties", new (String, Object)[] { ("PropertiesXml", ePropertiesXml) });
        }

        public static String SetServerProperty(this QlmLicense instance, String webServiceUrl, String ePropertyName, String propertyCategory, String value)
        {
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "SetServerProperty", new (String, Object)[] { ("Property", ePropertyName), ("Category", propertyCategory), ("Value", value) });
        }

        public static String ArchiveLicenses(this QlmLicense instance, String webServiceUrl, String eActivationKeys, Boolean revoked, Boolean expiredTrials, Int32 expiredDays, DateTime from, DateTime to, Boolean simulate)
        {
            // The Boolean, Int32 and DateTime arguments are boxed into the pairs as they are, so
            // how they are formatted on the wire is left to WebServiceCaller.
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "ArchiveLicenses", new (String, Object)[] { ("ActivationKeys", eActivationKeys), ("Revoked", revoked), ("ExpiredTrials", expiredTrials), ("ExpiredDays", expiredDays), ("From", from), ("To", to), ("Simulate", simulate) });
        }

        public static String UnarchiveLicenses(this QlmLicense instance, String webServiceUrl, String eActivationKeys)
        {
            return WebServiceCaller.ExecuteWebServiceMethod(instance, webServiceUrl, "UnarchiveLicenses", new (String, Object)[] { ("ActivationKeys", eActivationKeys) });
        }
    }
}
