using System;
using System.Data;
using System.Data.SqlClient;

namespace QlmServerUtils
{
	/// <summary>
	/// Manages force login attempt limits
	/// Limits force login attempts per user and day
	/// </summary>
	public class QlmForceLoginMgr
	{
		private readonly string _connectionString;
		private readonly QlmServerPropertyMgr _lm;

		/// <summary>
		/// Initializes a new instance of the QlmForceLoginMgr class
		/// </summary>
		/// <param name="connectionString">Database connection string</param>
		public QlmForceLoginMgr(string connectionString)
		{
			_connectionString = connectionString;
		}

		/// <summary>
		/// Checks if a user can perform a force login (hasn't exceeded daily limit)
		/// </summary>
		/// <param name="userName">Username performing the force login</param>
		/// <param name="maxForceLoginsPerDay">Maximum allowed force logins per day</param>
		/// <param name="ipAddress">IP address of the request (optional)</param>
		/// <param name="deviceId">Device identifier (optional)</param>
		/// <returns>Result indicating if force login is allowed and current attempt count</returns>
		public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, string ipAddress = null, string deviceId = null)
		{
			// Every path returns a result and never throws: a database error or an empty result
			// set both yield CanForceLogin false, so a failed check denies the force login.
			try
			{
				using (SqlConnection conn = new SqlConnection(_connectionString))
				{
					using (SqlCommand cmd = new SqlCommand("spHost_CheckForceLoginLimit", conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@UserName", userName);
						cmd.Parameters.AddWithValue("@MaxPerDay", maxForceLoginsPerDay);
						// Absent optional values are sent as DBNull, because a null parameter
						// value would not be passed as SQL NULL to the procedure.
						cmd.Parameters.AddWithValue("@IpAddress", ipAddress?.ToString() ?? (object)DBNull.Value);
						cmd.Parameters.AddWithValue("@DeviceId", deviceId?.ToString() ?? (object)DBNull.Value);

						conn.Open();
						using (SqlDataReader rs = cmd.ExecuteReader())
						{
							// Only the first row is read; the procedure decides the outcome, and
							// this method only maps its columns.
							if (rs.Read())
							{
								var result = new ForceLoginResult
								{
									CanForceLogin = rs["CanForceLogin"].To_bool(),
									ErrorMessage = rs["ErrorMessage"].ToString(),
									CurrentAttempts = rs["CurrentAttempts"].To_int(),
									MaxAttemptsPerDay = rs["MaxAttemptsPerDay"].To_int()
								};

								return result;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The exception text is carried in ErrorMessage, and MaxAttemptsPerDay echoes the
				// caller's limit because no row was read.
				return new ForceLoginResult
				{
					CanForceLogin = false,
					ErrorMessage = "Error checking force login limit: " + ex.Message,
					CurrentAttempts = 0,
					MaxAttemptsPerDay = maxForceLoginsPerDay
				};
			}

			// Reached only when the procedure returned no row.
			return new ForceLoginResult
			{
				CanForceLogin = false,
				ErrorMessage = "Force login limit check failed",
				CurrentAttempts = 0,
				MaxAttemptsPerDay = maxForceLoginsPerDay
			};
		}



		/// <summary>
		/// Cleans up old force login attempt records
		/// </summary>
		/// <param name="daysToKeep">Number of days of history to keep</param>
		/// <returns>Number of records deleted</returns>
		public int CleanupOldAttempts(int daysToKeep = 7)
		{
			// Any failure returns 0, so 0 means either nothing was deleted or the cleanup failed.
			try
			{
				using (SqlConnection conn = new SqlConnection(_connectionString))
				{
					using (SqlCommand cmd = new SqlCommand("spHost_CleanupOldForceLoginAttempts", conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@DaysToKeep", daysToKeep);
						conn.Open();
						object result = cmd.ExecuteScalar();
						// A null scalar means the procedure returned no row; it is reported as 0
						// deleted.
						return result != null ? result.To_int() : 0;
					}
				}
			}
			catch (Exception ex)
			{
				// Silently fail - cleanup is not critical
				return 0;
			}
		}

		/// <summary>
		/// Gets the number of force login attempts for a user today
		/// </summary>
		/// <param name="userName">Username to check</param>
		/// <returns>Number of force login attempts today</returns>
		public int GetTodaysAttempts(string userName)
		{
			try
			{
				using (SqlConnection conn = new SqlConnection(_connectionString))
				{
					using (SqlCommand cmd = new SqlCommand("spHost_GetTodaysForceLoginAttempts", conn))
					{
						// CommandType is set to StoredProcedure, as in the other two calls, so the
						// name is run as a procedure with the parameter bound.
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@UserName", userName);
						conn.Open();
						object result = cmd.ExecuteScalar();
						// Errors and a missing result both return 0, so a caller cannot tell a
						// failed lookup from a user with no attempts today.
						return result != null ? result.To_int() : 0;
					}
				}
			}
			catch (Exception ex)
			{
				// Silently return 0
				return 0;
			}
		}

		/// <summary>
		/// Result of checking force login limits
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
