#region

using System;
using System.Data;
using System.IO;
using System.Net;
using System.Xml.Serialization;

#endregion

namespace QlmLicenseLib;

/// <summary>
///   Implementation of IQlmLicense
/// </summary>
public partial class QlmLicense
{
	/// <summary>
	///   Returns the highest value of the given primary key in the given table.
	/// </summary>
	/// <param name="webServiceUrl"> The URL of the web service. </param>
	/// <param name="tableName"> The table to query. </param>
	/// <param name="primaryKey"> The primary key column of the table. </param>
	/// <returns> The highest key value, or -1 if it could not be determined. </returns>
	private long ReadLicenseValue(string webServiceUrl, string tableName, string primaryKey)
	{
		// -1 is returned whenever the query fails, the response is rejected or no row comes back,
		// so callers must treat it as "unknown".
		long maximumID = -1;
		var query = string.Empty;

		try
		{
			// The maximum is passed into the query format together with the primary key; at this
			// point it is still -1.
			query = string.Format(StringResourceLookup.kol(82630), primaryKey, maximumID);

			var dataSet = string.Empty;
			string? response = null;
			ffk.wrt(this, webServiceUrl, tableName, query, 1, ref dataSet, ref response);

			ILicenseInfo licenseInfo = LicenseInfoFactory.qmt();
			var errorMessage = string.Empty;
			if (LicenseResponseParser.scx(this, response, ref licenseInfo, ref errorMessage))
			{
				//Extract the dataset from the returned information
				var ds = DataSetParser.sjj(dataSet);
				if (ds != null)
				{
					//Check for the data we got back
					if (ds.Tables.Count > 0)
					{
						var dt = ds.Tables[0];
						if (dt != null && dt.Rows.Count > 0)
						{
							// Only the first row of the first table is read, so the query is
							// expected to return the highest key as a single row.
							maximumID = Convert.ToInt64(ds.Tables[0].Rows[0][primaryKey]);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			var consoleText = string.Format(StringResourceLookup.kol(82611), query, ExceptionMessageFormatter.mdm(ex));
			DiagnosticLogger.qnb(1, 610, StringResourceLookup.kol(82597), consoleText);
		}

		return maximumID;
	}

	/// <summary>
	///   Retrieves the records of a table in batches ordered by the primary key and merges them in one dataset.
	/// </summary>
	/// <param name="webServiceUrl"> The URL of the web service. </param>
	/// <param name="tableName"> The table to query. </param>
	/// <param name="primaryKey"> The primary key column of the table. </param>
	/// <param name="batchSize"> The number of records to retrieve per call. </param>
	/// <param name="query"> An optional filter. </param>
	/// <param name="dataSet"> The merged dataset as XML. </param>
	/// <param name="errorMessage"> The error message if the call failed. </param>
	/// <returns> True if at least one batch was retrieved successfully. </returns>
	public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize, string query, out string dataSet, out string errorMessage)
	{
		var success = false;
		errorMessage = string.Empty;
		dataSet = string.Empty;
		DataSet? mergedDataSet = null;
		long lastRecordId = 0;
		// The highest key is read once, before the loop, and every batch query is bounded by it.
		// Records added after this read are not fetched.
		var maximumId = ReadLicenseValue(webServiceUrl, tableName, primaryKey);
		var currentBatchSize = batchSize;
		string? response = null;
		ILicenseInfo licenseInfo;
		var retry = false;
		var batchQuery = string.Empty;

		try
		{
			// Each pass runs one batch. It repeats while a last key was read from a full batch
			// (lastRecordId > 0) or when the key type forced a retry without batching.
			do
			{
				batchQuery = query;
				if (!VersionStringChecker.lny(batchQuery))
				{
					batchQuery += StringResourceLookup.kol(89563);
				}

				// A zero key means the first batch, or that the previous pass read none. Either
				// way the query starts from the beginning of the table.
				if (lastRecordId == 0)
				{
					batchQuery += string.Format(StringResourceLookup.kol(89489), primaryKey, maximumId);
				}
				else
				{
					batchQuery += string.Format(StringResourceLookup.kol(89512), primaryKey, lastRecordId, maximumId);
					// Reset so that the loop ends unless this batch yields a new last key.
					lastRecordId = 0;
				}

				retry = false;
				ffk.wrt(this, webServiceUrl, tableName, batchQuery, currentBatchSize, ref dataSet, ref response);
				licenseInfo = LicenseInfoFactory.qmt();
				if (LicenseResponseParser.scx(this, response, ref licenseInfo, ref errorMessage))
				{
					success = true;
					var ds = DataSetParser.sjj(dataSet);
					if (ds != null && ds.Tables.Count > 0)
					{
						var dt = ds.Tables[0];
						if (dt != null && dt.Rows.Count > 0)
						{
							var rowCount = ds.Tables[0].Rows.Count;
							// A batch size of -1 means everything is fetched in one call, so no
							// last key is tracked.
							if (currentBatchSize != -1)
							{
								var lastId = ds.Tables[0].Rows[rowCount - 1][primaryKey];
								if (lastId != null)
								{
									try
									{
										// A boxed int cannot be unboxed as long, so the key type
										// is checked before the cast. Any other type makes the
										// cast throw, which the catch below handles.
										if (StringMatcher.mfa(PropertyNameResolver.wwj(lastId.GetType()), StringResourceLookup.kol(89425)))
										{
											lastRecordId = (int)lastId;
										}
										else
										{
											lastRecordId = (long)lastId;
										}
									}
									catch
									{
										//The key cannot be used for batching, so retrieve the records in one call
										currentBatchSize = -1;
										retry = true;
									}
								}
							}

							if (!retry)
							{
								// A batch with fewer rows than requested is treated as the last
								// one. For example, 37 rows with a batch size of 100 sets -1 and
								// ends the loop.
								if (rowCount < batchSize)
								{
									lastRecordId = -1;
								}

								if (mergedDataSet == null)
								{
									// The first batch becomes the merge target. Later batches are
									// merged into it, so rows with the same key are combined
									// rather than duplicated.
									mergedDataSet = ds;
								}
								else
								{
									mergedDataSet.Merge(ds);
								}
							}
						}
					}
				}
			} while (lastRecordId > 0 || retry);

			if (mergedDataSet != null)
			{
				dataSet = SerializeDataSet(mergedDataSet);
			}
		}
		catch (Exception ex)
		{
			DiagnosticLogger.qnb(1, 615, StringResourceLookup.kol(89431), ExceptionMessageFormatter.mdm(ex));
		}

		return success;
	}

	/// <summary>
	///   Serializes the given dataset to XML.
	/// </summary>
	/// <param name="dataSet"> The dataset to serialize. </param>
	/// <returns> The XML of the dataset, or an empty string if serialization failed. </returns>
	private static string SerializeDataSet(DataSet dataSet)
	{
		try
		{
			// The bytes are decoded only after Serialize returns, while the writer is still open.
			using (var stream = new MemoryStream())
			using (TextWriter writer = new StreamWriter(stream))
			{
				var serializer = new XmlSerializer(typeof(DataSet));
				serializer.Serialize(writer, dataSet);
				return DefaultPathProvider.mmk().GetString(stream.ToArray());
			}
		}
		catch (Exception)
		{
		}

		return string.Empty;
	}

	/// <summary>
	///   Sends the contents of a file together with the encrypted data to the web service.
	/// </summary>
	/// <param name="webServiceUrl"> The URL of the web service. </param>
	/// <param name="fileName"> The file to send. </param>
	/// <param name="data"> The data to encrypt and send. </param>
	/// <param name="response"> The response of the web service. </param>
	private bool TryInvokeService(string webServiceUrl, string fileName, string data, out string response)
	{
		var success = false;
		response = string.Empty;

		// A missing file is reported by throwing, before any service call is attempted.
		if (!File.Exists(fileName))
		{
			throw ExceptionFactory.mmc(string.Format(StringResourceLookup.kol(90054), fileName));
		}

		byte[]? fileContents = null;
		var extension = ByteConverter.mli(Path.GetExtension(fileName));
		// Files with these two extensions are sent as raw bytes. All other files are read as text
		// and converted before sending.
		if (StringMatcher.mfa(extension, StringResourceLookup.kol(90085)) || StringMatcher.mfa(extension, StringResourceLookup.kol(90089)))
		{
			fileContents = File.ReadAllBytes(fileName);
		}
		else
		{
			string text;
			using (var reader = new StreamReader(fileName, DefaultPathProvider.mmk()))
			{
				text = ReaderText.lvy(reader);
			}

			fileContents = fho.wwb(this, text);
		}

		try
		{
			var encryptedData = ActivationKeyEncryptor.qul(wsUtils, data, KeyEncodingProvider.sdd(wsUtils), encryptionEncoding);
			// Two transports are used depending on this check. Both paths send the same encrypted
			// data and file contents.
			if (ServiceAvailabilityChecker.sap(this, webServiceUrl))
			{
				response = fhw.wwr(this, ServiceEndpointResolver.sar(this, webServiceUrl), encryptedData, fileContents);
			}
			else
			{
				var qlmService = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
				response = fhy.wwv(fhx.wwt(qlmService, QlmWebServiceUtils.soapExtension, encryptedData, fileContents)).result;
			}
		}
		catch (WebException ex)
		{
			response = ErrorMessageBuilder.sdb(this, ErrorContextProvider.scz(), ex, webServiceUrl);
		}

		// success is never set to true here, so the result returned is always false.
		return success;
	}

	/// <summary>
	///   Retrieves the e-mail addresses of the customers.
	/// </summary>
	/// <param name="webServiceUrl"> The URL of the web service. </param>
	/// <returns> A dataset with the customers, or null. </returns>
	public DataSet GetCustomerEmails(string webServiceUrl)
	{
		LicenseSessionStarter.sal(this);
		ServiceUrlBinder.san(this, webServiceUrl);
		var dataSetXml = string.Empty;

		try
		{
			var fieldName = StringResourceLookup.kol(89827);
			var encryptedData = ActivationKeyEncryptor.qul(wsUtils, fieldName, KeyEncodingProvider.sdd(wsUtils), encryptionEncoding);
			var filter = StringResourceLookup.kol(89849);
			if (ServiceAvailabilityChecker.sap(this, webServiceUrl))
			{
				fhz.wwx(this, ServiceEndpointResolver.sar(this, webServiceUrl), encryptedData, filter, ref dataSetXml);
			}
			else
			{
				var qlmService = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
				var request = fia.wwz(QlmWebServiceUtils.soapExtension, encryptedData, filter);
				var result = fic.wxd(fib.wxb(qlmService, request));
				dataSetXml = result.dataSet;
			}
		}
		catch (WebException)
		{
		}

		var ds = DataSetParser.sjj(dataSetXml);
		if (ds != null)
		{
			try
			{
				// A primary key is set on the first table so that rows can be looked up by key. If
				// the column is missing or the key column holds duplicates, the failure is only
				// logged and the dataset is returned without a key.
				var keys = new DataColumn[1];
				keys[0] = ds.Tables[0].Columns[StringResourceLookup.kol(89754)];
				ds.Tables[0].PrimaryKey = keys;
			}
			catch (Exception ex)
			{
				DiagnosticLogger.qnb(1, 585, StringResourceLookup.kol(89767), string.Format(StringResourceLookup.kol(89781), ExceptionMessageFormatter.mdm(ex)));
			}
		}

		return ds;
	}

	/// <summary>
	///   Retrieves the customers that match the given filter.
	/// </summary>
	/// <param name="webServiceUrl"> The URL of the web service. </param>
	/// <param name="fieldName"> The field to filter on. </param>
	/// <param name="fieldOperator"> The filter operator to use. </param>
	/// <param name="fieldValue"> The filter value. </param>
	/// <param name="response"> The response of the web service. </param>
	/// <returns> A dataset with the customers, or null. </returns>
	public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
	{
		response = string.Empty;
		LicenseSessionStarter.sal(this);
		ServiceUrlBinder.san(this, webServiceUrl);
		var dataSetXml = string.Empty;

		try
		{
			var encryptedField = ActivationKeyEncryptor.qul(wsUtils, fieldName, KeyEncodingProvider.sdd(wsUtils), encryptionEncoding);
			if (ServiceAvailabilityChecker.sap(this, webServiceUrl))
			{
				response = fie.wxh(this, ServiceEndpointResolver.sar(this, webServiceUrl), encryptedField, fieldOperator, fieldValue, ref dataSetXml);
			}
			else
			{
				var qlmService = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
				// dataSetXml is still empty when the request is built.
				var request = fif.wxj(QlmWebServiceUtils.soapExtension, encryptedField, fieldOperator, fieldValue, dataSetXml);
				var result = fih.wxn(fig.wxl(qlmService, request));
				response = result.result;
				dataSetXml = result.dataSet;
			}
		}
		catch (WebException ex)
		{
			response = ErrorMessageBuilder.sdb(this, ErrorContextProvider.scz(), ex, webServiceUrl);
		}

		var ds = DataSetParser.sjj(dataSetXml);
		if (ds != null)
		{
			try
			{
				var keys = new DataColumn[1];
				keys[0] = ds.Tables[0].Columns[StringResourceLookup.kol(89699)];
				ds.Tables[0].PrimaryKey = keys;
			}
			catch (Exception ex)
			{
				DiagnosticLogger.qnb(1, 585, StringResourceLookup.kol(89708), string.Format(StringResourceLookup.kol(89608), ExceptionMessageFormatter.mdm(ex)));
			}
		}

		return ds;
	}
}
