/*
 * Applies an administrative edit to one license record. UpdateLicenseInfo checks the server's
 * license and the request, turns the XML field list into SET fragments, and runs a single UPDATE
 * keyed on the cleaned activation key under a shared lock. It then writes the refreshed license
 * data into dataSet. When NumLicenses, FloatingSeats, Features or LicenseModel are edited, it
 * reads the LicenseKeys row before the UPDATE, so that ApplyLicenseModelChange (before the UPDATE)
 * and SyncActivationsWithLicenseCount (after it) can compare old and new values. Every outcome,
 * including early returns, goes into one result element, which the finally block closes and copies
 * into response.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

using ZallaTra;

using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;


namespace QlmLicenseServer
{
	/// <summary>
	/// The actual License Service.
	/// </summary>
	public partial class QlmLicenseService
	{
		/// <summary>
        /// Updates the DB with license information.
		/// </summary>
        /// <param name="qlmContext">Context</param>
		/// <param name="eActivationKey">Activation key.</param>
		/// <param name="xmlData">XML data to update.</param>
		/// <param name="tableName">Name of table to update.</param>
		/// <param name="filter">Add additional filters to SQL ("AND xxx=yyy" or "OR xxx=zzz").</param>
        /// <param name="qlmVersion">QLM Version</param>
		/// <param name="dataSet">Receives updated data as serializable string.</param>
		/// <param name="response">Receives response to call as serializable string.</param>
        public static void UpdateLicenseInfo(QlmContext qlmContext, string eActivationKey, string xmlData, string tableName, string filter, string qlmVersion, ref string dataSet, out string response)
		{
			// Declared outside the try so the finally block can close whatever connection was
			// obtained, whichever path the call takes.
			DbConnection dbConn = null;
			// Stays empty until ValidateRequest fills it. The catch blocks format it into their
			// messages, so a failure before validation reports an empty key.
			string activationKey = string.Empty;
			response = string.Empty;
            dataSet = string.Empty;

			// These three flags only choose which notifications are sent after a successful
			// update. They never change the SQL that is executed.
			bool updateExpiryDate = false;
			bool updateMaintenancePlanRenewalDate = false;
			bool updateDisabledState = false;

            // Collects the whole response. Every path writes errors or results into it, and the
            // finally block turns it into the response string.
            Brilanor.IsResult result = new  Brilanor.IsResult();

			try
			{
				QlmLicenseServer.QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 1155, QlmEventType.Information, "UpdateLicenseInfo", string.Empty, string.Format("Arguments: xmlData={0}, tableName={1}, filter={2}", xmlData, tableName, filter));

                // Do this before any lengthy validation so we can return errors with the proper protocol.
				result.WriteStartElement("ZenvoTor");

				string error = string.Empty;

                // The server's own license is checked before the request itself. On failure the
                // error goes into result, and the return still passes through the finally block,
                // which closes the element and sets response.
                if(!QlmRestService.QlmLicenseServiceRest.CheckLicense(result, out error))
				{
					result.WriteError(error);
					return;
				}

				string validationSource = string.Empty;
                EServerErrorCode eValidation;
				// ValidateRequest uses the admin encryption key to recover the plain activation
				// key from eActivationKey into activationKey. On failure, validationSource carries
				// the message and eValidation the numeric code written to the result.
				if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "UpdateLicenseInfo", ref activationKey, ref validationSource, out eValidation))
				{
					// String is already internationally formatted if server-side error.
					result.WriteError(validationSource, (int)eValidation);
					return;
				}

				// Clean this here.
				activationKey = activationKey.Replace("-", "");
				// Dashes are removed and the ends trimmed, so "AB-CD " becomes "ABCD". The WHERE
				// clause, the LicenseKeys reads, the notifications and the final GetLicenseInfo
				// call all use this form.
				activationKey = activationKey.Trim();

                dbConn = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);

				// A connection that exists but is not open is treated like a missing one, because
				// the transaction around the UPDATE must begin on an open connection. Code 2000 is
				// written to the result.
				if(dbConn == null || dbConn.State != ConnectionState.Open)
				{
                    error = string.Format("Connection is null or could not be opened.");
					LogEvent(qlmContext, "QlmLicenseService", 1160, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, error);
					result.WriteError(error, 2000);
					return;
				}
				else
				{
					QlmLicenseServer.QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2745, QlmEventType.Verbose, "UpdateLicenseInfo", string.Empty, "Successfully got DB connection.");
				}

				// An empty version falls back to the server's own version. The value later
				// decides, in ApplyLicenseModelChange, whether license models apply at all, and it
				// is also passed to UpdateComputerKeysForActivation.
				if (string.IsNullOrEmpty(qlmVersion))
				{
					// legacy QLM call
					qlmVersion = QlmRestService.QlmLicenseServiceRest.GetServerQlmVersion(qlmContext);
				}

				// Create a DataRowCollection with all columns in the db
				DbCommand cmd = ZallaTraFactory.CreateCommand(dbConn);

                // The adapter's empty row only supplies the column set of the license view.
                // Incoming field names are checked against it, and the same adapter is reused for
                // the duplicate activation key lookup.
                CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter licenseInfoDataAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
				licenseInfoDataAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.LicenseInfoDs.qryLicenseInfoDataTable licenseInfoEmptyDT = licenseInfoDataAdapter.GetEmptyRow();
				DataColumnCollection dataColumnCollection = licenseInfoEmptyDT.Columns;

				// Read in XML data.
				string error2;
				// Each entry maps a column name to its value text. As the handling below expects,
				// that text is already a SQL literal: quoted, possibly N-prefixed, or bare for
				// numbers. A null or empty table ends the call with code 200, with the parse error
				// text appended to the message.
				Hashtable columns = IsUtils.IsXmlArgument.Load(xmlData, out error2);
				if(columns == null || columns.Count == 0)
				{
					error = QlmRestService.QlmLicenseServiceRest.GetResource("Res_UpdateRequestEmpty") + error2;
					LogEvent(qlmContext, "QlmLicenseService", 1165, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, error + xmlData);
					result.WriteError(error, 200);
					return;
				}

				// Parsing can return entries and an error at the same time. The request then goes
				// ahead with what was read, and the error is only logged.
				if (!string.IsNullOrEmpty(error2))
				{
					// Just log parsing error for debugging
					QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2739, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, string.Format("Error loading license info: {0}", error2));
				}

				QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2740, QlmEventType.Verbose, "UpdateLicenseInfo", string.Empty, string.Format("Found {0} attributes.", columns.Count));

				// Each element is one " column=value " fragment. They are joined with commas into
				// the SET clause further down.
				ArrayList columnUpdates = new ArrayList(7);

				// Convert into form required for update statement.
				string strKey = string.Empty;
				string strValue = string.Empty;

				// These flags record which special fields appeared. The values beside them keep
				// -1, none or MinValue when a field is absent, and conversion errors below are
				// caught without changing them.
				bool bNumLicenses = false;
				bool bFloatingSeats = false;
				bool bFeatures = false;
                bool bLicenseModel = false;
					
				int newNumLicenses = -1;
				int newFloatingSeats = -1;
				string Features = string.Empty;
                ELicenseModel licenseModel = ELicenseModel.none;
                System.DateTime newExpiryDate = System.DateTime.MinValue;
                int newSubscriptionDuration = -1;

				// Hashtable enumeration order is not defined, so the SET fragments can come in any
				// order. The special values are only acted on after the loop, so their handling
				// does not depend on that order.
				foreach(DictionaryEntry de in columns)
				{
					try
					{
						strKey = de.Key.ToString();
						QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2614, QlmEventType.Verbose, "UpdateLicenseInfo", string.Empty, string.Format("Processing field {0}", strKey));

						// The indexer yields null for a name that is not a column of the license
						// view. Such a field is logged as a warning and left out of the statement
						// entirely.
						if(dataColumnCollection[strKey] == null)
						{
							// The column does not exist.
							QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2615, QlmEventType.Warning, "UpdateLicenseInfo", string.Empty, string.Format("Could not set column {0} because it does not exist in the database. Upgrade your License Server to the same version as the client and then perform a DB Schema upgrade.", strKey));
							continue;
						}

						// A null value drops the field. Only entries with a value produce a SET
						// fragment.
						if(de.Value != null)
						{
							strValue = de.Value.ToString();
							// Field names are compared case-insensitively (the third argument is
							// true), so "numlicenses" is handled exactly like "NumLicenses".
							if(string.Compare(strKey, "NumLicenses", true) == 0)
							{
								bNumLicenses = true;
								// Save this value for SyncActivationsWithLicenseCount.
								try
								{
									// Surrounding single quotes are trimmed before conversion,
									// e.g. "'5'" becomes "5" and then 5. The original text, quotes
									// included, still goes into the SET fragment.
									string val = strValue.Trim(new char[] { '\'' });
									newNumLicenses = Convert.ToInt32(val);
								}
                                catch {  }
							}
							else if(string.Compare(strKey, "FloatingSeats", true) == 0)
							{
								bFloatingSeats = true;
								try
								{
									string val = strValue.Trim(new char[] { '\'' });
									newFloatingSeats = Convert.ToInt32(val);
								}
                                catch { }
							}
							else if(string.Compare(strKey, "Features", true) == 0)
							{
								bFeatures = true;
								// The raw value text is kept only for the log line. The column
								// itself is written through the generic SET fragment at the end of
								// the loop body.
								Features = strValue;
								QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 4085, QlmEventType.Information, "UpdateLicenseInfo", string.Empty, string.Format("Start update of new features for activation key {0}: {1}", activationKey, Features));
							}
                            else if (string.Compare(strKey, "LicenseModel", true) == 0)
                            {
                                bLicenseModel = true;
                                try
                                {
                                    string val = strValue.Trim(new char[] { '\'' });
                                    // The integer is cast straight to ELicenseModel. After the
                                    // loop, ApplyLicenseModelChange compares it with the model
                                    // already stored for this key.
                                    licenseModel = (ELicenseModel)Convert.ToInt32(val);
                                }
                                catch { }
                                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 4085, QlmEventType.Information, "UpdateLicenseInfo", string.Empty, string.Format("Start update of new license model for activation key {0}: {1}", activationKey, licenseModel));
                            }
							else if(string.Compare(strKey, "SubscriptionExpiryDate", true) == 0)
							{
                                try
                                {
                                    char[] whitespaceAndQuotes = { '\'' };
                                    string strExpiry = strValue.Trim(whitespaceAndQuotes);
                                    // Only the exact invariant pattern yyyy-MM-dd HH:mm:ss, after
                                    // quote trimming, is accepted. With any other text,
                                    // updateExpiryDate stays false and newExpiryDate stays
                                    // MinValue, so neither the subscription notification nor the
                                    // expiry handling in ApplyLicenseModelChange fires. The text
                                    // is still written to the column.
                                    newExpiryDate = System.DateTime.ParseExact(strExpiry, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    updateExpiryDate = true;
                                }
                                catch 
                                { //invalid date.
                                }
                            }
							else if(string.Compare(strKey, "MaintenanceRenewalDate", true) == 0)
							{
								// This only flags the maintenance-plan notification. The value,
								// including a NULL literal, passes unchanged into the SET clause.
								try
								{
									// Can be set to NULL
									updateMaintenancePlanRenewalDate = true;
								}
								catch
								{ //invalid date.
								}
							}
							else if(string.Compare(strKey, "Disabled", true) == 0)
							{
								// Any value for Disabled, whichever state it sets, flags the
								// license_revoked notification after a successful update.
								try
								{
									// Can be set to NULL
									updateDisabledState = true;
								}
								catch
								{
								}
							}
							else if(string.Compare(strKey, "SubscriptionDuration", true) == 0)
							{
								try
								{
                                    char[] whitespaceAndQuotes = { '\'' };
                                    string expDur = strValue.Trim(whitespaceAndQuotes);
                                    // Kept for ApplyLicenseModelChange, which writes the duration
                                    // only when it differs from -1.
                                    newSubscriptionDuration = Convert.ToInt32(expDur);
								}
								catch
								{
								}
							}
							else if(string.Compare(strKey, "Comment", true) == 0 || 
									string.Compare(strKey, "UserData1", true) == 0)
							{
								// Nothing to preprocess here.
							}
							else if(string.Compare(strKey, "ActivationKey", true) == 0 ||
                                    string.Compare(strKey, "ComputerKey", true) == 0)
                            {
								// Clean the keys - this is done for internal server administration purpose and every pre-QLM 6 release built
								// its own SQL statements without cleaning the ActivationKey or ComputerKey.
								// The reason for that is that in QLM 5.x dashes were always part of the keys (XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX),
								// whereas from QLM 6.10 and later they are being removed (XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX).
								strValue = strValue.Replace("-", "");
								strValue = strValue.Trim();

                                // Outer quotes are trimmed and an N-prefixed literal is unwrapped.
                                // For example, N'AB-CD' becomes N'ABCD' after dash removal, then
                                // N'ABCD after the trim, then ABCD. strValue keeps its quotes for
                                // the SET fragment.
                                string db_key = strValue.Trim('\'');

								if(db_key.StartsWith("N'"))
								{
									db_key = db_key.Substring(2);
									db_key = db_key.TrimEnd(new char[] { '\'' });
								}

                                // The check runs only when the new key really differs from the
                                // current one, compared case-insensitively with the cleaned key.
                                // If a license already holds the new key, the QlmException thrown
                                // here is rethrown by the per-field catch and abandons the request
                                // before any SQL runs.
                                if (string.Compare(strKey, "ActivationKey", true) == 0 && (string.Compare(db_key, activationKey, true) != 0))
                                {
                                    // He wants to change the Activation Key to something else - e.g. for a replacement order - but only if the key is not
                                    // already used in the DB!
                                    CalneLio.LicenseInfoDs.qryLicenseInfoDataTable licinfo = licenseInfoDataAdapter.GetLicenseInfo(db_key);
                                    if (licinfo != null && licinfo.Rows.Count > 0)
                                    {
                                        error = string.Format(QlmWebService.Resources.LocalizedText005, db_key);
                                        throw new QlmException(EServerErrorCode.License_Exists_Already, result, error);
                                    }
                                }
							}
                            else if(string.Compare(strKey, "Email", true) == 0)
                            {
                                try
                                {
                                    string strUnformattedUserEmail = string.Empty;

                                    //works for updating QLM 3.9 data as well
                                    if (strValue.StartsWith("N'"))
                                    {
                                        strUnformattedUserEmail = strValue.Replace("N'", "'");
                                    }
                                    else
                                    {
                                        strUnformattedUserEmail = strValue;
                                    }
                                    CalneLio.CustomersDs.CustomersRow customerRow = null;
                                    // The email text itself is not written. The value is replaced
                                    // by the ID that FindUserByEmail returns, and the key is
                                    // redirected to UserID for LicenseKeys or LicenseKeysHistory,
                                    // or to CustomerID for any other table.
                                    strValue = QlmRestService.QlmLicenseServiceRest.FindUserByEmail(strUnformattedUserEmail, ref customerRow, result).ToString();

                                    // if this is a license key information use UserID for referencing however if these are sales information use CustomerID instead.
                                    if ((string.Compare(tableName, "LicenseKeys", true) == 0 || string.Compare(tableName, "LicenseKeysHistory", true) == 0))
                                    {
                                        strKey = "UserID"; // Overwrite key. This will store User ID instead in email.
                                    }
                                    else
                                    {
                                        strKey = "CustomerID";
                                    }
                                }
                                catch(Exception ex)
                                {
                                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 980, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, ex.Message);
                                }
                            }

							// Builds the fragment from the key and the value text as they now
							// stand. For example, key Comment with value 'hello' gives "
							// Comment='hello' ". The value must therefore already be a valid SQL
							// literal.
							string strSetClause = string.Format(" {0}={1} ", strKey, strValue);
							columnUpdates.Add(strSetClause);
						}
					}
					catch(QlmException qex)
					{
						// The duplicate-key QlmException has to leave the loop. Any other
						// per-field error is only logged, and the remaining fields are still
						// processed.
						throw qex;
					}
					catch(Exception ex)
					{
						QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 1190, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, ex.Message);
					}
				} //foreach

				// Reached when every field was unknown or null. It uses the same code 200 as an
				// empty request.
				if(columnUpdates.Count == 0)
				{
					error = string.Format("Nothing to execute.");
					QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 1250, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, error);
					result.WriteError(error, 200);
					return;
				}

				// When the server option is on, LastAccessedDate is appended as one more fragment.
				// MS Access syntax needs # around date literals and other syntaxes a single quote,
				// e.g. LastAccessedDate=#d# versus LastAccessedDate='d'.
				if(QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "options", "updateLastAccessedDateAfterAnyEdit", false))
				{
                    char chDateDel = '\'';
                    if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "sqlSyntax", QlmWebService.Properties.Settings.Default.sqlSyntax) == "msaccess")
                        chDateDel = '#';
					columnUpdates.Add(string.Format(" {0}={1}{2}{1}", "LastAccessedDate", chDateDel, QlmRestService.QlmLicenseServiceRest.FormatCurrentSqlDate(qlmContext)));
				}

				// Create UPDATE Statement:
				string updateClause;
				// With fragments " Comment='x' " and " NumLicenses=5 " and no filter, the
				// statement becomes UPDATE LicenseKeys SET  Comment='x' , NumLicenses=5  WHERE
				// ((ActivationKey='ABCD')).
				updateClause = string.Format("UPDATE {0} SET ", tableName);

				for(int i = 0; i < columnUpdates.Count; i++)
				{
					updateClause += (string)columnUpdates[i];
					if(i < columnUpdates.Count - 1)
					{
						updateClause += ",";
					}
				}

				string sWriteResult = string.Empty;
				
				if(string.IsNullOrEmpty(filter))
				{
					// Single quotes in the key are doubled for the SQL literal. A non-empty filter
					// is appended inside the same parentheses after the key condition, so it has
					// to begin with AND or OR.
					updateClause += string.Format(" WHERE ((ActivationKey='{0}'))", activationKey.Replace("'", "''"));
                    filter = string.Empty;
				}
				else
				{
					updateClause += string.Format(" WHERE ((ActivationKey='{0}' {1}))", activationKey.Replace("'", "''"), filter);
                }

                // Special case: if NumLicenses has been changed, we will update the activation log in some way - see code below. 
                // Query the latest license record and set the license fields when a license was updated (especially if NumLicenses changes).
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysAdapter = null;
                CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeys = null;
                // This read happens before the UPDATE, so its NumLicenses and LicenseModel are the
                // old values that SyncActivationsWithLicenseCount and ApplyLicenseModelChange
                // compare against. licenseKeysAdapter is only created here, and the re-read after
                // the update relies on its flags being a subset of these.
                if (bNumLicenses || bFeatures || bFloatingSeats || bLicenseModel)
                {
                    licenseKeysAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    licenseKeysAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    licenseKeys = licenseKeysAdapter.GetDataByActivationKey(activationKey);
                    LogEvent(qlmContext, "QlmLicenseService", 4050, QlmEventType.Information, "UpdateLicenseInfo", string.Empty, String.Format("Getting data for activation key: {0}", activationKey));
                    if (bLicenseModel)
                    {
                        // ApplyLicenseModelChange writes expiry changes through its own adapter,
                        // before and outside the transaction below. bLicenseModel becomes whether
                        // the stored model actually differs, so an unchanged model does not
                        // trigger the computer-key refresh.
                        bLicenseModel = ApplyLicenseModelChange(qlmContext, licenseKeys, activationKey, licenseModel, newExpiryDate, newSubscriptionDuration, qlmVersion);
                    }
				}

				LogEvent(qlmContext, "QlmLicenseService", 930, QlmEventType.Information, "UpdateLicenseInfo", string.Empty, updateClause);
                cmd.CommandText = updateClause;
				int nUpdated = 0;

                // The lock is a shared static object, so updates within this process run one at a
                // time. The transaction covers only this one statement. If ExecuteNonQuery throws,
                // disposing the uncommitted transaction rolls it back and the general catch
                // reports code 3000.
                lock (QlmRestService.QlmLicenseServiceRest.lockUpdateRecord)
                {
                    using (DbTransaction tx = dbConn.BeginTransaction())
                    {
                        cmd.Transaction = tx;
                        nUpdated = cmd.ExecuteNonQuery();
                        tx.Commit();
                    }
                }

				QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 931, QlmEventType.Information, "UpdateLicenseInfo", string.Empty, string.Format("Updated {0} records.", nUpdated));

                // Result string.
				if(nUpdated > 0)
				{
					if(string.IsNullOrEmpty(filter))
					{
						// Update by properties.
						sWriteResult = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Res_UpdateLicenseInfoSuccess"), activationKey);
					}
					else
					{
						sWriteResult = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Res_UpdateLicenseInfoWithFilterSuccess"), activationKey, filter);
					}

                    // The audit entry carries the success message followed by the full UPDATE
                    // statement in brackets.
                    QlmRestService.QlmLicenseServiceRest.WriteAuditTrail(qlmContext, sWriteResult + " [" + updateClause + "]", QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext), QlmServerUtils.QlmAuditTrailMgr.EAuditTrailIdentifier.Server_License_Updated);

					// If NumLicenses has changed, update the ActivationLog table as well.
					if (bNumLicenses)
					{
                        // Uses the row read before the update, so it sees the old NumLicenses next
                        // to newNumLicenses.
                        SyncActivationsWithLicenseCount(qlmContext, licenseKeys, activationKey, newNumLicenses);
                    }

                    if(bFloatingSeats || bFeatures || bLicenseModel)
                    {
                        // Re-read after the update, so the computer keys are rebuilt from the new
                        // FloatingSeats, Features and LicenseModel values.
                        CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeysAfterUpd = licenseKeysAdapter.GetDataByActivationKey(activationKey);
                        UpdateComputerKeysForActivation(qlmContext, licenseKeysAfterUpd, activationKey, bFloatingSeats, bFeatures, bLicenseModel, qlmVersion);
                    }

					// The specific notifications are sent first. license_modified then follows for
					// every successful update.
					if(updateExpiryDate)
					{
						QlmRestService.QlmLicenseServiceRest.SendLicenseEventNotification(qlmContext, ELicenseEvent.license_subscription_updated, "license_subscription_updated", activationKey, result);
					}

					if(updateMaintenancePlanRenewalDate)
					{
						QlmRestService.QlmLicenseServiceRest.SendLicenseEventNotification(qlmContext, ELicenseEvent.license_maintenanceplan_updated, "license_maintenanceplan_updated", activationKey, result);
					}

					if(updateDisabledState)
					{
						QlmRestService.QlmLicenseServiceRest.SendLicenseEventNotification(qlmContext, ELicenseEvent.license_revoked, "license_revoked", activationKey, result);
					}

					QlmRestService.QlmLicenseServiceRest.SendLicenseEventNotification(qlmContext, ELicenseEvent.license_modified, "license_modified", activationKey, result);
				}
				else // Error
				{
					if(string.IsNullOrEmpty(filter))
					{
						sWriteResult = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Res_UpdateLicenseInfoError"), activationKey);
					}
					else
					{
						sWriteResult = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Res_UpdateLicenseInfoWithFilterError"), activationKey, filter);
					}
				}

				// Written in both cases. The read below also runs when nothing was updated.
				result.WriteResult(sWriteResult);

				// Return the updated license data.
				string sq = string.Format(" '{0}' ", activationKey.Replace("'", "''"));
				string clientInfo;
				QlmLicenseService.GetLicenseInfo(qlmContext, "ActivationKey", "=", sq, false, ref dataSet, out clientInfo);
			}
			catch(QlmServerUtils.QlmException qex)
			{
                // A QlmException, such as the duplicate activation key case, is only logged at
                // this point. It was constructed with result, and nothing more is written into
                // result here.
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 1191, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, qex.Message);
			}
			catch(Exception ex)
			{
				// Any other failure, including a failed UPDATE or transaction, becomes code 3000
				// with the key and the exception message.
				string message = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("Res_ErrorUpdatingLicenseInfo"), activationKey, ex.Message);
				result.WriteError(message, 3000);
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 260, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, message);
            }
			finally
			{
				// Runs after every return inside the try, so the root element opened at the start
				// is always closed and response is always set. The connection is closed last.
				result.WriteFullEndElement();
				response = result.GetResult();

                if (dbConn != null)
                    dbConn.Close();
			}
		}

        /// <summary>
        /// Applies the expiry related side effects of a license model change to the license record.
        /// </summary>
        /// <param name="qlmContext">Context</param>
        /// <param name="licenseKeys">License record before the update.</param>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="newLicenseModel">New license model.</param>
        /// <param name="expDate">New subscription expiry date.</param>
        /// <param name="expDuration">New subscription duration, -1 if not set.</param>
        /// <param name="qlmVersion">QLM Version</param>
        /// <returns>True if the license model differs from the stored one.</returns>
        private static bool ApplyLicenseModelChange(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeys, string activationKey, ELicenseModel newLicenseModel, 
            System.DateTime expDate, int expDuration, string qlmVersion)
        {
            bool bDidChangeLicenseModel = false;
            // Returns false without touching the database for engines before version 6, for a
            // missing record, or when the stored model is NULL. Only the first row for the key is
            // considered.
            try
            {
                // we should ensure not to apply license models to pre-license key 2.0 data files.
                if (QlmLicense.IsEngineVersion6OrHigher(qlmVersion) && licenseKeys != null && licenseKeys.Rows.Count > 0)
                {
                    CalneLio.LicenseKeysDs.LicenseKeysRow licRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeys.Rows[0];

                    if (licRow != null && !licRow.IsLicenseModelNull())
                    {
                        ELicenseModel currentLicenseModel = (ELicenseModel)licRow.LicenseModel;
                        if (currentLicenseModel != newLicenseModel)
                        {
                            // The flag is set before any write. If a write below throws, the
                            // exception is swallowed and the method still returns true.
                            bDidChangeLicenseModel = true;
                            // set expiry dates and other values in the LicenseKeys table.
                            if (QlmLicense.IsLicenseModelPermanentLicense(currentLicenseModel) &&
                                (QlmLicense.IsLicenseModelTrialLicense(newLicenseModel) || QlmLicense.IsLicenseModelSubscriptionLicense(newLicenseModel))) // upgrade from permanent to maintenance or subscription
                            {
                                // This adapter writes directly to LicenseKeys by activation key,
                                // separately from the UPDATE that UpdateLicenseInfo runs
                                // afterwards.
                                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter lka = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                                lka.Connection.ConnectionString = qlmContext.ConnectionString;

                                // expDate is DateTime.MinValue when no valid
                                // SubscriptionExpiryDate was sent. MinValue can never be greater
                                // than another date, so no expiry date is written in that case.
                                if (expDate > IsUtils.IsDate.MinAspValue) // if license expiry date is valid
                                {
                                    // When this server property is true, the same date is written
                                    // as both the subscription and the maintenance-plan expiry.
                                    // Otherwise only the subscription expiry is set.
                                    bool fullSub = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "SetMaintenancePlanInParallelDuringSubscriptionCreation", false);
                                    if (fullSub)
                                    {
                                        lka.UpdateSubscriptionAndMPExpiryDates(expDate, expDate, System.DateTime.UtcNow, activationKey);
                                    }
                                    else
                                    {
                                        // update only the subscription expiry date
                                        lka.UpdateSubscriptionExpiryDate(expDate, System.DateTime.UtcNow, activationKey);
                                    }
                                }
                                
                                // -1 is the default from UpdateLicenseInfo when
                                // SubscriptionDuration was absent or not an integer.
                                if (expDuration != -1) // if license subscription duration is known
                                {
                                    lka.UpdateSubscriptionDuration(expDuration, System.DateTime.UtcNow, activationKey);
                                }
                            }
                            else if (QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel)) // downgrade or convert to permanent
                            {
                                if (QlmLicense.IsLicenseModelTrialLicense(currentLicenseModel) || QlmLicense.IsLicenseModelSubscriptionLicense(currentLicenseModel)) // downgrade from maintenance or subscription
                                {
                                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter lka = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                                    // Only a move from a trial or subscription model to a
                                    // permanent one clears the expiry fields, and it stamps the
                                    // record with the current UTC time.
                                    lka.Connection.ConnectionString = qlmContext.ConnectionString;
                                
                                    // remove expiry related details
                                    lka.ClearExpiryCriteria(System.DateTime.UtcNow, activationKey);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {}

            return bDidChangeLicenseModel;
        }

        // Creates an activation record for the license that was stored in the LicenseKeys table.
        private static void CreateActivationFromLicense(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow licensekeysRow, string activationKey)
        {
            // licensekeysRow is the row read before the update. It supplies the computer that was
            // bound directly to the license, while the seat count comes from a fresh read after
            // the update.
            try
            {
                string computerIPv4 = string.Empty;
                if (!licensekeysRow.IsIP_AddressNull())
                {
                    computerIPv4 = licensekeysRow.IP_Address;
                }

                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                licenseKeysAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // This read returns the updated record, so NumLicenses is already the new count.
                CalneLio.LicenseKeysDs.LicenseKeysDataTable licensekeys = licenseKeysAdapter.GetDataByActivationKey(activationKey);
                CalneLio.LicenseKeysDs.LicenseKeysRow updLicensekeysRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)licensekeys.Rows[0];
                int NumLicenses = 0;

                // One seat is subtracted when the license itself already held a computer. For
                // example, going from 1 to 3 with a ComputerID stored passes 2; without a
                // ComputerID it passes 3.
                if (licensekeysRow.IsComputerIDNull() || string.IsNullOrEmpty(licensekeysRow.ComputerID))
                {
                    NumLicenses = updLicensekeysRow.NumLicenses;
                }
                else
                {
                    NumLicenses = updLicensekeysRow.NumLicenses - 1;
                }

                string computerId = string.Empty;
                string computerKey = string.Empty;
                string userData1 = string.Empty;
                string computerName = string.Empty;
                int ActivationCount = 0;
                // Null columns become empty strings or 0 before being handed to
                // ActivateMachineLicense.
                if (!licensekeysRow.IsComputerIDNull())
                {
                    computerId = licensekeysRow.ComputerID;
                }
                if (!licensekeysRow.IsComputerKeyNull())
                {
                    computerKey = licensekeysRow.ComputerKey;
                }
                if (!licensekeysRow.IsComputerNameNull())
                {
                    computerName = licensekeysRow.ComputerName;
                }
                if (!licensekeysRow.IsUserData1Null())
                {
                    userData1 = licensekeysRow.UserData1;
                }
                if (!licensekeysRow.IsActivationCountNull())
                {
                    ActivationCount = licensekeysRow.ActivationCount;
                }

                ActivateMachineLicense(qlmContext, activationKey, computerId, computerKey, computerName, userData1, computerIPv4, NumLicenses, ActivationCount);
            }
            catch (System.Exception ex)
            {
                // Any failure is logged under the UpdateLicenseInfoExt label and does not reach
                // the caller.
                string s = String.Format(QlmWebService.Resources.Res_UpdateLicenseInfoWriteLicenseUpdateLogRecordError, activationKey, ex.Message);
                QlmLicenseService.LogEvent(qlmContext, QlmLicenseService.EventSource, 5820, QlmEventType.Error, "UpdateLicenseInfoExt", string.Empty, s);
            }
        }

        // Moves the first activation of a license from the ActivationLog table back into the LicenseKeys table.
        private static void RestoreLicenseFromActivation(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow licensekeysRow, string activationKey)
        {
            try
            {
                // An empty key returns at once, leaving both tables unchanged.
                if (string.IsNullOrEmpty(activationKey))
                {
                    return;
                }

                // Get entry from ActivationLog.
                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter alAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                alAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // The rows come back in the adapter's order, and the first row is the activation
                // copied back into LicenseKeys.
                CalneLio.ActivationLogDs.ActivationLogDataTable activationLog = alAdapter.GetDataByActivationKey(activationKey);
                if (activationLog != null && activationLog.Rows.Count > 0)
                {
                    CalneLio.ActivationLogDs.ActivationLogRow actrow = (CalneLio.ActivationLogDs.ActivationLogRow)activationLog.Rows[0];
                    DateTime utcNow = DateTime.UtcNow;

                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter lkAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    lkAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    // c_server is 1 when the activation has no ComputerID, otherwise 0.
                    int actcount = (string.IsNullOrEmpty(actrow.ComputerID) ? 1 : 0);
                    // Computer data comes from the activation row; user, affiliate and version
                    // data come from the license row; the last-accessed time is now. Afterwards
                    // every ActivationLog row for the key is deleted, not just the copied one.
                    lkAdapter.ActivateOneLicenseWithUserData(
                      actrow.ComputerKey, // c_key
                      actrow.ComputerID, //c_id
                      actrow.IsComputerNameNull() ? "" : actrow.ComputerName, // c_name
                      actrow.ActivationCount, // c_count
                      actcount, // c_server
                      licensekeysRow.UserID, // u_id
                      licensekeysRow.IsUserData1Null() ? "" : licensekeysRow.UserData1, // d_userdata1
                      licensekeysRow.IsAffiliateIDNull() ? "" : licensekeysRow.AffiliateID,
                        utcNow, //d_lastaccessed
                        actrow.ActivationDate, //d_activation
                        actrow.IsIP_AddressNull() ? "" : actrow.IP_Address, // ip_address
                        actrow.IsComputerTypeNull() ? 0 : actrow.ComputerType,
                        licensekeysRow.MajorVersion,
                        licensekeysRow.MinorVersion,
                        actrow.IsClientVersionNull() ? "" : actrow.ClientVersion,
                        activationKey);

                    // delete record in ActivationLog.
                    alAdapter.DeleteByActivationKey(activationKey);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged with code 5815 and do not reach the caller.
                string s = String.Format(QlmWebService.Resources.Res_UpdateLicenseInfoMoveActivationToActivationLogError, activationKey, ex.Message);
                QlmLicenseService.LogEvent(qlmContext, QlmLicenseService.EventSource, 5815, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, s);
            }
        }

        /// <summary>
        /// Trims ActivationLog for a key down to the new seat count, keeping the earliest rows in
        /// the order the adapter returns them. Errors are logged and swallowed.
        /// </summary>
        private static void RemoveExcessActivations(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysRow licensekeysRow, string activationKey, int newNumLicenses)
        {
            try
            {
                if (string.IsNullOrEmpty(activationKey))
                {
                    return;
                }

                // Get entry from ActivationLog.
                CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter alAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                alAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CalneLio.ActivationLogDs.ActivationLogDataTable activationLog = alAdapter.GetDataByActivationKey(activationKey);
                int numLicenses = licensekeysRow.NumLicenses;
                // IDs are collected first and deleted afterwards, so no row is removed while the
                // table is being enumerated.
                System.Collections.Generic.List<int> actIDsToDelete = new System.Collections.Generic.List<int>();

                if (activationLog != null && activationLog.Rows.Count > 0)
                {
                    // Keep the first newNumLicenses entries in the ActivationLog table for this key and delete the rest.
                    int n = 0;
                    foreach (CalneLio.ActivationLogDs.ActivationLogRow actrow in activationLog.Rows)
                    {
                        // For example, with 5 rows and newNumLicenses 3, the rows at n = 3 and 4
                        // are deleted and 2 rows are removed in total.
                        if (n >= newNumLicenses) // if this is one of the excess entries, delete it.
                        {
                            actIDsToDelete.Add(actrow.ID);
                        }
                        n++;
                    }

                    foreach (int actId in actIDsToDelete)
                    {
                        alAdapter.DeleteByID(actId);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string s = String.Format(QlmWebService.Resources.Res_UpdateLicenseInfoDeleteActivationLogError, activationKey, ex.Message);
                QlmLicenseService.LogEvent(qlmContext, QlmLicenseService.EventSource, 5825, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, s);
            }
        }


        // If NumLicenses has changed, update the ActivationLog table as well.
        private static void SyncActivationsWithLicenseCount(QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeys, string activationKey, int newNumLicenses)
        {
            try
            {
                // Without a stored record there is nothing to compare, and the method does
                // nothing.
                if (licenseKeys != null && licenseKeys.Rows.Count > 0)
                {
                    CalneLio.LicenseKeysDs.LicenseKeysRow licensekeysRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeys.Rows[0];

                    // The branches are checked in order: 1 to 4 creates an activation, 4 to 1
                    // restores the license, and 4 to 2 trims to 2 activations. A growth such as 2
                    // to 5, or an unchanged count, does nothing.
                    if (licensekeysRow.NumLicenses == 1 && newNumLicenses > 1)
                    {
                        // NumLicense transitions from 1 to n? License was stored in licensekeys, and needs to be moved to activationlog.
                        CreateActivationFromLicense(qlmContext, licensekeysRow, activationKey);
                    }
                    else if (newNumLicenses == 1 && licensekeysRow.NumLicenses > 1)
                    {
                        // NumLicense transitions from n to 1? License was stored in activationlog and needs to be moved to licensekeys.
                        RestoreLicenseFromActivation(qlmContext, licensekeysRow, activationKey);
                    }
                    else if (licensekeysRow.NumLicenses > newNumLicenses)
                    {
                        // NumLicense transitions from n1 to n2 where n1>n2. Delete excess records in ActivationLog.
                        RemoveExcessActivations(qlmContext, licensekeysRow, activationKey, newNumLicenses);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures are logged with the key and the requested count. They do not reach
                // UpdateLicenseInfo, which has already written its success result.
                string s = String.Format(QlmWebService.Resources.Res_UpdateLicenseInfoCheckLicenseActivation, activationKey, newNumLicenses, ex.Message);
                QlmLicenseService.LogEvent(qlmContext, QlmLicenseService.EventSource, 2770, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, s);
            }
        }
    } // class
} // namespace
