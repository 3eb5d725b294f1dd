using System;
using System.Data;
using System.Data.SqlClient;
using QlmLicenseLib;

namespace QlmServerUtils
{
	/// <summary>
	/// Manages force login attempt tracking and rate limiting
	/// </summary>
	public class QlmForceLoginMgr
	{
		/// <summary>
		/// Each call opens its own connection from this string and disposes it before returning.
		/// </summary>
		private readonly string connectionString;
		private readonly QlmServerPropertyMgr serverProperties;

		public QlmForceLoginMgr(string connectionString)
		{
			this.connectionString = connectionString;
		}

		/// <summary>
		/// Checks if a user can force login based on rate limiting rules
		/// </summary>
		/// <param name="userName">User attempting force login</param>
		/// <param name="maxForceLoginsPerDay">Maximum allowed force logins per day</param>
		/// <param name="ipAddress">IP address of the request (optional)</param>
		/// <param name="deviceId">Device ID of the request (optional)</param>
		/// <returns>Result containing whether force login is allowed and reason</returns>
		public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, string ipAddress = null, string deviceId = null)
		{
			// Any failure, including a failed open or a missing column, yields a denied result
			// rather than an exception.
			try
			{
				using (var connection = new SqlConnection(connectionString))
				using (var command = new SqlCommand(ResourceStrings.GetMessage(153), connection))
				{
					// The procedure name and parameter names come from the resource table, so
					// renaming them there must match the database.
					command.CommandType = CommandType.StoredProcedure;
					command.Parameters.AddWithValue(ResourceStrings.GetMessage(166), userName);
					command.Parameters.AddWithValue(ResourceStrings.GetMessage(176), maxForceLoginsPerDay);
					// Null optional values are sent as DBNull, since a null parameter value would
					// not be passed to the procedure.
					command.Parameters.AddWithValue(ResourceStrings.GetMessage(198), (object)ipAddress ?? DBNull.Value);
					command.Parameters.AddWithValue(ResourceStrings.GetMessage(398), (object)deviceId ?? DBNull.Value);

					connection.Open();
					using (var reader = command.ExecuteReader())
					{
						// Only the first row is read; the procedure is expected to return a single
						// row with these four columns.
						if (reader.Read())
						{
							return new ForceLoginResult
							{
								CanForceLogin = Convert.ToBoolean(reader["CanForceLogin"]),
								ErrorMessage = Convert.ToString(reader["ErrorMessage"]),
								CurrentAttempts = Convert.ToInt32(reader["CurrentAttempts"]),
								MaxAttemptsPerDay = Convert.ToInt32(reader["MaxAttemptsPerDay"])
							};
						}
					}
				}
			}
			catch (Exception ex)
			{
				// In case of error, deny force login for safety
				return new ForceLoginResult
				{
					CanForceLogin = false,
					ErrorMessage = ResourceStrings.GetMessage(2387) + ex.Message,
					CurrentAttempts = 0,
					MaxAttemptsPerDay = maxForceLoginsPerDay
				};
			}

			// If no result, deny force login
			return new ForceLoginResult
			{
				CanForceLogin = false,
				ErrorMessage = ResourceStrings.GetMessage(2420),
				CurrentAttempts = 0,
				MaxAttemptsPerDay = maxForceLoginsPerDay
			};
		}

		/// <summary>
		/// Cleans up old force login attempt records
		/// </summary>
		/// <param name="daysToKeep">Number of days of records to keep</param>
		/// <returns>Number of records deleted</returns>
		public int CleanupOldAttempts(int daysToKeep = 7)
		{
			// Failures are swallowed and reported as zero deleted rows.
			try
			{
				using (var connection = new SqlConnection(connectionString))
				using (var command = new SqlCommand(ResourceStrings.GetMessage(2597), connection))
				{
					command.CommandType = CommandType.StoredProcedure;
					command.Parameters.AddWithValue(ResourceStrings.GetMessage(2790), daysToKeep);

					connection.Open();
					var result = command.ExecuteScalar();
					// ExecuteScalar returns null when the procedure yields no rows, which is
					// treated as zero deleted.
					return result != null ? Convert.ToInt32(result) : 0;
				}
			}
			catch (Exception)
			{
				// If cleanup fails, return 0 but don't throw - it's not critical
				return 0;
			}
		}

		/// <summary>
		/// Gets force login attempts for a user today
		/// </summary>
		/// <param name="userName">Username to check</param>
		/// <returns>Number of force logins today</returns>
		public int GetTodaysAttempts(string userName)
		{
			try
			{
				// Unlike the other calls this command keeps the default text command type, so the
				// resource string is run as a query.
				using (var connection = new SqlConnection(connectionString))
				using (var command = new SqlCommand(ResourceStrings.GetMessage(13392), connection))
				{
					command.Parameters.AddWithValue(ResourceStrings.GetMessage(13699), userName);
					connection.Open();
					var result = command.ExecuteScalar();
					// A null scalar, or any error below, reports zero attempts, which cannot be
					// told apart from a user with no attempts.
					return result != null ? Convert.ToInt32(result) : 0;
				}
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Result of force login rate limit check
		/// </summary>
		public class ForceLoginResult
		{
			public bool CanForceLogin { get; set; }
			public string ErrorMessage { get; set; }
			public int CurrentAttempts { get; set; }
			public int MaxAttemptsPerDay { get; set; }
		}
	}
}
