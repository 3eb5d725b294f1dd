/*
 * Handles requests that write server properties, upload computer properties and check activation
 * keys out for offline use, plus two small lookup helpers. Each public method opens an XML
 * response under a fixed root element and passes through gates that write an error and return
 * early: an upload-enable setting (server property methods only), a license check, and
 * ValidateRequest, which decrypts the payload. Its finally block then closes the root and hands
 * the text back through the out parameter. SetServerProperties parses the decrypted XML into a
 * property manager, and SaveServerProperties inserts or updates each property and builds audit
 * text. Successful writes set static Global refresh flags so later requests reload the cached
 * server properties or extensions.
 */
using System;
using System.Data.SqlClient;
using System.Xml;
using Brilanor;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {

        //
        // Licensing method
        //

        public static void SetServerProperties(QlmServerHelper.QlmContext qlmContext, String ePropertiesXml, out String result)
        {
            // Filled by ValidateRequest with the decrypted payload; adminKeyName doubles as the
            // error text that ValidateRequest returns when it refuses the request.
            String clearPropertiesXml = String.Empty;
            String adminKeyName = String.Empty;
            // Only read when ValidateRequest returns false, where it becomes the numeric error
            // code of the response.
            QlmLicenseLib.EServerErrorCode eServerErrorCode;

            Brilanor.IsResult response = new Brilanor.IsResult();

            try
            {
                // Logged before any gate, so refused calls still leave a start event.
                LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesStart, QlmLicenseLib.QlmEventType.Information, QlmServiceConstants.AdminKeyFullAccess, String.Empty, "SetServerProperties()");

                // Create the response message
                response.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // When the setting is off, the method returns at once; the finally block still
                // closes the root element and assigns result.
                if (QlmWebService.Properties.Settings.Default.enableUploadServerProperties == false)
                {
                    // This gate passes the error code cast to short, while the validation failure
                    // below passes an int.
                    response.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("L_UploadServerPropertiesNotSupported"), (short)QlmLicenseLib.EServerErrorCode.MethodNotEnabled);
                    return;
                }

                // CheckLicense uses this out value to carry the message that is written as the
                // error text when the check fails.
                String webServiceAccessKey = String.Empty;

                // Check license
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(response, out webServiceAccessKey) == false)
                {
                    response.WriteError(webServiceAccessKey);
                    return;
                }

                // Validate request and decrypt content
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePropertiesXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmServiceConstants.AdminKeyFullAccess, ref clearPropertiesXml, ref adminKeyName, out eServerErrorCode) == false)
                {
                    // On failure adminKeyName holds the reason text, not a key name, and
                    // eServerErrorCode the code.
                    response.WriteError(adminKeyName, (int)eServerErrorCode);
                    return;
                }

                // Create the server properties object                
                QlmServerUtils.QlmServerPropertyMgr qlmSvrPropsMgr = new QlmServerUtils.QlmServerPropertyMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext));

                // Set server properties from input xml
                String errorMsg;
                // errorMsg is only used when LoadXml leaves no properties; a partly valid document
                // still proceeds with what was parsed.
                qlmSvrPropsMgr.LoadXml(clearPropertiesXml, out errorMsg);

                // Check if any server properties were found
                if ((qlmSvrPropsMgr.ServerProperties == null) || (qlmSvrPropsMgr.ServerProperties.Count == 0))
                {
                    // The literal resource key followed directly by LoadXml's message, with no
                    // separator, becomes both the logged text and the error text.
                    adminKeyName = String.Concat("L_InvalidServerPropertiesXml", errorMsg);
                    LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesFail, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.AdminKeyFullAccess, String.Empty, adminKeyName);
                    response.WriteError(adminKeyName, (int)QlmLicenseLib.EServerErrorCode.Unknown);
                    return;
                }

                // A non-empty adminKeyName that a successful ValidateRequest left behind is logged
                // as an XML-content error, but the save still goes ahead.
                if (String.IsNullOrEmpty(adminKeyName) == false)
                {
                    LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesXmlError, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.AdminKeyFullAccess, String.Empty, String.Format("SetServerProperties(), Error in XML content: {0}", adminKeyName));
                }

                // This is the parsed count; the saved count returned below can be smaller when
                // individual rows fail.
                LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesInfo1, QlmLicenseLib.QlmEventType.Information, QlmServiceConstants.AdminKeyFullAccess, String.Empty, String.Format("SetServerProperties(), {0} server properties.", qlmSvrPropsMgr.ServerProperties.Count));


                // Transfer the Server Properties from XML to database                
                int recNo = SaveServerProperties(qlmContext, qlmSvrPropsMgr);


                // With zero rows written the refresh flag is left alone, so the cached server
                // properties stay as they were.
                if (recNo > 0)
                {
                    // reload the server properties next time when QlmWebService gets a request
                    QlmWebService.Global.RefreshServerProperties = true;
                }

                // recNo fills {0} of the resource text, e.g. four parsed properties with one
                // failing report 3.
                response.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_ServerPropertiesTransferred"), recNo));
            }
            catch (Exception ex)
            {
                // Any unexpected exception is logged and returned with error code 3000 instead of
                // propagating to the caller.
                LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesError, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.AdminKeyFullAccess, String.Empty, QlmLicenseLib.LogHelper.GetExceptionMessage(ex));
                response.WriteError(ex, $"{QlmRestService.QlmLicenseServiceRest.GetResource("L_UploadServerPropertiesError")}", 3000);
            }
            finally
            {
                // Runs after the early returns as well, so the root opened above is closed before
                // the text is serialized into result.
                response.WriteFullEndElement();
                result = response.ToString();
            }
        }

        //
        // Helper method to set server properties
        //

        private static int SaveServerProperties(QlmServerHelper.QlmContext qlmContext, QlmServerUtils.QlmServerPropertyMgr serverPropertyMgr)
        {
            // Holds the string that is written to the database: the value's ToString, replaced by
            // its encrypted form when encryption is enabled.
            String encodedValue = String.Empty;
            // Counts properties whose insert or update reported at least one affected row; it
            // becomes the method's return value.
            int recNo = 0;

            // StringBuilder for audit trail
            System.Text.StringBuilder auditBuilder = new System.Text.StringBuilder();

            // db table adapter
            CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter adapter = new CalneLio.ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();

            // Set db connection string
            adapter.Connection.ConnectionString = qlmContext.ConnectionString;

            // iterate over all keys in dictionary
            foreach (QlmServerUtils.QlmServerProperty property in serverPropertyMgr.ServerProperties)
            {
                // Each property has its own try, so one failure is logged and the loop moves on;
                // that property is not counted in recNo.
                try
                {
                    if (property.Value != null)
                    {
                        encodedValue = property.Value.ToString();
                    }

                    // a stored property keeps its row's type (the update writes the value only): encrypt by that type
                    foreach (System.Data.DataRow row in adapter.GetValueEx(property.Name, property.Category).Rows)
                        property.Type = Convert.ToString(row["PropertyType"]);

                    // encrypt password properties if the config property is set to true
                    if (QlmWebService.Properties.Settings.Default.encryptServerPropertiesPasswordValues == true)
                    {
                        // The type passed here may already have been replaced by the stored row's
                        // type above; whatever comes back is both stored and compared with the
                        // current value for the audit trail.
                        encodedValue = QlmServerUtils.QlmServerPropertyMgr.EncryptProperty(property.Name, encodedValue, property.Type, QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                    }

                    // value written to the log, password values are hidden
                    String logValue = QlmServerUtils.QlmServerPropertyMgr.IsPasswordProperty(property.Name, property.Type) ? "********" : encodedValue;

                    // Rows affected by the update or insert; 0 is treated as a failure below.
                    int count = 0;

                    // Check if an entry for this item already exists in the database...
                    System.Nullable<int> recExists = adapter.PropertyExistsEx(property.Name, property.Category);

                    // UPDATE

                    if (recExists > 0)
                    {
                        // Read before SetValueEx overwrites it, so the audit line can show the old
                        // value next to the new one.
                        String currentValue = QlmServerUtils.QlmServerPropertyMgr.GetValueOfServerProperty(adapter, property.Category, property.Name).ToString();

                        // update
                        count = adapter.SetValueEx(encodedValue, property.Name, property.Category);

                        // add record to audit trail only if value has changed
                        if (count > 0 && String.Compare(currentValue, encodedValue, false) != 0)
                        {
                            // Password properties are recorded by name only, keeping both values
                            // out of the audit trail.
                            if (QlmServerUtils.QlmServerPropertyMgr.IsPasswordProperty(property.Name, property.Type))
                            {
                                auditBuilder.AppendFormat(QlmServiceConstants.AuditTrailServerPropertyChangedNoValues, property.Name);
                                auditBuilder.AppendLine();
                            }
                            else
                            {
                                // Old and new values are shown as stored, so with encryption
                                // enabled they are the encoded strings.
                                auditBuilder.AppendFormat(QlmServiceConstants.AuditTrailServerPropertyChanged, property.Name, currentValue.ToString(), encodedValue);
                                auditBuilder.AppendLine();
                            }
                        }
                    }
                    else
                    {
                        // INSERT
                        LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesDebug, QlmLicenseLib.QlmEventType.Verbose, QlmServiceConstants.ExtensionLibName, String.Empty, String.Format("sName {0}, vsValue {1}", property.Name, logValue));

                        // insert
                        count = adapter.AddValue(property.Name, encodedValue, property.Category, property.Type);
                    }

                    // save result...
                    if (count == 0)
                    {
                        // error at insert/update...
                        LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesUpdateFail, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.ExtensionLibName, String.Empty, String.Format("L_UpdateFailedForServerProperty", property.Name, logValue));
                    }
                    else
                    {
                        // count records affected
                        recNo++;
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception text is logged here; the failing property's name is not
                    // part of the message.
                    LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.SetServerPropertiesItemError, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.ExtensionLibName, String.Empty, QlmLicenseLib.LogHelper.GetExceptionMessage(ex));
                }
            } // end foreach...

            // add audit trail record
            if (auditBuilder.Length > 0)
            {
                // Written once after the loop, and only when at least one update changed a value;
                // inserts never add audit lines. The manager receives what GetServerProperty
                // returns for the authentication category and the loggingLevel setting.
                QlmServerUtils.QlmAuditTrailMgr auditMgr = new QlmServerUtils.QlmAuditTrailMgr(qlmContext, QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, CalneLio.QlmConstants.QlmServerPropertyCategory_Authentication, QlmWebService.Properties.Settings.Default.loggingLevel));
                // All changed properties go into one audit record, one line each, attributed to
                // the calling user.
                auditMgr.AddAuditTrailRecord((int)CalneLio.QlmLogEventID.IdEventID.SetServerPropertiesInfo3, QlmServiceConstants.AuditTrailSource, auditBuilder.ToString(), QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext));
            }

            // An update that writes an unchanged value still counts if SetValueEx reports a row.
            // Example: three properties, one unchanged and one throwing, return 2.
            return recNo;
        }

        /// <summary>
        /// Changes a single property: only the name is encrypted and passes through
        /// ValidateRequest, while category and value arrive in clear. The property manager performs
        /// the write itself, so none of SaveServerProperties' audit or row counting applies here.
        /// </summary>
        public static void SetServerProperty(QlmServerHelper.QlmContext qlmContext, String ePropertyName, String propertyCategory, String value, out String result)
        {
            Brilanor.IsResult response = new Brilanor.IsResult();
            // Stays empty until validation succeeds, so an exception raised earlier reports an
            // empty property name.
            String clearPropertyName = String.Empty;

            try
            {
                // The logged module name is suffixed with the method name, unlike the bulk method,
                // which logs under moduleName alone.
                LogEvent(qlmContext, $"{moduleName}.{nameof(SetServerProperty)}", (int)QlmLogEventID.IdEventID.SetServerPropertyStart, QlmLicenseLib.QlmEventType.Information, QlmServiceConstants.AdminKeyFullAccess, String.Empty, $"{nameof(SetServerProperty)}()");

                // Create the response message
                response.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // The same upload-enable setting gates this method as the bulk upload.
                if (QlmWebService.Properties.Settings.Default.enableUploadServerProperties == false)
                {
                    response.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("L_UploadServerPropertiesNotSupported"), (short)QlmLicenseLib.EServerErrorCode.MethodNotEnabled);
                    return;
                }

                String webServiceAccessKey = String.Empty;

                // Check license
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(response, out webServiceAccessKey) == false)
                {
                    response.WriteError(webServiceAccessKey);
                    return;
                }

                // Validate request and decrypt content
                String adminKeyName = String.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                // Requires the full-access admin key, just like the bulk upload.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePropertyName, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmServiceConstants.AdminKeyFullAccess, ref clearPropertyName, ref adminKeyName, out eServerErrorCode) == false)
                {
                    response.WriteError(adminKeyName, (int)eServerErrorCode);
                    return;
                }

                // Category, clear name and new value are logged as they arrived.
                LogEvent(qlmContext, $"{moduleName}.{nameof(SetServerProperty)}", (int)QlmLogEventID.IdEventID.SetServerPropertyUpdateValue, QlmLicenseLib.QlmEventType.Information, QlmServiceConstants.AdminKeyFullAccess, String.Empty, $"{nameof(SetServerProperty)}(), Attempting to update Server Property value; Category = {propertyCategory}, PropertyName = {clearPropertyName}, NewValue = {value}");

                // set server property

                // Create the server properties object
                String invokeResult;
                // Built the same way as in SetServerProperties: communication encryption key plus
                // the calling user.
                QlmServerUtils.QlmServerPropertyMgr qlmServerPropertyMgr = new QlmServerUtils.QlmServerPropertyMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext));                
                // On a false return invokeResult carries the reason, which is formatted into the
                // error with category and name.
                if (qlmServerPropertyMgr.SetServerProperty(propertyCategory, clearPropertyName, value, out invokeResult) == false)
                {
                    response.WriteError(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_ServerPropertyUpdateFailed"), propertyCategory, clearPropertyName, invokeResult), 3000);
                }
                else
                {
                    // Set on every successful call, whereas the bulk path only sets it when at
                    // least one row was written.
                    QlmWebService.Global.RefreshServerProperties = true;
                    response.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_SetServerProperty_OK"), propertyCategory, clearPropertyName));
                }
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, $"{moduleName}.{nameof(SetServerProperty)}", (int)QlmLogEventID.IdEventID.SetServerPropertyError, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.AdminKeyFullAccess, String.Empty, QlmLicenseLib.LogHelper.GetExceptionMessage(e));

                // The message combines category, name and exception text, using the same code 3000
                // as the other failures.
                response.WriteError(e, String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_UpdateServerPropertyFailed"), propertyCategory, clearPropertyName, QlmLicenseLib.LogHelper.GetExceptionMessage(e)), 3000);
            }
            finally
            {
                response.WriteFullEndElement();
                result = response.ToString();
            }
        }

        //
        // Licensing method
        //

        public static void UploadComputerProperties(QlmServerHelper.QlmContext qlmContext, String ePropertiesXml, out String result)
        {
            String clearPropertiesXml = String.Empty;
            String adminKeyName = String.Empty;
            QlmLicenseLib.EServerErrorCode eServerErrorCode;

            Brilanor.IsResult response = new Brilanor.IsResult();

            try
            {
                // Open DB connection

                CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter adapter = new CalneLio.ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();

                // The connection string is applied so the next log line can report which database
                // this request targets; this happens before the response root is opened.
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.UploadComputerPropertiesDebug1, QlmLicenseLib.QlmEventType.Information, QlmServiceConstants.WebsitesLibName, String.Empty, String.Format("Database Connection: {0}", adapter.Connection.Database));


                // Create the response message
                response.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads


                // Check license
                String webServiceAccessKey = String.Empty;

                // Unlike the server property methods, no upload-enable setting is checked; the
                // license check and validation are the only gates.
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(response, out webServiceAccessKey) == false)
                {
                    response.WriteError(webServiceAccessKey);
                    return;
                }


                // Validate request and decrypt content

                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePropertiesXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmServiceConstants.WebsitesLibName, ref clearPropertiesXml, ref adminKeyName, out eServerErrorCode) == false)
                {
                    // Validation here uses the admin encryption key but the websites library name
                    // instead of the full-access admin key.
                    response.WriteError(adminKeyName, (int)eServerErrorCode);
                    return;
                }


                // Initialize computer properties object

                QlmServerUtils.QlmComputerPropertyMgr qlmComputerPropertyMgr = new QlmServerUtils.QlmComputerPropertyMgr(qlmContext);


                // Process computer properties XML document

                if (qlmComputerPropertyMgr.LoadFromXmlContent(clearPropertiesXml) == true)
                {
                    // At Verbose level the whole decrypted XML is written to the log before
                    // transfer.
                    LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.UploadComputerPropertiesDebug2, QlmLicenseLib.QlmEventType.Verbose, QlmServiceConstants.WebsitesLibName, String.Empty, clearPropertiesXml);

                    // The transfer runs before the OK result is written; an exception from it
                    // lands in the catch and produces an error response instead.
                    qlmComputerPropertyMgr.TransferComputerPropertiesToDb();
                    response.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource("L_UploadOrganizationsOK"));
                    // A successful upload flags extensions for reload rather than server
                    // properties.
                    QlmWebService.Global.RefreshExtensions = true;
                }
                else
                {
                    // On a parse failure the message embeds the whole decrypted XML; it is logged
                    // as an error but returned through WriteResult.
                    String errMessage = String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_UploadOrganizationsFailed"), clearPropertiesXml);
                    LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.UploadComputerPropertiesFail, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.WebsitesLibName, String.Empty, errMessage);
                    response.WriteResult(errMessage);
                }
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, moduleName, (int)QlmLogEventID.IdEventID.UploadComputerPropertiesError, QlmLicenseLib.QlmEventType.Error, QlmServiceConstants.WebsitesLibName, String.Empty, QlmLicenseLib.LogHelper.GetExceptionMessage(e));

                // Unexpected exceptions return error code 3000 with the generic failure text,
                // without the XML.
                response.WriteError(e, $"{QlmRestService.QlmLicenseServiceRest.GetResource("L_UploadOrganizationsFailed")}", 3000);
            }
            finally
            {
                response.WriteFullEndElement();
                result = response.ToString();
            }
        }

        //
        // Licensing method
        //

        public static void CheckOutForOfflineUsage(QlmServerHelper.QlmContext qlmContext, String eActivationKey,  String computerID, DateTime offlineExpiryDate, out String response)
        {
            // Serves as the module name for the error log in the catch block.
            String logProcedureName = "CheckOutForOfflineUsage()";
            // Assigned up front; the finally block replaces it with the serialized result.
            response = String.Empty;

            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter licenseKeysAdapter = null;
            CalneLio.LicenseKeysDs.LicenseKeysDataTable licenseKeysTable;
            int configMaxInstallations = 0;
            int recNo = 0;

            String clearActivationKey = String.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();

            try
            {
                // Create the response message
                isResult.WriteStartElement("ZenvoTor"); // the root the client's ParseResults reads


                // Validate request and decrypt content
                String errorMessage = String.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                // Client requests are decrypted with the communication key and checked against the
                // web licensing library name, not an admin key.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), ExtensionLib.ExtensionConstants.LibNameWebLicensing, ref clearActivationKey, ref errorMessage, out eServerErrorCode) == false)
                {
                    isResult.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }

                // check if activation key is prefixed with storage location and remove it
                clearActivationKey = QlmServerUtils.QlmServerUtilsHelper.RemoveStorageLocationFromXmlKey(clearActivationKey);

                // Created only after validation, so a rejected request never touches the database.
                licenseKeysAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();

                // Set db connection string
                licenseKeysAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Looked up by the key after any storage-location prefix is stripped; only the
                // first matching row is used.
                licenseKeysTable = licenseKeysAdapter.GetDataByActivationKey(clearActivationKey);

                if ((licenseKeysTable != null) && (licenseKeysTable.Rows.Count > 0))
                {
                    // Get data from license key row

                    CalneLio.LicenseKeysDs.LicenseKeysRow rowLicenseKeys = (CalneLio.LicenseKeysDs.LicenseKeysRow)licenseKeysTable.Rows[0];

                    // The license count picks which table receives the offline expiry date.
                    configMaxInstallations = rowLicenseKeys.NumLicenses;

                    // perform checkout
                    recNo = 0;

                    // Exactly 1 writes to the license key row; any other value, including 0,
                    // writes to the activation log row for this key and computer.
                    if (configMaxInstallations == 1)
                    {
                        // single license, set expiry date on the license key row
                        recNo = licenseKeysAdapter.SetOfflineExpiryDate(offlineExpiryDate, DateTime.Now, clearActivationKey);
                    }
                    else
                    {
                        // multiple licenses, set expiry date on the activation of this computer
                        CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter activationLogAdapter = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                        activationLogAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        // computerID is only used on this path; both paths also store DateTime.Now
                        // from the server clock.
                        recNo = activationLogAdapter.SetOfflineExpiryDate(offlineExpiryDate, DateTime.Now, clearActivationKey, computerID);
                    }

                    // was update sucessfull?
                    if (recNo == 0)
                    {                        
                        // Zero rows affected means no matching row was updated, e.g. no activation
                        // logged for this computer.
                        isResult.WriteError(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_UpdateFailedForActivationKey"), clearActivationKey, computerID), 3000);
                    }
                    else
                    {
                        // The returned property is a format string, not a date; it is passed to
                        // ToString to render the expiry date in the reply.
                        String utcDate = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, CalneLio.QlmConstants.QlmServerPropertyCategory_General, QlmConstants.OfflineCheckInUseUtcDateProperty, QlmConstants.OfflineCheckInUseUtcDatePropertyDefaultValue);
                        isResult.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_CheckOutOK"), offlineExpiryDate.ToString(utcDate)));

                    }
                }
                else
                {
                    // An unknown key is reported with code 3000, and no update is attempted.
                    isResult.WriteError(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_ActivationKeyNotFoundCheckOut"), clearActivationKey), 3000);
                }
            }
            catch (Exception e)
            {
                // clearActivationKey is still empty if the exception came before decryption.
                String errorMessage = String.Format(QlmRestService.QlmLicenseServiceRest.GetResource("L_CheckOutFailed"), clearActivationKey, QlmLicenseLib.LogHelper.GetExceptionMessage(e));

                LogEvent(qlmContext, logProcedureName, (int)QlmLogEventID.IdEventID.GeneralErrorEvent, QlmLicenseLib.QlmEventType.Error, ExtensionLib.ExtensionConstants.LibNameWebLicensing, String.Empty, errorMessage);
                isResult.WriteError(e, errorMessage, 3000);
            }
            finally
            {
                isResult.WriteFullEndElement();
                // This method serializes the response with GetResult, whereas the others call
                // ToString.
                response = isResult.GetResult(); ;
            }
        }

        /// <summary>
        /// Returns the first row matching product ID and version strings, or null when the table is
        /// null or empty.
        /// </summary>
        private static CalneLio.ProductsDs.ProductsRow GetProductRow(QlmServerHelper.QlmContext qlmContext, int productID, String majorVersion, String minorVersion)
        {
            CalneLio.ProductsDsTableAdapters.ProductsTableAdapter adapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();

            adapter.Connection.ConnectionString = qlmContext.ConnectionString;

            CalneLio.ProductsDs.ProductsDataTable dataTable = adapter.GetProductInfo2(productID, majorVersion, minorVersion);

            if ((dataTable != null) && (dataTable.Rows.Count > 0))
            {
                return (CalneLio.ProductsDs.ProductsRow)dataTable.Rows[0];
            }

            return null;
        }


        /// <summary>
        /// Returns null when the attribute is missing or blank; otherwise it returns the parsed
        /// date, raised to the SQL minimum if it is earlier.
        /// </summary>
        private static System.Nullable<DateTime> ParseOptionalDate(System.Xml.XmlNode node, String attributeName, String dateFormat)
        {
            System.Nullable<DateTime> result = null;
            // A missing attribute yields the empty default, which stays empty after Trim and so
            // leaves result null.
            String vsValue = IsUtils.IsXmlUtils.GetStringAttribute(node, attributeName, String.Empty).Trim();

            if (vsValue.Length > 0)
            {
                result = IsUtils.IsDate.ParseDate(vsValue, dateFormat);
            }

            // Comparing a null Nullable with < is false, so a null result passes through
            // unchanged; a parsed DateTime.MinValue is raised to MinSqlValue so it can be stored
            // in SQL.
            if (result < IsUtils.IsDate.MinSqlValue)
            {
                result = IsUtils.IsDate.MinSqlValue;
            }

            return result;
        }        
    }
}
