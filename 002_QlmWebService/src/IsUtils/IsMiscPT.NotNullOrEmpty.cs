// Written for part 002: the member of IsUtils.IsMiscPT that QlmLicenseServiceRest.32.cs calls and no copy holds
// (a partial piece of the library's IsMiscPT, built from 006_QlmLicenseLib/src/PelreBex/IsMiscPT.cs).
namespace IsUtils;

public partial class IsMiscPT
{
	public static bool IsNotNullOrEmptyString(string value)
	{
		return !string.IsNullOrEmpty(value);
	}
}
