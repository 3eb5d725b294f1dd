/*
 * Manages per-device login sessions in SQL Server. Stored procedures check whether a device may
 * log in and issue a token, validate a token, end one session or all of a user's sessions, and
 * purge old sessions. A direct query lists a user's device rows. Each call opens its own
 * connection from the stored connection string, and the timeout and multiple-device setting fixed
 * at construction are sent to the procedures that take them. Static helpers build a header
 * fingerprint and resolve the client IP. Most failures become false, zero, empty or error-message
 * results, but ForceLogoutUser lets exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace QlmServerUtils
{
    public class QlmDeviceSessionMgr
    {
        /// <summary>
        /// Each method builds and disposes a new SqlConnection from this string, so no connection
        /// is held open between calls.
        /// </summary>
        private readonly string _connectionString;
        private readonly int _sessionTimeoutMinutes;
        private readonly bool _allowMultipleDevices;

        /// <summary>
        /// Filled from the first row returned by the check procedure, or built locally with
        /// CanLogin false on failure.
        /// </summary>
        public class DeviceSessionResult
        {
            public bool CanLogin { get; set; }
            public string ErrorMessage { get; set; }
            public string SessionToken { get; set; }
            /// <summary>
            /// Null when the procedure returns a database NULL for this column.
            /// </summary>
            public string OtherDeviceNames { get; set; }
        }

        public class DeviceSession
        {
            public string DeviceID { get; set; }
            public string DeviceName { get; set; }
            public DateTime LoginDate { get; set; }
            public DateTime LastActivity { get; set; }
            public string IPAddress { get; set; }
            public string UserAgent { get; set; }
        }

        /// <summary>
        /// The defaults are a 60-minute timeout and one device per user; neither value is
        /// range-checked here.
        /// </summary>
        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, bool allowMultipleDevices = false)
        {
            _connectionString = connectionString;
            _sessionTimeoutMinutes = sessionTimeoutMinutes;
            _allowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Check if a device can login and create a new session
        /// </summary>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName, 
            string deviceFingerprint, string ipAddress, string userAgent)
        {
            // Any exception, such as a failed connection or a missing or NULL CanLogin column, is
            // turned into a CanLogin false result whose message carries the exception text.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QLM_CheckDeviceSession", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserName", userName);
                    cmd.Parameters.AddWithValue("@MachineName", deviceId);
                    // A blank or whitespace device name goes as NULL; the next three values become
                    // NULL only when null, so an empty string is passed as-is.
                    cmd.Parameters.AddWithValue("@MachineAlias", string.IsNullOrWhiteSpace(deviceName) ? (object)DBNull.Value : deviceName);
                    cmd.Parameters.AddWithValue("@Fingerprint", deviceFingerprint ?? (object)DBNull.Value);
                    cmd.Parameters.AddWithValue("@IPAddress", ipAddress ?? (object)DBNull.Value);
                    cmd.Parameters.AddWithValue("@UserAgent", userAgent ?? (object)DBNull.Value);
                    cmd.Parameters.AddWithValue("@SessionTimeoutMinutes", _sessionTimeoutMinutes);
                    cmd.Parameters.AddWithValue("@AllowMultipleDevices", _allowMultipleDevices);

                    conn.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row is read; if there is none, control falls through to
                        // the generic failure result below.
                        if (reader.Read())
                        {
                            // Convert.ToString of a database NULL ErrorMessage yields an empty
                            // string, not null.
                            return new DeviceSessionResult
                            {
                                CanLogin = Convert.ToBoolean(reader["CanLogin"]),
                                ErrorMessage = Convert.ToString(reader["ErrorMessage"]),
                                SessionToken = reader["SessionToken"] == DBNull.Value ? null : Convert.ToString(reader["SessionToken"]),
                                OtherDeviceNames = reader["OtherDeviceNames"] == DBNull.Value ? null : Convert.ToString(reader["OtherDeviceNames"])
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new DeviceSessionResult
                {
                    CanLogin = false,
                    ErrorMessage = $"Error checking device session: {ex.Message}",
                    SessionToken = null,
                    OtherDeviceNames = null
                };
            }

            // Reached only when the procedure returns no row.
            return new DeviceSessionResult
            {
                CanLogin = false,
                ErrorMessage = "Failed to check device session",
                SessionToken = null,
                OtherDeviceNames = null
            };
        }

        /// <summary>
        /// Validate if a session token is still active for a device
        /// </summary>
        public bool ValidateDeviceSession(string userName, string deviceId, string sessionToken)
        {
            // Every failure, including a connection error, returns false, so callers cannot tell
            // an outage from an invalid token.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QLM_ValidateDeviceSession", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserName", userName);
                    cmd.Parameters.AddWithValue("@MachineName", deviceId);
                    cmd.Parameters.AddWithValue("@SessionToken", sessionToken);
                    cmd.Parameters.AddWithValue("@SessionTimeoutMinutes", _sessionTimeoutMinutes);

                    conn.Open();
                    object result = cmd.ExecuteScalar();
                    // ExecuteScalar gives the first column of the first row or null when there are
                    // no rows; for example 1 gives true, 0 gives false, and a database NULL throws
                    // inside Convert and ends up as false.
                    return result != null && Convert.ToBoolean(result);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Invalidate a device session (logout)
        /// </summary>
        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, out string errorMessage)
        {
            // Stays 0 if an exception occurs; a non-empty errorMessage is then the only sign of
            // failure.
            int result = 0;
            errorMessage = string.Empty;

            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QLM_InvalidateDeviceSession", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Blank or whitespace values of any of the three arguments are sent as NULL,
                    // leaving the procedure to decide which sessions match.
                    cmd.Parameters.AddWithValue("@UserName", string.IsNullOrWhiteSpace(userName) ? (object)DBNull.Value : userName);
                    cmd.Parameters.AddWithValue("@MachineName", string.IsNullOrWhiteSpace(deviceId) ? (object)DBNull.Value : deviceId);
                    cmd.Parameters.AddWithValue("@SessionToken", string.IsNullOrWhiteSpace(sessionToken) ? (object)DBNull.Value : sessionToken);

                    // Captures the integer given by the procedure's RETURN statement, which
                    // becomes the method's result.
                    SqlParameter returnParam = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
                    returnParam.Direction = ParameterDirection.ReturnValue;

                    conn.Open();
                    cmd.ExecuteNonQuery();
                    // The return value is only populated after ExecuteNonQuery has completed.
                    result = (int)returnParam.Value;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Generate a device fingerprint based on IP, User-Agent, and other HTTP headers
        /// </summary>
        public static string GenerateDeviceFingerprint(QlmServerHelper.QlmContext context)
        {
            // Without an HTTP request the fingerprint is null, which CheckDeviceSession sends as
            // NULL.
            if (context.HttpContext?.Request == null)
                return null;

            var request = context.HttpContext.Request;
            // Four header values joined by '|'. A missing header contributes an empty string, so a
            // request with only Accept-Language "en" gives "||en|". X-Forwarded-For is used raw
            // here, regardless of the loopback rule in GetClientIPAddress.
            var fingerprintData = $"{request.Headers["X-Forwarded-For"]}|{request.Headers["User-Agent"]}|" +
                                $"{request.Headers["Accept-Language"]}|{request.Headers["Accept-Encoding"]}";

            // Create a simple hash
            return ComputeHash(fingerprintData);
        }

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 bytes: 16 bytes rendered as 32 hex characters.
        /// </summary>
        private static string ComputeHash(string input)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);
                
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // "X2" writes each byte as two uppercase hex digits, so 0x0A becomes "0A".
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Get client IP address from HTTP context
        /// </summary>
        public static string GetClientIPAddress(QlmServerHelper.QlmContext context)
        {
            if (context.HttpContext?.Request == null)
                return null;

            var request = context.HttpContext.Request;
            // The proxy headers are believed only from a proxy on this machine (a loopback connection).
            // X-Forwarded-For can hold a comma-separated chain of addresses; the last entry is the one
            // that proxy added.
            var remoteIp = context.HttpContext.Connection?.RemoteIpAddress;
            bool fromProxy = remoteIp != null && System.Net.IPAddress.IsLoopback(remoteIp);
            // Indexing with [^1] takes the last comma-separated entry: "A, B" yields "B". An
            // absent header splits to a single empty entry, which leads to the X-Real-IP check.
            string ipAddress = fromProxy ? request.Headers["X-Forwarded-For"].ToString().Split(',')[^1].Trim() : null;
            
            if (fromProxy && string.IsNullOrEmpty(ipAddress))
            {
                // X-Real-IP is only consulted for loopback connections whose X-Forwarded-For gave
                // nothing.
                ipAddress = request.Headers["X-Real-IP"];
            }

            // Falls back to the socket's remote address when no proxy header is taken; this can
            // still be null if the connection has no remote address.
            if (string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = context.HttpContext.Connection?.RemoteIpAddress?.ToString();
            }

            return ipAddress;
        }

        /// <summary>
        /// Cleanup stale sessions (maintenance task)
        /// </summary>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440)
        {
            // Exceptions are swallowed, so callers get no indication that cleanup failed.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QLM_CleanupStaleSessions", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The default of 1440 minutes is 24 hours and is independent of the session
                    // timeout given to the constructor.
                    cmd.Parameters.AddWithValue("@StaleThresholdMinutes", staleSessionThresholdMinutes);

                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                // Silent fail for maintenance task
            }
        }

        /// <summary>
        /// Force logout a user from all devices
        /// </summary>
        public void ForceLogoutUser(string userName)
        {
            // The bare throw rethrows with the original stack trace, so unlike the other methods a
            // database failure reaches the caller.
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand("QLM_InvalidateAllDeviceSessions", conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserName", userName);

                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get active devices for a user
        /// </summary>
        public List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            // Returned even on failure: empty if the query fails early, or holding the rows read
            // before an exception.
            var sessions = new List<DeviceSession>();

            try
            {
                // A parameterized query rather than a procedure. It has no filter on LastAccess or
                // the timeout, so every row for the user is returned, newest LastAccess first. The
                // UserID column is selected but not mapped.
                using (SqlConnection conn = new SqlConnection(_connectionString))
                using (SqlCommand cmd = new SqlCommand(
                    @"SELECT MachineName, MachineAlias, LoginTime, LastAccess, IPAddress, UserAgent, UserID 
                      FROM QLM_UserMachineAccess 
                      WHERE UserID = @UserName 
                      ORDER BY LastAccess DESC", conn))
                {
                    cmd.Parameters.AddWithValue("@UserName", userName);

                    conn.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sessions.Add(new DeviceSession
                            {
                                DeviceID = reader["MachineName"]?.ToString(),
                                DeviceName = reader["MachineAlias"]?.ToString(),
                                LoginDate = Convert.ToDateTime(reader["LoginTime"]),
                                LastActivity = Convert.ToDateTime(reader["LastAccess"]),
                                IPAddress = reader["IPAddress"]?.ToString(),
                                UserAgent = reader["UserAgent"]?.ToString()
                            });
                        }
                    }
                }
            }
            catch
            {
                // Silent fail
            }

            // Callers cannot distinguish a user with no rows from a failed query.
            return sessions;
        }
    }
}
