/*
 * Tracks which devices a user is logged in from by calling SQL Server stored procedures, and
 * derives a device fingerprint and client IP address from the current HTTP request. Each instance
 * method opens its own connection, runs one procedure and disposes both before returning. The
 * connection string, session timeout and multiple-device flag are fixed at construction and read
 * by every call that needs them. The static helpers read the request and return strings of the
 * kind CheckDeviceSession takes for its fingerprint and IP address. Check, validate, invalidate
 * and cleanup turn database errors into return values, while force logout and the session listing
 * rethrow them.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using QlmServerHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace QlmServerUtils
{
    /// <summary>
    /// Holds no per-user state of its own, so the session store behind the stored procedures
    /// decides whether a login conflicts or a token is still valid.
    /// </summary>
    public class QlmDeviceSessionMgr
    {
        private readonly string connectionString;
        private readonly int sessionTimeoutMinutes;
        /// <summary>
        /// Passed to the check procedure, which decides whether a second device is a conflict; the
        /// default of false is set in the constructor.
        /// </summary>
        private readonly bool allowMultipleDevices; // Configurable

        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, 
            bool allowMultipleDevices = false)
        {
            this.connectionString = connectionString;
            // Sent to both the check and validate procedures, so one instance applies the same
            // idle limit when a session is created and when it is validated.
            this.sessionTimeoutMinutes = sessionTimeoutMinutes;
            this.allowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Check if user can login from this device
        /// Returns: CanLogin true if login allowed, false if session conflict
        /// </summary>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName, 
            string deviceFingerprint, string ipAddress, string userAgent)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand("qlm_CheckUserDeviceSession", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@UserName", userName);
                    command.Parameters.AddWithValue("@DeviceID", deviceId);
                    // An empty device name is sent as NULL like a null one, but for the three
                    // parameters below only null becomes NULL and an empty string is passed
                    // through as is.
                    command.Parameters.AddWithValue("@DeviceName", string.IsNullOrEmpty(deviceName) ? (object)DBNull.Value : deviceName);
                    command.Parameters.AddWithValue("@DeviceFingerprint", deviceFingerprint ?? (object)DBNull.Value);
                    command.Parameters.AddWithValue("@IPAddress", ipAddress ?? (object)DBNull.Value);
                    command.Parameters.AddWithValue("@UserAgent", userAgent ?? (object)DBNull.Value);
                    command.Parameters.AddWithValue("@AllowMultipleDevices", allowMultipleDevices);
                    command.Parameters.AddWithValue("@SessionTimeoutMinutes", sessionTimeoutMinutes);

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is read; if the procedure returns no row, control
                        // falls through to the generic refusal at the end of the method.
                        if (reader.Read())
                        {
                            // Convert.ToString turns a NULL ErrorMessage into an empty string,
                            // whereas the token and other device names stay null when the column
                            // is NULL.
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
                // Any exception, including a failed connection or a missing column, becomes a
                // refusal whose message carries the exception text instead of being thrown.
                return new DeviceSessionResult
                {
                    CanLogin = false,
                    ErrorMessage = "Device session check error: " + ex.Message
                };
            }

            // Reached only when the reader returned no row.
            return new DeviceSessionResult
            {
                CanLogin = false,
                ErrorMessage = "Unable to verify device session"
            };
        }

        /// <summary>
        /// Validate an existing session token
        /// Returns: true if session is valid, false otherwise
        /// </summary>
        public bool ValidateDeviceSession(string userName, string deviceId, string sessionToken)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand("qlm_ValidateDeviceSession", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@UserName", userName);
                    command.Parameters.AddWithValue("@DeviceID", deviceId);
                    command.Parameters.AddWithValue("@SessionToken", sessionToken);
                    command.Parameters.AddWithValue("@SessionTimeoutMinutes", sessionTimeoutMinutes);

                    connection.Open();

                    // ExecuteScalar reads the first column of the first row; a missing row gives
                    // null and thus false here.
                    object result = command.ExecuteScalar();
                    // A NULL database value makes Convert.ToBoolean throw, which the catch below
                    // turns into false, so validation fails closed.
                    return result != null && Convert.ToBoolean(result);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Invalidate a session (logout from device)
        /// Returns: the stored procedure's return value, 0 if the call failed
        /// </summary>
        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, 
            out string errorMessage)
        {
            // Stays 0 when anything before the return value is read throws, so 0 is also what a
            // failed call reports.
            int result = 0;
            errorMessage = string.Empty;

            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand("qlm_InvalidateDeviceSession", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    // All three identifiers turn empty strings into NULL, so the procedure sees
                    // NULL for any one the caller left out.
                    command.Parameters.AddWithValue("@UserName", string.IsNullOrEmpty(userName) ? (object)DBNull.Value : userName);
                    command.Parameters.AddWithValue("@DeviceID", string.IsNullOrEmpty(deviceId) ? (object)DBNull.Value : deviceId);
                    command.Parameters.AddWithValue("@SessionToken", string.IsNullOrEmpty(sessionToken) ? (object)DBNull.Value : sessionToken);

                    // Captures the integer the procedure returns with RETURN, which becomes this
                    // method's result.
                    SqlParameter returnValue = command.Parameters.Add("@ReturnValue", SqlDbType.Int);
                    returnValue.Direction = ParameterDirection.ReturnValue;

                    connection.Open();

                    command.ExecuteNonQuery();

                    // Read only after ExecuteNonQuery has finished, since the return parameter is
                    // filled in when the call completes.
                    result = (int)returnValue.Value;
                }
            }
            catch (Exception ex)
            {
                // The message is handed out through the out parameter while the method still
                // returns 0.
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Generate device fingerprint from request headers
        /// </summary>
        public static string GenerateDeviceFingerprint(QlmContext context)
        {
            HttpContext httpContext = context.TryGetHttpContext();
            // Without a current request there is nothing to fingerprint, so null is returned and
            // CheckDeviceSession sends it as NULL.
            if (httpContext == null || httpContext.Request == null)
                return null;

            HttpRequest request = context.TryGetHttpContext().Request;
            StringBuilder fingerprint = new StringBuilder();

            // Combine browser/client characteristics
            fingerprint.Append(request.Headers["User-Agent"].ToString());
            fingerprint.Append("|");
            fingerprint.Append(request.Headers["Accept-Language"].ToString());
            fingerprint.Append("|");
            fingerprint.Append(request.Headers["Accept-Encoding"].ToString());
            fingerprint.Append("|");
            fingerprint.Append(request.Headers["Accept"].ToString());

            // Create MD5 hash
            using (MD5 md5 = MD5.Create())
            {
                // The joined text is encoded as UTF-8 so equal header values always give the same
                // bytes and thus the same hash.
                byte[] inputBytes = Encoding.UTF8.GetBytes(fingerprint.ToString());
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
                    // 32-character string.
                    sb.Append(hashBytes[i].ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Get client IP address from HTTP request
        /// </summary>
        public static string GetClientIPAddress(QlmContext context)
        {
            HttpContext httpContext = context.TryGetHttpContext();
            if (httpContext == null || httpContext.Request == null)
                return null;

            HttpRequest request = context.TryGetHttpContext().Request;

            // Check X-Forwarded-For header (a proxy on this machine: a loopback connection)
            System.Net.IPAddress remoteIp = context.TryGetHttpContext().Connection?.RemoteIpAddress;
            // The forwarding headers are honoured only when the connection comes from a loopback
            // address; any other client's headers are ignored.
            bool fromProxy = remoteIp != null && System.Net.IPAddress.IsLoopback(remoteIp);
            // With several header values the cast joins them with commas, which the split below
            // handles the same way as one comma-separated value.
            string ipAddress = fromProxy ? (string)request.Headers["X-Forwarded-For"] : null;
            if (!string.IsNullOrWhiteSpace(ipAddress))
                ipAddress = ipAddress.Split(',')[^1].Trim(); // the entry that proxy added
            // X-Real-IP is consulted only for a loopback connection and only when X-Forwarded-For
            // gave nothing usable.
            if (fromProxy && string.IsNullOrWhiteSpace(ipAddress))
                ipAddress = request.Headers["X-Real-IP"];

            // Reached for every direct client and for a proxy that sent neither header; it can
            // still return null when no remote address is known.
            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                // Fall back to the remote address of the connection
                if (context.TryGetHttpContext().Connection != null)
                    ipAddress = context.TryGetHttpContext().Connection.RemoteIpAddress?.ToString();
            }

            return ipAddress;
        }

        /// <summary>
        /// Cleanup stale sessions (inactive for longer than timeout)
        /// </summary>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand("qlm_CleanupStaleDeviceSessions", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    // Which rows count as stale is decided by the procedure from this value alone.
                    command.Parameters.AddWithValue("@StaleSessionThresholdMinutes", staleSessionThresholdMinutes);

                    connection.Open();

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Don't throw - cleanup is optional
            }
        }

        /// <summary>
        /// Force logout a user from all devices
        /// </summary>
        public void ForceLogoutUser(string userName)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand("qlm_ForceLogoutUserAllDevices", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@UserName", userName);

                    connection.Open();

                    // Failures are passed on, so the caller knows sessions may still be active.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Get all active sessions for a user
        /// </summary>
        public List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            // Created before the query so a user with no active sessions gets an empty list, not
            // null.
            List<DeviceSession> sessions = new List<DeviceSession>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand("qlm_GetUserActiveSessions", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@UserName", userName);

                    connection.Open();

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row becomes one session; a NULL text column gives an empty
                            // string, because the indexer returns DBNull rather than null, while a
                            // NULL date makes Convert.ToDateTime throw and the exception is
                            // rethrown.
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
            catch (Exception)
            {
                // Passed on, so the caller does not take a failed read for no sessions
                throw;
            }

            // Returned only after the reader has been read to the end.
            return sessions;
        }

        /// <summary>
        /// Device session result class
        /// </summary>
        public class DeviceSessionResult
        {
            /// <summary>
            /// False both when the database refused the login and when the check itself failed;
            /// ErrorMessage tells the two apart.
            /// </summary>
            public bool CanLogin { get; set; }
            public string ErrorMessage { get; set; }
            /// <summary>
            /// Set only from the check procedure's row and left null on any failure path.
            /// </summary>
            public string SessionToken { get; set; }
            /// <summary>
            /// Null when the procedure returned NULL and on every failure path.
            /// </summary>
            public string OtherDeviceNames { get; set; }
        }

        /// <summary>
        /// Device session information class
        /// </summary>
        public class DeviceSession
        {
            public string DeviceID { get; set; }
            public string DeviceName { get; set; }
            /// <summary>
            /// Both timestamps are taken from the database as is, with no time zone conversion
            /// here.
            /// </summary>
            public DateTime LoginDate { get; set; }
            public DateTime LastActivity { get; set; }
            public string IPAddress { get; set; }
            public string UserAgent { get; set; }
        }
    }
}
