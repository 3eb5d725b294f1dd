using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;
using QlmServerUtils;

namespace QlmServerUtils
{
    /// <summary>
    /// Custom password hasher that supports both ASP.NET Identity format and Microsoft SQL Server Membership provider format
    /// </summary>
    public class MembershipPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
    {
        private readonly PasswordHasher<TUser> _identityHasher;

        // Prefix to identify migrated passwords with their salt
        private const string MembershipPrefix = "MEMBERSHIP_V1:";
        private const string NeedsResetPrefix = "NEEDS_RESET:";
        
        // New format for SQL Server Membership compatibility
        private const string SqlMembershipPrefix = "$MEMBERSHIP$v1$";
        
        // Prefix for cleartext passwords
        private const string ClearTextPrefix = "$MEMBERSHIP$CLEAR$";
        
        // Prefix for encrypted passwords  
        private const string EncryptedPrefix = "$MEMBERSHIP$ENCRYPTED$";
        
        // Prefix for unknown format passwords
        private const string UnknownPrefix = "$MEMBERSHIP$UNKNOWN$";
        
        // Prefix for migrated Membership hashes that retain their original format and salt
        private const string MigratedMembershipPrefix = "$MIGRATED$";

        public MembershipPasswordHasher()
        {
            _identityHasher = new PasswordHasher<TUser>();
        }

        public string HashPassword(TUser user, string password)
        {
            // All new passwords (including password resets) use ASP.NET Identity format
            // This allows admins to reset passwords for migrated users
            return _identityHasher.HashPassword(user, password);
        }

        public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return PasswordVerificationResult.Failed;
            }

            // Block verification for NEEDS_RESET passwords
            if (hashedPassword.StartsWith(NeedsResetPrefix) || 
                hashedPassword.StartsWith(EncryptedPrefix) || 
                hashedPassword.StartsWith(UnknownPrefix))
            {
                return PasswordVerificationResult.Failed; // User must reset password
            }

            // Handle cleartext passwords (marked with special prefix)
            if (hashedPassword.StartsWith(ClearTextPrefix))
            {
                return VerifyClearTextPassword(hashedPassword, providedPassword);
            }
            
            // Handle SQL Server Membership passwords
            if (hashedPassword.StartsWith(SqlMembershipPrefix))
            {
                return VerifySqlMembershipPassword(hashedPassword, providedPassword);
            }

            // Handle code-migrated memberships marked with MEMBERSHIP_V1:
            if (hashedPassword.StartsWith(MembershipPrefix))
            {
                return VerifyCodeMembershipPassword(hashedPassword, providedPassword);
            }

            // Handle migrated Membership hashes: $MIGRATED$[salt]$V1$[hash]
            if (hashedPassword.StartsWith(MigratedMembershipPrefix))
            {
                string[] migratedParts = hashedPassword.Substring(MigratedMembershipPrefix.Length).Split('$');
                return migratedParts.Length == 3 && VerifyUnicodeSha1(providedPassword, migratedParts[2], migratedParts[0])
                    ? PasswordVerificationResult.SuccessRehashNeeded
                    : PasswordVerificationResult.Failed;
            }

            // Standard ASP.NET Identity verification (handles traditional identity passwords safely)
            return _identityHasher.VerifyHashedPassword(user, hashedPassword, providedPassword);
        }

        /// <summary>
        /// Verify cleartext stored passwords (marked by special prefix)
        /// </summary>
        private PasswordVerificationResult VerifyClearTextPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                // Extract stored password by removing marker
                string storedPassword = hashedPassword.Substring(ClearTextPrefix.Length);
                
                // This passwords are stored in cleartext, so just do a direct comparison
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
        /// Verify passwords from SQL Server Membership provider using the EXACT same algorithm
        /// </summary>
        private PasswordVerificationResult VerifySqlMembershipPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                // Extract stored salt and hash from our format
                string[] parts = hashedPassword.Substring(SqlMembershipPrefix.Length).Split('$');
                if (parts.Length != 2) return PasswordVerificationResult.Failed;
                string saltBase64 = parts[0];
                string storedHashBase64 = parts[1];

                // Verify using exact SQL Membership algorithm:
                // SHA1(Salt + Unicode(Password))
                if (VerifyUnicodeSha1(providedPassword, storedHashBase64, saltBase64))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }
            }
            catch
            {
                // If any error occurs, fail verification
            }
            
            return PasswordVerificationResult.Failed;
        }

        /// <summary>
        /// Verifies code-migrated memberships computed directly in QlmPortal
        /// </summary>
        private PasswordVerificationResult VerifyCodeMembershipPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                // Parse base64: MEMBERSHIP_V1:[Base64 of "hash|salt"]
                byte[] decodedBytes = Convert.FromBase64String(hashedPassword.Substring(MembershipPrefix.Length));
                string decodedStr = Encoding.UTF8.GetString(decodedBytes);
                
                int separatorIndex = decodedStr.IndexOf('|');
                if (separatorIndex < 0) return PasswordVerificationResult.Failed;
                
                string storedHashBase64 = decodedStr.Substring(0, separatorIndex);
                string saltBase64 = decodedStr.Substring(separatorIndex + 1);

                // SHA1(Salt + Unicode(password))
                if (VerifyUnicodeSha1(providedPassword, storedHashBase64, saltBase64))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }
            }
            catch
            {
                // On any error, fail verification
            }
            
            return PasswordVerificationResult.Failed;
        }

        private bool VerifyUnicodeSha1(string password, string storedHashBase64, string saltBase64)
        {
            try
            {
                byte[] saltBytes = Convert.FromBase64String(saltBase64);
                byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
                byte[] combinedBytes = new byte[saltBytes.Length + passwordBytes.Length];
                
                // SQL Membership concatenates Salt + Password
                Buffer.BlockCopy(saltBytes, 0, combinedBytes, 0, saltBytes.Length);
                Buffer.BlockCopy(passwordBytes, 0, combinedBytes, saltBytes.Length, passwordBytes.Length);
                
                using (var sha1 = SHA1.Create())
                {
                    byte[] computedHash = sha1.ComputeHash(combinedBytes);
                    
                    return CryptographicOperations.FixedTimeEquals(
                        computedHash, 
                        Convert.FromBase64String(storedHashBase64));
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Create a hash for migrated Membership passwords
        /// </summary>
        public static string WrapMembershipHash(string membershipPasswordHash, string passwordSalt)
        {
            return $"{MigratedMembershipPrefix}{passwordSalt}$V1${membershipPasswordHash}";
        }

        /// <summary>
        /// Create a marker for passwords that need to be reset
        /// </summary>
        public static string CreatePasswordResetMarker()
        {
            return "NEEDS_RESET:";
        }

        /// <summary>
        /// Check if a password needs to be reset
        /// </summary>
        public static bool NeedsPasswordReset(string hashedPassword)
        {
            return !string.IsNullOrEmpty(hashedPassword) &&
                   (hashedPassword.StartsWith(NeedsResetPrefix) ||
                    hashedPassword.StartsWith(EncryptedPrefix) ||
                    hashedPassword.StartsWith(UnknownPrefix));
        }

        /// <summary>
        /// Check if password was migrated from SQL Server Membership
        /// </summary>
        public static bool IsMembershipFormat(string hashedPassword)
        {
            return !string.IsNullOrEmpty(hashedPassword) && 
                   (hashedPassword.StartsWith(MigratedMembershipPrefix) || 
                    hashedPassword.StartsWith(SqlMembershipPrefix) || 
                    hashedPassword.StartsWith(MembershipPrefix));
        }

        /// <summary>
        /// Check if password is in ASP.NET Identity format
        /// </summary>
        public static bool IsIdentityFormat(string hashedPassword)
        {
            return !string.IsNullOrEmpty(hashedPassword) && 
                   !hashedPassword.StartsWith(NeedsResetPrefix) &&
                   !hashedPassword.StartsWith(EncryptedPrefix) &&
                   !hashedPassword.StartsWith(UnknownPrefix);
        }

        /// <summary>
        /// Verify migrated security answers
        /// </summary>
        public static bool VerifySecurityAnswer(string storedAnswer, string providedAnswer)
        {
            if (string.IsNullOrEmpty(storedAnswer) || string.IsNullOrEmpty(providedAnswer)) return false;

            if (storedAnswer.StartsWith(MigratedAnswerPrefix))
            {
                return VerifyMigratedUnicodeSha1(storedAnswer, providedAnswer);
            }
            
            if (storedAnswer.StartsWith("MEMBERSHIP_A:"))
            {
                var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(storedAnswer.Substring("MEMBERSHIP_A:".Length)));
                return string.Equals(decoded, providedAnswer, StringComparison.OrdinalIgnoreCase);
            }

            return string.Equals(storedAnswer.Trim(), providedAnswer.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private const string MigratedAnswerPrefix = "$MIGRATED$ANSWER$";

        private static bool VerifyMigratedUnicodeSha1(string storedAnswer, string providedAnswer)
        {
            try
            {
                string[] parts = storedAnswer.Substring(MigratedAnswerPrefix.Length).Split('$');
                if (parts.Length != 2 && parts.Length != 3) return false;
                
                string saltBase64 = parts[0];
                string storedHashBase64 = parts[parts.Length - 1];
                
                byte[] saltBytes = Convert.FromBase64String(saltBase64);
                byte[] answerBytes = Encoding.Unicode.GetBytes(providedAnswer.ToLowerInvariant());
                byte[] combinedBytes = new byte[saltBytes.Length + answerBytes.Length];
                
                Buffer.BlockCopy(saltBytes, 0, combinedBytes, 0, saltBytes.Length);
                Buffer.BlockCopy(answerBytes, 0, combinedBytes, saltBytes.Length, answerBytes.Length);
                
                using (var sha1 = SHA1.Create())
                {
                    byte[] computedHash = sha1.ComputeHash(combinedBytes);
                    return CryptographicOperations.FixedTimeEquals(computedHash, Convert.FromBase64String(storedHashBase64));
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Wrap a security answer hash with its salt and apply the migration prefix
        /// </summary>
        public static string WrapSecurityAnswer(string membershipAnswerHash, string passwordSalt)
        {
            return $"{MigratedAnswerPrefix}{passwordSalt}$V1${membershipAnswerHash}";
        }

        /// <summary>
        /// Check if the security answer has been hashed already
        /// </summary>
        public static bool IsHashedSecurityAnswer(string securityAnswer)
        {
            return !string.IsNullOrEmpty(securityAnswer) && 
                   (securityAnswer.StartsWith(MigratedAnswerPrefix) || 
                    securityAnswer.StartsWith("MEMBERSHIP_A:"));
        }

        /// <summary>
        /// Asynchronously invalidates the SqlMembership legacy password by overriding it with a value derived from the user id,
        /// so that the old password no longer works.
        /// </summary>
        public static async Task<bool> InvalidateOldMembershipPasswordAsync(string connectionString, string username)
        {
            if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(username))
                return false;

            try
            {
                string portalConnString = ZallaTra.ZallaTraFactory.StripProviderFromConnectionString(connectionString);
                
                await using (var conn = new SqlConnection(portalConnString))
                {
                    await conn.OpenAsync();
                    
                    string pkQuery = "SELECT UserId FROM aspnet_Users WHERE LoweredUserName = @UserName";
                    Guid userId;
                    await using (var cmdPk = new SqlCommand(pkQuery, conn))
                    {
                        cmdPk.Parameters.AddWithValue("@UserName", username);
                        var result = await cmdPk.ExecuteScalarAsync();
                        
                        if (result == null || result == DBNull.Value)
                            return false;
                            
                        userId = (Guid)result;
                    }

                    // Derive an invalid password by incrementing the last hex digit of the user id
                    Guid fakeGuid = IncrementGuid(userId);
                    
                    string updateQuery = "UPDATE aspnet_Membership SET " +
                                         "Password = CONVERT(NVARCHAR(128), @FakeGuid), " +
                                         "PasswordSalt = CONVERT(NVARCHAR(128), NEWID()) " +
                                         "WHERE UserId = @UserId";
                                         
                    await using (var cmdUpdate = new SqlCommand(updateQuery, conn))
                    {
                        cmdUpdate.Parameters.AddWithValue("@UserId", userId);
                        cmdUpdate.Parameters.AddWithValue("@FakeGuid", fakeGuid);
                        await cmdUpdate.ExecuteNonQueryAsync();
                    }
                    return true;
                }
            }
            catch
            {
                // Ignore silently
            }
            return false;
        }

        private static Guid IncrementGuid(Guid guid)
        {
            string hexString = guid.ToString().ToUpperInvariant();
            char lastChar = hexString[hexString.Length - 1];
            int value = (lastChar >= '0' && lastChar <= '9') ? lastChar - '0' : 10 + (lastChar - 'A');
            value = (value + 1) % 16;
            char nextChar = value >= 10 ? (char)('A' + (value - 10)) : (char)('0' + value);
            return Guid.Parse(hexString.Substring(0, 35) + nextChar);
        }
    }
}
