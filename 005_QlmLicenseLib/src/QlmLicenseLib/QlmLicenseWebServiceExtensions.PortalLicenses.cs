/*
 * Exposes portal license, CAL, extension license, settings template, dashboard, event logging and
 * floating license operations as extension methods on QlmLicense, each forwarding to one remote
 * web service method. Every method passes ServiceInvoker2.ExecuteWebServiceMethod the license
 * instance, the service URL, the remote method name as a string literal and an array of name/value
 * pairs, then returns whatever string that call gives back. The methods keep no state of their
 * own, so they can be called in any order. Only GetFloatingLicenseLocation reads the response: it
 * parses it as XML to fill a ref argument, then returns the same string unchanged.
 */
using System;
using System.Runtime.CompilerServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Each method here is independent; the only shared context between calls is what the passed
    /// QlmLicense instance itself carries.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions {
    public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
      // ExecuteWebServiceMethod receives the string in each pair as the name, not the C# parameter
      // name, so renaming the C# argument leaves the call unchanged while editing the literal does
      // not.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ReleasePortalLicenseKey", new ValueTuple<string, object>[1]
      {
        new ValueTuple<string, object>("ePortalLicenseKey", ePortalLicenseKey)
      });
    }

    public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
      // The single pair is the same as in ReleasePortalLicenseKey; only the method name string
      // differs, and that string alone selects the remote operation.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ReleasePortalCAL", new ValueTuple<string, object>[1]
      {
        new ValueTuple<string, object>("ePortalLicenseKey", ePortalLicenseKey)
      });
    }

    public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
    {
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ActivatePortalLicenseKey", new ValueTuple<string, object>[1]
      {
        new ValueTuple<string, object>("ePortalLicenseKey", ePortalLicenseKey)
      });
    }

    public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
    {
      // The pair name is the plural ePortalLicenseKeys, unlike the single-key methods above, and
      // the whole string is passed as one value with no splitting done here.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ActivatePortalCALs", new ValueTuple<string, object>[1]
      {
        new ValueTuple<string, object>("ePortalLicenseKeys", ePortalLicenseKeys)
      });
    }

    public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
    {
      // The int arguments are boxed into the object slot of their tuples, and the six pairs are
      // passed in declaration order.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ActivateExtensionLicense", new ValueTuple<string, object>[6]
      {
        new ValueTuple<string, object>("eLicenseKey", eLicenseKey),
        new ValueTuple<string, object>("extensionName", extensionName),
        new ValueTuple<string, object>("productID", productID),
        new ValueTuple<string, object>("majorVersion", majorVersion),
        new ValueTuple<string, object>("minorVersion", minorVersion),
        new ValueTuple<string, object>("publicKey", publicKey)
      });
    }

    public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
    {
      // This builds the same six pairs in the same order as ActivateExtensionLicense; only the
      // method name differs.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ValidateExtensionLicense", new ValueTuple<string, object>[6]
      {
        new ValueTuple<string, object>("eLicenseKey", eLicenseKey),
        new ValueTuple<string, object>("extensionName", extensionName),
        new ValueTuple<string, object>("productID", productID),
        new ValueTuple<string, object>("majorVersion", majorVersion),
        new ValueTuple<string, object>("minorVersion", minorVersion),
        new ValueTuple<string, object>("publicKey", publicKey)
      });
    }

    public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
    {
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "AddLicenseSettingsTemplate", new ValueTuple<string, object>[3]
      {
        new ValueTuple<string, object>("eTemplateName", eTemplateName),
        new ValueTuple<string, object>("templateCategory", templateCategory),
        new ValueTuple<string, object>("licenseInfoXml", licenseInfoXml)
      });
    }

    public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
    {
      // Unlike AddLicenseSettingsTemplate, this also sends templateID, placed second in the array
      // right after eTemplateName.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "UpdateLicenseSettingsTemplate", new ValueTuple<string, object>[4]
      {
        new ValueTuple<string, object>("eTemplateName", eTemplateName),
        new ValueTuple<string, object>("templateID", templateID),
        new ValueTuple<string, object>("templateCategory", templateCategory),
        new ValueTuple<string, object>("licenseInfoXml", licenseInfoXml)
      });
    }

    public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
    {
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "DeleteLicenseSettingsTemplate", new ValueTuple<string, object>[2]
      {
        new ValueTuple<string, object>("eTemplateName", eTemplateName),
        new ValueTuple<string, object>("templateID", templateID)
      });
    }

    public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
    {
      // Array.Empty supplies a cached zero-length array, so the call carries no parameters without
      // allocating a new array each time.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "ValidateQlmDll", Array.Empty<ValueTuple<string, object>>());
    }

    public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
    {
      // recentOrdersPeriod and upcomingRenewalsPeriod are boxed as given with no range check here,
      // so zero or negative values reach the call unchanged.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "GetDashboardInfoEx", new ValueTuple<string, object>[4]
      {
        new ValueTuple<string, object>("eCustomSearch", eCustomSearch),
        new ValueTuple<string, object>("recentOrdersPeriod", recentOrdersPeriod),
        new ValueTuple<string, object>("upcomingRenewalsPeriod", upcomingRenewalsPeriod),
        new ValueTuple<string, object>("affiliateID", affiliateID)
      });
    }

    public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
    {
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "GetDashboardLicenseInfo", new ValueTuple<string, object>[3]
      {
        new ValueTuple<string, object>("eActivationKey", eActivationKey),
        new ValueTuple<string, object>("computerKey", computerKey),
        new ValueTuple<string, object>("computerID", computerID)
      });
    }

    public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
    {
      // eventID and type are passed as plain ints; no mapping or validation happens before the
      // call.
      return ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "RemoteLogEvent", new ValueTuple<string, object>[5]
      {
        new ValueTuple<string, object>("eSource", eSource),
        new ValueTuple<string, object>("eventID", eventID),
        new ValueTuple<string, object>("type", type),
        new ValueTuple<string, object>("category", category),
        new ValueTuple<string, object>("details", details)
      });
    }

    /// <summary>
    /// location is written only when the expected element is found, so callers should set it
    /// beforehand; it keeps its incoming value when parsing yields null or the element path is
    /// absent.
    /// </summary>
    public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
    {
      string responseValue = ServiceInvoker2.ExecuteWebServiceMethod(instance, webServiceUrl, "GetFloatingLicenseLocation", new ValueTuple<string, object>[1]
      {
        new ValueTuple<string, object>("eActivationKey", eActivationKey)
      });
      // The raw response is parsed only after the call returns; a null result from
      // ParseXmlResponse skips the lookup entirely.
      System.Xml.Linq.XElement doc = XmlElementParser.ParseXmlResponse(responseValue);
      if (doc != null)
      {
        // The names are matched in this order, GetFloatingLicenseLocationResult, then Location,
        // Path and V, and the text of the final element is read with ElementTextReader.GetString.
        System.Xml.Linq.XElement xelement = ElementPathFinder.FindElement(doc, new string[4]
        {
          "GetFloatingLicenseLocationResult",
          "Location",
          "Path",
          "V"
        });
        if (xelement != null)
          location = ElementTextReader.GetString(xelement);
      }
      // The unparsed response string is returned whether or not location was set, so callers get
      // the same kind of value as from the other methods and can inspect it themselves.
      return responseValue;
    }
  }
}
