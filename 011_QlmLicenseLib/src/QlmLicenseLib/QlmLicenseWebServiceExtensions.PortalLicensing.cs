/*
 * Extension methods on QlmLicense that each call one named operation of the license web service at
 * the given URL. Every method pairs parameter names with argument values and hands them, with the
 * operation name, to ServiceInvoker.WebServiceMethod, returning its string reply. Only
 * GetNumberOfPortalCALs does more, reading an integer out of the reply through ResponseParser2.
 * The methods share no state and need no call order beyond what the service itself imposes.
 */
using System;
using QlmLicenseLib;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
	#region Others

	public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
	{
		// Casting the first value to object makes the inferred array type (string, object)[], so
		// later string or int values fit in the same array.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "DeleteAuditTrail", new[]
		{
			("Filter", eFilter as object)
		});
	}

	public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
	{
		// The int EventID is boxed into the object slot beside the string values; the pair names
		// are the keys the service sees.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "LogToAuditTrail", new[]
		{
			("EventCategory", eEventCategory as object),
			("EventDescription", eventDescription),
			("EventOwner", eventOwner),
			("EventID", eventID)
		});
	}

	#endregion

	#region Server Utils

	public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
	{
		// Array.Empty supplies a zero-length parameter list of the same element type as the other
		// calls, without allocating a new array.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ValidateDbConnection", Array.Empty<(string, object)>());
	}

	public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
	{
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ValidateProductsXml", Array.Empty<(string, object)>());
	}

	public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
	{
		// Both keys travel as plain string values in the same call, so the service checks them
		// together.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ValidateEncryption", new[]
		{
			("CommunicationEncryptionKey", eCommunicationEncryptionKey as object),
			("AdminEncryptionKey", eAdminEncryptionKey)
		});
	}

	#endregion

	#region Portal Licensing/CAL

	/// <summary>
	/// Both numberOfPortalCALs and the reply are ref arguments to the parser, so the caller's
	/// integer may be replaced and the returned string is whatever the parser leaves in response,
	/// not necessarily the raw reply.
	/// </summary>
	public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
	{
		string response = ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "GetNumberOfPortalCALs", new[]
		{
			("Requestor", eRequestor as object)
		});

		// Looks up the value under the name NumberOfPortalCALs; response is both the text parsed
		// and a ref output that the parser may overwrite.
		ResponseParser2.GetIntValue(response, "NumberOfPortalCALs", ref numberOfPortalCALs, ref response);

		return response;
	}

	public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
	{
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ReleasePortalLicenseKey", new[]
		{
			("PortalLicenseKey", ePortalLicenseKey as object)
		});
	}

	public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
	{
		// Sends the same PortalLicenseKey parameter as ReleasePortalLicenseKey; only the operation
		// name differs.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ReleasePortalCAL", new[]
		{
			("PortalLicenseKey", ePortalLicenseKey as object)
		});
	}

	public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
	{
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ActivatePortalLicenseKey", new[]
		{
			("PortalLicenseKey", ePortalLicenseKey as object)
		});
	}

	/// <summary>
	/// Activates multiple Portal License Keys.
	/// </summary>
	public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
	{
		// All keys go as one string under PortalLicenseKeys; any splitting of that string happens
		// in the service.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ActivatePortalCALs", new[]
		{
			("PortalLicenseKeys", ePortalLicenseKeys as object)
		});
	}

	#endregion

	#region Extensions

	public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
	{
		// Activation and validation send identical parameter sets, differing only in the operation
		// name, so a change to one list should usually be mirrored in the other.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ActivateExtensionLicense", new[]
		{
			("LicenseKey", eLicenseKey as object),
			("ExtensionName", extensionName),
			("ProductID", productID),
			("MajorVersion", majorVersion),
			("MinorVersion", minorVersion),
			("PublicKey", publicKey)
		});
	}

	public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
	{
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "ValidateExtensionLicense", new[]
		{
			("LicenseKey", eLicenseKey as object),
			("ExtensionName", extensionName),
			("ProductID", productID),
			("MajorVersion", majorVersion),
			("MinorVersion", minorVersion),
			("PublicKey", publicKey)
		});
	}

	#endregion

	#region License Settings Templates

	public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
	{
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "AddLicenseSettingsTemplate", new[]
		{
			("TemplateName", eTemplateName as object),
			("TemplateCategory", templateCategory),
			("LicenseInfoXml", licenseInfoXml)
		});
	}

	public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
	{
		// Same parameters as AddLicenseSettingsTemplate plus TemplateID, placed after
		// TemplateName.
		return ServiceInvoker.WebServiceMethod(instance, webServiceUrl, "UpdateLicenseSettingsTemplate", new[]
		{
			("TemplateName", eTemplateName as object),
			("TemplateID", templateID),
			("TemplateCategory", templateCategory),
			("LicenseInfoXml", licenseInfoXml)
		});
	}

	#endregion
}
