/*
 * Regenerates per-computer license keys after an activation's floating seats, features or license
 * model change, and reads, sets or clears the maintenance-plan renewal date for an activation or
 * computer key. UpdateComputerKeysForActivation reads the first license row. It builds one
 * QlmLicense object and passes it to CreateComputerKeyLicense for each key it regenerates, then
 * writes each new key back through a table adapter. The four public maintenance methods share one
 * sequence: open a response element, pass CheckLicense and ValidateRequest, do the database work,
 * and close the element and return its text through the out response parameter in finally.
 * Failures are logged with LogEvent or written into the response, never thrown to the caller.
 */
using System;
using Brilanor;
using System.Xml.XPath;

namespace QlmLicenseServer
{
	public partial class QlmLicenseService
	{
		/// <summary>
		/// update the license keys for the given activation key
		/// </summary>
		/// <param name="qlmContext">database connection UID, PWD, etc</param>
		/// <param name="activationKey">The key corresponding to the current subscription</param>
		/// <param name="licenseKeys">The license keys table</param>
		/// <param name="floatingSeatsUpdated">is TRUE if other tables have been updated with floating seat modifications</param>
		/// <param name="featuresUpdated">is TRUE if other tables have been updated with feature modifications</param>
		private static void UpdateComputerKeysForActivation(QlmServerHelper.QlmContext qlmContext, CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeys, string activationKey, bool floatingSeatsUpdated, bool featuresUpdated, bool licenseModelUpdated, string engineVersion)
		{
			// Any exception in this method, including one from the single-computer branch, is
			// caught below and logged as event 2775, so the caller gets no signal that the update
			// failed.
			try
            {
				// A null or empty table only produces the informational 4060 log entry in the else
				// branch; no keys are touched.
				if (licenseKeys != null && licenseKeys.Count > 0)
                {
					// These defaults reach CreateLicenseKeyEx5 unchanged when the row's
					// subscription expiry date or duration columns are null.
					DateTime expiryDate = DateTime.MinValue;
					int duration = -1;

					// Only the first row is used; any further rows in the table are ignored.
					CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeys[0];

					// Stays -1 when the FloatingSeats column is null, and that -1 is passed on to
					// key creation as is.
					int newFloatingSeats = -1;
					if (!licenseKeysRow.IsFloatingSeatsNull())
						newFloatingSeats = licenseKeysRow.FloatingSeats;

					string newFeatures = string.Empty;
					if (!licenseKeysRow.IsFeaturesNull())
						newFeatures = licenseKeysRow.Features;

					// The stored integer is cast straight to the enum; a null column leaves
					// ELicenseModel.none.
					QlmAspService.ELicenseModel newLicenseModel = QlmAspService.ELicenseModel.none;
					if (!licenseKeysRow.IsLicenseModelNull())
						newLicenseModel = (QlmAspService.ELicenseModel)licenseKeysRow.LicenseModel;

					if (!licenseKeysRow.IsSubscriptionExpiryDateNull())
						expiryDate = licenseKeysRow.SubscriptionExpiryDate;

					if (!licenseKeysRow.IsSubscriptionDurationNull())
						duration = licenseKeysRow.SubscriptionDuration;

					// Keys are regenerated only when at least one of the three flags is set. A
					// change to the expiry date or duration alone, with all flags false, reads the
					// row and returns without writing anything.
					if (floatingSeatsUpdated || featuresUpdated || licenseModelUpdated)
					{
						// One license object is shared by every CreateComputerKeyLicense call
						// below, so its multibyte setting and engine version apply to every key
						// made for this activation.
						QlmLicenseLib.QlmLicense license = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
						license.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
						license.Version = engineVersion;

						// The license type is derived once from the row's license model and the
						// engine version, and is reused for every computer.
						MelleVio.ELicenseType newLicenseType = license.GetComputerKeyLicenseTypeFromLicenseModel(newLicenseModel, engineVersion);

						string computerKey = string.Empty;
						string computerID = string.Empty;
						// Only an exact count of 1 uses the key stored on the license row itself;
						// any other value, including 0, goes to the activation-log branch.
						if (licenseKeysRow.NumLicenses == 1) // only one computer is using this order
						{
							// Returns without logging, because a new key needs the existing
							// computer key.
							if (licenseKeysRow.IsComputerKeyNull() || string.IsNullOrEmpty(licenseKeysRow.ComputerKey))
                                // not a valid key; cannot create a new one without a computerID
                                return;

							computerKey = licenseKeysRow.ComputerKey;
							computerID = licenseKeysRow.ComputerID;

							// Passing false keeps the features read from the license row instead
							// of taking them from the license object.
							string licenseKey = CreateComputerKeyLicense(qlmContext, activationKey, computerKey, computerID, license, false, newFeatures, newFloatingSeats, newLicenseType, expiryDate, duration);
							if (!string.IsNullOrEmpty(licenseKey))
							{
								CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
								adapter.Connection.ConnectionString = qlmContext.ConnectionString;

								DateTime dModifiedDate = DateTime.Now;
								// The same timestamp fills both date parameters of this query.
								// Zero rows affected is logged as error 5195 and is not retried.
								int rowsAffected = adapter.UpdateComputerKey(licenseKey, dModifiedDate, dModifiedDate, activationKey);
								if (rowsAffected <= 0)
								{
									LogEvent(qlmContext, StringTable.GetResourceString(109798), 5195, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(109723), string.Empty, string.Format(StringTable.GetResourceString(109700), activationKey));
								}
							}
						}
                        else // there are multiple computers using this order
                        {     
                            // Every activation-log row for the key is read. Each row supplies its
                            // own ComputerKey and ComputerID, so each computer gets its own
                            // regenerated key.
                            CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter adapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            CalneLio.ActivationLogDs.ActivationLogDataTable logTable = adapter.GetDataByActivationKey(activationKey);

                            // update each computer key per computer
                            foreach (CalneLio.ActivationLogDs.ActivationLogRow logRow in logTable)
                            {
								// The per-row try lets a failure for one computer be logged as
								// 5205 while the loop goes on with the next computer.
								try
								{
									string licenseKey = CreateComputerKeyLicense(qlmContext, activationKey, logRow.ComputerKey, logRow.ComputerID, license, false, newFeatures, newFloatingSeats, newLicenseType, expiryDate, duration);
									if (!string.IsNullOrEmpty(licenseKey))
									{
										DateTime dModifiedDate = DateTime.Now;
										// This adapter's UpdateComputerKey takes the activation
										// key and the ComputerID, so each call targets that one
										// computer's log entry.
										int rowsAffected = adapter.UpdateComputerKey(licenseKey, dModifiedDate, activationKey, logRow.ComputerID);
										if (rowsAffected <= 0)
										{
											LogEvent(qlmContext, StringTable.GetResourceString(109798), 5200, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(109723), string.Empty, string.Format(StringTable.GetResourceString(119627), activationKey, logRow.ComputerID));
										}
									}
								}
                                catch (Exception ex)
                                {
                                    LogEvent(qlmContext, StringTable.GetResourceString(109798), 5205, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(109723), string.Empty, string.Format(StringTable.GetResourceString(119552), activationKey, logRow.ComputerID, ex.Message));
                                }
                            }
                        }
                    }
				}
				else
				{
					LogEvent(qlmContext, StringTable.GetResourceString(109798), 4060, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(109723), string.Empty, string.Format(StringTable.GetResourceString(119722), activationKey));
				}
			}
			catch (Exception ex)
			{
				string logMsg = string.Format(StringTable.GetResourceString(119680), activationKey, ex.Message);
				LogEvent(qlmContext, StringTable.GetResourceString(109798), 2775, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(109723), string.Empty, logMsg);
			}
		}
		/// <summary>
		/// Looks up the product for an existing computer key and ID, then asks the shared license
		/// object for a new key built from the given expiry, duration, floating seats, type,
		/// computer ID and features. It returns an empty string when no product is found (logged as
		/// 2781) or when any exception occurs (logged as 5190). Callers therefore detect failure
		/// only by the empty result.
		/// </summary>
		private static string CreateComputerKeyLicense(QlmServerHelper.QlmContext qlmContext, string activationKey, string computerKey, string computerID, QlmLicenseLib.QlmLicense license, bool getFeaturesFromLicense, string newFeatures, int newFloatingSeats, MelleVio.ELicenseType newLicenseType, DateTime expiryDate, int duration)
		{
			string newLicenseKey = string.Empty;

			try
			{
				// FindProduct receives the same license object that later builds the key and, when
				// asked, supplies the features.
				QlmServerUtils.QlmProduct foundProduct = QlmServerUtils.QlmDbUtils.FindProduct(qlmContext, QlmRestService.QlmLicenseServiceRest.GetProductMgr(qlmContext), computerKey, computerID, license);

				if (null == foundProduct)
				{
					newLicenseKey = string.Empty;
					string logMessage = string.Format(StringTable.GetResourceString(119517), computerKey, computerID);
					LogEvent(qlmContext, StringTable.GetResourceString(119308), 2781, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(119540), string.Empty, logMessage);
				}
				else
				{
					// When true, the features argument is replaced by the license object's current
					// features; both calls in UpdateComputerKeysForActivation pass false.
					if (getFeaturesFromLicense)
						newFeatures = license.GetFeaturesAsString();

					// create a new license key with updated features, floating seats, etc.
					newLicenseKey = license.CreateLicenseKeyEx5(expiryDate, duration, newFloatingSeats, newLicenseType, computerID, newFeatures);
				}
			}
			catch (Exception ex)
			{
				string logMsg = string.Format(StringTable.GetResourceString(120131), activationKey, ex.Message);
				LogEvent(qlmContext, StringTable.GetResourceString(119308), 5190, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(119163), string.Empty, logMsg);
			}

			// An empty string here means no key was created.
			return newLicenseKey;
		}
		public static void GetMaintenancePlanRenewalDate(QlmServerHelper.QlmContext qlmContext, string eActivationKey, out DateTime maintenanceRenewalDate, out string response)
		{
			// Assigned before the try so the out parameter has a value even on the early returns
			// and the exception path.
			maintenanceRenewalDate = DateTime.MinValue;

			Brilanor.IsResult bp = new Brilanor.IsResult();
			string activationKey = string.Empty;

			try
			{
				// The matching end element is written in finally, so every path, including the
				// early error returns, yields a closed response element.
				bp.WriteStartElement(@"GetMaintenancePlanRenewalDate");
				string strResponse = string.Empty;

				// When CheckLicense fails, only its error text is written and no request data is
				// read.
				if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(bp, out strResponse))
				{
					// failure cause sent in bp.
					bp.WriteError(strResponse);
					return;
				}

				string strResponseKey = string.Empty;
				string strFullPath = string.Empty;
				QlmLicenseLib.EServerErrorCode errorCode;
				// Validation uses the communication encryption key and this method's name, and
				// fills activationKey on success. On failure its text and error code are written
				// as the response error.
				if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), @"GetMaintenancePlanRenewalDate", ref activationKey, ref strResponseKey, out errorCode))
				{
					bp.WriteError(strResponseKey, (int)errorCode);
					return;
				}

				// Every occurrence of the method name is removed from the validated string, and
				// the result is normalized before it is used for the database lookup.
				activationKey = activationKey.Replace(@"GetMaintenancePlanRenewalDate", @"");
				activationKey = KeyNormalizer.Normalize(activationKey);
				CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter;

				CalneLio.LicenseKeysDs.LicenseKeysDataTable table;

				LogEvent(qlmContext, "GetMaintenancePlanRenewalDate", 5800, QlmLicenseLib.QlmEventType.Information, @"GetMaintenancePlanRenewalDate", string.Empty, string.Format("Starting GetMaintenancePlanRenewalDate({0})...", activationKey));
				adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
				adapter.Connection.ConnectionString = qlmContext.ConnectionString;
				table = adapter.GetMaintenancePlanRenewalDate(activationKey);
				// When no row matches, only a warning (5810) is logged; no result or error is
				// written, so the response holds just the empty element.
				if (table != null && table.Count > 0)
				{
					CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)table[0];

					string maintRenewal = string.Empty;
					// A null renewal date leaves the out parameter at MinValue, and the formatted
					// MinValue is still written, so a found key always produces a result.
					if (!licenseKeysRow.IsMaintenanceRenewalDateNull())
					{
						maintenanceRenewalDate = licenseKeysRow.MaintenanceRenewalDate;
						maintRenewal = QlmRestService.QlmLicenseServiceRest.FormatSqlDate(qlmContext, maintenanceRenewalDate);
					}
					else
						maintRenewal = QlmRestService.QlmLicenseServiceRest.FormatSqlDate(qlmContext, DateTime.MinValue);

					bp.WriteResult(maintRenewal);
					LogEvent(qlmContext, "GetMaintenancePlanRenewalDate", 5805, QlmLicenseLib.QlmEventType.Information, @"GetMaintenancePlanRenewalDate", string.Empty, string.Format("GetMaintenancePlanRenewalDate({0}) returning date {1}.", activationKey, maintRenewal));
				}
				else
					LogEvent(qlmContext, "GetMaintenancePlanRenewalDate", 5810, QlmLicenseLib.QlmEventType.Warning, @"GetMaintenancePlanRenewalDate", string.Empty, string.Format("Stopping GetMaintenancePlanRenewalDate. Activation Key {0} not found in database.", activationKey));
			}
			catch (Exception ex)
			{
				// Any exception becomes error code 3000 in the response and is also logged as
				// event 1035.
				string logMsg = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(@"FailedToGetMaintenancePlanRenewalDate"), activationKey, ex.Message);
				bp.WriteError(logMsg, 3000);
				LogEvent(qlmContext, "GetMaintenancePlanRenewalDate", 1035, QlmLicenseLib.QlmEventType.Error, @"GetMaintenancePlanRenewalDate", string.Empty, logMsg);
			}
			finally
			{
				bp.WriteFullEndElement();
				// Assigned in finally, so response is set on every path through the method.
				response = bp.GetResult();
			}
		}
		/// <summary>
		/// Uses the same sequence as GetMaintenancePlanRenewalDate but looks the date up by
		/// computer key. Nothing is logged on start or on success, and a key with no match writes
		/// neither a result nor an error.
		/// </summary>
		public static void GetMaintenancePlanRenewalDateByComputerKey(QlmServerHelper.QlmContext qlmContext, string eComputerKey, out DateTime maintenanceRenewalDate, out string response)
		{
			maintenanceRenewalDate = DateTime.MinValue;

			Brilanor.IsResult bp = new Brilanor.IsResult();
			string computerKey = string.Empty;

			try
			{
				bp.WriteStartElement(@"GetMaintenancePlanRenewalDateByComputerKey");

				string strResponse = string.Empty;

				if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(bp, out strResponse))
				{
					// failure cause sent in bp.
					bp.WriteError(strResponse);
					return;
				}

				string strResponseKey = string.Empty;
				string strFullPath = string.Empty;
				QlmLicenseLib.EServerErrorCode errorCode;

				if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eComputerKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), @"GetMaintenancePlanRenewalDateByComputerKey", ref computerKey, ref strResponseKey, out errorCode))
				{
					bp.WriteError(strResponseKey, (int)errorCode);
					return;
				}

				computerKey = computerKey.Replace(@"GetMaintenancePlanRenewalDateByComputerKey", @"");
				computerKey = KeyNormalizer.Normalize(computerKey);
				CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter;

				CalneLio.LicenseKeysDs.LicenseKeysDataTable table;

				adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
				adapter.Connection.ConnectionString = qlmContext.ConnectionString;
				table = adapter.GetMaintenancePlanRenewalDateByComputerKey(computerKey);
				if (table != null && table.Count > 0)
				{
					CalneLio.LicenseKeysDs.LicenseKeysRow licenseKeysRow = (CalneLio.LicenseKeysDs.LicenseKeysRow)table[0];

					// A null date resets the out value to MinValue explicitly; that value is then
					// formatted and returned as a normal result.
					if (!licenseKeysRow.IsMaintenanceRenewalDateNull())
						maintenanceRenewalDate = licenseKeysRow.MaintenanceRenewalDate;
					else
						maintenanceRenewalDate = DateTime.MinValue;

					string maintRenewal = QlmRestService.QlmLicenseServiceRest.FormatSqlDate(qlmContext, maintenanceRenewalDate);
					bp.WriteResult(maintRenewal);
				}
			}
			catch (Exception ex)
			{
				string logMsg = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(@"FailedToGetMaintenancePlanRenewalDateByComputerKey"), computerKey, ex.Message);
				bp.WriteError(logMsg, 3000);
				LogEvent(qlmContext, @"SetMaintenancePlanRenewalDateByComputerKey", (uint)1130, QlmLicenseLib.QlmEventType.Error, @"GetMaintenancePlanRenewalDateByComputerKey", string.Empty, logMsg);
			}
			finally
			{
				bp.WriteFullEndElement();
				response = bp.GetResult();
			}
		}
		/// <summary>
		/// Validates with the admin encryption key rather than the communication key, then hands
		/// the activation key returned by ValidateRequest to SetMaintenancePlan. A false return
		/// from SetMaintenancePlan is written as error code 200 with its message.
		/// </summary>
		public static void SetMaintenancePlanRenewalDate(QlmServerHelper.QlmContext qlmContext, string eActivationKey, DateTime maintenanceRenewalDate, out string response)
		{
			Brilanor.IsResult bp = new Brilanor.IsResult();
			string activationKey = string.Empty;

			try
			{
				bp.WriteStartElement(@"ZenvoTor");
				string strResponse = string.Empty;

				if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(bp, out strResponse))
				{
					// failure cause sent in bp.
					bp.WriteError(strResponse);
					return;
				}

				string strResponseKey = string.Empty;
				string strFullPath = string.Empty;
				QlmLicenseLib.EServerErrorCode errorCode;

				if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), @"SetMaintenancePlanRenewalDate", ref activationKey, ref strResponseKey, out errorCode))
				{
					bp.WriteError(strResponseKey, (int)errorCode);
					return;
				}

				string getResponse = string.Empty;
				// SetMaintenancePlan's text is returned either way: as the result on success or as
				// the error on failure.
				if (!QlmRestService.QlmLicenseServiceRest.SetMaintenancePlan(qlmContext, activationKey, maintenanceRenewalDate, out getResponse))
					bp.WriteError(getResponse, 200);
				else
					bp.WriteResult(getResponse);
			}
			catch (Exception ex)
			{
				string logMsg = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(@"FailedToSetMaintenancePlanRenewalDate"), activationKey, ex.Message);
				bp.WriteError(logMsg, 3000);
				LogEvent(qlmContext, @"SetMaintenancePlanRenewalDate", (uint)1045, QlmLicenseLib.QlmEventType.Error, @"SetMaintenancePlanRenewalDate", string.Empty, logMsg);
			}
			finally
			{
				bp.WriteFullEndElement();
				response = bp.GetResult();
			}
		}
		/// <summary>
		/// Also validated with the admin encryption key. Clears the plan for the normalized
		/// activation key and reports the outcome as result text.
		/// </summary>
		public static void CancelMaintenancePlan(QlmServerHelper.QlmContext qlmContext, string eActivationKey, out string response)
		{
			Brilanor.IsResult bp = new Brilanor.IsResult();
			string activationKey = string.Empty;
			// This empty value is always replaced in finally by the built response.
			response = string.Empty;

			try
			{
				bp.WriteStartElement(@"CancelMaintenancePlan");
				string strResponse = string.Empty;

				if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(bp, out strResponse))
				{
					// failure cause sent in bp.
					bp.WriteError(strResponse);
					return;
				}

				string strResponseKey = string.Empty;
				string strFullPath = string.Empty;
				QlmLicenseLib.EServerErrorCode errorCode;
				// Requests signed with the communication key fail here, because only the admin
				// encryption key is accepted.
				if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), @"CancelMaintenancePlan", ref activationKey, ref strResponseKey, out errorCode))
				{
					bp.WriteError(strResponseKey, (int)errorCode);
					return;
				}

				activationKey = activationKey.Replace(@"CancelMaintenancePlan", @"");
				activationKey = KeyNormalizer.Normalize(activationKey);
				CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
				adapter.Connection.ConnectionString = qlmContext.ConnectionString;
				// Counts as success only when exactly one row is affected, so zero or several
				// matches both take the failure message. Both outcomes are written with
				// WriteResult, not WriteError, so the caller must read the text to tell them
				// apart.
				if (!(1 == adapter.ClearMaintenancePlan(DateTime.Now, activationKey)))
					bp.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(@"FailedToClearMaintenancePlan"), activationKey));
				else
					bp.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(118351)), activationKey));
			}
			catch (Exception ex)
			{
				// An exception is reported as error code 3000 and logged as event 265, separately
				// from the non-exception failure message above.
				string logMsg = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(@"FailedToCancelMaintenancePlan"), activationKey, ex.Message);
				bp.WriteError(logMsg, 3000);
				LogEvent(qlmContext, @"CancelMaintenancePlan", (uint)265, QlmLicenseLib.QlmEventType.Error, @"CancelMaintenancePlan", string.Empty, logMsg);
			}
			finally
			{
				// Closing the element here keeps the response well formed after an early return or
				// an exception.
				bp.WriteFullEndElement();
				response = bp.GetResult();
			}
		}
	}
}
