/*
 * Queries a license web service for customer, order and license data, and turns the XML replies
 * into data sets or customer-info objects. The public methods other than GetCustomersInfoEx first
 * run LicenseStateGuard.Check and ServiceUrlValidator.Validate. Each request encrypts its query
 * value with wsUtils, a key provider and encryptionEncoding. It then tries the endpoint resolved
 * for an available service, or, when AspEndpointDetector accepts the URL, a QlmService client
 * built with enableSoapExtension; when neither check passes, no request is sent and the reply
 * strings stay empty. WebExceptions become reply text through WebExceptionHandler or are dropped,
 * and XML replies go through DataSetConverter before table 0 is read.
 */
using System;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using System.Web;
using QlmLicenseLib.QlmAspService;
using System.Security.Principal;
using System.Security.AccessControl;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Sends an encrypted customer order number together with a byte profile of the file at
        /// location, and puts the service reply, or the handled WebException text, in response.
        /// Only the request sits inside the try block, so a missing file or a failure while
        /// building the profile reaches the caller instead of becoming response text.
        /// </summary>
        bool QueryLicenseService(string webServiceUrl, string location, string customerOrderNumber, out string response)
        {
            bool retVal = false;
            response = string.Empty;

            // The existence check runs before the try, so the exception built by
            // ExceptionFactory5, with location formatted into its message, propagates to the
            // caller.
            if (!FileExistence.Exists(location))
                throw ExceptionFactory5.Create(StringFormatter.Format(StringResources.GetString(113266), location));

            byte[] installerFileProfile = null;
            // Text read from the file is compared with two resource strings; if either matches,
            // the file's own bytes become the profile.
            string installerFileExt = StringConverter2.Convert(FileBytesReader.Read(location));
            if (StringComparer.AreEqual(installerFileExt, StringResources.GetString(111763)) || StringComparer.AreEqual(installerFileExt, StringResources.GetString(111792)))
                installerFileProfile = FileBytesLoader.Load(location);
            else
            {
                // Otherwise the profile comes from ActivationKeyResolver, given the path resolved
                // from a URL built from location and the EncodingProvider4 value.
                string installerDir = PathResolver.Resolve(ActivationUrlBuilder.Build(location, EncodingProvider4.GetValue()));
                installerFileProfile = ActivationKeyResolver.Resolve(this, installerDir);
            }

            try
            {
                // Encryption runs inside the try, but only WebException is caught, so any other
                // failure here propagates.
                var encryptedStr = ValueEncryptor.Encrypt(wsUtils, customerOrderNumber, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
				// The available-service path is tried first and the ASP path only when it fails;
				// if neither applies, response stays empty.
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					response = LicenseFetcher.Fetch(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedStr, installerFileProfile);
				}
                else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService windowsHostsWebService = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                    // From here on webServiceUrl holds the client's URL, which is what
                    // WebExceptionHandler receives if the read below fails.
                    webServiceUrl = ServiceUrlExtractor.GetUrl(windowsHostsWebService);
                    response = LicenseDataReader2.Read(windowsHostsWebService, encryptedStr, installerFileProfile);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            return retVal;
        }

        #region - IQlmCustomer Members -

        /// <summary>
        /// Requests the customer e-mail list with a fixed encrypted query and returns the reply as
        /// parsed by DataSetConverter, which may be null. WebExceptions are swallowed, so a failed
        /// request leaves response as it was before the failing call and that value is still
        /// parsed.
        /// </summary>
        public System.Data.DataSet GetCustomerEmails(string webServiceUrl)
        {
            LicenseStateGuard.Check(this);
            ServiceUrlValidator.Validate(this, webServiceUrl);

            var retVal = new System.Data.DataSet();
            var response = string.Empty;

            try
            {
                // The encrypted value is a fixed resource string, not caller input; queryKey is
                // sent alongside it on both paths.
                var encryptedStr = ValueEncryptor.Encrypt(wsUtils, StringResources.GetString(111632), EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                var serviceResult = string.Empty;
                var queryKey = StringResources.GetString(112592);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					// The two paths swap positions for their outputs: here the reply reaches
					// response through the ref argument, while the ASP path returns it; either way
					// response is what gets parsed.
					serviceResult = CustomerEmailFetcher.Fetch(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedStr, queryKey, ref response);
				}
                else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService windowsHostsWebService = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(windowsHostsWebService);
                    response = CustomerEmailReader.Read(windowsHostsWebService, encryptedStr, queryKey, ref serviceResult);
                }
            }
            catch (System.Net.WebException) { }

            // The empty DataSet created above is replaced by whatever the converter yields for
            // response.
            retVal = DataSetConverter.Convert(response);
            if (retVal != null)
            {
                try
                {
                    // A one-element column array, built from table 0 and a resource string, is
                    // applied to table 0; any exception in this step is only logged, and the
                    // parsed data set is still returned.
                    var columns = new DataColumn[1];
                    columns[0] = ColumnFactory.Create(ColumnNameReader.Read(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(retVal), 0)), StringResources.GetString(112541));
                    TableColumnSetter.Apply(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(retVal), 0), columns);
                }
                catch (Exception ex)
                {
                    DiagnosticLog.Write(1, 585, StringResources.GetString(112520), StringFormatter.Format(StringResources.GetString(112518), ExceptionFormatter.Format(ex)));
                }
            }
            return retVal;
        }

		/// <summary>
		/// Looks up customers matching fieldName, fieldOperator and fieldValue and returns a
		/// DataSet parsed from customersXml, not from response. response carries the
		/// available-service reply or the handled WebException text; the ASP path leaves it empty.
		/// </summary>
		public System.Data.DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
		{
			LicenseStateGuard.Check(this);
			ServiceUrlValidator.Validate(this, webServiceUrl);

			var retVal = new System.Data.DataSet();
			response = string.Empty;
			var customersXml = string.Empty;
			string queryResult = null;

            try
            {
                // Only fieldName is encrypted, and only the available-service path uses the
                // result; operator and value are sent as given.
                var encryptedStr = ValueEncryptor.Encrypt(wsUtils, fieldName, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					response = CustomerInfoQuery.Query(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedStr, fieldOperator, fieldValue, ref customersXml);
				}
                else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    // The client is created only to read its URL; the query itself goes through
                    // CustomerQueryFetcher, using that URL.
                    webServiceUrl = ServiceUrlExtractor.GetUrl(ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension));
                    string queryParams = string.Empty;

                    // With an empty fieldName, queryParams stays empty and no filter text is
                    // passed; otherwise all three filter parts are formatted into one string.
                    if (!StringEmptyChecker.IsEmpty(fieldName))
						queryParams = ErrorMessageFormatter2.Format(StringResources.GetString(112451), fieldName, fieldOperator, fieldValue);

					// The resource string passed as the fourth argument is the same one used below
					// to build the column for table 0; queryResult is filled but not read by this
					// method.
					CustomerQueryFetcher.Fetch(this, webServiceUrl, StringResources.GetString(112491), StringResources.GetString(112411), 10000, queryParams, ref customersXml, ref queryResult);
				}
			}
			catch (System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}

			// Parsing uses customersXml, so a WebException leaves it empty while response carries
			// the error text.
			retVal = DataSetConverter.Convert(customersXml);
			if (retVal != null)
			{
				try
				{
					var columns = new DataColumn[1];
                    // Same column step as in GetCustomerEmails; failures are logged and the parsed
                    // data set is still returned.
                    columns[0] = ColumnFactory.Create(ColumnNameReader.Read(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(retVal), 0)), StringResources.GetString(112411));
                    TableColumnSetter.Apply(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(retVal), 0), columns);
				}
				catch (Exception ex)
				{
                    DiagnosticLog.Write(1, 585, StringResources.GetString(112406), StringFormatter.Format(StringResources.GetString(112388), ExceptionFormatter.Format(ex)));
                }
			}
			return retVal;
		}
		
		/// <summary>
		/// Turns the rows of table 0 from CustomerInfoFetcher into customer-info objects, one array
		/// slot per row, and returns null when there is no data set, no table or no row. A row that
		/// throws while its required fields are read leaves its slot null but still advances the
		/// index, so three rows whose second fails give [info, null, info].
		/// </summary>
		public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
		{
			IQlmCustomerInfo[] retVal = null;
			DataSet data = null;
			var logErrors = string.Empty;

			// logErrors receives text from the fetcher that this method doesn't read.
			data = CustomerInfoFetcher.Fetch(this, webServiceUrl, fieldName, fieldOperator, fieldValue, ref logErrors);
			if ((data != null) && (CollectionCounter.Count(DataSetTableCollectionAccessor.GetTables(data)) > 0))
			{
				// Only table 0 is counted; any further tables in the reply are ignored.
				int totalRows = CollectionCounter.Count(ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(data), 0)));

				if (totalRows > 0)
				{
					// The array is sized from the row count before any row is parsed, so failed
					// rows remain as null slots instead of shrinking it.
					retVal = new QlmCustomerInfo[totalRows];
					int i = 0;
                    foreach (DataRow aRow in ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(data), 0)))
					{
						try
						{
							#region -- Get Row Values --

							// Each optional field is read in its own try with a default, so a
							// missing column or bad value affects only that field: false for both
							// flags, -1 for the plan state and empty strings for the text fields.
							bool isplanmaintenanceexpired = false;
							try
							{
                                isplanmaintenanceexpired = BoolParser.Parse(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112359))));
							}
							catch
							{}
							bool isbanned = false;
							try
							{
                                isbanned = BoolParser.Parse(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112315))));
							}
							catch
							{}
							string customerName = string.Empty;
							try
							{
                                // Text fields are tested with ColumnChecker.IsNull first; a null
                                // column keeps the empty default.
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112219)))
                                    customerName = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112219)));
							}
							catch
							{}
							string customerEmail = string.Empty;
							try
							{
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112253)))
                                    customerEmail = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112253)));
							}
							catch
							{}
							// -1 is kept when the column is null or reading it throws.
							int maintplanstate = -1;
							try
							{
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112239)))
                                    IntParser.TryParse(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112239))), ref maintplanstate);
							}
							catch
							{}
							string referralname = string.Empty;
							try
							{
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112158)))
                                    referralname = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112158)));
							}
							catch
							{}
							string referenceid = string.Empty;
							try
							{
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112136)))
                                    referenceid = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112136)));
							}
							catch
							{}
							string lastipused = string.Empty;
							try
							{
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112130)))
                                    lastipused = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112130)));
							}
							catch
							{}
							string comments = string.Empty;
							try
							{
                                if (!ColumnChecker.IsNull(aRow, StringResources.GetString(112189)))
                                    comments = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112189)));
							}
							catch
							{}

                            #endregion

                            // The sixteen values passed first have neither null checks nor their
                            // own try, so any exception while reading them sends the row to the
                            // outer catch and leaves its slot null.
                            QlmCustomerInfo customerInfo = CustomerInfoFactory.Create(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(112163))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(111068))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(111027))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(111017))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(110934))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(110901))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(110757))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(110608))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(111556))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(109005))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(109042))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(108955))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(108959))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(108948))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(108938))),
                                                            StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(108989))),
                                                            isplanmaintenanceexpired, isbanned, maintplanstate, referralname,
                                                            referenceid, lastipused, comments);

                            // The object is stored before e-mail, name and dates are set, so an
                            // exception in those later steps keeps the entry, with the values
                            // after the failing one unset.
                            retVal[i] = customerInfo;
                            CustomerEmailSetter.Set(CustomerInfoWrapper.Wrap(retVal[i]), customerEmail);
                            CustomerNameSetter.Set(CustomerInfoWrapper.Wrap(retVal[i]), customerName);

							// Each date is cast directly to DateTime; a value of another type
							// throws into the shared outer catch and skips the dates after it,
							// unlike GetCustomerInfo, where each date has its own try.
							if (!ColumnChecker.IsNull(aRow, StringResources.GetString(108967)))
								DateSetterA.Set(retVal[i], (DateTime)DataRowReader.GetValue(aRow, StringResources.GetString(108967)));

							if (!ColumnChecker.IsNull(aRow, StringResources.GetString(108121)))
								DateSetterB.Set(retVal[i], (DateTime)DataRowReader.GetValue(aRow, StringResources.GetString(108121)));

							if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121960)))
								DateSetterC.Set(retVal[i], (DateTime)DataRowReader.GetValue(aRow, StringResources.GetString(121960)));
						}
						catch
						{ }
						// The index advances even for failed rows, so every slot stays aligned
						// with its row position in table 0.
						i++;
					}
				}
            }
            return retVal;
        }

        #endregion

        #region - IQlmLicense Members -

		/// <summary>
		/// Fetches the customer tied to activationKey and builds one customer-info object from the
		/// first row of table 0, or returns null when no row comes back. Unlike GetCustomersInfoEx,
		/// no catch surrounds the required fields, so an exception while reading them leaves the
		/// method.
		/// </summary>
		public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
		{
			IQlmCustomerInfo retVal = null;
			LicenseStateGuard.Check(this);
			ServiceUrlValidator.Validate(this, webServiceUrl);
			DataSet dataInfo = null;
			var errors = string.Empty;
			// A resource substring is removed from the key before it is encrypted and embedded in
			// the filter.
			activationKey = StringReplacer.Replace(activationKey, StringResources.GetString(122388), "");

			try
			{
                // This method encrypts with ComputerKeyProvider's key, while the other queries
                // here use EncryptionKeyProvider.
                var encryptedStr = ValueEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                var encryptedContactFilter = ValueEncryptor.Encrypt(wsUtils, StringResources.GetString(122418), ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                var contactFieldName = StringResources.GetString(121308);
                // The filter value is the cleaned key placed between two copies of the same
                // resource string.
                var activationKeyFilter = StringJoiner2.Join(StringResources.GetString(121324), activationKey, StringResources.GetString(121324));

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    // The available-service path goes straight to the filter query; the encrypted
                    // key on its own is sent only by the ASP verifier.
                    LicenseActivator.Activate(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedContactFilter, contactFieldName, activationKeyFilter, ref errors);
                }
                else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService windowsHostsWebService = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(windowsHostsWebService);
                    try
                    {
                        // A SoapException from the key lookup falls back to the same filter query
                        // used by the available-service path; other exception types, apart from
                        // WebException, propagate.
                        ActivationVerifier.Verify(windowsHostsWebService, encryptedStr, ref errors);
                    }
                    catch (System.Web.Services.Protocols.SoapException)
                    {
                        ActivationFallback.Run(windowsHostsWebService, encryptedContactFilter, contactFieldName, activationKeyFilter, ref errors);
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // The handler's return value is discarded, so after a WebException errors keeps
                // what it held before the failed call.
                WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            // errors is the variable the service calls fill, and it is what gets parsed into the
            // result.
            dataInfo = DataSetConverter.Convert(errors);
            if ((dataInfo != null) && (CollectionCounter.Count(DataSetTableCollectionAccessor.GetTables(dataInfo)) > 0) && (CollectionCounter.Count(ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(dataInfo), 0))) > 0))
            {
                // Only the first row is used; any further rows are ignored.
                DataRow aRow = DataRowFactory.GetRow(ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(dataInfo), 0)), 0);
				bool isplanmaintenanceexpired = false;
				try
				{
                    isplanmaintenanceexpired = BoolParser.Parse(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121208))));
				}
				catch
				{}
				bool isbanned = false;
				try
				{
                    isbanned = BoolParser.Parse(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121097))));
				}
				catch
				{}
				string customerName = string.Empty;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121050)))
                        customerName = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121050)));
				}
				catch
				{}
				string customerEmail = string.Empty;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121035)))
                        customerEmail = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121035)));
				}
				catch
				{}
				int maintplanstate = -1;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121085)))
                        IntParser.TryParse(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121085))), ref maintplanstate);
				}
				catch
				{}
				string referralname = string.Empty;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(120962)))
                        referralname = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120962)));
				}
				catch
				{}
				string referenceid = string.Empty;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121020)))
                        referenceid = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121020)));
				}
				catch
				{}
				string lastipused = string.Empty;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121785)))
                        lastipused = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121785)));
				}
				catch
				{}
				string comments = string.Empty;
				try
				{
                    if (!ColumnChecker.IsNull(aRow, StringResources.GetString(121782)))
                        comments = StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121782)));
				}
				catch
				{}

                // These sixteen values are read with no guard and no surrounding catch, so a
                // failure here reaches the caller.
                retVal = CustomerInfoFactory.Create(StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121692))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121685))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121675))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121667))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121671))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121726))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(121654))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120758))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120656))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120662))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120654))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120696))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120700))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120689))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120695))),
                                                StringConverter.Convert(DataRowReader.GetValue(aRow, StringResources.GetString(120627))),
                                                isplanmaintenanceexpired, isbanned, maintplanstate, referralname,
                                                referenceid, lastipused, comments);

                CustomerEmailSetter.Set(CustomerInfoWrapper.Wrap(retVal), customerEmail);
                CustomerNameSetter.Set(CustomerInfoWrapper.Wrap(retVal), customerName);

				// Each date has its own try, so a failing cast or read skips only that date and
				// the others are still applied.
				try
				{
					if (!ColumnChecker.IsNull(aRow, StringResources.GetString(120622)))
						DateSetterA.Set(retVal, (DateTime)DataRowReader.GetValue(aRow, StringResources.GetString(120622)));
				}
				catch
				{}
				try
				{
					if (!ColumnChecker.IsNull(aRow, StringResources.GetString(120539)))
						DateSetterB.Set(retVal, (DateTime)DataRowReader.GetValue(aRow, StringResources.GetString(120539)));
				}
				catch
				{}
				try
				{
					if (!ColumnChecker.IsNull(aRow, StringResources.GetString(120520)))
						DateSetterC.Set(retVal, (DateTime)DataRowReader.GetValue(aRow, StringResources.GetString(120520)));
				}
				catch
				{}
			}
			return retVal;
		}

		/// <summary>
		/// Fetches an order by orderID and returns the rows of table 0, but only when
		/// LicenseValidator2 accepts response; otherwise, or when that table has no rows, it
		/// returns null. response holds the service reply or the handled WebException text, while
		/// the order XML comes back separately in orderXml.
		/// </summary>
		public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
		{
            DataRowCollection retVal = null;
			response = string.Empty;

			LicenseStateGuard.Check(this);
			ServiceUrlValidator.Validate(this, webServiceUrl);

			var dataOrder = new System.Data.DataSet();
			var orderXml = string.Empty;
			string orderInfoXml;
            string plainXML;

			try
			{
                // The order ID is placed between two resource strings and the combined text is
                // encrypted as one value.
                plainXML = StringJoiner2.Join(StringResources.GetString(119092), orderID, StringResources.GetString(117874));
                orderInfoXml = ValueEncryptor.Encrypt(wsUtils, plainXML, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

				if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
				{
					response = OrderQueryFetcher.Fetch(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), orderInfoXml, ref orderXml);
				}
                else if (AspEndpointDetector.IsAspEndpoint(this, webServiceUrl))
                {
                    QlmService windowsHostsWebService = ServiceClientFactory.Create(this, webServiceUrl, ServiceCredentialProvider.GetCredentials(this), enableSoapExtension);
                    webServiceUrl = ServiceUrlExtractor.GetUrl(windowsHostsWebService);
                    response = OrderQueryReader.Read(windowsHostsWebService, orderInfoXml, ref orderXml);
                }
            }
			catch (System.Net.WebException ex)
			{
				response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
			}

			// info and encodedGuid are filled by the validator, but only its boolean result is
			// used here.
			ILicenseInfo info = LicenseInfoFactory.Create();
			var encodedGuid = string.Empty;
            if (LicenseValidator2.Validate(this, response, ref info, ref encodedGuid))
            {
				dataOrder = DataSetConverter.Convert(orderXml);
				// With zero rows retVal stays null, so callers get null both for a rejected reply
				// and for an empty order.
				if ((dataOrder != null) && (CollectionCounter.Count(ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(dataOrder), 0))) > 0))
				{
					retVal = ColumnAccessor.GetRows(TableAccessor.GetTable(DataSetTableCollectionAccessor.GetTables(dataOrder), 0));
				}
            }
			return retVal;
		}
        #endregion
	}
}
