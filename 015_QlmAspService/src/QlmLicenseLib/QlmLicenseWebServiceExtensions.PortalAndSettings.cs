using QlmLicenseLib.HttpClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
#nullable enable

namespace QlmLicenseLib
{ 
	// -- [BEGIN QlmLicense API]

    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Records an event to the server's audit trail.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eEventCategory">Category for the audit event</param>
        /// <param name="eventDescription">Description of the audit event</param>
        /// <param name="eventOwner">Owner of the audit event</param>
        /// <param name="eventID">Event ID for categorization</param>
        /// <returns>Encrypted response string containing the operation result</returns>
        /// <remarks>
        /// This method allows client applications to log custom audit events on the license server.
        /// </remarks>
        public static String LogToAuditTrail(this QlmLicense instance, String webServiceUrl, String eEventCategory, String eventDescription, String eventOwner, Int32 eventID)
        {
            // Each tuple becomes a named web method parameter. The first item is the wire name the
            // server expects, so renaming a key breaks the call even though the C# compiles.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(LogToAuditTrail), new (String, object)[]
            {
                ("EventCategory" , eEventCategory),
                ("EventDescription" , eventDescription),
                ("EventOwner" , eventOwner),
                ("EventID" , eventID),
            });

            return roundTrip;
        }


        /// <summary>
        /// Instructs the license server to verify if it can connect to the database server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="WebServiceUrl">URL of your QLM license server</param>
        /// <returns>Encrypted response string</returns>
        public static String ValidateDbConnection(this QlmLicense instance, String webServiceUrl)
        {
            // No parameters are sent. The method name alone, via nameof, identifies the server
            // operation, so renaming this C# method changes the request.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ValidateDbConnection));

            return roundTrip;
        }

		/// <summary>
        /// Validates if the configured product definitions (XSD file) can be parsed successfully.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <returns>Encrypted response string</returns>
        public static String ValidateProductsXml(this QlmLicense instance, String webServiceUrl)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ValidateProductsXml));

            return roundTrip;
        }


        /// <summary>
        /// Pass validation keys back and forth to validate if they match on the client and on the server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eCommunicationEncryptionKey">Communication Encryption Key</param>
        /// <param name="eAdminEncryptionKey">Admin Encryption Key</param>
        /// <returns>Encrypted response string</returns>
        public static String ValidateEncryption(this QlmLicense instance, String webServiceUrl, String eCommunicationEncryptionKey, String eAdminEncryptionKey)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ValidateEncryption), new (String, object)[]
            {
                ("ECommunicationEncryptionKey" , eCommunicationEncryptionKey),
                ("EAdminEncryptionKey" , eAdminEncryptionKey),
            });

            return roundTrip;
        }

        /// <summary>
        /// Returns the number of available portal CALs.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eRequestor">Value of the Requestor property of the PortalLicenseKey table. This is used for tracking purposes only.</param>
        /// <param name="numberOfPortalCALs">Number of available portal CALs</param>
        /// <returns>Encrypted response string</returns>
        public static String GetNumberOfPortalCALs(this QlmLicense instance, String webServiceUrl, String eRequestor, ref Int32 numberOfPortalCALs)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetNumberOfPortalCALs), new (String, object)[]
            {
                ("ERequestor", eRequestor),
            });

            // ParseResponse takes roundTrip by ref and may rewrite it, so the string returned is
            // whatever the parser left, not always the raw server reply. numberOfPortalCALs keeps
            // its incoming value if no number is found.
            ParseResponse.GetInt32(roundTrip, "NumberOfPortalCALs", ref numberOfPortalCALs, ref roundTrip);

            return roundTrip;
        }
		
        /// <summary>
        /// Instructs the license server to release a portal CAL based on a specified portal license key. The portal license key is where the CAL will be removed from.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePortalLicenseKey">Portal license key</param>
        /// <returns>Encrypted response string</returns>
        public static String ReleasePortalLicenseKey(this QlmLicense instance, String webServiceUrl, String ePortalLicenseKey)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ReleasePortalLicenseKey), new (String, object)[]
            {
                ("EPortalLicenseKey", ePortalLicenseKey),
            });

            return roundTrip;
        }

        /// <summary>
        /// Instructs the license server to release a portal CAL based on a specified CAL activation key. The CAL will be returned back to the pool.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePortalLicenseKey">Portal CAL activation key</param>
        /// <returns>Encrypted response string</returns>
        public static String ReleasePortalCAL(this QlmLicense instance, String webServiceUrl, String ePortalLicenseKey)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ReleasePortalCAL), new (String, object)[]
            {
                ("EPortalLicenseKey", ePortalLicenseKey),
            });

            return roundTrip;
        }

        /// <summary>
        /// Instructs the license server to verify if a specified portal license key is valid and if so, to create an activation by using an available portal CAL.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePortalLicenseKey">Portal license key with remaining CALs</param>
        /// <returns>Encrypted response string</returns>
        public static String ActivatePortalLicenseKey(this QlmLicense instance, String webServiceUrl, String ePortalLicenseKey)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ActivatePortalLicenseKey), new (String, object)[]
            {
                ("EPortalLicenseKey", ePortalLicenseKey),
            });

            return roundTrip;
        }

        /// <summary>
        /// Instructs the license server to activate the specified portal license keys by using available CALs.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePortalLicenseKeys">Comma-separated activation keys of the products to activate</param>
        /// <returns>Encrypted response string</returns>
        public static String ActivatePortalCALs(this QlmLicense instance, String webServiceUrl, String ePortalLicenseKeys)
        {
            // All keys travel as one comma-separated string, not as a list.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ActivatePortalCALs), new (String, object)[]
            {
                ("EPortalLicenseKeys", ePortalLicenseKeys),
            });

            return roundTrip;
        }
        /// <summary>
        /// Activates an extension license and returns the result.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server.</param>
        /// <param name="eLicenseKey">Encrypted version of the license key (encrypted using the communication encryption key).</param>
        /// <param name="extensionName">Extension name.</param>
        /// <param name="productID">Product ID.</param>
        /// <param name="majorVersion">Major product or extension version.</param>
        /// <param name="minorVersion">Minor product or extension version.</param>
        /// <param name="publicKey">Public key.</param>
        /// <returns>Encrypted response string.</returns>
        public static String ActivateExtensionLicense(this QlmLicense instance, String webServiceUrl, String eLicenseKey, String extensionName, Int32 productID, Int32 majorVersion, Int32 minorVersion, String publicKey)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ActivateExtensionLicense), new (String, object)[]
            {
                ("ELicenseKey" , eLicenseKey),
                ("ExtensionName" , extensionName),
                ("ProductID" , productID),
                ("MajorVersion" , majorVersion),
                ("MinorVersion" , minorVersion),
                ("PublicKey" , publicKey),
            });

            return roundTrip;
        }
				
        /// <summary>
        /// Validates an extension license and returns the result.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server.</param>
        /// <param name="eLicenseKey">Encrypted version of the license key (encrypted using the communication encryption key).</param>
        /// <param name="extensionName">Extension name.</param>
        /// <param name="productID">Product ID.</param>
        /// <param name="majorVersion">Major product or extension version.</param>
        /// <param name="minorVersion">Minor product or extension version.</param>
        /// <param name="publicKey">Public key.</param>
        /// <returns>Encrypted response string.</returns>
        public static String ValidateExtensionLicense(this QlmLicense instance, String webServiceUrl, String eLicenseKey, String extensionName, Int32 productID, Int32 majorVersion, Int32 minorVersion, String publicKey)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ValidateExtensionLicense), new (String, object)[]
            {
                ("ELicenseKey" , eLicenseKey),
                ("ExtensionName" , extensionName),
                ("ProductID" , productID),
                ("MajorVersion" , majorVersion),
                ("MinorVersion" , minorVersion),
                ("PublicKey" , publicKey),
            });

            return roundTrip;
        }

        /// <summary>
        /// Creates a license settings template.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server.</param>
        /// <param name="eTemplateName">Specify a name for your license settings template (i.e. Windows Trial)</param>
        /// <param name="templateCategory">Template category. Leave blank if you don't want to assign a category.</param>
        /// <param name="licenseInfoXml">XML encoded license information.</param>
        /// <returns>Encrypted response string.</returns>
        public static String AddLicenseSettingsTemplate(this QlmLicense instance, String webServiceUrl, String eTemplateName, String templateCategory, String licenseInfoXml)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(AddLicenseSettingsTemplate), new (String, object)[]
            {
                ("ETemplateName" , eTemplateName),
                ("TemplateCategory" , templateCategory),
                ("LicenseInfoXml" , licenseInfoXml),
            });

            return roundTrip;
        }

        /// <summary>
        /// Modifies a license settings template.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server.</param>
        /// <param name="eTemplateName">Specify a name for your license settings template (i.e. Windows Trial)</param>
        /// <param name="templateID">Specify valid template ID.</param>
        /// <param name="templateCategory">Template category. Leave blank if you don't want to assign a category.</param>
        /// <param name="licenseInfoXml">XML encoded license information.</param>
        /// <returns>Encrypted response string.</returns>
        public static String UpdateLicenseSettingsTemplate(this QlmLicense instance, String webServiceUrl, String eTemplateName, Int32 templateID, String templateCategory, String licenseInfoXml)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(UpdateLicenseSettingsTemplate), new (String, object)[]
            {
                ("ETemplateName", eTemplateName),
                ("TemplateID", templateID),
                ("TemplateCategory", templateCategory),
                ("LicenseInfoXml", licenseInfoXml),
            });

            return roundTrip;
        }

        /// <summary>
        /// Deletes a license settings template.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server.</param>
        /// <param name="eTemplateName">Specify a name for your license settings template (i.e. Windows Trial)</param>
        /// <param name="templateID">Specify valid template ID.</param>
        /// <returns>Encrypted response string.</returns>
        public static String DeleteLicenseSettingsTemplate(this QlmLicense instance, String webServiceUrl, String eTemplateName, Int32 templateID)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(DeleteLicenseSettingsTemplate), new (String, object)[]
            {
                ("ETemplateName", eTemplateName),
                ("TemplateID", templateID),
            });

            return roundTrip;
        }

        /// <summary>
        /// Verifies the QlmLicense.dll file used by the server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <returns>Encrypted response string</returns>
        public static String ValidateQlmDll(this QlmLicense instance, String webServiceUrl)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ValidateQlmDll));

            return roundTrip;
        }

        /// <summary>
        /// Returns dashboard information.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eCustomSearch">Custom search</param>
        /// <param name="recentOrdersPeriod">Recent orders period in days.</param>
        /// <param name="upcomingRenewalsPeriod">Upcoming renewals period in days.</param>
        /// <param name="affiliateID">AffiliateID. This is useful if you want to get the dashboard statistics for products which belong to a specific affiliate.</param>
        /// <returns>Encrypted response string</returns>
        public static String GetDashboardInfoEx(this QlmLicense instance, String webServiceUrl, String eCustomSearch, Int32 recentOrdersPeriod, Int32 upcomingRenewalsPeriod, String affiliateID)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetDashboardInfoEx), new (String, object)[]
            {
                ("ECustomSearch" , eCustomSearch),
                ("RecentOrdersPeriod" , recentOrdersPeriod),
                ("UpcomingRenewalsPeriod" , upcomingRenewalsPeriod),
                ("AffiliateID" , affiliateID),
            });

            return roundTrip;
        }

        /// <summary>
        /// Returns license information for the dashboard for a specified activation key.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKey">Encrypted version of the activation key (encrypted using the communication encryption key)</param>
        /// <param name="computerKey">Encrypted version of the computer key (encrypted using the communication encryption key)</param>
        /// <param name="computerID">Encrypted version of the computer ID (encrypted using the communication encryption key)</param>
        /// <returns>Encrypted response string</returns>
        public static String GetDashboardLicenseInfo(this QlmLicense instance, String webServiceUrl, String eActivationKey, String computerKey, String computerID)
        {
            // The C# names computerKey and computerID go out as EComputerKey and EComputerID.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetDashboardLicenseInfo), new (String, object)[]
            {
                ("EActivationKey" , eActivationKey),
                ("EComputerKey" , computerKey),
                ("EComputerID" , computerID),
            });

            return roundTrip;
        }

        /// <summary>
        /// Logs an event into the Windows event log.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eSource">eSource</param>
        /// <param name="eventID">eventID</param>
        /// <param name="type">type</param>
        /// <param name="category">category</param>
        /// <param name="details">details</param>
        /// <returns>Encrypted response string</returns>
        public static String RemoteLogEvent(this QlmLicense instance, String webServiceUrl, String eSource, Int32 eventID, Int32 type, String category, String details)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(RemoteLogEvent), new (String, object)[]
            {
                ("ESource" , eSource),
                ("EventID" , eventID),
                ("Type" , type),
                ("Category" , category),
                ("Details" , details),
            });

            return roundTrip;
        }

        /// <summary>
        /// GetFloatingLicenseLocation
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKey">   Floating license activation key</param>
        /// <param name="location">GetFloatingLicenseLocation's value</param>
        /// <returns>Encrypted response string</returns>
        public static String GetFloatingLicenseLocation(this QlmLicense instance, String webServiceUrl, String eActivationKey, ref String location)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetFloatingLicenseLocation), new (String, object)[]
            {
                ("EActivationKey", eActivationKey),
            });

            // XDocument.Parse throws on a non-XML or empty response, so this method only ever
            // returns parsed, well-formed XML. The null check after it cannot fail.
            var xml = XDocument.Parse(roundTrip);
            if (xml is not null)
            {
                // The location is only assigned when /root/Result/Data exists. Otherwise the
                // caller's ref value is left untouched, so callers should pre-set a default.
                var dataElement = xml.XPathSelectElement("/root/Result/Data");
                if (dataElement is not null)
                {
                    location = dataElement.Value;
                }
            }

            return roundTrip;
        }

        /// <summary>
        /// Sets the location of the floating license (to support moving floating licenses to different servers and still maintain consistent activation keys).
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKey">Floating license activation key</param>
        /// <param name="location">Location of the floating license</param>
        /// <returns>Encrypted response string</returns>
        public static String SetFloatingLicenseLocation(this QlmLicense instance, String webServiceUrl, String eActivationKey, String location)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(SetFloatingLicenseLocation), new (String, object)[]
            {
                ("EActivationKey" , eActivationKey),
                ("Location" , location),
            });

            return roundTrip;
        }
		
		
        /// <summary>
        /// Returns the value of a server property.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eProperty">ServerProperty name</param>
        /// <param name="category">ServerProperty category</param>
        /// <param name="value">ServerProperty value</param>
        /// <returns>Encrypted response string</returns>
        public static String GetServerPropertyEx(this QlmLicense instance, String webServiceUrl, String eProperty, String category, ref String value)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetServerPropertyEx), new (String, object)[]
            {
                ("EProperty" , eProperty),
                ("Category" , category),
            });

            // value and roundTrip are both passed by ref. The return value reflects any change
            // made by the parser.
            ParseResponse.GetString(roundTrip, "Value", ref value, ref roundTrip);

            return roundTrip;
        }

        /// <summary>
        /// Returns XML encoded dataset containing the properties from the ServerProperty table of the license database. The dataset contains the settings used by the license server. The dataset can be modified and uploaded back to the server using the UploadServerProperties web service method. The EFilter parameter can be used to refine the search and limit the resulting XML encoded string being returned. It also allows sorting the list of properties.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eFilter">XML encoded filter parameters</param>
        /// <param name="dataSet">XML encoded dataset</param>
        /// <returns>Encrypted response string</returns>
        public static String DownloadServerProperties(this QlmLicense instance, String webServiceUrl, String eFilter, ref String dataSet)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(DownloadServerProperties), new (String, object)[]
            {
                ("EFilter" , eFilter),
            });

            // Fills dataSet from the response. The returned string may be replaced by the parser.
            ParseResponse.GetDataSet(roundTrip, ref dataSet, ref roundTrip);

            return roundTrip;
        }

        /// <summary>
        /// Looks up the subscription or support maintenance expiration date of a single activation key and computer key and returns the expiry date. Subscriptions must be enabled for this method to work.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKey">Encrypted version of the activation key (encrypted using the communication encryption key)</param>
        /// <param name="eComputerKey">Encrypted version of a valid machine code string that represents the machine you want to validate the license key for (encrypted using the communication encryption key).</param>
        /// <param name="subscriptionExpiryDate">Computed subscription expiry date</param>
        /// <returns>Encrypted response string</returns>
        public static String GetSubscriptionExpiryDate(this QlmLicense instance, String webServiceUrl, String eActivationKey, String eComputerKey, ref System.DateTime subscriptionExpiryDate)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetSubscriptionExpiryDate), new (String, object)[]
            {
                ("EActivationKey" , eActivationKey),
                ("EComputerKey" , eComputerKey),
            });

            // The expiry date is written through ref. Whether it changes when the field is missing
            // depends on ParseResponse.
            ParseResponse.GetDateTime(roundTrip, "SubscriptionExpiryDate", ref subscriptionExpiryDate, ref roundTrip);

            return roundTrip;
        }

        /// <summary>
        /// Uploads the properties from XML encoded dataset (the dataset contains the server settings) back to the license server. This method is used to change the settings of the license server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePropertiesXml">XML encoded dataset containing the QLM settings</param>
        /// <returns>Encrypted response string</returns>
        public static String UploadServerProperties(this QlmLicense instance, String webServiceUrl, String ePropertiesXml)
        {
            // The parameter here is named "PropertiesXml", without the leading E that
            // UploadServerPropertiesEx and SetServerProperties use. The server tells these calls
            // apart by that name.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(UploadServerProperties), new (String, object)[]
            {
                ("PropertiesXml" , ePropertiesXml),
            });

            return roundTrip;
        }

        /// <summary>
        /// Uploads the properties from XML encoded dataset (the dataset contains the server settings) back to the license server. This method is used to change the settings of the license server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePropertiesXml">XML encoded dataset containing the QLM settings</param>
        /// <returns>Encrypted response string</returns>
        public static String UploadServerPropertiesEx(this QlmLicense instance, String webServiceUrl, String ePropertiesXml)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(UploadServerPropertiesEx), new (String, object)[]
            {
                ("EPropertiesXml" , ePropertiesXml),
            });

            return roundTrip;
        }

        /// <summary>
        /// Uploads the properties from parameters (the dataset contains the server settings) back to the license server. This method is used to change the settings of the license server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePropertiesXml">Encrypted version of the XML encoded dataset (encrypted using the communication encryption key) containing the QLM settings</param>
        /// <returns>Encrypted response string</returns>
        public static String SetServerProperties(this QlmLicense instance, String webServiceUrl, String ePropertiesXml)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(SetServerProperties), new (String, object)[]
            {
                ("EPropertiesXml" , ePropertiesXml),
            });

            return roundTrip;
        }

        /// <summary>
        /// Uploads a server property to the server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="ePropertyName">Name of the property.</param>
        /// <param name="propertyCategory">Category of the property.</param>
        /// <param name="value">Property value which is to be uploaded.</param>
        /// <returns>Encrypted response string</returns>
        public static String SetServerProperty(this QlmLicense instance, String webServiceUrl, String ePropertyName, String propertyCategory, String value)
        {
            // The server receives "PropertyName" even though the C# argument is ePropertyName.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(SetServerProperty), new (String, object)[]
            {
                ("PropertyName" , ePropertyName),
                ("PropertyCategory" , propertyCategory),
                ("Value" , value),
            });

            return roundTrip;
        }
        #region License Archiving

        /// <summary>
        /// Detaches records from the license related tables (License, OrderTable, RenewalInfo, ActivationHistory) and inserts records into the archived license related tables (LicenseArchive, OrderTableArchive, RenewalInfoArchive, ActivationHistoryArchive).
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKeys">Comma separated list of activation keys</param>
        /// <param name="revoked">Set this to true if you want to archive or unarchive revoked licenses</param>
        /// <param name="expiredTrials">Set this to true if you want to archive trial licenses which have expired for some time (number of days). You can specify that number in the expiredDays parameter of this method.</param>
        /// <param name="expiredDays">Number of days after expiration to look at when archiving licenses</param>
        /// <param name="from">Start date used to select licenses</param>
        /// <param name="to">End date used to select licenses</param>
        /// <param name="simulate">Set this to true if you want to test the license archiving process instead of doing it for real</param>
        /// <returns>Encrypted response string</returns>
        public static String ArchiveLicenses(this QlmLicense instance, String webServiceUrl, String eActivationKeys, Boolean revoked, Boolean expiredTrials, Int32 expiredDays, DateTime from, DateTime to, Boolean simulate)
        {
            // All seven values are sent on every call, including the dates, whatever the flags are
            // set to. With simulate set to true, the same request is made.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(ArchiveLicenses), new (String, object)[]
            {
                ("EActivationKeys" , eActivationKeys),
                ("Revoked" , revoked),
                ("ExpiredTrials" , expiredTrials),
                ("ExpiredDays" , expiredDays),
                ("From" , from),
                ("To" , to),
                ("Simulate" , simulate),
            });

            return roundTrip;
        }

        /// <summary>
        /// Detaches records from the archived license related tables (LicenseArchive, OrderTableArchive, RenewalInfoArchive, ActivationHistoryArchive) and inserts records into the license related tables (License, OrderTable, RenewalInfo, ActivationHistory).
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKeys">Comma separated list of activation keys</param>
        /// <returns>Encrypted response string</returns>
        public static String UnarchiveLicenses(this QlmLicense instance, String webServiceUrl, String eActivationKeys)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(UnarchiveLicenses), new (String, object)[]
            {
                ("EActivationKeys" , eActivationKeys),
            });

            return roundTrip;
        }
        #endregion

        /// <summary>
        /// Retrieves generic email provider domains.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="WebServiceUrl">URL of your QLM license server</param>
        /// <returns>Encrypted response string</returns>
        public static String GetGenericEmailProviders(this QlmLicense instance, String webServiceUrl, ref String[] genericEmailProviders)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetGenericEmailProviders));

            StringCollection? parsedResponse = null;
            // genericEmailProviders is replaced only when parsing succeeds. On failure the
            // caller's array is kept, which may be null.
            if (ParseResponse.GetStringCollection(roundTrip, "GenericEmailProviders", ref parsedResponse, ref roundTrip))
            {
                // The null-forgiving operator relies on GetStringCollection setting the collection
                // whenever it returns true.
                genericEmailProviders = new String[parsedResponse!.Count];
                parsedResponse.CopyTo(genericEmailProviders, 0);
            }

            return roundTrip;
        }

        /// <summary>
        /// Retrieves banned email provider domains.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="WebServiceUrl">URL of your QLM license server</param>
        /// <returns>Encrypted response string</returns>
        public static String GetBannedEmailProviders(this QlmLicense instance, String webServiceUrl, ref String[] bannedEmailProviders)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetBannedEmailProviders));

            StringCollection? parsedResponse = null;
            // bannedEmailProviders is reassigned only on a successful parse. An empty collection
            // yields a zero-length array rather than null.
            if (ParseResponse.GetStringCollection(roundTrip, "BannedEmailProviders", ref parsedResponse, ref roundTrip))
            {
                bannedEmailProviders = new String[parsedResponse!.Count];
                parsedResponse.CopyTo(bannedEmailProviders, 0);
            }

            return roundTrip;
        }

        /// <summary>
        /// Get the number of orders which were not yet installed on client machines.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eFilter">Order table filter query string</param>
        /// <param name="nonInstalledOrdersCount">Number of orders which were not installed on client machines yet</param>
        /// <returns>Encrypted response string</returns>
        public static String GetNonInstalledOrdersCountEx(this QlmLicense instance, String webServiceUrl, String eFilter, ref Int32 nonInstalledOrdersCount)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetNonInstalledOrdersCountEx), new (String, object)[]
            {
                ("EFilter" , eFilter),
            });

            // Parse throws on malformed XML rather than returning null.
            var xml = XDocument.Parse(roundTrip);
            if (xml is not null)
            {
                var dataElement = xml.XPathSelectElement("/root/Result/Data");
                if (dataElement is not null)
                {
                    // TryParse leaves the ref count unchanged if Data is missing or not an
                    // integer. For example, "12" sets it to 12, while "12.5" or "" keeps the
                    // caller's value.
                    if (Int32.TryParse(dataElement.Value, out var parsedValue))
                    {
                        nonInstalledOrdersCount = parsedValue;
                    }
                }
            }

            return roundTrip;
        }

        /// <summary>
        /// Get the number of orders which were not yet installed on client machines.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="licenseModel">License model of the orders to count</param>
        /// <param name="minDate">Lower bound date to filter the results</param>
        /// <param name="maxDate">Upper bound date to filter the results</param>
        /// <param name="nonInstalledOrdersCount">Number of orders which were not installed on client machines yet</param>
        /// <returns>Encrypted response string</returns>
        public static String GetNonInstalledOrdersCount(this QlmLicense instance, String webServiceUrl, Int32 licenseModel, DateTime minDate, DateTime maxDate, ref Int32 nonInstalledOrdersCount)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(GetNonInstalledOrdersCount), new (String, object)[]
            {
                ("LicenseModel", licenseModel),
                ("MinDate", minDate),
                ("MaxDate", maxDate),
            });

            // Same parsing rules as GetNonInstalledOrdersCountEx. The count is overwritten only by
            // a valid Int32 in /root/Result/Data.
            var xml = XDocument.Parse(roundTrip);
            if (xml is not null)
            {
                var dataElement = xml.XPathSelectElement("/root/Result/Data");
                if (dataElement is not null)
                {
                    if (Int32.TryParse(dataElement.Value, out var parsedValue))
                    {
                        nonInstalledOrdersCount = parsedValue;
                    }
                }
            }

            return roundTrip;
        }

        /// <summary>
        /// Returns the encryption keys for offline usage, only applicable for licenses which are configured as floating licenses.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eActivationKey">Encrypted version of the activation key (encrypted using the communication encryption key)</param>
        /// <param name="computerID">Encrypted version of the computer ID (encrypted using the communication encryption key)</param>
        /// <param name="offlineExpiryDate">Offline expiration date</param>
        /// <returns>Encrypted response string</returns>
        public static String CheckOutForOfflineUsage(this QlmLicense instance, String webServiceUrl, String eActivationKey, String computerID, DateTime offlineExpiryDate)
        {
            // computerID is sent as "ComputerID" with no E prefix, unlike the activation key.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(CheckOutForOfflineUsage), new (String, object)[]
            {
                ("EActivationKey" , eActivationKey),
                ("ComputerID" , computerID),
                ("OfflineExpiryDate" , offlineExpiryDate),
            });

            return roundTrip;
        }

		
        /// <summary>
        /// Verifies credentials and logs in a user in the Web Administration interface.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="userName">Username</param>
        /// <param name="ePassword">Password</param>
        /// <returns>Encrypted response string</returns>
        public static String LogIn(this QlmLicense instance, String webServiceUrl, String userName, String ePassword)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(LogIn), new (String, object)[]
            {
                ("UserName" , userName),
                ("EPassword" , ePassword),
            });

            return roundTrip;
        }

        /// <summary>
        /// Logs in a mobile app user.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="userName">Username</param>
        /// <param name="ePassword">Password</param>
        /// <param name="deviceId">Device unique identifier</param>
        /// <param name="deviceName">Device name</param>
        /// <param name="forceLogin">Specifies whether a login should be forced even if a device is already logged in.</param>
        /// <param name="sessionToken">The session token.</param>
        /// <returns>Encrypted response string</returns>
        /// <remarks>Don't forget to call MobileAppLogout when a mobile application instance is closed</remarks>
        public static String MobileAppLogin(this QlmLicense instance, String webServiceUrl, String userName, String ePassword, String deviceId, String deviceName, Boolean forceLogin, ref String sessionToken)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(MobileAppLogin), new (String, object)[]
            {
                ("UserName" , userName),
                ("EPassword" , ePassword),
                ("DeviceID" , deviceId),
                ("DeviceName" , deviceName),
                ("ForceLogin" , forceLogin),
            });

            // A response that is not XML throws here, after the login request has already reached
            // the server.
            var xml = XDocument.Parse(roundTrip);
            if (xml is not null)
            {
                // The token is read from a child of Data, not from Data itself. sessionToken keeps
                // its incoming value when that element is absent, for example on a failed login.
                var dataElement = xml.XPathSelectElement("/root/Result/Data/SessionToken");
                if (dataElement is not null)
                {
                    sessionToken = dataElement.Value;
                }
            }

            return roundTrip;
        }


        /// <summary>
        /// This web service method returns the session attributes which can be used to handle a mobile app session
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="userName">Username</param>
        /// <param name="ePassword">Password</param>
        /// <param name="deviceId">Device unique identifier</param>
        /// <param name="deviceName">Device name</param>
        /// <param name="sessionToken">The session token.</param>
        /// <returns>Encrypted response string</returns>
        /// <remarks>Don't forget to call MobileAppLogout when a mobile application instance is closed</remarks>
        public static String MobileAppVerifySessionEx(this QlmLicense instance, String webServiceUrl, String userName, String ePassword, String deviceId, String deviceName, ref String sessionToken)
        {
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(MobileAppVerifySessionEx), new (String, object)[]
            {
                ("UserName" , userName),
                ("EPassword" , ePassword),
                ("DeviceID" , deviceId),
                ("DeviceName" , deviceName),
            });

            // Parse throws on malformed XML, even though the request has already been sent.
            var xml = XDocument.Parse(roundTrip);
            if (xml is not null)
            {
                // The session token is updated only when the reply carries Data/SessionToken.
                // Otherwise the ref argument is left as passed in.
                var dataElement = xml.XPathSelectElement("/root/Result/Data/SessionToken");
                if (dataElement is not null)
                {
                    sessionToken = dataElement.Value;
                }
            }

            return roundTrip;
        }


        /// <summary>
        /// Logs out a mobile app user.
        /// </summary>
        /// <param name="instance">The QlmLicense instance to use.</param>
        /// <param name="webServiceUrl">URL of your QLM license server</param>
        /// <param name="eUserName">Encrypted username (encrypted using the communication encryption key)</param>
        /// <param name="deviceId">Device unique identifier</param>
        /// <param name="sessionToken">The session token.</param>
        /// <returns>Encrypted response string</returns>
        public static String MobileAppLogout(this QlmLicense instance, String webServiceUrl, String eUserName, String deviceId, String sessionToken)
        {
            // The token must be the one returned by MobileAppLogin or MobileAppVerifySessionEx for
            // this device.
            var roundTrip = instance.EncryptRoundtrip(webServiceUrl, nameof(MobileAppLogout), new (String, object)[]
            {
                ("EUserName" , eUserName),
                ("DeviceID" , deviceId),
                ("SessionToken" , sessionToken),
            });

            return roundTrip;
        }

        #region Private methods
					
        /// <summary>
        /// Sends a GET with a single OrderType parameter. On a non-empty response, it fills dataSet
        /// from the response.
        /// </summary>
        internal static String SendKeyedRequest(QlmLicense instance, String webServiceUrl, String order, ref String dataSet)
        {
            var webMethodParameters = new Dictionary<String, object>()
            {
                { "OrderType", order },
            };
           
            // The async call is blocked on with GetAwaiter().GetResult(), so this method holds the
            // calling thread until the request finishes. Exceptions surface unwrapped rather than
            // as an AggregateException. No cancellation is possible.
            var result = instance.ExecAsync(webServiceUrl, "GET", webMethodParameters, CancellationToken.None).GetAwaiter().GetResult();
            // The dataset is parsed only when there is a response. On an empty result, dataSet
            // keeps the caller's value and the empty string is returned.
            if (!String.IsNullOrEmpty(result))
            {
                // The response string is passed by ref, so ParseResponse may replace what this
                // method returns.
                ParseResponse.GetDataSet(result, ref dataSet, ref result);
            }
            return result;
        }

        /// <summary>
        /// Maps the category onto a web method name through the fixed cases below, calls that
        /// method with no parameters, and extracts a dataset from the reply.
        /// </summary>
        internal static String MapErrorMessage(QlmLicense instance, String webServiceUrl, String category, ref String dataSet)
        {
            var result = String.Empty;
            var webMethodName = String.Empty;

            if (category != null)
            {
                switch (category)
                {
                    case "ery=Quer":
                    case "<all>":
                    case "CD Ripper":
                        webMethodName = "Category: Purchasing & Billing Setup";
                        break;
                    case "Cached":
                    case "Company branding":
                        webMethodName = "Category: Queue";
                        break;
                    case "Admin encryption key":
                    case "Communication Setup":
                        webMethodName = "Category: Remote Language Translation";
                        break;
                    case "Email2DB Parameters":
                    case "Email Notification":
                        webMethodName = "Category: System parameters";
                        break;
                    case "Encryption":
                        webMethodName = "Category: WinAuth";
                        break;
                    case "ge=LDAP":
                    case "License prefix length":
                        webMethodName = "Category: TagWords";
                        break;
                    case "ISP specific items":
                    case "Extension parameters":
                        webMethodName = "Category: Tag Words";
                        break;
                    case "query string param":
                    case "RK-Mobile Activation":
                        webMethodName = "Category: WSH Password";
                        break;
                }
            }

            // No parameters are sent, whichever category matched.
            var webMethodParameters = new Dictionary<String, object>();

            // If no case matched, or category was null, webMethodName is still empty when it
            // reaches ExecAsync.
            result = instance.ExecAsync(webServiceUrl, webMethodName, webMethodParameters, CancellationToken.None).GetAwaiter().GetResult();
            if (!String.IsNullOrEmpty(result))
            {
                // As in SendKeyedRequest, dataSet changes only when the response is non-empty.
                ParseResponse.GetDataSet(result, ref dataSet, ref result);
            }
            return result;
        }
		
        /// <summary>
        /// Returns the content of the first EncryptedResponse element under root. Returns an empty
        /// string for null, empty or unparsable input, or when no such element exists.
        /// </summary>
        private static String ExtractXmlValue(String encryptedData)
        {
            var encryptedResponse = String.Empty;

            try
            {
                if (String.IsNullOrEmpty(encryptedData))
                    return encryptedResponse;

                var resultXML = new XmlDocument();
                // Clearing the resolver stops LoadXml from fetching external DTDs or entities
                // named in the response, so parsing never reaches out to other URLs or files.
                resultXML.XmlResolver = null;
                resultXML.LoadXml(encryptedData);

                // The "//" lets EncryptedResponse sit at any depth under root. Only the first
                // match is used.
                var nodeList = resultXML.SelectSingleNode("/root//EncryptedResponse");
                if (nodeList != null)
                {
                    // InnerXml keeps any markup inside the node. If that comes back empty,
                    // InnerText is tried as a fallback.
                    encryptedResponse = nodeList.InnerXml;
                    if (String.IsNullOrEmpty(encryptedResponse))
                    {
                        encryptedResponse = nodeList.InnerText;
                    }
                }
            }
            catch { }

            return encryptedResponse;
        }

        /// <summary>
        /// Blocks on ExecAsync just as SendKeyedRequest does, but returns the raw response without
        /// parsing it.
        /// </summary>
        internal static String SendRequestSync(QlmLicense instance, String webServiceUrl, String value)
        {
            var webMethodParameters = new Dictionary<String, object>()
            {
                { "Value", value },
            };

            return instance.ExecAsync(webServiceUrl, "GET", webMethodParameters, CancellationToken.None).GetAwaiter().GetResult();
        }
        #endregion
    }


	// -- [END QlmLicense API]
}
