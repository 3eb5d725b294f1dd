/*
 * Tracks login sessions per user and device in a SQL Server database, through stored procedures
 * and two direct queries on UserDeviceSessions. Every database method opens and disposes its own
 * connection, and they share only the timeout and multi-device settings fixed in the constructor.
 * CheckDeviceSession hands out the session token that ValidateDeviceSession and
 * InvalidateDeviceSession later take. The static helpers read the HTTP request to derive a
 * fingerprint string and a client IP, which are among the values CheckDeviceSession sends.
 * Failures are handled differently per method: the check, validate and invalidate calls turn
 * exceptions into result values, cleanup swallows them, and force logout and session listing
 * rethrow them.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace QlmServerUtils
{
    /// <summary>
    /// Manages device session tracking to prevent simultaneous logins from multiple devices
    /// </summary>
    public class QlmDeviceSessionMgr
    {
        /// <summary>
        /// Read on every database call; each method opens its own connection with it, so the
        /// manager keeps no open connection between calls.
        /// </summary>
        private readonly string _connectionString;
        /// <summary>
        /// Sent to the check and validate procedures only; invalidation and stale cleanup do not
        /// use it, and cleanup takes its own threshold instead.
        /// </summary>
        private readonly int _sessionTimeoutMinutes;
        /// <summary>
        /// Sent only to QlmDeviceSessionCheck, so whether a second device is refused is decided
        /// inside that procedure rather than here.
        /// </summary>
        private readonly bool _allowMultipleDevices;

        /// <summary>
        /// Initializes the device session manager
        /// </summary>
        /// <param name="connectionString">Database connection string</param>
        /// <param name="sessionTimeoutMinutes">Minutes of inactivity before session expires</param>
        /// <param name="allowMultipleDevices">Whether to allow same user on multiple devices</param>
        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, bool allowMultipleDevices = false)
        {
            _connectionString = connectionString;
            _sessionTimeoutMinutes = sessionTimeoutMinutes;
            _allowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Checks if user can login and creates a session if allowed
        /// </summary>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName, 
            string deviceFingerprint, string ipAddress, string userAgent)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("QlmDeviceSessionCheck", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@UserName", userName);
                        cmd.Parameters.AddWithValue("@DeviceID", deviceId);
                        // A blank or whitespace-only device name becomes SQL NULL, while the next
                        // three values become NULL only when they are null, so an empty
                        // fingerprint, IP or user agent is sent as an empty string.
                        cmd.Parameters.AddWithValue("@DeviceName", string.IsNullOrWhiteSpace(deviceName) ? (object)DBNull.Value : deviceName);
                        cmd.Parameters.AddWithValue("@DeviceFingerprint", deviceFingerprint ?? (object)DBNull.Value);
                        cmd.Parameters.AddWithValue("@IPAddress", ipAddress ?? (object)DBNull.Value);
                        cmd.Parameters.AddWithValue("@UserAgent", userAgent ?? (object)DBNull.Value);
                        cmd.Parameters.AddWithValue("@SessionTimeoutMinutes", _sessionTimeoutMinutes);
                        cmd.Parameters.AddWithValue("@AllowMultipleDevices", _allowMultipleDevices);

                        conn.Open();
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Only the first result row is read. A NULL ErrorMessage comes
                                // back as an empty string, because Convert.ToString turns DBNull
                                // into an empty string, while NULL token and device-name columns
                                // are mapped to null explicitly.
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
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed connection or a missing column, becomes a
                // refusal whose message carries the exception text, so callers see no exception
                // from this method.
                return new DeviceSessionResult
                {
                    CanLogin = false,
                    ErrorMessage = "Device session check failed: " + ex.Message
                };
            }

            // Reached when the procedure returns no rows; with no error text from the database,
            // only the generic message is given.
            return new DeviceSessionResult { CanLogin = false, ErrorMessage = "Device session check failed" };
        }

        /// <summary>
        /// Validates that a session is still active
        /// </summary>
        public bool ValidateDeviceSession(string userName, string deviceId, string sessionToken)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("QlmDeviceSessionValidate", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@UserName", userName);
                        cmd.Parameters.AddWithValue("@DeviceID", deviceId);
                        cmd.Parameters.AddWithValue("@SessionToken", sessionToken);
                        cmd.Parameters.AddWithValue("@SessionTimeoutMinutes", _sessionTimeoutMinutes);

                        conn.Open();
                        object result = cmd.ExecuteScalar();
                        // ExecuteScalar yields null when the procedure returns no rows, which
                        // counts as an invalid session. Any exception, including a value
                        // Convert.ToBoolean cannot read, is caught below and also yields false.
                        return result != null && Convert.ToBoolean(result);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Ends a device session (for logout or device swap)
        /// </summary>
        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, out string errorMessage)
        {
            int deactivatedCount = 0;
            errorMessage = string.Empty;
            
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("QlmDeviceSessionInvalidate", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // Each identifier that is blank becomes SQL NULL. Which combinations of
                        // the three the procedure accepts, and how wide a match it makes, is
                        // decided in the database.
                        cmd.Parameters.AddWithValue("@UserName", string.IsNullOrWhiteSpace(userName) ? (object)DBNull.Value : userName);
                        cmd.Parameters.AddWithValue("@DeviceID", string.IsNullOrWhiteSpace(deviceId) ? (object)DBNull.Value : deviceId);
                        cmd.Parameters.AddWithValue("@SessionToken", string.IsNullOrWhiteSpace(sessionToken) ? (object)DBNull.Value : sessionToken);
                        
                        // Add return value parameter
                        SqlParameter outputParam = cmd.Parameters.Add("@ReturnVal", SqlDbType.Int);
                        outputParam.Direction = ParameterDirection.ReturnValue;

                        conn.Open();
                        cmd.ExecuteNonQuery();
                        // The count comes from the procedure's RETURN value, which can be read
                        // only after the command has run; a procedure that reaches its end with no
                        // RETURN statement yields 0.
                        deactivatedCount = (int)outputParam.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            
            // On failure the result is 0 with errorMessage filled in, so a caller tells "nothing
            // to end" from "call failed" by checking errorMessage, not the count.
            return deactivatedCount;
        }

        /// <summary>
        /// Generates a device fingerprint from browser characteristics
        /// </summary>
        public static string GenerateDeviceFingerprint(QlmServerHelper.QlmContext context)
        {
            // Only a missing HttpContext or Request gives null; a null context itself would throw
            // here.
            if (context.HttpContext?.Request == null) return null;

            HttpRequest request = context.HttpContext.Request;
            
            // Combine multiple browser characteristics to create a stable fingerprint
            string userAgent = request.Headers["User-Agent"];
            string acceptLanguage = request.Headers["User-Languages"];
            
            // Missing headers become empty segments between the pipes. For example, "Mozilla/5.0",
            // no User-Languages, "en-US" and "gzip" give "Mozilla/5.0||en-US|gzip". Header values
            // that appear several times are joined with commas before hashing.
            string rawFingerprint = $"{userAgent}|{acceptLanguage}|{request.Headers["Accept-Language"]}|{request.Headers["Accept-Encoding"]}";
            
            // The fingerprint is the hash rather than the raw text, so callers always get a
            // fixed-length string whatever the header lengths.
            return GetMD5Hash(rawFingerprint);
        }

        /// <summary>
        /// Creates an MD5 hash of a string
        /// </summary>
        private static string GetMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);
                
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // "x2" writes each byte as two lowercase hex digits, so the 16-byte MD5 digest
                    // becomes a 32-character string.
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets the client's IP address from the HTTP context
        /// </summary>
        public static string GetClientIPAddress(QlmServerHelper.QlmContext context)
        {
            if (context.HttpContext?.Request == null) return null;

            HttpRequest request = context.HttpContext.Request;
            
            // Check for forwarded IP first (for load balancers/proxies), believed only from a proxy
            // on this machine (a loopback connection)
            var remoteIp = context.HttpContext.Connection?.RemoteIpAddress;
            // Forwarding headers are read only when the socket peer is a loopback address; for any
            // other peer the socket address is returned.
            bool fromProxy = remoteIp != null && System.Net.IPAddress.IsLoopback(remoteIp);
            string ip = fromProxy ? request.Headers["X-Forwarded-For"].ToString().Split(',')[^1].Trim() : null;
            
            // The forwarding headers take priority over the socket address; of the X-Forwarded-For
            // list, the last entry, the one that proxy added, is taken.
            if (fromProxy && string.IsNullOrEmpty(ip))
            {
                // Reached only for loopback connections whose X-Forwarded-For entry is empty; an
                // absent X-Real-IP header converts to null, which leads on to the socket fallback.
                ip = request.Headers["X-Real-IP"];
            }
            
            // This also covers non-proxy requests, where ip is still null. For a loopback peer
            // with neither header, the result is the loopback address itself, such as "::1".
            if (string.IsNullOrEmpty(ip) && context.HttpContext.Connection != null)
            {
                ip = context.HttpContext.Connection.RemoteIpAddress?.ToString();
            }
            
            return ip;
        }

        /// <summary>
        /// Cleans up stale sessions
        /// </summary>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("QlmDeviceSessionCleanupStale", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        // The default of 1440 minutes is 24 hours. Which sessions count as stale
                        // against that threshold is decided in the procedure.
                        cmd.Parameters.AddWithValue("@StaleThresholdMinutes", staleSessionThresholdMinutes);

                        conn.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                // Ignore errors - this shouldn't prevent normal operation
            }
        }

        /// <summary>
        /// Force logout a user from all devices (useful for admin actions or security issues)
        /// </summary>
        public void ForceLogoutUser(string userName)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(
                        "UPDATE UserDeviceSessions SET IsActive = 0 WHERE UserName = @UserName", conn))
                    {
                        cmd.Parameters.AddWithValue("@UserName", userName);
                        conn.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                // Pass errors to the caller so it knows sessions may still be active
                throw;
            }
        }

        /// <summary>
        /// Gets active sessions for a user (for admin monitoring)
        /// </summary>
        public List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            var sessions = new List<DeviceSession>();
            
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    // Only rows with IsActive = 1 are listed, most recent activity first. The
                    // query does not apply the session timeout, so an active row older than the
                    // timeout is still listed.
                    using (SqlCommand cmd = new SqlCommand(@"
                        SELECT DeviceID, DeviceName, LoginDate, LastActivity, IPAddress, UserAgent 
                        FROM UserDeviceSessions 
                        WHERE UserName = @UserName AND IsActive = 1
                        ORDER BY LastActivity DESC", conn))
                    {
                        cmd.Parameters.AddWithValue("@UserName", userName);
                        conn.Open();
                        
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A NULL text column gives an empty string, not null, because
                                // DBNull is not null and its ToString is empty. A NULL date makes
                                // Convert.ToDateTime throw, and the catch rethrows it.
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
                // Pass errors to the caller rather than returning an incomplete list
                throw;
            }
            
            // Errors are raised as exceptions rather than yielding an empty or partial list.
            return sessions;
        }

        #region Helper Classes

        /// <summary>
        /// Built by CheckDeviceSession from the procedure's first row or from a failure.
        /// SessionToken and OtherDeviceNames stay null when the database returns NULL or when the
        /// call fails.
        /// </summary>
        public class DeviceSessionResult
        {
            public bool CanLogin { get; set; }
            public string ErrorMessage { get; set; }
            public string SessionToken { get; set; }
            public string OtherDeviceNames { get; set; }
        }

        /// <summary>
        /// One row of the active-session listing; LoginDate and LastActivity are taken as stored,
        /// with no time-zone conversion.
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

        #endregion
    }
}
