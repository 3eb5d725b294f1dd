/*
 * Wraps SQL Server access for account-chooser attempt records: a stored procedure decides whether
 * a user may force a login under a daily limit, another purges old records, and a direct query
 * counts today's attempts. Each method opens and disposes its own connection, so the only shared
 * state is the connection string. No method lets an exception escape; each catches it and returns
 * a fallback value instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace QlmServerUtils
{
    public class QlmForceLoginMgr
    {
        /// <summary>
        /// Kept only as a string; every call builds a fresh SqlConnection from it, so no connection
        /// stays open between calls.
        /// </summary>
        private readonly string stringConnection;

        public QlmForceLoginMgr(string connectionString)
        {
            stringConnection = connectionString;
        }

        /// <summary>
        /// Check if user can perform a force login
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="maxForceLoginsPerDay">Maximum forced logins per day</param>
        /// <param name="ipAddress">Client IP address (optional)</param>
        /// <param name="deviceId">Client device ID (optional)</param>
        /// <returns>Force login result</returns>
        public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, string? ipAddress = null, string? deviceId = null)
        {
            // The result comes from the first row of the procedure; a thrown exception yields the
            // catch result, and an empty result set falls through to the final return.
            try
            {
                using (var conn = new SqlConnection(stringConnection))
                using (var cmd = new SqlCommand("TBL_ACCOUNT_CHOOSER_ATTEMPT_CHECK_LIMIT", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@userName", userName);
                    cmd.Parameters.AddWithValue("@maxAttemptsPerDay", maxForceLoginsPerDay);
                    // Absent optional values are sent as DBNull.Value, because a SqlParameter
                    // whose value is null is left out of the call entirely.
                    cmd.Parameters.AddWithValue("@ipAddress", (object?)ipAddress ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@deviceId", (object?)deviceId ?? DBNull.Value);

                    conn.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read; any further rows or result sets are ignored.
                        if (reader.Read())
                        {
                            // Column names must match the procedure's result set; a missing column
                            // or a DBNull in either integer column throws, and that lands in the
                            // catch below.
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
                // Every failure denies the force login and reports zero attempts with the caller's
                // limit, e.g. a limit of 3 gives CurrentAttempts 0 and MaxAttemptsPerDay 3.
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
                ErrorMessage = "Unknown error checking force login limit",
                CurrentAttempts = 0,
                MaxAttemptsPerDay = maxForceLoginsPerDay
            };
        }

        /// <summary>
        /// Cleanup old attempt records
        /// </summary>
        /// <param name="daysToKeep">Number of days to keep</param>
        /// <returns>Number of records deleted</returns>
        public int CleanupOldAttempts(int daysToKeep = 7)
        {
            // The deleted count is whatever the procedure returns as its first column of the first
            // row; the caller sees 0 both when nothing was removed and when the call failed.
            try
            {
                using (var conn = new SqlConnection(stringConnection))
                using (var cmd = new SqlCommand("TBL_ACCOUNT_CHOOSER_ATTEMPT_CLEANUP", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@daysToKeep", daysToKeep);

                    conn.Open();
                    // ExecuteScalar gives null when there is no row; a DBNull value makes
                    // Convert.ToInt32 throw, which also ends in 0.
                    var result = cmd.ExecuteScalar();
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Get today's attempts for a user
        /// </summary>
        /// <param name="userName">User name</param>
        /// <returns>Number of attempts today</returns>
        public int GetTodaysAttempts(string userName)
        {
            try
            {
                // The date cut uses GETDATE, so "today" is the database server's calendar day, and
                // all of the user's attempts count regardless of IP address or device.
                using (var conn = new SqlConnection(stringConnection))
                using (var cmd = new SqlCommand(@"
                    SELECT COUNT(*) 
                    FROM TBL_ACCOUNT_CHOOSER_ATTEMPT 
                    WHERE USER_NAME = @userName 
                    AND CAST(ATTEMPT_DATETIME AS DATE) = CAST(GETDATE() AS DATE)", conn))
                {
                    cmd.Parameters.AddWithValue("@userName", userName);
                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    // COUNT(*) always yields one row, so a user with no attempts gets 0 from the
                    // query itself.
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Force login result class
        /// </summary>
        public class ForceLoginResult
        {
            /// <summary>
            /// False on every failure path of CheckForceLoginLimit, so a caller can test this flag
            /// alone.
            /// </summary>
            public bool CanForceLogin { get; set; }
            public string? ErrorMessage { get; set; }
            public int CurrentAttempts { get; set; }
            public int MaxAttemptsPerDay { get; set; }
        }
    }
}
