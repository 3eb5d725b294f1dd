using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using ZallaTra;
using QlmLicenseLib;
using CalneLio;
using Brilanor;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService;
using QlmWebService.Model;

namespace QlmLicenseServer
{
    /// <summary>
    /// This class contains the core methods used for managing a QLM server through QLM web services.
    /// </summary>
    public partial class QlmLicenseService
    {

        // ************************************************************************

        #region Validation Methods

        /// <summary>
        /// Get the organizations from the database
        /// </summary>
        /// <param name="qlmContext">Server identification</param>
        /// <param name="eFilter">
        /// Encrypted command filter.</param>
        /// <param name="eDataSet">
        ///	Encrypted organizations serialized into a data set. The method returns an empty Dataset if no organizations are retrieved successfully.
        ///	</param>
        /// <param name="result">
        /// Encrypted result of the operation. The result is a string containing the Xml result of the method. The Xml result contains at least one element 'Result'.
        /// If an error occurs, the Xml result contains a second element 'Error'.
        /// </param>
        public static void GetOrganizations(QlmContext qlmContext, string eFilter, ref string eDataSet, out string result)
        {
            eDataSet = String.Empty;
            result = String.Empty;
            IsResult qlmResult = new IsResult();

            DbConnection cn = null;
            string filter = String.Empty;
            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string message = String.Empty;
                EServerErrorCode errorCode;
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetOrganizations", ref filter, ref message, out errorCode) == false)
                {
                    qlmResult.WriteError(message, (int)errorCode);
                    return;
                }

                cn = QlmLicenseServiceRest.GetConnection(qlmContext);
                string commandString;
                if (filter.Length > 0)
                {
                    commandString = String.Format("SELECT * FROM Organizations WHERE {0} ", filter);
                }
                else
                    commandString = "SELECT * FROM Organizations";

                DbCommand command = ZallaTraFactory.CreateCommand(cn);
                ZallaTraFactory.SetCommandText(command, commandString);

                DbDataAdapter da = ZallaTraFactory.CreateDataAdapter();
                ZallaTraFactory.SetSelectCommand(da, command);

                DataSet ds = new DataSet();
                try
                {
                    da.Fill(ds);
                }
                catch { throw; }
                string data = DataSetToXml(qlmContext, ds);

                if (QlmWebService.Properties.Settings.Default.encryptArgs == true)
                {
                    eDataSet = QlmApp.EncryptData(data, QlmLicenseServiceRest.GetAdminEncryptionKey(),
                        QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                }
                else
                {
                    eDataSet = data;
                }
            }
            catch (Exception x)
            {
                string message = String.Format(
                    QlmLicenseServiceRest.GetResource("Res_GetOrganizationsFailed"), filter);

                qlmResult.WriteError(x, message, 3000);

                LogEvent(qlmContext, "QlmLicenseService", 5550, QlmEventType.Error, "GetOrganizations", "",
                    message + Util.FormatExceptionMessage(x));
            }
            finally
            {
                if (cn != null)
                    ZallaTraFactory.CloseConnection(cn);

                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        /// <summary>
        /// Download the queries from the database.
        /// </summary>
        /// <param name="qlmContext">Server identification</param>
		/// <param name="eRequest">
		///	Encrypted request containing the command or the name of the command
		/// <codeBlock>
		/// <![CDATA[
		/// <IsRequest Type="SetAnalyticsEvent">
		///		<IsRequestParam Name="UniqueCoworkerID" Value="1234-5678-90"/>
		///		<IsRequestParam Name="EventID" Value="2"/>
		///		<IsRequestParam Name="EventValue" Value="ON_CLICK_QLM_FEATURE_CONSOLE"/>
		/// </IsRequest>
		/// 
		///	]]>
		/// </codeBlock>
		/// Parameters:
		/// <list type="bullet">
		///  <item> Command = [SetAnalyticsEvent | GetAnalyticsEvent |...]</item>
		///  </list>
		///  </param>
        /// <param name="eDataSet">
        ///	Encrypted queries serialized into a data set. The method returns an empty Dataset if no queries are retrieved successfully.
        ///	</param>
        /// <param name="result">
        /// Encrypted result of the operation. The result is a string containing the Xml result of the method. The Xml result contains at least one element 'Result'.
        /// If an error occurs, the Xml result contains a second element 'Error'.
        /// </param>
		public static void DownloadQueries(QlmContext qlmContext, string eRequest, ref string eDataSet, out string result)
		{
			DateTime lastQueriesUpdate = DateTime.MinValue;
			DownloadQueriesEx(qlmContext, eRequest, ref lastQueriesUpdate, ref eDataSet, out result);
		}

		/// <summary>
		/// Download the queries from the database.
		/// </summary>
		/// <param name="qlmContext">Server identification</param>
		/// <param name="eRequest">
		///	Encrypted request containing the command or the name of the command
		/// <codeBlock>
		/// <![CDATA[
		/// <IsRequest Type="SetAnalyticsEvent">
		///		<IsRequestParam Name="UniqueCoworkerID" Value="1234-5678-90"/>
		///		<IsRequestParam Name="EventID" Value="2"/>
		///		<IsRequestParam Name="EventValue" Value="ON_CLICK_QLM_FEATURE_CONSOLE"/>
		/// </IsRequest>
		/// 
		///	]]>
		/// </codeBlock>
		/// Parameters:
		/// <list type="bullet">
		///  <item> Command = [SetAnalyticsEvent | GetAnalyticsEvent |...]</item>
		///  </list>
		///  </param>
		/// <param name="lastQueriesUpdate">Date and time when the queries were last updated.</param>
		/// <param name="eDataSet">
		///	Encrypted queries serialized into a data set. The method returns an empty Dataset if no queries are retrieved successfully.
		///	</param>
		/// <param name="result">
		/// Encrypted result of the operation. The result is a string containing the Xml result of the method. The Xml result contains at least one element 'Result'.
		/// If an error occurs, the Xml result contains a second element 'Error'.
		/// </param>
		public static void DownloadQueriesEx(QlmContext qlmContext, string eRequest, ref DateTime lastQueriesUpdate, ref string eDataSet, out string result)
        {
            eDataSet = String.Empty;
            result = String.Empty;
            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string commandName = String.Empty;
                string message = String.Empty;
                EServerErrorCode errorCode;
				if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, QlmLicenseServiceRest.GetAdminEncryptionKey(), "SetAnalyticsEvent", ref commandName, ref message, out errorCode) == false)
                {
                    qlmResult.WriteError(message, (int)errorCode);
                    return;
                }

                QueriesDsTableAdapters.QueriesTableAdapter queriesTable = new QueriesDsTableAdapters.QueriesTableAdapter();
                queriesTable.Connection.ConnectionString = qlmContext.ConnectionString;

                QueriesDs.QueriesDataTable qTable = queriesTable.GetAllQueries();
                MemoryStream stream = new System.IO.MemoryStream();

                Encoding encoding = QlmConstants.GetSpecialEncoding(false);

                XmlTextWriter w = new XmlTextWriter(stream, encoding);
                qTable.WriteXml(w, XmlWriteMode.WriteSchema);
                w.Flush();

                eDataSet = encoding.GetString(stream.GetBuffer(), 0, (int)stream.Length);

                if (QlmWebService.Properties.Settings.Default.encryptArgs == true)
                {
                    eDataSet = QlmApp.EncryptData(eDataSet, QlmLicenseServiceRest.GetAdminEncryptionKey(),
                        QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                }

                DbInfoDs.DbInfoRow drDbInfo = QlmLicenseServiceRest.GetDbInfo(qlmContext);
                if (!drDbInfo.IsLastSearchesUpdateNull())
                    lastQueriesUpdate = drDbInfo.LastSearchesUpdate;

                qlmResult.WriteResult(QlmLicenseServiceRest.GetResource("Res_QueriesDownloaded"));
            }
            catch (Exception x)
            {
                LogEvent(qlmContext, "WebService.DownloadQueries", 5370, QlmEventType.Error, "SetAnalyticsEvent", "", Util.FormatExceptionMessage(x));
                qlmResult.WriteError(x, QlmLicenseServiceRest.GetResource("Res_DownloadQueriesError"),
                    3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        /// <summary>
        /// Get the Vendor ID of the user.
        /// </summary>
        /// <param name="qlmContext">Server identification</param>
        /// <param name="qlmUserAccountsMgr">User accounts manager</param>
        /// <param name="user">User name</param>
        /// <param name="result">
        /// Result containing at least one element 'Result'. If an error occurs, the Xml result contains a second element 'Error'.
        /// </param>
        public static void GetVendorID(QlmContext qlmContext, QlmUserAccountsMgr qlmUserAccountsMgr, string user, out string result)
        {
            string vendorID = String.Empty;

            LogEvent(qlmContext, "QlmLicenseService", 1640, QlmEventType.Information, "GetVendorID", "",
                "*** Start");

            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                vendorID = qlmUserAccountsMgr.GetVendorID(user);
        		
                qlmResult.WriteResult("Vendor ID retrieved: " + vendorID);
                qlmResult.WriteResultEx("vendorID", vendorID);
            }
            catch (Exception x)
            {
                LogEvent(qlmContext, "QlmLicenseService", 1645, QlmEventType.Error, "GetVendorID", "",
                    x.Message);

                qlmResult.WriteError(x,
                    QlmLicenseServiceRest.GetResource("Res_GetVendorIDError"), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        /// <summary>
        /// Get the value of a public server property.
        /// </summary>
        /// <param name="qlmContext">Server identification</param>
        /// <param name="eProperty">
        /// Encrypted Xml command. 
        ///	<codeBlock>
        ///	<![CDATA[
        /// <IsRequest Type="GetAnalyticsEvent">
        ///		<IsRequestParam Name="PropertyName" Value="HistoryDownloadLicenseAccessLog"/>
        /// </IsRequest>
        /// 
        ///	]]>
        ///	</codeBlock>
        /// </param>
        /// <param name="category">Category of property</param>
        /// <param name="value">Value of the property</param>
        /// <param name="result">
        /// Encrypted result of the operation. The result is a string containing the Xml result of the method. The Xml result contains at least one element 'Result'.
        /// If an error occurs, the Xml result contains a second element 'Error'.
        /// </param>
        public static void GetServerProperty(QlmContext qlmContext, string eProperty, string category, out string value, out string result)
        {
            value = String.Empty;

            LogEvent(qlmContext, "QlmLicenseService", 5095, QlmEventType.Information, "GetServerProperty", "",
                "*** Start");

            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string command = String.Empty;
                string message = String.Empty;
                EServerErrorCode errorCode;
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eProperty,
                    QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetServerProperty", ref command, ref message, out errorCode) == false)
                {
                    qlmResult.WriteError(message, (int)errorCode);
                    return;
                }

                ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter propertiesTable =
                    new ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                propertiesTable.Connection.ConnectionString = qlmContext.ConnectionString;

                ServerPropertiesDs.ServerPropertiesDataTable server = null;
                if (String.IsNullOrEmpty(category))
                {
                    server = propertiesTable.GetValue(command);
                }
                else
                {
                    server = propertiesTable.GetValueEx(command, category);
                }

                if (server != null && server.Rows.Count > 0)
                {
                    // Value of the row
                    ServerPropertiesDs.ServerPropertiesRow propertiesRow =
                        (ServerPropertiesDs.ServerPropertiesRow)server.Rows[0];

                    string propertyType = propertiesRow.PropertyType;

                    if (QlmServerPropertyMgr.IsNonRetrievablePasswordProperty(command, propertyType))
                    {
                        qlmResult.WriteError("Property cannot be retrieved.", 200);
                        return;
                    }

                    // Decrypt value if necessary
                    value = propertiesRow.PropertyValue;
                    if (QlmServerPropertyMgr.IsPasswordProperty(command, propertyType))
                    {
                        value = QlmServerPropertyMgr.DecryptProperty(
                            command,
                            propertyType,
                            value,
                            QlmWebService.Properties.Settings.Default.communicationEncryptionKey);
                    }
                }

                qlmResult.WriteResult(value);
            }
            catch (Exception x)
            {
                LogEvent(qlmContext, "QlmLicenseService", 5100, QlmEventType.Error, "GetServerProperty", "",
                    Util.FormatExceptionMessage(x));

                qlmResult.WriteError(x,
                    QlmLicenseServiceRest.GetResource("Res_GetServerPropertyFailed"), 3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        /// <summary>
        /// Download vendors
        /// </summary>
        /// <param name="qlmContext">Server identification</param>
		/// <param name="eRequest">
		///	Encrypted request containing the command or the name of the command
		/// <codeBlock>
		/// <![CDATA[
		/// <IsRequest Type="SetAnalyticsEvent">
		///		<IsRequestParam Name="UniqueCoworkerID" Value="1234-5678-90"/>
		///		<IsRequestParam Name="EventID" Value="2"/>
		///		<IsRequestParam Name="EventValue" Value="ON_CLICK_QLM_FEATURE_CONSOLE"/>
		/// </IsRequest>
		/// 
		///	]]>
		/// </codeBlock>
		/// Parameters:
		/// <list type="bullet">
		///  <item> Command = [SetAnalyticsEvent | GetAnalyticsEvent |...]</item>
		///  </list>
		///  </param>
		/// <param name="lastVendorUpdate">Date and time when the vendors were last downloaded.</param>
		/// <param name="eDataSet">Encrypted vendors dataset.</param>
        /// <param name="result">
        /// Encrypted result of the operation. The result is a string containing the Xml result of the method. The Xml result contains at least one element 'Result'.
        /// If an error occurs, the Xml result contains a second element 'Error'.
        /// </param>
        public static void DownloadVendors(QlmContext qlmContext, string eRequest, ref DateTime lastVendorUpdate, ref string eDataSet, out string result)
        {
            eDataSet = String.Empty;
            result = String.Empty;
            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string commandName = String.Empty;
                string message = String.Empty;
                EServerErrorCode errorCode;
				if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, QlmLicenseServiceRest.GetAdminEncryptionKey(), "VendorDownload", ref commandName, ref message, out errorCode) == false)
                {
                    qlmResult.WriteError(message, (int)errorCode);
                    return;
                }

                QlmVendorsMgr vendorsMgr = new QlmVendorsMgr(qlmContext);
                DataSet vendorsTable = vendorsMgr.DbGetAllVendors();

                if (vendorsTable != null)
                {
                    string data = DataSetToXml(qlmContext, vendorsTable);

                    if (QlmWebService.Properties.Settings.Default.encryptArgs == true)
                    {
                        eDataSet = QlmApp.EncryptData(data, QlmLicenseServiceRest.GetAdminEncryptionKey(),
                            QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                    }
                    else
                    {
                        eDataSet = data;
                    }
                }

                string databaseDate = String.Empty;
                string databaseVersion = String.Empty;
                DateTime lastReportDate = DateTime.MinValue;
                string logEntries = String.Empty;
                string certified = String.Empty;
                string serverVersion = String.Empty;
                string password = String.Empty;

                QlmLicenseServiceRest._GetServerInfoEx2(qlmContext, string.Empty, ref databaseDate, ref databaseVersion, ref lastReportDate, 
                    ref lastVendorUpdate, ref logEntries, 
                    ref serverVersion, ref certified, ref password);

                qlmResult.WriteResult(QlmLicenseServiceRest.GetResource("Res_VendorDownloaded"));
            }
            catch (Exception x)
            {
                LogEvent(qlmContext, "WebService.DownloadVendor", 347, QlmEventType.Error, "VendorDownload", "", Util.FormatExceptionMessage(x));

                qlmResult.WriteError(x, QlmLicenseServiceRest.GetResource("Res_DownloadVendorError"),
                    3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        /// <summary>
        /// Download e-commerce providers.
        /// </summary>
        /// <param name="qlmContext">Server identification</param>
        /// <param name="eRequest">
        ///	Encrypted request containing the command or the name of the command
        /// <codeBlock>
        /// <![CDATA[
        /// <IsRequest Type="AnalyticsDownloadQueries">
        ///		<IsRequestParam Name="UniqueCoworkerID" Value="1234-5678-90"/>
        ///		<IsRequestParam Name="IsRequestParams" Value="Version=15.0.0.0"/>
        /// </IsRequest>
        /// 
        ///	]]>
        /// </codeBlock>
        /// Parameters:
        /// <list type="bullet">
        ///  <item> Command = [AnalyticsDownloadQueries | AnalyticsGetQuery |...]</item>
        ///  <item> The version number is the version number of the console software.</item>
        ///  </list>
        ///  </param>
        /// <param name="eProvidersXml">Encrypted xml containing provider information.</param>
        /// <param name="result">
        /// Encrypted result of the operation. The result is a string containing the Xml result of the method. The Xml result contains at least one element 'Result'.
        /// If an error occurs, the Xml result contains a second element 'Error'.
        /// </param>
        public static void DownloadECommerceProviders(QlmContext qlmContext, string eRequest, ref string eProvidersXml, out string result)
        {
            eProvidersXml = String.Empty;
            result = String.Empty;
            IsResult qlmResult = new IsResult();

            try
            {
                qlmResult.WriteStartElement("ZenvoTor");

                string command = String.Empty;
                string message = String.Empty;
                EServerErrorCode errorCode;
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eRequest, 
                    QlmLicenseServiceRest.GetAdminEncryptionKey(), "DownloadECommerceProviders", ref command, ref message, out errorCode) == false)
                {
                    qlmResult.WriteError(message, (int)errorCode);
                    return;
                }

                StringBuilder sb = new StringBuilder();

                QlmProvidersMgr providersMgr = new QlmProvidersMgr(QlmLicenseServiceRest.GetConnectionString());

                providersMgr.InitializeCommerceProviders(true, ref sb);
                
                LogEvent(qlmContext, "WebService.DownloadECommerceProviders", 701, QlmEventType.Information, 
                    "DownloadECommerceProviders", "",
                    sb.ToString());

                string xml = providersMgr.SaveToXml();

                if (QlmWebService.Properties.Settings.Default.encryptArgs == true)
                {
                    eProvidersXml = QlmApp.EncryptData(xml, QlmLicenseServiceRest.GetAdminEncryptionKey(),
                        QlmLicenseServiceRest.GetUseNewEncryption(qlmContext));
                }
                else
                {
                    eProvidersXml = xml;
                }

                qlmResult.WriteResult(QlmLicenseServiceRest.GetResource("Res_ProvidersDownloaded"));
            }
            catch (Exception x)
            {
                LogEvent(qlmContext, "WebService.DownloadECommerceProviders", 700, 
                    QlmEventType.Error, "DownloadECommerceProviders", "", Util.FormatExceptionMessage(x));
                qlmResult.WriteError(x, QlmLicenseServiceRest.GetResource("Res_DownloadECommerceProvidersError"),
                    3000);
            }
            finally
            {
                qlmResult.WriteFullEndElement();
                result = qlmResult.ToString();
            }
        }

        #endregion
    }
}
