/*
 * Holds the customer, order, user-data and bulk dataset calls that QlmLicense makes against the
 * license server. Most methods pick a transport the same way: when UseNetCoreServer accepts the
 * URL, they call a same-named overload on this class with GetWebServiceUrl; otherwise they build a
 * SOAP client with CreateConfiguredServiceClient and block on the async call's Result. Table
 * names, field names, filters and activation keys are encrypted with a wsUtils key before they are
 * sent. Replies come back as result strings, judged by ParseResults, and as dataset XML, loaded by
 * QlmXmlUtils.LoadDataSetFromXml. UpdateDataSet uploads in batches, and GetDataSetBatched
 * downloads in key-ordered pages after GetLastRecordId finds the highest key.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using QlmLicenseLib.QlmWebService;
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using System.Security.Principal;
using System.Management;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Uploads a dataset file to a server table and returns true only when ParseResults accepts
		/// every reply. Compressed files up to 1 MB go in one call. Larger archives are unpacked,
		/// split and sent chunk by chunk. A plain XML file is sent as a single compressed chunk.
		/// </summary>
		public bool UpdateDataSet(string webServiceUrl, string dataSetFile, string table, int batchSize, out string errorMessage)
		{
			bool bRetVal = false;
			errorMessage = String.Empty;

			// Verify file exists.
			if (!File.Exists(dataSetFile))
			{
				throw new Exception(String.Format("The file {0} does not exist.", dataSetFile));
			}

			// Also verify the file is not an empty file not.
			FileInfo fi = new FileInfo(dataSetFile);
			// Both checks throw instead of returning false because they run before the try block,
			// so the catch clauses below never see them.
			if (fi.Length == 0)
			{
				throw new Exception(String.Format("The file {0} is empty.", dataSetFile));
			}

			bool bIsCompressed = false;
			bool bSplitLarge = false;
			string resultString = String.Empty;
			byte[] dataSetInBytes = null;
			// 1024 * 1024 = 1,048,576 bytes, so a 900,000-byte .zip is sent as is, while a
			// 1,200,000-byte .gz takes the split path.
			int maxCompressedFileSize = 1024 * 1024; // 1MB

			try
			{
				string fileExt = Path.GetExtension(dataSetFile).ToLower();
				// Only the extension decides whether a file counts as compressed, and ToLower
				// makes ".GZ" and ".Zip" match as well.
				if (fileExt == ".gz" || fileExt == ".zip")
				{
					FileInfo fileInfo = new FileInfo(dataSetFile);
					if (fileInfo.Length > maxCompressedFileSize)
					{
						bSplitLarge = true;
					}
					else
					{
						bIsCompressed = true;
						dataSetInBytes = File.ReadAllBytes(dataSetFile);
					}
				}

				// Single-call path: the archive bytes are sent untouched with the cached flag
				// false.
				if (bIsCompressed)
				{
					string encryptedTable = wsUtils.EncryptString(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

					if (UseNetCoreServer(webServiceUrl))
					{
						resultString = this.UpdateDataSetEx(GetWebServiceUrl(webServiceUrl),
										encryptedTable, dataSetInBytes, false);
					}
					else
					{
						var qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
						// Result blocks on the async call, so a failure surfaces as an
						// AggregateException, which the handler near the end catches.
						resultString = qlmService.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension,
									encryptedTable, dataSetInBytes, false).Result.result;
					}
					ILicenseInfo lqi = new LicenseInfo();
					string response = string.Empty;
					if (ParseResults(resultString, ref lqi, ref response))
					{
						bRetVal = true;
					}
					else
					{
						// The text is appended rather than assigned, so anything already in
						// errorMessage is kept.
						errorMessage += response;
						bRetVal = false;
					}
				}
				else
				{
					List<string> splitFiles = null;
					bool bSplitFileCreated = false;

					if (bSplitLarge)
					{
						String xmlFile = Path.ChangeExtension(dataSetFile, ".xml");

						// At this point it should be a zip or gz file.
						if (fileExt == ".gz" || fileExt == ".zip")
						{
							// The archive is unpacked next to itself under the same base name with
							// an .xml extension, and that file is what gets split.
							DecompressFileToFile(dataSetFile, xmlFile);
						}

						// The element name "Table" and batchSize go to SplitXmlFile, and any error
						// text it reports is added to errorMessage through the ref parameter.
						splitFiles = IsXmlArgument.SplitXmlFile(xmlFile, "Table", batchSize, ref errorMessage);
						if (fileExt == ".gz" || fileExt == ".zip")
						{
							try
							{
								// The temporary XML exists only when it was unpacked from an
								// archive, so only then is it removed; a failed delete is ignored
								// so the upload can go on.
								File.Delete(xmlFile);
							}
							catch { }
						}
						bSplitFileCreated = true;
					}
					else
					{
						// A plain file is its own single chunk, and because bSplitFileCreated
						// stays false it is never deleted afterwards.
						splitFiles = new List<string>();
						splitFiles.Add(dataSetFile);
					}

					// Splitting that yields no files counts as success without any request.
					if (splitFiles.Count == 0)
						return true;

					// The first chunk goes out with cached false and every chunk after a success
					// with true, so the server can tell the first batch of an upload from the
					// batches that follow it.
					bool bCached = false;

					foreach (var splitFile in splitFiles)
					{
						XmlDocument xmlDoc = new XmlDocument();

						// Load File in a Xml Doc
						xmlDoc.XmlResolver = null;

						// The text is sanitized and parsed with a null XmlResolver so that no
						// external resources are fetched during loading; InnerXml then sends the
						// parsed form rather than the raw file text.
						string xmlString = File.ReadAllText(splitFile);
						string xml = SanitizeXmlArgument(xmlString);

						xmlDoc.LoadXml(xml);
						string encryptedTable = wsUtils.EncryptString(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

						// Each chunk is compressed before sending, so both transports always
						// receive bytes.
						byte[] dataToSend = CompressStringToBytes(xmlDoc.InnerXml);

						string sResults = string.Empty;
						if (UseNetCoreServer(webServiceUrl))
						{
							sResults = this.UpdateDataSetEx(GetWebServiceUrl(webServiceUrl), encryptedTable,
														dataToSend, bCached);
						}
						else
						{
							var qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
							sResults = qlmService.UpdateDataSetExAsync(QlmWebServiceUtils.soapExtension, encryptedTable,
														dataToSend, bCached).Result.result;
						}
						ILicenseInfo lqi = new LicenseInfo();
						string response = string.Empty;
						if (ParseResults(sResults, ref lqi, ref response))
						{
							bCached = true;
							bRetVal = true;
						}
						else
						{
							errorMessage += response;
							// The first rejected chunk ends the upload at once, and later chunks
							// are neither sent nor deleted.
							return false;
						}

						// A split chunk is removed only after the server has accepted it.
						if (bSplitFileCreated)
						{
							//Delete split file
							try
							{
								File.Delete(splitFile);
							}
							catch { }
						}
					}
				}
			}
			catch (System.Net.WebException e)
			{
				errorMessage += Resources.exception + e.Message;
				bRetVal = false;
			}
			catch (System.AggregateException aggregateEx)
			{
				// When the wrapped exception has the HRESULT tested here, the whole original file
				// is resent through UploadDataSetFile, and the outcome comes from parsing that
				// reply.
				if (Marshal.GetHRForException(aggregateEx) == -2146233088)
				{
					string result;
					UploadDataSetFile(webServiceUrl, dataSetFile, table, out result);
					ILicenseInfo lqi = new LicenseInfo();
					string response = string.Empty;
					if (ParseResults(result, ref lqi, ref response))
					{
						bRetVal = true;
					}
					else
					{
						errorMessage += response;
						bRetVal = false;
					}
				}
			}

			// An AggregateException with any other HRESULT is absorbed, and whatever bRetVal held
			// at that point is returned.
			return bRetVal;
		}

		/// <summary>
		/// Request 1 row ordered by lastIdColumnName to obtain the value.
		/// </summary>
		private long GetLastRecordId(string webServiceUrl, string tableName, string lastIdColumnName)
		{
			// The method fetches one row from the server with a filter such as " Id > -1  Order By
			// Id DESC" and reads the highest key from it. It returns -1 when the reply is
			// rejected, no row comes back, or anything throws, including Convert.ToInt64 on a
			// non-numeric key; failures are logged first.
			long lastId = -1;
			string filter = String.Empty;
			try
			{
				filter = String.Format(" {0} > {1}  Order By {0} DESC", lastIdColumnName, lastId);


				string dataSet = string.Empty;
				string response;
				GetCompressedDataSetEx(webServiceUrl, tableName, filter, 1, ref dataSet, out response);

				ILicenseInfo lqi = new LicenseInfo();
				string errorMessage = string.Empty;
				if (ParseResults(response, ref lqi, ref errorMessage))
				{
					DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
					if (ds != null && ds.Tables.Count > 0)
					{
						DataTable dataTable = ds.Tables[0];
						if (dataTable != null && dataTable.Rows.Count > 0)
						{
							lastId = Convert.ToInt64(ds.Tables[0].Rows[0][lastIdColumnName]);
						}
					}
				}
			}
			catch (System.Exception e)
			{
				string err = string.Format("Exception getting last id from the server. Filter: {0}. Exception: {1}", filter, e.Message);
				LogEvent(1, 610, THIS_MODULE, err);
			}

			return lastId;
		}

		/// <summary>
		/// Downloads a table in pages ordered by primaryKey, up to the highest key found at the
		/// start. Example with batchSize 100 and keys 1 to 250: page one gets 1–100 and sets
		/// oldQueryLastId to 100; page two asks for "Id &gt; 100 And Id &lt;= 250" and gets
		/// 101–200; page three returns 50 rows, and since 50 is less than 100 the loop stops. Every
		/// page is merged into one DataSet and serialized into dataSet.
		/// </summary>
		public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query,
									out string dataSet, out string errorMessage)
		{
			bool bRetVal = false;
			errorMessage = string.Empty;

			dataSet = String.Empty;
			DataSet result = null;
			long oldQueryLastId = 0;

			long lastIdFromServer = GetLastRecordId(webServiceUrl, tableName, primaryKey);

			int currentBatchSize = batchSize;
			bool lastQueryWasNonIntType = false;
			string filter = string.Empty;

			try
			{
				do
				{
					// The caller's query is joined to the key range with "and", so it must be a
					// bare condition with no ORDER BY of its own.
					filter = query;

					if (!string.IsNullOrEmpty(filter))
					{
						filter += " and ";
					}

					if (oldQueryLastId == 0)
					{
						filter += string.Format(" {0} <= {1} Order By {0}", primaryKey, lastIdFromServer);
					}
					else
					{
						filter += string.Format(" {0} > {1} And {0} <= {2} Order By {0}",
											primaryKey, oldQueryLastId, lastIdFromServer);
						// Resetting the marker to 0 right after use means an empty or rejected
						// page leaves it at 0, and the while condition then ends the loop.
						oldQueryLastId = 0;
					}

					lastQueryWasNonIntType = false;

					string response;
					GetCompressedDataSetEx(webServiceUrl, tableName, filter, currentBatchSize, ref dataSet, out response);

					ILicenseInfo lqi = new LicenseInfo();
					bRetVal = ParseResults(response, ref lqi, ref errorMessage);
					if (bRetVal)
					{
						// A later page that fails to parse or throws resets this to false.
						DataSet batchedDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSet);

						if (batchedDataSet != null && batchedDataSet.Tables.Count > 0)
						{
							DataTable dataTable = batchedDataSet.Tables[0];
							if (dataTable != null && dataTable.Rows.Count > 0)
							{
								int numOfRecords = batchedDataSet.Tables[0].Rows.Count;

								// A batch size of -1 marks the retry after a key that could not be
								// read as a number, so no next-page marker is taken.
								if (currentBatchSize != -1)
								{
									int rowPosition = numOfRecords - 1;
									var value = batchedDataSet.Tables[0].Rows[rowPosition][primaryKey];
									if (value != null)
									{
										try
										{
											// Unboxing works only for the exact boxed type, so
											// Int32 is cast to int first; any other type besides
											// Int64 makes the (long) cast throw.
											if (value.GetType().Name == "Int32")
											{
												int avalue = (int)value;
												oldQueryLastId = avalue;
											}
											else
											{
												oldQueryLastId = (long)value;
											}
										}
										catch
										{
											// In a do-while, continue jumps to the loop condition,
											// and lastQueryWasNonIntType keeps the loop going. The
											// next pass repeats the range query with -1 as the
											// batch size and does not use the key as a marker.
											currentBatchSize = -1;
											lastQueryWasNonIntType = true;
											continue;
										}
									}
								}

								// A short page is the last one, and -1 fails the "> 0" test. When
								// the row count equals batchSize, one more query runs and comes
								// back empty.
								if (numOfRecords < batchSize)
								{
									oldQueryLastId = -1;
								}

								// The first page becomes the result and later pages are merged
								// into it through DataSet.Merge.
								if (result == null)
								{
									result = batchedDataSet;
								}
								else
								{
									result.Merge(batchedDataSet);
								}
							}
						}
					}
				}
				while (oldQueryLastId > 0 || lastQueryWasNonIntType);

				// When no page returned rows, dataSet keeps the XML of the last reply instead of
				// being serialized from result.
				if (result != null)
				{
					dataSet = SerializeDataSet(result);
				}
			}
			catch (Exception e)
			{
				// Only exceptions thrown by the paging loop reach here; GetLastRecordId handles
				// its own.
				LogEvent(1, 615, THIS_MODULE, e.Message);
				errorMessage += e.Message;
				bRetVal = false;
			}

			return bRetVal;
		}

		/// <summary>
		/// Writes the DataSet with XmlSerializer into a memory stream and decodes the bytes as
		/// UTF-8. Any exception during serialization gives an empty string.
		/// </summary>
		private static string SerializeDataSet(DataSet dataSet)
		{
			try
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (TextWriter streamWriter = new StreamWriter(memoryStream))
					{
						XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataSet));
						xmlSerializer.Serialize(streamWriter, dataSet);
						return Encoding.UTF8.GetString(memoryStream.ToArray());
					}
				}
			}
			catch (Exception)
			{
			}

			return string.Empty;
		}

		/// <summary>
		/// Sends the whole file in one call through the non-Ex UpdateDataSet operation. A .gz or
		/// .zip is read raw, and any other file is read as UTF-8 text and compressed. The server
		/// reply, or an error string built from a WebException, is passed back in response, which
		/// is what UpdateDataSet parses.
		/// </summary>
		private bool UploadDataSetFile(string webServiceUrl, string dataSetFile, string table, out string response)
		{
			bool bRetVal = false;
			response = string.Empty;

			// Verify file exists.
			if (!File.Exists(dataSetFile))
			{
				// This check runs outside the try block, so a missing file throws to the caller.
				throw new Exception(String.Format("The file {0} does not exist.", dataSetFile));
			}

			byte[] dataSetInBytes = null;
			string ext = Path.GetExtension(dataSetFile).ToLower();
			if (ext == ".gz" || ext == ".zip")
			{
				dataSetInBytes = File.ReadAllBytes(dataSetFile);
			}
			else
			{
				using (StreamReader sr = new StreamReader(dataSetFile, Encoding.UTF8))
				{
					var xml = sr.ReadToEnd();
					dataSetInBytes = CompressStringToBytes(xml);
				}
			}

			try
			{
				string encryptedTable = wsUtils.EncryptString(table, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.UpdateDataSet(GetWebServiceUrl(webServiceUrl), encryptedTable, dataSetInBytes);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					response = qlmService.UpdateDataSetAsync(QlmWebServiceUtils.soapExtension, encryptedTable, dataSetInBytes).Result.result;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			return bRetVal;
		}

		/// <summary>
		/// Fetches Customers rows that have a non-empty Email, sorted by Email. Only the table name
		/// is encrypted; the fixed filter is sent as is.
		/// </summary>
		public DataSet GetCustomerEmails(string webServiceUrl)
		{
			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string sResult = string.Empty;
			DataSet dataSet = null;
			try
			{
				string tableName = "Customers";
				string encryptedTable = wsUtils.EncryptString(tableName, wsUtils.AdminEncryptionKey, encryptionEncoding);

				string filter = " Where Email <> '' ORDER BY Email ";
				if (UseNetCoreServer(webServiceUrl))
				{
					this.GetCustomerEmails(GetWebServiceUrl(webServiceUrl), encryptedTable, filter, ref sResult);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetCustomersEmailsRequest mlRequest = new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension,
																								encryptedTable, filter);

					var mlResponse = qlmService.GetCustomersEmailsAsync(mlRequest).Result;
					sResult = mlResponse.dataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				// A WebException is only logged, so an empty sResult still goes on to
				// LoadDataSetFromXml.
				LogEvent(1, 585, THIS_MODULE, String.Format("GetCustomerEmails - Error: {0}", e.Message));
			}

			dataSet = QlmXmlUtils.LoadDataSetFromXml(sResult);
			if (dataSet != null)
			{
				try
				{
					// Setting CustomerID as the primary key lets callers use Rows.Find by customer
					// id. If the table or column is absent, the error is logged and the dataset is
					// returned without a key.
					var primaryKeyColumn = dataSet.Tables[0].Columns["CustomerID"];
					DataColumn[] primaryKeyColumns = new DataColumn[1];
					primaryKeyColumns[0] = primaryKeyColumn;
					dataSet.Tables[0].PrimaryKey = primaryKeyColumns;
				}
				catch (Exception e)
				{
					LogEvent(1, 585, THIS_MODULE, String.Format("GetCustomerEmails - Error: {0}", e.Message));
				}
			}

			return dataSet;
		}

		/// <summary>
		/// Queries customers by one field using the operator and value given. Only the field name
		/// is encrypted; the operator and value go as passed. response holds the server result
		/// string or an error string built from a WebException.
		/// </summary>
		public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string sResult = string.Empty;
			DataSet dataSet = null;
			try
			{
				string encryptedFieldName = wsUtils.EncryptString(fieldName, wsUtils.AdminEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetCustomersInfo(GetWebServiceUrl(webServiceUrl), encryptedFieldName, fieldOperator, fieldValue, ref sResult);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetCustomersInfoRequest mlRequest = new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, encryptedFieldName,
															fieldOperator, fieldValue, sResult);

					QlmAspService.GetCustomersInfoResponse mlResponse = qlmService.GetCustomersInfoAsync(mlRequest).Result;
					response = mlResponse.result;
					sResult = mlResponse.dataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			dataSet = QlmXmlUtils.LoadDataSetFromXml(sResult);
			if (dataSet != null)
			{
				try
				{
					var primaryKeyColumn = dataSet.Tables[0].Columns["CustomerID"];
					DataColumn[] primaryKeyColumns = new DataColumn[1];
					primaryKeyColumns[0] = primaryKeyColumn;
					dataSet.Tables[0].PrimaryKey = primaryKeyColumns;
				}
				catch (Exception e)
				{
					LogEvent(1, 585, THIS_MODULE, String.Format("GetCustomersInfo - Error: {0}", e.Message));
				}
			}

			return dataSet;
		}

		/// <summary>
		/// Get list of customers from the back-end database based on a query.
		/// </summary>
		public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
		{
			string response = string.Empty;
			IQlmCustomerInfo[] customerInfoArray = null;
			var dataSet = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);
			if (dataSet != null && dataSet.Tables.Count > 0)
			{
				int numOfRecords = dataSet.Tables[0].Rows.Count;
				if (numOfRecords > 0)
				{
					int arrayIndex = 0;
					customerInfoArray = new QlmCustomerInfo[numOfRecords];
					foreach (DataRow dataRow in dataSet.Tables[0].Rows)
					{
						try
						{
							bool includeInMail = false;
							try
							{
								// Convert.ToBoolean on the text accepts "True" or "False" in any
								// case. Other text, or a missing column, throws here and leaves
								// the flag false.
								includeInMail = Convert.ToBoolean(dataRow["IncludeInMailList"].ToString());
							}
							catch { }

							bool privacyConsent = false;
							try
							{
								privacyConsent = Convert.ToBoolean(dataRow["PrivacyConsent"].ToString());
							}
							catch { }

							string organizationName = String.Empty;
							try
							{
								if (!dataRow.IsNull("OrganizationName"))
								{
									organizationName = dataRow["OrganizationName"].ToString();
								}
							}
							catch { }

							string organizationNotes = String.Empty;
							try
							{
								if (!dataRow.IsNull("OrganizationNotes"))
								{
									organizationNotes = dataRow["OrganizationNotes"].ToString();
								}
							}
							catch { }

							int organizationId = -1;
							try
							{
								if (!dataRow.IsNull("OrganizationID"))
								{
									// The value stays -1 only when the column is null or absent.
									// When text is present but not an integer, TryParse sets
									// organizationId to 0.
									int.TryParse(dataRow["OrganizationID"].ToString(), out organizationId);
								}
							}
							catch { }

							string loginName = String.Empty;
							try
							{
								if (!dataRow.IsNull("LoginName"))
								{
									loginName = dataRow["LoginName"].ToString();
								}
							}
							catch { }

							string userData1 = String.Empty; 
							try
							{
								if (!dataRow.IsNull("UserData1"))
								{
									userData1 = dataRow["UserData1"].ToString();
								}
							}
							catch { }

							string externalId = String.Empty;
							try
							{
								if (!dataRow.IsNull("ExternalID"))
								{
									externalId = dataRow["ExternalID"].ToString();
								}
							}
							catch { }

							string distributionLists = String.Empty;
							try
							{
								if (!dataRow.IsNull("EmailDistributionList"))
								{
									distributionLists = dataRow["EmailDistributionList"].ToString();
								}
							}
							catch { }


							// These columns are read without guards, so a missing one throws into
							// the outer catch. That array slot then stays null, although
							// arrayIndex still advances.
							QlmCustomerInfo cInfo = new QlmCustomerInfo(dataRow["FullName"].ToString(),
									dataRow["Email"].ToString(),
									dataRow["Phone"].ToString(),
									dataRow["Fax"].ToString(),
									dataRow["Mobile"].ToString(),
									dataRow["Company"].ToString(),
									dataRow["Address1"].ToString(),
									dataRow["Address2"].ToString(),
									dataRow["State"].ToString(),
									dataRow["Country"].ToString(),
									dataRow["IPAddress"].ToString(),
									dataRow["Zip"].ToString(),
									dataRow["City"].ToString(),
									dataRow["Notes"].ToString(),
									dataRow["CreatedByAffiliate"].ToString(),
									dataRow["CustomerID"].ToString(),
									includeInMail,
									privacyConsent,
									organizationId,
									loginName,
									userData1,
									externalId,
									distributionLists);
							// The object is stored before the date casts, so a non-DateTime value
							// in a date column leaves a stored entry whose remaining dates are
							// unset.
							customerInfoArray[arrayIndex] = cInfo;
							customerInfoArray[arrayIndex].OrganizationInfo.OrganizationNotes = organizationNotes;
							customerInfoArray[arrayIndex].OrganizationInfo.OrganizationName = organizationName;
							if (!dataRow.IsNull("CreationDate"))
							{
								customerInfoArray[arrayIndex].CreationDate = (DateTime)dataRow["CreationDate"];
							}
							if (!dataRow.IsNull("ModifiedDate"))
							{
								customerInfoArray[arrayIndex].ModifiedDate = (DateTime)dataRow["ModifiedDate"];
							}
							if (!dataRow.IsNull("PrivacyConsentLastUpdate"))
							{
								customerInfoArray[arrayIndex].PrivacyConsentLastUpdate = (DateTime)dataRow["PrivacyConsentLastUpdate"];
							}
						}
						catch { }

						arrayIndex++;
					}
				}
			}
			return customerInfoArray;
		}

		/// <summary>
		/// Get a customer's information given their ActivationKey
		/// included in their license. This is useful to match a license 
		/// request with customer data.
		/// </summary>
		public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
		{
			string sResult = string.Empty;
			IQlmCustomerInfo cInfo = null;

			DisplayNagDialog();
			EnsureProfessionalApiAllowed(webServiceUrl);

			DataSet dataSet = null;

			activationKey = activationKey.Replace("-", "");

			try
			{
				// Unlike the admin calls above, the key and field name here are encrypted with the
				// communication key.
				string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				string encryptedFieldName = wsUtils.EncryptString("ActivationKey", wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				string fieldOperator = "=";
				string fieldValue = "'" + activationKey.Replace("'", "''") + "'";


				if (UseNetCoreServer(webServiceUrl))
				{
					this.GetCustomerInfo(GetWebServiceUrl(webServiceUrl), encryptedFieldName, fieldOperator, fieldValue, ref sResult);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetCustomerInfoFromActivationKeyRequest mlRequest = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension,
																								encryptedActivationKey, sResult);
					try
					{
						QlmAspService.GetCustomerInfoFromActivationKeyResponse mlResponse = qlmService.GetCustomerInfoFromActivationKeyAsync(mlRequest).Result;
						sResult = mlResponse.dataSet;
					}
					catch (AggregateException aggregateEx)
					{
						// On the HRESULT tested here, the SOAP path retries with the generic
						// field/operator/value query. Any other AggregateException is absorbed, so
						// the result stays empty and the method returns null.
						if (Marshal.GetHRForException(aggregateEx) == -2146233088)
						{
							// This could be an older server that does not support GetCustomerInfoFromActivationKey.
							// Use the old API call.
							try
							{
								QlmAspService.GetCustomerInfoRequest mlRequest2 = new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, encryptedFieldName,
															fieldOperator, fieldValue, sResult);
								QlmAspService.GetCustomerInfoResponse mlResponse2 = qlmService.GetCustomerInfoAsync(mlRequest2).Result;
								sResult = mlResponse2.dataSet;
							}
							catch (Exception ex)
							{
								// The error string that is built is discarded, so a failed
								// fallback shows up only as a null return.
								ConstructConnectionErrorResponse(Resources.exception, ex, webServiceUrl);
							}
						}
					}
				}
			}
			catch (System.Net.WebException e)
			{
				ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			dataSet = QlmXmlUtils.LoadDataSetFromXml(sResult);
			if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
			{
				var dataRow = dataSet.Tables[0].Rows[0];

				bool includeInMail = false;
				try
				{
					includeInMail = Convert.ToBoolean(dataRow["IncludeInMailList"].ToString());
				}
				catch { }

				bool privacyConsent = false;
				try
				{
					privacyConsent = Convert.ToBoolean(dataRow["PrivacyConsent"].ToString());
				}
				catch { }

				string organizationName = String.Empty;
				try
				{
					if (!dataRow.IsNull("OrganizationName"))
					{
						organizationName = dataRow["OrganizationName"].ToString();
					}
				}
				catch { }

				string organizationNotes = String.Empty;
				try
				{
					if (!dataRow.IsNull("OrganizationNotes"))
					{
						organizationNotes = dataRow["OrganizationNotes"].ToString();
					}
				}
				catch { }

				int organizationId = -1;
				try
				{
					if (!dataRow.IsNull("OrganizationID"))
					{
						int.TryParse(dataRow["OrganizationID"].ToString(), out organizationId);
					}
				}
				catch { }

				string loginName = String.Empty;
				try
				{
					if (!dataRow.IsNull("LoginName"))
					{
						loginName = dataRow["LoginName"].ToString();
					}
				}
				catch { }

				string userData1 = String.Empty;
				try
				{
					if (!dataRow.IsNull("UserData1"))
					{
						userData1 = dataRow["UserData1"].ToString();
					}
				}
				catch { }

				string externalId = String.Empty;
				try
				{
					if (!dataRow.IsNull("ExternalID"))
					{
						externalId = dataRow["ExternalID"].ToString();
					}
				}
				catch { }


				string distributionLists = String.Empty;
				try
				{
					if (!dataRow.IsNull("EmailDistributionList"))
					{
						distributionLists = dataRow["EmailDistributionList"].ToString();
					}
				}
				catch { }

				cInfo = new QlmCustomerInfo(
						dataRow["FullName"].ToString(),
						dataRow["Email"].ToString(),
						dataRow["Phone"].ToString(),
						dataRow["Fax"].ToString(),
						dataRow["Mobile"].ToString(),
						dataRow["Company"].ToString(),
						dataRow["Address1"].ToString(),
						dataRow["Address2"].ToString(),
						dataRow["State"].ToString(),
						dataRow["Country"].ToString(),
						dataRow["IPAddress"].ToString(),
						dataRow["Zip"].ToString(),
						dataRow["City"].ToString(),
						dataRow["Notes"].ToString(),
						dataRow["CreatedByAffiliate"].ToString(),
						dataRow["CustomerID"].ToString(),
						includeInMail,
						privacyConsent,
						organizationId,
						loginName,
						userData1,
						externalId,
						distributionLists);
				cInfo.OrganizationInfo.OrganizationNotes = organizationNotes;
				cInfo.OrganizationInfo.OrganizationName = organizationName;
				try
				{
					// Each date is guarded separately here, so one bad value does not stop the
					// others from being set.
					if (!dataRow.IsNull("CreationDate"))
					{
						cInfo.CreationDate = (DateTime)dataRow["CreationDate"];
					}
				}
				catch { }
				try
				{
					if (!dataRow.IsNull("ModifiedDate"))
					{
						cInfo.ModifiedDate = (DateTime)dataRow["ModifiedDate"];
					}
				}
				catch { }
				try
				{
					if (!dataRow.IsNull("PrivacyConsentLastUpdate"))
					{
						cInfo.PrivacyConsentLastUpdate = (DateTime)dataRow["PrivacyConsentLastUpdate"];
					}
				}
				catch { }
			}
			return cInfo;
		}

		/// <summary>
		/// Get a customer's order. 
		/// </summary>
		public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
		{
			response = string.Empty;

			DataRowCollection orderDataRows = null;
			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string sResult = string.Empty;
			try
			{
				// The whole filter is encrypted with the admin key. A null orderID concatenates as
				// nothing, giving " where OrderID = ''".
				string filter = " where OrderID = '" + orderID?.Replace("'", "''") + "'";
				string encryptedFilter = wsUtils.EncryptString(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetOrder(GetWebServiceUrl(webServiceUrl), encryptedFilter, ref sResult);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetOrderRequest mlRequest = new QlmAspService.GetOrderRequest(encryptedFilter, sResult);

					QlmAspService.GetOrderResponse mlResponse = qlmService.GetOrderAsync(mlRequest).Result;
					response = mlResponse.result;

					sResult = mlResponse.dataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			ILicenseInfo builder = new LicenseInfo();
			string errorMessage = string.Empty;
			if (ParseResults(response, ref builder, ref errorMessage))
			{
				DataSet orderInfoResult = QlmXmlUtils.LoadDataSetFromXml(sResult);
				if (orderInfoResult != null && orderInfoResult.Tables[0].Rows.Count > 0)
				{
					orderDataRows = orderInfoResult.Tables[0].Rows;
				}
			}

			return orderDataRows;
		}

		/// <summary>
		/// Looks up UserData1 for an activation key after removing dashes and trimming. It returns
		/// an empty string when there is no row or no such column. response is passed back unparsed
		/// for the caller to check.
		/// </summary>
		public string GetUserData(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string userData = String.Empty;

			activationKey = activationKey.Replace("-", "");
			activationKey = activationKey.Trim();

			string dataSet = String.Empty;

			try
			{
				string filter = String.Format("where ActivationKey='{0}'", activationKey.Replace("'", "''"));
				string encryptedFilter = wsUtils.EncryptString(filter, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetUserData(GetWebServiceUrl(webServiceUrl), encryptedFilter, ref dataSet);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetUserDataRequest mlRequest = new QlmAspService.GetUserDataRequest(QlmWebServiceUtils.soapExtension, encryptedFilter, dataSet);

					QlmAspService.GetUserDataResponse mlResponse = qlmService.GetUserDataAsync(mlRequest).Result;
					response = mlResponse.result;
					dataSet = mlResponse.dataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			var ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				var dsRow = ds.Tables[0].Rows[0];
				if (dsRow != null)
				{
					try
					{
						userData = dsRow["UserData1"].ToString();
					}
					catch { }
				}
			}
			return userData;
		}

		/// <summary>
		/// Stores userData against the activation key. The key is encrypted as given, without the
		/// dash removal the read methods apply, and userData goes unencrypted. The result is true
		/// exactly when ParseResults accepts the reply, and errorMessage is filled by ParseResults.
		/// </summary>
		public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
		{
			errorMessage = string.Empty;
			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			var sResult = string.Empty;

			try
			{
				string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					sResult = this.SetUserData(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, userData);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					sResult = qlmService.SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, userData).Result.response;
				}
			}
			catch (System.Net.WebException e)
			{
				sResult = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			ILicenseInfo builder = new LicenseInfo();
			if (ParseResults(sResult, ref builder, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Like SetUserData, but it also passes computerID unencrypted so the server can target one
		/// activation-log entry.
		/// </summary>
		public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
		{
			errorMessage = string.Empty;
			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			var sResult = string.Empty;

			try
			{
				string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					sResult = this.SetUserDataInActivationLog(GetWebServiceUrl(webServiceUrl), encryptedActivationKey,
														computerID, userData);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					sResult = qlmService.SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension,
														encryptedActivationKey, computerID, userData).Result.response;
				}
			}
			catch (System.Net.WebException e)
			{
				sResult = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			ILicenseInfo builder = new LicenseInfo();
			if (ParseResults(sResult, ref builder, ref errorMessage))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads UserData1 from the activation-log entry that matches both the key and the
		/// computer. A null computerID becomes computerID=''.
		/// </summary>
		public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
		{
			response = string.Empty;

			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string userData = String.Empty;

			string dataSet = String.Empty;

			activationKey = activationKey.Replace("-", "");
			activationKey = activationKey.Trim();

			try
			{
				string filter = String.Format("where ActivationKey='{0}' and computerID='{1}'", activationKey.Replace("'", "''"), computerID?.Replace("'", "''"));
				string encryptedFilter = wsUtils.EncryptString(filter, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetUserDataFromActivationLog(GetWebServiceUrl(webServiceUrl), encryptedFilter, ref dataSet);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetUserDataFromActivationLogRequest mlRequest = new QlmAspService.GetUserDataFromActivationLogRequest(encryptedFilter, dataSet);

					QlmAspService.GetUserDataFromActivationLogResponse mlResponse = qlmService.GetUserDataFromActivationLogAsync(mlRequest).Result;
					response = mlResponse.result;
					dataSet = mlResponse.dataSet;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			var ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				var dsRow = ds.Tables[0].Rows[0];
				if (dsRow != null)
				{
					try
					{
						userData = dsRow["UserData1"].ToString();
					}
					catch { }
				}
			}
			return userData;

		}
		/// <summary>
		/// Returns the product-properties string the server sends for a normalized activation key,
		/// or an empty string on failure. Success is not checked here, so callers must inspect
		/// response.
		/// </summary>
		public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
		{
			response = string.Empty;
			DisplayNagDialog();

			EnsureProfessionalApiAllowed(webServiceUrl);

			string productProperties = String.Empty;

			activationKey = activationKey.Replace("-", "");
			activationKey = activationKey.Trim();

			try
			{
				var encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
				if (UseNetCoreServer(webServiceUrl))
				{
					response = this.GetProductProperties(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, ref productProperties);
				}
				else
				{
					QlmWebService.QlmService qlmService = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
					QlmAspService.GetProductPropertiesRequest mlRequest = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey);

					QlmAspService.GetProductPropertiesResponse mlResponse = qlmService.GetProductPropertiesAsync(mlRequest).Result;
					response = mlResponse.response;
					productProperties = mlResponse.productProperties;
				}
			}
			catch (System.Net.WebException e)
			{
				response = ConstructErrorResponse(Resources.exception, e, webServiceUrl);
			}

			return productProperties;
		}
    }
}
