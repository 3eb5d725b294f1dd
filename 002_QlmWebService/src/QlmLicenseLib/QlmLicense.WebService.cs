using System;
using System.Collections.Specialized; //NameValueCollection 
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>   The license web service extensions. </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>   Delete license from history table ex. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eActivationKey">   The activation key. </param>
        /// <param name="computerID">       Identifier for the computer. </param>
        /// <param name="licenseID">        Identifier for the license. </param>
        /// <returns>   A string. </returns>
        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
          => PostWebService(instance, webServiceUrl, nameof(DeleteLicenseFromHistoryTableEx), new (string name, object value)[]{
             (nameof(eActivationKey), eActivationKey)
            ,(nameof(  computerID),   computerID)
            ,(nameof(   licenseID),    licenseID) });


        /// <summary>   Gets a license file. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="activationKey">    The activation key. </param>
        /// <param name="computerKey">      The computer key. </param>
        /// <param name="computerID">       Identifier for the computer. </param>
        /// <param name="productID">        Identifier for the product. </param>
        /// <param name="majorVersion">     The major version. </param>
        /// <param name="minorVersion">     The minor version. </param>
        /// <param name="oaep">             true to oaep. </param>
        /// <param name="sign">             true to sign. </param>
        /// <returns>   The license file. </returns>
        public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID
            , int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
          => PostWebService(instance, webServiceUrl, nameof(GetLicenseFile), new (string name, object value)[]{
             (nameof(activationKey), activationKey)
            ,(nameof(    computerKey), computerKey)
            ,(nameof(     computerID), computerID)
            ,(nameof(      productID),  productID)
            ,(nameof(   majorVersion), majorVersion)
            ,(nameof(   minorVersion), minorVersion)
            ,(nameof(           oaep),        oaep)
            ,(nameof(           sign),        sign)});


        /// <summary>   Deletes the illegal computer. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eId">              The Id. </param>
        /// <returns>   A string. </returns>
        public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
          => PostWebService(instance, webServiceUrl, nameof(DeleteIllegalComputer), new (string name, object value)[]{
             (nameof(eId), eId) });

        /// <summary>   Resolve illegal computer. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eActivationKey">   The activation key. </param>
        /// <param name="computerKey">      The computer key. </param>
        /// <returns>   A string. </returns>
        public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
          => PostWebService(instance, webServiceUrl, nameof(ResolveIllegalComputer), new (string name, object value)[]{
             (nameof(eActivationKey), eActivationKey)
            ,(nameof(   computerKey),    computerKey) });


        /// <summary>   Adds a user ex 5. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="customerInfo">         Information describing the customer. </param>
        /// <param name="updateIfExists">       true to update if exists. </param>
        /// <param name="createUserAccount">    true to create user account. </param>
        /// <returns>   A string. </returns>
        public static string AddUserEx5(this QlmLicense instance, string webServiceUrl
            , IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
          => PostWebService(instance, webServiceUrl, nameof(AddUserEx5), new (string name, object value)[]{
              (nameof(customerInfo),    customerInfo)
             ,(nameof(updateIfExists), updateIfExists)
             ,(nameof(createUserAccount), createUserAccount)});

        /// <summary>   Updates the user ex 2. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="ePreviousEmail">       The previous email. </param>
        /// <param name="customerName">         Name of the customer. </param>
        /// <param name="customerEmail">        The customer email. </param>
        /// <param name="customerPhone">        The customer phone. </param>
        /// <param name="customerFax">          The customer fax. </param>
        /// <param name="customerMobile">       The customer mobile. </param>
        /// <param name="customerCompany">      The customer company. </param>
        /// <param name="customerAddress1">     The customer address 1. </param>
        /// <param name="customerAddress2">     The customer address 2. </param>
        /// <param name="customerCity">         The customer city. </param>
        /// <param name="customerState">        State of the customer. </param>
        /// <param name="customerZip">          The customer zip. </param>
        /// <param name="customerCountry">      The customer country. </param>
        /// <param name="customerIP">           The customer ip. </param>
        /// <param name="customerNotes">        The customer notes. </param>
        /// <param name="includeInMailList">    The include in mail list. </param>
        /// <param name="affiliateID">          Identifier for the affiliate. </param>
        /// <param name="privacyConsent">       true to privacy consent. </param>
        /// <returns>   A string. </returns>
        public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl
            , string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax
            , string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity
            , string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes
            , bool includeInMailList, string affiliateID, bool privacyConsent)
          => PostWebService(instance, webServiceUrl, nameof(UpdateUserEx2), new (string name, object value)[]{
              (nameof(  ePreviousEmail),  ePreviousEmail)
             ,(nameof(      customerName),      customerName)
             ,(nameof(     customerEmail),     customerEmail)
             ,(nameof(     customerPhone),     customerPhone)
             ,(nameof(       customerFax),       customerFax)
             ,(nameof(    customerMobile),    customerMobile)
             ,(nameof(   customerCompany),   customerCompany)
             ,(nameof(  customerAddress1),  customerAddress1)
             ,(nameof(  customerAddress2),  customerAddress2)
             ,(nameof(      customerCity),      customerCity)
             ,(nameof(     customerState),     customerState)
             ,(nameof(       customerZip),       customerZip)
             ,(nameof(   customerCountry),   customerCountry)
             ,(nameof(        customerIP),        customerIP)
             ,(nameof(     customerNotes),     customerNotes)
             ,(nameof(  includeInMailList),  includeInMailList)
             ,(nameof(         affiliateID),         affiliateID)
             ,(nameof(      privacyConsent),      privacyConsent)});


        /// <summary>   Updates the user ex 3. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="ePreviousEmail">       The previous email. </param>
        /// <param name="customerName">         Name of the customer. </param>
        /// <param name="customerEmail">        The customer email. </param>
        /// <param name="customerPhone">        The customer phone. </param>
        /// <param name="customerFax">          The customer fax. </param>
        /// <param name="customerMobile">       The customer mobile. </param>
        /// <param name="customerCompany">      The customer company. </param>
        /// <param name="customerAddress1">     The customer address 1. </param>
        /// <param name="customerAddress2">     The customer address 2. </param>
        /// <param name="customerCity">         The customer city. </param>
        /// <param name="customerState">        State of the customer. </param>
        /// <param name="customerZip">          The customer zip. </param>
        /// <param name="customerCountry">      The customer country. </param>
        /// <param name="customerIP">           The customer ip. </param>
        /// <param name="customerNotes">        The customer notes. </param>
        /// <param name="includeInMailList">    The include in mail list. </param>
        /// <param name="affiliateID">          Identifier for the affiliate. </param>
        /// <param name="privacyConsent">       true to privacy consent. </param>
        /// <param name="organizationID">       Identifier for the organization. </param>
        /// <returns>   A string. </returns>
        public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl
            , string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax
            , string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity
            , string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes
            , bool includeInMailList, string affiliateID, bool privacyConsent
            , int organizationID)
          => PostWebService(instance, webServiceUrl, nameof(UpdateUserEx3), new (string name, object value)[]{
              (nameof(  ePreviousEmail),  ePreviousEmail)
             ,(nameof(      customerName),      customerName)
             ,(nameof(     customerEmail),     customerEmail)
             ,(nameof(     customerPhone),     customerPhone)
             ,(nameof(       customerFax),       customerFax)
             ,(nameof(    customerMobile),    customerMobile)
             ,(nameof(   customerCompany),   customerCompany)
             ,(nameof(  customerAddress1),  customerAddress1)
             ,(nameof(  customerAddress2),  customerAddress2)
             ,(nameof(      customerCity),      customerCity)
             ,(nameof(     customerState),     customerState)
             ,(nameof(       customerZip),       customerZip)
             ,(nameof(   customerCountry),   customerCountry)
             ,(nameof(        customerIP),        customerIP)
             ,(nameof(     customerNotes),     customerNotes)
             ,(nameof(  includeInMailList),  includeInMailList)
             ,(nameof(         affiliateID),         affiliateID)
             ,(nameof(      privacyConsent),      privacyConsent)
             ,(nameof(      organizationID),      organizationID)
             });


        /// <summary>   Updates the user ex 4. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="ePreviousEmail">   The previous email. </param>
        /// <param name="customerInfo">     Information describing the customer. </param>
        /// <returns>   A string. </returns>
        public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl
            , string ePreviousEmail, IQlmCustomerInfo customerInfo)
          => PostWebService(instance, webServiceUrl, nameof(UpdateUserEx4), new (string name, object value)[]{
              (nameof(   ePreviousEmail),   ePreviousEmail)
             ,(nameof(       customerInfo),       customerInfo)});


        /// <summary>   Updates the privacy consent. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eCustomerEmail">   The customer email. </param>
        /// <param name="consent">          true to consent. </param>
        /// <returns>   A string. </returns>
        public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl
            , string eCustomerEmail, bool consent)
          => PostWebService(instance, webServiceUrl, nameof(UpdatePrivacyConsent), new (string name, object value)[]{
              (nameof( eCustomerEmail),  eCustomerEmail)
             ,(nameof(      consent),       consent)});


        /// <summary>   Deletes the user ex. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="eCustomerEmail">       The customer email. </param>
        /// <param name="deleteUserAccount">    true to delete user account. </param>
        /// <returns>   A string. </returns>
        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl
            , string eCustomerEmail, bool deleteUserAccount)
          => PostWebService(instance, webServiceUrl, nameof(DeleteUserEx), new (string name, object value)[]{
              (nameof( eCustomerEmail),  eCustomerEmail)
             ,(nameof(deleteUserAccount), deleteUserAccount)});


        /// <summary>   Determines whether license key valid. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eActivationKey">   The activation key. </param>
        /// <returns>   True if license key valid, false if not. </returns>
        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
          => PostWebService(instance, webServiceUrl, nameof(IsLicenseKeyValid), new (string name, object value)[]{ (nameof(eActivationKey), eActivationKey) });


        /// <summary>   Determines whether license key activated. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eActivationKey">   The activation key. </param>
        /// <param name="computerID">       Identifier for the computer. </param>
        /// <returns>   True if license key activated, false if not. </returns>
        public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
          => PostWebService(instance, webServiceUrl, nameof(IsLicenseKeyActivated), new (string name, object value)[]{
              (nameof(eActivationKey), eActivationKey)
             ,(nameof(computerID),     computerID)});


        /// <summary>   Gets remaining activations. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eActivationKey">   The activation key. </param>
        /// <returns>   The remaining activations. </returns>
        public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
          => PostWebService(instance, webServiceUrl, nameof(GetRemainingActivations), new (string name, object value)[]{ ("eActivationKey", eActivationKey) });

        /// <summary>   Adds an organization. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="organizationInfo">     Information describing the organization. </param>
        /// <returns>   A string. </returns>
        public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
          => PostWebService(instance, webServiceUrl, nameof(AddOrganization), new (string name, object value)[]{ (nameof(organizationInfo),  organizationInfo) });


        /// <summary>   Updates the organization. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="organizationInfo">     Information describing the organization. </param>
        /// <returns>   A string. </returns>
        public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
          => PostWebService(instance, webServiceUrl, nameof(UpdateOrganization), new (string name, object value)[]{ (nameof(organizationInfo),  organizationInfo) });


        /// <summary>   Deletes the organization. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="organizationInfo">     Information describing the organization. </param>
        /// <returns>   A string. </returns>
        public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
          => PostWebService(instance, webServiceUrl, nameof(DeleteOrganization), new (string name, object value)[]{ (nameof(organizationInfo),  organizationInfo) });


        /// <summary>   Gets an organization. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="organizationID">       Identifier for the organization. </param>
        /// <param name="eOrganizationName">    Name of the organization. </param>
        /// <returns>   The organization. </returns>
        public static string GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string eOrganizationName)
          => PostWebService(instance, webServiceUrl, nameof(GetOrganization), new (string name, object value)[]{
              (nameof(organizationID),    organizationID)
             ,(nameof(eOrganizationName), eOrganizationName)});


        /// <summary>   Parse organization response. </summary>
        /// <param name="response"> The response. </param>
        /// <returns>   An IQlmOrganizationInfo. </returns>
        public static IQlmOrganizationInfo ParseOrganizationResponse(string response)
        {
            // A null or empty reply yields null before any XML parsing, so callers get the same
            // null for "no reply" as for "no organization found".
            if (string.IsNullOrEmpty(response))
                return null;

            // Every parse failure, including malformed XML, is swallowed and turned into null, so
            // callers cannot tell a bad reply from a missing organization.
            try
            {
                // The whole reply must be a single well-formed XML document; text before the root
                // or a second root element throws here and ends in the null return below.
                var document = System.Xml.Linq.XDocument.Parse(response);

                // Descendants searches the whole tree, so the element is found however deeply the
                // server wraps it. The three names are tried in this order, and the first match in
                // document order wins.
                var organizationElement = document.Descendants("OrganizationInfo").FirstOrDefault() ??
                                         document.Descendants("organizationInfo").FirstOrDefault() ??
                                         document.Descendants("QlmOrganizationInfo").FirstOrDefault();

                // A well-formed reply without any of the three element names is treated like a
                // failed parse.
                if (organizationElement == null)
                    return null;

                // Each field below tries the PascalCase child first and the camelCase one second.
                // The fallback only applies when the PascalCase element is absent: an element that
                // is present but empty gives "" and stops the chain. Missing or non-numeric ids
                // become 0, so 0 cannot be told apart from an id the server really sent as 0.
                var organizationInfo = new QlmOrganizationInfo();
                
                // Parse organization properties
                organizationInfo.OrganizationID = int.TryParse(organizationElement.Element("OrganizationID")?.Value ??
                                                              organizationElement.Element("organizationID")?.Value, out var orgId) ? orgId : 0;
                // Missing text fields become string.Empty rather than null, so callers can use
                // them without null checks.
                organizationInfo.OrganizationName = organizationElement.Element("OrganizationName")?.Value ??
                                                   organizationElement.Element("organizationName")?.Value ?? string.Empty;
                organizationInfo.OrganizationNotes = organizationElement.Element("OrganizationNotes")?.Value ??
                                                    organizationElement.Element("organizationNotes")?.Value ?? string.Empty;
                // A value such as "12a" or one beyond the int range fails TryParse and becomes 0,
                // with no error reported.
                organizationInfo.PrimaryContactID = int.TryParse(organizationElement.Element("PrimaryContactID")?.Value ??
                                                                organizationElement.Element("primaryContactID")?.Value, out var primaryId) ? primaryId : 0;
                // The same rule applies here: a missing or unparsable value gives 0.
                organizationInfo.SecondaryContactID = int.TryParse(organizationElement.Element("SecondaryContactID")?.Value ??
                                                                  organizationElement.Element("secondaryContactID")?.Value, out var secondaryId) ? secondaryId : 0;
                // UserGroupID is kept as a string and is not parsed as a number.
                organizationInfo.UserGroupID = organizationElement.Element("UserGroupID")?.Value ??
                                              organizationElement.Element("userGroupID")?.Value ?? string.Empty;
                // Domains is kept as the raw element text; no splitting into separate domains
                // happens here.
                organizationInfo.Domains = organizationElement.Element("Domains")?.Value ??
                                          organizationElement.Element("domains")?.Value ?? string.Empty;
                // The flag is true only when the text parses as a bool and that value is true.
                // bool.TryParse accepts "true" or "false" in any letter case, so "1", "yes" or a
                // missing element all give false.
                organizationInfo.AllowOrganizationUsersToAcquireLicenses = bool.TryParse(organizationElement.Element("AllowOrganizationUsersToAcquireLicenses")?.Value ??
                                                                                        organizationElement.Element("allowOrganizationUsersToAcquireLicenses")?.Value, out var allowAcquire) && allowAcquire;

                // Fields with no matching element keep the defaults set above, never null strings.
                return organizationInfo;
            }
            catch
            {
                // This is reached for any exception thrown inside the try block, not just XML
                // errors.
                return null;
            }
        }

        /// <summary>   Pings. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <returns>   A string. </returns>
        public static string Ping(this QlmLicense instance, string webServiceUrl)
          => PostWebService(instance, webServiceUrl, nameof(Ping), Array.Empty<(string name, object value)>());


        /// <summary>   Test URL. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <returns>   A string. </returns>
        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
          => PostWebService(instance, webServiceUrl, nameof(TestUrl), Array.Empty<(string name, object value)>());


        /// <summary>   Determines whether operation enabled. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eFeature">         The feature. </param>
        /// <returns>   True if operation enabled, false if not. </returns>
        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
          => PostWebService(instance, webServiceUrl, nameof(IsOperationEnabled), new (string name, object value)[]{ (nameof(eFeature), eFeature) });


        /// <summary>   Downloads the products. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="eRequest">             The request. </param>
        /// <param name="lastProductUpdate">    [in,out] The last product update. </param>
        /// <param name="dataSet">              [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
          // The current lastProductUpdate is sent as it stands, before the parse below can
          // overwrite it. The server therefore sees the caller's previous value, and swapping
          // these two steps would send the new date instead.
          var response = PostWebService(instance, webServiceUrl, nameof(DownloadProducts), new (string name, object value)[]{
             (nameof(eRequest), eRequest)
            ,(nameof(lastProductUpdate), lastProductUpdate)});
            // The parse result is discarded on purpose. The caller learns the outcome only through
            // the ref values and the reassigned response. GetCurrentMethod().Name supplies
            // "DownloadProducts" at run time, so renaming the method changes the name passed to
            // the parser.
            _ = QlmLicenseWebServiceExtensions.ParseDateTimeDataSetResponse(response, MethodBase.GetCurrentMethod().Name, ref lastProductUpdate, ref dataSet, out response);
            // This returns the response produced by the parser's out parameter, not the raw server
            // reply.
            return response;
        }
    

        /// <summary>   Upload products ex 2. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eVersion">         The version. </param>
        /// <param name="productsXml">      The products XML. </param>
        /// <param name="updatedUtcDate">   The updated UTC date. </param>
        /// <param name="overwrite">        true to overwrite. </param>
        /// <returns>   A string. </returns>
        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
          => PostWebService(instance, webServiceUrl, nameof(UploadProductsEx2), new (string name, object value)[]{
             (nameof(eVersion), eVersion),
              (nameof(productsXml),  productsXml)
             ,(nameof(updatedUtcDate), updatedUtcDate)
             ,(nameof(overwrite),      overwrite) });


        /// <summary>   Updates the product latest version information. </summary>
        /// <param name="instance">                     The instance to act on. </param>
        /// <param name="webServiceUrl">                URL of the web service. </param>
        /// <param name="eXmlVersionInformation">       Information describing the xml version. </param>
        /// <param name="productID">                    Identifier for the product. </param>
        /// <param name="majorVersion">                 The major version. </param>
        /// <param name="minorVersion">                 The minor version. </param>
        /// <returns>   A string. </returns>
        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl
            , string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
          => PostWebService(instance, webServiceUrl, nameof(UpdateProductLatestVersionInformation), new (string name, object value)[]{
              (nameof(eXmlVersionInformation), eXmlVersionInformation)
             ,(nameof(productID), productID)
             ,(nameof(majorVersion), majorVersion)
             ,(nameof(minorVersion), minorVersion) });


        /// <summary>   Downloads the affiliates. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="eRequest">             The request. </param>
        /// <param name="lastAffiliateUpdate">  [in,out] The last affiliate update. </param>
        /// <param name="dataSet">              [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            // The old lastAffiliateUpdate goes into the request before the parse below can replace
            // it.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadAffiliates), new (string name, object value)[] {
              ($"{nameof(eRequest)}", eRequest)
             ,( nameof(lastAffiliateUpdate),  lastAffiliateUpdate)});
            // lastAffiliateUpdate and dataSet are updated only through this call. Its bool result
            // is ignored, so the returned text is the only sign of failure.
            _ = QlmLicenseWebServiceExtensions.ParseDateTimeDataSetResponse(response, MethodBase.GetCurrentMethod().Name, ref lastAffiliateUpdate, ref dataSet, out response);
            // This is the post-parse response, not the raw server reply.
            return response;
        }

        /// <summary>   Gets user group. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eUsername">        The username. </param>
        /// <param name="dataSet">          [in,out] Set the data belongs to. </param>
        /// <returns>   The user group. </returns>
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            // Only the username is sent. dataSet is filled from the reply afterwards.
            var response = PostWebService(instance, webServiceUrl, nameof(GetUserGroup), new (string name, object value)[]{
              (nameof(eUsername), eUsername)});
            // The parser writes dataSet and replaces response through out. Its success flag is
            // discarded.
            _ = QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            // This is the response after parsing, which may differ from what the server sent.
            return response;
        }
      
    

        /// <summary>   Downloads the computer properties. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eActivationKey">   The activation key. </param>
        /// <param name="dataSet">          [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            // The request carries only the activation key. dataSet is filled from the reply below.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadComputerProperties), new (string name, object value)[]{
              ( nameof(eActivationKey), eActivationKey)});
            // dataSet is updated by reference here, and the parse outcome is dropped.
            _ = QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            // This is the parsed response, not the raw reply.
            return response;
        }

        /// <summary>   Downloads the organizations. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eRequest">         The request. </param>
        /// <param name="lastUpdate">       [in,out] The last update. </param>
        /// <param name="dataSet">          [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            // The current lastUpdate is sent before it can be overwritten by the parse below.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadOrganizations), new (string name, object value)[] {
              ($"{nameof(eRequest)}", eRequest)
             ,( nameof(lastUpdate),  lastUpdate)});
            // The name passed to the parser is taken from this method at run time, so it follows
            // any rename of the method.
            _ = QlmLicenseWebServiceExtensions.ParseDateTimeDataSetResponse(response, MethodBase.GetCurrentMethod().Name, ref lastUpdate, ref dataSet, out response);
            // This returns the response as rewritten by the parser.
            return response;
        }
      
    

        /// <summary>   Gets organizations. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eFilter">          The filter. </param>
        /// <param name="dataSet">          [in,out] Set the data belongs to. </param>
        /// <returns>   The organizations. </returns>
        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // Only the filter goes to the server. The organizations come back in dataSet.
            var response = PostWebService(instance, webServiceUrl, nameof(GetOrganizations), new (string name, object value)[]{
              (nameof(eFilter), eFilter)});
            // dataSet is filled here, and the bool result is ignored.
            _ = QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            // This is the post-parse response.
            return response;
        }

        /// <summary>   Updates the customers organization by domain. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eOrganization">    The organization. </param>
        /// <returns>   A string. </returns>
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
          => PostWebService(instance, webServiceUrl, nameof(UpdateCustomersOrganizationByDomain), new (string name, object value)[]{ ("eOrganization", eOrganization) });


        /// <summary>   Updates the customer organization. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eOrganization">    The organization. </param>
        /// <param name="customerEmail">    The customer email. </param>
        /// <returns>   A string. </returns>
        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail)
          => PostWebService(instance, webServiceUrl, nameof(UpdateCustomerOrganization), new (string name, object value)[] {
              (nameof(eOrganization), eOrganization)
             ,(nameof(customerEmail), customerEmail)})
        ;


        /// <summary>   Updates the organization contacts. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="eOrganization">        The organization. </param>
        /// <param name="primaryContactID">     Identifier for the primary contact. </param>
        /// <param name="secondaryContactID">   Identifier for the secondary contact. </param>
        /// <returns>   A string. </returns>
        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization, int primaryContactID, int secondaryContactID)
          => PostWebService(instance, webServiceUrl, nameof(UpdateOrganizationContacts), new (string name, object value)[] {
              (nameof(eOrganization), eOrganization)
             ,(nameof(primaryContactID), primaryContactID)
             ,(nameof(secondaryContactID), secondaryContactID)});


        /// <summary>   Upload queries. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eQueriesXml">      The queries XML. </param>
        /// <returns>   A string. </returns>
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
          => PostWebService(instance, webServiceUrl, nameof(UploadQueries), new (string name, object value)[]{
             (nameof(eQueriesXml), eQueriesXml)});


        /// <summary>   Downloads the queries. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="eRequest">             The request. </param>
        /// <param name="lastQueriesUpdate">    [in,out] The last queries update. </param>
        /// <param name="dataSet">              [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            // lastQueriesUpdate is sent with its incoming value, before the parse below can change
            // it.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadQueries), new (string name, object value)[] {
              (nameof(eRequest), eRequest)
             ,( nameof(lastQueriesUpdate),  lastQueriesUpdate)});
            // lastQueriesUpdate and dataSet change only through this parse, and its success flag
            // is dropped.
            _ = QlmLicenseWebServiceExtensions.ParseDateTimeDataSetResponse(response, MethodBase.GetCurrentMethod().Name, ref lastQueriesUpdate, ref dataSet, out response);
            // This is the response after the parser has replaced it.
            return response;
        }
      
    

        /// <summary>   Downloads the vendors. </summary>
        /// <param name="instance">             The instance to act on. </param>
        /// <param name="webServiceUrl">        URL of the web service. </param>
        /// <param name="eRequest">             The request. </param>
        /// <param name="lastVendorUpdate">     [in,out] The last vendor update. </param>
        /// <param name="dataSet">              [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            // The incoming lastVendorUpdate is what the server receives. It may be replaced only
            // by the parse that follows.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadVendors), new (string name, object value)[] {
              ($"{nameof(eRequest)}", eRequest)
             ,( nameof(lastVendorUpdate),  lastVendorUpdate)});
            // The parser gets this method's run-time name, and its bool result is discarded.
            _ = QlmLicenseWebServiceExtensions.ParseDateTimeDataSetResponse(response, MethodBase.GetCurrentMethod().Name, ref lastVendorUpdate, ref dataSet, out response);
            // This returns the parsed response rather than the raw reply.
            return response;
        }

        /// <summary>   Gets product by vendor product ID. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="vendorProductID">  Identifier for the vendor product. </param>
        /// <returns>   The product by vendor product ID. </returns>
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
          => PostWebService(instance, webServiceUrl, nameof(GetProductByVendorProductID), new (string name, object value)[] { (nameof(vendorProductID), vendorProductID) });


        /// <summary>   Parse get product by vendor product ID response. </summary>
        /// <param name="response">     The response. </param>
        /// <param name="productID">    [out] Identifier for the product. </param>
        /// <param name="major">        [out] The major. </param>
        /// <param name="minor">        [out] The minor. </param>
        /// <param name="result">       [out] The result. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID, out int major, out int minor, out string result)
          => ParseProductInfoResponse(response, out productID, out major, out minor, out result);


        /// <summary>   Gets product information. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eProductName">     Name of the product. </param>
        /// <param name="productID">        Identifier for the product. </param>
        /// <param name="major">            The major version. </param>
        /// <param name="minor">            The minor version. </param>
        /// <returns>   The product information. </returns>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor)
          => PostWebService(instance, webServiceUrl, nameof(GetProductInfo), new (string name, object value)[]{
              (nameof(eProductName), eProductName)
             ,(nameof(productID), productID)
             ,(nameof(    major),     major)
             ,(nameof(    minor),     minor) });


        /// <summary>   Parse get product information response. </summary>
        /// <remarks>   2020-09-05. </remarks>
        /// <param name="response"> The response. </param>
        /// <returns>   . </returns>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            // A null or empty reply gives null without any parsing.
            if (string.IsNullOrEmpty(response)) return null;

            // Any exception during parsing becomes a null result, the same as a missing element.
            try
            {
                // A null root from ToResponseRoot is treated as an unusable reply.
                var root = ToResponseRoot(response);
                // Without a root there is nothing to search, so the method stops here with null.
                if (root == null) return null;

                // Try to find response element (handle wrapped responses)
                var responseElement = FindResponseElement(root, new[] { "ProductInfo", "productInfo", "QlmProductInfo" });

                // A reply with none of the three product element names gives null.
                if (responseElement == null) return null;

                // Each field below takes the first of its listed names that FindResponseElement
                // returns. Missing or unparsable ids and version numbers become 0, and missing
                // text fields become string.Empty.
                var productInfo = new QlmProductInfo();
                // A non-numeric or out-of-range ProductID becomes 0 without any error.
                productInfo.ProductID = int.TryParse(FindResponseElement(responseElement, new[] { "ProductID", "productID" })?.Value, out var pid) ? pid : 0;
                // ProductName is never null after this line.
                productInfo.ProductName = FindResponseElement(responseElement, new[] { "ProductName", "productName" })?.Value ?? string.Empty;
                // An unparsable major version is stored as 0, which cannot be told apart from a
                // real version 0.
                productInfo.MajorVersion = int.TryParse(FindResponseElement(responseElement, new[] { "MajorVersion", "majorVersion" })?.Value, out var major) ? major : 0;
                // The minor version follows the same 0 fallback.
                productInfo.MinorVersion = int.TryParse(FindResponseElement(responseElement, new[] { "MinorVersion", "minorVersion" })?.Value, out var minor) ? minor : 0;
                // Features is kept as raw text and is not split or parsed.
                productInfo.Features = FindResponseElement(responseElement, new[] { "Features", "features" })?.Value ?? string.Empty;
                // LatestVersion stays a string, so it is not compared numerically here.
                productInfo.LatestVersion = FindResponseElement(responseElement, new[] { "LatestVersion", "latestVersion" })?.Value ?? string.Empty;
                // The URL text is stored as is, with no format check.
                productInfo.LatestVersionUrl = FindResponseElement(responseElement, new[] { "LatestVersionUrl", "latestVersionUrl" })?.Value ?? string.Empty;
                // A missing notes element gives string.Empty.
                productInfo.LatestVersionNotes = FindResponseElement(responseElement, new[] { "LatestVersionNotes", "latestVersionNotes" })?.Value ?? string.Empty;
                // ProductData is copied verbatim from the element text.
                productInfo.ProductData = FindResponseElement(responseElement, new[] { "ProductData", "productData" })?.Value ?? string.Empty;

                // Handle ReleaseDate
                var releaseDateElement = FindResponseElement(responseElement, new[] { "ReleaseDate", "releaseDate" });
                // DateTime.TryParse uses the current culture, so the same date text can parse
                // differently, or fail, on machines with other regional settings.
                if (releaseDateElement != null &&
                    DateTime.TryParse(releaseDateElement.Value, out var releaseDate))
                {
                    // This is set only on a successful parse. Otherwise ReleaseDate keeps whatever
                    // value QlmProductInfo starts with.
                    productInfo.ReleaseDate = releaseDate;
                }

                // All string fields hold at least string.Empty at this point.
                return productInfo;
            }
            catch
            {
                // This is reached for every exception in the try block, including ones thrown by
                // the helper lookups.
                return null;
            }
        }

        /// <summary>   Downloads the user accounts. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eRequestData">     Information describing the request. </param>
        /// <param name="dataSet">          [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            // Only eRequestData is sent. The accounts come back through dataSet.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadUserAccounts), new (string name, object value)[]{
             (nameof(eRequestData),  eRequestData)});
            // A dedicated parser fills dataSet and replaces response, and its result is discarded.
            _ = QlmLicenseWebServiceExtensions.ParseDownloadUserAccountsResponse(response, ref dataSet, out response);
            // This is the response after parsing.
            return response;
        }

        /// <summary>   Gets vendor ID. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="user">             The user. </param>
        /// <returns>   The vendor ID. </returns>
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
          => PostWebService(instance, webServiceUrl, nameof(GetVendorID), new (string name, object value)[]{ ("user", user) });


        /// <summary>   Parse get vendor ID response. </summary>
        /// <param name="response">     The response. </param>
        /// <param name="vendorID">     [out] Identifier for the vendor. </param>
        /// <param name="result">       [out] The result. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
          => ParseStringResponse(response, nameof(vendorID), out vendorID, out result);


        /// <summary>   Gets activation key from order. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eOrder">           The order. </param>
        /// <returns>   The activation key from order. </returns>
        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
          => PostWebService(instance, webServiceUrl, nameof(GetActivationKeyFromOrder), new (string name, object value)[] { ("eOrder", eOrder) });
   

        /// <summary>   Parse get activation key response. </summary>
        /// <param name="response">         The response. </param>
        /// <param name="activationKey">    [out] The activation key. </param>
        /// <param name="result">           [out] The result. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
          => ParseStringResponse(response, nameof(activationKey), out activationKey, out result);


        /// <summary>   Gets activation key from user data. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eUserData">        Information describing the user. </param>
        /// <returns>   The activation key from user data. </returns>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
          => PostWebService(instance, webServiceUrl, nameof(GetActivationKeyFromUserData), new (string name, object value)[] { (nameof(eUserData), eUserData) });


        /// <summary>   Gets activation key from legacy key. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eLegacyKey">       The legacy key. </param>
        /// <returns>   The activation key from legacy key. </returns>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
          => PostWebService(instance, webServiceUrl, nameof(GetActivationKeyFromLegacyKey), new (string name, object value)[] { ("eLegacyKey", eLegacyKey) });


        /// <summary>   Uses admin encryption. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eMethodName">      Name of the method. </param>
        /// <returns>   A string. </returns>
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
          => PostWebService(instance, webServiceUrl, nameof(UsesAdminEncryption), new (string name, object value)[] { ("eMethodName", eMethodName) });


        /// <summary>   Downloads the e-commerce providers. </summary>
        /// <param name="instance">         The instance to act on. </param>
        /// <param name="webServiceUrl">    URL of the web service. </param>
        /// <param name="eRequest">         The request. </param>
        /// <param name="dataSet">          [in,out] Set the data belongs to. </param>
        /// <returns>   A string. </returns>
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            // The request holds only eRequest. The providers are returned in dataSet.
            var response = PostWebService(instance, webServiceUrl, nameof(DownloadECommerceProviders), new (string name, object value)[]{
              (nameof(eRequest), eRequest)});
            // dataSet is written by reference here, and the bool outcome is ignored.
            _ = QlmLicenseWebServiceExtensions.ParseDataSetResponse(response, ref dataSet, out response);
            // This returns the parser's response, not the raw server text.
            return response;
        }
    }
}
