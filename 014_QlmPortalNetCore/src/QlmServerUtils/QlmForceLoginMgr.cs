/*
 * Enforces and inspects a per-day cap on forced logins for a user, using SQL Server. Each public
 * method opens its own connection from the stored connection string, runs one command and disposes
 * everything, so the methods need no call order. CheckForceLoginLimit hands the decision to a
 * stored procedure and fails open: any error or empty reply still yields a result that permits the
 * login. GetTodaysAttempts counts the current UTC day's ForceLoginAttempt rows, and
 * CleanupOldAttempts deletes rows by age. Both of these catch every error and return 0.
 */
using System;
using System.Data.SqlClient;
using QlmLicenseLib;
using Brilanor;

namespace QlmServerUtils
{
    /// <summary>
    /// Manager class for handling force login attempt checks
    /// </summary>
    public class QlmForceLoginMgr
    {
        /// <summary>
        /// Only a connection string is kept, never an open connection, so each call builds and
        /// disposes its own.
        /// </summary>
        readonly String connString;
        readonly QlmServerPropertyMgr propertyMgr;

        public QlmForceLoginMgr(string connectionString)
        {
            this.connString = connectionString;
        }

        /// <summary>
        /// Result class for force login checks
        /// </summary>
        public class ForceLoginResult
        {
            public bool CanForceLogin { get; set; }
            public string ErrorMessage { get; set; }
            public int CurrentAttempts { get; set; }
            public int MaxAttemptsPerDay { get; set; }
        }

        /// <summary>
        /// Checks if user has exceeded force login limit and optionally logs the attempt
        /// </summary>
        /// <param name="userName">The username attempting force login</param>
        /// <param name="maxForceLoginsPerDay">Maximum allowed force logins per day (0 = unlimited)</param>
        /// <param name="ipAddress">IP address of force login attempt (optional)</param>
        /// <param name="deviceId">Device ID of force login attempt (optional)</param>
        /// <returns>ForceLoginResult indicating if force login is allowed</returns>
        public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, string ipAddress = null, string deviceId = null)
        {
            // Every failure inside this block, from connecting through converting the returned
            // columns, ends in the catch below, which allows the force login.
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The batch declares local variables for the procedure's OUTPUT parameters and
                    // then SELECTs them as one row, so a data reader can pick up all four values.
                    using (SqlCommand cmd = new SqlCommand(@"
                                DECLARE @CanForce BIT, 
                                        @ErrMsg NVARCHAR(500), 
                                        @AttemptCount INT, 
                                        @MaxCount INT

                                EXEC sp_checkForceLoginLimit 
                                    @user_id = @UserName,
                                    @max_forces_per_day = @MaxForceLoginsPerDay,
                                    @ip_address = @IpAddress,
                                    @device_id = @DeviceId,
                                    @can_force = @CanForce OUTPUT,
                                    @err_msg = @ErrMsg OUTPUT,
                                    @attempt_count_today = @AttemptCount OUTPUT,
                                    @max_count = @MaxCount OUTPUT
                                    
                                SELECT 
                                    @CanForce AS CanForce,
                                    @ErrMsg AS ErrorMessage,
                                    @AttemptCount AS CurrentAttempts,
                                    @MaxCount AS MaxAttemptsPerDay", conn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@UserName", userName);
                        cmd.Parameters.AddWithValue("@MaxForceLoginsPerDay", maxForceLoginsPerDay);
                        // Null optional arguments are swapped for DBNull.Value so they reach the
                        // procedure as SQL NULL; a plain null would not be sent as a value.
                        cmd.Parameters.AddWithValue("@IpAddress", ipAddress ?? (object)DBNull.Value);
                        cmd.Parameters.AddWithValue("@DeviceId", deviceId ?? (object)DBNull.Value);

                        conn.Open();
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            // If the batch returns no row, control skips to the permissive default
                            // at the end of the method.
                            if (reader.Read())
                            {
                                // If any output column comes back NULL, the Convert call throws on
                                // DBNull, and the catch turns that into an allowed result.
                                return new ForceLoginResult
                                {
                                    CanForceLogin = Convert.ToBoolean(reader["CanForce"]),
                                    ErrorMessage = Convert.ToString(reader["ErrorMessage"]),
                                    CurrentAttempts = Convert.ToInt32(reader["CurrentAttempts"]),
                                    MaxAttemptsPerDay = Convert.ToInt32(reader["MaxAttemptsPerDay"])
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If stored procedure doesn't exist or fails, return default allowing force login
                return new ForceLoginResult
                {
                    CanForceLogin = true,
                    ErrorMessage = "Warning: Unable to check force login limit. " + ex.Message,
                    CurrentAttempts = 0,
                    MaxAttemptsPerDay = maxForceLoginsPerDay
                };
            }

            // Reached only when the reader produced no row. The caller's limit is echoed back and
            // zero attempts are reported.
            return new ForceLoginResult
            {
                CanForceLogin = true,
                ErrorMessage = "",
                CurrentAttempts = 0,
                MaxAttemptsPerDay = maxForceLoginsPerDay
            };
        }

        /// <summary>
        /// Cleans up old force login attempt records
        /// </summary>
        /// <param name="daysToKeep">Number of days of attempt history to keep</param>
        /// <returns>Number of records deleted</returns>
        public int CleanupOldAttempts(int daysToKeep = 7)
        {
            // Starts at 0 so any failure reports that nothing was deleted.
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The cutoff is the current UTC time minus daysToKeep days. For example, 7
                    // removes rows older than exactly one week, 0 removes everything older than
                    // now, and a negative value moves the cutoff into the future. @@ROWCOUNT must
                    // be read right after the DELETE, before another statement resets it.
                    using (SqlCommand cmd = new SqlCommand(@"
                        DELETE FROM ForceLoginAttempt 
                            WHERE attemptTime < DATEADD(DAY, -@DaysToKeep, GETUTCDATE())
                        SELECT CAST(@@ROWCOUNT AS INT) AS DeleteCount
                    ", conn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@DaysToKeep", daysToKeep);

                        conn.Open();
                        // ExecuteScalar returns the first column of the first row, which here is
                        // the DeleteCount from the trailing SELECT.
                        object deleteCountResult = cmd.ExecuteScalar();
                        result = deleteCountResult != null ? Convert.ToInt32(deleteCountResult) : 0;
                    }
                }
            }
            catch (Exception)
            {
                // Cleanup is not critical, continue
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Gets the number of force login attempts by a user today
        /// </summary>
        /// <param name="userName">The username</param>
        /// <returns>Number of force login attempts today</returns>
        public int GetTodaysAttempts(string userName)
        {
            // Also serves as the value returned when the query fails.
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Only FORCE_LOGIN and FORCE_LOGOUT rows are counted, and the day is compared
                    // by UTC calendar date, not a rolling 24 hours. For example, an attempt at
                    // 23:30 UTC yesterday does not count toward today. COUNT(*) always yields a
                    // number, even when no rows match.
                    using (SqlCommand cmd = new SqlCommand(@"
                        SELECT CAST((
                            SELECT COUNT(*) FROM ForceLoginAttempt 
                            WHERE userName = @UserName 
                            AND actionType IN ('FORCE_LOGIN', 'FORCE_LOGOUT') 
                            AND CAST(attemptTime AS DATE) = CAST(GETUTCDATE() AS DATE)
                        ) AS INT) AS AttemptCount
                    ", conn))
                    {
                        cmd.Parameters.AddWithValue("@UserName", userName);
                        conn.Open();
                        object attemptCount = cmd.ExecuteScalar();
                        // The null check only guards against a missing row. When the query
                        // succeeds, the count is always present.
                        result = attemptCount != null ? Convert.ToInt32(attemptCount) : 0;
                    }
                }
            }
            catch (Exception)
            {
                // If query fails or table doesn't exist, return 0
                result = 0;
            }

            return result;
        }
    }
}
