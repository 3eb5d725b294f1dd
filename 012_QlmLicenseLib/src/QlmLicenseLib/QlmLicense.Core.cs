/*
 * Fetches customer, order and user-data records from a remote license web service and turns the
 * first table of each returned DataSet into customer info objects, row collections or a string.
 * GetCustomersInfoEx hands its field filter to CustomerQuery.QueryCustomers and maps every row it
 * gets back. GetCustomerInfo, GetOrder and GetUserData each call ServiceInitializer and
 * ServiceUrlConfigurator first, then encrypt a request payload with wsUtils and
 * encryptionEncoding. When ConnectionChecker.CheckConnection returns true they use a direct call
 * (CreateQlmWebService or CustomerInfoLoader2); otherwise they send a SOAP request through a
 * client from ServiceClientFactory. The reply is a result string plus serialized DataSet text,
 * which DataSetDeserializer.ParseDataSet decodes, while a WebException is turned into a result
 * string by WebExceptionHandler.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public methods
        /// <summary>
        /// Returns null when the query yields no DataSet, no tables or zero rows; otherwise it
        /// returns an array with exactly one slot per row of the first table.
        /// </summary>
        public IQlmCustomerInfo[] GetCustomersInfoEx( string webServiceUrl, string fieldName, string fieldOperator, string fieldValue )
        {
            string response = string.Empty;
            IQlmCustomerInfo[] customerInfos = null;
            var dataSet = CustomerQuery.QueryCustomers( this, webServiceUrl, fieldName, fieldOperator, fieldValue, ref response );
            if ( dataSet != null && dataSet.Tables.Count > 0 )
            {
                var numRows = dataSet.Tables[0].Rows.Count;
                if ( numRows > 0 )
                {
                    // If a row throws before Create2's result is stored, its slot stays null; if
                    // it throws in a later setter, the slot keeps a partly filled object. For
                    // example, three rows where the second lacks "ID" give [info, null, info].
                    customerInfos = new QlmCustomerInfo[numRows];

                    int i = 0;
                    foreach ( DataRow row in dataSet.Tables[0].Rows )
                    {
                        try
                        {
                            // Each optional column is read in its own try, so a missing column or
                            // an unconvertible value falls back to its default (false, empty
                            // string or -1) without dropping the row.
                            var isSubscription = false;
                            try { isSubscription = Convert.ToBoolean( Convert.ToString( row[ "Subscription" ] ) ); } catch { }
                            var isTrial = false;
                            try { isTrial = Convert.ToBoolean( Convert.ToString( row[ "Trial" ] ) ); } catch { }
                            var manufacturer = string.Empty;
                            try { if ( row.IsNull( "Manufacturer" ) == false ) manufacturer = Convert.ToString( row[ "Manufacturer" ] ); } catch { }
                            var subscriptionID = string.Empty;
                            try { if ( row.IsNull( "SubscriptionID" ) == false ) subscriptionID = Convert.ToString( row[ "SubscriptionID" ] ); } catch { }
                            var subscriptionStatus = -1;
                            // A null or missing column keeps -1, but a present value that fails to
                            // parse becomes 0, because TryParse writes 0 on failure; "abc"
                            // therefore yields 0, not -1.
                            try { if ( row.IsNull( "SubscriptionStatus" ) == false ) Int32.TryParse( Convert.ToString( row[ "SubscriptionStatus" ] ), out subscriptionStatus ); } catch { }
                            var firstName = string.Empty;
                            try { if ( row.IsNull( "FirstName" ) == false ) firstName = Convert.ToString( row[ "FirstName" ] ); } catch { }
                            var lastName = string.Empty;
                            try { if ( row.IsNull( "LastName" ) == false ) lastName = Convert.ToString( row[ "LastName" ] ); } catch { }
                            var company = string.Empty;
                            try { if ( row.IsNull( "Company" ) == false ) company = Convert.ToString( row[ "Company" ] ); } catch { }
                            var address = string.Empty;
                            try { if ( row.IsNull( "Address" ) == false ) address = Convert.ToString( row[ "Address" ] ); } catch { }

                            // Required columns are read without guards, so a missing column throws
                            // and the outer catch abandons the row. A DBNull value becomes an
                            // empty string through Convert.ToString.
                            customerInfos[i] = CustomerInfoFactory.Create2( Convert.ToString( row[ "ID" ] ), Convert.ToString( row[ "AccountID" ] ),
                                Convert.ToString( row[ "ActivationKey" ] ), Convert.ToString( row[ "EMail" ] ),
                                Convert.ToString( row[ "ProductID" ] ), Convert.ToString( row[ "ResellerID" ] ),
                                Convert.ToString( row[ "Product" ] ), Convert.ToString( row[ "Version" ] ),
                                Convert.ToString( row[ "CustomerState" ] ), Convert.ToString( row[ "LicenseType" ] ),
                                Convert.ToString( row[ "LicenseDesc" ] ), Convert.ToString( row[ "Quantity" ] ),
                                Convert.ToString( row[ "Licensee" ] ), Convert.ToString( row[ "TransactionType" ] ),
                                Convert.ToString( row[ "Reseller" ] ), Convert.ToString( row[ "OrderID" ] ),
                                isSubscription, isTrial, subscriptionStatus, firstName, lastName, company, address );

                            // These run only after Create2, since they modify the object it built:
                            // subscriptionID goes to CustomerEmailSetter.SetEmail and manufacturer
                            // to CustomerNameSetter.SetName.
                            CustomerEmailSetter.SetEmail( CustomerOptionsReader.Unwrap( customerInfos[i] ), subscriptionID );
                            CustomerNameSetter.SetName( CustomerOptionsReader.Unwrap( customerInfos[i] ), manufacturer );

                            // Null is checked, but the value is cast directly, so a non-DateTime
                            // value throws here and skips the remaining date setters for this row.
                            if ( row.IsNull( "DateSubscriptionStatusChanged" ) == false ) CustomerCreatedDateSetter.SetCreatedDate( customerInfos[i], (DateTime)row[ "DateSubscriptionStatusChanged" ] );
                            if ( row.IsNull( "DateSubscriptionEnds" ) == false ) CustomerExpiryDateSetter.SetExpiryDate( customerInfos[i], (DateTime)row[ "DateSubscriptionEnds" ] );
                            if ( row.IsNull( "DateModified" ) == false ) CustomerLastAccessDateSetter.SetLastAccessDate( customerInfos[i], (DateTime)row[ "DateModified" ] );
                        }
                        catch { }
                        // The counter sits outside the try, so a failed row still consumes its
                        // slot and later rows stay aligned with their row index.
                        i++;
                    }
                }
            }

            return customerInfos;
        }
        /// <summary>
        /// Returns the customer for one activation key, or null when no row comes back. The key
        /// must not be null, because Replace runs before any try; dashes are stripped, so "AB-CD"
        /// is sent as "ABCD".
        /// </summary>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            string result = string.Empty;
            IQlmCustomerInfo customerInfo = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string response = string.Empty;
            activationKey = activationKey.Replace("-", "");

            // Every path through the body ends at the break, so the loop body runs once.
            while (true)
            {
                try
                {
                    // fileContents carries the encrypted key for the activation-key SOAP request.
                    // customerName is the encryption of an empty string and goes to the fallback
                    // request and to LoadCustomerInfo. customerKey wraps the key between two
                    // copies of the same resolved string.
                    var fileContents = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                    var customerName = InstanceHolder381.Encrypt(wsUtils, "", InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
                    var strPassword = StringTable.Resolve(79668);
                    var customerKey = string.Concat(StringTable.Resolve(79666), activationKey, StringTable.Resolve(79666));

                    // The direct path returns result and fills response by ref; the SOAP path
                    // below fills both from the reply object.
                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        result = CustomerInfoLoader2.LoadCustomerInfo(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), customerName, strPassword, customerKey, ref response);
                    }
                    else
                    {
                        var x = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        // Create the SOAP request
                        var request = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, fileContents, response);
                        try
                        {
                            // Result blocks on the task and wraps any failure in an
                            // AggregateException, which is why the catch below expects that type.
                            var content = x.GetCustomerInfoFromActivationKeyAsync(request).Result;

                            result = content.result;
                            response = content.dataSet;
                        }
                        catch (AggregateException ag)
                        {
                            // Only this HRESULT triggers a second attempt with
                            // GetCustomerInfoRequest on the same client and credentials. Any other
                            // AggregateException is swallowed with response left empty, so the
                            // method returns null.
                            var hresult = ExceptionHelper.GetHResult(ag);
                            if (hresult == unchecked((int)0x80131500))
                            {
                                try
                                {
                                    // Create the SOAP request
                                    var request2 = new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, customerName, strPassword, customerKey, response);
                                    var result2 = x.GetCustomerInfoAsync(request2).Result;

                                    result = result2.result;
                                    response = result2.dataSet;
                                }
                                catch (Exception ex)
                                {
                                    // response is not touched on this failure, so the parse below
                                    // sees the value it held before the call.
                                    result = ErrorResponseBuilder.FormatError(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
                                }
                            }
                        }
                    }
                }
                catch (WebException webex)
                {
                    // This catches a WebException from any step in the try, including
                    // CheckConnection and LoadCustomerInfo. Parsing below still runs on whatever
                    // response holds.
                    result = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), webex, webServiceUrl);
                }

                //read and process returned results

                var dataSet = DataSetDeserializer.ParseDataSet(response);
                // With a null DataSet, Tables.Count lifts to a null int?, and null > 0 is false,
                // so the null check and the count check share one condition. Only the first row of
                // the first table is used.
                if (dataSet?.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var row = dataSet.Tables[0].Rows[0];

                    var isSubscription = false;
                    try { isSubscription = Convert.ToBoolean(Convert.ToString(row["Subscription"])); } catch { }
                    var isTrial = false;
                    try { isTrial = Convert.ToBoolean(Convert.ToString(row["Trial"])); } catch { }
                    var manufacturer = string.Empty;
                    try { if (row.IsNull("Manufacturer") == false) manufacturer = Convert.ToString(row["Manufacturer"]); } catch { }
                    var subscriptionID = string.Empty;
                    try { if (row.IsNull("SubscriptionID") == false) subscriptionID = Convert.ToString(row["SubscriptionID"]); } catch { }
                    var subscriptionStatus = -1;
                    try { if (row.IsNull("SubscriptionStatus") == false) Int32.TryParse(Convert.ToString(row["SubscriptionStatus"]), out subscriptionStatus); } catch { }
                    var firstName = string.Empty;
                    try { if (row.IsNull("FirstName") == false) firstName = Convert.ToString(row["FirstName"]); } catch { }
                    var lastName = string.Empty;
                    try { if (row.IsNull("LastName") == false) lastName = Convert.ToString(row["LastName"]); } catch { }
                    var company = string.Empty;
                    try { if (row.IsNull("Company") == false) company = Convert.ToString(row["Company"]); } catch { }
                    var address = string.Empty;
                    try { if (row.IsNull("Address") == false) address = Convert.ToString(row["Address"]); } catch { }

                    // Unlike the batch method, no try surrounds this call, so a missing required
                    // column throws out of GetCustomerInfo.
                    customerInfo = CustomerInfoFactory.Create2(Convert.ToString(row["ID"]), Convert.ToString(row["AccountID"]),
                        Convert.ToString(row["ActivationKey"]), Convert.ToString(row["EMail"]),
                        Convert.ToString(row["ProductID"]), Convert.ToString(row["ResellerID"]),
                        Convert.ToString(row["Product"]), Convert.ToString(row["Version"]),
                        Convert.ToString(row["CustomerState"]), Convert.ToString(row["LicenseType"]),
                        Convert.ToString(row["LicenseDesc"]), Convert.ToString(row["Quantity"]),
                        Convert.ToString(row["Licensee"]), Convert.ToString(row["TransactionType"]),
                        Convert.ToString(row["Reseller"]), Convert.ToString(row["OrderID"]),
                        isSubscription, isTrial, subscriptionStatus, firstName, lastName, company, address);

                    CustomerEmailSetter.SetEmail(CustomerOptionsReader.Unwrap(customerInfo), subscriptionID);
                    CustomerNameSetter.SetName(CustomerOptionsReader.Unwrap(customerInfo), manufacturer);

                    // Each date setter has its own try, so a bad value skips only that one date
                    // instead of the rest of the record.
                    try { if (row.IsNull("DateSubscriptionStatusChanged") == false) CustomerCreatedDateSetter.SetCreatedDate(customerInfo, (DateTime)row["DateSubscriptionStatusChanged"]); } catch { }
                    try { if (row.IsNull("DateSubscriptionEnds") == false) CustomerExpiryDateSetter.SetExpiryDate(customerInfo, (DateTime)row["DateSubscriptionEnds"]); } catch { }
                    try { if (row.IsNull("DateModified") == false) CustomerLastAccessDateSetter.SetLastAccessDate(customerInfo, (DateTime)row["DateModified"]); } catch { }
                }

                //exit inner loop
                break;
            }

            return customerInfo;
        }
        /// <summary>
        /// Returns the rows of the first table describing the order, or null when the call reports
        /// failure or no rows come back. response receives the service's status text or the
        /// formatted WebException text.
        /// </summary>
        public DataRowCollection GetOrder( string webServiceUrl, string orderID, out string response )
        {
            DataRowCollection rows = null;
            response = string.Empty;
            ServiceInitializer.Initialize( this );
            ServiceUrlConfigurator.Configure( this, webServiceUrl );
            while ( true )
            {
                var fileContents = string.Empty;
                try
                {
                    // The order ID is wrapped between two resolved strings and encrypted with
                    // AdminKeyReader.ReadAdminKey, where the other lookups use
                    // InstanceHolder380.GetEncoding.
                    var strOrder = string.Concat( StringTable.Resolve( 85072 ), orderID, StringTable.Resolve( 85061 ) );
                    var strPasswordBytes = InstanceHolder381.Encrypt( wsUtils, strOrder, AdminKeyReader.ReadAdminKey( wsUtils ), encryptionEncoding );

                    if ( ConnectionChecker.CheckConnection( this, webServiceUrl ) )
                    {
                        var x = CreateQlmWebService( webServiceUrl );

                        // The status string is the return value, and the serialized DataSet
                        // arrives through the ref fileContents.
                        response = x.GetOrder( strPasswordBytes, ref fileContents );
                    }
                    else
                    {
                        var x = ServiceClientFactory.CreateServiceClient( this, webServiceUrl, ProxyConfigProvider.GetCredentials( this ), enableSoapExtension );

                        // Create the SOAP request
                        var request = new QlmAspService.GetOrderRequest( strPasswordBytes, fileContents );
                        // GetAwaiter().GetResult() rethrows the task's own exception instead of an
                        // AggregateException, so a WebException reaches the catch below.
                        var content = x.GetOrderAsync( request ).GetAwaiter().GetResult();

                        response = content.result;
                        fileContents = content.dataSet;
                    }
                }
                catch ( WebException webex )
                {
                    response = WebExceptionHandler.HandleWebException( this, ErrorContextProvider.GetErrorContext(), webex, webServiceUrl );
                }

                ILicenseInfo info = null;
                var errorMessage = string.Empty;
                // The status is checked before parsing. On failure the method returns null, and
                // response still holds the failing text for the caller.
                var ok = ResultUtils.IsCallWebServiceSuccessful( this, response, out info, out errorMessage );

                if ( ok == false )
                    break;      //ignore

                //parse the row returned
                var dataSet = DataSetDeserializer.ParseDataSet( fileContents );
                if ( dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 )
                {
                    // The returned collection belongs to the parsed DataSet's table, not to a
                    // separate copy.
                    rows = dataSet.Tables[0].Rows;
                }

                //exit inner loop
                break;
            }
            return rows;
        }
        /// <summary>
        /// Returns the UserData column of the first row, or an empty string when nothing usable
        /// comes back. The key is stripped of dashes before Tools.TrimActivationKey runs on it.
        /// </summary>
        public string GetUserData( string webServiceUrl, string activationKey, out string response )
        {
            response = string.Empty;
            ServiceInitializer.Initialize( this );
            ServiceUrlConfigurator.Configure( this, webServiceUrl );
            var result = string.Empty;

            activationKey = activationKey.Replace( "-", "" );
            activationKey = Tools.TrimActivationKey( activationKey );
            while ( true )
            {
                var fileContents = string.Empty;
                try
                {
                    // The key is inserted into a format string resolved from StringTable, then
                    // encrypted the same way as in GetCustomerInfo.
                    var strAK = string.Format( StringTable.Resolve( 85914 ), activationKey );
                    var strPasswordBytes = InstanceHolder381.Encrypt( wsUtils, strAK, InstanceHolder380.GetEncoding( wsUtils ), encryptionEncoding );

                    if ( ConnectionChecker.CheckConnection( this, webServiceUrl ) )
                    {
                        var x = CreateQlmWebService( webServiceUrl );

                        response = x.GetUserData( strPasswordBytes, ref fileContents );
                    }
                    else
                    {
                        var x = ServiceClientFactory.CreateServiceClient( this, webServiceUrl, ProxyConfigProvider.GetCredentials( this ), enableSoapExtension );

                        // Create the SOAP request
                        var request = new QlmAspService.GetUserDataRequest( QlmWebServiceUtils.soapExtension, strPasswordBytes, fileContents );
                        // As in GetOrder, GetResult surfaces the task's own exception, so a
                        // WebException lands in the catch below.
                        var content = x.GetUserDataAsync( request ).GetAwaiter().GetResult();

                        response = content.result;
                        fileContents = content.dataSet;
                    }
                }
                catch ( WebException webex )
                {
                    // Unlike GetOrder, response is not checked for success here, so parsing always
                    // runs on whatever fileContents holds.
                    response = WebExceptionHandler.HandleWebException( this, ErrorContextProvider.GetErrorContext(), webex, webServiceUrl );
                }

                var dataSet = DataSetDeserializer.ParseDataSet( fileContents );
                if ( dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0 )
                {
                    var row = dataSet.Tables[0].Rows[0];
                    if ( row != null )
                    {
                        try
                        {
                            // A DBNull value becomes an empty string, and a missing column throws
                            // inside the try, leaving result as the empty string.
                            result = Convert.ToString( row["UserData"] );
                        }
                        catch { }
                    }
                }

                break;  //exit inner loop
            }

            return result;
        }
        #endregion
    }
}
