/*
 * Server operations that set a floating license's location, archive and unarchive license keys,
 * and list a customer's or organization's licenses. The three public operations that take
 * encrypted input first pass it through ValidateRequest, which yields the plain key or
 * semicolon-separated key list. They then work through table adapters pointed at the context's
 * connection string. Each builds its reply in an IsResult inside a named root element, which the
 * finally block closes before turning it into the out string. Archiving sends every key through
 * ValidateActivationKey, while unarchiving records history and then calls DeleteLicense directly.
 */
using System;
using Brilanor;
using QlmWebService.Model.SOAP;
using QlmLicenseLib;

using QlmServerHelper;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {

        #region >>>>>>>>>>>>>>>>>>>>>>>>>>>>    FLOATING      <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
        /// <summary>
        /// Stores a location string on the floating license whose key arrives encrypted in
        /// eActivationKey. The key is checked and decrypted with the communication encryption key
        /// rather than the admin key used by the archive operations. The out result is assigned in
        /// the finally block, so it is set on every path, including the early return after a failed
        /// validation.
        /// </summary>
        public static void SetFloatingLicenseLocation(QlmContext qlmContext, string eActivationKey, string location, out string result)
        {
            const string mf = "SetFloatingLicenseLocation";

            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter thisAdapter = null;
            int found = 0;

            IsResult isResult = (new IsResult());
            string resolvedActivationKey = string.Empty;

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the client's ParseResults reads
                string includedErrorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode rcode;

                // On success ValidateRequest fills resolvedActivationKey with the plain key; on
                // failure it supplies the message and error code that are logged and returned
                // unchanged.
                if (!(QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), mf, ref resolvedActivationKey, ref includedErrorMessage, out rcode)))
                {
                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2720, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, includedErrorMessage);
                    isResult.WriteError(includedErrorMessage, (int)rcode);
                    return;
                }

                try
                {
                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 2735, QlmLicenseLib.QlmEventType.Information, mf, string.Empty, string.Format("SetResult {0} on License {1}", location, resolvedActivationKey));
                    thisAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();

                    thisAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    // The adapter's return value decides the outcome: any positive count is
                    // success, while zero or less is reported as an invalid activation key with
                    // code 200.
                    found = thisAdapter.SetFloatingLicenseLocation(location, resolvedActivationKey);
                    if (found > 0)
                    {
                        isResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource("RESULT_SUCCESS"));
                    }
                    else
                    {
                        isResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ERROR_INVALID_ACTIVATIONKEY"), 200);
                    }
                }
                catch (Exception exSet)
                {
                    // Failures in the database update are logged and returned as an internal
                    // server error carrying only the exception text.
                    LogEvent(qlmContext, "QlmLicenseService", 2725, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, exSet.Message);
                    isResult.WriteError(exSet.Message, (int)QlmLicenseLib.EServerErrorCode.InternalServerError);
                }

                return;
            }
            catch (Exception ex)
            {
                // Anything thrown outside the inner block, including during validation, gets the
                // invalid-key resource text put in front of the exception message.
                string newMessage = string.Concat(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ERROR_INVALID_ACTIVATIONKEY"), ex.Message);
                LogEvent(qlmContext, "QlmLicenseService", 2730, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, newMessage);
                isResult.WriteError(newMessage, (int)QlmLicenseLib.EServerErrorCode.InternalServerError);
                return;
            }
            finally
            {
                // Runs on every exit path, so the root element is closed once whether a result, a
                // validation error or an exception error was written.
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }
        }
        #endregion Floating

        /// <summary>
        /// Archives license keys chosen three ways, which can be combined: revoked licenses
        /// returned by GetRevokedLicenses for from and to, trials returned by GetExpiredLicenses
        /// for a cutoff and that range, and an explicit semicolon-separated list carried encrypted
        /// in eActivationKeys and checked with the admin encryption key. With simulate set, nothing
        /// is changed and the reply only counts what would be taken. Otherwise each key goes
        /// through ValidateActivationKey, successes are counted, and failure messages are joined
        /// into one BadRequest error.
        /// </summary>
        public static void ArchiveLicenses(QlmContext qlmContext, string eActivationKeys, bool revoked, bool expiredTrials,
            int expiredDays, DateTime from, DateTime to, bool simulate, out string result)
        {
            const string mf = "ArchiveLicenses";

            IsResult isResult = (new IsResult());
            string unenc = string.Empty;
            string errors = string.Empty;

            try
            {
                isResult.WriteStartElement("ArchiveLicenses");
                string includedErrorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode rcode;

                if (!(QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKeys, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), mf, ref unenc, ref includedErrorMessage, out rcode)))
                {
                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 5485, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, includedErrorMessage);
                    isResult.WriteError(includedErrorMessage, (int)rcode);
                    return;
                }

                try
                {
                    // The placeholders are numbered out of order so the decrypted key list comes
                    // first in the text; the same logTxt is appended to the audit trail record if
                    // anything is archived.
                    string logTxt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "unenc:{4}, revoked:{0}, expiredTrials:{1}, from:{2}, to:{3}, simulate:{5}", revoked, expiredTrials, from, to, unenc, simulate);
                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 5490, QlmLicenseLib.QlmEventType.Information, mf, string.Empty, logTxt);

                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter thisAdapter
                        = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();

                    thisAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                    int cnt = 0;

                    // In simulate mode the revoked rows are only counted, so cnt starts as that
                    // row count, for example 4 for four revoked rows, and later steps add to it.
                    if (revoked)
                    {
                        CalneLio.LicenseKeysDs.LicenseKeysDataTable ldt = thisAdapter.GetRevokedLicenses(from, to);
                        if (ldt != null && ldt.Rows.Count > 0)
                        {
                            if (simulate)
                            {
                                cnt = ldt.Rows.Count;
                            }
                            else
                            {
                                // Each row's ActivationKey is handed over as stored;
                                // ValidateActivationKey trims it and strips dashes itself. A key
                                // that fails without an exception adds nothing to errors and is
                                // simply not counted.
                                foreach (CalneLio.LicenseKeysDs.LicenseKeysRow lkRow in ldt.Rows)
                                {
                                    string ekey = lkRow["ActivationKey"].ToString();
                                    if (ValidateActivationKey(qlmContext, ekey, out string archiveError))
                                    {
                                        cnt++;
                                    }
                                    else
                                    {
                                        errors += archiveError;
                                    }
                                }
                            }
                        }
                    }

                    if (expiredTrials)
                    {
                        DateTime expiredFrom;
                        // A positive expiredDays takes the keys expired at least that many days
                        // ago. For example, 30 gives now minus 30 days. Zero or a negative value
                        // uses the current time.
                        if (expiredDays > 0)
                        {
                            DateTime now = DateTime.Now;
                            expiredFrom = now.Subtract(new TimeSpan(expiredDays, 0, 0, 0));
                        }
                        else
                        {
                            expiredFrom = DateTime.Now;
                        }

                        // The cutoff and the from-to range go to GetExpiredLicenses together; the
                        // rows are then counted or archived just as in the revoked step, with cnt
                        // accumulating across both.
                        CalneLio.LicenseKeysDs.LicenseKeysDataTable ldt = thisAdapter.GetExpiredLicenses(expiredFrom, from, to);
                        if (ldt != null && ldt.Rows.Count > 0)
                        {
                            if (simulate)
                            {
                                // Simulated counts add up per selection, so a license returned by
                                // both the revoked and the expired query is counted once in each.
                                cnt += ldt.Rows.Count;
                            }
                            else
                            {
                                foreach (CalneLio.LicenseKeysDs.LicenseKeysRow lkRow in ldt.Rows)
                                {
                                    string ekey = lkRow["ActivationKey"].ToString();
                                    if (ValidateActivationKey(qlmContext, ekey, out string archiveError))
                                    {
                                        cnt++;
                                    }
                                    else
                                    {
                                        errors += archiveError;
                                    }
                                }
                            }
                        }
                    }

                    // When the decrypted list is empty this step is skipped, so the date-based
                    // selections can run on their own.
                    if (!(string.IsNullOrEmpty(unenc)))
                    {
                        char[] delimiterChars = { ';' };
                        // Empty entries are dropped, so "A;;B;" yields two keys.
                        string[] eKeys = unenc.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                        if (simulate)
                        {
                            // In simulate mode explicit keys are counted by how many were listed,
                            // without checking that they exist.
                            cnt += eKeys.Length;
                        }
                        else
                        {
                            foreach (string eKey in eKeys)
                            {
                                if (ValidateActivationKey(qlmContext, eKey, out string archiveError))
                                {
                                    cnt++;
                                }

                                // archiveError is empty after a success, so appending it
                                // unconditionally only adds text for keys whose archiving threw.
                                errors += archiveError;
                            }
                        }
                    }

                    // The simulate reply reports the would-be count both in the formatted message
                    // and as LICENSE_COUNT, and no audit record is written.
                    if (simulate)
                    {
                        isResult.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ARCHIVE_LICENSES_SIMULATE_RESULT"), cnt));
                        isResult.WriteResultEx("LICENSE_COUNT", cnt.ToString());
                    }
                    else
                    {
                        if (cnt > 0)
                        {
                            string msg = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ARCHIVE_LICENSES_RESULT"), cnt);
                            isResult.WriteResult(msg);
                            isResult.WriteResultEx("LICENSE_COUNT", cnt.ToString());

                            // The audit trail is written only for a real run that archived at
                            // least one key; its logging level comes from the options server
                            // property, falling back to the configured loggingLevel setting.
                            QlmServerUtils.QlmAuditTrailMgr QlmAuditTrailMgr = new QlmServerUtils.QlmAuditTrailMgr(qlmContext,
                                QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "options", QlmWebService.Properties.Settings.Default.loggingLevel));
                            QlmAuditTrailMgr.AddAuditTrailRecord(300, "ARCHIVE_LICENSES_DESCRIPTION", String.Concat(msg, logTxt), QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext));
                        }
                        else
                        {
                            // With no key archived the reply is the no-match message, but any
                            // collected errors are still added below.
                            isResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ARCHIVE_LICENSES_NO_MATCH"));
                        }
                    }
                    if (!(string.IsNullOrEmpty(errors)))
                    {
                        // Errors are written after the result, so one reply can carry a success
                        // count and a BadRequest error together.
                        isResult.WriteError(errors, (int)QlmLicenseLib.EServerErrorCode.BadRequest);
                    }
                }
                catch (Exception exSet)
                {
                    // Exceptions from the archive work are only logged; nothing more is written,
                    // and the reply keeps whatever was written before the throw.
                    LogEvent(qlmContext, "QlmLicenseService", 5495, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, exSet.Message);
                }

                return;
            }
            catch (Exception ex)
            {
                // Failures outside the inner block, such as in validation, are formatted into the
                // archive error resource and returned as an internal server error.
                string newMessage = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_ARCHIVE_LICENSES"), ex.Message);
                LogEvent(qlmContext, "QlmLicenseService", 5500, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, newMessage);
                isResult.WriteError(newMessage, (int)QlmLicenseLib.EServerErrorCode.InternalServerError);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                // Read after the root element is closed, and assigned in finally so the out value
                // exists on every path.
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Reverses archiving for a semicolon-separated list of keys that arrives encrypted and is
        /// checked with the admin key. Each key is normalized and accepted only when
        /// ActivationKeyExists reports zero for it. It is then recorded through
        /// InsertLicenseKeyHistory and passed to DeleteLicense with its flag set to true. Keys
        /// rejected by the existence check are gathered into one BadRequest error, and the reply
        /// also states how many keys went through.
        /// </summary>
        public static void UnarchiveLicenses(QlmContext qlmContext, string eActivationKeys, out string result)
        {
            const string mf = nameof(UnarchiveLicenses);
            IsResult isResult = (new IsResult());
            string unencMany = string.Empty;

            try
            {
                isResult.WriteStartElement(nameof(UnarchiveLicenses));
                string includedErrorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode rcode;

                if (!(QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKeys, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), mf, ref unencMany, ref includedErrorMessage, out rcode)))
                {
                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 5505, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, includedErrorMessage);
                    isResult.WriteError(includedErrorMessage, (int)rcode);
                    return;
                }

                try
                {
                    QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 5510, QlmLicenseLib.QlmEventType.Information, mf, string.Empty, $"unencMany = {unencMany}");

                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter thisAdapter
                        = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();

                    thisAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                    int cnt = 0;
                    string errors = string.Empty;

                    if (!(string.IsNullOrEmpty(unencMany)))
                    {
                        char[] delimiterChars = { ';' };
                        string[] eKeys = unencMany.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

                        foreach (string eKey in eKeys)
                        {
                            string unenc = eKey;

                            // Normalization matches ValidateActivationKey: surrounding spaces go
                            // and every dash is removed, so " AB12-CD34 " becomes "AB12CD34".
                            unenc = unenc.Trim();
                            unenc = unenc.Replace("-", "");

                            int? findResult = thisAdapter.ActivationKeyExists(unenc);
                            int zero = 0;
                            // Only a non-null zero lets the key go on; null or any other value
                            // adds an invalid-key message formatted with the normalized key.
                            if (findResult != null && (int)findResult == zero)
                            {
                                // If InsertLicenseKeyHistory returns false, the key is neither
                                // counted nor reported as an error.
                                if (QlmRestService.QlmLicenseServiceRest.InsertLicenseKeyHistory(qlmContext, unenc, 2))
                                {
                                    // DeleteLicense takes the key in encrypted form, so the
                                    // normalized key is encrypted again with the admin key and the
                                    // context's choice of encryption scheme; the result text from
                                    // DeleteLicense is discarded.
                                    string deleteActivationKey = QlmServerUtils.QlmApp.EncryptData(unenc, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmRestService.QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                                    DeleteLicense(qlmContext, "UnarchiveLicense", deleteActivationKey, true, out string _);
                                    cnt++;
                                }
                            }
                            else
                            {
                                errors = errors + string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ERROR_INVALID_ACTIVATIONKEY"), unenc);
                            }
                        }
                    }

                    if (!(string.IsNullOrEmpty(errors)))
                    {
                        // Unlike ArchiveLicenses, the error is written before the result here, so
                        // it comes first in the reply.
                        isResult.WriteError(errors, (int)QlmLicenseLib.EServerErrorCode.BadRequest);
                    }

                    if (cnt > 0)
                    {
                        isResult.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("IS_UNARCHIVE_LICENSES_RESULT"), cnt));
                    }
                    else
                    {
                        // A count of zero reuses the archive no-match message.
                        isResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ARCHIVE_LICENSES_NO_MATCH"));
                    }

                }
                catch (Exception ex1)
                {
                    // As in ArchiveLicenses, exceptions in the per-key work are only logged, and
                    // the reply keeps what was written so far.
                    LogEvent(qlmContext, "QlmLicenseService", 5515, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, ex1.Message);
                }

                return;
            }
            catch (Exception ex)
            {
                string newMessage = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ERROR_ARCHIVE_LICENSES"), ex.Message);
                LogEvent(qlmContext, "QlmLicenseService", 5520, QlmLicenseLib.QlmEventType.Error, mf, string.Empty, newMessage);
                isResult.WriteError(newMessage, (int)QlmLicenseLib.EServerErrorCode.InternalServerError);
                return;
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }

        }

        /// <summary>
        /// Archives one key: it normalizes the key, calls MigrateLicenseKey with it as both of the
        /// key arguments, and on success deletes it through DeleteLicense with its flag false.
        /// Returns true only when the migration reports success and the delete does not throw. A
        /// false migration gives false with an empty message. An exception gives false, with the
        /// key and the exception text formatted into the archive error resource.
        /// </summary>
        private static bool ValidateActivationKey(QlmContext qlmContext, string activationKey, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                activationKey = activationKey.Trim();
                activationKey = activationKey.Replace("-", "");

                if (QlmRestService.QlmLicenseServiceRest.MigrateLicenseKey(qlmContext, activationKey, activationKey, 16))
                {
                    string archiveKey = QlmServerUtils.QlmApp.EncryptData(activationKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmRestService.QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                    DeleteLicense(qlmContext, "ArchiveLicense", archiveKey, false, out string _);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The message uses the key as far as it had been normalized when the exception was
                // thrown.
                errorMessage = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("IS_ERROR_ARCHIVE_LICENSE"), activationKey, ex.Message);
            }

            return result;
        }

        #region >>>>>>>>>>>>>>>>>>>>>>>>>>  Organization Licenses  <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
        /// <summary>
        /// Returns up to a configured number of license rows for a customer found by email, for
        /// their organization, or both. The organization comes from the customer record when it
        /// holds a non-negative OrganizationID, otherwise from a lookup by company name.
        /// GetTopLicenses is called when at least one of the two IDs was found, passing -1 for
        /// whichever was not. The result is null when neither is found or when anything throws.
        /// </summary>
        public static CalneLio.LicenseInfoDs.qryLicenseInfoDataTable GetCustomerLicenses(QlmContext qlmContext, string customerEmail, string customerCompany, IsResult isResult)
        {
            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable results = null;

            try
            {
                int customerId = -1;
                int customerOrganizationId = -1;

                // Determine the Customer
                CalneLio.CustomersDs.CustomersRow custRow = null;
                // FindUserByEmail results of -1 and -2 are both treated as no customer, and
                // custRow is read only when neither came back.
                customerId = QlmRestService.QlmLicenseServiceRest.FindUserByEmail(customerEmail, ref custRow, isResult);

                // If the contact is in the File, retrieve the organization
                if (customerId != -2 && customerId != -1)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5840, QlmLicenseLib.QlmEventType.Information, "GetCustomerLicenses", string.Empty, $"Found customer ID {customerId} associated with email {customerEmail}");

                    // A null or negative OrganizationID leaves the organization unset, so the
                    // company-name lookup below can fill it.
                    if (custRow.IsOrganizationIDNull() == false && custRow.OrganizationID >= 0)
                    {
                        customerOrganizationId = (int)custRow.OrganizationID;
                        LogEvent(qlmContext, "QlmLicenseService", 5845, QlmLicenseLib.QlmEventType.Information, "GetCustomerLicenses", string.Empty, $"Found organization ID {customerOrganizationId} associated with email {customerEmail}");
                    }
                }

                // Determine the Organization
                if (customerOrganizationId == -1 && !String.IsNullOrEmpty(customerCompany))
                {
                    // Reached only when the customer record gave no organization and a company
                    // name was supplied.
                    QlmServerUtils.QlmOrganizationMgr qlmOrganizationMgr = new QlmServerUtils.QlmOrganizationMgr(qlmContext);
                    QlmServerUtils.QlmOrganization qlmOrganization = qlmOrganizationMgr.DbFindOrganization(customerCompany);
                    if (qlmOrganization != null)
                    {
                        customerOrganizationId = qlmOrganization.OrganizationID;
                    }
                }

                // Are there any licenses?
                if (!(customerId < 0 && customerOrganizationId < 0))
                {
                    // For example, an unknown email (-1) with a company that resolves to
                    // organization 7 still queries, as GetTopLicenses(50, -1, 7) under the default
                    // limit.
                    CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qlmLicenseInfoListTableAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                    qlmLicenseInfoListTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                    // The per-customer row limit comes from the options server property
                    // maxRecordsToFetchPerCustomer, defaulting to 50.
                    var maxRecordsToFetchPerCustomer = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "options", "maxRecordsToFetchPerCustomer", 50);

                    LogEvent(qlmContext, "QlmLicenseService", 6220, QlmLicenseLib.QlmEventType.Information, "GetCustomerLicenses", string.Empty, $"Calling SP GetTopLicenses with CustomerID {customerId} and organizationID {customerOrganizationId}");

                    results = qlmLicenseInfoListTableAdapter.GetTopLicenses(maxRecordsToFetchPerCustomer, customerId, customerOrganizationId);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at Verbose level and swallowed, so callers see only a null
                // result.
                LogEvent(qlmContext, "QlmLicenseService", 5835, QlmLicenseLib.QlmEventType.Verbose, "GetCustomerLicenses", string.Empty, ex.Message);
            }

            return results;

        }
        #endregion
    }

}
