/*
 * Wraps account, vendor, license, logging and order operations as extension methods on QlmLicense,
 * each forwarding to WebServiceCaller.vri with the instance, the service URL, an operation name
 * and an array of name/value pairs. Operation and parameter names are not literals but come from
 * ResourceStringLookup.jkz by numeric id, so each id must stay paired with the argument it labels.
 * Methods that want a data set back run the raw reply through DataSetDecoder.prm, which can
 * rewrite both the reply and the data set. ParseUpgradeLicenseResponse is a plain static helper
 * that reads a result from a response string through PropertyExtractor.vsq.
 */
using System;

namespace QlmLicenseLib
{
  public static partial class QlmLicenseWebServiceExtensions
  {
    /// <summary>
    /// Returns whatever vri returns, unchanged; the account calls apply no decoding to the reply.
    /// </summary>
    public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(58002), new (string, object)[] { (ResourceStringLookup.jkz(58044), eUserAccount), (ResourceStringLookup.jkz(58035), ua) });
    }

    public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57932), new (string, object)[] { (ResourceStringLookup.jkz(57950), eUserAccount), (ResourceStringLookup.jkz(57965), ua) });
    }

    public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57871), new (string, object)[] { (ResourceStringLookup.jkz(57881), eUserAccount) });
    }

    /// <summary>
    /// updatedUtcDate is sent as a boxed DateTime with no conversion here, so its Kind and value
    /// are the caller's responsibility.
    /// </summary>
    public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57900), new (string, object)[] { (ResourceStringLookup.jkz(57890), eVendorsXml), (ResourceStringLookup.jkz(57910), updatedUtcDate) });
    }

    public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
    {
      // Only the filter is sent; the caller's incoming dataSet value is not part of the request.
      string response = WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(58311), new (string, object)[] { (ResourceStringLookup.jkz(58323), eFilter) });
      // response is passed both by value and by ref, so prm reads the raw reply and may replace
      // the string returned, while dataSet, being ref, may be overwritten for the caller.
      DataSetDecoder.prm(response, ref dataSet, ref response);
      return response;
    }

    public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
    {
      string dataSet;
      string response;
      // historyTable only picks between two looked-up values; for example, true sends the string
      // for id 58239 and false the one for 58241.
      string updateType = historyTable ? ResourceStringLookup.jkz(58239) : ResourceStringLookup.jkz(58241);
      // The fifth pair carries a fixed looked-up value that does not come from any argument.
      response = WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(58125), new (string, object)[] { (ResourceStringLookup.jkz(58137), eActivationKey), (ResourceStringLookup.jkz(58158), xmlData), (ResourceStringLookup.jkz(58150), updateType), (ResourceStringLookup.jkz(58168), filter), (ResourceStringLookup.jkz(58161), ResourceStringLookup.jkz(57546)) });
      // dataSet is a local that is cleared and then handed to prm, so any decoded data set is
      // dropped and only the response survives; UpdateLicenseInfoEx2 returns it instead.
      dataSet = string.Empty;
      DataSetDecoder.prm(response, ref dataSet, ref response);
      return response;
    }

    public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
    {
      string response;
      // An out parameter must be assigned before return; clearing it first means the caller gets
      // an empty string if prm leaves it untouched.
      dataSet = string.Empty;
      string updateType = historyTable ? ResourceStringLookup.jkz(57559) : ResourceStringLookup.jkz(57539);
      response = WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57573), new (string, object)[] { (ResourceStringLookup.jkz(57584), eActivationKey), (ResourceStringLookup.jkz(57473), xmlData), (ResourceStringLookup.jkz(57497), updateType), (ResourceStringLookup.jkz(57491), filter), (ResourceStringLookup.jkz(57512), ResourceStringLookup.jkz(57533)) });
      DataSetDecoder.prm(response, ref dataSet, ref response);
      return response;
    }

    public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
    {
      // computerID is not sent directly but passed to jwl between two looked-up strings, and jwl's
      // result becomes the value; the third and fifth pairs are fixed looked-up values.
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57445), new (string, object)[] { (ResourceStringLookup.jkz(57456), eActivationKey), (ResourceStringLookup.jkz(57345), xmlData), (ResourceStringLookup.jkz(57369), ResourceStringLookup.jkz(57363)), (ResourceStringLookup.jkz(57377), ExceptionMessageBuilder.jwl(ResourceStringLookup.jkz(57406), computerID, ResourceStringLookup.jkz(57805))), (ResourceStringLookup.jkz(57807), ResourceStringLookup.jkz(57792)) });
    }

    /// <summary>
    /// Both keys are sent as given; nothing here checks that they differ or are non-empty.
    /// </summary>
    public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57738), new (string, object)[] { (ResourceStringLookup.jkz(57748), eCurrentKey), (ResourceStringLookup.jkz(57770), eNewKey) });
    }

    public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
    {
      // loggingLevel goes out as an int with no range check on this side.
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57788), new (string, object)[] { (ResourceStringLookup.jkz(57673), loggingLevel) });
    }

    public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57609), new (string, object)[] { (ResourceStringLookup.jkz(57627), eOrderID), (ResourceStringLookup.jkz(57618), orderStatus) });
    }

    /// <summary>
    /// Sends the same nine values as UpgradeLicenseEx, but under a different operation name and
    /// different lookup ids.
    /// </summary>
    public static string UpgradeLicense(this QlmLicense instance,
      string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(57638), new (string, object)[] {
        (ResourceStringLookup.jkz(57649), eActivationKey),
        (ResourceStringLookup.jkz(73414), productID), (ResourceStringLookup.jkz(73432), majorVersion), (ResourceStringLookup.jkz(73455), minorVersion), (ResourceStringLookup.jkz(73442), qlmVersion),
        (ResourceStringLookup.jkz(73463), features ?? new int[0]), (ResourceStringLookup.jkz(73372), dtExpiry), (ResourceStringLookup.jkz(73231), expiryDuration), (ResourceStringLookup.jkz(73264), comment) });
    }

    public static string UpgradeLicenseEx(this QlmLicense instance,
      string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
    {
      return WebServiceCaller.vri(instance, webServiceUrl, ResourceStringLookup.jkz(73672), new (string, object)[] {
        (ResourceStringLookup.jkz(73691), eActivationKey),
        (ResourceStringLookup.jkz(73704), productID), (ResourceStringLookup.jkz(73698), majorVersion), (ResourceStringLookup.jkz(73713), minorVersion), (ResourceStringLookup.jkz(73604), qlmVersion),
        (ResourceStringLookup.jkz(73625), features), (ResourceStringLookup.jkz(73616), dtExpiry), (ResourceStringLookup.jkz(73643), expiryDuration), (ResourceStringLookup.jkz(73656), comment) });
    }

    /// <summary>
    /// Not an extension method; the bool comes straight from vsq, and both out values are whatever
    /// vsq assigns when looking up the key with id 73648.
    /// </summary>
    public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
    {
      return PropertyExtractor.vsq(response, ResourceStringLookup.jkz(73648), out newActivationKey, out result);
    }
  }
}
