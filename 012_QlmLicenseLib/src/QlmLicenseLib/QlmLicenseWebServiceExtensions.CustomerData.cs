using System;
using System.Xml.Linq;

namespace QlmLicenseLib {

  /// <summary>
  /// The QLM license web service extensions.
  /// </summary>
  public static partial class QlmLicenseWebServiceExtensions {

    /// <summary>
    /// Gets the server info.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eClientLicenseKey">The e client license key.</param>
    /// <param name="dbVersion">The database version.</param>
    /// <param name="productVersion">The product version.</param>
    /// <param name="dateLastProductUpdate">The date last product update.</param>
    /// <param name="dateLastAffiliatesUpdate">The date last affiliates update.</param>
    /// <param name="serverLicenseKey">The server license key.</param>
    /// <param name="portalLicenseKey">The portal license key.</param>
    /// <param name="webServiceVersion">The web service version.</param>
    /// <returns>System.String.</returns>
    public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate,
      ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion) {
      // The license key is sent as a single named parameter. The raw reply is returned to the
      // caller whether or not it parses.
      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetServerInfoEx2.aspx", new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });

      // A null result means the reply held no usable server info element. Every ref argument then
      // keeps the value the caller passed in, and only the raw reply is returned.
      XElement elemServerInfos = XmlDocumentParser2.EvaluateResponseXml(response);
      bool hasServerInfos = elemServerInfos != null;

      // These are parse targets only. They are copied into the caller's ref dates just when
      // parsing succeeds. A missing or unparsable date leaves the caller's value unchanged rather
      // than resetting it to DateTime.MinValue.
      DateTime dpvalue = default;
      DateTime davalue = default;
      // Each field below is optional and independent. A missing element skips only that field, so
      // callers should pre-set the ref arguments to the values they want when the server omits
      // them.
      if (hasServerInfos) {
        // The server's ServerInfo element is written into dbVersion.
        XElement elemServerInfo = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "ResultSet", "ServerInfo" });
        if (elemServerInfo != null)
          dbVersion = XmlValueReader.GetElementValue(elemServerInfo);

        // This path starts at DataSet, while every other field here is looked up under ResultSet.
        XElement elemProductVersion = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "DataSet", "ProductVersion" });
        if (elemProductVersion != null)
          productVersion = XmlValueReader.GetElementValue(elemProductVersion);

        var dp = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "ResultSet", "DateLastProductUpdate" });
        // Short-circuit order matters. GetElementValue and the parse run only when the element
        // exists, so a missing element never reaches the parser.
        if (dp != null && DateTimeParser2.TryToParseDate(XmlValueReader.GetElementValue(dp), ref dpvalue))
          dateLastProductUpdate = dpvalue;

        var da = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "ResultSet", "DateLastAffiliatesUpdate" });
        if (da != null && DateTimeParser2.TryToParseDate(XmlValueReader.GetElementValue(da), ref davalue))
          dateLastAffiliatesUpdate = davalue;

        XElement elemServerLicenseKey = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "ResultSet", "ServerLicenseKey" });
        if (elemServerLicenseKey != null)
          serverLicenseKey = XmlValueReader.GetElementValue(elemServerLicenseKey);

        XElement elemPortalLicenseKey = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "ResultSet", "PortalLicenseKey" });
        if (elemPortalLicenseKey != null)
          portalLicenseKey = XmlValueReader.GetElementValue(elemPortalLicenseKey);

        XElement elemWebServiceVersion = XmlElementFinder.GetSubElementOrDefault(elemServerInfos, new String[] { "ResultSet", "WebServiceVersion", });
        if (elemWebServiceVersion != null)
          webServiceVersion = XmlValueReader.GetElementValue(elemWebServiceVersion);
      }

      return response;

    }

    /// <summary>
    /// Gets the server info ex5.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eClientLicenseKey">The e client license key.</param>
    /// <param name="serverInfoXml">The server informations XML.</param>
    public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref String serverInfoXml) {

      // There is no parsing here. The caller receives the reply text as is, or whatever
      // HttpRequestSend returns on failure.
      serverInfoXml = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetServerInfoEx5.aspx", new (string, object)[] {
        ("eClientLicenseKey", eClientLicenseKey)
      });

    }

    /// <summary>
    /// Updates the data set.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eTable">The e table.</param>
    /// <param name="compressedDataSet">The compressed data set.</param>
    /// <returns>System.String.</returns>
    public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet) {

      // The byte array is passed as is. Compressing it is the caller's job, as the parameter name
      // says.
      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "Users/31/Emails", new (string, object)[] { ("eTable", eTable), ("arrayDataSet", compressedDataSet) });

      return response;

    }

    /// <summary>
    /// Updates the data set ex.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eTable">The e table.</param>
    /// <param name="compressedDataSet">The compressed data set.</param>
    /// <param name="append">if set to <c>true</c> [append].</param>
    /// <returns>System.String.</returns>
    public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append) {

      // The append flag goes to the server as a bool value alongside the table name and data.
      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rUpdateDataSetEx.aspx", new (string, object)[] { ("eTable", eTable), ("arrayDataSet", compressedDataSet), ("append", append) });

      return response;

    }

    /// <summary>
    /// Gets the customer emails.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eTable">The e table.</param>
    /// <param name="filter">The filter.</param>
    /// <param name="dataSet">The data set.</param>
    /// <returns>System.String.</returns>
    public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet) {

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetCustomerEmails.aspx", new (string, object)[] {
        ("eTable", eTable), ("filter", filter)
      });

      string xml;

      xml = response;
      
      // The same variable is passed as the input and as the ref output. The input is read by value
      // at the call, and the variable then receives the remaining reply text. That text, not the
      // raw reply, is what this method returns. The embedded data set goes to dataSet.
      AnalyticsDataSetReader.SeparateBrackets(xml, ref dataSet, ref xml);

      return xml;

    }

    /// <summary>
    /// Gets the Customers information.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFieldName">Name of the e field.</param>
    /// <param name="fieldOperator">The field operator.</param>
    /// <param name="fieldValue">The field value.</param>
    /// <param name="dataSet">The data set.</param>
    /// <returns>System.String.</returns>
    public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet) {

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetCustomersInfo.aspx", new (string, object)[] {
        ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue)
      });

      // The reply is split the same way as in GetCustomerEmails. The returned string is what
      // remains after the data set is separated out.
      string xml = response;
      AnalyticsDataSetReader.SeparateBrackets(xml, ref dataSet, ref xml);
      return xml;

    }

    /// <summary>
    /// Gets the customer information.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFieldName">Name of the e field.</param>
    /// <param name="fieldOperator">The field operator.</param>
    /// <param name="fieldValue">The field value.</param>
    /// <param name="dataSet">The data set.</param>
    /// <returns>System.String.</returns>
    public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet) {

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "GetCustomerInfo.aspx", new (string, object)[] {
        ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue)
      });

      string xml = response;

      // The split works the same way as in the other lookups. dataSet is a ref argument, so it
      // holds the caller's value unless SeparateBrackets assigns it.
      AnalyticsDataSetReader.SeparateBrackets(xml, ref dataSet, ref xml);

      return xml;

    }

    /// <summary>
    /// Gets the order status.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The URL of the web service.</param>
    /// <param name="eActivationKey">The activation key.</param>
    /// <param name="orderStatus">The order status.</param>
    /// <returns>System.String.</returns>
    public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus) {

      // orderStatus is set to empty before the request and is not assigned again. The status reply
      // is available only through the return value.
      orderStatus = string.Empty;

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetOrderStatus.aspx", new (string, object)[] {
        ("eActivationKey", eActivationKey)
      });

      string statusOrder = response;

      return statusOrder;

    }

    /// <summary>
    /// Gets the order.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFilter">The eFilter.</param>
    /// <param name="dataSet">The data set.</param>
    /// <returns>System.String.</returns>
    public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet) {

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetOrder.aspx", new (string, object)[] {
        ("eFilter", eFilter)
      });

      string xml = response;

      // The reply is split into the remaining text and the data set, following the same pattern as
      // the other lookups.
      AnalyticsDataSetReader.SeparateBrackets(xml, ref dataSet, ref xml);

      return xml;

    }

    /// <summary>
    /// Gets the user data.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eFilter">The eFilter.</param>
    /// <param name="dataSet">The data set.</param>
    /// <returns>System.String.</returns>
    public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet) {

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetUserData.aspx", new (string, object)[] {
        ("eFilter", eFilter)
      });

      string xml = response;
      // The reply is split into the remaining text and the data set, following the same pattern as
      // the other lookups.
      AnalyticsDataSetReader.SeparateBrackets(xml, ref dataSet, ref xml);
      return xml;

    }

    /// <summary>
    /// Sets the user data.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The activation key.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>System.String.</returns>
    public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData) {

      // The reply is returned unparsed. Callers must inspect it themselves to know whether the
      // update took effect.
      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rSetUserData.aspx", new (string, object)[] {
        ("eActivationKey", eActivationKey), ("userData", userData)
      });

      return response;

    }

    /// <summary>
    /// Sets the user data in activation log.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="webServiceUrl">The web service URL.</param>
    /// <param name="eActivationKey">The activation key.</param>
    /// <param name="computerID">The computer identifier.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>System.String.</returns>
    public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData) {

      // The computer identifier is sent along with the activation key and user data.
      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rSetUserDataInActivationLog.aspx", new (string, object)[] {
        ("eActivationKey", eActivationKey), ("computerID", computerID), ("userData", userData)
      });

      return response;

    }

    /// <summary>
    /// This reads user data from the activation log. The filter is sent as eFilter, and the reply
    /// is split into remaining text and a data set like the other lookups.
    /// </summary>
    public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet) {

      string response = ServiceCaller.HttpRequestSend(instance, webServiceUrl, "rGetUserDataFromActivationLog.aspx", new (string, object)[] {
        ("eFilter", eFilter)
      });

      string xml;

      xml = response;

      // The reply is split into the remaining text and the data set, following the same pattern as
      // the other lookups.
      AnalyticsDataSetReader.SeparateBrackets(xml, ref dataSet, ref xml);

      return xml;

    }

  }

}
