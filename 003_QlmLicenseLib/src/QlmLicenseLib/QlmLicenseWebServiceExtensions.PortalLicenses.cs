namespace QlmLicenseLib;

/// <summary>
/// Provides extension methods for <see cref="QlmLicense"/> that perform web service operations.
/// </summary>
public static class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// Validates product information against a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service to validate against.</param>
    /// <returns>The validation result from the web service.</returns>
    public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
    {
        // Only the URL and the operation name are sent, with no named fields. Whatever is
        // validated comes from state the instance or the server already holds.
        return instance.CallWebService(webServiceUrl, "ValidateProductsXml");
    }

    /// <summary>
    /// Validates encryption settings against a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service to validate against.</param>
    /// <param name="eCommunicationEncryptionKey">Encrypted communication encryption key.</param>
    /// <param name="eAdminEncryptionKey">Encrypted admin encryption key.</param>
    /// <returns>The validation result from the web service.</returns>
    public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
    {
        // Each tuple's first item is the field name the service expects, spelled exactly as in the
        // operation. The two keys are passed through as given, already in encrypted form, and
        // nothing here encrypts or checks them.
        return instance.CallWebService(webServiceUrl, "ValidateEncryption", ("eCommunicationEncryptionKey", eCommunicationEncryptionKey), ("eAdminEncryptionKey", eAdminEncryptionKey));
    }

    /// <summary>
    /// Gets the number of portal CALs from a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eRequestor">Encrypted requestor identifier.</param>
    /// <param name="numberOfPortalCALs">Receives the number of portal CALs.</param>
    /// <returns>The response from the web service.</returns>
    public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
    {
        // Read the response into a local first, because the next step both parses it and may
        // rewrite it before it is returned.
        string result = instance.CallWebService(webServiceUrl, "GetNumberOfPortalCALs", ("eRequestor", eRequestor));
        // The response string is both the source and a ref target, so after this call result may
        // hold something other than the raw reply. The caller gets that value, not the original
        // text. numberOfPortalCALs is filled from the element of that name, so the literal must
        // match the reply's field name.
        result.DeserializeObject("numberOfPortalCALs", ref numberOfPortalCALs, ref result);
        return result;
    }

    /// <summary>
    /// Releases a portal license key via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="ePortalLicenseKey">Encrypted portal license key.</param>
    /// <returns>The result from the web service.</returns>
    public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
        // This releases the whole portal license key. ReleasePortalCAL sends the same field name
        // under a different operation name, so the operation string alone separates the two.
        return instance.CallWebService(webServiceUrl, "ReleasePortalLicenseKey", ("ePortalLicenseKey", ePortalLicenseKey));
    }

    /// <summary>
    /// Releases a portal CAL via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="ePortalLicenseKey">Encrypted portal license key containing the CAL to release.</param>
    /// <returns>The result from the web service.</returns>
    public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
        // Apart from the operation name, this matches ReleasePortalLicenseKey; it releases a CAL
        // held under the key.
        return instance.CallWebService(webServiceUrl, "ReleasePortalCAL", ("ePortalLicenseKey", ePortalLicenseKey));
    }

    /// <summary>
    /// Activates a portal license key via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="ePortalLicenseKey">Encrypted portal license key to activate.</param>
    /// <returns>The result from the web service.</returns>
    public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
        return instance.CallWebService(webServiceUrl, "ActivatePortalLicenseKey", ("ePortalLicenseKey", ePortalLicenseKey));
    }

    /// <summary>
    /// Activates portal CALs via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="ePortalLicenseKeys">Encrypted portal license keys containing CALs to activate.</param>
    /// <returns>The result from the web service.</returns>
    public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
    {
        // The parameter is plural, but a single string carries all the keys. Any joining of
        // several keys into it is done by the caller.
        return instance.CallWebService(webServiceUrl, "ActivatePortalCALs", ("ePortalLicenseKeys", ePortalLicenseKeys));
    }

    /// <summary>
    /// Activates an extension license via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eLicenseKey">Encrypted license key for the extension.</param>
    /// <param name="extensionName">Name of the extension.</param>
    /// <param name="productID">Product ID for the extension.</param>
    /// <param name="majorVersion">Major version of the extension.</param>
    /// <param name="minorVersion">Minor version of the extension.</param>
    /// <param name="publicKey">Public key for verifying the extension license.</param>
    /// <returns>The result from the web service.</returns>
    public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
    {
        // The argument names and order here match ValidateExtensionLicense exactly, so both calls
        // send the same fields. If a field is added or renamed in one, it likely needs the same
        // change in the other to keep activation and validation consistent. The ints productID,
        // majorVersion and minorVersion are passed as values, not text, and their conversion is
        // left to CallWebService.
        return instance.CallWebService(webServiceUrl, "ActivateExtensionLicense", ("eLicenseKey", eLicenseKey), ("extensionName", extensionName), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("publicKey", publicKey));
    }

    /// <summary>
    /// Validates an extension license against a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eLicenseKey">Encrypted license key for the extension.</param>
    /// <param name="extensionName">Name of the extension.</param>
    /// <param name="productID">Product ID for the extension.</param>
    /// <param name="majorVersion">Major version of the extension.</param>
    /// <param name="minorVersion">Minor version of the extension.</param>
    /// <param name="publicKey">Public key for verifying the extension license.</param>
    /// <returns>The result from the web service.</returns>
    public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
    {
        // This sends the same six named fields as ActivateExtensionLicense. Only the operation
        // name differs, so that string decides whether the server validates or activates.
        return instance.CallWebService(webServiceUrl, "ValidateExtensionLicense", ("eLicenseKey", eLicenseKey), ("extensionName", extensionName), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("publicKey", publicKey));
    }

    /// <summary>
    /// Adds a new license settings template via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eTemplateName">Encrypted name of the template.</param>
    /// <param name="templateCategory">Category of the template.</param>
    /// <param name="licenseInfoXml">XML containing license information for the template.</param>
    /// <returns>The result from the web service.</returns>
    public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
    {
        // No template ID is sent when adding, because only update and delete carry templateID.
        return instance.CallWebService(webServiceUrl, "AddLicenseSettingsTemplate", ("eTemplateName", eTemplateName), ("templateCategory", templateCategory), ("licenseInfoXml", licenseInfoXml));
    }

    /// <summary>
    /// Updates an existing license settings template via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eTemplateName">Encrypted name of the template.</param>
    /// <param name="templateID">ID of the template to update.</param>
    /// <param name="templateCategory">Category of the template.</param>
    /// <param name="licenseInfoXml">XML containing license information for the template.</param>
    /// <returns>The result from the web service.</returns>
    public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
    {
        // templateID picks which stored template is changed. The name and category travel
        // alongside it, and the ID is the only integer argument in the call.
        return instance.CallWebService(webServiceUrl, "UpdateLicenseSettingsTemplate", ("eTemplateName", eTemplateName), ("templateID", templateID), ("templateCategory", templateCategory), ("licenseInfoXml", licenseInfoXml));
    }

    /// <summary>
    /// Deletes a license settings template via a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eTemplateName">Encrypted name of the template.</param>
    /// <param name="templateID">ID of the template to delete.</param>
    /// <returns>The result from the web service.</returns>
    public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
    {
        // Both the encrypted template name and the ID are sent, so the server receives two
        // identifiers for the one template being deleted.
        return instance.CallWebService(webServiceUrl, "DeleteLicenseSettingsTemplate", ("eTemplateName", eTemplateName), ("templateID", templateID));
    }

    /// <summary>
    /// Validates the QLM DLL against a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <returns>The result from the web service.</returns>
    public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
    {
        // As with ValidateProductsXml, no fields are sent beyond the operation name.
        return instance.CallWebService(webServiceUrl, "ValidateQlmDll");
    }

    /// <summary>
    /// Gets extended dashboard information from a web service.
    /// </summary>
    /// <param name="instance">The <see cref="QlmLicense"/> instance.</param>
    /// <param name="webServiceUrl">URL of the web service.</param>
    /// <param name="eCustomSearch">Encrypted custom search criteria.</param>
    /// <param name="recentOrdersPeriod">Period in days for recent orders.</param>
    /// <param name="upcomingRenewalsPeriod">Period in days for upcoming renewals.</param>
    /// <param name="affiliateID">ID of the affiliate.</param>
    /// <returns>The dashboard information from the web service.</returns>
    public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
    {
        // The wire name here is "affiliateId", while the C# parameter is affiliateID. Only the
        // string literal is sent, so renaming the parameter leaves the request unchanged. Editing
        // the literal's casing changes the name the service receives.
        return instance.CallWebService(webServiceUrl, "GetDashboardInfoEx", ("eCustomSearch", eCustomSearch), ("recentOrdersPeriod", recentOrdersPeriod), ("upcomingRenewalsPeriod", upcomingRenewalsPeriod), ("affiliateId", affiliateID));
    }
}
