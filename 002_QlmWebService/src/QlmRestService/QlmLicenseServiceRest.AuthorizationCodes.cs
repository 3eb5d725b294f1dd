/*
 * Exposes two HTTP entry points, one to request an authorization code for activation and one to
 * activate a key from an authorization code, plus private helpers that pick which license row a
 * computer may use. Each entry point reads the request through QlmProvider.ParseUrl, pulls typed
 * values out of the parsed table, re-encrypts the "encrypted" value with the communication key and
 * hands everything to a core method. That method fills the result string, and the finally block
 * writes it to the HTTP response. FindComputerActivation filters candidate rows through
 * IsProductVersionMatch and the computer property manager, then returns the first row's statecode
 * that passes the activation checks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using CalneLio.ActivationLogDsTableAdapters;
using QlmWebService.Properties;

namespace QlmRestService
{
  /// <summary>
  /// Classe de service de la licence QlmLicence.
  /// Fonction relative aux demandes de codes d'activation
  /// et activation de licences.
  /// </summary>
  public partial class QlmLicenseServiceRest
  {

    #region Authorization Code Service methods
    /// <summary>
    /// Permet de demander un code d'activation d'une licence
    /// à partir de l'identifiant du produit, de l'identifiant
    /// de l'ordinateur et du courriel du client.
    /// </summary>
    public static void RequestAuthorizationCodeForActivationHttp(QlmContext qlmContext)
    {
      // The result string is shared with the finally block, so every exit path ends by writing it
      // to the response: parse failure, success, or exception text.
      var context = qlmContext.HttpContext;
      string result = String.Empty;

      var encrypted = string.Empty;
      var resellerKey = string.Empty;
      var userKey = string.Empty;
      // The provider is fixed to Qlm and the computer property name stays empty; neither is read
      // from the request.
      var authProvider = QlmLicenseLib.EAuthProvider.Qlm;
      var computerPropName = string.Empty;
      var productId = 0;
      var majVersion = 0;
      var minVersion = 0;
      try
      {

        LogEvent(qlmContext, StringTable.GetResourceString(200537), 8980, QlmEventType.Information, "QlmLicenseServiceRest.RequestAuthorizationCodeForActivationHttp", string.Empty, "Start");
        LogContextData(qlmContext);
        var serverDateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(211775), Settings.Default.dateFormat);
        // With a default of true, a server without this property passes the check. Setting it to
        // false throws, the catch below turns the exception into the response text, and no code is
        // requested.
        if (!GetServerProperty(qlmContext, "No_Crypt_Param_Service_Url", true))
        {
          throw new ApplicationException("Crypt Param is a deprecated prameter");

        }
        string strParams = string.Empty;
        // A null return means the URL could not be parsed; strParams then holds the raw parameter
        // text, which is echoed back after "Request: ".
        var args = QlmServerUtils.QlmProvider.ParseUrl(context, serverDateFormat, ref strParams);
        if (args == null)
        {
          result = "Request: " + strParams;
          LogEvent(qlmContext, StringTable.GetResourceString(200537), 1550, QlmEventType.Error, "QlmLicenseServiceRest.RequestAuthorizationCodeForActivationHttp", string.Empty, result);
          // The return still runs the finally block, so the "Request: …" text is written to the
          // response and the "End" event is logged.
          return;
        }

        encrypted = GetHashString(args, "encrypted", string.Empty);
        resellerKey = GetHashString(args, "resellerKey", string.Empty);
        userKey = GetHashString(args, "userKey", string.Empty);
        // Request values are read by key from the parsed table; string keys fall back to the given
        // default when absent.
        productId = GetHashInt(args, "productId");
        majVersion = GetHashInt(args, "majVersion");
        minVersion = GetHashInt(args, "minVersion");
        computerPropName = string.Empty;

        // The client's "encrypted" value is passed through EncryptData with the communication key
        // before the core method sees it, so the core method receives data in its server-side
        // encrypted form.
        var encryptedData = QlmServerUtils.QlmApp.EncryptData(encrypted, GetCommunicationEncryptionKey());
        // The core method sets result through its out parameter; that value is what the finally
        // block sends back.
        RequestAuthorizationCodeForActivation(qlmContext, encryptedData, resellerKey, userKey, productId, majVersion, minVersion, authProvider, computerPropName, out result);
      }
      catch (Exception ex)
      {
        // The response body becomes the formatted exception text, so a client sees the failure
        // message in place of a code.
        result = ExceptionFormatter.GetExceptionText(ex);
        LogEvent(qlmContext, StringTable.GetResourceString(200537), 8990, QlmEventType.Error, "QlmLicenseServiceRest.RequestAuthorizationCodeForActivationHttp", string.Empty, ExceptionFormatter.GetExceptionText(ex));
      }
      finally
      {
        HttpContextWrite(context, result);
        LogEvent(qlmContext, StringTable.GetResourceString(200537), 8995, QlmEventType.Information, "QlmLicenseServiceRest.RequestAuthorizationCodeForActivationHttp", string.Empty, "End");
      }


    }//end function
    #endregion


    #region Licence key service method
    /// <summary>
    /// Permet d'activer une licence d'après son code d'activation en
    /// pouvant passer les informations de l'utilisateur.
    /// </summary>
    public static void ActivateKeyByAuthorizationCodeHttp(QlmContext qlmContext)
    {
      var context = qlmContext.HttpContext;
      string result = String.Empty;
      var encrypted = string.Empty;
      var serialNumber = string.Empty;

      var userFirstName = string.Empty;
      var userLastName = string.Empty;
      var institutionName = string.Empty;
      // The -1 values are only initial placeholders; every one of these is overwritten from the
      // request before use.
      var countryCode = -1;
      var postalCode = -1;
      var stateCode = -1;

      var city = string.Empty;
      var capacity = -1;
      var organizationToken = "";
      var email = string.Empty;
      var generateActivateLink = false;
      try
      {
        LogEvent(qlmContext, StringTable.GetResourceString(205999), 9000, QlmEventType.Information, "QlmLicenseServiceRest.ActivateKeyByAuthorizationCodeHttp", string.Empty, "Start");

        LogContextData(qlmContext);
        var serverDateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(218201), Settings.Default.dateFormat);
        string strParams = string.Empty;
        var args = QlmServerUtils.QlmProvider.ParseUrl(context, serverDateFormat, ref strParams);
        // As in the request method, the early return still reaches finally, which writes "Request:
        // " plus the raw parameters and logs "End".
        if (args == null)
        {
          result = "Request: " + strParams;
          LogEvent(qlmContext, StringTable.GetResourceString(205999), 9005, QlmEventType.Error, "QlmLicenseServiceRest.ActivateKeyByAuthorizationCodeHttp", string.Empty, result);
          return;
        }


        encrypted = GetHashString(args, "encrypted", string.Empty);
        serialNumber = GetHashString(args, "serialNumber", "");
        userFirstName = GetHashString(args, "userFirstName", "");
        userLastName = GetHashString(args, "userLastName", "");
        institutionName = GetHashString(args, "institutionName", "");
        email = GetHashString(args, "email", string.Empty);
        countryCode = GetHashInt(args, "countryCode");
        postalCode = GetHashInt(args, "postalCode");
        stateCode = GetHashInt(args, "stateCode");
        city = GetHashString(args, "city", string.Empty);
        capacity = GetHashInt(args, "capacity");
        organizationToken = GetHashString(args, "organizationToken", "");
        // The link flag defaults to true when the request omits it.
        generateActivateLink = GetHashBool(args, "generateActivateLink", true);

        var encryptedData = QlmServerUtils.QlmApp.EncryptData(encrypted, GetCommunicationEncryptionKey());
        // Arguments are positional and their order differs from the order the locals are declared
        // in (email follows stateCode, capacity follows institutionName), so any change to the
        // core signature must be mirrored here.
        ActivateKeyByAuthorizationCode(qlmContext, encryptedData, serialNumber, userFirstName, countryCode, postalCode, stateCode, email, userLastName, institutionName,
            capacity, city, organizationToken, generateActivateLink, out result);
      }
      catch (Exception ex)
      {
        result = ExceptionFormatter.GetExceptionText(ex);
        LogEvent(qlmContext, StringTable.GetResourceString(205999), 9010, QlmEventType.Error, "QlmLicenseServiceRest.ActivateKeyByAuthorizationCodeHttp", string.Empty, ExceptionFormatter.GetExceptionText(ex));

      }
      finally
      {
        HttpContextWrite(context, result);

        LogEvent(qlmContext, StringTable.GetResourceString(205999), 9015, QlmEventType.Information, "QlmLicenseServiceRest.ActivateKeyByAuthorizationCodeHttp", string.Empty, "End");
      }
    }//end function
    #endregion

    #region Support functions
    /// <summary>
    /// Decides whether a license row's version (majorversion and version columns) may serve the
    /// requested version held in license, using product's release date for older rows. For example,
    /// with a request for 3.2: a 3.2 row matches at once; a 3.1 row matches only if its retiredate
    /// is on or after product.ReleaseDate; a 4.0 row matches only if the license_upgrade_supported
    /// server property is true.
    /// </summary>
    private static bool IsProductVersionMatch(QlmContext qlmContext, DataRow drow, QlmLicenseLib.QlmLicense license, QlmServerUtils.QlmProduct product)
    {
      // versionLabel is the major version column as text and is used only in log messages.
      string versionLabel = Convert.ToString(drow["majorversion"]);
      int majorVersion = Convert.ToInt32(drow["majorversion"]);
      int minorVersion = Convert.ToInt32(drow["version"]);
      if (majorVersion == license.MajorVersion && minorVersion == license.MinorVersion)
      {
        LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9020, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty, string.Format(StringTable.GetResourceString(222597), versionLabel, majorVersion, minorVersion));
        return true;
      }

      // The row is older than the requested version: a plain major comparison, or equal majors
      // with a lower minor.
      if (majorVersion < license.MajorVersion || majorVersion == license.MajorVersion && minorVersion < license.MinorVersion)
      {
        DateTime retireDate = DateTime.MinValue;
        try
        {
          // A missing, null or non-date retiredate throws in the cast. The empty catch leaves
          // DateTime.MinValue, which the next check treats as "never retired" and rejects.
          retireDate = (DateTime)drow["retiredate"];
        }
        catch
        {
        }
        if (retireDate == DateTime.MinValue)
        {
          LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9025, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty,
            string.Format("The '{0}' product (major version: {1}; minor version: {2}) was released before this installed product (Product major version: {3}; version : {4}).",
              versionLabel, license.MajorVersion, license.MinorVersion, majorVersion, minorVersion));
          return false;
        }

        LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9360, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty, string.Format("Software (Product major version: {0}; version : {1}) installed with a retire date: {2}", majorVersion, minorVersion, retireDate.ToString()));
        // An older row is accepted only while it was still current when the requested product was
        // released, meaning its retire date is not before the release date.
        if (retireDate >= product.ReleaseDate)
        {
          LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9030, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty,
            string.Format("The '{0}' product (major version: {1}; minor version: {2}) was released before this installed product (Product major version: {3}; version : {4}-{5})",
              versionLabel, license.MajorVersion, license.MinorVersion, majorVersion, minorVersion, retireDate.ToString()));
          return true;
        }

        // An older row retired before the release date falls through this log to the final return
        // false.
        LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9035, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty,
          string.Format("The '{0}' product (major version: {1}; minor version: {2}) was released after this installed product (Product major version: {3}; version : {4}).",
            versionLabel, license.MajorVersion, license.MinorVersion, majorVersion, minorVersion, retireDate.ToString()));
      }
      else if (majorVersion > license.MajorVersion || majorVersion == license.MajorVersion && minorVersion > license.MinorVersion)
      {
        // A newer row is accepted only when the license_upgrade_supported property is true. It is
        // read with "ls_1" and false as the default.
        bool flag = GetServerProperty(qlmContext, "license_upgrade_supported", "ls_1", false);
        if (flag)
        {
          LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9040, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty,
            string.Format("Global property defines '{0}' as a supported version.",
              versionLabel, license.MajorVersion, license.MinorVersion, majorVersion, minorVersion));
        }
        else
        {
          LogEvent(qlmContext, "QlmLicenseServiceRest.IsVersionSupported", 9040, QlmEventType.Information, "QlmLicenseServiceRest", string.Empty,
            string.Format("Global property overrides default versions support configuration.",
              versionLabel, license.MajorVersion, license.MinorVersion, majorVersion, minorVersion));
        }
        return flag;
      }
      // Reached when an older row has a retire date earlier than the product's release date.
      return false;
    }

    /// <summary>
    /// Returns the statecode of the first row in drows that this computer may use for the product
    /// version, or an empty string. When nothing is found, the reason is written to result. An
    /// empty drows returns empty without writing any error.
    /// </summary>
    private static string FindComputerActivation(QlmContext qlmContext, DataRowCollection drows, int productID, int majorVersion, int minorVersion, string computerID, string email, Brilanor.IsResult result)
    {
      var str1 = string.Empty;
      try
      {
        var message = string.Empty;
        var qlmProductMgr = new QlmProductMgr();
        // Products are loaded only for productID, and the exact major/minor product is needed
        // later for its release date in IsProductVersionMatch.
        QlmDbUtils.LoadProductsFromDB(qlmContext, qlmProductMgr, productID, out message);
        var product = qlmProductMgr.FindProduct(productID, majorVersion, minorVersion);
        if (product == null)
        {
          message = string.Format(GetResource("ERService_Error007"), productID, majorVersion, minorVersion);
          LogEvent(qlmContext, StringTable.GetResourceString(295911), 9085, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, message);
          result.WriteError(message);
          return string.Empty;
        }
        // MainLicense holds only the requested product id and version and serves as the comparison
        // target for each row.
        var MainLicense = new QlmLicenseLib.QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        MainLicense.DefineProduct(productID, "", majorVersion, minorVersion, "", "");
        var allLicences = new List<DataRow>();
        var hostLicences = new List<DataRow>();
        var qlmComputerPropertyMgr = new QlmComputerPropertyMgr(qlmContext);
        if (drows.Count > 0)
        {
          foreach (DataRow row in drows)
          {

            if (IsProductVersionMatch(qlmContext, row, MainLicense, product))
            {
              // The statecode column is used as the license key for the computer property checks
              // and is the value returned on success.
              var licenseKey = Convert.ToString(row["statecode"]);
              // Rows already assigned to this computer go to hostLicences. Other rows are kept
              // only if the computer is not blocked on that key, so a blocked key is never tried.
              if (qlmComputerPropertyMgr.IsComputerIDAssigned(licenseKey, computerID))
                hostLicences.Add(row);
              else
              {
                if (!qlmComputerPropertyMgr.IsComputerIDBlocked(licenseKey, computerID))
                  allLicences.Add(row);
              }
            }
          }
          var comparer = new LicenseModelComparer();
          // Unassigned rows are ordered with LicenseModelComparer and appended after the assigned
          // ones. This way keys already tied to this computer are tried first, and then the rest
          // in comparer order.
          var sortedLicences = allLicences.OrderBy<DataRow, object>(i => i, comparer).ToList<DataRow>();
          hostLicences.AddRange(sortedLicences);

          foreach (DataRow row in hostLicences)
          {
            try
            {
              var str3 = Convert.ToString(row["statecode"]);
              LogEvent(qlmContext, StringTable.GetResourceString(295911), 9365, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format(StringTable.GetResourceString(297386), str3));
              var emailAssigned = Convert.ToString(row["emailassigned"]);
              int justActivated = (int)row["justactivated"];
              // A row with justactivated equal to 1 is taken when its emailassigned equals
              // computerID (case-insensitive) or is empty. Otherwise the row is skipped, and
              // Error008 is kept as the message in case no later row is found.
              if (justActivated == 1)
              {
                if (string.Compare(computerID, emailAssigned, true) == 0)
                {
                  LogEvent(qlmContext, StringTable.GetResourceString(295911), 9045, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Found, product already activated on this machine on ({0}).", str3, computerID));
                  str1 = str3;
                  break;
                }
                if (string.IsNullOrEmpty(emailAssigned))
                {
                  LogEvent(qlmContext, StringTable.GetResourceString(295911), 9050, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Found, non linked product activation ({0}).", str3));
                  str1 = str3;
                  break;
                }
                message = GetResource("ERService_Error008");
                LogEvent(qlmContext, StringTable.GetResourceString(295911), 9370, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Non available product ({0}), linked with another user ({1}): ({2}).", str3, emailAssigned, computerID));
              }
              else
              {
                // For other rows, any activation log entry for this key and computer means the key
                // was already used here, so it is taken without checking its count.
                var activationLogTableAdapter = new ActivationLogTableAdapter();
                activationLogTableAdapter.Connection.ConnectionString = GetConnectionString();
                var activationLogInfo = activationLogTableAdapter.GetActivationLogInfo(str3, computerID);
                if (activationLogInfo != null && activationLogInfo.Rows.Count > 0)
                {
                  LogEvent(qlmContext, StringTable.GetResourceString(295911), 9055, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Found, product already activated on this machine on ({0}).", str3, computerID));
                  str1 = str3;
                  break;
                }
                LogEvent(qlmContext, StringTable.GetResourceString(295911), 9375, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Available product: ({0}), check activation count: ({1}).", str3, computerID));
                // Without a prior log entry, the key is taken only if activationcount is above
                // zero. A count of 0 records Error009 and moves on to the next row.
                var activationCount = (int)row["activationcount"];
                if (activationCount > 0)
                {
                  LogEvent(qlmContext, StringTable.GetResourceString(295911), 9060, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Activation count: ({0}) > 0: ({1}).", str3, activationCount));
                  str1 = str3;
                  break;
                }
                message = GetResource("ERService_Error009");
                LogEvent(qlmContext, StringTable.GetResourceString(295911), 9380, QlmEventType.Information, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, string.Format("Activation count = 0: ({0}).", str3, computerID));
              }
            }
            catch (Exception ex)
            {
              // An exception on one row is reported with code 3000 and logged, and the loop
              // continues with the next row. A later row can still be selected, so result may
              // carry an error alongside a returned key.
              if (result != null)
                result.WriteError(ExceptionFormatter.GetExceptionText(ex), 3000);
              LogEvent(qlmContext, StringTable.GetResourceString(295911), 9065, QlmEventType.Error, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, ExceptionFormatter.GetExceptionText(ex));
            }
          }
          if (string.IsNullOrEmpty(str1))
          {
            // The message from the last skipped row is reported. If no row set one, for example
            // because no row passed the version filter, Error010 is formatted with the email.
            if (string.IsNullOrEmpty(message))
              message = string.Format(GetResource("ERService_Error010"), email);
            result.WriteError(message);
          }
        }
      }
      catch (Exception ex)
      {
        // Failures outside the per-row loop, such as loading products, are reported with code
        // 3000, and the method returns whatever str1 holds, normally empty.
        if (result != null)
          result.WriteError(ExceptionFormatter.GetExceptionText(ex), 3000);
        LogEvent(qlmContext, StringTable.GetResourceString(295911), 9070, QlmEventType.Error, "QlmLicenseServiceRest.GetAnonymousLicense", string.Empty, ExceptionFormatter.GetExceptionText(ex));
      }
      return str1;
    }

    /// <summary>
    /// Returns the customer's Mobile value, or an empty string when customer is null or the Mobile
    /// column is null.
    /// </summary>
    private static string GetCustomerMobile(QlmContext qlmContext, CustomersDs.CustomersRow customer)
    {
      string str = string.Empty;
      try
      {
        if (customer != null && !customer.IsMobileNull())
        {
          str = customer.Mobile;
          LogEvent(qlmContext, StringTable.GetResourceString(305658), 9105, QlmEventType.Information, "QlmLicenseServiceRest.GetMobileFromCustomer", string.Empty, string.Format("Mobile found: ({0}).", str));
        }
        else
          LogEvent(qlmContext, StringTable.GetResourceString(305658), 9110, QlmEventType.Information, "QlmLicenseServiceRest.GetMobileFromCustomer", string.Empty, string.Format("Mobile not found", new object[0]));
      }
      catch { }
      return str;
    }
    #endregion
  }
}
