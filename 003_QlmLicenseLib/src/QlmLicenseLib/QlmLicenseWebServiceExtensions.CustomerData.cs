/*
 * Extension methods on QlmLicense wrap calls to a license web service. Each method looks up an
 * operation name and parameter names by numeric id through ResourceStringLookup and passes them,
 * with the caller's values, to WebServiceCaller.Invoke. It then returns the service's text reply,
 * or stores it in a ref parameter. The server-info methods also pull fields out of the reply,
 * either through ServerInfoParser or by searching the XML element by element, and write a ref
 * parameter only when its value is found. Methods that return data sets run the reply through
 * DataSetDecoder. The class holds no fields, so the calls share no state and can be made in any
 * order.
 */
using System;
using System.Xml.Linq;

#nullable disable
namespace QlmLicenseLib
{
  /// <summary>
  /// The instance argument of every method here is only forwarded to WebServiceCaller.Invoke and is
  /// never read directly.
  /// </summary>
  public static class QlmLicenseWebServiceExtensions
  {
    public static string GetServerInfoEx(
      this QlmLicense instance,
      string webServiceUrl,
      ref string dbVersion,
      ref string productVersion,
      ref DateTime dateLastProductUpdate,
      ref DateTime dateLastAffiliatesUpdate)
    {
      // This request carries no named parameters, only the operation name looked up from id 60260.
      string str = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(60260), Array.Empty<(string, object)>());
      string parsedDbVersion = null;
      string parsedProductVersion = null;
      DateTime parsedProductUpdate = default;
      DateTime parsedAffiliatesUpdate = default;
      // Parsing goes into locals first, so a failed parse leaves all four caller-supplied ref
      // values exactly as they were.
      if (ServerInfoParser.TryParse(str, ref parsedDbVersion, ref parsedProductVersion, ref parsedProductUpdate, ref parsedAffiliatesUpdate))
      {
        dbVersion = parsedDbVersion;
        productVersion = parsedProductVersion;
        dateLastProductUpdate = parsedProductUpdate;
        dateLastAffiliatesUpdate = parsedAffiliatesUpdate;
      }
      // The raw reply is returned whether or not parsing succeeded, so a caller can still inspect
      // it when TryParse returns false.
      return str;
    }

    public static string GetServerInfoEx2(
      this QlmLicense instance,
      string webServiceUrl,
      string eClientLicenseKey,
      ref string dbVersion,
      ref string productVersion,
      ref DateTime dateLastProductUpdate,
      ref DateTime dateLastAffiliatesUpdate,
      ref string serverLicenseKey,
      ref string portalLicenseKey,
      ref string webServiceVersion)
    {
      // The eClientLicenseKey value is sent under the parameter name from id 60213.
      string serverInfoResult = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(60206), new (string, object)[]
      {
        (ResourceStringLookup.GetString(60213), (object) eClientLicenseKey)
      });
      // If parsing yields null, none of the seven ref parameters is touched and only the raw reply
      // comes back.
      XElement root = XmlDocumentParser.Parse(serverInfoResult);
      if (root != null)
      {
        // Each field is searched under two candidate element names. Its ref value is overwritten
        // only when an element is found, so missing fields keep whatever the caller passed in.
        XElement dbVersionElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59591), ResourceStringLookup.GetString(59609) });
        if (dbVersionElement != null)
          dbVersion = ElementTextReader.GetText(dbVersionElement);

        XElement productVersionElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59603), ResourceStringLookup.GetString(59616) });
        if (productVersionElement != null)
          productVersion = ElementTextReader.GetText(productVersionElement);

        XElement productUpdateElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59633), ResourceStringLookup.GetString(59551) });
        DateTime productUpdate = default;
        // A date needs both a matching element and a successful DateTimeParser2 parse. If the
        // element exists but its text does not parse, a caller's DateTime.MinValue stays MinValue.
        if (productUpdateElement != null && DateTimeParser2.TryParse(ElementTextReader.GetText(productUpdateElement), ref productUpdate))
          dateLastProductUpdate = productUpdate;

        XElement affiliatesUpdateElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59557), ResourceStringLookup.GetString(59468) });
        DateTime affiliatesUpdate = default;
        // The affiliates date follows the same rule: an absent element or an unparseable date
        // leaves dateLastAffiliatesUpdate unchanged.
        if (affiliatesUpdateElement != null && DateTimeParser2.TryParse(ElementTextReader.GetText(affiliatesUpdateElement), ref affiliatesUpdate))
          dateLastAffiliatesUpdate = affiliatesUpdate;

        // The license-key and version strings are copied as text without validation, so an empty
        // element yields whatever ElementTextReader returns for it.
        XElement serverLicenseKeyElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59479), ResourceStringLookup.GetString(59494) });
        if (serverLicenseKeyElement != null)
          serverLicenseKey = ElementTextReader.GetText(serverLicenseKeyElement);

        XElement portalLicenseKeyElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59505), ResourceStringLookup.GetString(59392) });
        if (portalLicenseKeyElement != null)
          portalLicenseKey = ElementTextReader.GetText(portalLicenseKeyElement);

        XElement webServiceVersionElement = ElementFinder.FindElement(root, new string[] { ResourceStringLookup.GetString(59411), ResourceStringLookup.GetString(59453) });
        if (webServiceVersionElement != null)
          webServiceVersion = ElementTextReader.GetText(webServiceVersionElement);
      }
      // The unparsed reply is returned even when some or all fields were filled from it.
      return serverInfoResult;
    }

    public static void GetServerInfoEx5(
      this QlmLicense instance,
      string webServiceUrl,
      string eClientLicenseKey,
      ref string serverInfoXml)
    {
      // Unlike the other server-info calls, this reply is not parsed. The whole reply is written
      // to serverInfoXml and the method returns nothing.
      serverInfoXml = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59855), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59870), (object) eClientLicenseKey)
      });
    }

    public static string UpdateDataSet(
      this QlmLicense instance,
      string webServiceUrl,
      string eTable,
      byte[] compressedDataSet)
    {
      // The table name and the byte array go to the service as named parameters, and the reply is
      // returned without being examined.
      string str = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59880), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59714), (object) eTable),
        (ResourceStringLookup.GetString(59739), (object) compressedDataSet)
      });
      return str;
    }

    public static string UpdateDataSetEx(
      this QlmLicense instance,
      string webServiceUrl,
      string eTable,
      byte[] compressedDataSet,
      bool append)
    {
      // This sends the same request as UpdateDataSet plus the append flag, under a different
      // operation id with its own parameter-name ids.
      string str = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59749), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59765), (object) eTable),
        (ResourceStringLookup.GetString(59762), (object) compressedDataSet),
        (ResourceStringLookup.GetString(59676), (object) append)
      });
      return str;
    }

    public static string GetCustomerEmails(
      this QlmLicense instance,
      string webServiceUrl,
      string eTable,
      string filter,
      ref string dataSet)
    {
      string response = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59669), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59686), (object) eTable),
        (ResourceStringLookup.GetString(59711), (object) filter)
      });
      // The response variable is both the input and a ref output, so Decode receives the raw reply
      // and may overwrite it. The method returns whatever Decode left in response, while the
      // decoded data goes into dataSet.
      DataSetDecoder.Decode(response, ref dataSet, ref response);
      string customerEmails = response;
      return customerEmails;
    }

    public static string GetCustomersInfo(
      this QlmLicense instance,
      string webServiceUrl,
      string eFieldName,
      string fieldOperator,
      string fieldValue,
      ref string dataSet)
    {
      string response = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59700), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59079), (object) eFieldName),
        (ResourceStringLookup.GetString(59096), (object) fieldOperator),
        (ResourceStringLookup.GetString(59118), (object) fieldValue)
      });
      // The same decode pattern applies here: dataSet receives the decoded data and the return
      // value is response as Decode left it.
      DataSetDecoder.Decode(response, ref dataSet, ref response);
      string customersInfo = response;
      return customersInfo;
    }

    public static string GetCustomerInfo(
      this QlmLicense instance,
      string webServiceUrl,
      string eFieldName,
      string fieldOperator,
      string fieldValue,
      ref string dataSet)
    {
      // This differs from GetCustomersInfo only in its operation and parameter-name ids. The field
      // name, operator and value are sent exactly as given.
      string response = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59107), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59123), (object) eFieldName),
        (ResourceStringLookup.GetString(59012), (object) fieldOperator),
        (ResourceStringLookup.GetString(59034), (object) fieldValue)
      });
      DataSetDecoder.Decode(response, ref dataSet, ref response);
      string customerInfo = response;
      return customerInfo;
    }

    public static string GetOrderStatus(
      this QlmLicense instance,
      string webServiceUrl,
      string eActivationKey,
      out string orderStatus)
    {
      // The out parameter is set to an empty string here and not changed afterwards, so the
      // service's answer reaches the caller only through the return value.
      orderStatus = string.Empty;
      string orderStatus1 = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(59055), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59068), (object) eActivationKey)
      });
      return orderStatus1;
    }

    public static string GetOrder(
      this QlmLicense instance,
      string webServiceUrl,
      string eFilter,
      ref string dataSet)
    {
      string response = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(58957), new (string, object)[]
      {
        (ResourceStringLookup.GetString(58948), (object) eFilter)
      });
      // The single filter string selects the orders. As in the other queries, dataSet is filled by
      // Decode and response may be replaced by it.
      DataSetDecoder.Decode(response, ref dataSet, ref response);
      string order = response;
      return order;
    }

    public static string GetUserData(
      this QlmLicense instance,
      string webServiceUrl,
      string eFilter,
      ref string dataSet)
    {
      string response = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(58972), new (string, object)[]
      {
        (ResourceStringLookup.GetString(58960), (object) eFilter)
      });
      // This decodes the reply in the same way as GetOrder, but under a different operation id and
      // filter parameter name.
      DataSetDecoder.Decode(response, ref dataSet, ref response);
      string userData = response;
      return userData;
    }

    public static string SetUserData(
      this QlmLicense instance,
      string webServiceUrl,
      string eActivationKey,
      string userData)
    {
      // The activation key and user data are sent as two named parameters. The service's reply is
      // returned unexamined.
      string str = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(58984), new (string, object)[]
      {
        (ResourceStringLookup.GetString(59004), (object) eActivationKey),
        (ResourceStringLookup.GetString(58893), (object) userData)
      });
      return str;
    }

    public static string SetUserDataInActivationLog(
      this QlmLicense instance,
      string webServiceUrl,
      string eActivationKey,
      string computerID,
      string userData)
    {
      // This adds computerID to the SetUserData parameters and uses its own operation id. The
      // reply is passed back as-is.
      string str = WebServiceCaller.Invoke(instance, webServiceUrl, ResourceStringLookup.GetString(58884), new (string, object)[]
      {
        (ResourceStringLookup.GetString(58921), (object) eActivationKey),
        (ResourceStringLookup.GetString(58942), (object) computerID),
        (ResourceStringLookup.GetString(58931), (object) userData)
      });
      return str;
    }
  }
}
