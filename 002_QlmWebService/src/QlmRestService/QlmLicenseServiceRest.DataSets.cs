/*
 * Answers license-server REST calls that read database state: server meta-data, key generation,
 * product lookups by feature and activation logs. Each public entry point that returns `result`
 * builds an XML reply inside an "IsOp" element. It checks the encrypted request with
 * `ValidateRequest`, then opens a connection with `GetConnection` and queries through the database
 * utility layer. A `finally` block closes both the connection and the element, so `result` is set
 * even when the method returns early or fails. `CreateLicenseKey` and `ActivationKeyExists` work
 * on a connection the caller passes in and leave it open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Mime;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using ZallaTra;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using QlmLicenseServer;
using CalneLio;
using QlmWebService;
using QlmWebService.Model.Json;
using QlmWebService.Model.SOAP;
using Brilanor;
using QRCoder;

namespace QlmRestService
{
public partial class QlmLicenseServiceRest
{
/// <summary>
/// Fills the ref outputs from the database meta-data row. `serverLicenseKey`, `portalLicenseKey`,
/// `webServiceVersion`, `portalLicenseKeys` and the customer, organization and email-template dates
/// are not reset first, so they keep the caller's values whenever the row, its column or the read
/// is missing.
/// </summary>
public static void _GetServerInfoEx3(QlmContext qlmContext, string clientLicenseKey, ref string dbVersion, ref string productVersion,
    ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion, ref string portalLicenseKeys,
    ref DateTime dateLastCustomersUpdate, ref DateTime dateLastOrganizationsUpdate, ref DateTime dateLastEmailTemplatesUpdate)
{
    CalneLio.DbInfoDs.DbInfoRow dbInfo = null;
    dbVersion = string.Empty;
    // Starts from the built-in constant, so that value is reported when no meta-data row exists.
    productVersion = QlmConst.ProductVersion;
    dateLastProductUpdate = DateTime.MinValue;
    dateLastAffiliatesUpdate = DateTime.MinValue;

    LogEvent(qlmContext, QlmLicenseServerHostID.WEB_GET_SERVER_INFO, 5210, QlmEventType.Information, "GetServerInfoEx3", string.Empty, $"");
    dbInfo = GetDbInfo(qlmContext);
    // Returning here skips the whole outer try, so none of the remaining outputs are touched.
    if (dbInfo == null)
    {
        LogEvent(qlmContext, QlmLicenseServerHostID.WEB_GET_SERVER_INFO, 5215, QlmEventType.Warning, "GetServerInfoEx3", string.Empty, $"The meta-data table was not found in the database.");
        return;
    }

    // The outer catch swallows any failure, and every output assigned before it keeps its new
    // value.
    try
    {
        dbVersion = dbInfo[QlmMetaData.MetaDataTable.DBVersion].ToString();
        try
        {
            productVersion = dbInfo[QlmMetaData.MetaDataTable.ProductVersion].ToString();
        }
        catch { }
        // A DBNull column turns into an empty string through `ToString()`, so a null value also
        // falls back to the constant.
        if (string.IsNullOrEmpty(productVersion))
        {
            productVersion = QlmConst.ProductVersion;
        }
        // Unlike the later dates, this read has no inner guard or DBNull check. If it throws,
        // control jumps to the outer catch and no field after it is read.
        dateLastProductUpdate = Convert.ToDateTime(dbInfo[QlmMetaData.MetaDataTable.DateLastProductUpdate]);
        try
        {
            object o = dbInfo[QlmMetaData.MetaDataTable.DateLastAffiliatesUpdate];
            if (o != null && o != DBNull.Value)
            {
                dateLastAffiliatesUpdate = Convert.ToDateTime(o);
            }
        }
        catch { }
        try
        {
            serverLicenseKey = dbInfo[QlmMetaData.MetaDataTable.LicenseKey].ToString();
        }
        catch { }
        try
        {
            portalLicenseKey = dbInfo[QlmMetaData.MetaDataTable.PortalLicenseKey].ToString();
        }
        catch { }

        try
        {
            portalLicenseKeys = dbInfo[QlmMetaData.MetaDataTable.PortalLicenseKeys].ToString();
            // Normalizes the stored list. For example, "A;B,A;" splits into A, B and A, and the
            // duplicate A is dropped, so the output holds "A;" and "B;", each key ending with ';'.
            char[] delimiters = { ';', ',' };
            var items = portalLicenseKeys.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            var pld = new Dictionary<string, string>();
            for (int i = 0; i < items.Length; i++)
            {
                var key = items[i];
                // The items already contain no delimiters, so `kv[0]` is the whole item.
                var kv = key.Split(delimiters);
                try
                {
                    // `Add` throws on a repeated key, and the empty catch just skips it.
                    pld.Add(kv[0], kv[0]);
                }
                catch { }
            }
            portalLicenseKeys = "";
            foreach (var key in pld.Keys)
            {
                portalLicenseKeys += key + ";";
            }
        }
        catch { }
        try
        {
            // Reports the running assembly's version. "1.0" is used only if that lookup throws.
            var ass = System.Reflection.Assembly.GetExecutingAssembly();
            webServiceVersion = ass.GetName().Version.ToString();
        }
        catch
        {
            webServiceVersion = "1.0";
        }

        try
        {
            // Applied only to a non-null, non-DBNull value, so an empty column keeps the caller's
            // date.
            object o = dbInfo[QlmMetaData.MetaDataTable.DateLastCustomersUpdate];
            if (o != null && o != DBNull.Value)
            {
                dateLastCustomersUpdate = Convert.ToDateTime(o);
            }
        }
        catch { }
        try
        {
            object o = dbInfo[QlmMetaData.MetaDataTable.DateLastOrganizationsUpdate];
            if (o != null && o != DBNull.Value)
            {
                dateLastOrganizationsUpdate = Convert.ToDateTime(o);
            }
        }
        catch { }
        try
        {
            object o = dbInfo[QlmMetaData.MetaDataTable.DateLastEmailTemplatesUpdate];
            if (o != null && o != DBNull.Value)
            {
                dateLastEmailTemplatesUpdate = Convert.ToDateTime(o);
            }
        }
        catch { }
    }
    catch
    {
    }
}

/// <summary>
/// Generates a key from the license and model, then regenerates it while it already appears in
/// Activations. It returns the first key not found there. Any failure, including an empty key, is
/// logged and thrown again to the caller.
/// </summary>
internal static string CreateLicenseKey(QlmContext qlmContext, DbConnection qlmConn, QlmLicense license, int numMultipleActivationsKeyLicenses, int floatingSeats, int[] features, DateTime expiryDate, int expiryDuration, ELicenseModel eModel)
{
    var activationType = MelleVio.ELicenseType.Activation;
    var activationKey = string.Empty;
    try
    {
        // Each pass logs the inputs, picks the activation type for `eModel` and makes a new
        // candidate. The loop condition queries the open `qlmConn` once per candidate.
        do
        {
            LogEvent(qlmContext, QlmLicenseServerHostID.WEB_CREATE_SERVER_KEY, 1265, QlmEventType.Information, "CreateKey", string.Empty/*licenseKey*/,
                $"PublicKey={license.PublicKey} Version={license.Version} ExpiryDate={expiryDate} ExpiryDuration={expiryDuration} NumMultipleActivationsKeyLicenses={numMultipleActivationsKeyLicenses}");

            // The activation type depends on both the license model and the license version.
            activationType = license.GetActivationLicenseTypeFromLicenseModel(eModel, license.Version);
            activationKey = license.CreateLicenseKeyEx4(expiryDate, expiryDuration, numMultipleActivationsKeyLicenses, activationType, string.Empty/*keyInfo*/, features);
            if (string.IsNullOrEmpty(activationKey))
            {
                throw new Exception("Could not generate a valid key.");
            }
            LogEvent(qlmContext, QlmLicenseServerHostID.WEB_CREATE_SERVER_KEY, 1330, QlmEventType.Information, "CreateKey", string.Empty/*licenseKey*/, $"activationKey={activationKey}");
        } while (ActivationKeyExists(qlmConn, activationKey));
    }
    catch (Exception exc)
    {
        LogEvent(qlmContext, QlmLicenseServerHostID.WEB_CREATE_SERVER_KEY, 110, QlmEventType.Error, "CreateKey", string.Empty/*licenseKey*/, exc.ToString());
        throw exc;
    }
    return activationKey;
}

/// <summary>
/// Opens a new connection for one request. It returns null when the factory yields none or any step
/// throws; both cases are logged. Callers own the open connection and must close it.
/// </summary>
public static DbConnection GetConnection(QlmContext qlmContext)
{
    string connectionString = null;
    DbConnection qlmConn = null;
    try
    {
        // The factory is initialized for the engine first, then the SQL syntax is set from the
        // server property, with the configured setting passed as the second argument. Only after
        // that is the connection created.
        ZallaTra.ZallaTraFactory.Initialize(QlmWebService.QlmWebServiceHelper.DbEngine);
        connectionString = QlmWebService.QlmWebServiceHelper.GetConnectionString();
        ZallaTra.ZallaTraFactory.InitializeSyntax(GetServerProperty(qlmContext, QlmMetaData.ServerProperty.SqlSyntax, QlmWebService.Properties.Settings.Default.sqlSyntax));

        qlmConn = ZallaTra.ZallaTraFactory.CreateConnection(connectionString);
        if (qlmConn == null)
        {
            LogEvent(qlmContext, QlmLicenseServerHostID.WEB_CREATE_CONNECTION, 1205, QlmEventType.Error, QlmLicenseServerTask.WebCreateConnection, string.Empty, $"Could not create a connection to the database.");
        }
        else
        {
            // The connection is opened here, so callers can run commands at once.
            qlmConn.Open();
        }
    }
    catch (Exception exc)
    {
        LogEvent(qlmContext, QlmLicenseServerHostID.WEB_CREATE_CONNECTION, 1195, QlmEventType.Error, QlmLicenseServerTask.WebCreateConnection, string.Empty, exc.ToString());
    }
    return qlmConn;
}

/// <summary>
/// Reports whether any Activations row has this exact key. Only the first reader row is checked.
/// </summary>
internal static bool ActivationKeyExists(DbConnection qlmConn, string activationKey)
{
    // Single quotes are doubled for the SQL literal; for example, O'K becomes O''K. A null key
    // formats as an empty literal.
    var sql = string.Format("select ActivationID from Activations where ActivationKey='{0}'", activationKey?.Replace("'", "''"));
    var exists = false;
    try
    {
        var dbCmd = ZallaTra.ZallaTraFactory.CreateCommand(qlmConn);
        DbDataReader dr = null;
        dbCmd.CommandText = sql;
        dr = ZallaTra.ZallaTraFactory.ExecuteReader(dbCmd);

        if (dr.Read())
        {
            exists = true;
        }

        dr.Close();

    }
    catch { }
    // Any exception during the query falls to the empty catch and yields false. In that case the
    // loop in `CreateLicenseKey` ends on the current candidate.
    return exists;
}


/// <summary>
/// Get the dataset of the products that match the given features as string.
/// </summary>
public static int GetDataSetFromFeatures(QlmContext qlmContext, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet, out string result)
{
    // `k` is never changed, so the method returns 0 on every path. Callers read the outcome from
    // `result` and `dataSet`.
    var qlmConn = (DbConnection)null;
    var xml = new Brilanor.IsResult();
    var k = 0;
    var decryptedFeatures = string.Empty;
    try
    {
        xml.WriteStartElement("IsOp");
        dataSet = string.Empty;
        string errorMessage = string.Empty;
        EServerErrorCode eServerErrorCode = EServerErrorCode.None;
        // Decrypts `eFeatures` with the admin encryption key. On failure it writes the error and
        // returns, and the `finally` block still completes `result`.
        if (!ValidateRequest(qlmContext, eFeatures, GetAdminEncryptionKey(), "Get_DataSet_From_Features", ref decryptedFeatures, ref errorMessage, out eServerErrorCode))
        {
            xml.WriteError(errorMessage, (int)eServerErrorCode);
            return k;
        }

        qlmConn = GetConnection(qlmContext);
        var eMatchOption = QlmProduct.FeatureMatchOptions.MatchOne;
        try
        {
            // The operator is parsed case-insensitively. An unknown or null value throws, is
            // caught, and leaves `MatchOne`.
            eMatchOption = (QlmProduct.FeatureMatchOptions)Enum.Parse(typeof(QlmProduct.FeatureMatchOptions), featureOperator, true);
        }
        catch { }
        var p = new List<QlmField>();
        // The decrypted feature string is passed under the parameter name "FeatureMatchOption".
        p.Add(new QlmField("FeatureMatchOption", "", decryptedFeatures));
        
        if (!string.IsNullOrEmpty(licenseInfoXml))
        {
            var licenseInfo = new LicenseInfo();
            licenseInfo.LoadLicenseXml(licenseInfoXml, string.Empty);
            // A value of -1 means the field is absent from the license XML, so no filter on it is
            // sent.
            if (licenseInfo.ProductID != -1)
            {
                p.Add(new QlmField("ProductID", "Integer", licenseInfo.ProductID.ToString()));
            }
            if (licenseInfo.MajorVersion != -1)
            {
                p.Add(new QlmField("MajorVersion", "Integer", licenseInfo.MajorVersion.ToString()));
            }
            if (licenseInfo.MinorVersion != -1)
            {
                p.Add(new QlmField("MinorVersion", "Integer", licenseInfo.MinorVersion.ToString()));
            }
        }
        DataSet ds = null;
        // `MatchAllExclusive` uses `spGetProductFromFeatures` and `MatchAll` uses the inclusive
        // procedure. Any other option, including the default `MatchOne`, uses
        // `spoGetProductFromFeatures`.
        if (eMatchOption == QlmProduct.FeatureMatchOptions.MatchAllExclusive)
        {
            ds = QlmServerUtils.QlmDbUtils.ExecuteStoredProcedure(qlmContext, qlmConn, "spGetProductFromFeatures", p);
        }
        else if (eMatchOption == QlmProduct.FeatureMatchOptions.MatchAll)
        {
            ds = QlmServerUtils.QlmDbUtils.ExecuteStoredProcedure(qlmContext, qlmConn, "spoGetProductFromFeaturesInclusive", p);
        }
        else
        {
            ds = QlmServerUtils.QlmDbUtils.ExecuteStoredProcedure(qlmContext, qlmConn, "spoGetProductFromFeatures", p);
        }
        // On success only `dataSet` carries the data. The XML reply holds just the empty IsOp
        // element.
        dataSet = QlmLicenseServer.QlmLicenseService.DataSetToXml(qlmContext, ds);
    }
    catch (Exception exc)
    {
        var msg = $"decryptedFeatures={decryptedFeatures} exc={exc}";
        LogEvent(qlmContext, QlmLicenseServerHostID.WEB_GET_DATASET_FROM_FEATURES, 390, QlmEventType.Error, QlmLicenseServerTask.GetDataSetFromProductSP, string.Empty /*licKey--NA for this call*/, msg);
        xml.WriteError(exc, string.Format(GetResource("WS_GENERAL_ERROR_5")), 3000);
    }
    finally
    {
        if (qlmConn != null)
        {
            qlmConn.Close();
        }
        // Closing the element here puts it in every reply, whether the call succeeded, failed
        // validation or threw.
        xml.WriteFullEndElement();
        result = xml.GetResult();
    }
    return k;
}

/// <summary>
/// Get the dataset as string.
/// </summary>
public static int GetDataSet(QlmContext qlmContext, string eTable, string filter, ref string dataSet, out string result)
{
    // Passes -1 and two empty strings as the extra arguments of `GetDataSetEx`.
    return GetDataSetEx(qlmContext, eTable, filter, -1, string.Empty, string.Empty, ref dataSet, out result);
}

internal static int GetDataSetWithWriter(QlmContext qlmContext, string table, string filter, Brilanor.IsResult xml, ref string dataSet, out string result)
{
    // Reuses the caller's writer, so results are written into an element the caller has already
    // opened.
    return GetCountedDataSet(qlmContext, table, filter, -1, string.Empty, string.Empty, xml, ref dataSet, out result);
}

/// <summary>
/// Returns all log rows joined to the activation with the given key. It decrypts with the
/// communication key rather than the admin key.
/// </summary>
public static void GetActivationLog(QlmContext qlmContext, string eActivationKey, ref string dataSet, out string result)
{
    DbConnection qlmConn = null;
    dataSet = string.Empty;
    var xml = new Brilanor.IsResult();
    try
    {
        xml.WriteStartElement("IsOp");

        string decryptedActivationKey = string.Empty;
        string errorMessage = string.Empty;
        EServerErrorCode eServerErrorCode = EServerErrorCode.None;
        if (!ValidateRequest(qlmContext, eActivationKey, GetCommunicationEncryptionKey(), "Get_Activation_Log", ref decryptedActivationKey, ref errorMessage, out eServerErrorCode))
        {
            xml.WriteError(errorMessage, (int)eServerErrorCode);
            return;
        }

        // A request that decrypts to an empty key is rejected with code 208 before any connection
        // is opened.
        if (string.IsNullOrEmpty(decryptedActivationKey))
        {
            var msg = "ActivationKey is required.";
            LogEvent(qlmContext, QlmLicenseServerHostID.WEB_GET_ACTIVATION_LOG, 9520, QlmEventType.Error, "Get_Activation_Log", string.Empty /*licKey--NA for this call*/, msg);
            xml.WriteError(msg, 208);
            return;
        }

        // The literal "@@tag1@@" marker is removed before the key is used in the filter.
        decryptedActivationKey = decryptedActivationKey.Replace("@@tag1@@", "");
        qlmConn = GetConnection(qlmContext);
        // Quotes are doubled for the SQL literal, as in `ActivationKeyExists`.
        var filter = string.Format("ActivationKey='{0}'", decryptedActivationKey.Replace("'", "''"));
        var ds = QlmServerUtils.QlmDbUtils.GetDataSet(qlmContext, qlmConn, "Logs inner join Activations on Logs.ActivationID=Activations.ActivationID", filter, -1, string.Empty, string.Empty);
        int recordCount = 0;
        // The record count is logged only when a table came back. A null dataset still goes on to
        // conversion.
        if (ds != null && ds.Tables.Count > 0)
        {
            recordCount = ds.Tables[0].Rows.Count;
            string logMsg = $"Returned recordCount={recordCount}";
            LogEvent(qlmContext, QlmLicenseServerHostID.WEB_GET_ACTIVATION_LOG, 9525, QlmEventType.Verbose, "Get_Activation_Log", string.Empty /*licKey--NA for this call*/, logMsg);
        }
        // Whether dates are processed during conversion depends on the `processDateInGetDataSet`
        // setting.
        dataSet = ConvertDataSetToString(qlmContext, ds, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
        xml.WriteResult(string.Format(GetResource("WS_GET_ACTIVATION_LOG"), filter));
    }
    catch (Exception exc)
    {
        LogEvent(qlmContext, QlmLicenseServerHostID.WEB_GET_ACTIVATION_LOG, 9515, QlmEventType.Error, "Get_Activation_Log", string.Empty /*licKey--NA for this call*/, exc.ToString());
        xml.WriteError(exc, string.Format(GetResource("WS_GENERAL_ERROR_5")), 3000);
    }
    finally
    {
        // The connection may be null if validation failed before it was opened, or if
        // `GetConnection` failed.
        if (qlmConn != null)
        {
            qlmConn.Close();
        }
        xml.WriteFullEndElement();
        result = xml.GetResult();
    }
}
}
}
