/*
 * Partial-class methods that act on license keys and customers through a relational store, each
 * building its reply in a Brilanor.IsResult. The public entry points open a "ZenvoTor" root
 * element, stop early with an error if the server license check or request validation fails, and
 * close the root and read the result text in a finally block, so every path gives a complete
 * response. ReleaseAndReactivateKey walks the activation log of one key, releasing each computer
 * and optionally activating a new key on it. UpdateLicenseKeyProperties merges parsed properties
 * with product and stored key properties before saving them, and AddParameter builds the
 * provider-neutral SQL parameters the inline queries use.
 */
using System;
using System.Data.Common;

using System.Linq;
using Newtonsoft.Json;

using QlmLicenseLib;
using QlmWebService;
using QlmWebService.Model;
using QlmWebService.Model.SOAP;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using CalneLio.ActivationLogDsTableAdapters;
using QlmServerHelper;
using QlmServerUtils;
using QRCoder;

using IsUtils;
using ZallaTra;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Releases every activation-log entry of activationKey and, when reactivate is set,
        /// activates newActivationKey on the same computers, capped by numLicenses. For example,
        /// with 3 log rows and numLicenses 2, all three are released but only rows 0 and 1 are
        /// reactivated. The first row's computer ID and name come back through the out parameters,
        /// which stay empty when the key has no log rows.
        /// </summary>
        private static void ReleaseAndReactivateKey(QlmContext qlmContext,
                    string activationKey,
                    string newActivationKey,
                    int productID,
                    int majorVersion,
                    int minorVersion,
                    string qlmVersion,
                    int numLicenses,
                    bool reactivate,
                    out string firstComputerID,
                    out string firstComputerName)
        {
            ActivationLogTableAdapter _ActivationLogTableAdapter = null;
            ActivationLogDs.ActivationLogDataTable dt = null;
            int rowIndex = 0;
            ActivationLogDs.ActivationLogRow dr = null;
            string computerID = string.Empty;
            string computerName = string.Empty;
            string computerKey = string.Empty;

            LogEvent(qlmContext, "UpdateProductPropertiesFromActivationLog", 9835, QlmLicenseLib.QlmEventType.Information, "", string.Empty,
                        String.Format("activationKey: {0}, productID: {1}, majorVersion: {2}, minorVersion: {3}",
                        activationKey, productID, majorVersion, minorVersion));

            // Out parameters must be assigned on every path, so they start empty in case the loop
            // never runs.
            firstComputerID = string.Empty;
            firstComputerName = string.Empty;

            _ActivationLogTableAdapter = new ActivationLogTableAdapter();
            // The table adapter's connection string is replaced with the server's configured one
            // before any query runs.
            _ActivationLogTableAdapter.Connection.ConnectionString = GetConnectionString();

            dt = _ActivationLogTableAdapter.GetDataByActivationKey(activationKey);

            for (rowIndex = 0; rowIndex < dt.Rows.Count; rowIndex++)
            {
                dr = (ActivationLogDs.ActivationLogRow)(dt.Rows[rowIndex]);

                // The three fields are read per row and drive both the release and the
                // reactivation of that computer.
                computerID = GetStringField(dr, "ComputerID");
                computerName = GetStringField(dr, "ComputerName");
                computerKey = GetStringField(dr, "ComputerKey");

                // Which computer counts as first depends on the row order GetDataByActivationKey
                // returns.
                if (rowIndex == 0)
                {
                    firstComputerID = computerID;
                    firstComputerName = computerName;
                }

                // The release runs for each row whether or not reactivation follows, matched by
                // computer ID and computer key.
                _ActivationLogTableAdapter.ReleaseLicenseKeyFromActivationLog(activationKey, computerID, computerKey);

                // rowIndex is zero-based, so numLicenses of 0 or less reactivates nothing and
                // numLicenses of N covers the first N rows.
                if (reactivate && rowIndex < numLicenses)
                {
                    // Each reactivation writes into its own result object wrapped in an
                    // AdditionalActivations element, apart from any caller result.
                    Brilanor.IsResult isResult2 = new Brilanor.IsResult();
                    isResult2.WriteStartElement("AdditionalActivations");
                    string sQryresult = string.Empty;
                    _ActivateKeyForUser(qlmContext, isResult2, newActivationKey, string.Empty, computerID, computerName, productID, majorVersion, minorVersion, qlmVersion, string.Empty, string.Empty, 0, IsUtils.IsBool.IsNotSet, false, string.Empty, true, string.Empty);
                    isResult2.WriteFullEndElement();
                    sQryresult = isResult2.GetResult();
                }
            }
        }

        /// <summary>
        /// Finds a customer by the decrypted request value in the QlmUsers column and sets
        /// Registration to 1 and NoSendRegistration from includeInMailList. Errors come back as
        /// code 200 when no customer matches and 3000 on an exception. The response is always
        /// filled in the finally block, early returns included.
        /// </summary>
        public static void SubscribeToMailList(QlmContext qlmContext, string eCustomerEmail, bool includeInMailList, out string response)
        {
            DbConnection conn = null;
            string request = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                string result = string.Empty;
                // A failed license check writes its refusal.
                if (CheckLicense(null, out result) == false) { isResult.WriteError(result); return; }
                string requestErrorMessage = string.Empty;
                string requestDecrypted = "";
                QlmLicenseLib.EServerErrorCode eServerErrorCode;

                // The request is validated and decrypted with the communication encryption key. On
                // failure the server error code is written with the message and the method
                // returns, and finally still closes the root.
                if (ValidateRequest(qlmContext, eCustomerEmail, GetCommunicationEncryptionKey(), "SubscribeToMailList", ref requestDecrypted, ref requestErrorMessage, out eServerErrorCode) == false)
                {
                    isResult.WriteError(requestErrorMessage, (int)eServerErrorCode);
                    return;
                }
                request = requestDecrypted;
                // The connection opened here is closed in the finally block on every path.
                conn = GetConnection(qlmContext);

                DbCommand cmd;
                string sqlStatement = "SELECT CustomerID FROM Customers WHERE QlmUsers = @QlmUsers";
                DbDataReader dr;
                long customerID = -1;

                cmd = ZallaTra.ZallaTraFactory.CreateCommand(conn);
                cmd.CommandText = sqlStatement;
                // A null request is sent as an empty string, so the lookup never binds a null
                // parameter.
                AddParameter(cmd, "@QlmUsers", request ?? string.Empty);
                string sqlCommand = string.Empty;

                dr = ZallaTra.ZallaTraFactory.ExecuteReader(cmd);
                // Only the first matching customer is read; the UPDATE below still touches every
                // row with that QlmUsers value.
                if (dr.Read())
                {
                    customerID = GetIntField(dr, "CustomerID", -1);
                    // The reader is closed before the same command and connection run the UPDATE,
                    // as ADO.NET providers generally refuse a second command while a reader is
                    // open.
                    dr.Close();

                    // Only a 0 or 1 is concatenated: Convert.ToInt32(true) gives "1", so
                    // includeInMailList true stores NoSendRegistration=1. The customer value
                    // itself stays a parameter.
                    sqlCommand = "UPDATE Customers SET Registration=1, NoSendRegistration=" + Convert.ToInt32(includeInMailList).ToString() + " WHERE QlmUsers = @QlmUsers";

                    // Replacing CommandText keeps the @QlmUsers parameter already attached, which
                    // the UPDATE reuses.
                    cmd.CommandText = sqlCommand;
                    ZallaTra.ZallaTraFactory.ExecuteNonQuery(cmd);

                    if (includeInMailList)
                    {
                        isResult.WriteResult(string.Format(GetResource("{0} successfully subscribed to mail list."), request));
                    }
                    else
                    {
                        isResult.WriteResult(string.Format(GetResource("{0} successfully unsubscribed from mail list."), request));
                    }
                }
                else
                {
                    isResult.WriteError(GetResource("Customer not found"), 200);
                    dr.Close();
                    return;
                }
            }
            catch (Exception e)
            {
                // If the exception came before decryption, request is still empty and the message
                // names no customer.
                string message = string.Format(GetResource("Unable to update staying informed for customer {0}"), request);

                isResult.WriteError(e, message, 3000);

                LogEvent(qlmContext, "SubscribeToMailList", 220, QlmLicenseLib.QlmEventType.Error, "SubscribeToMailList", string.Empty, message + e.ToString());
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
                // Closing the root here covers the early returns too, and response is assigned
                // last so the out parameter is set on all paths.
                isResult.WriteFullEndElement();

                response = isResult.GetResult();
            }
        }



        /// <summary>
        /// Sets a key's maintenance plan end date to renewalDate, stamping the current time and
        /// optionally recording a receipt. The key is decrypted with the admin encryption key and
        /// passed through ResolveConfigValue. Success needs exactly one updated row, and only then
        /// is the maintenance-plan notification sent. The same result is returned and also given as
        /// response text.
        /// </summary>
        public static Brilanor.IsResult _RenewMaintenancePlanEx(QlmContext qlmContext, string eActivationKey, string receiptID, DateTime renewalDate, out string response)
        {
            LicenseKeysTableAdapter licenseKeys;
            bool bSucceeded;
            response = string.Empty;
            string activationKey = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root ParseResults reads (the library and the e-commerce renewals)
                string licenseResult = string.Empty;
                // Unlike SubscribeToMailList, this check receives isResult itself.
                if (CheckLicense(isResult, out licenseResult) == false)
                {
                    isResult.WriteError(licenseResult);
                    return isResult;
                }
                string strReqErrorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;

                if (ValidateRequest(qlmContext, eActivationKey, GetAdminEncryptionKey(), "RenewMaintenancePlan", ref activationKey, ref strReqErrorMessage, out eServerErrorCode)
                    == false)
                {
                    isResult.WriteError(strReqErrorMessage, (int)eServerErrorCode);
                    return isResult;
                }
                // The decrypted key is resolved through ResolveConfigValue before logging and the
                // database update use it.
                activationKey = ResolveConfigValue(activationKey);

                LogEvent(qlmContext, "RenewMaintenancePlanEx", 2460, QlmLicenseLib.QlmEventType.Information, "RenewMaintenancePlan", string.Empty,
                    string.Format("entered in: activationKey: {0}, receiptID: {1}, renewalDate: {2}", activationKey, receiptID, renewalDate.ToString()));

                licenseKeys = new LicenseKeysTableAdapter();
                licenseKeys.Connection.ConnectionString = GetConnectionString();

                bSucceeded = false;

                // A null or empty receiptID picks the update that leaves the receipt column
                // untouched.
                if (string.IsNullOrEmpty(receiptID))
                {
                    int updatedRows = licenseKeys.UpdateMaintenancePlan(DateTime.Now, renewalDate, activationKey);
                    // Zero or several updated rows both leave bSucceeded false, so no notification
                    // is sent.
                    if (updatedRows == 1)
                    {
                        isResult.WriteResult(string.Format(GetResource("Key {0} successfully changed maintenance plan until {1}."), activationKey, renewalDate.ToString()));
                        bSucceeded = true;
                    }
                    else
                    {
                        isResult.WriteResult(string.Format(GetResource("Key {0} was found."), activationKey));
                    }
                }
                else
                {
                    int updatedRows = licenseKeys.UpdateMaintenancePlanAndReceipt(DateTime.Now, renewalDate, receiptID, activationKey);
                    if (updatedRows == 1)
                    {
                        isResult.WriteResult(string.Format(GetResource("Key {0} successfully changed maintenance plan until {1}."), activationKey, renewalDate.ToString()));
                        bSucceeded = true;
                    }
                    else
                    {
                        isResult.WriteResult(string.Format(GetResource("Key {0} was found."), activationKey));
                    }
                }

                if (bSucceeded)
                {
                    // The notification writes into the same isResult, so its output becomes part
                    // of this response.
                    SendLicenseEventNotification(qlmContext, QlmAspService.ELicenseEvent.license_maintenanceplan_updated, "SendMailMaintenancePlanHasBeenChanged", activationKey, isResult);
                }
            }
            catch (Exception e)
            {
                // Only activationKey fills the format placeholder; the exception text reaches
                // neither the message nor the log entry.
                string message = string.Format(GetResource("Unable to change maintenance plan of key {0}"), activationKey, e.ToString());
                isResult.WriteError(message, 3000);
                LogEvent(qlmContext, "RenewMaintenancePlanEx", 255, QlmLicenseLib.QlmEventType.Error, "RenewMaintenancePlanEx",
                            string.Empty, message);
            }
            finally
            {
                // Because finally closes the root before the return, the returned isResult is
                // already complete.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
            return isResult;
        }

        /// <summary>
        /// Returns false only when a row for the resolved key exists and its Revoked value reads as
        /// false. An unknown key (error 203), a revoked key (201) or an exception (3000) all return
        /// true. It writes into the caller's isResult and opens no root element of its own.
        /// </summary>
        public static bool IsLicenseKeyRevoked(QlmContext qlmContext, string activationKey, Brilanor.IsResult isResult)
        {
            // Starting at true means any path that never reads a false flag reports the key as
            // revoked.
            bool isRevoked = true;
            DbConnection conn = null;
            DbCommand cmd;
            string sqlCommand;
            DbDataReader dr;
            try
            {
                // The key is resolved before the lookup, and the messages below show the resolved
                // value.
                activationKey = ResolveConfigValue(activationKey);

                conn = GetConnection(qlmContext);
                cmd = ZallaTra.ZallaTraFactory.CreateCommand(conn);

                //Revocation check
                sqlCommand = "SELECT Revoked From LicenseKeys WHERE ActivationKey = @ActivationKey";
                cmd.CommandText = sqlCommand;
                AddParameter(cmd, "@ActivationKey", activationKey ?? string.Empty);
                dr = ZallaTra.ZallaTraFactory.ExecuteReader(cmd);
                if (dr.Read())
                {
                    try
                    {
                        // The cast throws if the column holds DBNull or a non-boolean value. The
                        // empty catch then leaves isRevoked true, so such a key is reported
                        // revoked.
                        isRevoked = (bool)(dr["Revoked"]);
                    }
                    catch
                    {
                    }
                    if (isRevoked)
                    {
                        isResult.WriteError(string.Format(GetResource("Revoked license key {0}"), activationKey), 201);
                    }
                    else
                    {
                        isResult.WriteResult(string.Format(GetResource("Valid license key {0}"), activationKey));
                    }

                }
                else
                {
                    isResult.WriteError(string.Format(GetResource("Invalid license key {0}"), activationKey), 203);
                }

            }
            catch (Exception e)
            {
                string message = string.Format(GetResource("Unable to verify license key {0}"), activationKey, e.ToString());

                isResult.WriteError(message, 3000);
                LogEvent(qlmContext, "IsLicenseKeyRevoked", 251, QlmLicenseLib.QlmEventType.Error, "IsLicenseKeyRevoked", string.Empty,
                    message);
            }
            finally
            {
                // The connection is closed here whether the check succeeded, failed or threw.
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return isRevoked;
        }

        /// <summary>
        /// Builds the parameter through cmd.CreateParameter so it matches whatever provider the
        /// factory created. The value is stored as given, and callers substitute empty strings for
        /// null keys.
        /// </summary>
        private static void AddParameter(DbCommand cmd, string name, object value)
        {
            DbParameter parameter = cmd.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            cmd.Parameters.Add(parameter);
        }

        /// <summary>
        /// Does nothing when productProperties is null or empty. Otherwise it parses the properties
        /// for the key row's product and version, merges them over the product's defined properties
        /// and the key's stored properties, and writes the result back by activationKey. Failures
        /// are only logged, and the caller gets no signal.
        /// </summary>
        private static void UpdateLicenseKeyProperties(QlmContext qlmContext, string productProperties, string activationKey, LicenseKeysDs.LicenseKeysRow licenseKeyRow)
        {
            string parsedProperties;

            if (!string.IsNullOrEmpty(productProperties))
            {
                try
                {
                    LogEvent(qlmContext, "UpdateProductPropertiesFromActivationLog", 8060, QlmLicenseLib.QlmEventType.Information, "UpdateProductPropertiesFromActivationLog", string.Empty,
                                String.Format("licenseKeyRow loaded: activationKey: {0}, properties: {1}",
                                activationKey, productProperties));

                    // Convert.ToInt32 throws on a non-numeric version string, which lands in the
                    // catch below, so nothing is saved.
                    QlmProvider.ParseProductProperties(qlmContext,
                                        licenseKeyRow.ProductID,
                                        Convert.ToInt32(licenseKeyRow.MajorVersion),
                                        Convert.ToInt32(licenseKeyRow.MinorVersion),
                                        productProperties,
                                        QlmLicenseLib.EProductPropertyEnforce.None,
                                        out parsedProperties);

                    LogEvent(qlmContext, "UpdateProductPropertiesFromActivationLog", 8065, QlmLicenseLib.QlmEventType.Information, "UpdateProductPropertiesFromActivationLog", string.Empty,
                                String.Format("ParseProductProperties done: activationKey: {0}, parsedProperties: {1}",
                                activationKey, parsedProperties));

                    //check for existent product properties
                    int majorVersion;
                    int minorVersion;

                    // TryParse leaves 0 when parsing fails, so FindProduct would then look up
                    // version 0.
                    int.TryParse(licenseKeyRow.MajorVersion, out majorVersion);
                    int.TryParse(licenseKeyRow.MinorVersion, out minorVersion);

                    QlmServerUtils.QlmProduct rowProduct = QlmServerUtils.QlmDbUtils.FindProduct(qlmContext, licenseKeyRow.ProductID, majorVersion, minorVersion);
                    // If the product defines properties, the merge starts from those, adds the
                    // key's stored properties with true, then the parsed ones with false.
                    if (rowProduct != null && rowProduct.ProductProperties.Count > 0)
                    {
                        QlmLicenseLib.IQlmProductProperties properties = new QlmLicenseLib.QlmProductProperties(rowProduct.ProductProperties.Serialize());

                        QlmLicenseLib.IQlmProductProperties propertiesTemp;
                        if ((licenseKeyRow.IsPropertiesNull() == false) && (string.IsNullOrEmpty(licenseKeyRow.Properties) == false))
                        {
                            propertiesTemp = new QlmLicenseLib.QlmProductProperties(licenseKeyRow.Properties);
                            properties.MergeProperties(propertiesTemp, true);
                        }

                        propertiesTemp = new QlmLicenseLib.QlmProductProperties(parsedProperties);
                        properties.MergeProperties(propertiesTemp, false);
                        parsedProperties = properties.Serialize();
                    }
                    else
                    {
                        // Without product properties, the key's stored properties are the base and
                        // the parsed ones merge over them. With neither, parsedProperties is saved
                        // exactly as parsed.
                        if ((licenseKeyRow.IsPropertiesNull() == false) && string.IsNullOrEmpty(licenseKeyRow.Properties) == false)
                        {
                            QlmLicenseLib.IQlmProductProperties propertiesPer = new QlmLicenseLib.QlmProductProperties();
                            propertiesPer.Deserialize(licenseKeyRow.Properties);

                            QlmLicenseLib.IQlmProductProperties properties = new QlmLicenseLib.QlmProductProperties(parsedProperties);
                            propertiesPer.MergeProperties(properties, false);

                            parsedProperties = propertiesPer.Serialize();
                        }
                    }

                    LogEvent(qlmContext, "UpdateProductPropertiesFromActivationLog", 8070, QlmLicenseLib.QlmEventType.Information, "UpdateProductPropertiesFromActivationLog", string.Empty,
                                String.Format("updating with check/merge in UpdateProductPropertiesFromActivationLog for key: {0}, parsedProperties: {1}",
                                activationKey, parsedProperties));

                    LicenseKeysTableAdapter licenseKeys = new LicenseKeysTableAdapter();
                    licenseKeys.Connection.ConnectionString = GetConnectionString();
                    // A fresh adapter with the configured connection writes the merged text to the
                    // row matched by activationKey.
                    licenseKeys.UpdateProductProperties(parsedProperties, activationKey);
                }
                catch (Exception e)
                {
                    // The exception and the raw input properties are logged, and the key row stays
                    // unchanged.
                    LogEvent(qlmContext, "UpdateProductPropertiesFromActivationLog", 8055, QlmLicenseLib.QlmEventType.Error, "UpdateProductPropertiesFromActivationLog", string.Empty,
                                String.Format("Exception in UpdateProductPropertiesFromActivationLog with exception: {0}, properties: {1}",
                                e.ToString(), productProperties));
                }
            }

        }

    }
}
