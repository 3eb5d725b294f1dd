/*
 * Wraps a set of remote license-server commands as extension methods on QlmLicense. Every method
 * sends one named command through WebServiceInvoker.PostCommand, passing the instance, the service
 * URL and a list of parameter name/value pairs, and returns the response string. Some methods then
 * parse that response and write a ref output. The methods share no state and need no particular
 * call order.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib;

public static class QlmLicenseWebServiceExtensions
{
    public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
    {
        // The int arguments eventID and type go into the pair array unconverted, as boxed objects,
        // next to the string arguments.
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "LogEvent", new (string, object)[] { ("source", eSource), ("eventid", eventID), ("type", type), ("category", category), ("details", details) });

        return result;
    }

    public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "GetFloatingLicenseLocation", new (string, object)[] { ("activationkey", eActivationKey) });
        // A null parse result skips all further work, so the response string is still returned
        // unchanged.
        XElement? xNode = XmlParser.ParseElement(result);
        bool xNodeAvailable = xNode != null;

        if (xNodeAvailable)
        {
            // Several candidate element names are searched for, so responses that use any one of
            // these tag names can supply the location.
            XElement? xLocation = XmlElementFinder.FindChild(xNode, new string[] { "Location", "Server", "RegKey", "Path" });
            bool xLocationAvailable = xLocation != null;

            // If no matching child is found, the caller's location keeps whatever value it had
            // before the call.
            if (xLocationAvailable)
            {
                location = ElementValueReader.GetValue(xLocation);
            }
        }

        return result;
    }

    public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "SetFloatingLicenseLocation", new (string, object)[] { ("activationkey", eActivationKey), ("location", location) });

        return result;
    }

    public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "GetServerPropertyEx", new (string, object)[] { ("propertyname", eProperty), ("category", category) });
        // Both the output value and result are passed by ref, so the reader can change what this
        // method returns as well as the value.
        PropertyReader.ReadProperty(result, "Value", ref value, ref result);

        return result;
    }

    public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "DownloadServerProperties", new (string, object)[] { ("filter", eFilter) });
        // As above, result is passed by ref into HolderNode397.ReadDataSet, so the returned string
        // may differ from the raw response.
        HolderNode397.ReadDataSet(result, ref dataSet, ref result);

        return result;
    }

    public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "GetSubscriptionExpiryDate", new (string, object)[] { ("activationkey", eActivationKey), ("computerkey", eComputerKey) });
        // The caller's subscriptionExpiryDate is handed to the reader by ref and keeps its prior
        // value unless the reader assigns it.
        DateValueReader.ReadDate(result, "SubscriptionExpiryDate", ref subscriptionExpiryDate, ref result);

        return result;
    }

    public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "UploadServerProperties", new (string, object)[] { ("propertiesxml", ePropertiesXml) });

        return result;
    }

    public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "UploadServerPropertiesEx", new (string, object)[] { ("propertiesxml", ePropertiesXml) });

        return result;
    }

    public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "SetServerProperties", new (string, object)[] { ("propertiesxml", ePropertiesXml) });

        return result;
    }

    public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "SetServerProperty", new (string, object)[] { ("propertyname", ePropertyName), ("category", propertyCategory), ("value", value) });

        return result;
    }

    public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
    {
        // The bool, int and DateTime arguments are put into the pair array unconverted, as
        // objects; no formatting happens in this method.
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "ArchiveLicenses", new (string, object)[] { ("activationkeys", eActivationKeys), ("revoked", revoked), ("expiredtrials", expiredTrials), ("expireddays", expiredDays), ("from", from), ("to", to), ("simulate", simulate) });

        return result;
    }

    public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
    {
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "UnarchiveLicenses", new (string, object)[] { ("activationkeys", eActivationKeys) });

        return result;
    }

    public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
    {
        // This starts as null and is filled only through the ref argument of ReadProviders.
        StringCollection emailProviders = null;

        // An empty pair array means the command is sent with no named parameters.
        string result = WebServiceInvoker.PostCommand(instance, webServiceUrl, "GetGenericEmailProviders", Array.Empty<(string, object)>());

        // The caller's array is replaced only when ReadProviders returns true; on false it keeps
        // its earlier contents.
        if (BannedProviderReader.ReadProviders(result, "~", ref emailProviders, ref result))
        {
            // The array is sized from the collection's count and then filled from index 0, so it
            // holds exactly the collection's entries.
            genericEmailProviders = new string[StringCollectionCounter.Count(emailProviders)];
            StringArrayCopier.CopyTo(emailProviders, genericEmailProviders, 0);
        }

        return result;
    }
}
