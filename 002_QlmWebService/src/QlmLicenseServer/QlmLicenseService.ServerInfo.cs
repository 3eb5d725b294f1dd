/*
 * Server-information endpoints for the license service. Each variant sets its outputs to defaults
 * and then delegates to the REST layer's _GetServerInfoEx2 or _GetServerInfoEx3 worker through ref
 * parameters. GetServerInfo and GetServerInfoEx do no request validation and pass an empty license
 * key. The later variants first check the client's encrypted key against the admin encryption key;
 * on failure they return early and keep the defaults. GetServerInfoEx5 instead copies the database
 * info table, adds the assembly version and serializes it as XML. GetNumberOfPortalCALs reports
 * its outcome in an IsResult XML document that is closed and returned in its finally block.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Xml.Serialization;
using Google.Apis.Util;
using QlmDataAccess;
using QlmWebService.Core;
using QlmWebService.Model;
using QlmWebService.Services;
using QRCoder;
using static QlmWebService.Model.SOAP.UploadEmailTemplatesResponse;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region "GetServerInfo/Ex/Ex2/Ex3/Ex4/Ex5"
        /// <summary>
        /// Exposes only dbVersion and the two update dates; the keys, versions and portal public
        /// key the worker fills are locals and are discarded.
        /// </summary>
        public static void GetServerInfo(QlmServerHelper.QlmContext qlmContext, ref string dbVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            string serverLicenseKey = string.Empty;
            string portalLicenseKey = string.Empty;
            string webServiceVersion = string.Empty;
            string portalPublicKey = string.Empty;
            // The worker receives these by ref, so anything it does not overwrite reaches the
            // caller as an empty string or DateTime.MinValue.
            dbVersion = string.Empty;
            string productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            QlmRestService.QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalPublicKey);
        }
		/// <summary>
		/// Same as GetServerInfo but also returns productVersion; no validation, empty license key.
		/// </summary>
		public static void GetServerInfoEx(QlmServerHelper.QlmContext qlmContext, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
		{
            string serverLicenseKey = string.Empty;
            string portalLicenseKey = string.Empty;
            string webServiceVersion = string.Empty;
            string portalPublicKey = string.Empty;
			dbVersion = string.Empty;
			productVersion = string.Empty;
			dateLastProductUpdate = DateTime.MinValue;
			dateLastAffiliatesUpdate = DateTime.MinValue;
			QlmRestService.QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalPublicKey);
		}
        /// <summary>
        /// Unlike the two variants above, serverLicenseKey, portalLicenseKey and webServiceVersion
        /// are not reset here, so when validation fails they keep whatever the caller passed in.
        /// The failure itself is not logged.
        /// </summary>
        public static void GetServerInfoEx2(QlmServerHelper.QlmContext qlmContext, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            string strHardwareId = string.Empty;
            string strLicenseKey = string.Empty;
            dbVersion = string.Empty;
			productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            QlmLicenseLib.EServerErrorCode eServerErrorCode;
            // The worker gets the strLicenseKey filled by ValidateRequest, not the raw
            // eClientLicenseKey; the validation is keyed to the GetServerInfoExQuery operation
            // name.
            if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eClientLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), GetServerInfoExQuery.Name, ref strLicenseKey, ref strHardwareId, out eServerErrorCode))
            {
                return;
            }
            // The worker's portal public key output is collected but not returned by this variant.
            string portalPublicKey = string.Empty;
            QlmRestService.QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, strLicenseKey, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalPublicKey);
        }
        /// <summary>
        /// The last ref argument, portalLicenseKeys, is passed into the worker slot that the other
        /// variants use for the portal public key.
        /// </summary>
        public static void GetServerInfoEx3(QlmServerHelper.QlmContext qlmContext, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion, ref string portalLicenseKeys)
        {
            try
            {
                dbVersion = string.Empty;
				productVersion = string.Empty;
                dateLastProductUpdate = DateTime.MinValue;
                dateLastAffiliatesUpdate = DateTime.MinValue;
    			QlmLicenseLib.EServerErrorCode eServerErrorCode;
                string requestHardwareId = string.Empty;
                string requestLicense = string.Empty;
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eClientLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), GetServerInfoExQuery.Name, ref requestLicense, ref requestHardwareId, out eServerErrorCode))
                {
                    // Event 5225 marks a validation failure and event 5230 an exception, matching
                    // the ids used in GetServerInfoEx4.
                    LogEvent(qlmContext, Properties.Resources.QlmWebService, 5225, QlmLicenseLib.QlmEventType.Error, GetServerInfoExQuery.Name, string.Empty, Properties.Resources.Err_FAILED_REQUEST_VALIDATION);
					return;
                }
                QlmRestService.QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, requestLicense, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalLicenseKeys);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; outputs assigned before the throw are
                // still returned to the caller.
                LogEvent(qlmContext, Properties.Resources.QlmWebService, 5230, QlmLicenseLib.QlmEventType.Error, GetServerInfoExQuery.Name, string.Empty, ex.AllMessages());
            }
        }
        /// <summary>
        /// Calls _GetServerInfoEx3, which adds the customer, organization and email template update
        /// dates. Validation and logging use GetServerInfoEx5Query.Name rather than
        /// GetServerInfoExQuery.Name. The three extra dates, like the keys and web service version,
        /// are not reset, so on early return they keep the caller's values.
        /// </summary>
        public static void GetServerInfoEx4(QlmServerHelper.QlmContext qlmContext, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion, ref string portalLicenseKeys, ref DateTime dateLastCustomersUpdate, ref DateTime dateLastOrganizationsUpdate, ref DateTime dateLastEmailTemplatesUpdate)
        {
            try
            {
                dbVersion = string.Empty;
				productVersion = string.Empty;
                dateLastProductUpdate = DateTime.MinValue;
                dateLastAffiliatesUpdate = DateTime.MinValue;
    			QlmLicenseLib.EServerErrorCode eServerErrorCode;
                string requestHardwareId = string.Empty;
                string requestLicense = string.Empty;
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eClientLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), GetServerInfoEx5Query.Name, ref requestLicense, ref requestHardwareId, out eServerErrorCode))
                {
                    LogEvent(qlmContext, Properties.Resources.QlmWebService, 5225, QlmLicenseLib.QlmEventType.Error, GetServerInfoEx5Query.Name, string.Empty, Properties.Resources.Err_FAILED_REQUEST_VALIDATION);
					return;
                }
				QlmRestService.QlmLicenseServiceRest._GetServerInfoEx3(qlmContext, requestLicense, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalLicenseKeys, ref dateLastCustomersUpdate, ref dateLastOrganizationsUpdate, ref dateLastEmailTemplatesUpdate);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Properties.Resources.QlmWebService, 5230, QlmLicenseLib.QlmEventType.Error, GetServerInfoEx5Query.Name, string.Empty, ex.AllMessages());
            }
        }
        /// <summary>
        /// serverInfoXml is only assigned on success. If validation fails, no database info row
        /// exists or an exception occurs, it keeps the caller's value.
        /// </summary>
        public static void GetServerInfoEx5(QlmServerHelper.QlmContext qlmContext, string eClientLicenseKey, ref string serverInfoXml)
        {
            System.Data.DataSet serverInfoDataSet = null;
            try
            {
                var strHardwareId = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;

                string requestLicense = string.Empty;
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eClientLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), GetServerInfoEx5Query.Name, ref requestLicense, ref strHardwareId, out eServerErrorCode))
                {
                    LogEvent(qlmContext, Properties.Resources.QlmWebService, 5225, QlmLicenseLib.QlmEventType.Error, GetServerInfoEx5Query.Name, string.Empty, Properties.Resources.Err_FAILED_REQUEST_VALIDATION);
                    return;
                }

                try
                {
                    // A null row means no XML is produced and no event is logged.
                    CalneLio.DbInfoDs.DbInfoRow dbInfoRow = QlmRestService.QlmLicenseServiceRest.GetDbInfo(qlmContext);
                    if (dbInfoRow != null)
                    {
                        // The row's parent table is cast so the whole typed table is used. Copy()
                        // is needed because a DataTable that already belongs to a DataSet cannot
                        // be added to a second one.
                        var dbInfoDataTable = (CalneLio.DbInfoDs.DbInfoDataTable)dbInfoRow.Table;

                        serverInfoDataSet = new System.Data.DataSet();
                        serverInfoDataSet.Tables.Add(dbInfoDataTable.Copy());

                        var modName = string.Empty;
                        try
                        {
                            Assembly assemblyCurrentProcess = Assembly.GetExecutingAssembly();
                            modName = assemblyCurrentProcess.GetName().Version.ToString();
                        }
                        catch
                        {
                            modName = Properties.Resources.ServiceName;
                        }

                        // The column is added only to the copy, so the table behind dbInfoRow is
                        // unchanged. Rows[0] exists because the copied table holds at least
                        // dbInfoRow's table's rows.
                        serverInfoDataSet.Tables[0].Columns.Add(Properties.Resources.Version, typeof(string));
                        serverInfoDataSet.Tables[0].Rows[0][Properties.Resources.Version] = modName;
                        serverInfoXml = DataSetToXml(qlmContext, serverInfoDataSet);
                    }
                }
                catch (Exception ex)
                {
                    // Event 6205 covers errors while reading or serializing the database info.
                    // Event 6210 in the outer catch covers failures during validation.
                    LogEvent(qlmContext, Properties.Resources.QlmWebService, 6205, QlmLicenseLib.QlmEventType.Error, GetServerInfoEx5Query.Name, string.Empty, Properties.Resources.Err_UNABLE_TO_READ_XML_DATA + Properties.Resources.Err_Colon + ex.AllMessages());
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Properties.Resources.QlmWebService, 6210, QlmLicenseLib.QlmEventType.Error, GetServerInfoEx5Query.Name, string.Empty, ex.AllMessages());
            }
        }
        /// <summary>
        /// Unlike the server-info variants, failures are reported in result as IsResult error
        /// elements as well as by logging.
        /// </summary>
        public static void GetNumberOfPortalCALs(QlmServerHelper.QlmContext qlmContext, string eRequestor, ref int numberOfPortalCALs, out string result)
        {
            result = string.Empty;
            var isr = new Brilanor.IsResult();
            try
            {
                // The root element is opened before anything can fail, so the WriteFullEndElement
                // in finally always has a matching start.
                isr.WriteStartElement(GetNumberOfPortalCALsQuery.Name);
                string strHardwareId = string.Empty;
                string strLicenseKey = string.Empty;
                QlmLicenseLib.EServerErrorCode eServerErrorCode;
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequestor, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), GetNumberOfPortalCALsQuery.Name, ref strLicenseKey, ref strHardwareId, out eServerErrorCode))
                {
                    // The numeric EServerErrorCode from ValidateRequest becomes the error code;
                    // the return still runs the finally block, so result holds this error.
                    isr.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource(Properties.Resources.Err_FAILED_REQUEST_VALIDATION), (int)eServerErrorCode);
                    return;
                }
                // Sets numberOfPortalCALs and writes its details into the same isr document.
                ProcessPortalCalLicenses(qlmContext, isr, ref numberOfPortalCALs);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Properties.Resources.QlmWebService, 1590, QlmLicenseLib.QlmEventType.Error, GetNumberOfPortalCALsQuery.Name, string.Empty, ex.AllMessages());
                // Exceptions are logged as event 1590 and written into the result with the fixed
                // code 3000.
                isr.WriteError(ex.AllMessages(), 3000);
            }
            finally
            {
                isr.WriteFullEndElement();
                // Assigned in finally so result is set on every path: success, validation failure
                // and exception.
                result = isr.ToString();
            }
        }
		#endregion
	}
}
