/*
 * Verifies passwords stored either in the ASP.NET Core Identity format or in several prefixed
 * legacy forms, choosing a path by the start of the stored string. New hashes always come from the
 * wrapped Identity PasswordHasher, while each legacy match returns SuccessRehashNeeded so the
 * caller can replace the stored value with an Identity hash. The legacy salted checks share one
 * routine that joins salt and password bytes and compares a digest with the stored hash bytes.
 * Static helpers build and classify stored values and check security answers the same way. One
 * async helper runs two SQL commands on a single connection, the second given the user's id and an
 * id derived from it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;

namespace QlmServerUtils;

public class MembershipPasswordHasher<TUser> : IPasswordHasher<TUser> where TUser : class
{
	private readonly PasswordHasher<TUser> identityHasher;

	private const string MembershipV1Prefix = "MEMBERSHIP_V1:";

	private const string NeedsResetPrefix = "NEEDS_RESET:";

	private const string MembershipHashPrefix = "$MEMBERSHIP$v1$";

	private const string MembershipClearPrefix = "$MEMBERSHIP$CLEAR$";

	private const string MembershipEncryptedPrefix = "$MEMBERSHIP$ENCRYPTED$";

	private const string MembershipUnknownPrefix = "$MEMBERSHIP$UNKNOWN$";

	private const string MigratedPrefix = "$MIGRATED$";

	public MembershipPasswordHasher()
	{
		// A null options accessor makes PasswordHasher fall back to its default
		// PasswordHasherOptions.
		identityHasher = new PasswordHasher<TUser>((IOptions<PasswordHasherOptions>)null);
	}

	/// <summary>
	/// Every hash produced here is in Identity format; the legacy forms are only read, never
	/// written, by this method.
	/// </summary>
	public string HashPassword(TUser user, string password)
	{
		return identityHasher.HashPassword(user, password);
	}

	/// <summary>
	/// Checks run in a fixed order: empty input fails, then three prefixes fail outright, then the
	/// clear, '$'-salted and Base64-encoded forms are tried, and anything left goes to the Identity
	/// hasher.
	/// </summary>
	public PasswordVerificationResult VerifyHashedPassword(TUser user, string hashedPassword, string providedPassword)
	{
		int num;
		if (string.IsNullOrEmpty(hashedPassword))
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if (num == 0)
		{
			return PasswordVerificationResult.Failed;
		}
		// A value starting with any of these three table strings never verifies, whatever password
		// is supplied.
		if (hashedPassword.StartsWith(StringTable.uza(83083)) || hashedPassword.StartsWith(StringTable.uza(85308)) || hashedPassword.StartsWith(StringTable.uza(85262)))
		{
			return PasswordVerificationResult.Failed;
		}
		int num3;
		if (hashedPassword.StartsWith(StringTable.uza(85473)))
		{
			num3 = 0;
		}
		else
		{
			num3 = 1;
		}
		if (num3 == 0)
		{
			return VerifyClearPassword(hashedPassword, providedPassword);
		}
		int num4;
		if (hashedPassword.StartsWith(StringTable.uza(85462)))
		{
			num4 = 0;
		}
		else
		{
			num4 = 1;
		}
		if (num4 == 0)
		{
			return VerifyMembershipHash(hashedPassword, providedPassword);
		}
		int num5;
		if (hashedPassword.StartsWith(StringTable.uza(85446)))
		{
			num5 = 0;
		}
		else
		{
			num5 = 1;
		}
		if (num5 == 0)
		{
			return VerifyEncodedMembershipHash(hashedPassword, providedPassword);
		}
		return identityHasher.VerifyHashedPassword(user, hashedPassword, providedPassword);
	}

	/// <summary>
	/// Drops as many leading characters as the table string is long and compares the rest with the
	/// supplied password ordinally, so case matters. A stored value shorter than that length throws
	/// and ends as Failed.
	/// </summary>
	private PasswordVerificationResult VerifyClearPassword(string storedPassword, string providedPassword)
	{
		try
		{
			if (storedPassword.Substring(StringTable.uza(85038).Length).Equals(providedPassword, StringComparison.Ordinal))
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

	private PasswordVerificationResult VerifyMembershipHash(string storedPassword, string providedPassword)
	{
		try
		{
			// After the prefix the body must split on '$' into exactly two pieces, salt first and
			// hash second; an extra '$' gives three pieces and fails.
			string[] parts = storedPassword.Substring(StringTable.uza(85218).Length).Split('$');
			if (parts.Length != 2)
			{
				return PasswordVerificationResult.Failed;
			}
			string salt = parts[0];
			string hash = parts[1];
			if (VerifySaltedHash(providedPassword, hash, salt))
			{
				// A match still asks for a rehash, so the legacy value gets replaced by an
				// Identity hash.
				return PasswordVerificationResult.SuccessRehashNeeded;
			}
			return PasswordVerificationResult.Failed;
		}
		catch
		{
			return PasswordVerificationResult.Failed;
		}
	}

	private PasswordVerificationResult VerifyEncodedMembershipHash(string storedPassword, string providedPassword)
	{
		try
		{
			// Here the body is Base64 text whose decoded form holds the hash and the salt joined
			// by '|', the reverse of the '$' form's order. Bad Base64 throws and ends as Failed.
			byte[] encoded = Convert.FromBase64String(storedPassword.Substring(StringTable.uza(95235).Length));
			string decoded = EncodingCatalog.vki().GetString(encoded);
			int separator = CharScanner.wzp(decoded, '|');
			if (separator < 0)
			{
				return PasswordVerificationResult.Failed;
			}
			// For example, decoded "abc|xyz" with the separator at 3 gives hash "abc" and salt
			// "xyz".
			string hash = decoded.Substring(0, separator);
			string salt = decoded.Substring(separator + 1);
			if (VerifySaltedHash(providedPassword, hash, salt))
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
	/// Salt and stored hash are both Base64. The password bytes go after the salt bytes: a 16-byte
	/// salt and a 5-byte password give a 21-byte buffer with the password starting at offset 16.
	/// </summary>
	private bool VerifySaltedHash(string password, string storedHash, string salt)
	{
		try
		{
			byte[] saltBytes = Convert.FromBase64String(salt);
			byte[] hashBytes = Convert.FromBase64String(storedHash);
			byte[] passwordBytes = EncodingProvider.xjz().GetBytes(password);
			byte[] combined = new byte[saltBytes.Length + passwordBytes.Length];
			Buffer.BlockCopy(saltBytes, 0, combined, 0, saltBytes.Length);
			Buffer.BlockCopy(passwordBytes, 0, combined, saltBytes.Length, passwordBytes.Length);
			// The joined buffer passes through aprt and then aprv, the stored bytes through aprv
			// alone, and aprx decides whether they agree. Any exception counts as no match.
			return Holder554.aprx(Holder553.aprv(Holder552.aprt(combined)), Holder553.aprv(hashBytes));
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Builds a table prefix, then the salt, then a second table string, then the hash. This
	/// salt-first order mirrors what VerifyMembershipHash reads back.
	/// </summary>
	public static string WrapMembershipHash(string membershipPasswordHash, string passwordSalt)
	{
		return StringTable.uza(96024) + passwordSalt + StringTable.uza(97012) + membershipPasswordHash;
	}

	public static string CreatePasswordResetMarker()
	{
		return StringTable.uza(96976);
	}

	/// <summary>
	/// True when the value starts with any of three table strings; null or empty gives false.
	/// </summary>
	public static bool NeedsPasswordReset(string hashedPassword)
	{
		int num;
		if (string.IsNullOrEmpty(hashedPassword))
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if (num == 0)
		{
			return false;
		}
		if (!hashedPassword.StartsWith(StringTable.uza(97558)))
		{
			if (!hashedPassword.StartsWith(StringTable.uza(97782)))
			{
				return hashedPassword.StartsWith(StringTable.uza(97734));
			}
		}
		return true;
	}

	public static bool IsMembershipFormat(string hashedPassword)
	{
		int num;
		if (string.IsNullOrEmpty(hashedPassword))
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if (num == 0)
		{
			return false;
		}
		if (!hashedPassword.StartsWith(StringTable.uza(97721)))
		{
			if (!hashedPassword.StartsWith(StringTable.uza(97706)))
			{
				return hashedPassword.StartsWith(StringTable.uza(97690));
			}
		}
		return true;
	}

	/// <summary>
	/// Classifies by exclusion: a non-empty value counts as Identity format unless it starts with
	/// one of three table strings, so arbitrary text also returns true.
	/// </summary>
	public static bool IsIdentityFormat(string hashedPassword)
	{
		int num;
		if (string.IsNullOrEmpty(hashedPassword))
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if (num == 0)
		{
			return false;
		}
		if (!hashedPassword.StartsWith(StringTable.uza(97399)))
		{
			if (!hashedPassword.StartsWith(StringTable.uza(97483)))
			{
				return !hashedPassword.StartsWith(StringTable.uza(97462));
			}
		}
		return false;
	}

	/// <summary>
	/// There are three paths: a hashed stored answer, a prefixed plain answer compared after
	/// stripping the prefix, and otherwise both sides normalized by vxm. The last two ignore case.
	/// </summary>
	public static bool VerifySecurityAnswer(string storedAnswer, string providedAnswer)
	{
		if (string.IsNullOrEmpty(storedAnswer) || string.IsNullOrEmpty(providedAnswer))
		{
			return false;
		}
		int num2;
		if (storedAnswer.StartsWith(StringTable.uza(97441)))
		{
			num2 = 0;
		}
		else
		{
			num2 = 1;
		}
		if (num2 == 0)
		{
			return VerifyHashedSecurityAnswer(storedAnswer, providedAnswer);
		}
		int num3;
		if (storedAnswer.StartsWith(StringTable.uza(97436)))
		{
			num3 = 0;
		}
		else
		{
			num3 = 1;
		}
		if (num3 == 0)
		{
			return storedAnswer.Substring(StringTable.uza(97436).Length).Equals(providedAnswer, StringComparison.OrdinalIgnoreCase);
		}
		return CaptionNormalizer.vxm(storedAnswer).Equals(CaptionNormalizer.vxm(providedAnswer), StringComparison.OrdinalIgnoreCase);
	}

	private static bool VerifyHashedSecurityAnswer(string storedAnswer, string providedAnswer)
	{
		try
		{
			string[] parts = storedAnswer.Substring(StringTable.uza(98097).Length).Split('$');
			if (parts.Length != 2)
			{
				return false;
			}
			string salt = parts[0];
			string hash = parts[1];
			byte[] saltBytes = Convert.FromBase64String(salt);
			byte[] hashBytes = Convert.FromBase64String(hash);
			// Only the supplied answer passes through airj before encoding, so a match depends on
			// the stored hash having been computed from an answer in that same shape.
			byte[] answerBytes = EncodingProvider.xjz().GetBytes(IndexedNameBuilder.airj(providedAnswer));
			byte[] combined = new byte[saltBytes.Length + answerBytes.Length];
			Buffer.BlockCopy(saltBytes, 0, combined, 0, saltBytes.Length);
			Buffer.BlockCopy(answerBytes, 0, combined, saltBytes.Length, answerBytes.Length);
			return Holder554.aprx(Holder553.aprv(Holder552.aprt(combined)), Holder553.aprv(hashBytes));
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Uses the same layout as WrapMembershipHash with its own table strings: prefix, salt,
	/// separator, hash.
	/// </summary>
	public static string WrapSecurityAnswer(string membershipAnswerHash, string passwordSalt)
	{
		return StringTable.uza(98298) + passwordSalt + StringTable.uza(98231) + membershipAnswerHash;
	}

	public static bool IsHashedSecurityAnswer(string securityAnswer)
	{
		int num;
		if (string.IsNullOrEmpty(securityAnswer))
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		if (num == 0)
		{
			return false;
		}
		return securityAnswer.StartsWith(StringTable.uza(98213)) || securityAnswer.StartsWith(StringTable.uza(91738));
	}

	/// <summary>
	/// Returns false for empty arguments, an unknown user or any exception. True means the second
	/// command ran, not that it changed any row.
	/// </summary>
	public static async Task<bool> InvalidateOldMembershipPasswordAsync(string connectionString, string username)
	{
		if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(username))
		{
			return false;
		}
		try
		{
			// Both commands share this one opened connection, and await using disposes it when the
			// block exits.
			await using (SqlConnection connection = new SqlConnection(InstanceHolder456.akjz(connectionString)))
			{
				await connection.OpenAsync();
				Guid userId;
				await using (SqlCommand command = new SqlCommand(StringTable.uza(82617), connection))
				{
					command.Parameters.AddWithValue(StringTable.uza(83278), username);
					object value = await command.ExecuteScalarAsync();
					if (value == null || value == DBNull.Value)
					{
						return false;
					}
					// A scalar that is not a Guid throws InvalidCastException here, and the outer
					// catch turns that into false.
					userId = (Guid)value;
				}
				Guid invalidatedId = IncrementLastDigit(userId);
				await using (SqlCommand command = new SqlCommand(StringTable.uza(83385), connection))
				{
					command.Parameters.AddWithValue(StringTable.uza(85357), userId);
					command.Parameters.AddWithValue(StringTable.uza(85253), invalidatedId);
					await command.ExecuteNonQueryAsync();
				}
				return true;
			}
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Treats the last character of the normalized text as a hex digit and steps it up by one with
	/// wrap-around, keeping the first 35 characters. A final '9' becomes 'A' and a final 'F'
	/// becomes '0'.
	/// </summary>
	private static Guid IncrementLastDigit(Guid value)
	{
		string text = TextNormalizer.vug(value.ToString());
		char last = text[text.Length - 1];
		// Any character outside '0'-'9' is mapped as if it were in 'A'-'F', by last - 65 + 10.
		int digit = last >= '0' && last <= '9' ? last - 48 : last - 65 + 10;
		digit = (digit + 1) % 16;
		char next = (char)(digit < 10 ? 48 + digit : 65 + digit - 10);
		// Guid.Parse throws if the rebuilt text is not a valid Guid, and the caller's catch
		// returns false.
		return Guid.Parse(text.Substring(0, 35) + next.ToString());
	}
}
