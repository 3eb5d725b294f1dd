/*
 * Holds an id, a holder and a token string.
 */
namespace QlmLicenseLib
{
	internal class LockRecord
	{
		public string Id, Holder, Token;

		public LockRecord (string id, string holder, string token)
		{
			Id = id;
			Holder = holder;
			Token = token;
		}
	}
}
