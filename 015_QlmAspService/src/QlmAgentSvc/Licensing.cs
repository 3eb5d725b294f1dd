// Written for the build: the agent's licence check (QlmAgent.testProductLicense) calls
// IsUtils.Licensing, which no part holds. It checks the product's own licence through QLM.Internal.LicenseCheck,
// from the keys stored on this computer; with none stored, or none that the check accepts, it refuses.
using System;
using QlmLicenseLib;

namespace IsUtils
{
	public static class Licensing
	{
		// the product's id, as the program set it in IsApp before the check
		public static string GetApplicationId()
		{
			return IsApp.ISGUIDP ?? string.Empty;
		}

		public static bool ValidateApplicationLicense(
			ref string strLicenseKey,
			string strAppId,
			ref string strComputerKey,
			ref ELicenseType eType,
			ref string strMessage)
		{
			try
			{
				QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck(false, true, false);
				bool needsActivation = false;
				string msg = string.Empty;
				bool valid = licenseCheck.ValidateQlmLicense(ref needsActivation, ref msg);
				strLicenseKey = licenseCheck.ActivationKey ?? string.Empty;
				strComputerKey = licenseCheck.ComputerKey ?? string.Empty;
				if (licenseCheck.IsEvaluation)
				{
					eType = ELicenseType.Evaluation;
				}
				strMessage = needsActivation ? string.Concat(msg, " (", strAppId, ")") : msg;
				return valid && !needsActivation;
			}
			catch (Exception ex)
			{
				strMessage = ex.Message;
				return false;
			}
		}
	}
}
