// QlmLicense.GetFingerprintForLogin, written from its caller (LicenseActivator of this part): a 32-bit fingerprint
// of a user's login (user id and password), the first four bytes of the SHA-256 of both. Behind the same
// professional-API check as the class's other public methods.
using System;
using System.Security.Cryptography;
using System.Text;

namespace QlmLicenseLib
{
	public partial class QlmLicense
	{
		public uint GetFingerprintForLogin(string userId, string password)
		{
			EnsureProfessionalApiAllowed(string.Empty);
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(userId + "\0" + password));
			return BitConverter.ToUInt32(hash, 0);
		}
	}
}
