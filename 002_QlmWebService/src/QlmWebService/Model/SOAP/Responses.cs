/*
 * Response types that add no members of their own: each takes its whole shape from XmlResults,
 * XmlResult or XmlResponse. A change to one of those bases therefore changes every response
 * derived from it.
 */
namespace QlmWebService.Model.SOAP
{
	/// <summary>
	/// Derives from XmlResults rather than XmlResponse, which most types here use, so switching its
	/// base changes the shape it returns.
	/// </summary>
	public class PingResponse : XmlResults
	{
	}
	public class TestUrlResponse : XmlResult
	{
	}
	public class UpgradeDatabaseExResponse : XmlResponse
	{
	}
	public class IssueActivationKeyEx5Response : XmlResults
	{
	}
	public class ActivateExtensionLicenseResponse : XmlResult
	{
	}
	public class ActivateKeyByAuthorizationCodeResponse : XmlResponse
	{
	}
	public class ActivateKeyByAuthorizationCodeExResponse : XmlResponse
	{
	}
	public class ActivateKeyByAuthorizationCodeEx2Response : XmlResponse
	{
	}
	public class ActivateKeyByBasicAuthenticationResponse : XmlResponse
	{
	}
	public class ActivateKeyByEmailResponse : XmlResponse
	{
	}
	public class ActivateKeyByFieldResponse : XmlResponse
	{
	}
	public class ActivateKeyExResponse : XmlResponse
	{
	}
	public class ActivateKeyForUserResponse : XmlResponse
	{
	}
	public class ActivateKeyForUserExResponse : XmlResponse
	{
	}
	public class ActivateKeyForUserEx2Response : XmlResponse
	{
	}
	public class ActivateKeyForUserEx3Response : XmlResponse
	{
	}
	public class ActivateKeyForUserEx4Response : XmlResponse
	{
	}
	public class AddInstallResponse : XmlResponse
	{
	}
	public class AddLicenseSettingsTemplateResponse : XmlResponse
	{
	}
	public class AddOrganizationResponse : XmlResponse
	{
	}
	public class AddUserResponse : XmlResponse
	{
	}
	public class AddUserExResponse : XmlResponse
	{
	}
	public class AddUserEx2Response : XmlResponse
	{
	}
	public class AddUserEx3Response : XmlResponse
	{
	}
	public class AddUserEx4Response : XmlResponse
	{
	}
	public class AddUserEx5Response : XmlResponse
	{
	}
	public class AnalyticsAddInstallResponse : XmlResponse
	{
	}
	public class AnalyticsAddInstallExResponse : XmlResponse
	{
	}
	/// <summary>
	/// Unlike its neighbours, it has no base class and no members, so it carries none of the
	/// XmlResponse data.
	/// </summary>
	public class AnalyticsAddInstallHttpResponse
	{
	}
	public class AnalyticsDeleteInstallResponse : XmlResponse
	{
	}
	public class AnalyticsDeleteInstallsResponse : XmlResponse
	{
	}
}
