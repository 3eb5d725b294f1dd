/*
 * Reads, backs up and uploads database tables, and queries server and activation details, through
 * a license web service. Most public methods show the nag dialog, run the debugger check, and
 * encrypt their key argument with wsUtils. Then they either call an overload on the newer server
 * path (when UseNetCoreServer returns true) or build a SOAP client with CreateConfiguredService
 * and block on its async call with .Result. Because .Result wraps faults in AggregateException,
 * several methods retry an older operation when the HRESULT equals COR_E_EXCEPTION. WebException
 * failures become response text through ConstructErrorResponse, and ParseResults judges server
 * replies. Uploads may split large archives into batches, and batched downloads page through a
 * table by primary key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using QLM.Internal;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region IQlmLicense methods

		/// <summary>
		/// Fetches up to maxRecords rows of a table as compressed bytes, returning the server's
		/// reply text in response. Every path starts with compressedDataSet null and response
		/// empty, so a failure that is not turned into an error response leaves both that way.
		/// </summary>
		public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
		{
			response = string.Empty;
			this.DisplayNagDialog();

			this.CheckLicenseFromDebugger(webServiceUrl);
			compressedDataSet = null;
			try
			{
				if (!string.IsNullOrEmpty(filter))
				{
					// A non-empty filter that does not already begin with "where" or "order" gets
					// " where " put in front. The test ignores case and leading spaces. For
					// example, "ID > 5" becomes " where ID > 5", while "Order By ID" is sent
					// unchanged.
					if (!filter.ToLower().TrimStart().StartsWith("where") && !filter.ToLower().TrimStart().StartsWith("order"))
					{
						filter = " where " + filter;
					}
				}
				// Only the table name is encrypted with the admin key; the filter is sent as plain
				// text.
				string encryptedTable = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetCompressedDataSetEx(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, maxRecords, out compressedDataSet);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					// compressedDataSet is still null here; it fills the request slot that the
					// generated request type has for the output.
					var request = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);
					try
					{
						// .Result blocks until the SOAP call ends and wraps any failure in
						// AggregateException, which is why the catch below inspects an HRESULT.
						var tran_result = ws.GetCompressedDataSetExAsync(request).Result;
						response = tran_result.result;
						compressedDataSet = tran_result.compressedDataSet;
					}
					catch (AggregateException ae)
					{
						const int COR_E_EXCEPTION = unchecked((int)0x80131500);
						int hr = Marshal.GetHRForException(ae);
						// On COR_E_EXCEPTION the same query is retried through
						// GetCompressedDataSet, whose request has no maxRecords, so no row limit
						// is passed on this path. Any other AggregateException ends here with
						// response empty and compressedDataSet null.
						if (hr == COR_E_EXCEPTION)
						{
							var request2 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
							var ws_result = ws.GetCompressedDataSetAsync(request2).Result;
							response = ws_result.result;
							compressedDataSet = ws_result.compressedDataSet;
						}
					}
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
			}
		}

		/// <summary>
		/// Same flow as GetCompressedDataSetEx2, but it calls the GetTableDataForBackup operation
		/// on both server paths.
		/// </summary>
		public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
		{
			response = string.Empty;
			this.DisplayNagDialog();

			this.CheckLicenseFromDebugger(webServiceUrl);
			compressedDataSet = null;
			try
			{
				if (!string.IsNullOrEmpty(filter))
				{
					if (!filter.ToLower().TrimStart().StartsWith("where") && !filter.ToLower().TrimStart().StartsWith("order"))
					{
						filter = " where " + filter;
					}
				}
				string encryptedTable = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetTableDataForBackup(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, maxRecords, out compressedDataSet);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);
					try
					{
						var tran_result = ws.GetTableDataForBackupAsync(request).Result;
						response = tran_result.result;
						compressedDataSet = tran_result.compressedDataSet;
					}
					catch (AggregateException ae)
					{
						const int COR_E_EXCEPTION = unchecked((int)0x80131500);
						int hr = Marshal.GetHRForException(ae);
						if (hr == COR_E_EXCEPTION)
						{
							// The fallback uses GetCompressedDataSet, the same older operation as
							// GetCompressedDataSetEx2, again without maxRecords.
							var request2 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
							var ws_result = ws.GetCompressedDataSetAsync(request2).Result;
							response = ws_result.result;
							compressedDataSet = ws_result.compressedDataSet;
						}
					}
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
			}
		}

		public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;
			this.DisplayNagDialog();

			this.CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// The activation key is encrypted with the admin key, as for the other
				// administrative calls in this file.
				string encryptedKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.CancelMaintenancePlanRequest(GetWebServiceUrl(webServiceUrl), encryptedKey);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var ws_result = ws.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
			}
			return true;
		}

		/// <summary>
		/// Sets a field, named by fieldName and matched by fieldValue, to enabled or disabled on
		/// the server. The return value is ParseResults' verdict on the response text, which may be
		/// a connection error built below. The parsed LicenseInfo and message are discarded.
		/// </summary>
		public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
		{
			response = string.Empty;
			this.DisplayNagDialog();

			this.CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// Use admin key to encrypt value
				string encryptedValue = wsUtils.BuildEncryptedArgs(fieldValue, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.EnableGenericRequest(GetWebServiceUrl(webServiceUrl), fieldName, encryptedValue, enable);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = ws.EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, encryptedValue, enable).Result.result;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
			}

			ILicenseInfo licInfo = new LicenseInfo();
			string message = string.Empty;
			return ParseResults(response, ref licInfo, ref message);
		}

		/// <summary>
		/// Fetches the activation log for a key into dataSet. The incoming value of dataSet is sent
		/// with the request, and the server's value replaces it.
		/// </summary>
		public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
		{
			response = string.Empty;
			this.DisplayNagDialog();

			this.CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				// Unlike the administrative calls, this one encrypts with the communication key.
				string encryptedKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetActivationLog(GetWebServiceUrl(webServiceUrl), encryptedKey, ref dataSet);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, encryptedKey, dataSet);
					var ws_result = ws.GetActivationLogAsync(request).Result;
					response = ws_result.result;
					dataSet = ws_result.dataSet;
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
			}
		}

		/// <summary>
		/// Returns the systems activated with a key, or null when the call fails, ParseResults
		/// rejects the reply, or the dataset string comes back empty. message carries either
		/// ParseResults' message or the connection error text.
		/// </summary>
		public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
		{
			string response = string.Empty;
			string strDataSet = string.Empty;
			message = string.Empty;

			List<ILicenseInfo> lstLicInfo = null;
			this.DisplayNagDialog();

			this.CheckLicenseFromDebugger(webServiceUrl);

			try
			{
				string encryptedKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetActivatedSystems(GetWebServiceUrl(webServiceUrl), encryptedKey, ref strDataSet);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					var request = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, encryptedKey, strDataSet);
					var ws_result = ws.GetActivatedSystemsAsync(request).Result;
					response = ws_result.result;
					strDataSet = ws_result.dataSet;
				}

				ILicenseInfo li = new LicenseInfo();
				if (ParseResults(response, ref li, ref message))
				{
					if (!string.IsNullOrEmpty(strDataSet))
					{
						string xmlSchema;
						// The XML schema produced alongside the list is not used here.
						lstLicInfo = LicenseInfo.LoadLicenseInfoListFromDataset(strDataSet, out xmlSchema);
					}
				}
			}
			catch (WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
				message = response;
			}
			return lstLicInfo != null ? lstLicInfo.ToArray() : null;
		}

		public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out System.DateTime productLastUpdate, out System.DateTime affiliatesLastUpdate)
		{
			// Thin wrapper over GetServerInfoEx2 that discards the extra outputs and passes its
			// result through.
			if (this.GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out var dateLastCustomersUpdate, out var dateLastOrganizationsUpdate, out var dateLastEmailTemplatesUpdate))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads four server fields through the older GetServerInfoEx operation. Every exception is
		/// caught, so a false result with MinValue dates and empty strings covers any failure.
		/// </summary>
		private bool TryGetServerInfo(string web_service_url, out string qlmVersion, out string productVersion, out System.DateTime productLastUpdate, out System.DateTime affiliatesLastUpdate)
		{
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			bool success = false;
			try
			{
				this.DisplayNagDialog();

				this.CheckLicenseFromDebugger(web_service_url);

				try
				{
					if (this.UseNetCoreServer(web_service_url))
					{
						// success is set once the overload returns without throwing.
						var tran_result = this.GetServerInfoEx(GetWebServiceUrl(web_service_url), ref qlmVersion, ref productVersion, ref productLastUpdate, ref affiliatesLastUpdate);
						success = true;
					}
					else
					{
						var ws = this.CreateConfiguredService(web_service_url, GUID, enableSoapExtension);
						var request = new QlmAspService.GetServerInfoExRequest(QlmWebServiceUtils.soapExtension, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
						var tran_result = ws.GetServerInfoExAsync(request).Result;
						qlmVersion = tran_result.dbVersion;
						productVersion = tran_result.productVersion;
						productLastUpdate = tran_result.dateLastProductUpdate;
						affiliatesLastUpdate = tran_result.dateLastAffiliatesUpdate;
						success = true;
					}
				}
				catch (WebException)
				{
				}
			}
			catch
			{
			}
			return success;
		}

		/// <summary>
		/// Delegates to GetServerInfoEx2 and drops the customer, organization and email-template
		/// dates. The defaults set first are overwritten by that call's out arguments.
		/// </summary>
		public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out System.DateTime productLastUpdate, out System.DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
		{
			System.DateTime dateLastCustomersUpdate = DateTime.MinValue;
			System.DateTime dateLastOrganizationsUpdate = DateTime.MinValue;
			System.DateTime dateLastEmailTemplatesUpdate = DateTime.MinValue;

			portalLicenseKeys = string.Empty;
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			webServiceVersion = string.Empty;
			portalLicenseKeys = string.Empty;
			portalLicenseKey = string.Empty;
			return this.GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
		}

		/// <summary>
		/// Fills every output with string.Empty or DateTime.MinValue first, so callers see those
		/// defaults when the call fails. The outer catch swallows any exception and false is
		/// returned.
		/// </summary>
		public bool GetServerInfoEx2(string webServiceUrl, out string qlmVersion, out string productVersion, out System.DateTime productLastUpdate, out System.DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out System.DateTime dateLastCustomersUpdate, out System.DateTime dateLastOrganizationsUpdate, out System.DateTime dateLastEmailTemplatesUpdate)
		{
			bool success = false;
			qlmVersion = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			affiliatesLastUpdate = DateTime.MinValue;
			serverLicenseKey = string.Empty;
			portalLicenseKey = string.Empty;
			portalLicenseKeys = string.Empty;
			webServiceVersion = string.Empty;
			dateLastCustomersUpdate = DateTime.MinValue;
			dateLastOrganizationsUpdate = DateTime.MinValue;
			dateLastEmailTemplatesUpdate = DateTime.MinValue;

			try
			{
				this.DisplayNagDialog();

				this.CheckLicenseFromDebugger(webServiceUrl);

				try
				{
					var lc = new QLM.Internal.LicenseCheck();

					// The activation key sent comes from a fresh LicenseCheck and is encrypted
					// with the admin key.
					string encryptedKey = wsUtils.BuildEncryptedArgs(lc.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
					if (UseNetCoreServer(webServiceUrl))
					{
						// The newer path goes through the public GetServerInfoEx5 below. success
						// is set only when that returns a DbInfo, and only this path fills the
						// three extra dates.
						var dbinfo = GetServerInfoEx5(GetWebServiceUrl(webServiceUrl));

						if (dbinfo != null)
						{
							qlmVersion = dbinfo.DbVersion;
							productVersion = dbinfo.ProductVersion;
							productLastUpdate = dbinfo.LastProductUpdate;
							affiliatesLastUpdate = dbinfo.LastAffiliatesUpdate;
							serverLicenseKey = dbinfo.LicenseKey;
							portalLicenseKey = dbinfo.PortalLicenseKey;
							webServiceVersion = dbinfo.WebServiceVersion;
							portalLicenseKeys = dbinfo.PortalLicenseKeys;
							dateLastCustomersUpdate = dbinfo.LastCustomersUpdate;
							dateLastOrganizationsUpdate = dbinfo.LastOrganizationsUpdate;
							dateLastEmailTemplatesUpdate = dbinfo.LastEmailTemplatesUpdate;
							success = true;
						}
					}
					else
					{
						var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

						try
						{
							// GetServerInfoEx3 is tried first because it also returns
							// portalLicenseKeys.
							var request = new QlmAspService.GetServerInfoEx3Request(QlmWebServiceUtils.soapExtension, encryptedKey, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys);
							var tran_result = ws.GetServerInfoEx3Async(request).Result;
							qlmVersion = tran_result.dbVersion;
							productVersion = tran_result.productVersion;
							productLastUpdate = tran_result.dateLastProductUpdate;
							affiliatesLastUpdate = tran_result.dateLastAffiliatesUpdate;
							serverLicenseKey = tran_result.serverLicenseKey;
							portalLicenseKey = tran_result.portalLicenseKey;
							portalLicenseKeys = tran_result.portalLicenseKeys;
							webServiceVersion = tran_result.webServiceVersion;
						}
						catch (AggregateException ae)
						{
							const int COR_E_EXCEPTION = unchecked((int)0x80131500);
							int hr = Marshal.GetHRForException(ae);
							if (hr == COR_E_EXCEPTION)
							{
								// The fallback GetServerInfoEx2 operation has no
								// portalLicenseKeys, so that output stays empty on this path.
								var request2 = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, encryptedKey, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);

								var tran_result = ws.GetServerInfoEx2Async(request2).Result;
								qlmVersion = tran_result.dbVersion;
								productVersion = tran_result.productVersion;
								productLastUpdate = tran_result.dateLastProductUpdate;
								affiliatesLastUpdate = tran_result.dateLastAffiliatesUpdate;
								serverLicenseKey = tran_result.serverLicenseKey;
								portalLicenseKey = tran_result.portalLicenseKey;
								webServiceVersion = tran_result.webServiceVersion;
							}
						}
						success = true;
					}
				}
				catch (WebException)
				{
				}
			}
			catch
			{
			}
			return success;
		}

		/// <summary>
		/// Returns server details as a DbInfo parsed from the XML the server sends, or null on
		/// failure; any exception is swallowed. GetServerInfoEx2 calls this method on the newer
		/// path, and this method calls back into GetServerInfoEx2 only on the SOAP path. That SOAP
		/// branch of GetServerInfoEx2 does not call back here, so the two cannot loop.
		/// </summary>
		public DbInfo GetServerInfoEx5(string webServiceUrl)
		{
			DbInfo li = null;
			string info = string.Empty;
			try
			{
				this.DisplayNagDialog();

				this.CheckLicenseFromDebugger(webServiceUrl);

				try
				{
					var lc = new QLM.Internal.LicenseCheck();

					string encryptedKey = wsUtils.BuildEncryptedArgs(lc.ActivationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
					if (UseNetCoreServer(webServiceUrl))
					{
						// The overload fills info by reference with the server XML.
						this.GetServerInfoEx5(GetWebServiceUrl(webServiceUrl), encryptedKey, ref info);
					}
					else
					{
						var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

						try
						{
							var request = new QlmAspService.GetServerInfoEx5Request(QlmWebServiceUtils.soapExtension, encryptedKey, info);

							var tran_result = ws.GetServerInfoEx5Async(request).Result;
							info = tran_result.serverInfoXml;
						}
						catch (AggregateException ae)
						{
							const int COR_E_EXCEPTION = unchecked((int)0x80131500);
							int hr = Marshal.GetHRForException(ae);
							if (hr == COR_E_EXCEPTION)
							{
								li = new DbInfo();
								// Passing li's members as out arguments requires them to be fields
								// rather than properties. The older call fills the DbInfo
								// directly.
								GetServerInfoEx2(webServiceUrl, out li.DbVersion, out li.ProductVersion, out li.LastProductUpdate, out li.LastAffiliatesUpdate, out li.LicenseKey, out li.PortalLicenseKey, out li.WebServiceVersion, out li.PortalLicenseKeys, out li.LastCustomersUpdate, out li.LastOrganizationsUpdate, out li.LastEmailTemplatesUpdate);
							}
						}
					}
				}
				catch (WebException)
				{
				}
				// In the fallback case info is still empty, so the DbInfo filled above is kept.
				// Otherwise a new one is built from the XML.
				if (!string.IsNullOrEmpty(info))
				{
					li = new DbInfo();
					li.InitFromXml(info);
				}
			}
			catch
			{
			}
			return li;
		}

		/// <summary>
		/// Uploads a dataset file into a table. A missing or empty file throws before any network
		/// call. A .gz or .zip file up to the cutoff is sent whole. Larger archives are
		/// decompressed to XML, split into batches of batchSize "Table" elements, and sent one
		/// batch at a time. Any other file is sent as a single batch through the same loop.
		/// </summary>
		public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
		{
			bool res = false;
			errorMessage = string.Empty;

			if (!File.Exists(dataSetFile))
			{
				throw new System.Exception(string.Format("The file {0} does not exist.", dataSetFile));
			}

			FileInfo fileinfo = new FileInfo(dataSetFile);
			if (fileinfo.Length == 0)
			{
				throw new System.Exception(string.Format("The file {0} is empty.", dataSetFile));
			}

			bool unCompress = false;

			bool needBatching = false;

			byte[] compressedDataSet = null;

			// The cutoff is 1024 × 1024 = 1,048,576 bytes. An archive of exactly that size is sent
			// whole, and one byte more switches to batching.
			int BIG_GZ_FILE_CUTOFF = 1024 * 1024;

			try
			{
				var ext = Path.GetExtension(dataSetFile).ToLower();
				if (ext == ".gz" || ext == ".zip")
				{
					var fi = new FileInfo(dataSetFile);
					if (fi.Length > BIG_GZ_FILE_CUTOFF)
					{
						needBatching = true;
					}
					else
					{
						unCompress = true;
						compressedDataSet = File.ReadAllBytes(dataSetFile);
					}
				}

				if (unCompress)
				{
					string encryptedTable = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

					string response;

					if (UseNetCoreServer(webServiceUrl))
					{
						// The whole archive goes out with the flag false, the value that the first
						// batch also sends in the loop below.
						response = this.UpdateDataSetEx(GetWebServiceUrl(webServiceUrl), encryptedTable, compressedDataSet, false);
					}
					else
					{
						var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

						response = ws.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable, compressedDataSet, false).Result.result;
					}

					ILicenseInfo li = new LicenseInfo();
					string message = string.Empty;
					bool success = ParseResults(response, ref li, ref message);

					if (success)
					{
						res = true;
					}
					else
					{
						errorMessage += message;
						res = false;
					}
				}
				else
				{
					List<string> lstXmlFiles = null;

					bool deleteXmlFiles = false;

					if (needBatching)
					{
						// The decompressed XML goes beside the archive with the extension changed,
						// so "data.gz" becomes "data.xml".
						string xmlFile = Path.ChangeExtension(dataSetFile, ".xml");
						// needBatching is set only for .gz and .zip files, so this test always
						// holds here.
						if (ext == ".gz" || ext == ".zip")
						{
							DecompressFile(dataSetFile, xmlFile);
						}

						try
						{
							lstXmlFiles = IsXmlArgument.SplitXmlFile(xmlFile, "Table", batchSize, ref errorMessage);
						}
						finally
						{
						// The decompressed XML is removed whether the split succeeded or threw.
						// Only the split batch files remain to be sent.
						if (ext == ".gz" || ext == ".zip")
						{
							try
							{
								File.Delete(xmlFile);
							}
							catch { }
						}
						}
						deleteXmlFiles = true;
					}
					else
					{
						lstXmlFiles = new List<string>();

						lstXmlFiles.Add(dataSetFile);
					}

					// When splitting produced no batches, the method returns true without
					// contacting the server.
					if (lstXmlFiles.Count == 0)
					{
						return true;
					}

					// The first batch is sent with false. After the first success the flag becomes
					// true, so every later batch carries true.
					bool initialRequest = false;
					try
					{
					foreach (string xmlFile in lstXmlFiles)
					{

						XmlDocument tmpDoc = new XmlDocument();
						// With no resolver, LoadXml does not fetch external DTDs or entities.
						tmpDoc.XmlResolver = null;
						string originalXml = File.ReadAllText(xmlFile);
						string xml = SanitizeXmlArgument(originalXml);

						// Invalid XML throws an XmlException. This method catches only
						// WebException and AggregateException, so that exception reaches the
						// caller after the finally below runs.
						tmpDoc.LoadXml(xml);

						string encryptedTable = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
						// The sanitized document is serialized again and compressed before
						// sending.
						byte[] bytes = CompressString(tmpDoc.InnerXml);
						string response = string.Empty;

						if (UseNetCoreServer(webServiceUrl))
						{
							response = this.UpdateDataSetEx(GetWebServiceUrl(webServiceUrl), encryptedTable, bytes, initialRequest);
						}
						else
						{
							var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);

							response = ws.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable, bytes, initialRequest).Result.result;
						}

						ILicenseInfo li = new LicenseInfo();
						string message = string.Empty;

						bool success = ParseResults(response, ref li, ref message);

						if (success)
						{
							initialRequest = true;

							res = true;
						}
						else
						{
							// The first failed batch stops the upload. Earlier batches stay sent.
							errorMessage += message;
							return false;
						}

						// Each batch file is deleted as soon as it has been sent. The finally
						// block below removes any files left by an early return or an exception.
						if (deleteXmlFiles)
						{
							try
							{
								File.Delete(xmlFile);
							}
							catch { }
						}
					}
					}
					finally
					{
						if (deleteXmlFiles)
						{
							// For a plain XML file, deleteXmlFiles is false, so the caller's own
							// file is never deleted.
							foreach (string remainingFile in lstXmlFiles)
							{
								try { File.Delete(remainingFile); } catch { }
							}
						}
					}
				}
			}
			catch (WebException ex)
			{
				errorMessage += Resources.connexError + ex.Message;
				res = false;
			}
			catch (AggregateException ae)
			{
				const int COR_E_EXCEPTION = unchecked((int)0x80131500);
				int hr = Marshal.GetHRForException(ae);
				// On COR_E_EXCEPTION from a SOAP call, the whole original file is sent again
				// through UploadDataSetFile and the older UpdateDataSet operation. The outcome is
				// then judged by ParseResults on that reply.
				if (hr == COR_E_EXCEPTION)
				{
					string response;
					this.UploadDataSetFile(webServiceUrl, dataSetFile, table, out response);
					ILicenseInfo li = new LicenseInfo();
					string message = string.Empty;
					bool success = ParseResults(response, ref li, ref message);

					if (success)
					{
						res = true;
					}
					else
					{
						errorMessage += message;
						res = false;
					}
				}
			}
			return res;
		}
		#endregion

		/// <summary>
		/// Downloads a table in batches ordered by primaryKey and returns the merged rows as XML.
		/// Example with batchSize 100 and keys 1 to 250: the first filter is "ID &lt;= 250" and its
		/// last key is 100. The next filter is "ID &gt; 100 And ID &lt;= 250", ending at key 200.
		/// The third, "ID &gt; 200 And ID &lt;= 250", returns 50 rows, and because 50 is below 100
		/// the loop stops.
		/// </summary>
		public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;

			dataSet = string.Empty;

			DataSet ds = null;

			long lastIdInfile = 0;
			// GetLastRecordId returns -1 when the lookup fails or the table is empty. The filter
			// then becomes "<= -1".
			long lastIdInTable = this.GetLastRecordId(webServiceUrl, tableName, primaryKey);

			int currentBatchSize = batchSize;
			bool getLastIdFailed = false;

			string response = string.Empty;
			try
			{
				do
				{
					// The caller's query is joined to the key range with " and ", so it must be a
					// bare condition.
					string filter = query;
					if (!string.IsNullOrEmpty(filter))
					{
						filter += " and ";
					}

					if (lastIdInfile == 0)
					{
						filter += string.Format(" {0} <= {1} Order By {0}", primaryKey, lastIdInTable);
					}
					else
					{
						filter += string.Format(" {0} > {1} And {0} <= {2} Order By {0}", primaryKey, lastIdInfile, lastIdInTable);
						// The lower bound is cleared once it has been used, so a batch that
						// returns no rows leaves it at 0 and ends the loop.
						lastIdInfile = 0;
					}
					getLastIdFailed = false;

					// This overload takes the plain table name and fills dataSet by reference.
					// Each iteration overwrites dataSet with the latest raw batch.
					this.GetCompressedDataSetEx(webServiceUrl, tableName, filter, currentBatchSize, ref dataSet, out response);
					ILicenseInfo li = new LicenseInfo();

					result = ParseResults(response, ref li, ref errorMessage);
					if (result)
					{
						DataSet temp_ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

						{
							if (temp_ds != null)
							{
								if (temp_ds.Tables.Count > 0)
								{
									DataTable dtResults = temp_ds.Tables[0];
									if (dtResults != null && dtResults.Rows.Count > 0)
									{
										int rowsReturned = temp_ds.Tables[0].Rows.Count;

										// A batch size of -1 appears only after a key conversion
										// failure. In that case the last key is not read, and the
										// loop ends after this batch.
										if (currentBatchSize != -1)
										{
											int last_result = rowsReturned - 1;
											object value = temp_ds.Tables[0].Rows[last_result][primaryKey];
											if (value != null)
											{
												//sometimes the id is of type Int32

												try
												{
													// The key may come back as Int32, Int64 or Decimal. A
													// value that does not convert fails, and the batch is
													// re-requested with batch size -1.
													if (value.GetType().Name == "Int32")
													{
														// An Int32 key is unboxed directly as int and
														// widened. Other types go through Convert.ToInt64,
														// which accepts Int64 and Decimal values.
														lastIdInfile = (int)value;
													}
													else
													{
														lastIdInfile = Convert.ToInt64(value);
													}
												}
												catch (Exception)
												{
													// The loop repeats with maxRecords -1. Because the
													// lower bound was already cleared, the retry filter
													// is the unbounded "<= lastIdInTable" range.
													currentBatchSize = -1;
													getLastIdFailed = true;
													continue;
												}
											}
										}

										// This compares against the original batchSize, not
										// currentBatchSize. A short batch sets the bound to -1,
										// which ends the loop.
										if (rowsReturned < batchSize)
										{
											lastIdInfile = -1;
										}

										// The first non-empty batch becomes the accumulator, and
										// later batches are merged into it with DataSet.Merge.
										if (ds == null)
										{
											ds = temp_ds;
										}
										else
										{
											ds.Merge(temp_ds);
										}
									}
								}
							}
						}
					}
				}
				while (lastIdInfile > 0 || getLastIdFailed);

				if (ds != null)
				{
					// When no batch returned rows, ds stays null and dataSet keeps the last raw
					// reply.
					dataSet = SerializeDataSet(ds);
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and appended to errorMessage, and the method returns
				// false.
				LogEvent(1, 615, THIS_MODULE, ex.Message);
				errorMessage += ex.Message;
				result = false;
			}
			
			return result;
		}

		/// <summary>
		/// Serializes the DataSet with XmlSerializer into memory and decodes the bytes as UTF-8.
		/// Any failure returns an empty string.
		/// </summary>
		private static string SerializeDataSet(DataSet ds)
		{
			try
			{
				using (var memoryStream = new MemoryStream())
				{
					using (TextWriter streamWriter = new StreamWriter(memoryStream))
					{
						var xmlSerializer = new XmlSerializer(typeof(DataSet));
						xmlSerializer.Serialize(streamWriter, ds);

						string utf8 = Encoding.UTF8.GetString(memoryStream.ToArray());
						return utf8;
					}
				}
			}
			catch(Exception)
			{
			}
			return string.Empty;
		}

		private long GetLastRecordId(string webServiceUrl, string tableName, string primaryKey)
		{
			long lastInTable = -1;
			string filter = string.Empty;

			try
			{
				// With the starting value -1, the filter is " ID > -1  Order By ID DESC". Asking
				// for one record therefore returns the row with the highest key.
				filter = string.Format(" {0} > {1}  Order By {0} DESC", primaryKey, lastInTable);

				string dataset = string.Empty;
				string response;
				GetCompressedDataSetEx(webServiceUrl, tableName, filter, 1, ref dataset, out response);
				ILicenseInfo li = new LicenseInfo();
				string errorMessage = string.Empty;

				if (ParseResults(response, ref li, ref errorMessage))
				{
					DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);
					{
						if (ds != null)
						{
							if (ds.Tables.Count > 0)
							{
								DataTable dt = ds.Tables[0];
								if (dt != null && dt.Rows.Count > 0)
								{
									// The key is converted to long. The method returns -1 when no
									// row comes back, ParseResults rejects the reply, or an
									// exception is logged.
									lastInTable = Convert.ToInt64(ds.Tables[0].Rows[0][primaryKey]);
								}
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				var logMsg = string.Format("Exception getting last id from the server. Filter: {0}. Exception: {1}", filter, ex.Message);
				LogEvent(1, 610, THIS_MODULE, logMsg);
			}
			return lastInTable;
		}

		/// <summary>
		/// Sends a whole dataset file through the older UpdateDataSet operation, and callers read
		/// the outcome from response. A .gz or .zip file is sent as its raw bytes; any other file
		/// is read as UTF-8 text and compressed first. A missing file throws before anything is
		/// sent.
		/// </summary>
		private bool UploadDataSetFile(string webServiceUrl, string dataSetFile, string table, out string response)
		{
			byte[] compressedDataSet = null;

			response = string.Empty;

			if (!File.Exists(dataSetFile))
			{
				throw new System.Exception(string.Format("The file {0} does not exist.", dataSetFile));
			}

			compressedDataSet = null;
			string ext = Path.GetExtension(dataSetFile).ToLower();
			if (ext == ".gz" || ext == ".zip")
			{
				compressedDataSet = File.ReadAllBytes(dataSetFile);
			}
			else
			{
				using (StreamReader sr = new StreamReader(dataSetFile, Encoding.UTF8))
				{
					string strDataSet = sr.ReadToEnd();
					compressedDataSet = CompressString(strDataSet);
				}
			}

			try
			{
				string encryptedTable = wsUtils.BuildEncryptedArgs(table, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.UpdateDataSet(GetWebServiceUrl(webServiceUrl), encryptedTable, compressedDataSet);
				}
				else
				{
					var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
					response = ws.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, encryptedTable, compressedDataSet).Result.result;
				}
			}
			catch (Exception failure) when (AsWebException(failure) is WebException wex)
			{
				response = ConstructErrorResponse(Resources.connexError, wex, webServiceUrl);
			}
			return false;
		}
	}
}
