using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace QlmServerUtils
{
    /// <summary>
    /// QlmDeviceSessionMgr - Device-based Session Management
    /// Tracks logged-in users by device to enforce login restrictions
    /// </summary>
    public class QlmDeviceSessionMgr
    {
        /// <summary>
        /// One connection string serves every call; each method opens and disposes its own
        /// connection, so no connection state is shared between calls.
        /// </summary>
        private readonly string _connectionString;
        private readonly int _sessionTimeoutMinutes;
        private readonly bool _allowMultipleDevices;

        /// <summary>
        /// Initialize Device Session Manager
        /// </summary>
        /// <param name="connectionString">SQL Server connection string</param>
        /// <param name="sessionTimeoutMinutes">Session timeout in minutes (default 60)</param>
        /// <param name="allowMultipleDevices">Allow same user to login on multiple devices (default false)</param>
        public QlmDeviceSessionMgr(string connectionString, int sessionTimeoutMinutes = 60, bool allowMultipleDevices = false)
        {
            _connectionString = connectionString;
            _sessionTimeoutMinutes = sessionTimeoutMinutes;
            _allowMultipleDevices = allowMultipleDevices;
        }

        /// <summary>
        /// Result structure for device session login attempt
        /// </summary>
        public class DeviceSessionResult
        {
            public bool CanLogin { get; set; }
            public string ErrorMessage { get; set; }
            public string SessionToken { get; set; }
            public string OtherDeviceNames { get; set; }
        }

        /// <summary>
        /// Check if user can login from current device and create/update session
        /// </summary>
        /// <param name="userName">User login name</param>
        /// <param name="deviceId">Unique device identifier</param>
        /// <param name="deviceName">Human-readable device name (optional)</param>
        /// <param name="deviceFingerprint">Device fingerprint for identification (optional)</param>
        /// <param name="ipAddress">Client IP address (optional)</param>
        /// <param name="userAgent">User agent string (optional)</param>
        /// <returns>DeviceSessionResult with login permission</returns>
        public DeviceSessionResult CheckDeviceSession(string userName, string deviceId, string deviceName,
                                                       string deviceFingerprint, string ipAddress, string userAgent)
        {
            // Every failure, including a failed open or a missing result column, becomes a refused
            // login carrying the exception text instead of an exception.
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand("CheckDeviceSession_sp", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.AddWithValue("@loginName", userName);
                    command.Parameters.AddWithValue("@deviceId", deviceId);
                    // An empty device name is sent as NULL, while the fingerprint, IP address and
                    // user agent turn only null into NULL and pass empty strings through as they
                    // are.
                    command.Parameters.AddWithValue("@deviceName", string.IsNullOrEmpty(deviceName) ? (object)DBNull.Value : deviceName);
                    command.Parameters.AddWithValue("@deviceFingerprint", (object)deviceFingerprint ?? DBNull.Value);
                    command.Parameters.AddWithValue("@ipAddress", (object)ipAddress ?? DBNull.Value);
                    command.Parameters.AddWithValue("@userAgent", (object)userAgent ?? DBNull.Value);
                    // The timeout and multiple-device policy are fixed at construction and sent on
                    // every call, so the procedure applies the policy of this instance.
                    command.Parameters.AddWithValue("@sessionTimeoutMinutes", _sessionTimeoutMinutes);
                    command.Parameters.AddWithValue("@allowMultipleDevices", _allowMultipleDevices);

                    connection.Open();

                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (reader.Read())
                        {
                            return new DeviceSessionResult
                            {
                                CanLogin = Convert.ToBoolean(reader[StringTable.GetResourceString(77291)]),
                                ErrorMessage = Convert.ToString(reader[StringTable.GetResourceString(77278)]),
                                SessionToken = reader[StringTable.GetResourceString(77227)] == DBNull.Value ? null : Convert.ToString(reader[StringTable.GetResourceString(77227)]),
                                OtherDeviceNames = reader[StringTable.GetResourceString(77201)] == DBNull.Value ? null : Convert.ToString(reader[StringTable.GetResourceString(77201)])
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
                    ErrorMessage = StringTable.GetResourceString(87908) + ex.Message,
                    SessionToken = null,
                    OtherDeviceNames = null
                };
            }

            // Reached when the procedure returns no row, which is treated as a refused login.
            return new DeviceSessionResult
            {
                CanLogin = false,
                ErrorMessage = StringTable.GetResourceString(87878),
                SessionToken = null,
                OtherDeviceNames = null
            };
        }

        /// <summary>
        /// Validate existing device session token
        /// </summary>
        /// <param name="userName">User login name</param>
        /// <param name="deviceId">Device identifier</param>
        /// <param name="sessionToken">Session token to validate</param>
        /// <returns>True if session is valid, false otherwise</returns>
        public bool ValidateDeviceSession(string userName, string deviceId, string sessionToken)
        {
            // Any error, such as an unreachable database, reports the session as invalid, so
            // callers cannot tell a database failure from a bad token.
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand("ValidateDeviceSession_sp", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.AddWithValue("@loginName", userName);
                    command.Parameters.AddWithValue("@deviceId", deviceId);
                    command.Parameters.AddWithValue("@sessionToken", sessionToken);
                    command.Parameters.AddWithValue("@sessionTimeoutMinutes", _sessionTimeoutMinutes);

                    connection.Open();

                    var result = command.ExecuteScalar();
                    // A null scalar means no row came back, and it is read as invalid rather than
                    // converted.
                    return result != null && Convert.ToBoolean(result);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Invalidate device session (logout)
        /// </summary>
        /// <param name="userName">User login name</param>
        /// <param name="deviceId">Device identifier</param>
        /// <param name="sessionToken">Session token to invalidate</param>
        /// <param name="errorMessage">Output parameter for error message</param>
        /// <returns>Return value of the stored procedure, 0 on error</returns>
        public int InvalidateDeviceSession(string userName, string deviceId, string sessionToken, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Stays 0 when the call throws, so 0 together with a non-empty errorMessage marks a
            // failure.
            int factorStatus = 0;

            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand("InvalidateDeviceSession_sp", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;

                    // Empty strings are sent as NULL for all three keys, unlike the login check,
                    // which sends deviceId as given.
                    command.Parameters.AddWithValue("@loginName", string.IsNullOrEmpty(userName) ? (object)DBNull.Value : userName);
                    command.Parameters.AddWithValue("@deviceId", string.IsNullOrEmpty(deviceId) ? (object)DBNull.Value : deviceId);
                    command.Parameters.AddWithValue("@sessionToken", string.IsNullOrEmpty(sessionToken) ? (object)DBNull.Value : sessionToken);

                    // Parameter for the return value
                    var factorStatusParam = command.Parameters.Add("@factorStatusReturn", SqlDbType.Int);
                    // The procedure's RETURN value is read from this parameter, and only after
                    // ExecuteNonQuery has finished.
                    factorStatusParam.Direction = ParameterDirection.ReturnValue;

                    connection.Open();
                    command.ExecuteNonQuery();

                    factorStatus = (int)factorStatusParam.Value;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return factorStatus;
        }

        /// <summary>
        /// Generate device fingerprint from HTTP request
        /// </summary>
        /// <param name="context">QlmContext</param>
        /// <returns>Device fingerprint string, or null if cannot be generated</returns>
        public static string GenerateDeviceFingerprint(QlmServerHelper.QlmContext context)
        {
            // Returns null rather than throwing when there is no HTTP request, so callers can pass
            // the result straight on as an optional fingerprint.
            if (context.HttpContext?.Request == null)
                return null;

            var request = context.HttpContext.Request;

            // Combine request headers for fingerprint
            string userAgent = request.Headers[StringTable.GetResourceString(81926)].ToString() ?? string.Empty;
            string acceptLanguage = request.Headers[StringTable.GetResourceString(81963)].ToString() ?? string.Empty;

            // The four header values are joined with the same separator before hashing, so an
            // absent header still keeps its slot and shifts no other value.
            string rawFingerprint = userAgent + StringTable.GetResourceString(82155) + acceptLanguage + StringTable.GetResourceString(82155)
                + request.Headers[StringTable.GetResourceString(82171)].ToString() + StringTable.GetResourceString(82155)
                + request.Headers[StringTable.GetResourceString(82153)].ToString();
            // Identical header values always yield the same hash, so two devices sending the same
            // headers share a fingerprint.
            return ComputeMD5Hash(rawFingerprint);
        }

        /// <summary>
        /// Compute MD5 hash of input string
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>MD5 hash as formatted string</returns>
        private static string ComputeMD5Hash(string input)
        {
            // A new hasher is created and disposed per call, so this static method holds no shared
            // hashing state between concurrent requests.
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert byte array to string
                StringBuilder sb = new StringBuilder();
                // Each hash byte is formatted in turn; the 16 bytes of an MD5 digest give a
                // fixed-length string when the format pads every byte to the same width.
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString(StringTable.GetResourceString(83827)));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Extract client IP address from HTTP request
        /// </summary>
        /// <param name="context">QlmContext</param>
        /// <returns>Client IP address</returns>
        public static string GetClientIPAddress(QlmServerHelper.QlmContext context)
        {
            if (context.HttpContext?.Request == null)
                return null;

            var request = context.HttpContext.Request;
            var remoteAddress = context.HttpContext.Connection?.RemoteIpAddress;

            // Request headers are tried first and the socket address only last, but the headers are
            // believed only from a proxy on this machine (a loopback connection): any other client can
            // write them itself. The proxy appends the address it saw, so the chain's last entry is the client.
            bool fromProxy = remoteAddress != null && System.Net.IPAddress.IsLoopback(remoteAddress);
            string ipAddress = fromProxy ? request.Headers[StringTable.GetResourceString(84652)].ToString().Split(',')[^1].Trim() : null;

            if (fromProxy && string.IsNullOrEmpty(ipAddress))
            {
                ipAddress = request.Headers[StringTable.GetResourceString(84053)].ToString();
            }

            // Empty header values count as absent here, just like missing ones.
            if (string.IsNullOrEmpty(ipAddress))
            {
                if (context.HttpContext.Connection != null)
                {
                    // May still be null when the connection has no remote address; the method then
                    // returns null.
                    ipAddress = context.HttpContext.Connection.RemoteIpAddress?.ToString();
                }
            }

            return ipAddress;
        }

        /// <summary>
        /// Cleanup stale sessions older than threshold (admin/maintenance operation)
        /// </summary>
        /// <param name="staleSessionThresholdMinutes">Consider sessions stale after this many minutes of inactivity</param>
        public void CleanupStaleSessions(int staleSessionThresholdMinutes = 1440) // Default 1 day
        {
            // Failures are swallowed, so the caller gets no sign of whether any sessions were
            // removed.
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand("CleanupStaleDeviceSessions_sp", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@staleSessionThresholdMinutes", staleSessionThresholdMinutes);

                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Silent fail - cleanup is maintenance operation
            }
        }

        /// <summary>
        /// Force logout user from all devices (admin operation)
        /// </summary>
        /// <param name="userName">User login name</param>
        public void ForceLogoutUser(string userName)
        {
            try
            {
                // Unlike the other calls, the command type is left at its text default, so the
                // resource string is run as command text with userName bound as a parameter.
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand(StringTable.GetResourceString(94657), connection))
                {
                    command.Parameters.AddWithValue(StringTable.GetResourceString(94331), userName);

                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                // Errors are passed on to the caller
                throw;
            }
        }

        /// <summary>
        /// Get all active device sessions for a specific user
        /// </summary>
        /// <param name="userName">User login name</param>
        /// <returns>List of active device sessions</returns>
        public List<DeviceSession> GetActiveSessionsForUser(string userName)
        {
            // Errors reach the caller as exceptions, not as an empty or partial list.
            List<DeviceSession> sessions = new List<DeviceSession>();

            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand(StringTable.GetResourceString(94431), connection))
                {
                    command.Parameters.AddWithValue(StringTable.GetResourceString(96197), userName);

                    connection.Open();

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sessions.Add(new DeviceSession
                            {
                                DeviceID = reader[StringTable.GetResourceString(96784)] == DBNull.Value ? null : reader[StringTable.GetResourceString(96784)].ToString(),
                                DeviceName = reader[StringTable.GetResourceString(96775)] == DBNull.Value ? null : reader[StringTable.GetResourceString(96775)].ToString(),
                                LoginDate = (DateTime)reader[StringTable.GetResourceString(97020)],
                                LastActivity = (DateTime)reader[StringTable.GetResourceString(90938)],
                                IPAddress = reader[StringTable.GetResourceString(91764)] == DBNull.Value ? null : reader[StringTable.GetResourceString(91764)].ToString(),
                                UserAgent = reader[StringTable.GetResourceString(91754)] == DBNull.Value ? null : reader[StringTable.GetResourceString(91754)].ToString()
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors are passed on to the caller
                throw;
            }

            return sessions;
        }

        /// <summary>
        /// Device Session information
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
