/*
 * Tracks per-user device login sessions in SQL Server, mostly through stored procedures. A caller
 * first derives a request fingerprint and client IP with the static helpers, then passes them to
 * CheckDeviceSession. That call lets the database decide whether the login may proceed under the
 * timeout and multi-device settings fixed at construction. Sessions end singly through
 * InvalidateDeviceSession, per user through ForceLogoutUser, or by age through
 * CleanupStaleSessions. Failures are handled differently: the check and invalidate calls report
 * them in their results, cleanup ignores them, and forced logout and session listing rethrow them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// Each method opens and disposes its own connection, so between calls an instance holds only
    /// the three readonly settings below.
    /// </summary>
    public class QlmDeviceSessionMgr
    {
        private readonly string connectionString;
        /// <summary>
        /// Sent unchanged to the check procedure on every call; this class never compares times
        /// itself.
        /// </summary>
        private readonly int sessionTimeoutMinutes;
        private readonly bool allowMultipleDevices;

        /// <summary>
        /// Outcome of a login check, built from the first row the check procedure returns or from
        /// one of the two failure paths.
        /// </summary>
        public class DeviceSessionResult
        {
            public bool CanLogin { get; set; }

            public string ErrorMessage { get; set; }

            public string SessionToken { get; set; }

            /// <summary>
            /// Null when the procedure returns NULL for this column or when the check failed.
            /// </summary>
            public string OtherDeviceNames { get; set; }
        }

        /// <summary>
        /// One row of the session table as read by GetActiveSessionsForUser.
        /// </summary>
        public class DeviceSession
        {
            public string DeviceID { get; set; }

            public string DeviceName { get; set; }

            public DateTime LoginDate { get; set; }

            public DateTime LastActivity { get; set; }

            public string IPAddress { get; set; }

            public string UserAgent { get; set; }
        }

        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, bool allowMultipleDevices = false)
        {
            this.connectionString = connectionString;
            this.sessionTimeoutMinutes = sessionTimeoutMinutes;
            this.allowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Only the first row of the procedure's result is read. If there is no row, the method
        /// falls through to the generic refusal at the end. A database or connection exception
        /// instead produces a refusal whose message carries the exception text. Either way the
        /// caller gets a non-null result with CanLogin false.
        /// </summary>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName,
            string deviceFingerprint, string ipAddress, string userAgent)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(this.connectionString))
                {
                    using (SqlCommand command = new SqlCommand("dbo.usp_QlfCheckDeviceSession", connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@UserName", (object)userName);
                        command.Parameters.AddWithValue("@DeviceID", (object)deviceId);
                        // A blank or whitespace-only device name is sent as NULL, while the
                        // fingerprint, IP and agent become NULL only when actually null, so an
                        // empty string for those is passed through as-is.
                        command.Parameters.AddWithValue("@DeviceName", string.IsNullOrWhiteSpace(deviceName) ? (object)DBNull.Value : deviceName);
                        command.Parameters.AddWithValue("@DeviceFingerprint", deviceFingerprint != null ? (object)deviceFingerprint : (object)DBNull.Value);
                        command.Parameters.AddWithValue("@IPAddress", ipAddress != null ? (object)ipAddress : (object)DBNull.Value);
                        command.Parameters.AddWithValue("@UserAgent", userAgent != null ? (object)userAgent : (object)DBNull.Value);
                        command.Parameters.AddWithValue("@SessionTimeoutMinutes", this.sessionTimeoutMinutes);
                        command.Parameters.AddWithValue("@AllowMultipleDevices", this.allowMultipleDevices);

                        connection.Open();
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                return new DeviceSessionResult
                                {
                                    CanLogin = Convert.ToBoolean(reader["CanLogin"]),
                                    ErrorMessage = Convert.ToString(reader["ErrorMessage"]),
                                    SessionToken = reader["SessionToken"] == DBNull.Value ? (string)null : Convert.ToString(reader["SessionToken"]),
                                    OtherDeviceNames = reader["OtherDeviceNames"] == DBNull.Value ? (string)null : Convert.ToString(reader["OtherDeviceNames"])
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new DeviceSessionResult
                {
                    CanLogin = false,
                    ErrorMessage = "Database error: " + ex.Message,
                    SessionToken = (string)null,
                    OtherDeviceNames = (string)null
                };
            }
            return new DeviceSessionResult
            {
                CanLogin = false,
                ErrorMessage = "Unable to verify device session",
                SessionToken = (string)null,
                OtherDeviceNames = (string)null
            };
        }

        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, out string errorMessage)
        {
            int result = 0;
            errorMessage = string.Empty;

            try
            {
                using (SqlConnection connection = new SqlConnection(this.connectionString))
                {
                    using (SqlCommand command = new SqlCommand("dbo.usp_QlfInvalidateDeviceSession", connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@UserName", string.IsNullOrWhiteSpace(userName) ? (object)DBNull.Value : userName);
                        command.Parameters.AddWithValue("@DeviceID", string.IsNullOrWhiteSpace(deviceId) ? (object)DBNull.Value : deviceId);
                        command.Parameters.AddWithValue("@SessionToken", string.IsNullOrWhiteSpace(sessionToken) ? (object)DBNull.Value : sessionToken);
                        SqlParameter outputParam = (SqlParameter)command.Parameters.Add("@RowsAffected", SqlDbType.Int);
                        outputParam.Direction = ParameterDirection.Output;

                        connection.Open();
                        command.ExecuteNonQuery();

                        // If the procedure leaves the output unset, its value is DBNull and this
                        // cast throws. The catch below then reports it, and the method returns 0.
                        result = (int)outputParam.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Returns null when there is no current request. Otherwise the hash covers only four
        /// request headers, so two clients sending identical headers produce the same fingerprint.
        /// </summary>
        public static string GenerateDeviceFingerprint(QlmContext context)
        {
            var http = context.HttpContext?.Request;
            if (http == null) return null;

            var request = context.HttpContext.Request;

            var userAgent = request.Headers["User-Agent"];
            var language = request.Headers["Accept-Language"];
            var encoding = request.Headers["Accept-Encoding"];
            var accept = request.Headers["Accept"];

            // A missing header renders as empty, so a request with only a User-Agent of U hashes
            // the string "U|||".
            var fingerprintInput = $"{userAgent}|{language}|{encoding}|{accept}";

            return ComputeMD5Hash(fingerprintInput);
        }
        
        /// <summary>
        /// MD5 yields 16 bytes, and the loop below writes each as two lowercase hex digits, giving
        /// a 32-character string. The "x2" format keeps leading zeros, so byte 10 becomes "0a"
        /// rather than "a".
        /// </summary>
        private static string ComputeMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Picks a client address by this priority: the last X-Forwarded-For entry, then X-Real-IP
        /// (both only when the peer is loopback), then the socket's remote address. Returns null
        /// when there is no request.
        /// </summary>
        public static string GetClientIPAddress(QlmContext context)
        {
            var request = context.HttpContext?.Request;
            if (request == null) return null;

            // The forwarding headers are believed only from a proxy on this machine; the last address is the one it added.
            var remoteIp = context.HttpContext.Connection?.RemoteIpAddress;
            var fromProxy = remoteIp != null && System.Net.IPAddress.IsLoopback(remoteIp);
            // With header "A, B" the split takes "B". A missing header gives an empty string,
            // whose split yields one empty entry, so the X-Real-IP fallback runs.
            var clientIp = fromProxy ? request.Headers["X-Forwarded-For"].ToString().Split(',')[^1].Trim() : null;

            if (fromProxy && string.IsNullOrEmpty(clientIp))
                clientIp = request.Headers["X-Real-IP"];

            // Also reached when the loopback proxy sent neither header, in which case the returned
            // address is the loopback one.
            if (string.IsNullOrEmpty(clientIp))
                if (context.HttpContext.Connection != null)
                    clientIp = context.HttpContext.Connection.RemoteIpAddress?.ToString();

            return clientIp;
        }

        /// <summary>
        /// The default of 1440 minutes is one day. Age is judged entirely inside the procedure, and
        /// any exception is discarded, so the caller cannot tell whether stale rows were removed.
        /// </summary>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(this.connectionString))
                {
                    using (SqlCommand command = new SqlCommand("dbo.usp_QlfCleanupStaleSessions", connection))
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@StaleSessionThresholdMinutes", staleSessionThresholdMinutes);

                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes every stored session row for the user, whatever the device or token, using a
        /// direct statement instead of a stored procedure.
        /// </summary>
        public void ForceLogoutUser(string userName)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(this.connectionString))
                {
                    using (SqlCommand command = new SqlCommand(@"
                        DELETE FROM QlmLicenseDB.dbo.QlmUserDeviceSessions
                        WHERE UserName = @UserName", connection))
                    {
                        command.Parameters.AddWithValue("@UserName", userName);

                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                // Passed on, so the caller knows sessions may still be active
                throw;
            }
        }

        /// <summary>
        /// Lists every stored row for the user, most recent activity first. The query applies no
        /// timeout filter, so rows past the session timeout are included until something deletes
        /// them.
        /// </summary>
        public System.Collections.Generic.List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            var sessions = new System.Collections.Generic.List<DeviceSession>();

            try
            {
                using (SqlConnection connection = new SqlConnection(this.connectionString))
                {
                    using (SqlCommand command = new SqlCommand(@"
                        SELECT DeviceID, DeviceName, LoginDate, LastActivity, IPAddress, UserAgent
                        FROM QlmLicenseDB.dbo.QlmUserDeviceSessions
                        WHERE UserName = @UserName
                        ORDER BY LastActivity DESC", connection))
                    {
                        command.Parameters.AddWithValue("@UserName", userName);

                        connection.Open();
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                sessions.Add(new DeviceSession
                                {
                                    DeviceID = reader["DeviceID"]?.ToString(),
                                    DeviceName = reader["DeviceName"]?.ToString(),
                                    LoginDate = Convert.ToDateTime(reader["LoginDate"]),
                                    LastActivity = Convert.ToDateTime(reader["LastActivity"]),
                                    IPAddress = reader["IPAddress"]?.ToString(),
                                    UserAgent = reader["UserAgent"]?.ToString()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Passed on, so the caller does not take a failed read for no sessions
                throw;
            }

            return sessions;
        }
    }
}
