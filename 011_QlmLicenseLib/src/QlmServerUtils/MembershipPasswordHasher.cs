/*
 * Connects ASP.NET Core Identity password hashing with older stored credential formats. New
 * passwords are always hashed by the wrapped Identity PasswordHasher. Verification sends a stored
 * value, by its string prefix, to a salted SHA-256 check, a plain-text compare, an outright
 * failure or the Identity hasher. Every legacy match returns SuccessRehashNeeded, so the caller's
 * Identity flow can replace the stored value with a fresh HashPassword result. Static helpers
 * build and recognize the prefixed strings, check security answers stored in three forms, and
 * overwrite a user's row in the membership tables over SQL.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace QlmServerUtils
{
    /// <summary>
    /// TUser is handed only to the wrapped Identity hasher; the legacy verification paths never
    /// read the user object.
    /// </summary>
    public class MembershipPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
    {
        /// <summary>
        /// Created once in the constructor and used both for hashing new passwords and for any
        /// stored value that carries none of the prefixes below.
        /// </summary>
        private readonly PasswordHasher<TUser> _identityHasher;

        /// <summary>
        /// Layout built by WrapMembershipHash: this prefix, the base64 salt, a '$', then the base64
        /// SHA-256 hash.
        /// </summary>
        private const string MEMBERSHIP_HASH_PREFIX = "MEMBERSHIP_V1:";
        /// <summary>
        /// Followed directly by the plain-text password; CreatePasswordResetMarker returns this
        /// prefix with nothing after it, and such a value can never verify.
        /// </summary>
        private const string MEMBERSHIP_RESET_PREFIX = "NEEDS_RESET:";
        /// <summary>
        /// Stored passwords starting with this or the next two prefixes are rejected outright; the
        /// next two also mark stored security answers.
        /// </summary>
        private const string HASH_PREFIX = "$MEMBERSHIP$v1$";
        private const string CLEAR_PREFIX = "$MEMBERSHIP$CLEAR$";
        private const string ENCRYPTED_PREFIX = "$MEMBERSHIP$ENCRYPTED$";
        private const string UNKNOWN_PREFIX = "$MEMBERSHIP$UNKNOWN$";
        /// <summary>
        /// Followed by base64 of the UTF-8 text "hash|salt"; InvalidateOldMembershipPasswordAsync
        /// also writes it, with a random suffix, into the salt column.
        /// </summary>
        private const string MIGRATED_PREFIX = "$MIGRATED$";

        public MembershipPasswordHasher()
        {
            _identityHasher = new PasswordHasher<TUser>();
        }

        public string HashPassword(TUser user, string password)
        {
            return _identityHasher.HashPassword(user, password);
        }

        public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
        {
            // Null or empty fails here, before any StartsWith call, which would throw on null.
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return PasswordVerificationResult.Failed;
            }

            // None of the seven prefixes is a prefix of another, so the order of these tests only
            // matters in that all of them run before the Identity fallback.
            if (hashedPassword.StartsWith(HASH_PREFIX) ||
                hashedPassword.StartsWith(CLEAR_PREFIX) ||
                hashedPassword.StartsWith(ENCRYPTED_PREFIX))
            {
                return PasswordVerificationResult.Failed;
            }

            if (hashedPassword.StartsWith(MEMBERSHIP_RESET_PREFIX))
            {
                return VerifyPlainTextResetPassword(hashedPassword, providedPassword);
            }

            if (hashedPassword.StartsWith(MEMBERSHIP_HASH_PREFIX))
            {
                return VerifyLegacyMembershipHash(hashedPassword, providedPassword);
            }

            if (hashedPassword.StartsWith(MIGRATED_PREFIX))
            {
                return VerifyMigratedPassword(hashedPassword, providedPassword);
            }

            // Any value without a known prefix goes to the Identity hasher, which reads its own
            // format marker from the decoded bytes. A value it cannot decode fails.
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
        /// Example: stored "NEEDS_RESET:abc" with provided "abc" gives SuccessRehashNeeded, while
        /// "ABC" fails because the comparison is ordinal. A bare marker leaves an empty remainder
        /// and fails, as does an empty provided password.
        /// </summary>
        private PasswordVerificationResult VerifyPlainTextResetPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                string encodedPlainText = hashedPassword.Substring(MEMBERSHIP_RESET_PREFIX.Length);
                string plainTextPassword = encodedPlainText;
                
                if (string.IsNullOrEmpty(plainTextPassword) || string.IsNullOrEmpty(providedPassword))
                {
                    return PasswordVerificationResult.Failed;
                }
                
                if (plainTextPassword.Equals(providedPassword, StringComparison.Ordinal))
                {
                    return PasswordVerificationResult.SuccessRehashNeeded;
                }
                else
                {
                    return PasswordVerificationResult.Failed;
                }
            }
            catch
            {
                return PasswordVerificationResult.Failed;
            }
        }

        /// <summary>
        /// Example: "MEMBERSHIP_V1:c2FsdA==$aGFzaA==" splits into salt "c2FsdA==" and hash
        /// "aGFzaA==". Base64 never contains '$', so a value built by WrapMembershipHash yields
        /// exactly two parts; any other count fails.
        /// </summary>
        private PasswordVerificationResult VerifyLegacyMembershipHash(string hashedPassword, string providedPassword)
        {
            try
            {
                string[] parts = hashedPassword.Substring(MEMBERSHIP_HASH_PREFIX.Length).Split('$');
                
                if (parts.Length == 2)
                {
                    string salt = parts[0];
                    string storedHash = parts[1];
                    
                    if (VerifyHash(providedPassword, storedHash, salt))
                    {
                        return PasswordVerificationResult.SuccessRehashNeeded;
                    }
                    else
                    {
                        return PasswordVerificationResult.Failed;
                    }
                }
                else
                {
                    return PasswordVerificationResult.Failed;
                }
            }
            catch
            {
                return PasswordVerificationResult.Failed;
            }
        }

        private PasswordVerificationResult VerifyMigratedPassword(string hashedPassword, string providedPassword)
        {
            try
            {
                string encodedHash = hashedPassword.Substring(MIGRATED_PREFIX.Length);
                // Invalid base64 throws FormatException here, which the catch turns into Failed.
                byte[] hashBytes = Convert.FromBase64String(encodedHash);
                string migratedData = Encoding.UTF8.GetString(hashBytes);
                
                // Splits at the first '|', so the hash part cannot contain one but the salt part
                // may; with no '|' at all the method falls through to Failed.
                int separatorIndex = migratedData.IndexOf('|');
                if (separatorIndex >= 0)
                {
                    string originalHash = migratedData.Substring(0, separatorIndex);
                    string salt = migratedData.Substring(separatorIndex + 1);
                    
                    if (VerifyHash(providedPassword, originalHash, salt))
                    {
                        return PasswordVerificationResult.SuccessRehashNeeded;
                    }
                }
                
                return PasswordVerificationResult.Failed;
            }
            catch
            {
                return PasswordVerificationResult.Failed;
            }
        }

        /// <summary>
        /// Hashes the salt bytes followed by the UTF-8 password bytes with SHA-256 and compares the
        /// result with the decoded stored hash in constant time. FixedTimeEquals returns false when
        /// the lengths differ. A null password or bad base64 throws inside the try and yields
        /// false.
        /// </summary>
        private bool VerifyHash(string plainText, string hash, string salt)
        {
            try
            {
                byte[] saltBytes = Convert.FromBase64String(salt);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                
                byte[] saltedText = new byte[saltBytes.Length + plainTextBytes.Length];
                Buffer.BlockCopy(saltBytes, 0, saltedText, 0, saltBytes.Length);
                Buffer.BlockCopy(plainTextBytes, 0, saltedText, saltBytes.Length, plainTextBytes.Length);
                
                byte[] storedHash = Convert.FromBase64String(hash);
                return CryptographicOperations.FixedTimeEquals(SHA256.HashData(saltedText), storedHash);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The salt comes first in the output although it is the second parameter: ("h", "s") gives
        /// "MEMBERSHIP_V1:s$h", matching the parts[0]/parts[1] reading in
        /// VerifyLegacyMembershipHash.
        /// </summary>
        public static string WrapMembershipHash(string membershipPasswordHash, string passwordSalt)
        {
            return $"{MEMBERSHIP_HASH_PREFIX}{passwordSalt}${membershipPasswordHash}";
        }

        public static string CreatePasswordResetMarker()
        {
            return MEMBERSHIP_RESET_PREFIX;
        }

        /// <summary>
        /// Tests the same three prefixes as IsMembershipFormat, so both methods return the same
        /// result for every input.
        /// </summary>
        public static bool NeedsPasswordReset(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return false;
            }
            
            return hashedPassword.StartsWith(MEMBERSHIP_RESET_PREFIX) ||
                   hashedPassword.StartsWith(MEMBERSHIP_HASH_PREFIX) ||
                   hashedPassword.StartsWith(MIGRATED_PREFIX);
        }

        public static bool IsMembershipFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return false;
            }
            
            return hashedPassword.StartsWith(MEMBERSHIP_HASH_PREFIX) ||
                   hashedPassword.StartsWith(MEMBERSHIP_RESET_PREFIX) ||
                   hashedPassword.StartsWith(MIGRATED_PREFIX);
        }

        /// <summary>
        /// True for any non-empty value without one of the three rejected prefixes, which includes
        /// the legacy membership, reset and migrated forms.
        /// </summary>
        public static bool IsIdentityFormat(string hashedPassword)
        {
            if (string.IsNullOrEmpty(hashedPassword))
            {
                return false;
            }
            
            return !(hashedPassword.StartsWith(HASH_PREFIX) ||
                     hashedPassword.StartsWith(CLEAR_PREFIX) ||
                     hashedPassword.StartsWith(ENCRYPTED_PREFIX));
        }

        /// <summary>
        /// Null or empty on either side is false. Otherwise the stored prefix picks a hashed
        /// compare, a case-insensitive plain compare, or a trimmed case-insensitive compare of the
        /// whole stored string.
        /// </summary>
        public static bool VerifySecurityAnswer(string storedAnswer, string providedAnswer)
        {
            if (string.IsNullOrEmpty(storedAnswer) || string.IsNullOrEmpty(providedAnswer))
            {
                return false;
            }

            if (storedAnswer.StartsWith(ENCRYPTED_PREFIX))
            {
                return VerifyEncryptedSecurityAnswer(storedAnswer, providedAnswer);
            }
            else if (storedAnswer.StartsWith(CLEAR_PREFIX))
            {
                // Only the prefix is removed; neither side is trimmed, so " Blue" does not match
                // "blue" here, unlike in the fallback branch below.
                string plainTextAnswer = storedAnswer.Substring(CLEAR_PREFIX.Length);
                return plainTextAnswer.Equals(providedAnswer, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                return storedAnswer.Trim().Equals(providedAnswer.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The provided answer is lowercased with the invariant culture and not trimmed before
        /// hashing, so a match needs a stored hash made from the same lowercased bytes placed after
        /// the salt bytes.
        /// </summary>
        private static bool VerifyEncryptedSecurityAnswer(string encryptedAnswer, string providedAnswer)
        {
            try
            {
                string encodedEncryptedData = encryptedAnswer.Substring(ENCRYPTED_PREFIX.Length);
                
                string[] parts = encodedEncryptedData.Split('$');
                // Base64 never contains '$', so a value from WrapSecurityAnswer splits into
                // exactly two parts; any other count is false.
                if (parts.Length == 2)
                {
                    byte[] saltBytes = Convert.FromBase64String(parts[0]);
                    byte[] storedHash = Convert.FromBase64String(parts[1]);
                    
                    byte[] answerBytes = Encoding.UTF8.GetBytes(providedAnswer.ToLowerInvariant());
                    byte[] combinedBytes = new byte[saltBytes.Length + answerBytes.Length];
                    
                    Buffer.BlockCopy(saltBytes, 0, combinedBytes, 0, saltBytes.Length);
                    Buffer.BlockCopy(answerBytes, 0, combinedBytes, saltBytes.Length, answerBytes.Length);
                    
                    return CryptographicOperations.FixedTimeEquals(SHA256.HashData(combinedBytes), storedHash);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same salt-first layout as WrapMembershipHash, under ENCRYPTED_PREFIX, which
        /// VerifyEncryptedSecurityAnswer reads back.
        /// </summary>
        public static string WrapSecurityAnswer(string membershipAnswerHash, string passwordSalt)
        {
            return $"{ENCRYPTED_PREFIX}{passwordSalt}${membershipAnswerHash}";
        }

        public static bool IsHashedSecurityAnswer(string securityAnswer)
        {
            if (string.IsNullOrEmpty(securityAnswer))
            {
                return false;
            }
            
            // Unprefixed answers return false here even though VerifySecurityAnswer still compares
            // them as plain text.
            return securityAnswer.StartsWith(ENCRYPTED_PREFIX) || 
                   (securityAnswer.StartsWith(CLEAR_PREFIX));
        }

        /// <summary>
        /// Runs two commands on one connection: looks up the UserId by user name, then overwrites
        /// PasswordFormat and PasswordSalt in aspnet_Membership for that id. Returns false when the
        /// user is not found, when no row is updated, or when any exception is thrown.
        /// </summary>
        public static async Task<bool> InvalidateOldMembershipPasswordAsync(string connectionString, string username)
        {
            try
            {
                using var connection = new Microsoft.Data.SqlClient.SqlConnection(connectionString);
                
                await connection.OpenAsync();
                
                string getUserIdQuery = "SELECT UserId FROM aspnet_Users WHERE UserName = @UserName";
                using var getUserIdCmd = new Microsoft.Data.SqlClient.SqlCommand(getUserIdQuery, connection);
                getUserIdCmd.Parameters.AddWithValue("@UserName", username);
                
                object? userIdResult = await getUserIdCmd.ExecuteScalarAsync();
                if (userIdResult == null || userIdResult == DBNull.Value)
                {
                    return false;
                }
                
                // A non-Guid UserId column throws InvalidCastException here, which the catch turns
                // into false.
                Guid userId = (Guid)userIdResult;
                
                const string updatePasswordQuery = @"
                    UPDATE aspnet_Membership 
                    SET
                        PasswordFormat = 2, 
                        PasswordSalt = @InvalidFormat
                    WHERE UserId = @UserId";
                
                using var command = new Microsoft.Data.SqlClient.SqlCommand(updatePasswordQuery, connection);
                command.Parameters.AddWithValue("@UserId", userId);
                // A new salt each call: MIGRATED_PREFIX, then "converted_", then 32 hex digits
                // from the "N" format of a new Guid.
                command.Parameters.AddWithValue("@InvalidFormat", $"{MIGRATED_PREFIX}converted_{Guid.NewGuid():N}");
                
                int rowsUpdated = await command.ExecuteNonQueryAsync();
                
                return rowsUpdated > 0;
            }
            catch
            {
                return false;
            }
        }

        private static Guid IncrementGuid(Guid input)
        {
            string guidString = input.ToString().ToUpperInvariant();
            char lastChar = guidString[guidString.Length - 1];
            int value = lastChar >= '0' && lastChar <= '9' ? lastChar - '0' : (lastChar - 'A' + 10);
            value = (value + 1) % 16;
            char newChar = (char)(value < 10 ? '0' + value : 'A' + value - 10);
            return new Guid(guidString.Substring(0, 35) + newChar);
        }
    }
}
