/*
 * Partial of the license client class that talks to a remote license web service to read server
 * and database information and to move DataSet contents up or down. Each call first checks that
 * web services are enabled and that the URL is valid. It then sends the request either to an ASP
 * endpoint through the AspService helpers or to an ASP.NET endpoint through a QlmService proxy. On
 * the ASP.NET side, a SOAP fault with one specific HResult is read as a sign that the server lacks
 * the newer operation, so the call drops back to an older one. Uploads go as one request or as a
 * series of batches. Downloads page through rows by primary key and merge them into a single
 * serialized DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Forwards to GetServerInfoEx2 and throws away the three extra update dates that the
		/// caller did not ask for.
		/// </summary>
		public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
		{
			DateTime dateLastCustomersUpdate = DateTime.MinValue;
			DateTime dateLastOrganizationsUpdate = DateTime.MinValue;
			DateTime dateLastEmailTemplatesUpdate = DateTime.MinValue;
			return this.GetServerInfoEx2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
		}

		public bool GetServerInfoEx2(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys, out DateTime dateLastCustomersUpdate, out DateTime dateLastOrganizationsUpdate, out DateTime dateLastEmailTemplatesUpdate)
		{
			// Every out value gets its default before any network work. A caller that sees false
			// still reads empty strings and DateTime.MinValue rather than unset data.
			bool result = false;
			dateLastCustomersUpdate = DateTime.MinValue;
			dateLastOrganizationsUpdate = DateTime.MinValue;
			webServiceVersion = string.Empty;
			qlmVersion = string.Empty;
			portalLicenseKeys = string.Empty;
			serverLicenseKey = string.Empty;
			productVersion = string.Empty;
			productLastUpdate = DateTime.MinValue;
			portalLicenseKey = string.Empty;
			affiliatesLastUpdate = DateTime.MinValue;
			dateLastEmailTemplatesUpdate = DateTime.MinValue;
			try
			{
				this.CheckWebServicesEnabled();
				this.ValidateWebServiceUrl(webServiceUrl);
				// The inner try swallows only WebException and the outer catch swallows everything
				// else. Any failure therefore ends as a false result and never as an exception.
				try
				{
					QLM.Internal.LicenseCheck callerDescriptor = GetCallerDescriptor();
					string param = wsUtils.Encrypt(GetQlmAttributes2xmlDoc(callerDescriptor), wsUtils.GetEncryptionKey(), this.encryptionEncoding);
					if (this.IsAspWebService(webServiceUrl))
					{
						// The ASP branch reads a DbInfo object and copies its fields into the out
						// values. A null DbInfo leaves the defaults and the result false.
						DbInfo dbInfo = this.GetAspDbInfo(this.GetAspWebServiceUrl(webServiceUrl));
						if (dbInfo != null)
						{
							qlmVersion = dbInfo.DbVersion;
							productVersion = dbInfo.ProductVersion;
							dateLastOrganizationsUpdate = dbInfo.LastOrganizationsUpdate;
							serverLicenseKey = dbInfo.LicenseKey;
							portalLicenseKey = dbInfo.PortalLicenseKey;
							dateLastEmailTemplatesUpdate = dbInfo.LastEmailTemplatesUpdate;
							dateLastCustomersUpdate = dbInfo.LastCustomersUpdate;
							affiliatesLastUpdate = dbInfo.LastAffiliatesUpdate;
							webServiceVersion = dbInfo.WebServiceVersion;
							productLastUpdate = dbInfo.LastProductUpdate;
							portalLicenseKeys = dbInfo.PortalLicenseKeys;
							result = true;
						}
					}
					else if (this.IsAspNetWebService(webServiceUrl))
					{
						QlmService webService = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
						webServiceUrl = webService.Url;
						try
						{
							webService.GetServerInfoEx2(param, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastCustomersUpdate, out dateLastOrganizationsUpdate, out dateLastEmailTemplatesUpdate);
							result = true;
						}
						catch (SoapException ex)
						{
							if (ex.HResult == -2146233087)
							{
								try
								{
									// The older operation has no out values for customer,
									// organization or email template dates or for the portal key
									// list, so those keep whatever they held before this call.
									webService.GetServerInfoEx(param, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion);
									result = true;
								}
								catch (SoapException ex2)
								{
									if (ex2.HResult == -2146233087)
									{
										// This last fallback takes no encrypted caller parameter
										// and fills only the four basic values.
										webService.GetServerInfo(out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate);
										result = true;
									}
								}
							}
						}
					}
				}
				catch (WebException)
				{
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns more detailed information about the QLM database, including its version, last update dates for products,
		/// affiliates, organizations, etc.
		/// </summary>
		public DbInfo GetServerInfoEx5(string webServiceUrl)
		{
			// The method returns null when the service is disabled, the URL is rejected, the
			// endpoint type is not recognized, or an error is swallowed.
			DbInfo result = null;
			string dbInfoXml = string.Empty;
			try
			{
				this.CheckWebServicesEnabled();
				this.ValidateWebServiceUrl(webServiceUrl);
				try
				{
					QLM.Internal.LicenseCheck callerDescriptor = GetCallerDescriptor();
					string param = wsUtils.Encrypt(GetQlmAttributes2xmlDoc(callerDescriptor), wsUtils.GetEncryptionKey(), this.encryptionEncoding);
					if (this.IsAspWebService(webServiceUrl))
					{
						this.GetAspDbInfo(this.GetAspWebServiceUrl(webServiceUrl), param, out dbInfoXml);
					}
					else if (this.IsAspNetWebService(webServiceUrl))
					{
						QlmService webService = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
						webServiceUrl = webService.Url;
						try
						{
							webService.GetServerInfoEx5(param, out dbInfoXml);
						}
						catch (SoapException ex)
						{
							// Against an older ASP.NET server, the DbInfo is filled field by field
							// through GetServerInfoEx2, which writes straight into its public
							// fields. dbInfoXml stays empty here, so the parse block below does
							// not replace this object.
							if (ex.HResult == -2146233087)
							{
								result = new DbInfo();
								this.GetServerInfoEx2(webServiceUrl, out result.DbVersion, out result.ProductVersion, out result.LastProductUpdate, out result.LastAffiliatesUpdate, out result.LicenseKey, out result.PortalLicenseKey, out result.WebServiceVersion, out result.PortalLicenseKeys, out result.LastCustomersUpdate, out result.LastOrganizationsUpdate, out result.LastEmailTemplatesUpdate);
							}
						}
					}
				}
				catch (WebException)
				{
				}
				// The ASP and newer ASP.NET paths both return XML. A new DbInfo is built from it
				// only when some text came back.
				if (!string.IsNullOrEmpty(dbInfoXml))
				{
					result = new DbInfo();
					QlmLicense.parseDbInfoXmlNode(result, dbInfoXml);
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Only a missing or empty file throws, before the try block. A WebException or
		/// SoapException adds its text to errorMessage, and any other exception reaches the caller.
		/// </summary>
		public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			if (!File.Exists(dataSetFile))
			{
				throw new QlmException(string.Format(StringResources.GetString(103125), dataSetFile));
			}
			if (new FileInfo(dataSetFile).Length == 0L)
			{
				throw new QlmException(string.Format(StringResources.GetString(100606), dataSetFile));
			}
			bool sendWholeFile = false;
			bool isLargeFile = false;
			string responseXml = string.Empty;
			byte[] array = null;
			// The threshold is 1 MiB. A file with one of the two DataSet XML extensions that is at
			// or under this size is sent whole. A larger one is split into batches.
			int maxFileSize = 1048576;
			try
			{
				string extension = Path.GetExtension(dataSetFile).ToLower();
				// Files with any other extension take neither flag and go to the batch loop as a
				// single item.
				bool isDataSetXml = extension == StringResources.GetString(100581) || extension == StringResources.GetString(100505);
				if (isDataSetXml)
				{
					if (new FileInfo(dataSetFile).Length > maxFileSize)
					{
						isLargeFile = true;
					}
					else
					{
						sendWholeFile = true;
						array = File.ReadAllBytes(dataSetFile);
					}
				}
				if (sendWholeFile)
				{
					string tableParam = wsUtils.Encrypt(table, wsUtils.GetEncryptionKey(), this.encryptionEncoding);
					if (this.IsAspWebService(webServiceUrl))
					{
						responseXml = this.AspService_UpdateDataSet(this.GetAspWebServiceUrl(webServiceUrl), tableParam, array, false);
					}
					else
					{
						QlmService webService = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
						webServiceUrl = webService.Url;
						responseXml = webService.UpdateDataSet(tableParam, array, false);
					}
					ILicenseInfo info = new LicenseInfo();
					string parseError = string.Empty;
					// A call only counts as a success when its response parses as license info. A
					// parse error is added to errorMessage.
					if (this.ParseLicenseInfo(responseXml, out info, out parseError))
					{
						result = true;
					}
					else
					{
						errorMessage = errorMessage + parseError;
						result = false;
					}
				}
				else
				{
					List<string> files = null;
					bool deleteFiles = false;
					if (isLargeFile)
					{
						// The temp file is named by changing the source file's extension. When the
						// source is DataSet XML, SplitDataSetTables writes it before SplitDataSet
						// cuts it into files of batchSize records.
						string tempFile = Path.ChangeExtension(dataSetFile, StringResources.GetString(100510));
						if (isDataSetXml)
						{
							this.SplitDataSetTables(dataSetFile, tempFile);
						}
						// SplitDataSet can also set errorMessage here. A failure in a later batch
						// adds its parse error after this text.
						files = SplitDataSet(tempFile, StringResources.GetString(100499), batchSize, out errorMessage);
						if (isDataSetXml)
						{
							try
							{
								File.Delete(tempFile);
							}
							catch
							{
							}
						}
						// Batch files made by the split are owned by this method and deleted after
						// each one uploads. The caller's own file, in the single item case, is
						// never deleted.
						deleteFiles = true;
					}
					else
					{
						files = new List<string>();
						files.Add(dataSetFile);
					}
					// If the split produced no batch files, nothing is sent and the method reports
					// success.
					if (files.Count == 0)
					{
						return true;
					}
					// The first request passes false for the service's boolean argument and every
					// later batch passes true.
					bool compressFlag = false;
					foreach (string item in files)
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.XmlResolver = null;
						// Each item is turned into a record name, encoded into DataSet XML, saved,
						// and checked by loading it into an XmlDocument with the resolver turned
						// off. GetDataSetBatches then turns the reserialized XML into the payload.
						string recordName = FormatRecordName(item);
						string dataSetXml = this.EncodeDataSet(recordName);
						SaveDataSetFile(dataSetXml, recordName);
						xmlDocument.LoadXml(dataSetXml);
						string tableParam = wsUtils.Encrypt(table, wsUtils.GetEncryptionKey(), this.encryptionEncoding);
						byte[] data = this.GetDataSetBytes(xmlDocument.OuterXml);
						string batchResponse = string.Empty;
						if (this.IsAspWebService(webServiceUrl))
						{
							batchResponse = this.AspService_UpdateDataSet(this.GetAspWebServiceUrl(webServiceUrl), tableParam, data, compressFlag);
						}
						else
						{
							QlmService webService = this.GetWebService(webServiceUrl, this.GetWebProxy(), this.enableSoapExtension);
							webServiceUrl = webService.Url;
							batchResponse = webService.UpdateDataSet(tableParam, data, compressFlag);
						}
						ILicenseInfo info = new LicenseInfo();
						string parseError = string.Empty;
						// The first batch that fails to parse stops the upload at once with false.
						// Batches already sent stay on the server, and the files not yet sent are
						// not deleted.
						if (!this.ParseLicenseInfo(batchResponse, out info, out parseError))
						{
							errorMessage = errorMessage + parseError;
							return false;
						}
						compressFlag = true;
						result = true;
						if (deleteFiles)
						{
							try
							{
								File.Delete(item);
							}
							catch
							{
							}
						}
					}
				}
			}
			catch (WebException ex)
			{
				errorMessage = errorMessage + GetLastWebErrorMessage() + ex.Message;
			}
			catch (SoapException ex2)
			{
				// With the same HResult as the server-info fallbacks, the whole file is resent
				// through GetAspDotNetUpdateRequest, and the result depends on parsing that
				// response.
				if (ex2.HResult == -2146233087)
				{
					string fallbackResponse;
					this.GetAspDotNetUpdateRequest(webServiceUrl, dataSetFile, table, out fallbackResponse);
					ILicenseInfo info = new LicenseInfo();
					string parseError = string.Empty;
					if (this.ParseLicenseInfo(fallbackResponse, out info, out parseError))
					{
						result = true;
					}
					else
					{
						errorMessage = errorMessage + parseError;
						result = false;
					}
				}
				else
				{
					errorMessage = errorMessage + ex2.Message;
				}
			}
			return result;
		}

		/// <summary>
		/// Runs one query built from the resource template and the column name and asks for a batch
		/// of one row. It returns the column from the first row as a long, or -1 when the response
		/// fails to parse, no row comes back, or an exception is logged.
		/// </summary>
		private long ExecuteScalarLong(string webServiceUrl, string tableName, string columnName)
		{
			long result = -1L;
			string sql = string.Empty;
			try
			{
				sql = string.Format(StringResources.GetString(100943), columnName, result);
				string dataSet = string.Empty;
				string response;
				this.AspService_GetDataSetBatched(webServiceUrl, tableName, sql, 1, out dataSet, out response);
				ILicenseInfo info = new LicenseInfo();
				string parseError = string.Empty;
				if (this.ParseLicenseInfo(response, out info, out parseError))
				{
					DataSet resultSet = ToDataSet(dataSet);
					if (resultSet != null && resultSet.Tables.Count > 0)
					{
						DataTable dataTable = resultSet.Tables[0];
						if (dataTable != null && dataTable.Rows.Count > 0)
						{
							result = Convert.ToInt64(resultSet.Tables[0].Rows[0][columnName]);
						}
					}
				}
			}
			catch (Exception ex)
			{
				string message = string.Format(StringResources.GetString(99821), sql, ex.Message);
				Log_WriteLine(1, 610, StringResources.GetString(99748), message);
			}
			return result;
		}

		/// <summary>
		/// Downloads rows in pages keyed on primaryKey, up to the maximum key found by
		/// ExecuteScalarLong. With batchSize 100, the first page returns 100 rows whose last key is
		/// 250, so the next query starts after 250 and lastKey goes back to 0. If that page returns
		/// 40 rows, lastKey becomes -1 because 40 is under 100, and the loop ends. The pages are
		/// merged and serialized into dataSet.
		/// </summary>
		public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
		{
			bool result = false;
			int currentBatchSize = batchSize;
			long lastKey = 0L;
			dataSet = string.Empty;
			DataSet mergedDataSet = null;
			long maxKey = this.ExecuteScalarLong(webServiceUrl, tableName, primaryKey);
			errorMessage = string.Empty;
			bool retry = false;
			string sql = string.Empty;
			try
			{
				do
				{
					sql = query;
					// A caller's filter query gets the connective from the resource before the
					// key-range clause is added. With no query, the key-range clause alone becomes
					// the SQL.
					if (!string.IsNullOrEmpty(sql))
					{
						sql = sql + StringResources.GetString(99292);
					}
					if (lastKey == 0L)
					{
						sql = sql + string.Format(StringResources.GetString(99271), primaryKey, maxKey);
					}
					else
					{
						sql = sql + string.Format(StringResources.GetString(99149), primaryKey, lastKey, maxKey);
						// Resetting lastKey right after it is used makes a page that returns no
						// rows, or that fails to parse, end the loop.
						lastKey = 0L;
					}
					retry = false;
					string response;
					this.AspService_GetDataSetBatched(webServiceUrl, tableName, sql, currentBatchSize, out dataSet, out response);
					ILicenseInfo info = new LicenseInfo();
					// errorMessage is overwritten by every page. The result turns true once any
					// page parses.
					if (this.ParseLicenseInfo(response, out info, out errorMessage))
					{
						result = true;
						DataSet batch = ToDataSet(dataSet);
						if (batch != null && batch.Tables.Count > 0)
						{
							DataTable dataTable = batch.Tables[0];
							if (dataTable != null && dataTable.Rows.Count > 0)
							{
								int rowCount = batch.Tables[0].Rows.Count;
								if (currentBatchSize != -1)
								{
									// The last row's key moves the cursor. A key that cannot be
									// unboxed as the type chosen by its type name switches
									// currentBatchSize to -1 and retries.
									object keyValue = batch.Tables[0].Rows[rowCount - 1][primaryKey];
									if (keyValue != null)
									{
										try
										{
											if (keyValue.GetType().Name == StringResources.GetString(112944))
											{
												lastKey = (int)keyValue;
											}
											else
											{
												lastKey = (long)keyValue;
											}
										}
										catch
										{
											currentBatchSize = -1;
											retry = true;
											// In a do-while loop, continue jumps to the condition.
											// retry being true repeats the loop, and because
											// lastKey is 0 the query is built in the first-page
											// form.
											continue;
										}
									}
								}
								if (rowCount < batchSize)
								{
									lastKey = -1L;
								}
								if (mergedDataSet == null)
								{
									mergedDataSet = batch;
								}
								else
								{
									mergedDataSet.Merge(batch);
								}
							}
						}
					}
				}
				while (lastKey > 0L || retry);
				// The merged set is serialized only when at least one page had rows. Otherwise
				// dataSet keeps the raw string from the last service call.
				if (mergedDataSet != null)
				{
					dataSet = SerializeDataSet(mergedDataSet);
				}
			}
			catch (Exception ex)
			{
				Log_WriteLine(1, 615, StringResources.GetString(112934), ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Serializes with XmlSerializer into an in-memory StreamWriter and decodes the bytes as
		/// UTF-8. Any exception produces an empty string.
		/// </summary>
		private static string SerializeDataSet(DataSet dataSet)
		{
			try
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (TextWriter textWriter = new StreamWriter(memoryStream))
					{
						new XmlSerializer(typeof(DataSet)).Serialize(textWriter, dataSet);
						return Encoding.UTF8.GetString(memoryStream.ToArray());
					}
				}
			}
			catch (Exception)
			{
			}
			return string.Empty;
		}
	}
}
