/*
 * Handles the session side of a mobile app: verifying a login and issuing a device session token,
 * logging a device out, and resetting all stored sessions for a user. Each public method opens a
 * "ZenvoTor" element on a Brilanor.IsResult, decodes its encrypted argument through
 * ValidateRequest, and always closes the element and serialises it into the out response in its
 * finally block. The reset path calls two private helpers, one clearing the session columns on
 * ApplicationUsers and one deleting DeviceSessions rows, which report failure through a "Query
 * failed" prefix instead of throwing. A separate helper rewrites stored security answers into
 * hashed form, using IsBooleanEncoded to decide which values to leave alone.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using QlmLicenseLib;
#endregion

#region QlmLicenseServiceNetCore

namespace QlmLicenseServer
{
	public partial class QlmLicenseService
	{
        /// <summary>
        /// Checks run in a fixed order: request validation, required fields, credentials, then the
        /// device session check, so a session token is only written after the password has been
        /// accepted and no other device blocks the login.
        /// </summary>
        public static void MobileAppVerifySession (QlmServerHelper.QlmContext qlmContext, QlmServerUtils.QlmUserAccountsMgr qlmUserAccountsMgr, string username, string ePassword, string deviceId, string deviceName, out string response)
        {
            Brilanor.IsResult result = new Brilanor.IsResult ();
            // Cleared first because response is an out parameter; the finally block sets its final
            // value.
            response = string.Empty;
            try
            {
                result.WriteStartElement ("ZenvoTor");

                string password = string.Empty;
                string error = string.Empty;
                EServerErrorCode errorCode;
                // ValidateRequest fills password through its ref argument from ePassword and the
                // communication key; the rest of the method uses that password, never ePassword
                // itself.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest (qlmContext, ePassword, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey (), "MobileAppVerifySession", ref password, ref error, out errorCode))
                {
                    throw new QlmServerUtils.QlmException (errorCode, result, error);
                }
                // The password checked here is the one ValidateRequest returned, so an empty value
                // after validation is rejected like a missing one.
                if (string.IsNullOrEmpty (username) || string.IsNullOrEmpty (password) || string.IsNullOrEmpty (deviceId))
                {
                    throw new QlmServerUtils.QlmException (EServerErrorCode.Login_Error, result, "Username, password, and deviceId are required");
                }
                
                // Validate user credentials
                bool loginResult = qlmUserAccountsMgr.IdentityManager.ValidateUserAsync (username, password).Result;
                if (!loginResult)
                {
                    result.WriteError ("Failed to login", (int)EServerErrorCode.Login_Error);
                    throw new QlmServerUtils.QlmException (EServerErrorCode.Login_Error, result, "Invalid username or password.");
                }
                // Check device session and handle "already logged in" scenario
                var deviceSessionManager = new QlmServerUtils.QlmDeviceSessionMgr (QlmRestService.QlmLicenseServiceRest.GetAspConnectionString (), 60, false);

                string otherDeviceName = string.Empty;
                string otherDeviceID = string.Empty;
                string otherDevicesList = string.Empty;

                // The three empty strings are passed by value, so anything about other devices is
                // read from sessionResult, not from these locals.
                var sessionResult = deviceSessionManager.CheckDeviceSession (username, deviceId, deviceName, otherDevicesList,
                    otherDeviceName, otherDeviceID);

                // When another device holds the session, the message names it and appends the
                // manager's own error text, is logged as a warning, and then the thrown
                // QlmException is logged again as an error by the catch below.
                if (!sessionResult.CanLogin)
                {
                    string message = $"Login failed because you're already logged in from device {sessionResult.OtherDeviceNames}." +
                        sessionResult.ErrorMessage;
                    LogEvent (qlmContext, "QlmLicenseService", 6275, QlmEventType.Warning,
                                  "MobileApp", username, message);

                    throw new QlmServerUtils.QlmException (EServerErrorCode.Login_AlreadyLoggedIn_Error, result, message);
                }
                // The token is returned as a "token" attribute of a "session" element so the app
                // can send it back to MobileAppLogout.
                result.WriteAttributeResult ("session", "token", sessionResult.SessionToken);
                result.WriteResult (string.Format ("Successfully verified session for user {0}.", username));
                return;
            }
            catch (QlmServerUtils.QlmException ex)
            {
                LogEvent (qlmContext, "QlmLicenseService", 6275, QlmEventType.Error,
                                  "MobileApp", username, ex.Message);
                return;
            }
            catch (Exception ex)
            {
                result.WriteError (ex, "Login failed due to system error", (int)EServerErrorCode.Login_Error);
                // This value is replaced in the finally block, which calls GetResult again after
                // closing the element.
                response = result.GetResult (false, false);
                LogEvent (qlmContext, "QlmLicenseService", 6280, QlmEventType.Error,
                                  "MobileApp", username, $"Login system error for user {username}: {ex.Message}" );
                return;
            }
            finally
            {
                // Runs after every return above, so each path closes the "ZenvoTor" element and
                // sets response.
                result.WriteFullEndElement ();
                response = result.GetResult ();
            }
        }

        /// <summary>
        /// Takes the username in encrypted form; the plain value exists only after ValidateRequest
        /// succeeds, so a system error raised before that is logged with an empty username.
        /// </summary>
        public static void MobileAppLogout (QlmServerHelper.QlmContext qlmContext,
                                            string eUsername, string deviceId, string sessionToken, out string response)
        {
            response = string.Empty;
            Brilanor.IsResult result = new Brilanor.IsResult ();

            string username = string.Empty;
            try
            {
                result.WriteStartElement ("ZenvoTor");

                // The presence check happens before decryption, so a missing argument is reported
                // with error 6285 without touching the encryption key.
                if ((string.IsNullOrEmpty (eUsername) || string.IsNullOrEmpty (deviceId) || string.IsNullOrEmpty (sessionToken)))
                {
                    result.WriteError ((Exception)null, "username, deviceId, and sessionToken are required", 6285);
                    return;
                }

                string error = string.Empty;
                EServerErrorCode errorCode;

                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest (qlmContext, eUsername, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey (), "MobileAppLogout", ref username, ref error, out errorCode))
                {
                    result.WriteError (error, (int)errorCode);
                    return;
                }
                // Invalidate session token
                var deviceSessionManager = new QlmServerUtils.QlmDeviceSessionMgr (QlmRestService.QlmLicenseServiceRest.GetAspConnectionString (), 60, false);

                // A count of zero or less means no session matched the user, device and token;
                // messageText from the manager is then sent back as error 6320 and logged as a
                // warning.
                int nRecordsUpdated = deviceSessionManager.InvalidateDeviceSession (username, deviceId, sessionToken, out string messageText);

                if (nRecordsUpdated <= 0)
                {
                    LogEvent (qlmContext, "QlmLicenseService", 6325, QlmEventType.Warning, "MobileApp", username, messageText);
                    result.WriteError (messageText, 6320);
                    return;
                }

                result.WriteResult (messageText);
            }
            catch (Exception ex)
            {
                result.WriteError (ex, "Logout failed due to system error", 2105);
                LogEvent (qlmContext, "QlmLicenseService", 6295, QlmEventType.Error,
                          "MobileApp", username, $"Logout system error for user {username}, device {deviceId} message: {ex.Message}");
            }
            finally
            {
                result.WriteFullEndElement ();
                response = result.GetResult ();
            }
        }

        /// <summary>
        /// Validated with the admin encryption key rather than the communication key used by the
        /// other two endpoints.
        /// </summary>
        public static void MobileAppResetSessions (QlmServerHelper.QlmContext qlmContext, string eUsername, out string response)
        {
            response = string.Empty;
            Brilanor.IsResult result = new Brilanor.IsResult ();

            string username = string.Empty;
            try
            {
                result.WriteStartElement ("ZenvoTor");

                string error = string.Empty;
                EServerErrorCode errorCode;
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest (qlmContext,
                    eUsername, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey (),
                    "MobileAppResetSessions", ref username, ref error, out errorCode))
                {
                    result.WriteError (error, (int)errorCode);
                    return;
                }
                string otherQueryResult = string.Empty;

				// Both helpers always run, even when the first fails, because neither throws;
				// success is judged afterwards from their result strings.
				DeleteSessionRecords (qlmContext, out otherQueryResult, username);
				DeleteSessionHistory (qlmContext, out string historyResult, username);
                // The "Query failed" prefix is the only failure signal the helpers give; a result
                // such as "Reset 0 sessions" still counts as success.
                if (otherQueryResult.StartsWith ("Query failed") || historyResult.StartsWith ("Query failed"))
                {
                    result.WriteError ("Reset sessions failed due to system error", 2105);
                    return;
                }
                result.WriteResult ("Sessions reset successfully");
                return;
            }
            catch (Exception ex)
            {
                result.WriteError (ex, "Reset sessions failed due to system error", 2105);
                return;
            }
            finally
            {
                result.WriteFullEndElement ();
                response = result.GetResult ();
            }
        }

		/// <summary>
		/// With a null or empty username the UPDATE has no WHERE clause and clears Session and
		/// Device for every row in ApplicationUsers.
		/// </summary>
		private static void DeleteSessionRecords (QlmServerHelper.QlmContext qlmContext,
                                                            out string result, string username = null)
		{
			result = string.Empty;

			try
			{
				using (var connection = new SqlConnection (QlmRestService.QlmLicenseServiceRest.GetAspConnectionString ()))
				{
					connection.Open ();

					// Query with sessions
					string sql;

					if (!string.IsNullOrEmpty (username))
					{
						// LastLogIn is set to the server's current UTC time on each cleared row.
						sql = @"UPDATE ApplicationUsers SET Session = NULL, Device = NULL, LastLogIn = GETUTCDATE()
                                WHERE UserName = @userName";
					}
					else
					{
						sql = @"UPDATE ApplicationUsers SET Session = NULL, Device = NULL, LastLogIn = GETUTCDATE()";
					}

					using (var command = new SqlCommand (sql, connection))
					{
                        if (!string.IsNullOrEmpty (username))
                        {
                            // The parameter is added only when the SQL text contains @userName,
                            // matching the branch above.
                            command.Parameters.AddWithValue ("@userName", username);
                        }
						int rowsAffected = command.ExecuteNonQuery ();

                        // For example, a matching single user gives "Reset 1 sessions"; all users
                        // with three rows gives "Reset 3 sessions".
                        result = $"Reset {rowsAffected} sessions";
                    }
				}
			}
			catch (Exception ex)
			{
                // Exceptions are swallowed here; the caller detects the failure by this prefix and
                // the full exception text goes to the event log.
                result = $"Query failed: {ex.Message}";
				LogEvent (qlmContext, "QlmLicenseService", 0, QlmEventType.Error,
                         "MobileApp", (username ?? "Unknown"), ex.ToString ());
			}
		}


		/// <summary>
		/// Reports through the result it is given and logs success or failure; a failure partway
		/// through the update loop leaves the rows already updated in place.
		/// </summary>
		private static void RehashSecurityAnswers (QlmServerHelper.QlmContext qlmContext, Brilanor.IsResult result)
		{
			int usersUpdated = 0;

			try
			{
				using (SqlConnection connection = new SqlConnection (QlmRestService.QlmLicenseServiceRest.GetAspConnectionString ()))
				{
					connection.Open ();

					// Query all users with their security answers
					List<Tuple<string, string>> usersToUpdate = new List<Tuple<string, string>> ();

					using (SqlCommand command = new SqlCommand
                        ("SELECT UserName, SecurityAnswer FROM ApplicationUsers", connection))
					using (SqlDataReader reader = command.ExecuteReader ())
					{
						var hasher = new QlmServerUtils.MembershipPasswordHasher<QlmServerUtils.QlmIdentityUser> ();
						while (reader.Read ())
						{
							string username = reader.GetString (0);
							// A NULL answer becomes an empty string and is then skipped by the
							// check below.
							string securityAnswer = reader.IsDBNull (1) ? string.Empty
                                            : reader.GetString (1);

							// Check if security answer is already hashed by GUI version
							if (!string.IsNullOrEmpty (securityAnswer))
							{
								if (!QlmServerUtils.MembershipPasswordHasher<QlmServerUtils.QlmIdentityUser>.IsHashedSecurityAnswer (securityAnswer))
								{
									// Values whose Base64 form decodes to a leading 0x00 or 0x01
									// byte are left unchanged; only the remaining Base64 answers
									// are decoded to text and hashed.
									if (!IsBooleanEncoded (securityAnswer))
									{
										// Convert Base64 to plaintext first, then hash it
										string plaintextAnswer = QlmLicenseLib.QlmUtils.Base64ToString (securityAnswer);
										// The hasher is called with a null user, so the hash
										// depends only on the plaintext answer.
										string hashedAnswer = hasher.HashPassword (null, plaintextAnswer);
										usersToUpdate.Add (new Tuple<string, string> (username, hashedAnswer));
									}
								}
							}
						}
					}

					// Update users with hashed security answers
					foreach (var user in usersToUpdate)
					{
						using (SqlCommand connection2 = new SqlCommand
                            ("UPDATE ApplicationUsers SET SecurityAnswer = @securityAnswer WHERE UserName = @userName", connection))
						{
							connection2.Parameters.AddWithValue ("@securityAnswer", user.Item2);
							connection2.Parameters.AddWithValue ("@userName", user.Item1);
							connection2.ExecuteNonQuery ();
						}
						// Counts updates issued, not rows reported as affected by ExecuteNonQuery.
						usersUpdated++;
					}
				}

				result.WriteResult (string.Format ("Successfully updated {0} users with hashed security answers", usersUpdated));
				LogEvent (qlmContext, "UpdateUserHasherAsync", 3045, QlmEventType.Verbose,
                         	"QlmLicenseService", string.Empty, string.Format ("Successfully updated {0} users with hashed security answers", usersUpdated));

			}
			catch (Exception ex)
			{
				result.WriteError (string.Concat ("Failed to update user hashers: ", ex.Message), 2001);
				LogEvent (qlmContext, "UpdateUserHasherAsync", 3046, QlmEventType.Error,
                         "QlmLicenseService", string.Empty, ex.ToString() );

			}
		}

        /// <summary>
        /// Returns true only for valid Base64 whose first decoded byte is 0x00 or 0x01; for example
        /// "AA==" decodes to a single 0x00 byte and gives true.
        /// </summary>
        private static bool IsBooleanEncoded (string value)
        {
            if (string.IsNullOrEmpty (value))
                return false;
            try
            {
                byte[] data = Convert.FromBase64String (value);
                // Guards data[0] below for input that decodes to no bytes.
                if (data.Length == 0)
                    return false;
                return data[0] == 0x00 || data[0] == 0x01;

            }
            catch
            {
                // Invalid Base64 makes Convert.FromBase64String throw a FormatException, which is
                // treated as not boolean-encoded.
                return false;
            }
        }

		/// <summary>
		/// Deletes DeviceSessions rows for one user, or every row when username is null or empty,
		/// and reports through result in the same "Query failed" form as DeleteSessionRecords.
		/// </summary>
		private static void DeleteSessionHistory (QlmServerHelper.QlmContext qlmContext,
                                                            out string result, string username = null)
		{
			result = string.Empty;

			try
			{
				using (var connection = new SqlConnection (QlmRestService.QlmLicenseServiceRest.GetAspConnectionString ()))
				{
					connection.Open ();

					string sql;

					if (!string.IsNullOrEmpty (username))
					{
						sql = @"DELETE FROM DeviceSessions WHERE UserName = @userName";
					}
					else
					{
						sql = @"DELETE FROM DeviceSessions";
					}

					using (var command = new SqlCommand (sql, connection))
					{
                        if (!string.IsNullOrEmpty (username))
                        {
                            command.Parameters.AddWithValue ("@userName", username);
                        }
						int rowsAffected = command.ExecuteNonQuery ();

                        // For example, removing four history rows for a user gives "Deleted 4
                        // records".
                        result = $"Deleted {rowsAffected} records";
                    }
				}
			}
			catch (Exception ex)
			{
                result = $"Query failed: {ex.Message}";
				LogEvent (qlmContext, "QlmLicenseService", 0, QlmEventType.Error,
                         "MobileApp", (username ?? "Unknown"), ex.ToString ());
			}
		}
	}
}

#endregion
