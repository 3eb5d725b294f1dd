using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using IntelligenceUtils;
using Microsoft.AspNetCore.Http;
namespace QlmServerUtils
{
    /// <summary>
    /// Manages concurrent device sessions for users
    /// Prevents multiple devices from logging in simultaneously
    /// </summary>
    public class QlmDeviceSessionMgr
    {
        private readonly string mConnectionString;
        private readonly int mSessionTimeoutMinutes;
        private readonly bool mAllowMultipleDevices;

        /// <summary>
        /// Initialize the device session manager
        /// </summary>
        /// <param name="connectionString">SQL Server connection string</param>
        /// <param name="sessionTimeoutMinutes">Minutes of inactivity before session expires (default: 60)</param>
        /// <param name="allowMultipleDevices">If true, allows multiple concurrent sessions per user (default: false)</param>
        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, bool allowMultipleDevices = false)
        {
            mConnectionString = connectionString;
            mSessionTimeoutMinutes = sessionTimeoutMinutes;
            mAllowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Check if user can login from current device
        /// Returns session result indicating success or failure with reason
        /// </summary>
        /// <param name="userName">Username attempting to login</param>
        /// <param name="deviceId">Unique device identifier (could be from cookie/localStorage)</param>
        /// <param name="deviceName">Friendly device name (browser/OS info)</param>
        /// <param name="deviceFingerprint">Device fingerprint (may be null)</param>
        /// <returns>DeviceSessionResult with login status and session info</returns>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName,
            string deviceFingerprint, string ipAddress, string userAgent)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(mConnectionString))
                using (SqlCommand cmd = new SqlCommand("dev_CheckDeviceSession", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@userName", userName);
                    cmd.Parameters.AddWithValue("@deviceID", deviceId);
                    // An empty device name is sent as NULL, the same as a missing one, so the
                    // procedure sees no difference between them. The fingerprint, IP address and
                    // user agent below map only null to NULL and pass an empty string through
                    // unchanged.
                    cmd.Parameters.AddWithValue("@deviceName", string.IsNullOrEmpty(deviceName) ? (object)DBNull.Value : deviceName);
                    cmd.Parameters.AddWithValue("@deviceFingerprint", (object)deviceFingerprint ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@ipAddress", (object)ipAddress ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@userAgent", (object)userAgent ?? DBNull.Value);

                    // The timeout and multi-device flag come from the constructor. Every check
                    // made by one instance applies the same policy.
                    cmd.Parameters.AddWithValue("@sessionTimeoutMinutes", mSessionTimeoutMinutes);
                    cmd.Parameters.AddWithValue("@allowMultipleDevices", mAllowMultipleDevices);

                    cn.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first row of the result is read. If the procedure returns no
                        // row, control falls through to the generic "Unknown error" result, so a
                        // missing row never allows a login.
                        if (reader.Read())
                        {
                            return new DeviceSessionResult
                            {
                                CanLogin = QlmLib.CBool(reader["canLogin"]),
                                ErrorMessage = QlmLib.CStr(reader["errorMessage"]),
                                SessionToken = reader["sessionToken"] != DBNull.Value ? QlmLib.CStr(reader["sessionToken"]) : null,
                                OtherDeviceNames = reader["otherDeviceNames"] != DBNull.Value ? QlmLib.CStr(reader["otherDeviceNames"]) : null
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a column missing from the result, denies the login. The
                // exception text is returned in ErrorMessage.
                return new DeviceSessionResult
                {
                    CanLogin = false,
                    ErrorMessage = "Error checking device session: " + ex.Message,
                    SessionToken = null,
                    OtherDeviceNames = null
                };
            }

            return new DeviceSessionResult
            {
                CanLogin = false,
                ErrorMessage = "Unknown error checking device session",
                SessionToken = null,
                OtherDeviceNames = null
            };
        }

        /// <summary>
        /// Validate if current session is still active for the device
        /// Called on each page load to verify session hasn't been invalidated
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="deviceId">Device identifier</param>
        /// <param name="sessionToken">Session token from initial login</param>
        /// <returns>True if session is still active, False if session expired or invalidated</returns>
        public bool ValidateDeviceSession(string userName, string deviceId, string sessionToken)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(mConnectionString))
                using (SqlCommand cmd = new SqlCommand("dev_ValidateDeviceSession", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@userName", userName);
                    cmd.Parameters.AddWithValue("@deviceID", deviceId);
                    cmd.Parameters.AddWithValue("@sessionToken", sessionToken);
                    cmd.Parameters.AddWithValue("@sessionTimeoutMinutes", mSessionTimeoutMinutes);

                    cn.Open();
                    object result = cmd.ExecuteScalar();
                    // A null scalar, meaning no rows came back, counts as an invalid session. Any
                    // error in the catch below also returns false, so a database outage logs every
                    // page request out.
                    return result != null && QlmLib.CBool(result);
                }
            }
            catch (Exception ex)
            {
                // Errors here go only to the debug output, which is not written in release builds.
                // Callers see nothing but false.
                System.Diagnostics.Debug.WriteLine("Error validating device session: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Invalidate a device session (logout from device)
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="deviceId">Device identifier</param>
        /// <param name="sessionToken">Session token</param>
        /// <returns>Return value of the stored procedure, 0 on error</returns>
        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, out string errorMessage)
        {
            int result = 0;
            errorMessage = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(mConnectionString))
                using (SqlCommand cmd = new SqlCommand("dev_InvalidateDeviceSession", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Empty arguments become NULL here. This lets the procedure match on whichever
                    // of user, device or token was supplied.
                    cmd.Parameters.AddWithValue("@userName", string.IsNullOrEmpty(userName) ? (object)DBNull.Value : userName);
                    cmd.Parameters.AddWithValue("@deviceID", string.IsNullOrEmpty(deviceId) ? (object)DBNull.Value : deviceId);
                    cmd.Parameters.AddWithValue("@sessionToken", string.IsNullOrEmpty(sessionToken) ? (object)DBNull.Value : sessionToken);

                    // The procedure's RETURN value is read through this parameter. It is only
                    // filled after ExecuteNonQuery has finished, so the read must come after the
                    // call.
                    SqlParameter returnVal = cmd.Parameters.Add("@returnVal", SqlDbType.Int);
                    returnVal.Direction = ParameterDirection.ReturnValue;

                    cn.Open();
                    cmd.ExecuteNonQuery();
                    // On an exception this line is skipped, result stays 0 and errorMessage holds
                    // the reason. A return of 0 together with an empty message means the procedure
                    // itself returned 0.
                    result = (int)returnVal.Value;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Generate a device fingerprint from request headers
        /// Useful for identifying the same device even if cookies are cleared
        /// </summary>
        /// <returns>MD5 hash of the combined header values</returns>
        public static string GenerateDeviceFingerprint(QlmServerHelper.QlmContext context)
        {
            HttpContext httpContext = context.HttpContext;
            HttpRequest httpRequest = null;
            if (httpContext != null) httpRequest = httpContext.Request;
            if (httpRequest == null)
                return null;

            // The fingerprint takes the raw X-Forwarded-For value, so a request that passes
            // through a further proxy hop yields a new hash for the same device. A missing header
            // becomes an empty string, never null, so the joined string always has four fields
            // split by three pipes.
            var HttpContext_Request = context.HttpContext?.Request;
            string ipAddress = HttpContext_Request.Headers["X-Forwarded-For"].ToString();
            string userAgent = HttpContext_Request.Headers["User-Agent"].ToString();

            // Create hash of the combined header values
            string combined = $"{ipAddress}|{userAgent}|{HttpContext_Request.Headers["Accept-Language"]}|{HttpContext_Request.Headers["Accept-Encoding"]}";
            // The result is always 32 lowercase hex characters (16 MD5 bytes at two characters
            // each). Callers that store or compare fingerprints rely on this fixed length and
            // casing.
            return ComputeMD5Hash(combined);
        }

        /// <summary>
        /// Compute MD5 hash of a string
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
                    // The "x2" format keeps the leading zero, so a byte of 10 becomes "0a" and not
                    // "a". Without it the string length would vary and equal hashes could be
                    // written differently.
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Get client IP address from context
        /// Handles proxies and load balancers
        /// </summary>
        public static string GetClientIPAddress(QlmServerHelper.QlmContext context)
        {
            HttpContext httpContext = context.HttpContext;
            HttpRequest httpRequest = null;
            if (httpContext != null) httpRequest = httpContext.Request;
            if (httpRequest == null)
                return null;

            // Check for forwarded IP (behind proxy/load balancer)
            var HttpContext_Request = context.HttpContext.Request;
            // The forwarding headers are believed only from a proxy on this machine (a loopback
            // connection). Of the comma-separated X-Forwarded-For list, the last entry, the one that
            // proxy added, is taken.
            var remoteIp = context.HttpContext.Connection?.RemoteIpAddress;
            bool fromProxy = remoteIp != null && System.Net.IPAddress.IsLoopback(remoteIp);
            string ipAddress = fromProxy ? HttpContext_Request.Headers["X-Forwarded-For"].ToString().Split(',')[^1].Trim() : null;

            if (fromProxy && string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = HttpContext_Request.Headers["X-Real-IP"].ToString();
            }

            // Fall back to remote IP
            if (string.IsNullOrEmpty(ipAddress) && context.HttpContext.Connection != null)
            {
                ipAddress = context.HttpContext.Connection.RemoteIpAddress?.ToString();
            }

            return ipAddress;
        }

        /// <summary>
        /// Cleanup stale sessions that are older than threshold
        /// Call periodically from maintenance task
        /// </summary>
        /// <param name="staleSessionThresholdMinutes">Sessions inactive for longer than this are deleted (default: 1440 = 24 hours)</param>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(mConnectionString))
                using (SqlCommand cmd = new SqlCommand("dev_CleanupStaleSessions", cn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // With the default of 1440 minutes, a session idle for more than 24 hours is
                    // deleted.
                    cmd.Parameters.AddWithValue("@staleSessionThresholdMinutes", staleSessionThresholdMinutes);

                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failed cleanup is swallowed, so a periodic caller is never interrupted and
                // simply retries on its next run.
                System.Diagnostics.Debug.WriteLine("Error cleaning up stale sessions: " + ex.Message);
            }
        }

        /// <summary>
        /// Force logout user from ALL devices
        /// Useful for administrative actions or security responses
        /// </summary>
        public void ForceLogoutUser(string userName)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(mConnectionString))
                using (SqlCommand cmd = new SqlCommand(@"
                    UPDATE dev_DeviceSessions
                    SET isActive = 0, isForceLoggedOut = 1, invalidatedDate = GETDATE()
                    WHERE userName = @userName", cn))
                {
                    cmd.Parameters.AddWithValue("@userName", userName);
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Failures are passed on, so the caller knows sessions may still be active.
                System.Diagnostics.Debug.WriteLine("Error forcing logout: " + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Get list of all active sessions for a user
        /// Useful for device management / session listing page
        /// </summary>
        public List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            var sessions = new List<DeviceSession>();

            try
            {
                using (SqlConnection cn = new SqlConnection(mConnectionString))
                using (SqlCommand cmd = new SqlCommand(@"
                    SELECT DeviceID, DeviceName, LoginDate, LastActivity, IPAddress, UserAgent
                    FROM dev_DeviceSessions
                    WHERE userName = @userName AND isActive = 1
                    ORDER BY LastActivity DESC", cn))
                {
                    cmd.Parameters.AddWithValue("@userName", userName);
                    cn.Open();

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sessions.Add(new DeviceSession
                            {
                                DeviceID = reader["DeviceID"]?.ToString(),
                                DeviceName = reader["DeviceName"]?.ToString(),
                                LoginDate = QlmLib.CDate(reader["LoginDate"]),
                                LastActivity = QlmLib.CDate(reader["LastActivity"]),
                                IPAddress = reader["IPAddress"]?.ToString(),
                                UserAgent = reader["UserAgent"]?.ToString()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Error getting active sessions: " + ex.Message);
                throw;
            }

            // An error is passed on to the caller, so an empty list means no active sessions.
            return sessions;
        }

        /// <summary>
        /// Response from CheckDeviceSession
        /// </summary>
        public class DeviceSessionResult
        {
            /// <summary>If true, user can proceed to login. If false, ErrorMessage explains why.</summary>
            public bool CanLogin { get; set; }

            /// <summary>Error message if CanLogin is false</summary>
            public string ErrorMessage { get; set; }

            /// <summary>Session token for this login (use to validate subsequent requests)</summary>
            public string SessionToken { get; set; }

            /// <summary>Names of other active devices (for display in error message)</summary>
            public string OtherDeviceNames { get; set; }
        }

        /// <summary>
        /// Device session information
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
    }
}
