/*
 * Checks and maintains a per-user daily limit on forced logins in a SQL Server database, reached
 * through the connection string given at construction. Each method opens its own connection, runs
 * one stored procedure or query and disposes of it, so calls share nothing but that string. No
 * method lets an exception escape. The limit check falls back to a result that denies the login,
 * and the two counters fall back to zero, so a database failure reads the same as no attempts.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace QlmServerUtils
{
    public class QlmForceLoginMgr
    {
        private readonly string _connectionString;
        private readonly QlmServerPropertyMgr qlmServerPropertyMgr;
        public QlmForceLoginMgr(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Outcome of the limit check, read from the procedure's row or built locally when the
        /// check cannot run.
        /// </summary>
        public class ForceLoginResult
        {
            public bool CanForceLogin { get; set; }
            public string ErrorMessage { get; set; }
            public int CurrentAttempts { get; set; }
            public int MaxAttemptsPerDay { get; set; }
        }

        /// <summary>
        /// Only the first row the procedure returns is read, and the decision itself is made by the
        /// procedure.
        /// </summary>
        public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, 
            string ipAddress = null, string deviceId = null)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QlmCheckForceLoginLimit", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserName", userName);
                    cmd.Parameters.AddWithValue("@MaxForceLoginsPerDay", maxForceLoginsPerDay);
                    // A parameter whose value is null is not sent at all, so a missing IP or
                    // device ID is passed as DBNull.Value, which reaches the procedure as SQL
                    // NULL.
                    cmd.Parameters.AddWithValue("@IPAddress", (object)ipAddress ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@DeviceID", (object)deviceId ?? DBNull.Value);

                    conn.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Convert.ToString turns a NULL message into an empty string, while a
                            // NULL flag or count makes its conversion throw and lands in the catch
                            // below.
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
                // Any failure, from the connection to a missing column, denies the login and
                // reports zero attempts against the cap passed in.
                return new ForceLoginResult
                {
                    CanForceLogin = false,
                    ErrorMessage = "Force login check failed: " + ex.Message,
                    CurrentAttempts = 0,
                    MaxAttemptsPerDay = maxForceLoginsPerDay
                };
            }

            // Reached only when the procedure returns no row, and this is also a denial.
            return new ForceLoginResult
            {
                CanForceLogin = false,
                ErrorMessage = "Force login check failed",
                CurrentAttempts = 0,
                MaxAttemptsPerDay = maxForceLoginsPerDay
            };
        }

        /// <summary>
        /// Returns the procedure's first value as an int. No row gives 0, and a NULL value or any
        /// error also gives 0 through the catch.
        /// </summary>
        public int CleanupOldAttempts(int daysToKeep = 7)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QlmCleanupForceLoginAttempts", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@DaysToKeep", daysToKeep);

                    conn.Open();
                    object result = cmd.ExecuteScalar();
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the counter directly from the table, and "today" is the database server's date
        /// from GETDATE, not the caller's.
        /// </summary>
        public int GetTodaysAttempts(string userName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand(@"
                        SELECT ISNULL(AttemptCount, 0) 
                        FROM MobileAppForceLoginAttempts 
                        WHERE UserName = @UserName 
                            AND AttemptDate = CAST(GETDATE() AS DATE)", conn))
                {
                    cmd.Parameters.AddWithValue("@UserName", userName);
                    conn.Open();
                    object result = cmd.ExecuteScalar();
                    // No row for today yields null and so 0; if several rows match, only the first
                    // value is returned.
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
