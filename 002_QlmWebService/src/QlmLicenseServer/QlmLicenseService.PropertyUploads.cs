/*
 * Implements uploads of custom server properties plus two private helpers that handle encrypted
 * property values. Both public upload methods take the same path: open a ZenvoTor result root,
 * check that uploads are allowed, run CheckLicense, pass the payload and admin encryption key to
 * ValidateRequest, parse the properties, delete the stored custom properties and write the new
 * ones. The finally block always closes the root and fills result. DecryptPropertiesXml rewrites a
 * serialized DataSet with decrypted connection strings. EncryptStoredPasswords encrypts stored
 * password values that decryption leaves unchanged. Failures are logged through LogEvent with
 * numeric event ids and swallowed, not rethrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Xml;
using Brilanor;
using Resources = Brilanor.Resources;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using QRCoder;
using Microsoft.AspNetCore.Http;

#pragma warning disable 1591

namespace QlmLicenseServer
{
    /// <summary>
    /// QlmLicenseService is the entry point for QLM RESTful Services and Data.
    /// </summary>
    public partial class QlmLicenseService
    {
        #region Private Properties and Methods

        /// <summary>
        /// Rewrites dataSet, an XML-serialized DataSet, in place. Only a DataSet whose first table
        /// has rows is re-serialized. Otherwise, or after any exception (logged as 5540 and
        /// swallowed), the caller's string is left as it was. Each row must have ConnectionString,
        /// LicenseKeyID and LicenseServerAddress columns. A missing column throws inside the loop
        /// and abandons the whole rewrite, because the catch sits outside it.
        /// </summary>
        private static void DecryptPropertiesXml(QlmServerHelper.QlmContext qlmContext, ref string dataSet)
        {
            Encoding encoding;
            XmlTextWriter writer;
            try
            {
                // Only a result that is a DataSet is used; a null or other result skips all work.
                if (QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet) is DataSet dataset2)
                {
                    // Tables[0] needs at least one table; with none the indexer throws and the
                    // catch below logs it.
                    if (dataset2.Tables[0].Rows.Count > 0)
                    {
                        DataRowCollection rows = dataset2.Tables[0].Rows;
                        if (rows != null)
                        {
                            foreach (DataRow row in rows)
                            {
                                string connectionString = row["ConnectionString"].ToString().Trim();
                                string licenseKeyId = row["LicenseKeyID"].ToString().Trim();
                                string serverAddress = row["LicenseServerAddress"].ToString().Trim();
                                // The address and key id are read only as inputs to
                                // DecryptProperty. With the setting off, rows keep their values,
                                // but the DataSet is still re-serialized below.
                                if (QlmWebService.Properties.Settings.Default.encryptServerPropertiesPasswordValues)
                                {
                                    connectionString = QlmServerPropertyMgr.DecryptProperty(serverAddress, licenseKeyId, connectionString, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                                    row["ConnectionString"] = connectionString;
                                }
                            }
                            // WriteSchema puts the schema in the output, so the returned string
                            // keeps the column definitions when reloaded.
                            MemoryStream stream = new MemoryStream();
                            // UTF8Encoding(false) emits no byte order mark. With one,
                            // Encoding.UTF8.GetString below would keep a leading U+FEFF character
                            // in the returned string.
                            encoding = new UTF8Encoding(false);
                            writer = new XmlTextWriter(stream, encoding);
                            dataset2.WriteXml(writer, XmlWriteMode.WriteSchema);
                            // Flush pushes the writer's buffered output into the stream before its
                            // bytes are read; without it the string could be cut short.
                            writer.Flush();
                            dataSet = Encoding.UTF8.GetString(stream.ToArray(), 0, (int)stream.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 5540, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("SllServerMessageErrorExceptionDetails", new object[] { ex.ToMessageAndCompleteStacktrace() }));
            }
        }

        /// <summary>
        /// Walks every stored server property and re-stores, in encrypted form, each non-empty
        /// password property whose value decryption leaves unchanged. A failure on one row is
        /// logged as 5795 and the next row is still processed. Failures before the loop, such as
        /// opening the connection or GetData, reach the outer catch as 5780.
        /// </summary>
        private static void EncryptStoredPasswords(QlmServerHelper.QlmContext qlmContext)
        {
            string str;
            try
            {
                var serverPropertyTableAdapter = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                serverPropertyTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // GetData reads the whole table; a null result skips the loop entirely.
                if (serverPropertyTableAdapter.GetData() is CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable)
                {
                    foreach (DataRow serverPropRow in serverPropertiesDataTable.Rows)
                    {
                        try
                        {
                            string key = serverPropRow["PropertyName"].ToString().Trim();
                            string tag = serverPropRow["Tag"].ToString().Trim();
                            string propertyValue = serverPropRow["PropertyValue"].ToString().Trim();
                            string encryptionKey = serverPropRow["EncryptionKey"].ToString().Trim();
                            // Empty values are skipped, and the settings flag is checked per row,
                            // so with it off the loop only reads rows.
                            if (!string.IsNullOrEmpty(propertyValue))
                            {
                                if (QlmWebService.Properties.Settings.Default.encryptServerPropertiesPasswordValues)
                                {
                                    // IsPasswordProperty is given the row's EncryptionKey as well
                                    // as its name.
                                    if (QlmServerPropertyMgr.IsPasswordProperty(key, encryptionKey))
                                    {
                                        str = QlmServerPropertyMgr.DecryptPasswordProperty(key, propertyValue, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                                        // Round-trip test: if DecryptPasswordProperty returns
                                        // exactly the stored text, the value is encrypted with its
                                        // row's EncryptionKey and written back by name and tag. If
                                        // it returns something different, the row is left alone
                                        // and only event 5790 is logged.
                                        if (str == propertyValue)
                                        {
                                            propertyValue = QlmServerPropertyMgr.EncryptProperty(key, propertyValue, encryptionKey, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 5785, QlmLicenseLib.QlmEventType.Warning, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("SllServerMessageWarningServerPropertyAlreadyEncrypted", new object[] { key }));
                                            serverPropertyTableAdapter.UpdateValue(propertyValue, key, tag);
                                        }
                                        else
                                        {
                                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 5790, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("SllServerMessageInformationServerPropertiesNotEncrypted", new object[] { key }));
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 5795, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("SllServerMessageErrorServerProperties", new object[] { ex.ToMessageAndCompleteStacktrace() }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 5780, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("SllServerMessageErrorServerProperties", new object[] { ex.ToMessageAndCompleteStacktrace() }));
            }
        }

        #endregion // Private Properties and Methods

        #region Public Methods

        /// This method is used as part of RESTful API for QLM, to upload
        /// custom server properties from an encrypted xml request.
        /// 
        /// - The upload of server properties must be enabled in the settings
        ///   and by the ExtendedServerProperties server property.
        /// 
        /// Existing custom server properties are deleted before the upload.
        /// 
        /// <param name="qlmContext">QLM context of caller</param>
        /// <param name="ePropertiesXml">XML with encoded server properties</param>
        /// <param name="result">server properties result/feedback</param>
        public static void UploadServerProperties(QlmServerHelper.QlmContext qlmContext, string ePropertiesXml, out string result)
        {
            string requestId = string.Empty;
            string errorMessage;
            EServerErrorCode errorCode;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            string decryptedProperties = string.Empty;
            int updateCount = 0;

            try
            {
                // The adapter is built before any check so its data source can be logged as 2750,
                // even for requests rejected later.
                CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter serverSettingsTableAdapter = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                serverSettingsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2750, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterConnection", serverSettingsTableAdapter.Connection.DataSource));
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                // Both switches must be on: the ExtendedServerProperties server property and the
                // enableUploadServerProperties setting. If either is off, the request gets error
                // code 7 and nothing is decoded or changed.
                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "ExtendedServerProperties", true) || !QlmWebService.Properties.Settings.Default.enableUploadServerProperties)
                {
                    isResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("ServerErrorRequestNotAuthorized"), 7);
                }
                else
                {
                    string exceptionResult;
                    // When this returns false, exceptionResult holds the text written as the error
                    // in the else branch.
                    if (QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out exceptionResult))
                    {
                        string loadError;
                        // ValidateRequest gets the payload and the admin encryption key and fills
                        // decryptedProperties and requestId by ref. On failure the error written
                        // has requestId as its text and errorCode as its number.
                        if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePropertiesXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), Resources.ResourceUtils.GetString("SllEventSource_RestService"), ref decryptedProperties, ref requestId, out errorCode))
                        {
                            // Load parses the decrypted text into a key/value Hashtable; loadError
                            // carries the parse message used below.
                            Hashtable serverProperties = IsUtils.IsXmlArgument.Load(decryptedProperties, out loadError);
                            // A null or empty table is rejected with code 200 before
                            // DeleteCustomProperties runs, so an unparsable or empty upload leaves
                            // the stored custom properties untouched.
                            if ((serverProperties == null) || (serverProperties.Count <= 0))
                            {
                                errorMessage = string.Format(Resources.ResourceUtils.GetString("ServerErrorExceptionDetails")) + loadError;
                                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2120, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, errorMessage);
                                isResult.WriteError(errorMessage, 200);
                                return;
                            }
                            if (!string.IsNullOrEmpty(requestId))
                            {
                                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2754, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("requestXml", requestId));
                            }
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2755, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("requestRowCount", serverProperties.Count));

                            string propertyName = string.Empty;
                            string propertyValue = string.Empty;
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2760, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterDeletingCustomProperties"));
                            // Deleting first makes the upload a full replacement: a custom
                            // property absent from the payload is gone afterwards. Nothing here
                            // wraps the delete and the writes in a transaction, so an entry that
                            // later fails to save is not brought back.
                            serverSettingsTableAdapter.DeleteCustomProperties();
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2761, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterDeleteCustomProperties"));

                            // Hashtable enumeration order is not document order, so entries are
                            // written in no set order. Each entry has its own try, so one failure
                            // is logged as 2130 and the rest continue.
                            foreach (DictionaryEntry de in serverProperties)
                            {
                                try
                                {
                                    propertyName = de.Key.ToString();
                                    // A null value is stored as an empty string; the variable is
                                    // reset for each entry.
                                    propertyValue = string.Empty;
                                    if (de.Value != null)
                                    {
                                        propertyValue = de.Value.ToString();
                                    }
                                    // With the setting on, every value goes through
                                    // EncryptProperty, which is given the property name, and the
                                    // returned text is what gets stored.
                                    if (QlmWebService.Properties.Settings.Default.encryptServerPropertiesPasswordValues)
                                    {
                                        propertyValue = QlmServerPropertyMgr.EncryptProperty(propertyName, propertyValue, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                                    }
                                    // Reset per entry so a count left over from the previous entry
                                    // cannot mask a failed write.
                                    updateCount = 0;
                                    // PropertyExists returns a nullable count. The lifted
                                    // comparison count > 0 is false for null, so a null result
                                    // counts as absent and the property is added, not updated.
                                    int? count = serverSettingsTableAdapter.PropertyExists(propertyName);

                                    if (count > 0)
                                    {
                                        updateCount = serverSettingsTableAdapter.SetValue(propertyValue, propertyName);
                                    }
                                    else
                                    {
                                        LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2765, QlmLicenseLib.QlmEventType.Verbose, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterAddValue", propertyName, propertyValue));
                                        updateCount = serverSettingsTableAdapter.AddValue(propertyName, propertyValue, string.Empty, "");
                                    }

                                    // Zero rows affected by SetValue or AddValue is logged as 2135
                                    // but neither stops the loop nor changes result.
                                    if (updateCount == 0)
                                    {
                                        LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2135, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterErrorAddValue", propertyName, propertyValue));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2130, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, ex.ToMessageAndCompleteStacktrace());
                                }
                            }

                            // Set only on this path, once after the loop, whatever the outcome of
                            // the individual entries; rejected requests never set it.
                            QlmWebService.Global.RefreshServerProperties = true;
                        }
                        else
                        {
                            isResult.WriteError(requestId, (int)errorCode);
                        }
                    }
                    else
                    {
                        isResult.WriteError(exceptionResult);
                    }

                    // Every path leaves through the finally block, which always closes the
                    // ZenvoTor element and fills result.
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-entry try, for example from the checks or from
                // DeleteCustomProperties, end here with code 3000, and the finally still closes
                // the root.
                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_RestService"), 2125, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, ex.ToMessageAndCompleteStacktrace());
                isResult.WriteError(ex, string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("debugErrorUploadingProperties")), 3000);
            }
            finally
            {
                // Runs on every exit, including the early return for an empty payload, so result
                // is always a complete ZenvoTor document.
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }
        }

        /// <summary>
        /// Performs the same replacement upload as UploadServerProperties but parses and saves
        /// through QlmServerPropertyMgr and SaveServerProperties, and reports the saved count. It
        /// is gated only by the enableUploadServerProperties setting, not by the
        /// ExtendedServerProperties property. No per-value encryption step appears in this method
        /// itself. As in the other upload, the finally closes the ZenvoTor root and fills result on
        /// every exit, including the early return for an empty payload.
        /// </summary>
        public static void UploadServerPropertiesEx(QlmServerHelper.QlmContext qlmContext, string ePropertiesXml, out string result)
        {
            string requestId = string.Empty;
            string errorMessage;
            EServerErrorCode errorCode;
            CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter serverSettingsTableAdapter;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            string decryptedProperties = string.Empty;
            int serverResult;

            try
            {
                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5730, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("procedureUploadServerProperties"));
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                if (!QlmWebService.Properties.Settings.Default.enableUploadServerProperties)
                {
                    isResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("ServerErrorRequestNotAuthorized"), 7);
                }
                else
                {
                    string exceptionResult;
                    if (QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out exceptionResult))
                    {
                        string decryptedPropertiesFileXml;
                        if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePropertiesXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), Resources.ResourceUtils.GetString("SllEventSource_RestService"), ref decryptedProperties, ref requestId, out errorCode))
                        {
                            // The manager receives the communication encryption key and the
                            // calling user. LoadXml fills ServerProperties and returns text
                            // through its out parameter, which is appended to the error message
                            // when nothing was loaded.
                            QlmServerPropertyMgr serverSettings = new QlmServerPropertyMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext));
                            serverSettings.LoadXml(decryptedProperties, out decryptedPropertiesFileXml);
                            // A null or empty property set returns with code 200 before the
                            // adapter exists or anything is deleted.
                            if ((serverSettings.ServerProperties == null) || (serverSettings.ServerProperties.Count <= 0))
                            {
                                errorMessage = string.Format(Resources.ResourceUtils.GetString("ServerErrorExceptionDetails")) + decryptedPropertiesFileXml;
                                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5735, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, errorMessage);
                                isResult.WriteError(errorMessage, 200);
                                return;
                            }
                            if (!string.IsNullOrEmpty(requestId))
                            {
                                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5740, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("requestXml", requestId));
                            }
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5745, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("requestRowCount", serverSettings.ServerProperties.Count));
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5750, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterDeletingCustomProperties"));

                            // The adapter is created only after every check has passed, and this
                            // method uses it solely for the delete; saving goes through
                            // SaveServerProperties.
                            serverSettingsTableAdapter = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                            serverSettingsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                            // Delete before save makes this, too, a full replacement of the custom
                            // properties; a property missing from the upload does not survive.
                            serverSettingsTableAdapter.DeleteCustomProperties();
                            LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5755, QlmLicenseLib.QlmEventType.Information, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, Resources.ResourceUtils.GetString("adapterDeleteCustomProperties"));

                            // RefreshServerProperties is set only when the returned count is above
                            // zero. For example, 3 saved sets the flag and reports 3, while 0
                            // saved reports 0 and leaves the flag as it was.
                            serverResult = SaveServerProperties(qlmContext, serverSettings);
                            if (serverResult > 0)
                            {
                                QlmWebService.Global.RefreshServerProperties = true;
                            }

                            // The count is formatted into the uploadCustomProperties resource and
                            // written as the success result, even when it is zero.
                            isResult.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("uploadCustomProperties"), serverResult));
                        }
                        else
                        {
                            isResult.WriteError(requestId, (int)errorCode);
                        }
                    }
                    else
                    {
                        isResult.WriteError(exceptionResult);
                    }

                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception in the checks, parsing, delete or save lands here as 5775 with
                // code 3000; the finally still closes the root and fills result.
                LogEvent(qlmContext, Resources.ResourceUtils.GetString("SllEventCategory_UploadServerPropertiesEx"), 5775, QlmLicenseLib.QlmEventType.Error, Resources.ResourceUtils.GetString("SllEventSource_RestService"), string.Empty, ex.ToMessageAndCompleteStacktrace());
                isResult.WriteError(ex, string.Format(QlmRestService.QlmLicenseServiceRest.GetResource("ServerErrorExceptionDetails")), 3000);
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }
        }

        #endregion // Public Methods
    }
}
