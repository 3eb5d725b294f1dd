// Written for the build: the factory helpers that part 015's QlmDataConnection calls as
// QlmServerUtils.QlmServerUtils, and the activation-option decoder its CodeGenerator calls; none stands in any
// part. They create the built managers with the arguments given.
namespace QlmServerUtils
{
	public static class QlmServerUtils
	{
		public static IsQueriesMgr CreateQueriesMgr(QlmServerHelper.QlmContext qlmContext, string sqlDateQuote,
			string sqlDateFieldFormat, string sqlDateTimeFormat, string sqlDateValueFormat, string dbEngine)
		{
			return new IsQueriesMgr(qlmContext, sqlDateQuote, sqlDateFieldFormat, sqlDateTimeFormat, sqlDateValueFormat, dbEngine);
		}

		public static QlmOrganizationMgr CreateOrganizationMgr(QlmServerHelper.QlmContext qlmContext)
		{
			return new QlmOrganizationMgr(qlmContext);
		}

		// the credentials the profile logs on to its licence server with
		public static QlmLicenseLib.WebServiceCredentials GetCurrentWSCredentialsData(WebServiceProfile wsp)
		{
			return wsp == null ? null : wsp.WSCredentials;
		}

		// the licence's server activation option bits (CodeGenerator writes them with their text)
		public static ServerActivationOptions DecodeActivationOptions(int activationOptionsBits)
		{
			return (ServerActivationOptions)activationOptionsBits;
		}
	}

	// The server activation options as bits; no file names them, so their text is the number.
	[System.Flags]
	public enum ServerActivationOptions
	{
		None = 0
	}
}
