using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// Manages device-based session locking for users
    /// Prevents users from logging in on multiple devices simultaneously
    /// </summary>
    public class QlmDeviceSessionMgr
    {
        private readonly string _connectionString;
        private readonly int _sessionTimeoutMinutes;
        private readonly bool _allowMultipleDevices;

        /// <summary>
        /// Result object indicating whether a device session can be created/validated
        /// </summary>
        public class DeviceSessionResult
        {
            public bool CanLogin { get; set; }
            public string ErrorMessage { get; set; }
            public string SessionToken { get; set; }
            public string OtherDeviceNames { get; set; }
        }

        /// <summary>
        /// Session information for a user/device combination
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

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString">SQL connection string</param>
        /// <param name="sessionTimeoutMinutes">Session timeout in minutes (default 60)</param>
        /// <param name="allowMultipleDevices">Allow multiple devices (default false)</param>
        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, bool allowMultipleDevices = false)
        {
            _connectionString = connectionString;
            // Passed to the check and validate procedures to decide when an idle session no longer
            // counts as active.
            _sessionTimeoutMinutes = sessionTimeoutMinutes;
            // Passed only to the check procedure; validation and logout ignore it.
            _allowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Check if a user can login from current device
        /// Creates a new device session if allowed
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="deviceId">Device identifier</param>
        /// <param name="deviceName">Device display name</param>
        /// <param name="deviceFingerprint">Device hardware fingerprint</param>
        /// <param name="ipAddress">Client IP address</param>
        /// <param name="userAgent">Browser user agent string</param>
        /// <returns>DeviceSessionResult indicating if login is allowed</returns>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName, 
                                                       string deviceFingerprint, string ipAddress, string userAgent)
        {
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(_connectionString))
                using (SqlCommand sqlCmd = new SqlCommand("P_QLM_CheckDeviceSession", sqlConn))
                {
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.AddWithValue("@pUserName", userName);
                    sqlCmd.Parameters.AddWithValue("@pDeviceID", deviceId);
                    // A blank device name is sent as NULL, while other optional values are sent as
                    // NULL only when actually null, so empty strings still reach the procedure for
                    // those.
                    sqlCmd.Parameters.AddWithValue("@pDeviceName", string.IsNullOrWhiteSpace(deviceName) ? (object)DBNull.Value : deviceName);
                    sqlCmd.Parameters.AddWithValue("@pDeviceFingerprint", deviceFingerprint ?? (object)DBNull.Value);
                    sqlCmd.Parameters.AddWithValue("@pIPAddress", ipAddress ?? (object)DBNull.Value);
                    sqlCmd.Parameters.AddWithValue("@pUserAgent", userAgent ?? (object)DBNull.Value);
                    sqlCmd.Parameters.AddWithValue("@pSessionTimeoutMinutes", _sessionTimeoutMinutes);
                    sqlCmd.Parameters.AddWithValue("@pAllowMultipleDevices", _allowMultipleDevices);

                    sqlConn.Open();
                    
                    using(var reader = sqlCmd.ExecuteReader())
                    {
                        // Only the first row is read; if the procedure returns no row, control
                        // falls through to the "unknown error" result below.
                        if(reader.Read())
                        {
                            var finalResult = new DeviceSessionResult();
                            finalResult.CanLogin = Convert.ToBoolean(reader["CanLogin"]);
                            // Convert.ToString turns a NULL ErrorMessage into an empty string, not
                            // null.
                            finalResult.ErrorMessage = Convert.ToString(reader["ErrorMessage"]);
                            // SessionToken and OtherDeviceNames stay null when the database
                            // returns NULL, so callers can test for null rather than empty text.
                            finalResult.SessionToken = reader["SessionToken"] == DBNull.Value ? null : Convert.ToString(reader["SessionToken"]);
                            finalResult.OtherDeviceNames = reader["OtherDeviceNames"] == DBNull.Value ? null : Convert.ToString(reader["OtherDeviceNames"]);
                            return finalResult;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including connection failures, is reported as a refused login
                // carrying the exception message, so callers never see it thrown.
                var errorResult = new DeviceSessionResult();
                errorResult.CanLogin = false;
                errorResult.ErrorMessage = "Error checking device session: " + ex.Message;
                errorResult.SessionToken = null;
                errorResult.OtherDeviceNames = null;
                return errorResult;
            }
            
            // Reached only when the procedure returned no row; login is refused.
            var unknownErrorResult = new DeviceSessionResult();
            unknownErrorResult.CanLogin = false;
            unknownErrorResult.ErrorMessage = "Unknown error checking device session.";
            unknownErrorResult.SessionToken = null;
            unknownErrorResult.OtherDeviceNames = null;
            return unknownErrorResult;
        }

        /// <summary>
        /// Validate an existing device session token
        /// Use this to verify session is still valid before allowing actions
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="deviceId">Device identifier</param>
        /// <param name="sessionToken">Session token to validate</param>
        /// <returns>True if session is valid and active</returns>
        public bool ValidateDeviceSession(string userName, string deviceId, string sessionToken)
        {
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(_connectionString))
                using (SqlCommand sqlCmd = new SqlCommand("P_QLM_ValidateDeviceSession", sqlConn))
                {
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.AddWithValue("@pUserName", userName);
                    sqlCmd.Parameters.AddWithValue("@pDeviceID", deviceId);
                    sqlCmd.Parameters.AddWithValue("@pSessionToken", sessionToken);
                    sqlCmd.Parameters.AddWithValue("@pSessionTimeoutMinutes", _sessionTimeoutMinutes);

                    sqlConn.Open();
                    
                    object result = sqlCmd.ExecuteScalar();
                    
                    // A NULL scalar comes back as DBNull, which Convert.ToBoolean rejects; that
                    // exception and any other failure fall into the catch and count as an invalid
                    // session.
                    return result != null && Convert.ToBoolean(result);
                }
            }
            catch (Exception)
            {
                // Any error denies the session rather than allowing it.
                return false;
            }
        }

        /// <summary>
        /// Invalidate a device session (logout)
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="deviceId">Device identifier (optional - if null, invalidates all sessions)</param>
        /// <param name="sessionToken">Session token (optional)</param>
        /// <param name="errorMessage">Error message if any</param>
        /// <returns>Number of sessions invalidated</returns>
        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, out string errorMessage)
        {
            var sessionsInvalidated = 0;
            errorMessage = string.Empty;

            try
            {
                using (SqlConnection sqlConn = new SqlConnection(_connectionString))
                using (SqlCommand sqlCmd = new SqlCommand("P_QLM_InvalidateDeviceSession", sqlConn))
                {
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    
                    // Blank or whitespace arguments go to the procedure as NULL, so an absent
                    // device ID or token widens the logout rather than matching an empty string.
                    sqlCmd.Parameters.AddWithValue("@pUserName", string.IsNullOrWhiteSpace(userName) ? (object)DBNull.Value : userName);
                    sqlCmd.Parameters.AddWithValue("@pDeviceID", string.IsNullOrWhiteSpace(deviceId) ? (object)DBNull.Value : deviceId);
                    sqlCmd.Parameters.AddWithValue("@pSessionToken", string.IsNullOrWhiteSpace(sessionToken) ? (object)DBNull.Value : sessionToken);

                    SqlParameter outputParam = sqlCmd.Parameters.Add("@pOutput", SqlDbType.Int);
                    outputParam.Direction = ParameterDirection.ReturnValue;

                    sqlConn.Open();
                    sqlCmd.ExecuteNonQuery();

                    // ReturnValue reads the procedure's RETURN code, not an output parameter; the
                    // cast assumes the procedure always returns an int, and any failure leaves the
                    // count at 0 with errorMessage set.
                    sessionsInvalidated = (int)outputParam.Value;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return sessionsInvalidated;
        }

        /// <summary>
        /// Generate a device fingerprint from client request
        /// Combines several request headers for basic identification
        /// </summary>
        /// <param name="context">QlmContext with HTTP context</param>
        /// <returns>Device fingerprint string</returns>
        public static string GenerateDeviceFingerprint(QlmContext context)
        {
            // Returns null with no request; CheckDeviceSession then passes the fingerprint as
            // NULL.
            if (context?.HttpContext?.Request == null) 
                return null;

            HttpRequest req = context.HttpContext.Request;
            
            // Combine User-Agent and other headers for fingerprint
            string userAgent = req.Headers["User-Agent"];
            string acceptLanguage = req.Headers["Accept-Language"];
            string acceptEncoding = req.Headers["Accept-Encoding"];
            string accept = req.Headers["Accept"];

            // Missing headers become empty text, so two requests lacking the same headers still
            // produce the same fingerprint; the "|" separators keep "ab|" and "a|b" distinct.
            string fingerprint = $"{userAgent}|{acceptLanguage}|{acceptEncoding}|{accept}";

            // Hash the fingerprint to make it consistent
            return ComputeFingerprintHash(fingerprint);
        }

        /// <summary>
        /// Hash a fingerprint string into a hex string
        /// </summary>
        /// <param name="value">Fingerprint string</param>
        /// <returns>Hex-encoded hash</returns>
        private static string ComputeFingerprintHash(string value)
        {
            // The hash gives a fixed-length identifier for comparison only; 16 bytes become 32
            // lowercase hex characters.
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
                
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < hash.Length; i++)
                {
                    // "x2" pads each byte to two lowercase digits, e.g. 10 becomes "0a", so the
                    // string length never varies.
                    sb.Append(hash[i].ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Get the actual client IP address from context
        /// </summary>
        /// <param name="context">QlmContext</param>
        /// <returns>Client IP address</returns>
        public static string GetClientIPAddress(QlmContext context)
        {
            if (context?.HttpContext?.Request == null) 
                return null;
                
            HttpRequest req = context.HttpContext.Request;
            
            // Check X-Forwarded-For header first (if behind a proxy on this machine: a loopback
            // connection); its last entry is the one that proxy added
            System.Net.IPAddress? peer = context.HttpContext.Connection?.RemoteIpAddress;
            bool fromProxy = peer != null && System.Net.IPAddress.IsLoopback(peer);
            string ip = fromProxy ? req.Headers["X-Forwarded-For"].ToString().Split(',')[^1].Trim() : null;
            if (fromProxy && string.IsNullOrEmpty(ip))
            {
                ip = req.Headers["X-Real-IP"];
            }

            // The socket address is used when no forwarding header is taken, so behind a proxy on
            // another machine it is that proxy's address.
            if (string.IsNullOrEmpty(ip))
            {
                if(context.HttpContext.Connection != null)
                {
                    System.Net.IPAddress? remoteIp = context.HttpContext.Connection.RemoteIpAddress;
                    ip = remoteIp?.ToString();
                }
            }

            return ip;
        }

        /// <summary>
        /// Cleanup stale sessions
        /// </summary>
        /// <param name="staleSessionThresholdMinutes">Sessions inactive longer than this are cleaned (default 1440 = 24 hours)</param>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440)
        {
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(_connectionString))
                using (SqlCommand sqlCmd = new SqlCommand("P_QLM_CleanupStaleSessions", sqlConn))
                {
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    // The threshold is applied by the procedure; the default of 1440 minutes is 24
                    // hours of inactivity.
                    sqlCmd.Parameters.AddWithValue("@pStaleSessionThresholdMinutes", staleSessionThresholdMinutes);
                    
                    sqlConn.Open();
                    sqlCmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Silently fail cleanup
            }
        }

        /// <summary>
        /// Force logout all active sessions for a user
        /// </summary>
        /// <param name="userName">User name</param>
        public void ForceLogoutUser(string userName)
        {
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(_connectionString))
                using (SqlCommand sqlCmd = new SqlCommand(
                    "UPDATE t_QLM_DeviceLog SET LogoutDate = GETDATE(), IsActive = 0 WHERE UserName = @pUserName AND IsActive = 1", sqlConn))
                {
                    sqlCmd.Parameters.AddWithValue("@pUserName", userName);
                    sqlConn.Open();
                    sqlCmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Propagate so callers know the sessions may still be active
                throw;
            }
        }

        /// <summary>
        /// Get list of active sessions for a user
        /// </summary>
        /// <param name="userName">User name</param>
        /// <returns>List of active device sessions</returns>
        public List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            // Never returns null; a failed query is passed on, so an empty list means no active sessions.
            List<DeviceSession> sessions = new List<DeviceSession>();

            try
            {
                using (SqlConnection sqlConn = new SqlConnection(_connectionString))
                using (SqlCommand sqlCmd = new SqlCommand(@"
                    SELECT DeviceID, DeviceName, LoginDate, LastActivity, 
                           RemoteAddr, UserAgent
                    FROM t_QLM_DeviceLog
                    WHERE UserName = @pUserName AND IsActive = 1
                    ORDER BY LastActivity DESC", sqlConn))
                {
                    sqlCmd.Parameters.AddWithValue("@pUserName", userName);

                    sqlConn.Open();
                    using (SqlDataReader reader = sqlCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // LoginDate and LastActivity must be non-NULL; Convert.ToDateTime
                            // throws on DBNull, which ends the loop and returns only the sessions
                            // read so far.
                            sessions.Add(new DeviceSession
                            {
                                DeviceID = reader["DeviceID"]?.ToString(),
                                DeviceName = reader["DeviceName"]?.ToString(),
                                LoginDate = Convert.ToDateTime(reader["LoginDate"]),
                                LastActivity = Convert.ToDateTime(reader["LastActivity"]),
                                IPAddress = reader["RemoteAddr"]?.ToString(),
                                UserAgent = reader["UserAgent"]?.ToString()
                            });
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
