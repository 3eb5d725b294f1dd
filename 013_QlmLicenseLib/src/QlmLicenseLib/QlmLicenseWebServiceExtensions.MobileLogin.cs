/*
 * Wraps license-server web service endpoints as extension methods on QlmLicense. Each method sends
 * a named query with name/value parameters through QueryWebServiceInternal and returns the
 * server's reply text. Methods that produce data parse that reply as XML, look up an element under
 * one or more accepted names, and write its text or parsed number into a ref parameter. Ref
 * outputs are written only when parsing and lookup succeed, so otherwise callers keep the value
 * they passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using QlmLicenseLib;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
	/// <summary>
	/// The ref array is replaced with a fresh copy of the "value" element texts only when
	/// TryGetElementValues succeeds. That call may also rewrite resultXmlText, and whatever text it
	/// leaves is what the method returns.
	/// </summary>
	public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
	{
		var resultXmlText = instance.QueryWebServiceInternal(webServiceUrl, "get/banned/email/providers");
		StringCollection providers = null;
		if (QlmLicenseWebServiceUtilities.TryGetElementValues(resultXmlText, "value", ref providers, ref resultXmlText))
		{
			bannedEmailProviders = new string[providers.Count];
			providers.CopyTo(bannedEmailProviders, 0);
		}
		var errorMessage = resultXmlText;
		return errorMessage;
	}

	/// <summary>
	/// Count lookup filtered by an eFilter string. The count element may be named "cnt" or "count",
	/// and an absent or non-numeric value leaves nonInstalledOrdersCount unchanged.
	/// </summary>
	public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
	{
		var resultXmlText = instance.QueryWebServiceInternal(webServiceUrl, "get/noninstalled/orders/count", new (string Name, object Value)[] { ("eFilter", eFilter) });
		// Both a successful parse and a non-null root are required before the count element is
		// searched for.
		if (QlmLicenseWebServiceUtilities.TryParseXmlText(resultXmlText, out var xmlRoot) && xmlRoot != null)
		{
			var countElement = QlmLicenseWebServiceUtilities.GetElementByName(xmlRoot, "cnt", "count");
			if (countElement != null && QlmLicenseWebServiceUtilities.TryParseInt(QlmLicenseWebServiceUtilities.GetElementText(countElement), out var countValue))
			{
				nonInstalledOrdersCount = countValue;
			}
		}
		var errorMessage = resultXmlText;
		return errorMessage;
	}

	/// <summary>
	/// The endpoint, parameter and element names all come from StringTable lookups. The query sends
	/// the license model and the date range, and the raw reply is returned whether or not a count
	/// was parsed.
	/// </summary>
	public static string GetNonInstalledOrdersCount(
		this QlmLicense instance,
		string webServiceUrl,
		int licenseModel,
		DateTime minDate,
		DateTime maxDate,
		ref int nonInstalledOrdersCount)
	{
		var resultXmlText = instance.QueryWebServiceInternal(
			webServiceUrl,
			StringTable.GetString(330178),
			(StringTable.GetString(330175), licenseModel),
			(StringTable.GetString(330154), minDate),
			(StringTable.GetString(330130), maxDate));
		if (QlmLicenseWebServiceUtilities.TryParseXmlText(resultXmlText, out var xmlRoot) && xmlRoot != null)
		{
			var countElement = QlmLicenseWebServiceUtilities.GetElementByName(xmlRoot, StringTable.GetString(330138), StringTable.GetString(329842));
			if (countElement != null && QlmLicenseWebServiceUtilities.TryParseInt(QlmLicenseWebServiceUtilities.GetElementText(countElement), out var countValue))
			{
				nonInstalledOrdersCount = countValue;
			}
		}
		var errorMessage = resultXmlText;
		return errorMessage;
	}

	public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
	{
		// The reply is returned without parsing, so the caller reads success or failure from the
		// text itself.
		var errorMessage = instance.QueryWebServiceInternal(
			webServiceUrl,
			"activation/key/checkout",
			("eActivationKey", eActivationKey),
			("computerID", computerID),
			("offlineExpiryDate", offlineExpiryDate));
		return errorMessage;
	}

	public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
	{
		var errorMessage = instance.QueryWebServiceInternal(
			webServiceUrl,
			"login",
			("eUserName", userName),
			("ePassword", ePassword));
		return errorMessage;
	}

	public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
	{
		// forceLogin is sent as a bool parameter alongside the credentials and device fields.
		var resultXmlText = instance.QueryWebServiceInternal(webServiceUrl, "mobile/app/login", ("eUserName", userName), ("ePassword", ePassword), ("deviceId", deviceId), ("deviceName", deviceName), ("forceLogin", forceLogin));
		if (QlmLicenseWebServiceUtilities.TryParseXmlText(resultXmlText, out var xmlRoot) && xmlRoot != null)
		{
			// The token is taken from an element found under any of four accepted names. If none
			// is present, sessionToken keeps its incoming value.
			var sessionElement = QlmLicenseWebServiceUtilities.GetElementByName(xmlRoot, "eSessionToken", "ESessionToken", "sessionToken", "ESessionKey");
			if (sessionElement != null)
			{
				sessionToken = QlmLicenseWebServiceUtilities.GetElementText(sessionElement);
			}
		}
		var errorMessage = resultXmlText;
		return errorMessage;
	}

	/// <summary>
	/// Sends the same credentials and device fields as MobileAppLogin but without forceLogin, and
	/// refreshes sessionToken by the same element lookup.
	/// </summary>
	public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
	{
		var resultXmlText = instance.QueryWebServiceInternal(webServiceUrl, "mobile/app/verify/session", ("eUserName", userName), ("ePassword", ePassword), ("deviceId", deviceId), ("deviceName", deviceName));
		if (QlmLicenseWebServiceUtilities.TryParseXmlText(resultXmlText, out var xmlRoot) && xmlRoot != null)
		{
			var sessionElement = QlmLicenseWebServiceUtilities.GetElementByName(xmlRoot, "eSessionToken", "ESessionToken", "sessionToken", "ESessionKey");
			if (sessionElement != null)
			{
				sessionToken = QlmLicenseWebServiceUtilities.GetElementText(sessionElement);
			}
		}
		var errorMessage = resultXmlText;
		return errorMessage;
	}

	public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
	{
		// The session token goes out under the plain name "sessionToken", unlike the prefixed
		// eUserName.
		var errorMessage = instance.QueryWebServiceInternal(webServiceUrl, "mobile/app/logout", ("eUserName", eUserName), ("deviceId", deviceId), ("sessionToken", sessionToken));
		return errorMessage;
	}

	/// <summary>
	/// Blocks the calling thread on the async POST through GetAwaiter().GetResult(), so exceptions
	/// surface directly rather than wrapped in an AggregateException.
	/// </summary>
	internal static string SubmitAndAwaitResult(QlmLicense instance, string webServiceUrl, string parameterValue, ref string resultXmlText)
	{
		var parameters = new Dictionary<string, object?> {
			{ StringTable.GetString(336384), parameterValue },
		};
		var responseText = instance.PostWebServiceRequestResultXmlTextAsync(webServiceUrl, StringTable.GetString(336395), parameters).GetAwaiter().GetResult();
		// A non-empty reply is split by NormalizeWebServiceResultXmlText into resultXmlText and
		// the text that is returned. An empty or null reply is returned as is, and resultXmlText
		// keeps its incoming value.
		if (!string.IsNullOrEmpty(responseText))
		{
			NormalizeWebServiceResultXmlText(responseText, out resultXmlText, out responseText);
		}
		return responseText;
	}
}
