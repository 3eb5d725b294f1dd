/*
 * Calls named operations on a license web service from extension methods on QlmLicense. Each
 * method sends the service URL, an operation name and an array of name/value argument pairs to
 * ServiceInvoker.InvokeSync, then returns the string reply. A few methods also copy part of that
 * reply into a ref parameter: the floating-license location, a property value, a data set or a
 * subscription expiry date. No state is shared between the methods, and they can be called in any
 * order.
 */
namespace QlmLicenseLib {
    using System;
    
    
    /// <summary>
    /// QlmLicenseWebServiceExtensions provides extension methods for QlmLicense
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The string in each tuple is the argument name sent to the service, separate from the C#
        /// parameter name. Renaming a parameter leaves the call unchanged, but editing a string
        /// changes what the service receives.
        /// </summary>
        public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "DeleteLicenseSettingsTemplate",
                new (string name, object value)[] { ("eTemplateName", eTemplateName), ("templateID", templateID) });
        }

        /// <summary>
        /// Passes Array.Empty for an operation with no arguments, which reuses one cached empty
        /// array instead of allocating a new one on each call.
        /// </summary>
        public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "ValidateQlmDll",
                Array.Empty<(string, object)>());
        }

        /// <summary>
        /// The two int periods are boxed into the object slot of their tuples and sent next to the
        /// string filters.
        /// </summary>
        public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "GetDashboardInfoEx",
                new (string name, object value)[] { ("eCustomSearch", eCustomSearch), ("recentOrdersPeriod", recentOrdersPeriod), ("upcomingRenewalsPeriod", upcomingRenewalsPeriod), ("affiliateID", affiliateID) });
        }

        public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "GetDashboardLicenseInfo",
                new (string name, object value)[] { ("eActivationKey", eActivationKey), ("computerKey", computerKey), ("computerID", computerID) });
        }

        /// <summary>
        /// The int arguments eventID and type are boxed into the object slot of their tuples, like
        /// the string arguments beside them.
        /// </summary>
        public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "RemoteLogEvent",
                new (string name, object value)[] { ("eSource", eSource), ("eventID", eventID), ("type", type), ("category", category), ("details", details) });
        }

        /// <summary>
        /// Writes location only when the reply yields an XML element and the child lookup finds a
        /// match. Otherwise the caller's value is left as it was, so callers should set it before
        /// the call. The reply string is returned unchanged in every case.
        /// </summary>
        public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
        {
            string callResult = ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "GetFloatingLicenseLocation",
                new (string name, object value)[] { ("eActivationKey", eActivationKey) });

            // When the conversion yields null, the element lookup is skipped and location keeps
            // its incoming value.
            var xml = XmlResponseParser.StringToXmlElement(callResult);
            if (xml != null)
            {
                // The four names returned by StringTable.Lookup are passed in this order as the
                // path to GetChildElement. A null result leaves location untouched.
                var actual = XmlElementFinder.GetChildElement(xml, new string[] { StringTable.Lookup(433047), StringTable.Lookup(432705), StringTable.Lookup(432697), StringTable.Lookup(432877) });

                if (actual != null)
                {
                    // Converts the found element to a string through InstanceHolder473.GetValue
                    // before storing it in location.
                    location = InstanceHolder473.GetValue(actual);
                }
            }
            return callResult;
        }

        public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "SetFloatingLicenseLocation",
                new (string name, object value)[] { ("eActivationKey", eActivationKey), ("location", location) });
        }

        public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
        {
            string callResult = ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "GetServerPropertyEx",
                new (string name, object value)[] { ("eProperty", eProperty), ("category", category) });
            // Unlike GetFloatingLicenseLocation, extraction goes through a helper that also takes
            // callResult by ref. The returned string may therefore differ from the raw reply after
            // this call.
            ActivationResponseParser.GetXmlSubValue(callResult, "Value", ref value, ref callResult);
            return callResult;
        }

        public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string callResult = ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "DownloadServerProperties",
                new (string name, object value)[] { ("eFilter", eFilter) });
            // DataSetExtractor receives both dataSet and callResult by ref. It can fill the data
            // set and also replace the reply that this method returns.
            DataSetExtractor.GetXmlSubElement(callResult, ref dataSet, ref callResult);
            return callResult;
        }

        public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
        {
            string callResult = ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "GetSubscriptionExpiryDate",
                new (string name, object value)[] { ("eActivationKey", eActivationKey), ("eComputerKey", eComputerKey) });
            // Reads the SubscriptionExpiryDate element into the DateTime ref parameter. Because
            // callResult is also passed by ref, the returned reply may be rewritten as well.
            DateExtractor.GetXmlSubValue(callResult, "SubscriptionExpiryDate", ref subscriptionExpiryDate, ref callResult);
            return callResult;
        }

        /// <summary>
        /// UploadServerProperties, UploadServerPropertiesEx and SetServerProperties each send one
        /// ePropertiesXml argument and differ only in the operation name.
        /// </summary>
        public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "UploadServerProperties",
                new (string name, object value)[] { ("ePropertiesXml", ePropertiesXml) });
        }

        public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "UploadServerPropertiesEx",
                new (string name, object value)[] { ("ePropertiesXml", ePropertiesXml) });
        }

        public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "SetServerProperties",
                new (string name, object value)[] { ("ePropertiesXml", ePropertiesXml) });
        }

        /// <summary>
        /// Sets a single property by name and category, unlike the XML-based calls above that send
        /// several properties at once. The reply string is returned without any parsing.
        /// </summary>
        public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
        {
            return ServiceInvoker.InvokeSync(
                instance,
                webServiceUrl,
                "SetServerProperty",
                new (string name, object value)[] { ("ePropertyName", ePropertyName), ("propertyCategory", propertyCategory), ("value", value) });
        }
    }
}
