using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Check if Computer is illegal. 
        /// Response is set to true if the computer is illegal i.e. not allowed to use the application.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey">The name of activation key in use by the computer.</param>
        /// <param name="computerKey">The computer key of activation key.</param>
        /// <param name="computerID">The unique identifier of the computer.</param>
        /// <param name="computerName">The name of computer.</param>
        /// <param name="qlmVersion">The version of QLM Web Services.</param>
        /// <param name="autoActivate">true if automatic activation is to be performed.</param>
        /// <param name="computerType"></param>
        /// <returns></returns>
        public static string IsIllegalComputerEx2(this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            bool autoActivate,
            EComputerType computerType)
        {
            string response = null;
            string result = null;

            // The operation name and every field name must match the server's parameter names
            // exactly, because they are sent as form keys. computerType goes out as the enum
            // value, whereas Ex3 takes a plain int.
            response = instance.PostFormUrlEncoded(webServiceUrl, "IsIllegalComputerEx2", ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType)
                );

            // The raw reply is returned unparsed. Callers interpret the illegal-computer flag from
            // the returned text themselves.
            result = response;

            return result;
        }

        /// <summary>
        /// Check if Computer is illegal. 
        /// Response is set to true if the computer is illegal i.e. not allowed to use the application.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey"></param>
        /// <param name="computerKey">The computer key of activation key.</param>
        /// <param name="computerID">The unique identifier of the computer.</param>
        /// <param name="computerName">The name of computer.</param>
        /// <param name="qlmVersion">The version of QLM Web Services.</param>
        /// <param name="autoActivate">true if automatic activation is to be performed.</param>
        /// <param name="computerType"></param>
        /// <param name="applicationVersion">SKU that has been selected.</param>
        /// <returns></returns>
        public static string IsIllegalComputerEx3(this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            bool autoActivate,
            int computerType,
            string applicationVersion)
        {
            string response = null;
            string result = null;

            // Unlike Ex2, this sends the key under "eActivationKey" and also sends
            // applicationVersion. Calling the wrong variant posts field names the other operation
            // does not read.
            response = instance.PostFormUrlEncoded(webServiceUrl, "IsIllegalComputerEx3", ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType),
                ("applicationVersion", applicationVersion)
                );

            result = response;

            return result;
        }

        /// <summary>
        /// Gets the dashboard information for administrators.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="recentOrders">The number of most recent orders to load.</param>
        /// <param name="upcomingRenewals">The number of most upcoming renewals to load.</param>
        /// <param name="filter">Filter usually the names of Top-level Organizations to limit the dashboard to.</param>
        /// <param name="affiliateID">When set the dashboard is limited to activation keys owned by this affiliate.</param>
        /// <returns></returns>
        public static string GetDashboardInfoEx2(this QlmLicense instance,
            string webServiceUrl,
            int recentOrders,
            int upcomingRenewals,
            string filter,
            string affiliateID)
        {
            string response = null;
            string result = null;

            // recentOrders and upcomingRenewals are sent as given, with no range check. Limits on
            // zero or negative counts are left to the server.
            response = instance.PostFormUrlEncoded(webServiceUrl, "GetDashboardInfoEx2", ("recentOrders", recentOrders),
                ("upcomingRenewals", upcomingRenewals),
                ("filter", filter),
                ("affiliateID", affiliateID)
                );

            result = response;

            return result;
        }

        /// <summary>
        /// Returns null for a null element so callers can pass an optional lookup result straight
        /// in. Each member that is absent leaves the matching LicenseInfo property at its default
        /// instead of failing.
        /// </summary>
        private static ILicenseInfo ParseLicenseInfo(XElement element)
        {
            LicenseInfo licenseInfo;
            XElement xcreateDate;
            bool bcreateDate;
            XElement xlastUpdatedDate;
            bool blastUpdatedDate;
            XElement xSkipInitialUpdateCheck;
            bool bSkipInitialUpdateCheck = false;
            XElement xLastUpdateCheck;
            bool bLastUpdateCheck = false;

            if (element == null)
            {
                return null;
            }

            licenseInfo = new LicenseInfo();

            // Both the Pascal-case and camel-case member names are passed, so the parse does not
            // depend on which casing the response uses.
            xcreateDate = element.TryGetMember("CreateDate", "createDate");
            bcreateDate = xcreateDate != null;
            if (bcreateDate)
            {
                // XElement.ToString returns the element's XML text, tags included, not only its
                // Value. Any reader of these properties must expect that form.
                licenseInfo.CreateDate = xcreateDate.ToString();
            }

            xlastUpdatedDate = element.TryGetMember("LastUpdatedDate", "lastUpdatedDate");
            blastUpdatedDate = xlastUpdatedDate != null;
            if (blastUpdatedDate)
            {
                licenseInfo.LastUpdatedDate = xlastUpdatedDate.ToString();
            }

            xSkipInitialUpdateCheck = element.TryGetMember("SkipInitialUpdateCheck", "skipInitialUpdateCheck");
            bSkipInitialUpdateCheck = xSkipInitialUpdateCheck != null;
            if (bSkipInitialUpdateCheck)
            {
                licenseInfo.SkipInitialUpdateCheck = xSkipInitialUpdateCheck.ToString();
            }

            xLastUpdateCheck = element.TryGetMember("LastUpdateCheck", "lastUpdateCheck");
            bLastUpdateCheck = xLastUpdateCheck != null;
            if (bLastUpdateCheck)
            {
                licenseInfo.LastUpdateCheck = xLastUpdateCheck.ToString();
            }

            return licenseInfo;
        }

        /// <summary>
        /// <para>Updates email templates.</para>
        /// 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eVersion">License Server version.</param>
        /// <param name="emailTemplates">A base-64 encoded file containiing a compressed EmailTemplates.xml file.</param>
        /// <returns></returns>
        public static string UploadEmailTemplates(this QlmLicense instance,
            string webServiceUrl,
            string eVersion,
            byte[] emailTemplates)
        {
            string response = null;
            string result = null;

            // The template bytes are posted as a single form field. Their encoding and compression
            // are whatever the caller supplied, because nothing here transforms them.
            response = instance.PostFormUrlEncoded(webServiceUrl, "UploadEmailTemplates", ("eVersion", eVersion),
                ("emailTemplates", emailTemplates)
                );

            result = response;

            return result;
        }

        /// <summary>
        /// <para>Downloads email templates.</para>
        /// 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eVersion">License Server version.</param>
        /// <param name="emailTemplates">A base-64 encoded file containiing a compressed EmailTemplates.xml file.</param>
        /// <returns></returns>
        public static string DownloadEmailTemplates(this QlmLicense instance,
            string webServiceUrl,
            string eVersion,
            ref byte[] emailTemplates)
        {
            string response = null;
            string result = null;

            response = instance.PostFormUrlEncoded(webServiceUrl, "DownloadEmailTemplates", ("eVersion", eVersion));

            // The parser takes response by ref, so the string returned below is whatever the
            // parser leaves there, not necessarily the raw server reply. emailTemplates is only
            // filled from the "emailTemplates" member of that reply.
            CompressedDataSetParser.FromXml(response, "emailTemplates", ref emailTemplates, ref response);

            result = response;

            return result;
        }

        /// <summary>
        /// <para>Downloads email templates names.</para>
        /// 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eVersion">License Server version.</param>
        /// <param name="emailTemplatesNames">Comma separated list of email template names.</param>
        /// <returns></returns>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance,
            string webServiceUrl,
            string eVersion,
            ref string emailTemplatesNames)
        {
            string response = null;
            string result = null;

            response = instance.PostFormUrlEncoded(webServiceUrl, "DownloadEmailTemplatesNames", ("eVersion", eVersion));

            // As with the template download, response is passed by ref and may be replaced by the
            // parser. emailTemplatesNames is read from the "emailTemplatesNames" member.
            ActivationResponseParser.FromXml(response, "emailTemplatesNames", ref emailTemplatesNames, ref response);

            result = response;

            return result;
        }

        /// <summary>
        /// Send an email to the end-user declared for an activation key.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eEmail">An encrypted email address.</param>
        /// <param name="emailTemplateName">The name of email template as declared in WebConfiguration.xml, in License Manager options.</param>
        /// <param name="activationKey">An activation key to be substituted in email template.</param>
        /// <returns></returns>
        public static string SendMail(this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            string emailTemplateName,
            string activationKey)
        {
            string response = null;
            string result = null;

            // eEmail must already be encrypted by the caller, since it is forwarded unchanged.
            // emailTemplateName must name a template the server knows.
            response = instance.PostFormUrlEncoded(webServiceUrl, "SendMail", ("eEmail", eEmail),
                ("emailTemplateName", emailTemplateName),
                ("activationKey", activationKey)
                );

            result = response;

            return result;
        }

        /// <summary>
        /// <para>Reset a user's session.</para>
        /// 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eUserName">An encrypted string containing the user's name.</param>
        /// <returns></returns>
        public static string MobileAppResetSessions(this QlmLicense instance,
            string webServiceUrl,
            string eUserName)
        {
            string response = null;
            string result = null;

            // eUserName is forwarded as already encrypted, with nothing checked here.
            response = instance.PostFormUrlEncoded(webServiceUrl, "MobileAppResetSessions", ("eUserName", eUserName));

            result = response;

            return result;
        }

        /// <summary>
        /// This function upgrades database to current version.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="qlmVersion">The QLM version in the format 9.0.0.26 or 9.0.4.16 whatever version you want to match the structure to. If it is empty the latest version will be used.</param>
        /// <param name="repairOptions">1 = only run Create, 2 = only run Repair, 3 = run Create and Repair</param>
        /// <returns></returns>
        public static string UpgradeDatabaseEx(this QlmLicense instance,
            string webServiceUrl,
            string qlmVersion,
            int repairOptions)
        {
            string response = null;
            string result = null;

            // repairOptions is forwarded without checking, so values outside 1 to 3 reach the
            // server as they are. Per the parameter docs, an empty qlmVersion selects the latest
            // structure.
            response = instance.PostFormUrlEncoded(webServiceUrl, "UpgradeDatabaseEx", ("qlmVersion", qlmVersion),
                ("repairOptions", repairOptions)
                );

            result = response;

            return result;
        }

        /// <summary>
        /// This function deletes activation attempts from the database.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eFilter">Encrypted value containing the SQL filter(s) and the Product Code as described in Create Query Filter e.g. (edition.name = 'Starter') AND (customer.firstName LIKE 'A%') </param>
        /// <returns></returns>
        public static string DeleteActivationAttempts(this QlmLicense instance,
            string webServiceUrl,
            string eFilter)
        {
            string response = null;
            string result = null;

            // The encrypted filter decides which rows the server deletes, and nothing here checks
            // it, so build it with care.
            response = instance.PostFormUrlEncoded(webServiceUrl, "DeleteActivationAttempts", ("eFilter", eFilter));

            result = response;

            return result;
        }

        /// <summary>
        /// This function deletes a single activation attempt record from the database.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eID">Encrypted string of the activation id.</param>
        /// <returns></returns>
        public static string DeleteActivationAttempt(this QlmLicense instance,
            string webServiceUrl,
            string eID)
        {
            string response = null;
            string result = null;

            // eID is forwarded as already encrypted. Only the single attempt it identifies is
            // targeted.
            response = instance.PostFormUrlEncoded(webServiceUrl, "DeleteActivationAttempt", ("eID", eID));

            result = response;

            return result;
        }

        /// <summary>
        /// This function deletes events from the database.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eFilter">Encrypted value containing the SQL filter(s) and the Product Code as described in Create Query Filter e.g. (edition.name = 'Starter') AND (customer.firstName LIKE 'A%') </param>
        /// <returns></returns>
        public static string DeleteEvents(this QlmLicense instance,
            string webServiceUrl,
            string eFilter)
        {
            string response = null;
            string result = null;

            // This uses the same encrypted filter form as DeleteActivationAttempts, but deletes
            // event records.
            response = instance.PostFormUrlEncoded(webServiceUrl, "DeleteEvents", ("eFilter", eFilter));

            result = response;

            return result;
        }
    }
}
