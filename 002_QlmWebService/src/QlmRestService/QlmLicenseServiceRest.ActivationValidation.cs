/*
 * Decides whether an online activation request for a license key row may go ahead, and validates
 * license keys against their renewal dates. ValidateActivation rejects revoked rows first. It then
 * sends rows with at most one license to CheckExistingActivation and larger rows to
 * CheckActivationAllowed, checks the key with CheckActivationKeyLicense, and chooses whether to
 * consume a license, update the existing record or create a new computer key. VerifyKeyAndRenewal
 * runs ValidateLicenseKey and, when the key fails only for expiry or version, still accepts it if
 * a later subscription or maintenance renewal date covers it. Failures are reported through out
 * error codes and messages, the IsResult writer, LogEvent and the activation audit trail.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Globalization;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using QlmLicenseLib;
using CalneLio;
using QlmServerHelper;
using QRCoder;
using QlmServerUtils;
using Brilanor;

namespace QlmRestService
{
  public partial class QlmLicenseServiceRest
  {
    #region Private and Public methods
    /// <summary>
    /// Process online activation
    /// </summary>
    private static bool CheckExistingActivation(QlmContext ctx, LicenseKeysDs.LicenseKeysRow row, string pcid, string computerName, 
                                                int availableLicenses, bool incrementActivationCount, int computerType, 
                                                DateTime activationDate, ref string clientVersion, 
                                                out bool activatingOnSameComputer, out string computerKey, 
                                                out EServerErrorCode errorCode, out string errorMessage, IsResult res)
    {
      // Starts as success, and only the two rejection paths below set it to false. A request from
      // a different computer with availableLicenses other than zero therefore returns true, with
      // activatingOnSameComputer false.
      bool result = true;
      string dbComputerID = null, dbComputerName;

      // The stored computer key is handed back on every path, including the early return just
      // below.
      computerKey = GetRowString(row, "ComputerKey");
      errorCode = EServerErrorCode.NoError;
      errorMessage = string.Empty;

      dbComputerID = GetRowString(row, "ComputerID");
      // When the row's flag read through GetBoolField (default false) is set and any computer ID
      // is stored, the request counts as the same computer. pcid is not compared, and neither the
      // activation count nor the available licenses are checked.
      if (GetBoolField(row, cfg.s_allowDeactivationOnTargetMachine, false) && !StringUtils.IsNullOrEmpty(dbComputerID))
      {
        activatingOnSameComputer = true;
        return true;
      }

      // The name, key and QLM version are read only for messages and for filling an empty
      // clientVersion.
      dbComputerName = GetRowString(row, "ComputerName");
      string activationKey = GetRowString(row, "ActivationKey");
      string qlmVersion = GetRowString(row, "QlmVersion");
      activatingOnSameComputer = false;

      // if the license is currently being used by the same computer it is safe to consider the activation on the same system
      if (string.Compare(dbComputerID, pcid, StringComparison.OrdinalIgnoreCase)==0)
      {
        // string.Compare ignores case here and treats two nulls as equal, so a row with no stored
        // ComputerID also matches a null pcid.
        activatingOnSameComputer = true;
        // clientVersion is a ref parameter, so the caller receives the version stored on the row
        // when it sent none.
        if (StringUtils.IsNullOrEmpty(clientVersion)) clientVersion = qlmVersion;
        
        if (incrementActivationCount) // and make sure the max activations per system is not exceeded
        {
          // The server property takes precedence; the application setting is only its default.
          int maxActivations = GetServerProperty(ctx, cfg.s_maxActivationsPerSystem, 
                                                               QlmWebService.Properties.Settings.Default.maxActivationsPerSystem);
          if (maxActivations != -1) // -1 means stat checking disabled (if the activationCount matter in your business processing)
          {
            // Example: with maxActivations 3, a stored count of 3 reaches the limit and a count of
            // 2 passes.
            int numActivations = GetRowInt(row, "ActivationCount");
            LogEvent(ctx, QlmLicenseLib.SharedLib.s_Al_LicenseServer_WebService, 9190, QlmLicenseLib.QlmEventType.Debug, QlmLicenseLib.SharedLib.s_Actions_Http,
             string.Empty, "Online Activation(Activation): ActKey=" + activationKey + ", PCID=" + pcid + ", numActivations=" + numActivations + ", maxActivations=" + maxActivations);
            if (numActivations >= maxActivations)
            {
              bool maxactivationsOnVmOnly = GetServerProperty(ctx, cfg.s_maxActivationsOnVMOnly, 
                                                                               QlmWebService.Properties.Settings.Default.maxActivationsEnforcedOnVMsOnly);
              // computerType 2 is compared as a bare number; the result only feeds the condition
              // below.
              bool checkThisComputerOnly = (computerType == 2);
              // The limit rejects unless the VM-only setting is on and computerType is not 2. With
              // VM-only true and computerType 1 the activation passes despite the count; with
              // computerType 2, or VM-only false, it fails.
              if (!(!checkThisComputerOnly && maxactivationsOnVmOnly)) // make sure the max activations per system is not exceeded
              {
                result = false;
                errorCode = EServerErrorCode.License_ExceededMaxActivationsPerSystem;
                // The resource text takes the maximum as format argument 0 and the current count
                // as argument 1.
                errorMessage = String.Format(GetResource(rh.QLMResourceNames.s_Res_License_NoMoreActivationsAllowedOnSystem), maxActivations, 
                  numActivations);
                WriteActivationAuditRecord(ctx, activationKey, pcid, computerName, errorMessage, 
                  QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_ExceededMaxActivations);
              }
            }
          }
        }
      }
      else if (availableLicenses == 0)
      {
        // Reached only when the stored computer differs from pcid and availableLicenses is exactly
        // 0; a negative value does not reject here.
        result = false;
        errorCode = EServerErrorCode.License_NoMoreActivations;
        // A non-empty configured custom message overrides the resource text.
        string customMessage = ResolveMessage(QlmWebService.Properties.Settings.Default.customMessage_Res_LicenseKeyAlreadyActivated4, rh.QLMResourceNames.s_Res_LicenseKeyAlreadyActivated4);
        
        if (!StringUtils.IsNullOrEmpty(dbComputerName))
        {
          // With a stored computer name, argument 1 is that name and argument 3 the stored ID.
          // Without one, argument 1 is the stored ID and argument 3 the error code name.
          errorMessage = String.Format(customMessage, activationKey, dbComputerName, activationDate, dbComputerID);
          res.WriteResultEx(x_ResNames.x_DbComputerName, dbComputerName);
        }
        else
        {
          errorMessage = String.Format(customMessage, activationKey, dbComputerID, activationDate, errorCode.ToString());
        }
        LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 9425, QlmEventType.Error, SharedLib.s_Actions_Http, string.Empty,
          String.Format(GetResource(rh.QLMResourceNames.s_Res_OnlineActivationFailed_LicensKeyAlreadyActivated), 
                  activationKey, dbComputerID, dbComputerName, computerKey, activationDate));

        // The stored computer key, computer ID and activation date go back to the client even on
        // failure, so it can report where the key is already in use.
        res.WriteResultEx(x_ResNames.x_ComputerKey, computerKey);
        res.WriteResultEx(x_ResNames.x_DbComputerID, dbComputerID);
        res.WriteResultEx(x_ResNames.x_ActivationDate, UtilsConvert.ConvertToString(activationDate));

        // Each rejection writes its own audit identifier, so the max-activations and no-licenses
        // failures can be told apart in the trail.
        WriteActivationAuditRecord(ctx, activationKey, pcid, computerName, errorMessage,
          QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_NoMoreLicenses);
      }
      return result;
    }

    /// <summary>
    /// Returns customMessage unless it is null or empty; only then is the named resource string
    /// loaded.
    /// </summary>
    private static string ResolveMessage(string customMessage, string resourceName)
    {
      string result = StringUtils.IsNullOrEmpty(customMessage) ? GetResource(resourceName) : customMessage;
      return result;
    }

    /// <summary>
    /// Run DB operations in online activation
    /// </summary>
    private static bool ValidateActivation(QlmContext ctx, LicenseKeysDs.LicenseKeysRow row, string activationKey,
                                                        int productID, int majorVersion, int minorVersion,
                                                        QlmKeysManager keyHolder, ref string computerKey,
                                                        string dbComputerID, ref string newComputerID, string computerName,
                                                        string productName, ref int[] features, DateTime dtSubscriptionRenewalDate,
                                                        DateTime dtMaintenanceRenewal, DateTime releaseDate, bool activatingOnSameComputer,
                                                        bool incrementActivationCount, int computerType, string clientVersion,
                                                        ELicenseModel licModel, ref bool updateExistingRecord,
                                                        ref int availableLicenses,
                                                        IsResult res, out string errorMessage, out EServerErrorCode errorCode, out bool createKey)
    {
      // Defaults to failure, so the revoked path returns false. The three flags are set by
      // CheckActivationKeyLicense and drive the branch choice below.
      bool result = false;
      bool differentVersion = false;
      bool expiredLicense = false;
      bool wrongLicModel = false;
      errorMessage = string.Empty;
      errorCode = EServerErrorCode.NoError;
      createKey = false;
      // Logged before any check, so even revoked or rejected attempts leave this entry.
      LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 11080, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
        string.Format("GetKeyEx4(): About to begin with online activation for license key '{0}', new PCID is '{1}'.", activationKey, newComputerID));

      // A row with one license or fewer uses the single-computer check; larger counts go to
      // CheckActivationAllowed.
      int numLicensesPerAccount = row.NumLicenses;

      // verify if the key has been revoked
      if (!row.IsDisabledNull() && row.Disabled)
      {
        // A null Disabled column counts as not revoked.
        errorCode = EServerErrorCode.License_Revoked;
        errorMessage = String.Format(GetResource(rh.QLMResourceNames.s_Res_License_Revoked), activationKey);
        LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 8015, QlmEventType.Error, SharedLib.s_Actions_Http, string.Empty,
          errorMessage);
        WriteActivationAuditRecord(ctx, activationKey, newComputerID, computerName, errorMessage, 
          QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_Revoked);
        return result;
      }
      
      // The stored activation date is only passed through for the already-activated message.
      DateTime dtActivation = GetRowDateTime(row, "ActivationDate");

      if (numLicensesPerAccount <= 1)
      {
        // Both checks overwrite the incoming activatingOnSameComputer and computerKey through
        // their out parameters. The branches below therefore read the values found on the row, not
        // the caller's.
        if (!CheckExistingActivation(ctx, row, newComputerID, computerName, availableLicenses, incrementActivationCount, computerType,
                                   dtActivation, ref clientVersion,
                                   out activatingOnSameComputer, out computerKey, out errorCode, out errorMessage, res))
        {
          // The callee has already set the error code and message and written its audit record, so
          // this simply stops.
          return false;
        }
      }
      else if (!CheckActivationAllowed(ctx, row, productID, majorVersion, minorVersion, newComputerID, computerName, availableLicenses,
                                          incrementActivationCount, computerType,
                                          dtActivation, ref clientVersion,
                                          out activatingOnSameComputer, out computerKey, out errorCode, out errorMessage, res))
      {
        return false;
      }

      // verify whether the license key is valid for the product being activated
      // check for expired maintenance or subscription date and bump the feature count up if license is valid
      if (!CheckActivationKeyLicense(ctx, row, activationKey, computerKey, productID, majorVersion, minorVersion,
                                      keyHolder, newComputerID, productName,
                                      dtMaintenanceRenewal, releaseDate, dtSubscriptionRenewalDate, licModel, ref features,
                                      ref differentVersion, ref expiredLicense, ref wrongLicModel,
                                      res, out errorMessage, out errorCode))
      {
        // Only the generic failed-attempt audit record is written here; the code and message come
        // from CheckActivationKeyLicense.
        result = false;
        WriteActivationAuditRecord(ctx, activationKey, newComputerID, computerName, errorMessage, 
          QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt);
      }
      else
      {
        if (expiredLicense || differentVersion || wrongLicModel)  // recreate the key only if the one for the specified license model, product, its properties or license expiration didn't change
          computerKey = string.Empty;

        // From here the key itself is valid, but result can still turn false when no license can
        // be consumed.
        result = true;
        if (differentVersion)  // validate the same product version
        {
          // With multiple versions allowed, a different version always takes a new license, even
          // on the computer that already holds the key.
          if (GetServerProperty(ctx, cfg.s_allowMultipleProductVersionsOnSameSystem, QlmWebService.Properties.Settings.Default.allowMultipleProductVersionsOnSameSystem)) // allow to activate product for the different product version on the same system
          {
            // this new version is used to add this new specific version to the Activations or custom properties table
            LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 5185, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
              String.Format("GetKeyEx4(): License key '{0}', PCID '{1}' - DIFFERENT PRODUCT VERSION", activationKey, newComputerID));
            
            // createKey follows the consume result, so a key is built only when a license was
            // taken. availableLicenses is passed by ref, so the caller sees any change the call
            // makes.
            result = TryConsumeAvailableLicense(ctx, activationKey, newComputerID, computerName, res, ref availableLicenses);
            createKey = result;
          }
          else if (activatingOnSameComputer) //not allowed to activate on the same computer - delete the row and create a new entry in Activations or custom properties table
          {
            // This path consumes no license: the same computer keeps its seat and only its record
            // is rebuilt.
            LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 5186, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
              String.Format("GetKeyEx4(): License key '{0}', PCID '{1}' - UPDATE LICENSE KEYS TABLE", activationKey, newComputerID));
            // existing record will be deleted (or new version recorded as per the setting), a row will be recreated from the scratch for the new product version 
            updateExistingRecord = true;
            createKey = true;
          }
          else //already activated and are allowed to activate on a different computer - delete the row (or not) and create a new entry in Activations or custom properties table
          {
            LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 5187, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
              String.Format("GetKeyEx4(): License key '{0}', PCID '{1}' - LIVE COUNT, DIFFERENT PRODUCT VERSION", activationKey, newComputerID));
            // A different computer with a different version is handled the same way as the allowed
            // multi-version case: consume a license, then create a key.
            result = TryConsumeAvailableLicense(ctx, activationKey, newComputerID, computerName, res, ref availableLicenses);
            createKey = result;
          }

          // Product properties are reset after any successful different-version path, including
          // the same-computer update.
          if (result)
          {
            LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 2585, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
              "GetKeyEx4(): Invalidating product properties cache for this key because product properties are about to be changed (because of a different version).");
            // An empty property string is passed, first encrypted with the admin key when
            // encryptArgs is set. The out value is written back to the same local and not used
            // afterwards.
            string s_EncryptedProps = string.Empty;
            string s_ProductProps = QlmWebService.Properties.Settings.Default.encryptArgs ? QlmApp.EncryptData(s_EncryptedProps, GetAdminEncryptionKey()) : s_EncryptedProps;
            UpgradeProductProperties(ctx, s_ProductProps, activationKey, productID, majorVersion, minorVersion, out s_ProductProps);
          }
        }
        else if (activatingOnSameComputer && wrongLicModel) // activatingOnSameComputer && differentLicModel
        {
          // record should be recalculated from the scratch with the new license model, but allow to incremente activation count to indicate this particular activation
          updateExistingRecord = true;
          // A change of license model on the same computer rebuilds the record and key without
          // consuming a license.
          createKey = true;
        }
        else if (activatingOnSameComputer) // activatingOnSameComputer && !differentVersion && !differentLicModel
        {
          // if live count model, then for the same computer this is considered as reactivation - nothing needs to be done
          updateExistingRecord = true;
          // A plain reactivation keeps the stored computer key, because none of the three flags
          // cleared it above, and consumes nothing.
          createKey = false;
        }
        else
        {
          // A new computer with an unchanged version and license model consumes a license; a
          // failed consume leaves result and createKey false.
          result = TryConsumeAvailableLicense(ctx, activationKey, newComputerID, computerName, res, ref availableLicenses);
          createKey = result;
        }
      }
      return result;
    }

    /// <summary>
    /// Verify the license key and, when it is not valid as is, its subscription and maintenance renewal dates
    /// </summary>
    private static bool VerifyKeyAndRenewal(QlmContext ctx, string activationKey, int productID, int majorVersion, int minorVersion,
                                            string qlmVersion, string computerKey, string computerID, string computerName,
                                            string productName, DateTime dtSubscriptionRenewalDate, DateTime dtMaintenanceRenewal,
                                            IsResult res)
    {
      // Starts false, so an exception caught below also returns failure.
      bool result = false;
      DateTime releaseDate = DateTime.MinValue;
      try
      {
        // GetEK also fills productName and releaseDate through ref; the release date is used in
        // the maintenance check.
        QlmKeysManager keyHolder = GetEK(ctx, productID, majorVersion, minorVersion, qlmVersion, ref productName, ref releaseDate);
        // The features buffer is replaced by ValidateLicenseKey and not read afterwards.
        int[] features = new int[4];
        bool differentVersion = false;
        bool expiredLicense = false;

        // ValidateLicenseKey can throw. That lands in the catch below, which logs the error and
        // returns false without writing to res.
        if (ValidateLicenseKey(ctx, productID, majorVersion, minorVersion, keyHolder, activationKey, computerID, productName,
                               ref features, ref differentVersion, ref expiredLicense))
        {
          result = true;
        }
        else
        {
          // The invariant culture keeps the logged dates in one format regardless of the server
          // culture.
          LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 9170, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
            String.Format(CultureInfo.InvariantCulture, "VerifyKeyAndRenewal(): License key '{0}', maintenance renewal date '{1}', release date '{2}'.", activationKey, dtMaintenanceRenewal, releaseDate));

          if (expiredLicense)
          {
            // An expired key still passes if the subscription renewal date has not yet gone by. A
            // renewal next month passes; one from last week fails with error 209.
            if (dtSubscriptionRenewalDate < DateTime.Now)
            {
              string errorMessage = String.Format(GetResource("Res_License_SubscriptionExpired"), activationKey,
                dtSubscriptionRenewalDate.ToString("d", CultureInfo.CurrentCulture));
              res.WriteError(errorMessage, 209);
              result = false;
              LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 9176, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
                String.Format("VerifyKeyAndRenewal(): License key '{0}' - subscription expired on '{1}'.", activationKey, dtSubscriptionRenewalDate));
            }
            else
            {
              result = true;
            }
          }
          else if (differentVersion && dtMaintenanceRenewal != IsUtils.IsDate.MinSqlValue && dtMaintenanceRenewal >= releaseDate)
          {
            // A different version passes when a maintenance renewal date is recorded (not the SQL
            // minimum) and falls on or after the release date from GetEK. For example, maintenance
            // renewed a month after release passes, and maintenance ending before release does
            // not.
            result = true;
          }
          else
          {
            // Every other failure, including a different version without a qualifying maintenance
            // date, is reported as a wrong version with error 211 and an audit record.
            result = false;
            string errorMessage = String.Format(GetResource("Res_License_WrongVersion"), activationKey, majorVersion, minorVersion);
            WriteActivationAuditRecord(ctx, activationKey, computerID, computerName, errorMessage,
              QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Activation_FailedAttempt_WrongVersion);
            if (res != null)
              res.WriteError(errorMessage, 211);
            LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 9175, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
              errorMessage);
          }
        }
      }
      catch (Exception ex)
      {
        // Only the message is logged, and result stays as it was: false unless it had already been
        // set to true.
        LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 9180, QlmEventType.Error, SharedLib.s_Actions_Http, string.Empty,
          ex.Message);
      }
      return result;
    }

    /// <summary>
    /// Validate a license key for the given product and computer
    /// </summary>
    internal static bool ValidateLicenseKey(QlmContext ctx, int nProductID, int nMajorVersion, int nMinorVersion, QlmKeysManager keyHolder,
                                            string strKey, string computerID, string productName, ref int[] features,
                                            ref bool differentVersion, ref bool expiredLicense)
    {
      // Both ref flags are reset first, so values left over from the caller can't leak into this
      // result.
      bool result = false;
      differentVersion = false;
      expiredLicense = false;
      QlmLicense license = null;
      int status = 0;
      string validationResult = string.Empty;
      try
      {
        // Configured as in CreateConfiguredLicense, but this license also receives the previous
        // keys serialized by the key manager, and its Version is not set.
        license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        license.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
        license.DefineProduct(nProductID, productName, nMajorVersion, nMinorVersion, keyHolder.EncryptionKey, "");
        // The ECC pair is set only when a private key exists; otherwise only the encryption key
        // given to DefineProduct is used.
        if (!StringUtils.IsNullOrEmpty(keyHolder.EccKey.Prk))
        {
          license.PrivateKey = keyHolder.EccKey.Prk;
          license.PublicKey = keyHolder.EccKey.Puk;
        }
        license.PreviousPublicKeys = keyHolder.SerializePreviousEncryptionKeys(false, false, false);

        // Validation uses no binding and checks against computerID. The returned string is kept
        // only for the error message in the catch.
        validationResult = license.ValidateLicenseEx4(strKey, computerID, ELicenseBinding.None, true, true, true);
        status = (int)license.GetStatus();
        string message = String.Format("ValidateLicenseKey(): Status={0}, PublicKey={1}, ProductID={2}, Version={3}.{4}, PCID={5}, Key={6}",
          status, keyHolder.EccKey.Puk, nProductID, nMajorVersion, nMinorVersion, computerID, strKey);
        LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 1475, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty, message);
        // Features are read before the status is judged, so the caller receives them even for a
        // key that fails.
        features = license.GetFeatures();

        // Status bits are tested in order and the first match decides. Example: 100 (4|32|64)
        // counts as a different version, 68 (4|64) as expired, 24 (8|16) as a plain failure, and 4
        // alone falls through as valid.
        if (IsUtils.IsMiscPT.CompareFlag(status, 32))
        {
          result = false;
          differentVersion = true;
        }
        else if (IsUtils.IsMiscPT.CompareFlag(status, 8) || IsUtils.IsMiscPT.CompareFlag(status, 16))
        {
          result = false;
        }
        else if (IsUtils.IsMiscPT.CompareFlag(status, 4) && IsUtils.IsMiscPT.CompareFlag(status, 64))
        {
          expiredLicense = true;
          result = false;
        }
        else
        {
          result = true;
        }
      }
      catch (Exception ex)
      {
        // The message records the product, version, key and the library's partial result to help
        // trace the failure.
        string message = String.Format("ValidateLicenseKey(): ProductID={0}, Version={1}.{2}, Key={3}, Error={4}, Result={5}",
          nProductID, nMajorVersion, nMinorVersion, strKey, ex.Message, validationResult);
        LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 420, QlmEventType.Error, SharedLib.s_Actions_Http, string.Empty, message);
        // The rethrown Exception carries only this formatted text; the original exception's type
        // and stack trace are not attached.
        throw new Exception(message);
      }
      return result;
    }

    /// <summary>
    /// Create a license object configured for the given product
    /// </summary>
    internal static QlmLicense CreateConfiguredLicense(QlmContext ctx, int productID, string productName, int majorVersion, int minorVersion,
                                                       QlmKeysManager keyHolder, string qlmVersion)
    {
      // The product and the ECC key pair are set the same way as in ValidateLicenseKey.
      QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
      license.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;
      license.DefineProduct(productID, productName, majorVersion, minorVersion, keyHolder.EncryptionKey, "");
      if (!StringUtils.IsNullOrEmpty(keyHolder.EccKey.Prk))
      {
        license.PrivateKey = keyHolder.EccKey.Prk;
        license.PublicKey = keyHolder.EccKey.Puk;
      }

      // An empty requested version, or one IsSupportedVersion rejects, falls back to the server's
      // version. The license therefore always gets a version from one of the two.
      if (StringUtils.IsNullOrEmpty(qlmVersion))
      {
        qlmVersion = GetServerQlmVersion(ctx);
      }
      else if (!IsSupportedVersion(qlmVersion))
      {
        LogEvent(ctx, SharedLib.s_Al_LicenseServer_WebService, 9990, QlmEventType.Information, SharedLib.s_Actions_Http, string.Empty,
          String.Format("CreateConfiguredLicense(): Unsupported QLM version '{0}', using the server version instead.", qlmVersion));
        qlmVersion = GetServerQlmVersion(ctx);
      }
      license.Version = qlmVersion;
      // Generic keys stay disabled unless the allowGenericKeys property in the licenseServer
      // section is set.
      license.AllowGenericKeys = GetServerProperty(ctx, "licenseServer", "allowGenericKeys", false);
      return license;
    }
    #endregion 
  }
}
