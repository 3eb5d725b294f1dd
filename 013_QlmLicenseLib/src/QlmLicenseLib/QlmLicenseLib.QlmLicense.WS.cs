/*
 * Exposes license-server operations as extension methods on QlmLicense. Each method follows the
 * same path: it builds an array of name/value tuples and passes it to WebServiceInvoker.Invoke
 * along with the instance, the URL and an operation name taken from StringTable by numeric id.
 * Parameter names also come from StringTable. The response string is handed back to the caller.
 * GetNumberOfPortalCALs is the only method that also reads a value out of the response through
 * ResponseParser. The class holds no fields, so calls share no state here and can be made in any
 * order.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography.Xml;


namespace QlmLicenseLib
{
  //=============================================================================
  // Web Service Extensions
  //=============================================================================
  /// <summary>
  /// Provides extension methods for communicating with the QLM License Server.
  /// </summary>
  public static class QlmLicenseWebServiceExtensions
  {
    /// <summary>
    /// Sends both encryption keys in a single call and returns Invoke's response unchanged, without
    /// reading anything from it.
    /// </summary>
    public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
    {
      // Each tuple pairs a looked-up parameter name with the caller's argument. The ids are chosen
      // per method, not per argument name: the same portal key argument is sent under id 312308 in
      // ReleasePortalLicenseKey and 312226 in ReleasePortalCAL.
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(319137), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(311639), eCommunicationEncryptionKey), new ValueTuple<string, object>(StringTable.Get(311748), eAdminEncryptionKey) });
      return returnValue;
    }

    /// <summary>
    /// numberOfPortalCALs is passed by ref and is written only through ResponseParser.GetValue, so
    /// callers should initialise it before the call.
    /// </summary>
    public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(311712), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(311377), eRequestor) });
      // returnValue is passed twice: once as the text to parse, and once by ref so GetValue can
      // overwrite the string this method returns.
      ResponseParser.GetValue(returnValue, StringTable.Get(311390), ref numberOfPortalCALs, ref returnValue);
      return returnValue;
    }

    /// <summary>
    /// Takes the same argument shape as ReleasePortalCAL but uses a different operation id (312144)
    /// and parameter id.
    /// </summary>
    public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(312144), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(312308), ePortalLicenseKey) });
      return returnValue;
    }

    public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(312302), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(312226), ePortalLicenseKey) });
      return returnValue;
    }

    /// <summary>
    /// Sends one portal key per call, whereas ActivatePortalCALs passes its whole
    /// ePortalLicenseKeys string as a single parameter.
    /// </summary>
    public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(311855), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(312022), ePortalLicenseKey) });
      return returnValue;
    }

    public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(313506), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(313476), ePortalLicenseKeys) });
      return returnValue;
    }

    /// <summary>
    /// Sends six parameters. The int arguments productID, majorVersion and minorVersion are boxed
    /// into the object half of their tuples.
    /// </summary>
    public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
    {
      // Tuple order follows the argument order: key, extension name, product id, major version,
      // minor version, public key.
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(313863), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(314052), eLicenseKey), new ValueTuple<string, object>(StringTable.Get(313993), extensionName), new ValueTuple<string, object>(StringTable.Get(314716), productID), new ValueTuple<string, object>(StringTable.Get(314680), majorVersion), new ValueTuple<string, object>(StringTable.Get(314801), minorVersion), new ValueTuple<string, object>(StringTable.Get(314775), publicKey) });
      return returnValue;
    }

    /// <summary>
    /// Takes the same arguments as ActivateExtensionLicense but uses its own operation id and its
    /// own set of parameter-name ids.
    /// </summary>
    public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(314442), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(324607), eLicenseKey), new ValueTuple<string, object>(StringTable.Get(324587), extensionName), new ValueTuple<string, object>(StringTable.Get(324565), productID), new ValueTuple<string, object>(StringTable.Get(324218), majorVersion), new ValueTuple<string, object>(StringTable.Get(324116), minorVersion), new ValueTuple<string, object>(StringTable.Get(324320), publicKey) });
      return returnValue;
    }

    /// <summary>
    /// licenseInfoXml is passed through as a plain string; nothing here parses or checks it before
    /// sending.
    /// </summary>
    public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(324303), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(324260), eTemplateName), new ValueTuple<string, object>(StringTable.Get(324246), templateCategory), new ValueTuple<string, object>(StringTable.Get(324977), licenseInfoXml) });
      return returnValue;
    }

    /// <summary>
    /// Sends the template name together with templateID and the category, placing templateID second
    /// in the tuple array.
    /// </summary>
    public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(325743), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(325705), eTemplateName), new ValueTuple<string, object>(StringTable.Get(325691), templateID), new ValueTuple<string, object>(StringTable.Get(325652), templateCategory), new ValueTuple<string, object>(StringTable.Get(325643), licenseInfoXml) });
      return returnValue;
    }

    /// <summary>
    /// Sends only the name and the ID, with no category or XML.
    /// </summary>
    public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(325814), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(326497), eTemplateName), new ValueTuple<string, object>(StringTable.Get(326557), templateID) });
      return returnValue;
    }

    /// <summary>
    /// Passes Array.Empty, so the request carries no named parameters, only what Invoke derives
    /// from the instance and URL.
    /// </summary>
    public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(326224), Array.Empty<ValueTuple<string, object>>());
      return returnValue;
    }

    /// <summary>
    /// The two period arguments are ints and are sent unconverted alongside the custom search
    /// string and the affiliate id.
    /// </summary>
    public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(321715), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(322736), eCustomSearch), new ValueTuple<string, object>(StringTable.Get(322733), recentOrdersPeriod), new ValueTuple<string, object>(StringTable.Get(322690), upcomingRenewalsPeriod), new ValueTuple<string, object>(StringTable.Get(323451), affiliateID) });
      return returnValue;
    }

    /// <summary>
    /// All three identifiers are strings, in the order activation key, computer key, computer ID.
    /// </summary>
    public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
    {
      string returnValue = WebServiceInvoker.Invoke(instance, webServiceUrl, StringTable.Get(323246), new ValueTuple<string, object>[] { new ValueTuple<string, object>(StringTable.Get(332144), eActivationKey), new ValueTuple<string, object>(StringTable.Get(332077), computerKey), new ValueTuple<string, object>(StringTable.Get(332057), computerID) });
      return returnValue;
    }
  }
}
