using System;
using System.Data;
using System.Reflection;

using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
  /// <summary>
  /// This Class provides members which can be used to query and update a QLM license.
  /// </summary>
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    /// <summary>
    /// Returns an order.
    /// </summary>
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param>
    /// <param name="orderID">
    /// Order ID.
    /// </param>
    /// <param name="response">
    /// XML response from the web service. Will contain error information if an error occured.
    /// </param>
    /// <returns>
    /// DataRowCollection. The collection contains products which are linked to the order.
    /// </returns>
    public DataRowCollection GetOrder(String webServiceUrl, String orderID, out String response)
    {
      DataRowCollection orderProductsDataRowCollection = null;

      response = String.Empty;

      // The web service helpers must be ready before wsUtils is used for encryption below.
      InitializeWebServiceUtils();

      // Set the QLM administration web service URL.
      QlmSetWebServiceURL(webServiceUrl);

      string dataSet = String.Empty;

      try
      {
        // The order ID is concatenated into the query without escaping, and the request is
        // encrypted with the admin key rather than the user key.
        string query = String.Concat(StringTable.Lookup(209003), orderID, StringTable.Lookup(208981));

        string encryptedRequest = wsUtils.EncryptData(query, wsUtils.AdminEncryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = GetOrderLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedRequest, ref dataSet);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          QlmAspService.GetOrderRequest qlmGetOrderRequest = new QlmAspService.GetOrderRequest(encryptedRequest, dataSet);

          // GetResult blocks the calling thread until the asynchronous call completes; a failure
          // is rethrown unwrapped, so the WebException handler below can catch it.
          QlmAspService.GetOrderResponse qlmGetOrderResponse = qlm.GetOrderAsync(qlmGetOrderRequest).GetAwaiter().GetResult();

          response = qlmGetOrderResponse.result;

          dataSet = qlmGetOrderResponse.dataSet;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Get the error message from the response.
      ILicenseInfo tmpLicenseInfo = new LicenseInfo();

      string errMsg = String.Empty;

      // errMsg is filled from the response but not returned; callers see the raw response instead.
      bool result = LicenseResultIsTrue(response, ref tmpLicenseInfo, ref errMsg);

      // The DataSet is parsed only when the response reports success; on any failure, including a
      // caught WebException, the method returns null and the caller must read the error from
      // response.
      if (result)
      {
        // Read the DataSet.
        DataSet wsDataSet = QlmWebServiceUtils.ReadXMLAsDataSet(dataSet);

        if (wsDataSet != null)
        {
          if (wsDataSet.Tables.Count > 0)
          {
            if (wsDataSet.Tables[0].Rows.Count > 0)
            {
              // Rows[0].Table.Rows is the same collection as Tables[0].Rows, so every product row
              // of the first table is returned, not only the first row. The collection stays tied
              // to the DataSet, which the caller keeps alive through it.
              orderProductsDataRowCollection = wsDataSet.Tables[0].Rows[0].Table.Rows;
            }
          }
        }
      }

      return orderProductsDataRowCollection;
    }

    /// <summary>
    /// Returns an activation key"s user data information as an XML DataSet
    /// </summary>
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param> 
    /// <param name="activationKey">
    /// The Activation Key.
    /// </param> 
    /// <param name="response">
    /// XML response from the web service. Will contain error information if an error occured.
    /// </param>
    /// <returns>
    /// String. The activation key"s user data XML information.
    /// </returns>
    public String GetUserData(String webServiceUrl, String activationKey, out String response)
    {
      response = String.Empty;

      InitializeWebServiceUtils();

      QlmSetWebServiceURL(webServiceUrl);

      String returnString = String.Empty;

      // The key is normalised before it is placed in the query, so the text stripped here and any
      // surrounding whitespace never reach the server.
      activationKey = activationKey.Replace(StringTable.Lookup(209077), "");

      activationKey = activationKey.Trim();

      String dataSet = String.Empty;

      try
      {
        String query = String.Format(StringTable.Lookup(210614), activationKey);

        String encryptedRequest = wsUtils.EncryptData(query, wsUtils.EncryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = GetUserDataLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedRequest, ref dataSet);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          QlmAspService.GetUserDataRequest qlmGetUserDataRequest = new QlmAspService.GetUserDataRequest(QlmWebServiceUtils.soapExtension, encryptedRequest, dataSet);

          QlmAspService.GetUserDataResponse qlmGetUserDataResponse = qlm.GetUserDataAsync(qlmGetUserDataRequest).Result;

          response = qlmGetUserDataResponse.result;

          dataSet = qlmGetUserDataResponse.dataSet;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Read the DataSet.
      DataSet wsDataSet = QlmWebServiceUtils.ReadXMLAsDataSet(dataSet);

      if (wsDataSet != null)
      {
        if (wsDataSet.Tables.Count > 0)
        {
          if (wsDataSet.Tables[0].Rows.Count > 0)
          {
            // Pick the first row.
            DataRow dr = wsDataSet.Tables[0].Rows[0];

            if (dr != null)
            {
              // A missing column makes the indexer throw; it is swallowed so the method returns an
              // empty string instead of failing.
              try
              {
                returnString = Convert.ToString(dr[StringTable.Lookup(210572)]);
              }
              catch (Exception)
              {
                // Silent
              }
            }
          }
        }
      }
      return returnString;
    }

    /// <summary>
    /// Sets an activation key"s user data information.
    /// </summary> 
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param> 
    /// <param name="activationKey">
    /// The activation key.
    /// </param> 
    /// <param name="userData">
    /// The value to store in the activation key"s user data field.
    /// </param> 
    /// <param name="errorMessage">
    /// Error message, if unsuccessful.
    /// </param>
    /// <returns>
    /// Boolean. True if successful, otherwise false.
    /// </returns>
    public bool SetUserData(String webServiceUrl, String activationKey, String userData, out String errorMessage)
    {
      errorMessage = String.Empty;

      InitializeWebServiceUtils();

      // Set the QLM administration web service URL.
      QlmSetWebServiceURL(webServiceUrl);

      String response = string.Empty;

      try
      {
        // Only the activation key is encrypted; userData is sent to the service as given.
        String encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = SetUserDataLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedActivationKey, userData);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          response = qlm.SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, userData).Result.response;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Get the error message from the response.
      ILicenseInfo tmpLicenseInfo = new LicenseInfo();
      // A false result leaves the parsed error text in errorMessage; tmpLicenseInfo exists only to
      // satisfy the call and is discarded.
      bool result = LicenseResultIsTrue(response, ref tmpLicenseInfo, ref errorMessage);

      if (result)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Sets an activation key's User_data information for an activation log entry.
    /// </summary> 
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param> 
    /// <param name="activationKey">
    /// The activation key.
    /// </param>
    /// <param name="computerID">
    /// The computer ID.
    /// </param>
    /// <param name="userData">
    /// The value to store in the activation key"s User_data field.
    /// </param> 
    /// <param name="errorMessage">
    /// Error message, if unsuccessful.
    /// </param>
    /// <returns>
    /// Boolean. True if successful, otherwise false.
    /// </returns>
    public bool SetUserDataInActivationLog(String webServiceUrl, String activationKey, String computerID, String userData, out String errorMessage)
    {
      errorMessage = String.Empty;

      InitializeWebServiceUtils();

      // Set the QLM administration web service URL.
      QlmSetWebServiceURL(webServiceUrl);

      String response = string.Empty;

      try
      {
        // Only the activation key is encrypted; computerID and userData go to the service as
        // given.
        String encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = SetUserDataInActivationLogLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedActivationKey, computerID, userData);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          response = qlm.SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, userData).Result.response;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Get the error message from the response.
      ILicenseInfo tmpLicenseInfo = new LicenseInfo();

      bool result = LicenseResultIsTrue(response, ref tmpLicenseInfo, ref errorMessage);

      if (result)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns an activation key"s user data information stored in the activation log as an XML DataSet
    /// </summary> 
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param> 
    /// <param name="activationKey">
    /// The Activation Key.
    /// </param> 
    /// <param name="computerID">
    /// The computer ID.
    /// </param>
    /// <param name="response">
    /// XML response from the web service. Will contain error information if an error occured.
    /// </param>
    /// <returns>
    /// String. The activation key"s user data XML information.
    /// </returns>
    public String GetUserDataFromActivationLog(String webServiceUrl, String activationKey, String computerID, out String response)
    {
      response = String.Empty;

      InitializeWebServiceUtils();

      QlmSetWebServiceURL(webServiceUrl);

      String returnString = String.Empty;

      String dataSet = String.Empty;

      // The key is normalised before formatting the query so the stripped text and surrounding
      // whitespace are not sent.
      activationKey = activationKey.Replace(StringTable.Lookup(207804), "");

      activationKey = activationKey.Trim();

      try
      {
        String query = String.Format(StringTable.Lookup(207802), activationKey, computerID);

        String encryptedRequest = wsUtils.EncryptData(query, wsUtils.EncryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = GetUserDataFromActivationLogLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedRequest, ref dataSet);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          QlmAspService.GetUserDataFromActivationLogRequest qlmGetUserDataFromActivationLogRequest = new QlmAspService.GetUserDataFromActivationLogRequest(encryptedRequest, dataSet);

          QlmAspService.GetUserDataFromActivationLogResponse qlmGetUserDataFromActivationLogResponse = qlm.GetUserDataFromActivationLogAsync(qlmGetUserDataFromActivationLogRequest).Result;

          response = qlmGetUserDataFromActivationLogResponse.result;

          dataSet = qlmGetUserDataFromActivationLogResponse.dataSet;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Read the DataSet.
      DataSet wsDataSet = QlmWebServiceUtils.ReadXMLAsDataSet(dataSet);

      if (wsDataSet != null)
      {
        if (wsDataSet.Tables.Count > 0)
        {
          if (wsDataSet.Tables[0].Rows.Count > 0)
          {
            // Pick the first row.
            DataRow dr = wsDataSet.Tables[0].Rows[0];

            if (dr != null)
            {
              // A missing column is swallowed here so an absent field yields an empty string.
              try
              {
                returnString = Convert.ToString(dr[StringTable.Lookup(207467)]);
              }
              catch (Exception)
              {
                // Silent
              }
            }
          }
        }
      }
      return returnString;
    }

    /// <summary>
    /// Returns a product's custom properties information.
    /// </summary> 
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param> 
    /// <param name="activationKey">
    /// The activation key.
    /// </param> 
    /// <param name="response">Parameter <paramref name="response"/> is a <see langword="String"/> representing an XML string with error info or "True" if successful.</param>
    /// <returns>
    /// String. A string representing the "Custom 1" and "Custom 2" property information.
    /// </returns>
    public String GetProductProperties(String webServiceUrl, String activationKey, out String response)
    {
      response = String.Empty;

      InitializeWebServiceUtils();

      // Set the QLM administration web service URL.
      QlmSetWebServiceURL(webServiceUrl);

      String returnString = String.Empty;

      // The key is normalised before encryption; the encrypted value would differ if this ran
      // afterwards.
      activationKey = activationKey.Replace(StringTable.Lookup(207496), "");

      activationKey = activationKey.Trim();

      try
      {
        String encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = GetProductPropertiesLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedActivationKey, ref returnString);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          QlmAspService.GetProductPropertiesRequest qlmGetProductPropertiesRequest = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey);

          QlmAspService.GetProductPropertiesResponse qlmGetProductPropertiesResponse = qlm.GetProductPropertiesAsync(qlmGetProductPropertiesRequest).Result;

          response = qlmGetProductPropertiesResponse.response;

          returnString = qlmGetProductPropertiesResponse.productProperties;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Unlike the other methods, the response is never checked here: returnString is whatever the
      // service returned, and on a WebException it stays empty, so callers must inspect response
      // to tell failure from no properties.
      return returnString;
    }

    /// <summary>
    /// Sets a product"s Custom Properties information.
    /// </summary> 
    /// <param name="webServiceUrl">
    /// QLM administration web service URL.
    /// </param> 
    /// <param name="activationKey">
    /// The activation key.
    /// </param> 
    /// <param name="customProperties">
    /// The values to store into the custom fields as XML name/value pair.
    /// </param> 
    /// <param name="errorMessage">
    /// Error message, if unsuccessful.
    /// </param>
    /// <returns>
    /// Boolean. True if successful, otherwise false.
    /// </returns>
    public bool SetProductProperties(String webServiceUrl, String activationKey, String customProperties, out String errorMessage)
    {
      errorMessage = String.Empty;

      InitializeWebServiceUtils();

      // Set the QLM administration web service URL.
      QlmSetWebServiceURL(webServiceUrl);

      String response = string.Empty;

      try
      {
        // This is the only setter that resolves its key through GetServerEncryptionKey, falling
        // back to the admin key; the other user data calls encrypt with wsUtils.EncryptionKey.
        // Keep the key the server expects for this call.
        String encryptionKey = GetServerEncryptionKey(webServiceUrl, StringTable.Lookup(208293), StringTable.Lookup(208260), wsUtils.AdminEncryptionKey);

        String encryptedActivationKey = wsUtils.EncryptData(activationKey, encryptionKey, encryptionEncoding);

        if (UseLegacyWebService(webServiceUrl))
        {
          response = SetProductPropertiesLegacy(QlmGetWebServiceHandle(webServiceUrl), encryptedActivationKey, customProperties);
        }
        else
        {
          QlmService qlm = QlmGetWebServiceClient(webServiceUrl, WebServiceSettings, enableSoapExtension);

          response = qlm.SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, customProperties).Result.response;
        }
      }
      catch (System.Net.WebException err)
      {
        response = GetWebExceptionErrorMessage(MethodBase.GetCurrentMethod(), err, webServiceUrl);
      }

      // Get the error message from the response.
      ILicenseInfo tmpLicenseInfo = new LicenseInfo();

      bool result = LicenseResultIsTrue(response, ref tmpLicenseInfo, ref errorMessage);

      if (result)
      {
        return true;
      }

      return false;
    }
  }
}
