using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Dal;

namespace QlmServerUtils
{
    /// <summary>
    /// Password hasher that supports both ASP.NET Membership (legacy) and ASP.NET Core Identity password hashing
    /// This allows migrating users from Membership to Identity without requiring password resets
    /// </summary>
    public class MembershipPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
    {
        private readonly PasswordHasher<TUser> _identityHasher;

        // Prefix to identify hash formats
        private const string MEMBERSHIP_PREFIX = "MEMBERSHIP_V1:";
        private const string NEEDS_RESET_PREFIX = "NEEDS_RESET:";
        private const string LEGACY_FORMAT_PREFIX = "$MEMBERSHIP$v1$";  // Base64 salt$base64 hash format
        private const string LEGACY_CLEAR_PREFIX = "$MEMBERSHIP$CLEAR$"; // Plaintext password (legacy)
        private const string ENCRYPTED_PREFIX = "$MEMBERSHIP$ENCRYPTED$"; // Encrypted password (force reset)
        private const string UNKNOWN_FORMAT_PREFIX = "$MEMBERSHIP$UNKNOWN$"; // Unknown format (force reset)
        private const string MIGRATED_MARKER = "$MIGRATED$";

        public MembershipPasswordHasher()
        {
            _identityHasher = new PasswordHasher<TUser>(null);
        }

        /// <summary>
        /// Hash a password using ASP.NET Core Identity's default hasher
        /// </summary>
        public string HashPassword(TUser user, string password)
        {
            return _identityHasher.HashPassword(user, password);
        }

        /// <summary>
        /// Verify a hashed password, supporting both Membership and Identity formats
        /// </summary>
        public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return PasswordVerificationResult.Failed;

            // Check if this is a marked-for-reset password
            if (hashedPassword.StartsWith(NEEDS_RESET_PREFIX))
            {
                // Force reset - user needs to set a new password
                return PasswordVerificationResult.Failed;
            }

            // Check if this is a password that couldn't be decrypted (force reset)
            if (hashedPassword.StartsWith(ENCRYPTED_PREFIX) || hashedPassword.StartsWith(UNKNOWN_FORMAT_PREFIX))
            {
                // Force password reset - encrypted or unknown format
                return PasswordVerificationResult.Failed;
            }

            // Check if it's a clear text password (legacy Membership fallback)
            if (hashedPassword.StartsWith(LEGACY_CLEAR_PREFIX))
            {
                return VerifyClearTextPassword(hashedPassword, providedPassword);
            }

            // Check if it's a v1 legacy Membership format (has $ delimiters, base64 encoded)
            if (hashedPassword.StartsWith(LEGACY_FORMAT_PREFIX))
            {
                return VerifyLegacyV1(hashedPassword, providedPassword);
            }

            // Check if it's MEMBERSHIP_V1 format
            if (hashedPassword.StartsWith(MEMBERSHIP_PREFIX))
            {
                return VerifyMembershipV1(hashedPassword, providedPassword);
            }

            // Otherwise, treat it as a modern Identity hash
            return _identityHasher.VerifyHashedPassword(user, hashedPassword, providedPassword);
        }

        private PasswordVerificationResult VerifyClearTextPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                string clearPassword = hashedPassword.Substring(LEGACY_CLEAR_PREFIX.Length);
                if (string.Equals(clearPassword, providedPassword, StringComparison.Ordinal))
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

        private PasswordVerificationResult VerifyLegacyV1(string hashedPassword, string providedPassword)
        {
            try
            {
                string[] parts = hashedPassword.Substring(LEGACY_FORMAT_PREFIX.Length).Split('$');
                if (parts.Length != 2)
                    return PasswordVerificationResult.Failed;

                string saltBase64 = parts[0];
                string expectedHashBase64 = parts[1];

                if (VerifyEncodedPassword(providedPassword, expectedHashBase64, saltBase64))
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

        private PasswordVerificationResult VerifyMembershipV1(string hashedPassword, string providedPassword)
        {
            try
            {
                byte[] combined = Convert.FromBase64String(hashedPassword.Substring(MEMBERSHIP_PREFIX.Length));
                string decoded = Encoding.UTF8.GetString(combined);

                // Decoded value is stored as hash|salt
                int separatorIndex = decoded.IndexOf('|');
                if (separatorIndex < 0)
                    return PasswordVerificationResult.Failed;

                string expectedHashBase64 = decoded.Substring(0, separatorIndex);
                string saltBase64 = decoded.Substring(separatorIndex + 1);
                if (VerifyEncodedPassword(providedPassword, expectedHashBase64, saltBase64))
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

        /// <summary>
        /// Verify password against encoded hash using constant-time comparison
        /// </summary>
        private bool VerifyEncodedPassword(string password, string expectedHashBase64, string saltBase64)
        {
            try
            {
                byte[] salt = Convert.FromBase64String(saltBase64);
                byte[] expectedHash = Convert.FromBase64String(expectedHashBase64);
                byte[] passwordBytes = Encoding.Unicode.GetBytes(password);

                byte[] saltAndPassword = new byte[salt.Length + passwordBytes.Length];
                Buffer.BlockCopy(salt, 0, saltAndPassword, 0, salt.Length);
                Buffer.BlockCopy(passwordBytes, 0, saltAndPassword, salt.Length, passwordBytes.Length);

                byte[] computedHash = SHA1.HashData(saltAndPassword);
                return CryptographicOperations.FixedTimeEquals(computedHash, expectedHash);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save a password hash in Membership-compatible format
        /// </summary>
        public static string WrapMembershipHash(string membershipPasswordHash, string passwordSalt)
        {
            // Membership format is already salt$hash, so just wrap it
            // This is for compatibility if needed
            return $"{LEGACY_FORMAT_PREFIX}{passwordSalt}${membershipPasswordHash}";
        }

        /// <summary>
        /// Create a password reset marker for encrypted or unknown passwords
        /// This prevents login until user sets new password via proper reset flow
        /// </summary>
        public static string CreatePasswordResetMarker()
        {
            return "$MEMBERSHIP$ENCRYPTED$RESET_REQUIRED";
        }

        /// <summary>
        /// Check if a password hash requires reset (Membership-style)
        /// </summary>
        public static bool NeedsPasswordReset(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return false;

            return hashedPassword.StartsWith($"{NEEDS_RESET_PREFIX}") ||
                   hashedPassword.StartsWith($"{ENCRYPTED_PREFIX}") ||
                   hashedPassword.StartsWith($"{UNKNOWN_FORMAT_PREFIX}");
        }

        /// <summary>
        /// Check if a password hash is in Membership v1 format (not wrapped)
        /// </summary>
        public static bool IsMembershipFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return false;

            return hashedPassword.StartsWith(MEMBERSHIP_PREFIX) ||
                   hashedPassword.StartsWith(LEGACY_FORMAT_PREFIX) ||
                   hashedPassword.StartsWith(LEGACY_CLEAR_PREFIX);
        }

        /// <summary>
        /// Check if a password hash is in Identity format (not Membership)
        /// </summary>
        public static bool IsIdentityFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
                return false;

            return !hashedPassword.StartsWith(MEMBERSHIP_PREFIX) &&
                   !hashedPassword.StartsWith(NEEDS_RESET_PREFIX) &&
                   !hashedPassword.StartsWith("$MEMBERSHIP$");
        }

        /// <summary>
        /// Verify a security answer (Membership-compatible)
        /// Supports both hashed (Membership v1) and plaintext formats
        /// </summary>
        public static bool VerifySecurityAnswer(string storedAnswer, string providedAnswer)
        {
            if (string.IsNullOrEmpty(storedAnswer) || string.IsNullOrEmpty(providedAnswer))
                return false;

            // Check if it's hashed format
            if (storedAnswer.StartsWith(LEGACY_FORMAT_PREFIX))
            {
                // Hashed format - verify using Membership algorithm
                return VerifyPasswordLegacyV1(storedAnswer, providedAnswer);
            }
            else if (storedAnswer.StartsWith(LEGACY_CLEAR_PREFIX))
            {
                // Legacy format with clear prefix (force reset scenario)
                return string.Equals(storedAnswer.Substring(LEGACY_CLEAR_PREFIX.Length), providedAnswer,
                    StringComparison.OrdinalIgnoreCase);
            }
            else 
            {
                // Plaintext format (legacy but plaintext)
                return string.Equals(storedAnswer.Trim(), providedAnswer.Trim(),
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Verify password using Membership v1 algorithm (internal version)
        /// </summary>
        private static bool VerifyPasswordLegacyV1(string hashedPassword, string providedPassword)
        {
            try
            {
                string[] parts = hashedPassword.Substring(LEGACY_FORMAT_PREFIX.Length).Split('$');
                if (parts.Length != 2)
                    return false;

                string saltBase64 = parts[0];
                string expectedHashBase64 = parts[1];

                byte[] salt = Convert.FromBase64String(saltBase64);
                byte[] expectedHash = Convert.FromBase64String(expectedHashBase64);

                // Membership uses EncodePassword: salt + converted password (lowercase for answers)
                byte[] passwordBytes = Encoding.Unicode.GetBytes(providedPassword.ToLowerInvariant());
                byte[] saltAndPassword = new byte[salt.Length + passwordBytes.Length];

                Buffer.BlockCopy(salt, 0, saltAndPassword, 0, salt.Length);
                Buffer.BlockCopy(passwordBytes, 0, saltAndPassword, salt.Length, passwordBytes.Length);

                byte[] computedHash = SHA1.HashData(saltAndPassword);

                return CryptographicOperations.FixedTimeEquals(computedHash, expectedHash);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save security answer in Membership-compatible hashed format
        /// </summary>
        public static string WrapSecurityAnswer(string membershipAnswerHash, string passwordSalt)
        {
            // Membership format is already salt$hash
            return $"{LEGACY_FORMAT_PREFIX}{passwordSalt}${membershipAnswerHash}";
        }

        /// <summary>
        /// Check if a security answer is in hashed format
        /// </summary>
        public static bool IsHashedSecurityAnswer(string securityAnswer)
        {
            if (string.IsNullOrEmpty(securityAnswer))
                return false;

            return securityAnswer.StartsWith(LEGACY_FORMAT_PREFIX) ||
                   securityAnswer.StartsWith(LEGACY_CLEAR_PREFIX);
        }

        /// <summary>
        /// Invalidate old Membership password by moving the aspnet_Membership row to a modified UserId
        /// This detaches the old password from the user while keeping the row
        /// </summary>
        public static async Task<bool> InvalidateOldMembershipPasswordAsync(string connectionString, string username)
        {
            if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(username))
                return false;

            try
            {
                // Strip Provider= parameter from connection string
                string cleanedConnectionString = Dal.ZallaTraFactory.StripProviderFromConnectionString(connectionString);

                await using var connection = new SqlConnection(cleanedConnectionString);
                await connection.OpenAsync();

                // Get the old UserId from Membership
                Guid oldMembershipUserId;
                await using (var cmd = new SqlCommand(
                    "SELECT UserId FROM aspnet_Users WHERE UserName = @username", connection))
                {
                    cmd.Parameters.AddWithValue("@username", username);
                    var result = await cmd.ExecuteScalarAsync();
                    if (result == null || result == DBNull.Value)
                        return false;

                    oldMembershipUserId = (Guid)result;
                }

                // Generate a new "invalidated" UserId by incrementing the last hex digit
                Guid invalidatedUserId = Invalidatedify(oldMembershipUserId);

                // Temporarily disable foreign keys for the migration operation
              await using (var cmd = new SqlCommand(@"
                    ALTER TABLE aspnet_Membership NOCHECK CONSTRAINT ALL;

                    UPDATE aspnet_Membership
                    SET    UserId = @newId
                    WHERE  UserId = @oldId;

                    ALTER TABLE aspnet_Membership WITH NOCHECK CHECK CONSTRAINT ALL;", connection))
                {
                    cmd.Parameters.AddWithValue("@oldId", oldMembershipUserId);
                    cmd.Parameters.AddWithValue("@newId", invalidatedUserId);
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
        /// Invalidatedify a Guid by incrementing its last hex digit
        /// Guid format: 8-4-4-4-12 (32 hex characters total)
        /// </summary>
        private static Guid Invalidatedify(Guid original)
        {
            string guidStr = original.ToString().ToUpperInvariant();

            // Get last character and increment (with wraparound)
            char lastChar = guidStr[guidStr.Length - 1];
            int lastValue = lastChar >= '0' && lastChar <= '9'
                ? lastChar - '0'
                : lastChar - 'A' + 10;
            lastValue = (lastValue + 1) % 16;
            char newLastChar = lastValue < 10
                ? (char)('0' + lastValue)
                : (char)('A' + lastValue - 10);

            // Replace the last character with the incremented one
            return Guid.Parse(guidStr.Substring(0, 35) + newLastChar.ToString());
        }
    }
}
