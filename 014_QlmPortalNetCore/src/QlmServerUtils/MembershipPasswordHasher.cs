using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography;

namespace QlmServerUtils
{
    /// <summary>
    /// Password hasher for migrating from Membership to Identity
    /// Handles SQL Membership format, Code Membership format, and .NET Core Identity format
    /// </summary>
    public class MembershipPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
    {
        // ASP.NET Core Identity hasher used for new passwords
        private readonly PasswordHasher<TUser> _identityHasher;

        // Current hash format markers
        private const string CODE_HASH_PREFIX = "MEMBERSHIP_V1:";
        private const string PASSWORD_RESET_PREFIX = "NEEDS_RESET:";
        private const string SQL_MEMBERSHIP_PREFIX = "$MEMBERSHIP$v1$";
        private const string CLEAR_PASSWORD_PREFIX = "$MEMBERSHIP$CLEAR$";
        private const string ENCRYPTED_CLEARTEXT_PREFIX = "$MEMBERSHIP$ENCRYPTED$";
        private const string UNKNOWN_LEGACY_FORMAT_PREFIX = "$MEMBERSHIP$UNKNOWN$";
        private const string MIGRATED_PREFIX = "$MIGRATED$";

        public MembershipPasswordHasher()
        {
            _identityHasher = new PasswordHasher<TUser>();
        }

        public string HashPassword(TUser user, string password)
        {
            // This method is called when CREATING/UPDATING users
            // Always use Identity format for new passwords
            return _identityHasher.HashPassword(user, password);
        }

        public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return PasswordVerificationResult.Failed;

            // Check if it's marked for password reset
            if (hashedPassword.StartsWith(PASSWORD_RESET_PREFIX))
                return PasswordVerificationResult.Failed;

            // Check if it uses our encrypted format (marked for reset)
            if (hashedPassword.StartsWith(ENCRYPTED_CLEARTEXT_PREFIX))
                return PasswordVerificationResult.Failed;

            // Check if it uses our unknown format (marked for reset)
            if (hashedPassword.StartsWith(UNKNOWN_LEGACY_FORMAT_PREFIX))
                return PasswordVerificationResult.Failed;

            // Check for clear text membership password (temporary migration state)
            if (hashedPassword.StartsWith(CLEAR_PASSWORD_PREFIX))
            {
                return VerifyClearTextPassword(hashedPassword, providedPassword);
            }

            // Check for SQL Membership format
            if (hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX))
            {
                return VerifySqlMembershipPassword(hashedPassword, providedPassword);
            }

            // Check for Code Membership format
            if (hashedPassword.StartsWith(CODE_HASH_PREFIX))
            {
                return VerifyCodeMembershipPassword(hashedPassword, providedPassword);
            }

            // Assume it's ASP.NET Core Identity format
            return _identityHasher.VerifyHashedPassword(user, hashedPassword, providedPassword);
        }

        private PasswordVerificationResult VerifyClearTextPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                string storedPassword = hashedPassword.Substring(CLEAR_PASSWORD_PREFIX.Length);

                if (string.Equals(storedPassword, providedPassword, StringComparison.Ordinal))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }

                return PasswordVerificationResult.Failed;
            }
            catch
            {
                return PasswordVerificationResult.Failed;
            }
        }

        private PasswordVerificationResult VerifySqlMembershipPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                string stripped = hashedPassword.Substring(SQL_MEMBERSHIP_PREFIX.Length);
                string[] parts = stripped.Split('$');

                if (parts.Length != 2)
                {
                    return PasswordVerificationResult.Failed;
                }

                string saltBase64 = parts[0];
                string storedHashBase64 = parts[1];

                if (VerifyPasswordHash(providedPassword, storedHashBase64, saltBase64))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }

                return PasswordVerificationResult.Failed;
            }
            catch
            {
                return PasswordVerificationResult.Failed;
            }
        }

        private PasswordVerificationResult VerifyCodeMembershipPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                // Strip "MEMBERSHIP_V1:" prefix and decode Base64
                byte[] data = Convert.FromBase64String(hashedPassword.Substring(CODE_HASH_PREFIX.Length));
                string concatenated = Encoding.UTF8.GetString(data);

                // Split at '|' to get hash and salt
                int pipeIndex = concatenated.IndexOf('|');
                if (pipeIndex < 0)
                {
                    return PasswordVerificationResult.Failed;
                }

                string storedHashBase64 = concatenated.Substring(0, pipeIndex);
                string saltBase64 = concatenated.Substring(pipeIndex + 1);

                if (VerifyPasswordHash(providedPassword, storedHashBase64, saltBase64))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }

                return PasswordVerificationResult.Failed;
            }
            catch
            {
                return PasswordVerificationResult.Failed;
            }
        }

        private bool VerifyPasswordHash(string password, string storedHashBase64, string saltBase64)
        {
            try
            {
                // Decode the stored hash and salt from Base64  
                byte[] storedHash = Convert.FromBase64String(storedHashBase64);
                byte[] saltBytes = Convert.FromBase64String(saltBase64);

                // Convert password to bytes using Unicode (same as Membership)  
                byte[] passwordBytes = Encoding.Unicode.GetBytes(password);

                // Combine salt bytes and password bytes (salt first, then password)  
                byte[] combinedBytes = new byte[saltBytes.Length + passwordBytes.Length];
                Buffer.BlockCopy(saltBytes, 0, combinedBytes, 0, saltBytes.Length);
                Buffer.BlockCopy(passwordBytes, 0, combinedBytes, saltBytes.Length, passwordBytes.Length);

                // Hash the combined bytes  
                byte[] computedHash = SHA1.HashData(combinedBytes);

                // Constant-time comparison of hash arrays  
                return CryptographicOperations.FixedTimeEquals(computedHash, storedHash);
            }
            catch
            {
                // If any conversion/decoding failed, return false  
                return false;
            }
        }

        /// <summary>
        /// Wraps a legacy Membership password hash with its salt for migration purposes.
        /// </summary>
        /// <param name="membershipPasswordHash">The Base64-encoded hash</param>
        /// <param name="passwordSalt">The Base64-encoded salt</param>
        /// <returns>A specially-formatted string that the hasher can later detect and verify against</returns>
        public static string WrapMembershipHash(string membershipPasswordHash, string passwordSalt)
        {
            return SQL_MEMBERSHIP_PREFIX + passwordSalt + "$" + membershipPasswordHash;
        }

        
        /// <returns>A value that VerifyHashedPassword recognizes as 'needs reset'</returns>
        public static string CreatePasswordResetMarker()
        {
            return PASSWORD_RESET_PREFIX;
        }


        #region Helper Methods

        /// <summary>
        /// Check if a hash is in password reset format
        /// </summary>
        public static bool NeedsPasswordReset(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return false;

            return hashedPassword.StartsWith(PASSWORD_RESET_PREFIX) ||
                   hashedPassword.StartsWith(ENCRYPTED_CLEARTEXT_PREFIX) ||
                   hashedPassword.StartsWith(UNKNOWN_LEGACY_FORMAT_PREFIX);
        }

        /// <summary>
        /// Check if a hash is in Membership format (SQL, Code or clear text)
        /// </summary>
        public static bool IsMembershipFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return false;

            return hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX) ||
                   hashedPassword.StartsWith(CODE_HASH_PREFIX) ||
                   hashedPassword.StartsWith(CLEAR_PASSWORD_PREFIX);
        }

        /// <summary>
        /// Check if a hash is in Identity format 
        /// </summary>
        public static bool IsIdentityFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return false;

            return !(hashedPassword.StartsWith(CODE_HASH_PREFIX) ||
                     hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX) ||
                     hashedPassword.StartsWith(CLEAR_PASSWORD_PREFIX));
        }

        /// <summary>
        /// Verifies a provided security answer against a stored answer, honoring
        /// the salted hash format, the wrapped v1 format and the plaintext format.
        /// </summary>
        /// <param name="storedAnswer">Value read from the SecurityAnswer column</param>
        /// <param name="providedAnswer">Answer supplied by the user</param>
        /// <returns>True when the supplied answer matches; false otherwise, including on any error</returns>
        public static bool VerifySecurityAnswer(string storedAnswer, string providedAnswer)
        {
            if (string.IsNullOrEmpty(storedAnswer) || string.IsNullOrEmpty(providedAnswer))
                return false;

            // Salted hash format
            if (storedAnswer.StartsWith("$MEMBERSHIP$ANSWER$pbkdf2$"))
                return VerifySecurityAnswerHash(storedAnswer, providedAnswer);

            // Wrapped "v1" format
            if (storedAnswer.StartsWith("$MEMBERSHIP$ANSWER$v1$"))
            {
                string[] parts = storedAnswer.Substring("$MEMBERSHIP$ANSWER$v1$".Length).Split('$');
                if (parts.Length != 2)
                    return false;
                return VerifySecurityAnswerHash("$MEMBERSHIP$ANSWER$pbkdf2$" + parts[0] + "|" + parts[1], providedAnswer);
            }

            // Plaintext answer
            return string.Equals(storedAnswer.Trim(), providedAnswer.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        // Salted SHA-1 verifier for the security answer.
        // Format: "$MEMBERSHIP$ANSWER$pbkdf2$<saltBase64>|<hashBase64>"
        private static bool VerifySecurityAnswerHash(string storedAnswer, string providedAnswer)
        {
            try
            {
                string stripped = storedAnswer.Substring("$MEMBERSHIP$ANSWER$pbkdf2$".Length);
                string[] parts = stripped.Split('|');

                if (parts.Length != 2)
                    return false;

                string saltBase64 = parts[0];
                string storedHashBase64 = parts[1];

                byte[] saltBytes = Convert.FromBase64String(saltBase64);
                byte[] answerBytes = Encoding.Unicode.GetBytes(providedAnswer.ToLowerInvariant());

                byte[] combinedBytes = new byte[saltBytes.Length + answerBytes.Length];
                Buffer.BlockCopy(saltBytes, 0, combinedBytes, 0, saltBytes.Length);
                Buffer.BlockCopy(answerBytes, 0, combinedBytes, saltBytes.Length, answerBytes.Length);

                byte[] computedHash = SHA1.HashData(combinedBytes);
                byte[] storedHash = Convert.FromBase64String(storedHashBase64);

                return CryptographicOperations.FixedTimeEquals(computedHash, storedHash);
            }
            catch
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Wraps a legacy Membership SecurityAnswer hash with its salt for storage in the
        /// SecurityAnswer column.
        /// </summary>
        public static string WrapSecurityAnswer(string membershipAnswerHash, string passwordSalt)
        {
            return "$MEMBERSHIP$ANSWER$v1$" + passwordSalt + "$" + membershipAnswerHash;
        }

        /// <summary>
        /// Recognizes the hashed formats the SecurityAnswer column may hold:
        /// $MEMBERSHIP$ANSWER$v1$ and the salted hash format.
        /// (true = hashed, false = plaintext)
        /// </summary>
        public static bool IsHashedSecurityAnswer(string securityAnswer)
        {
            if (string.IsNullOrEmpty(securityAnswer))
                return false;

            return securityAnswer.StartsWith("$MEMBERSHIP$ANSWER$v1$") ||
                   securityAnswer.StartsWith("$MEMBERSHIP$ANSWER$pbkdf2$");
        }

        /// <summary>
        /// Replaces the user's Identity user name with the external id derived
        /// from the user's membership_utn UniqueID
        /// </summary>
        public static async Task<bool> InvalidateOldMembershipPasswordAsync(string connectionString, string username)
        {
            if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(username))
                return false;

            try
            {
                string connectString = ZallaTra.ZallaTraFactory.StripProviderFromConnectionString(connectionString);

                await using var conn = new SqlConnection(connectString);
                await conn.OpenAsync();

                // First, get the user's UTN (UniqueID)
                const string selectCmd = @"
                SELECT UniqueID
                FROM membership_utn 
                WHERE LoginName = @username
                AND ApplicationName = 'QlmLicenseLib'";

                Guid? applicationId = null;

                await using (var cmd = new SqlCommand(selectCmd, conn))
                {
                    cmd.Parameters.AddWithValue("@username", username);

                    var result = await cmd.ExecuteScalarAsync();
                    if (result != null && result != DBNull.Value)
                    {
                        applicationId = (Guid)result;
                    }
                }

                if (applicationId == null)
                    return false;

                Guid utn = (Guid)applicationId;
                Guid xtn = GenerateExternalId(utn);

                // Update Identity user to use the XTN
                const string updateCmd = @"
                UPDATE membership_user 
                SET UserName = @xtn 
                WHERE UserName = @username";

                await using (var cmd = new SqlCommand(updateCmd, conn))
                {
                    cmd.Parameters.AddWithValue("@username", utn);
                    cmd.Parameters.AddWithValue("@xtn", xtn);
                    await cmd.ExecuteNonQueryAsync();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Generate external ID deterministically from UUID
        /// 
        /// Example: 
        ///   UUID: "48febd69-e419-428d-9bfa-2e4e7e8616ce"
        ///   XTN:  "48febd69-e419-428d-9bfa-2e4e7e8616cf"
        ///   
        /// XTN is UUID with last character incremented by 1
        /// </summary>
        private static Guid GenerateExternalId(Guid guid)
        {
            var data = guid.ToString().ToUpperInvariant();
            var lastChar = data[^1];

            // Increment the last character and roll over if necessary.
            // Valid characters for the last place include 0-9 and A-F
            int index = lastChar >= '0' && lastChar <= '9' ? lastChar - '0' : lastChar - 'A' + 10;
            index = (index + 1) % 16;
            char x_char = (char)(index < 10 ? '0' + index : 'A' + index - 10);

            return Guid.Parse(data[..^1] + x_char);
        }
    }
}
