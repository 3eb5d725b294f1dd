namespace QlmLicenseLib
{
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Provides web service extension methods to the <b>QlmLicense</b> class.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Gets custom product properties.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eActivationKey">Encrypted activation key.</param>
        /// <param name="dataSet">Custom product properties.</param>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            // The method name and every parameter name come from string resources looked up by
            // numeric id, so the wire names are not visible here; changing an id changes the
            // request sent to the server.
            string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(75374), new (string, object)[] { (StringResourceLookup.GetString(75269), eActivationKey) });
            string value = null;

            // The parse may replace response with its own output, and that replaced value is what
            // the caller gets back, so the caller should not expect the raw server reply in every
            // case.
            if (ResultResponseParser.TryParse(response, StringResourceLookup.GetString(75356), ref value, ref response))
            {
                // dataSet is assigned only when parsing succeeds; on failure the caller's existing
                // value is left untouched, so callers should initialise it before the call.
                dataSet = value;
            }

            return response;
        }
        /// <summary>
        /// Sets Custom product properties.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eActivationKey">Encrypted activation key.</param>
        /// <param name="productProperties">Product properties.</param>
        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            // The properties string is passed through unchanged, so any formatting or encryption
            // must already have been applied by the caller.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(75282), new (string, object)[] { (StringResourceLookup.GetString(75305), eActivationKey), (StringResourceLookup.GetString(75318), productProperties) });
        }
        /// <summary>
        /// Updates the product properties of the activation keys selected by a filter.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eFilter">Encrypted activation key filter.</param>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            // Only the encrypted filter is sent; which activation keys it selects, and how their
            // properties change, is decided by the server.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(74184), new (string, object)[] { (StringResourceLookup.GetString(74211), eFilter) });
        }
        /// <summary>
        /// Gets the latest version of a product associated with a specified environment (productID, majorVersion and minorVersion).
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="productID">Product ID.</param>
        /// <param name="majorVersion">Major version of a product.</param>
        /// <param name="minorVersion">Minor version of a product.</param>
        /// <param name="latestVersion">Latest version of the product.</param>
        /// <param name="downloadUrl">Download URL for the latest version.</param>
        /// <param name="notes">Notes associated with the latest version.</param>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            // The version numbers travel as ints in the parameter tuples, so a caller with a
            // dotted version string must split it into major and minor parts first.
            string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(74219), new (string, object)[] { (StringResourceLookup.GetString(74234), productID), (StringResourceLookup.GetString(74116), majorVersion), (StringResourceLookup.GetString(74131), minorVersion) });
            // The result text read from the response is discarded here; callers who need it can
            // pass the returned response to ParseGetLatestVersionResponse.
            string result = null;

            // The ref outputs are filled by the reader, and the raw response is returned whatever
            // the reader finds.
            LatestVersionResponseReader.Read(response, ref latestVersion, ref downloadUrl, ref notes, ref result);

            return response;
        }
        /// <summary>
        /// Gets the latest eligible version of a product associated with a specified environment (productID, majorVersion and minorVersion).
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="computerKey">Unique identifier for a computer.</param>
        /// <param name="productID">Product ID.</param>
        /// <param name="majorVersion">Major version of a product.</param>
        /// <param name="minorVersion">Minor version of a product.</param>
        /// <param name="latestVersion">Latest eligible version of the product.</param>
        /// <param name="downloadUrl">Download URL for the latest version.</param>
        /// <param name="notes">Notes associated with the latest version.</param>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            // This differs from GetLatestVersion only in also sending the activation key and
            // computer key, so the server can limit the answer to versions this licence is
            // eligible for.
            string response = ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(74142), new (string, object)[] { (StringResourceLookup.GetString(74169), activationKey), (StringResourceLookup.GetString(74055), computerKey), (StringResourceLookup.GetString(74067), productID), (StringResourceLookup.GetString(74077), majorVersion), (StringResourceLookup.GetString(74088), minorVersion) });
            string result = null;

            // The same reader as GetLatestVersion is used, so both calls must keep returning the
            // same response layout.
            LatestVersionResponseReader.Read(response, ref latestVersion, ref downloadUrl, ref notes, ref result);

            return response;
        }
        /// <summary>
        /// Parses the response from GetLatestVersion
        /// </summary>
        /// <param name="response">GetLatestVersion response (XML string).</param>
        /// <param name="latestVersion">Latest version of the product.</param>
        /// <param name="downloadUrl">Download URL for the latest version.</param>
        /// <param name="notes">Notes associated with the latest version.</param>
        /// <param name="result">GetLatestVersion return result.</param>
        /// <returns>True if the response could be parsed.</returns>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // Every out value starts empty rather than null, so a missing element or an unparsable
            // response leaves an empty string, never null.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;

            // A null root means the response could not be parsed at all; that is the only case in
            // which this method returns false.
            XElement root = XmlElementParser.Parse(response);

            if (root != null)
            {
                // Each value is found by a two-step element path, so a response that has the outer
                // element but lacks the inner one leaves the value empty while the method still
                // returns true.
                XElement latestVersionElement = ElementPathFinder.FindElement(root, new string[] { StringResourceLookup.GetString(74103), StringResourceLookup.GetString(73989) });

                if (latestVersionElement != null)
                {
                    latestVersion = ElementTextReader.GetText(latestVersionElement);
                }

                XElement downloadUrlElement = ElementPathFinder.FindElement(root, new string[] { StringResourceLookup.GetString(74003), StringResourceLookup.GetString(74015) });

                if (downloadUrlElement != null)
                {
                    downloadUrl = ElementTextReader.GetText(downloadUrlElement);
                }

                XElement notesElement = ElementPathFinder.FindElement(root, new string[] { StringResourceLookup.GetString(74027), StringResourceLookup.GetString(74033) });

                if (notesElement != null)
                {
                    notes = ElementTextReader.GetText(notesElement);
                }

                XElement resultElement = ElementPathFinder.FindElement(root, new string[] { StringResourceLookup.GetString(74039), StringResourceLookup.GetString(74044) });

                if (resultElement != null)
                {
                    result = ElementTextReader.GetText(resultElement);
                }
            }

            // True means only that the XML parsed, not that any of the four values was present or
            // that the server reported success.
            return root != null;
        }
        /// <summary>
        /// Subscribes a customer's EMAIL address.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eCustomerEmail">Encrypted customer EMAIL address.</param>
        /// <param name="includeInMailList">True to include in mail list or false to exclude.
        /// </param>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            // The flag is sent as a bool, so the same call serves both to subscribe and to
            // unsubscribe the address.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(73925), new (string, object)[] { (StringResourceLookup.GetString(73945), eCustomerEmail), (StringResourceLookup.GetString(73958), includeInMailList) });
        }
        /// <summary>
        /// Uploads affiliates.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eAffiliatesXml">Encrypted affiliates in XML format.</param>
        /// <param name="updatedUtcDate">Affiliates updated date in UTC format</param>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            // The date is sent as given with no conversion, so the caller must already supply it
            // in UTC as the parameter expects.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(73976), new (string, object)[] { (StringResourceLookup.GetString(73867), eAffiliatesXml), (StringResourceLookup.GetString(73880), updatedUtcDate) });
        }
        /// <summary>
        /// Uploads computer properties.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="ePropertiesXml">Encrypted computer properties in XML format.</param>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(73897), new (string, object)[] { (StringResourceLookup.GetString(73792), ePropertiesXml) });
        }
        /// <summary>
        /// Uploads organizations.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eOrganizationsXml">Encrypted organizations in XML format.</param>
        /// <param name="updatedUtcDate">Organizations updated date in UTC format</param>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            // As with affiliates, the updated date is passed through without conversion to UTC.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(73809), new (string, object)[] { (StringResourceLookup.GetString(73829), eOrganizationsXml), (StringResourceLookup.GetString(73847), updatedUtcDate) });
        }
        /// <summary>
        /// Uploads user accounts.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eUserAccountsXml">Encrypted user accounts in XML format.</param>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(73732), new (string, object)[] { (StringResourceLookup.GetString(73753), eUserAccountsXml) });
        }
        /// <summary>
        /// Unlocks a user account.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="userAccount">User account name to unlock.</param>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            // Unlike most calls here, the account name is sent unencrypted.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(73768), new (string, object)[] { (StringResourceLookup.GetString(73786), userAccount) });
        }
        /// <summary>
        /// Creates a user account.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eUserAccount">Encrypted user account.</param>
        /// <param name="ua">Additional user account data.</param>
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            // ua is typed as object and handed straight to the invoker, so how it is serialised
            // depends on its runtime type.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(74694), new (string, object)[] { (StringResourceLookup.GetString(74712), eUserAccount), (StringResourceLookup.GetString(74727), ua) });
        }
        /// <summary>
        ///  Updates a user account.
        /// </summary>
        /// <param name="instance">QlmLicense instance.</param>
        /// <param name="webServiceUrl">Web service URL(s).</param>
        /// <param name="eUserAccount">Encrypted user account.</param>
        /// <param name="ua">Additional user account data.</param>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            // The parameters match CreateUserAccount, but the method and parameter name ids
            // differ, so the two resource sets must stay distinct.
            return ServiceInvoker2.Invoke(instance, webServiceUrl, StringResourceLookup.GetString(74728), new (string, object)[] { (StringResourceLookup.GetString(74746), eUserAccount), (StringResourceLookup.GetString(74633), ua) });
        }
    }
}
