/*
 * Enforces a per-day limit on forced logins for a user through the database named by the
 * connection string. Each call opens its own connection and disposes it. CheckForceLoginLimit runs
 * the stored procedure X_SP_CheckAndRecordForceLogin and maps its first row to a ForceLoginResult.
 * The other two methods return counts. No method throws: failures become a denying result or a
 * count of 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace QlmServerUtils
{
    public class QlmForceLoginMgr
    {
        private readonly string m_connectionString;
        private readonly QlmServerPropertyMgr m_propertyMgr;

        public QlmForceLoginMgr(string connectionString)
        {
            m_connectionString = connectionString;
        }

        /// <summary>
        /// The result is denying whenever the answer is unknown. A thrown exception or an empty
        /// result set both give CanForceLogin false, CurrentAttempts 0 and the caller's limit.
        /// </summary>
        public ForceLoginResult CheckForceLoginLimit(string userName, int maxForceLoginsPerDay, string ipAddress = null, string deviceId = null)
        {
            try
            {
                using (SqlConnection cn = QlmDatabaseUtility.GetConnection(m_connectionString))
                using (SqlCommand cmd = QlmDatabaseUtility.GetCommand("X_SP_CheckAndRecordForceLogin", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserName", userName);
                    cmd.Parameters.AddWithValue("@MaxForceLoginsPerDay", maxForceLoginsPerDay);
                    // Null optional values are sent as DBNull, because a parameter whose Value is
                    // null is not sent at all, while DBNull reaches the procedure as SQL NULL.
                    cmd.Parameters.AddWithValue("@IpAddress", ipAddress != null ? (object)ipAddress : DBNull.Value);
                    cmd.Parameters.AddWithValue("@DeviceId", deviceId != null ? (object)deviceId : DBNull.Value);

                    cn.Open();
                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        // Only the first row is read, and any further rows are ignored.
                        if (rdr.Read())
                        {
                            // A DBNull ErrorMessage becomes an empty string through ToString. A
                            // DBNull in the other three columns fails conversion and lands in the
                            // catch below.
                            return new ForceLoginResult
                            {
                                CanForceLogin = Convert.ToBoolean(rdr["CanForceLogin"]),
                                ErrorMessage = rdr["ErrorMessage"].ToString(),
                                CurrentAttempts = Convert.ToInt32(rdr["CurrentAttempts"]),
                                MaxAttemptsPerDay = Convert.ToInt32(rdr["MaxAttemptsPerDay"])
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is prefixed so the caller can tell a database failure from a
                // refusal by the procedure.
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
                ErrorMessage = "Unable to verify force login limit.",
                CurrentAttempts = 0,
                MaxAttemptsPerDay = maxForceLoginsPerDay
            };
        }

        public int CleanupOldAttempts(int daysToKeep = 7)
        {
            try
            {
                using (SqlConnection cn = QlmDatabaseUtility.GetConnection(m_connectionString))
                using (SqlCommand cmd = QlmDatabaseUtility.GetCommand("X_SP_CleanupForceLoginAttempts", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@DaysToKeep", daysToKeep);

                    cn.Open();
                    object result = cmd.ExecuteScalar();
                    // A null scalar, meaning no result set, gives 0. DBNull cannot be converted,
                    // so it is caught and also gives 0.
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch
            {
                // Errors are swallowed, so a caller cannot tell a failure from zero rows.
                return 0;
            }
        }

        /// <summary>
        /// Runs a text query calling the scalar function dbo.X_FN_GetTodaysForceLogins. The user
        /// name stays a parameter rather than being joined into the SQL.
        /// </summary>
        public int GetTodaysAttempts(string userName)
        {
            try
            {
                using (SqlConnection cn = QlmDatabaseUtility.GetConnection(m_connectionString))
                using (SqlCommand cmd = QlmDatabaseUtility.GetCommand("SELECT dbo.X_FN_GetTodaysForceLogins(@UserName)", cn))
                {
                    cmd.Parameters.AddWithValue("@UserName", userName);

                    cn.Open();
                    object result = cmd.ExecuteScalar();
                    return result != null ? Convert.ToInt32(result) : 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Plain holder for the outcome of CheckForceLoginLimit.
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
