/*
 * Exposes QlmLicense web service operations as extension methods, each taking the service URL
 * explicitly, so no state is kept between calls. Every method pairs its arguments with parameter
 * names and passes them, with an operation name, to instance.ExecWebServiceRequest. Plain commands
 * return that reply string untouched. Query methods first send the request, then hand the reply to
 * a reader or parser that fills a ref output. Several of these readers also take the reply by ref,
 * so the string returned is whatever the reader leaves in it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;


namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        //
        // These functions are helper functions for executing Web Service Requests and Responses
        //

        ///<summary>Logs an entry in the Event Log</summary>
        public static string RemoteLogEvent(this QlmLicense instance,
            string webServiceUrl,
            string eSource,
            int eventID,
            int type,
            string category,
            string details)
        {
            // The service receives each value under the name in its pair, not the C# parameter
            // name, so eventID is sent as eventId.
            string localRet;

            localRet = null;

            // send it to the web service
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "RemoteLogEvent", 
                new ("eSource", eSource), 
                new ("eventId", eventID), 
                new ("type", type), 
                new ("category", category), 
                new ("details", details));

            // The reply is returned without any parsing.
            return localRet;
        }

        ///<summary>Gets the location of the specified floating license.</summary>
        public static string GetFloatingLicenseLocation(this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            ref string location)
        {
            string localRet;
            XElement doc;
            bool needsUpdate = false;
            XElement columns;

            localRet = null;

            // Only the activation key is sent; the location comes back inside the XML reply rather
            // than as the return value.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "GetFloatingLicenseLocation",
                new ("eActivationKey", eActivationKey));

            // extract the data
            doc = XmlDocumentParser2.Parse(localRet);

            // A reply that does not parse yields null, and the location lookup is then skipped.
            needsUpdate = (doc != null);

            if(needsUpdate == true)
            {
                // Walks rs:data, then rs:insert, then z:row, down to the location element of the
                // rowset-shaped reply; any missing level gives null.
                columns = XmlElementFinder.FindElement(doc, new string[] { "rs:data", "rs:insert", "z:row", "location" });

                bool found = (columns != null);

                if (found == true)
                {
                    // location is overwritten only here, so the caller's original value survives
                    // an unparseable reply or a missing element.
                    location = XmlValueReader.ReadValue(columns);
                }
            }

            // The raw reply is returned whether or not location was filled in, so callers cannot
            // use the return value alone to tell the two apart.
            return localRet;
        }

        ///<summary>Sets the location of the specified floating license.</summary>
        public static string SetFloatingLicenseLocation(this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string location)
        {
            string localRet;

            localRet = null;

            // The new location goes out under the name eLocation, while the key keeps its own
            // name.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "SetFloatingLicenseLocation",
                new ("eActivationKey", eActivationKey),
                new ("eLocation", location));

            return localRet;
        }

        ///<summary>Gets the value of the specified server property.</summary>
        public static string GetServerPropertyEx(this QlmLicense instance,
            string webServiceUrl,
            string eProperty,
            string category,
            ref string value)
        {
            string localRet, response;

            localRet = null;

            // The property name and category are sent as eProperty and eCategory, the same names
            // SetServerProperty uses.
            response = instance.ExecWebServiceRequest(webServiceUrl, "GetServerPropertyEx",
                new ("eProperty", eProperty),
                new ("eCategory", category));

            // extract the data
            ServiceResponseReader.ReadValue(response, "eValue", ref value, ref response);

            // ReadValue fills value from the eValue field and may also change response through its
            // ref argument; whatever it leaves there is what the caller gets back.
            localRet = response;

            return localRet;
        }

        ///<summary>Downloads the value of the specified server properties.</summary>
        public static string DownloadServerProperties(this QlmLicense instance,
            string webServiceUrl,
            string eFilter,
            ref string dataSet)
        {
            string localRet, response;

            localRet = null;

            // The filter string is passed through as eFilter with no local checking.
            response = instance.ExecWebServiceRequest(webServiceUrl,
                "DownloadServerProperties",
                new ("eFilter", eFilter));

            // extract the data
            AnalyticsDataSetReader.ReadDataSet(response, ref dataSet, ref response);

            // set result
            localRet = response;

            // dataSet has already been filled by ReadDataSet, and the returned string is the
            // response as that reader left it.
            return (localRet);
        }


        ///<summary>Gets the subscription expiry date of the client's product.</summary>
        public static string GetSubscriptionExpiryDate(this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string eComputerKey,
            ref DateTime subscriptionExpiryDate)
        {
            string localRet, response;

            localRet = null;

            // Both keys are needed to identify the client's product installation on the service
            // side.
            response = instance.ExecWebServiceRequest(webServiceUrl,
                "GetSubscriptionExpiryDate",
                new ("eActivationKey", eActivationKey),
                new ("eComputerKey", eComputerKey));

            // extract the data
            DateResultParser.ParseDate(response, "subscriptionExpiryDate", ref subscriptionExpiryDate, ref response);

            // set result
            localRet = response;

            // subscriptionExpiryDate is written by ParseDate from the field of the same name, and
            // response may be replaced by it, as in the other readers.
            return (localRet);
        }

        ///<summary>Uploads the value of the specified server properties.</summary>
        public static string UploadServerProperties(this QlmLicense instance,
            string webServiceUrl,
            string ePropertiesXml)
        {
            string localRet;

            localRet = null;

            // The properties XML is forwarded as eProperties unchanged, with nothing checked
            // locally.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "UploadServerProperties",
                new ("eProperties", ePropertiesXml));

            return (localRet);
        }

        ///<summary>Uploads the value of the specified server properties.</summary>
        public static string UploadServerPropertiesEx(this QlmLicense instance,
            string webServiceUrl,
            string ePropertiesXml)
        {
            string localRet;

            localRet = null;

            // Differs from UploadServerProperties only in the operation name it invokes; the
            // argument and its name are the same.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "UploadServerPropertiesEx",
                new ("eProperties", ePropertiesXml));

            return (localRet);
        }

        ///<summary>Sets the value of all Server Properties.</summary>
        public static string SetServerProperties(this QlmLicense instance,
            string webServiceUrl,
            string ePropertiesXml)
        {
            string localRet;

            localRet = null;

            // Uses the same eProperties argument as the upload methods, so the XML format expected
            // depends on which operation is named.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "SetServerProperties",
                new ("eProperties", ePropertiesXml));

            return (localRet);
        }

        ///<summary>Sets the value of the specified server property.</summary>
        public static string SetServerProperty(this QlmLicense instance,
            string webServiceUrl, 
            string ePropertyName, 
            string propertyCategory, 
            string value)
        {
            string localRet;

            localRet = null;

            // The three values are sent under the same eProperty and eCategory names that
            // GetServerPropertyEx reads with, plus eValue.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "SetServerProperty",
                new ("eProperty", ePropertyName),
                new ("eCategory", propertyCategory),
                new ("eValue", value));

            return (localRet);
        }

        ///<summary>Archives Activation Keys with the specified criteria.</summary>
        public static string ArchiveLicenses(this QlmLicense instance,
            string webServiceUrl, 
            string eActivationKeys,
            bool revoked, 
            bool expiredTrials, 
            int expiredDays, 
            DateTime from, 
            DateTime to, 
            bool simulate)
        {
            string localRet;

            localRet = null;

            // Every criterion is sent on each call, even ones the caller may not mean to use;
            // bool, int and DateTime values are passed as typed objects, and how they are
            // serialized is left to ExecWebServiceRequest.
            localRet = instance.ExecWebServiceRequest(webServiceUrl,
                "ArchiveLicenses",
                new ("eActivationKeys", eActivationKeys),
                new ("eRevoked", revoked),
                new ("eExpiredTrials", expiredTrials),
                new ("eExpiredDays", expiredDays),
                new ("eFrom", from),
                new ("eTo", to),
                new ("eSimulate", simulate));

            return (localRet);
        }

        ///<summary>Unarchives Activation Keys.</summary>
        public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
        {
            string localRet;

            localRet = null;

            // Sends only the key list, under the same eActivationKeys name that ArchiveLicenses
            // uses.
            localRet = instance.ExecWebServiceRequest(webServiceUrl, 
                "UnarchiveLicenses",
                new ("eActivationKeys", eActivationKeys));

            return (localRet);
        }

        ///<summary>Gets the list of public email provider domains.</summary>
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            string localRet, response;
            StringCollection arr = null;
            bool needsUpdate;

            localRet = null;

            // The operation takes no parameters, so only the operation name is sent.
            response = instance.ExecWebServiceRequest(webServiceUrl, "GetGenericEmailProviders");

            // ReadCollection is given "," as its separator argument and reports through its return
            // value whether arr was filled.
            needsUpdate = StringCollectionReader.ReadCollection(response, ",", ref arr, ref response);
            // When the reader reports failure, genericEmailProviders keeps whatever array the
            // caller passed in.
            if (needsUpdate == true)
            {
                // initialize output
                genericEmailProviders = new string[arr.Count];
                // The array is sized to arr.Count before copying, so a collection of three entries
                // yields an array of length 3 filled from index 0.
                arr.CopyTo(genericEmailProviders, 0);
            }

            // set result
            localRet = response;

            // The returned string is the response as ReadCollection left it, not necessarily the
            // raw reply.
            return (localRet);
        }


    }
}
