// Written for part 002: the members of IsUtils.IsMiscPT that QlmLicenseServiceRest.FieldReaders.cs and QlmLicenseService.WebHooks.cs call and no copy holds
// (a partial piece of the library's IsMiscPT, built from 006_QlmLicenseLib/src/IsUtils/IsMiscPT.cs).
namespace IsUtils;

public partial class IsMiscPT
{
	public static bool IsNotNullOrEmptyString(string value)
	{
		return !string.IsNullOrEmpty(value);
	}

	/// <summary>The exception's messages, inner exceptions included, as one line of the event log.</summary>
	public static string ConvertException(System.Exception ex)
	{
		var sb = new System.Text.StringBuilder();
		for (var e = ex; e != null; e = e.InnerException)
		{
			if (sb.Length > 0) sb.Append(" -> ");
			sb.Append(e.Message);
		}
		return sb.ToString();
	}

	/// <summary>The query string as the request already holds it, parsed (QlmLicenseService.WebHooks.cs).</summary>
	public static System.Collections.Specialized.NameValueCollection ConvertQueryStringToNvc(System.Collections.Specialized.NameValueCollection query)
	{
		return query;
	}
}
