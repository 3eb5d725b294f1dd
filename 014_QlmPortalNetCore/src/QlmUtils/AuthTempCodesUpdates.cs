// Written for part 014: the two updates of a customer's temporary MFA code that 014's QlmMultiFactorAuthentication
// calls on the AuthTempCodes adapter and that the built adapter (CalneLio, QlmServer) does not hold: the code and its
// expiry (and, in the Ex form, the method and the encrypted key kept in Email) of the row that Insert made for the key
// and computer ID. The values go as parameters.
using CalneLio.AuthTempCodeDsTableAdapters;

namespace QlmUtils
{
    internal static class AuthTempCodesUpdates
    {
        public static int UpdateAuthCodeField(this AuthTempCodesTableAdapter adapter, string authCode, DateTime expiryDate, string activationKey, string computerID)
            => adapter.Execute("UPDATE AuthTempCodes SET AuthCode = ?, ExpiryDate = ? WHERE ActivationKey = ? AND ComputerID = ?", authCode, expiryDate, activationKey, computerID);

        public static int UpdateAuthCodeFieldEx(this AuthTempCodesTableAdapter adapter, string authCode, DateTime expiryDate, int authMethod, string encryptedKey, string activationKey, string computerID)
            => adapter.Execute("UPDATE AuthTempCodes SET AuthCode = ?, ExpiryDate = ?, AuthMethod = ?, Email = ? WHERE ActivationKey = ? AND ComputerID = ?", authCode, expiryDate, authMethod, encryptedKey, activationKey, computerID);
    }
}
