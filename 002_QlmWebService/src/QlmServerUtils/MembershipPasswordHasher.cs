using System;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;

namespace QlmServerUtils
{
    /// <summary>
    /// Password hasher that can verify ASP.NET Membership passwords (SHA1-based) 
    /// while supporting new ASP.NET Core Identity passwords (PBKDF2-based)
    /// </summary>
    public class MembershipPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
    {
        private readonly PasswordHasher<TUser> _identityHasher;

        // Prefix for Membership passwords (SHA1 or NoPassword)
        private const string MEMBERSHIP_PREFIX = "MEMBERSHIP_V1:";

        /// <summary>
        /// Special marker for passwords that need to be reset (old 3DES encrypted passwords)
        /// These will always fail verification, forcing a password reset
        /// </summary>
        private const string RESET_REQUIRED_MARKER = "NEEDS_RESET:";

        // SQL Membership format prefix: $MEMBERSHIP$v1$<base64 salt>$<base64 hash>
        private const string SQL_MEMBERSHIP_PREFIX = "$MEMBERSHIP$v1$";
        
        // Clear text password prefix for post-migration passwords (stored until user logs in)
        private const string CLEAR_TEXT_PREFIX = "$MEMBERSHIP$CLEAR$";

        /// <summary>
        /// Placeholder for encrypted passwords that cannot be decrypted
        /// </summary>
        private const string ENCRYPTED_PLACEHOLDER = "$MEMBERSHIP$ENCRYPTED$";

        // Marker for passwords that couldn't be processed during migration
        private const string UNKNOWN_HASH_ALGO_MARKER = "$MEMBERSHIP$UNKNOWN$";

        /// <summary>
        /// Migration marker that prefixes security answers migrated from Membership
        /// </summary>
        private const string MIGRATION_MARKER = "$MIGRATED$";

        public MembershipPasswordHasher()
        {
            // Use the default PasswordHasher with default options
            _identityHasher = new PasswordHasher<TUser>();
        }

        /// <summary>
        /// Hash a password - always uses ASP.NET Core Identity format (PBKDF2)
        /// </summary>
        public string HashPassword(TUser user, string password)
        {
            return _identityHasher.HashPassword(user, password);
        }

        /// <summary>
        /// Verify a password against a stored hash.
        /// Supports the following formats:
        /// 
        /// SQL Membership formats (ASP.NET Membership provider):
        /// 1. $MEMBERSHIP$v1$ - SQL Membership with SHA1
        ///    Format: $MEMBERSHIP$v1${base64SaltBytes}${base64HashBytes}
        /// 2. MEMBERSHIP_V1: - Custom membership format (SHA1)
        ///    Format: MEMBERSHIP_V1:{base64Combined} where combined = UTF-8 of {base64Hash}|{base64Salt}
        ///
        /// ASP.NET Identity format:
        /// 3. AQAAAA... (PBKDF2) - ASP.NET Core Identity default format
        /// </summary>
        public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
        {
            // Empty passwords should always be rejected
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return PasswordVerificationResult.Failed;
            }

            // Check for reset-required marker (fail verification, user must use password reset)
            if (hashedPassword.StartsWith(RESET_REQUIRED_MARKER))
            {
                // Password needs to be reset - always reject login attempts
                return PasswordVerificationResult.Failed;
            }

            // Check for encrypted placeholder (cannot decrypt, reject)
            if (hashedPassword.StartsWith(ENCRYPTED_PLACEHOLDER))
            {
                return PasswordVerificationResult.Failed;
            }

            // Check for unknown hash algorithm marker (cannot determine hash algorithm at migration time)
            if (hashedPassword.StartsWith(UNKNOWN_HASH_ALGO_MARKER))
            {
                // Password hash algorithm was unknown during migration
                // Cannot verify - user should reset password
                return PasswordVerificationResult.Failed;
            }

            // Check for clear text password prefix (post-migration, cleared on first login)
            if (hashedPassword.StartsWith(CLEAR_TEXT_PREFIX))
            {
                return VerifyClearTextPassword(hashedPassword, providedPassword);
            }

            // Check for SQL Membership format (original migrated format)
            if (hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX))
            {
                return VerifySqlMembershipPassword(hashedPassword, providedPassword);
            }

            // Check for custom Membership V1 format (MEMBERSHIP_V1: prefix)
            if (hashedPassword.StartsWith(MEMBERSHIP_PREFIX))
            {
                return VerifyCodeMembershipPassword(hashedPassword, providedPassword);
            }

            // Otherwise, verify using Identity's PBKDF2 verification; a value it cannot decode fails
            try
            {
                return _identityHasher.VerifyHashedPassword(user, hashedPassword, providedPassword);
            }
            catch (FormatException)
            {
                return PasswordVerificationResult.Failed;
            }
        }

        /// <summary>
        /// Verify a clear text password stored from deferred migration
        /// Format: $MEMBERSHIP$CLEAR${plainTextPassword}
        /// </summary>
        private PasswordVerificationResult VerifyClearTextPassword(
            string hashedPassword, 
            string providedPassword)
        {
            try
            {
                // Extract the stored password after the prefix
                string storedPassword = hashedPassword.Substring(CLEAR_TEXT_PREFIX.Length);
                
                // Compare passwords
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

        /// <summary>
        /// Verify a password against SQL Membership format (for migrated Membership passwords)
        /// Format: $MEMBERSHIP$v1${base64SaltBytes}${base64HashBytes}
        /// </summary>
        private PasswordVerificationResult VerifySqlMembershipPassword(
            string hashedPassword, 
            string providedPassword)
        {
            try
            {
                // Parse the hash string (remove prefix)
                string remainder = hashedPassword.Substring(SQL_MEMBERSHIP_PREFIX.Length);
                string[] parts = remainder.Split('$');

                if (parts.Length != 2)
                {
                    return PasswordVerificationResult.Failed;
                }

                string storedSaltBase64 = parts[0];
                string storedHashBase64 = parts[1];

                // Verify with SHA1 algorithm
                if (VerifyWithSha1Algorithm(providedPassword, storedHashBase64, storedSaltBase64))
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
        /// Verify a password against custom Membership V1 format using SHA1
        /// Format: MEMBERSHIP_V1:{base64Combined} where combined = UTF-8 of {base64Hash}|{base64Salt}
        /// </summary>
        private PasswordVerificationResult VerifyCodeMembershipPassword(
            string hashedPassword, 
            string providedPassword)
        {
            try
            {
                // Remove prefix
                string base64Combined = hashedPassword.Substring(MEMBERSHIP_PREFIX.Length);
                
                // Decode the combined string
                byte[] combined = Convert.FromBase64String(base64Combined);
                string decoded = Encoding.UTF8.GetString(combined);
                
                // Parse stored_hash|salt format
                int pipeIndex = decoded.IndexOf('|');
                if (pipeIndex < 0)
                {
                    return PasswordVerificationResult.Failed;
                }
                
                string storedHashBase64 = decoded.Substring(0, pipeIndex);
                string storedSaltBase64 = decoded.Substring(pipeIndex + 1);
                
                // Verify with SHA1 algorithm
                if (VerifyWithSha1Algorithm(providedPassword, storedHashBase64, storedSaltBase64))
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
        /// Verify password using SHA1 algorithm with UTF-16LE encoding (matches .NET Membership)
        /// Algorithm: SHA1(salt_bytes + UTF16LE(password))
        /// - Salt bytes decoded from Base64
        /// - Password encoded as UTF-16LE
        /// - Salt is prepended to password bytes (not appended)
        /// </summary>
        private bool VerifyWithSha1Algorithm(string password, string storedHashBase64, string saltBase64)
        {
            try
            {
                // Decode salt from Base64
                byte[] saltBytes = Convert.FromBase64String(saltBase64);
                
                // Encode password as UTF-16LE (matches .NET Membership)
                byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
                
                // Combine salt + password bytes (salt first, then UTF-16LE password)
                byte[] combined = new byte[saltBytes.Length + passwordBytes.Length];
                Buffer.BlockCopy(saltBytes, 0, combined, 0, saltBytes.Length);
                Buffer.BlockCopy(passwordBytes, 0, combined, saltBytes.Length, passwordBytes.Length);
                
                // Hash with SHA1
                byte[] computedHash = SHA1.HashData(combined);
                
                // Decode the stored hash
                byte[] storedHash = Convert.FromBase64String(storedHashBase64);
                
                // Compare bytes (constant-time comparison)
                return CryptographicOperations.FixedTimeEquals(computedHash, storedHash);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Wrap a SQL Membership password hash in SQL Membership format
        /// Output: $MEMBERSHIP$v1${base64SaltBytes}${base64HashBytes}
        /// </summary>
        public static string WrapMembershipHash(string membershipPasswordHash, string passwordSalt)
        {
            // Simply prepend the prefix with $ delimiters
            // passwordSalt is the raw Base64 string from the database
            // membershipPasswordHash is the raw Base64 string from the database
            return $"$MEMBERSHIP$v1${passwordSalt}${membershipPasswordHash}";
        }

        /// <summary>
        /// Create a password marker that indicates the password needs to be reset
        /// All login attempts will fail, forcing user to use password reset mechanism
        /// </summary>
        public static string CreatePasswordResetMarker()
        {
            return RESET_REQUIRED_MARKER;
        }

        /// <summary>
        /// Check if a password hash needs to be reset or migrated
        /// (reset marker, clear text or SQL Membership format).
        /// </summary>
        public static bool NeedsPasswordReset(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return false;
            }

            return hashedPassword.StartsWith(RESET_REQUIRED_MARKER)
                || hashedPassword.StartsWith(CLEAR_TEXT_PREFIX)
                || hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX);
        }

        /// <summary>
        /// Check if a password hash is in Membership format (SQL Membership or custom Membership)
        /// </summary>
        public static bool IsMembershipFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return false;
            }

            return hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX) || 
                   hashedPassword.StartsWith(CLEAR_TEXT_PREFIX) ||
                   hashedPassword.StartsWith(MEMBERSHIP_PREFIX);
        }

        /// <summary>
        /// Check if a password hash is in ASP.NET Core Identity format
        /// </summary>
        public static bool IsIdentityFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return false;
            }

            // Anything not in a membership format is treated as Identity format
            return !hashedPassword.StartsWith(CLEAR_TEXT_PREFIX) &&
                   !hashedPassword.StartsWith(SQL_MEMBERSHIP_PREFIX) &&
                   !hashedPassword.StartsWith(MEMBERSHIP_PREFIX);
        }

        /// <summary>
        /// Verify a security answer - supports both plaintext (legacy) and hashed (new) formats.
        /// Used for password reset verification.
        /// </summary>
        /// <param name="storedAnswer">The stored security answer (either plaintext or hashed)</param>
        /// <param name="providedAnswer">The answer provided by the user</param>
        /// <returns>True if the answer matches, false otherwise</returns>
        public static bool VerifySecurityAnswer(string storedAnswer, string providedAnswer)
        {
            if (string.IsNullOrEmpty(storedAnswer) || string.IsNullOrEmpty(providedAnswer))
            {
                return false;
            }

            // Check if stored answer is hashed (has $HASHED$v1$ prefix)
            if (storedAnswer.StartsWith("$HASHED$v1$"))
            {
                return VerifyHashedSecurityAnswer(storedAnswer, providedAnswer);
            }
            
            // Check if stored answer is migrated from membership (has $MIGRATED$ marker prefix)
            if (storedAnswer.StartsWith(MIGRATION_MARKER))
            {
                string plaintextAnswer = storedAnswer.Substring(MIGRATION_MARKER.Length);
                return string.Equals(plaintextAnswer.Trim(), providedAnswer.Trim(), StringComparison.OrdinalIgnoreCase);
            }
            
            // Legacy plaintext comparison (case-insensitive, matching original .NET Membership behavior)
            return string.Equals(storedAnswer.Trim(), providedAnswer.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Verify a hashed security answer using SHA1
        /// Format: $HASHED$v1${base64Salt}${base64Hash}
        /// </summary>
        private static bool VerifyHashedSecurityAnswer(string storedAnswer, string providedAnswer)
        {
            try
            {
                // Parse: $HASHED$v1${base64Salt}${base64Hash}
                string remainder = storedAnswer.Substring("$HASHED$v1$".Length); // Remove $HASHED$v1$
                string[] parts = remainder.Split('$');
                
                if (parts.Length != 2)
                {
                    return false;
                }
                
                string saltBase64 = parts[0];
                string hashBase64 = parts[1];
                
                byte[] storedSaltBytes = Convert.FromBase64String(saltBase64);
                byte[] storedHashBytes = Convert.FromBase64String(hashBase64);
                byte[] providedAnswerBytes = Encoding.Unicode.GetBytes(providedAnswer.Trim().ToLowerInvariant());
                
                // Combine salt + answer
                byte[] combined = new byte[storedSaltBytes.Length + providedAnswerBytes.Length];
                Buffer.BlockCopy(storedSaltBytes, 0, combined, 0, storedSaltBytes.Length);
                Buffer.BlockCopy(providedAnswerBytes, 0, combined, storedSaltBytes.Length, providedAnswerBytes.Length);
                
                // Hash with SHA1
                byte[] computedHashBytes = SHA1.HashData(combined);
                
                // Constant-time comparison
                return CryptographicOperations.FixedTimeEquals(computedHashBytes, storedHashBytes);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Wrap a hashed security answer for storage with proper format.
        /// Output: $HASHED$v1${base64Salt}${base64Hash}
        /// </summary>
        public static string WrapSecurityAnswer(string membershipAnswerHash, string passwordSalt)
        {
            return $"$HASHED$v1${passwordSalt}${membershipAnswerHash}";
        }

        /// <summary>
        /// Check if a security answer is in the new hashed format.
        /// </summary>
        public static bool IsHashedSecurityAnswer(string securityAnswer)
        {
            return !string.IsNullOrEmpty(securityAnswer) && 
                   (securityAnswer.StartsWith("$HASHED$v1$") || securityAnswer.StartsWith(MIGRATION_MARKER));
        }

        /// <summary>
        /// Invalidate an old membership password by changing the GUID slightly.
        /// The user is locked out of the old membership account until they reset their password.
        /// </summary>
        public static async Task<bool> InvalidateOldMembershipPasswordAsync(string connectionString, string username)
        {
            if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(username))
            {
                return false;
            }

            try
            {
                string normalConnStr = ZallaTra.ZallaTraFactory.StripProviderFromConnectionString(connectionString);
                await using var conn = new SqlConnection(normalConnStr);
                await conn.OpenAsync();

                // Get current guid
                Guid? currentGuid = null;
                await using (var getCmd = new SqlCommand("SELECT userid FROM Members WHERE displayname = @username", conn))
                {
                    getCmd.Parameters.AddWithValue("@username", username);
                    var guidResult = await getCmd.ExecuteScalarAsync();
                    if (guidResult != null && guidResult != DBNull.Value)
                    {
                        currentGuid = (Guid)guidResult;
                    }
                }

                if (currentGuid.HasValue)
                {
                    // Update GUID
                    Guid newGuid = InvertGuid(currentGuid.Value);
                    await using (var updateCmd = new SqlCommand("UPDATE Members SET userid = @newGuid WHERE userid = @oldGuid", conn))
                    {
                        updateCmd.Parameters.AddWithValue("@oldGuid", currentGuid.Value);
                        updateCmd.Parameters.AddWithValue("@newGuid", newGuid);
                        await updateCmd.ExecuteNonQueryAsync();
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // Swallow error, as it's a best-effort cleanup
                return false;
            }

            return false;
        }

        /// <summary>
        /// Helper to change a single character in the GUID to invalidate it
        /// </summary>
        private static Guid InvertGuid(Guid guid)
        {
            string guidStr = guid.ToString().ToUpperInvariant();
            char lastChar = guidStr[guidStr.Length - 1];

            // Increment the last hex digit
            int val = lastChar >= '0' && lastChar <= '9'
                ? lastChar - '0'
                : lastChar - 'A' + 10;

            val = (val + 1) % 16;

            char newLastChar = val < 10
                ? (char)('0' + val)
                : (char)('A' + val - 10);

            return Guid.Parse(guidStr.Substring(0, guidStr.Length - 1) + newLastChar);
        }
    }
}
