/*
 * Extension methods on QlmLicense that each send one named operation to a web service through
 * ServiceCaller.CallQlmDll. Each call passes the instance, the service URL, the operation name as
 * a string literal and an ordered array of name/value pairs built from the method's own
 * parameters. Every method returns the response string from that path, and none of them keeps
 * state in this class. GetNumberOfPortalCALs is the only one that also parses the reply, reading
 * an integer out of it through ResponseParser.ReadIntValue into its ref argument.
 */
using System;

namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends the two encryption keys under their parameter names and returns the service's
        /// reply unchanged.
        /// </summary>
        public static string ValidateEncryption(
            this QlmLicense instance,
            string webServiceUrl,
            string eCommunicationEncryptionKey,
            string eAdminEncryptionKey)
        {
            // The pair names are string literals, so renaming a C# parameter leaves the request
            // unchanged, while editing a literal changes the name sent.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ValidateEncryption", new (string, object)[]
            {
                ("eCommunicationEncryptionKey", eCommunicationEncryptionKey),
                ("eAdminEncryptionKey", eAdminEncryptionKey)
            });

        }

        /// <summary>
        /// Returns a response string and also writes the parsed count into the caller's ref
        /// variable, so the caller must supply an initialized int.
        /// </summary>
        public static string GetNumberOfPortalCALs(
           this QlmLicense instance,
           string webServiceUrl,
           string eRequestor,
           ref int numberOfPortalCALs)
        {
            string response = ServiceCaller.CallQlmDll(
                                   instance,
                                   webServiceUrl,
                                   "GetNumberOfPortalCALs",
                                   new (string, object)[]
                                   {
                                       ("eRequestor", eRequestor)
                                   });

            // The response is passed both by value and by ref, so what this method returns is
            // whatever ReadIntValue leaves in that variable, which need not be the raw reply. The
            // lookup key comes from MessageKeys.Resolve rather than a literal.
            ResponseParser.ReadIntValue(response, MessageKeys.Resolve(177880), ref numberOfPortalCALs, ref response);

            return response;
        }

        /// <summary>
        /// ReleasePortalLicenseKey and ReleasePortalCAL build identical single-pair arrays and
        /// differ only in the operation name string.
        /// </summary>
        public static string ReleasePortalLicenseKey(
           this QlmLicense instance,
           string webServiceUrl,
           string ePortalLicenseKey)
        {
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ReleasePortalLicenseKey", new (string, object)[]
            {
                ("ePortalLicenseKey", ePortalLicenseKey)
            });
        }

        public static string ReleasePortalCAL(
           this QlmLicense instance,
           string webServiceUrl,
           string ePortalLicenseKey)

        {
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ReleasePortalCAL", new (string, object)[]
            {
                ("ePortalLicenseKey", ePortalLicenseKey)
            });
        }

        public static string ActivatePortalLicenseKey(
          this QlmLicense instance,
          string webServiceUrl,
          string ePortalLicenseKey)

        {
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ActivatePortalLicenseKey", new (string, object)[]
            {
                ("ePortalLicenseKey", ePortalLicenseKey)
            });
        }

        /// <summary>
        /// The plural ePortalLicenseKeys travels as one string, so any grouping of several keys has
        /// to be encoded by the caller before this call.
        /// </summary>
        public static string ActivatePortalCALs(
          this QlmLicense instance,
          string webServiceUrl,
          string ePortalLicenseKeys)

        {
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ActivatePortalCALs", new (string, object)[]
            {
                ("ePortalLicenseKeys", ePortalLicenseKeys)
            });
        }

        public static string ActivateExtensionLicense(
            this QlmLicense instance,
            string webServiceUrl,
            string eLicenseKey,            
            string extensionName,
            int productID,
            int majorVersion,
            int minorVersion,
            string publicKey)
        {
            // The three int arguments are boxed into object slots, and the six pairs are sent in
            // the order listed here.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ActivateExtensionLicense", new (string, object)[]
            {
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName), 
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey)
            });
        }


        public static string ValidateExtensionLicense(
          this QlmLicense instance,
          string webServiceUrl,
          string eLicenseKey,
          string extensionName,
          int productID,
          int majorVersion,
          int minorVersion,
          string publicKey)
        {
            // Builds the same six pairs in the same order as ActivateExtensionLicense. Only the
            // operation name differs, so a change to one parameter list usually means checking the
            // other.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ValidateExtensionLicense", new (string, object)[]
            {
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey)
            });
        }

        public static string AddLicenseSettingsTemplate(
          this QlmLicense instance,
          string webServiceUrl,
          string eTemplateName,
          string templateCategory,
          string licenseInfoXml)
        {
            // Add sends no templateID, while the update and delete calls below both include one
            // alongside the template name.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "AddLicenseSettingsTemplate", new (string, object)[]
            {
                ("eTemplateName", eTemplateName), 
                ("templateCategory", templateCategory), 
                ("licenseInfoXml", licenseInfoXml)
            });
        }

        public static string UpdateLicenseSettingsTemplate(
          this QlmLicense instance,
          string webServiceUrl,
          string eTemplateName,
          int templateID,
          string templateCategory,
          string licenseInfoXml)
        {
            // The templateID value is placed second, between the name and the category, in the
            // pair order.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "UpdateLicenseSettingsTemplate", new (string, object)[]
            {
                ("eTemplateName", eTemplateName),
                ("templateID", templateID),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml)
            });
        }

        public static string DeleteLicenseSettingsTemplate(
          this QlmLicense instance,
          string webServiceUrl,
          string eTemplateName,
          int templateID)
        {
            // Both the template name and the numeric id are sent. The service decides how the two
            // are used together.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "DeleteLicenseSettingsTemplate", new (string, object)[]
            {
                ("eTemplateName", eTemplateName),
                ("templateID", templateID)
            });
        }

        public static string ValidateQlmDll(
          this QlmLicense instance,
          string webServiceUrl)
        {
            // Array.Empty returns a shared zero-length array, so this operation is sent with no
            // parameters and allocates no new array per call.
            return ServiceCaller.CallQlmDll(instance, webServiceUrl, "ValidateQlmDll", Array.Empty<(string, object)>());
        }


        /// <summary>
        /// The two int periods are boxed and sent as values, while affiliateID is passed as a
        /// string.
        /// </summary>
        public static string GetDashboardInfoEx(
             this QlmLicense instance,
             string webServiceUrl,
             string eCustomSearch,
             int recentOrdersPeriod,
             int upcomingRenewalsPeriod,
             string affiliateID)
        {
            return ServiceCaller.CallQlmDll(
                                instance,
                                webServiceUrl,
                                "GetDashboardInfoEx",
                                new (string, object)[]
                                {
                                    ("eCustomSearch", eCustomSearch),
                                    ("recentOrdersPeriod", recentOrdersPeriod),
                                    ("upcomingRenewalsPeriod", upcomingRenewalsPeriod),
                                    ("affiliateID", affiliateID)
                                });
        }

        public static string GetDashboardLicenseInfo(
             this QlmLicense instance,
             string webServiceUrl,
             string eActivationKey,
             string computerKey,
             string computerID)
        {
            // Sends the activation key together with the computer key and computer ID as three
            // string pairs.
            return ServiceCaller.CallQlmDll(
                             instance,
                             webServiceUrl,
                             "GetDashboardLicenseInfo",
                             new (string, object)[]
                             {
                                 ("eActivationKey", eActivationKey),
                                 ("computerKey", computerKey),
                                 ("computerID", computerID)
                             });
        }
    }
}
