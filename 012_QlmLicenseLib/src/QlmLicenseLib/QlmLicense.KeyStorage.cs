/*
 * Stores, deletes and reads the license's activation and computer keys, choosing the backing store
 * from the storeKeysTo field: a file store keyed by guid, the registry, or a single file in a
 * folder supplied by FileKeyPathProvider. StoreKeys and StoreKeysEx hand the work to
 * LicenseKeyStorer, while StoreKeysEx2 builds the stored payload itself and encrypts it with AES
 * when encryptionAlgorithm asks for it, except on the EFile branch. The delete methods remove the
 * main guid entry plus suffixed companion entries. DeleteKeysEx can remove one key alone by
 * reading both through ReadKeys and rewriting storage with only the other.
 */
using System;

namespace QlmLicenseLib
{
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    ///<inheritdoc/>
    public virtual void StoreKeys(string activationKey, string computerKey)
    {
      // These locals exist only because StoreKeysEx requires out arguments; this overload discards
      // them, so callers learn nothing about success.
      bool userLevelResult;
      bool machineLevelResult;
      string errorMessage;

      StoreKeysEx(activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);
    }

    /// <inheritdoc/>
    public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
    {
      // Outputs start false and empty so they hold defined values even if LicenseKeyStorer.Store
      // leaves any of them untouched.
      userLevelResult = false;
      machineLevelResult = false;
      errorMessage = string.Empty;

      // An empty string goes in as the fourth argument, and this instance is passed so the storer
      // can read its settings.
      var success = LicenseKeyStorer.Store(this, activationKey, computerKey, string.Empty, ref userLevelResult, ref machineLevelResult, ref errorMessage);

      return success;
    }

    /// <inheritdoc/>
    public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
    {
      // success starts true, so when storeKeysTo matches no branch, or is ERegistry while the
      // registry check fails, the method returns true with both level results false and nothing
      // written.
      var success = true;

      // The payload is fully assembled, including the optional email part, before any encryption,
      // so the whole string is encrypted together.
      var contents = MessageFormatter2.Format(MessageKeys.Resolve(169402), activationKey, computerKey);

      // The email part is appended only when KeyFormatValidator judges email non-empty.
      if (!KeyFormatValidator.IsNullOrEmpty(email))
      {
        contents = StringJoiner.Concat(contents, StringFormatter.Format(MessageKeys.Resolve(169381), email));
      }

      errorMessage = string.Empty;
      userLevelResult = machineLevelResult = false;

      // Accessibility is checked for every target, though only the ERegistry branch uses the
      // result.
      var registryAccessible = RegistryKeyChecker2.IsAccessible(CertificateLoader.Load());

      if (storeKeysTo == EStoreKeysTo.EFile)
      {
        // Log text carries MaskKey output, so only key lengths reach the event log.
        EventLogger.Log(4, 60, MessageKeys.Resolve(169368), MessageFormatter2.Format(MessageKeys.Resolve(169354), MaskKey(activationKey), MaskKey(computerKey)));
        // This branch stores contents unencrypted, without the AES step the other two branches
        // apply.
        success = FileKeyStore.Store(guid, contents, storeKeysOption, ref userLevelResult, ref machineLevelResult, ref errorMessage);
      }
      //
      // store keys to registry
      //
      else if (storeKeysTo == EStoreKeysTo.ERegistry && registryAccessible)
      {
        EventLogger.Log(4, 65, MessageKeys.Resolve(169368), MessageFormatter2.Format(MessageKeys.Resolve(169463), MaskKey(activationKey), MaskKey(computerKey)));

        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
        {
          // With AES selected, the payload is encrypted using the encoding from wsUtils and
          // encryptionEncoding; other algorithm values are written as plain text.
          contents = InstanceHolder381.Encrypt(wsUtils, contents, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
        }

        // The writer fills the per-level results and error message; the storage options pass
        // through unchanged.
        success = RegistryKeyWriter.Write(guid, contents, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
      }
      else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
      {
        var folder = FileKeyPathProvider.GetPath(this);
        var fileName = FileKeyReader.GetFileName(this);

        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
        {
          contents = InstanceHolder381.Encrypt(wsUtils, contents, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
        }

        // A single file write gives one outcome, so both level results and the return value take
        // the same value.
        userLevelResult = machineLevelResult = success = FileKeyWriter.Write(folder, fileName, contents, ref errorMessage);
      }

      return success;
    }

    ///<inheritdoc/>
    public virtual void DeleteKeys()
    {
      // Error text from every call below lands in this local and is discarded; this overload
      // reports nothing.
      string errorMessage = null;

      if (storeKeysTo == EStoreKeysTo.EFile)
      {
        KeyDeleter.Delete(guid, ConfigProvider2.Get(this), ref errorMessage);
        // A second entry, the guid with a resolved suffix appended, is removed alongside the main
        // one.
        KeyDeleter.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169113)), ConfigProvider2.Get(this), ref errorMessage);
      }
      //
      // store keys to registry
      //
      else if (storeKeysTo == EStoreKeysTo.ERegistry)
      {
        // When IsEnabled returns false the method returns here, skipping the shared cleanup and
        // proxy step at the end.
        if (!InstanceHolder410.IsEnabled())
        {
          return;
        }

        RegistryKeyDeleter2.Delete(guid, overrideKeyStoreRegistry, ConfigProvider2.Get(this), ref errorMessage);
        RegistryKeyDeleter2.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169113)), overrideKeyStoreRegistry, ConfigProvider2.Get(this), ref errorMessage);
      }
      else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
      {
        var folder = FileKeyPathProvider.GetPath(this);
        var fileName = FileKeyReader.GetFileName(this);
        FileKeyDeleter.Delete(folder, fileName, ref errorMessage);

        // The name comes from SettingsFileLocator rather than FileKeyReader, so a second file in
        // the same folder is removed.
        fileName = SettingsFileLocator.GetFileName(this, MessageKeys.Resolve(169099));
        FileKeyDeleter.Delete(folder, fileName, ref errorMessage);
      }

      // This runs through KeyDeleter whatever storeKeysTo is, including when it matches no branch.
      KeyDeleter.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169766)), ConfigProvider2.Get(this), ref errorMessage);

      // Proxy cleanup runs only when settings exist; its error text is kept apart and ignored.
      if (ProxySettingsChecker.HasProxySettings(this))
      {
        string proxyErrorMessage = null;
        ProxySettingsCleaner.Clean(this, ref proxyErrorMessage);
      }
    }

    /// <summary>
    ///   Permanently removes license keys from registry, file or config file on the local computer.
    /// </summary>
    /// <param name="errorMessage">Populated by the message string from the last error associated with this operation.</param>
    /// <returns>Return true if successful, otherwise false.</returns>
    public virtual bool DeleteKeys(out string errorMessage)
    {
      bool success;
      string cacheErrorMessage = null;

      errorMessage = string.Empty;
      // success stays false when storeKeysTo matches no branch, so that case reports failure.
      success = false;

      if (storeKeysTo == EStoreKeysTo.EFile)
      {
        success = KeyDeleter.Delete(guid, ConfigProvider2.Get(this), ref errorMessage);
        // With &=, the result is true only if both the main and suffixed deletions succeed; both
        // calls share errorMessage, so its final content depends on what each writes.
        success &= KeyDeleter.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169794)), ConfigProvider2.Get(this), ref errorMessage);
      }
      //
      // store keys to registry
      //
      else if (storeKeysTo == EStoreKeysTo.ERegistry)
      {
        if (!InstanceHolder410.IsEnabled())
        {
          // Returning here also skips the trailing companion-entry deletion.
          return false;
        }

        success = RegistryKeyDeleter2.Delete(guid, overrideKeyStoreRegistry, ConfigProvider2.Get(this), ref errorMessage);
        success &= RegistryKeyDeleter2.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169794)), overrideKeyStoreRegistry, ConfigProvider2.Get(this), ref errorMessage);
      }
      else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
      {
        var folder = FileKeyPathProvider.GetPath(this);
        var fileName = FileKeyReader.GetFileName(this);

        // Only the key file is deleted on this branch, and the result reflects that single
        // deletion.
        success = FileKeyDeleter.Delete(folder, fileName, ref errorMessage);
      }

      // This call has its own message variable and its return value is ignored, so it affects
      // neither errorMessage nor the result.
      KeyDeleter.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169912)), ConfigProvider2.Get(this), ref cacheErrorMessage);

      return (success);
    }

    /// <summary>
    /// Permanently removes license specific keys from registry, file, or config file on the local computer.
    /// </summary>
    /// <param name="deleteActivationKey">Remove activation key.</param>
    /// <param name="deleteComputerKey">Remove computer key.</param>
    /// <param name="deleteProxySettings">Remove proxy settings.</param>
    /// <param name="deleteFloatingSettings">Remove floating license settings.</param>
    /// <param name="errorMessage">Populated by the message string from the last error associated with this operation.</param>
    /// <returns>Return true if successful, otherwise false.</returns>
    public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
    {
      errorMessage = string.Empty;

      // With neither key flag set, success stays false and the later &= for floating settings
      // cannot raise it, so such calls return false.
      var success = false;

      if (storeKeysTo == EStoreKeysTo.EFile)
      {
        if (deleteActivationKey && deleteComputerKey)
        {
          // Removing both keys deletes the whole guid entry instead of rewriting it.
          success = KeyDeleter.Delete(guid, ConfigProvider2.Get(this), ref errorMessage);
        }
        else if (deleteActivationKey || deleteComputerKey)
        {
          string activationKey = string.Empty;
          string computerKey = string.Empty;
          string valueResult = string.Empty;

          // For a single-key delete, both keys are read back first so the kept key can be
          // rewritten into the store.
          ReadKeys(ref activationKey, ref computerKey);

          // If neither key is found, nothing is written and success keeps its prior value of
          // false.
          if (!KeyFormatValidator.IsNullOrEmpty(activationKey) || !KeyFormatValidator.IsNullOrEmpty(computerKey))
          {
            if (deleteActivationKey)
            {
              // When the activation key is removed, the new value is built from the computer key
              // alone; the next branch does the reverse.
              valueResult = StringFormatter.Format(MessageKeys.Resolve(169969), computerKey);
            }
            else if (deleteComputerKey)
            {
              valueResult = StringFormatter.Format(MessageKeys.Resolve(169944), activationKey);
            }

            bool userResult = false;
            bool machineResult = false;
            // Per-level results go to throwaway locals; only the overall outcome feeds success.
            success = FileKeyStore.Store(guid, valueResult, storeKeysOption, ref userResult, ref machineResult, ref errorMessage);
          }
        }

        if (deleteFloatingSettings)
        {
          success &= KeyDeleter.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169632)), ConfigProvider2.Get(this), ref errorMessage);
        }
      }
      else
      {
        if (storeKeysTo == EStoreKeysTo.ERegistry)
        {
          if (!InstanceHolder410.IsEnabled())
          {
            return false;
          }

          if (deleteActivationKey && deleteComputerKey)
          {
            success = RegistryKeyDeleter2.Delete(guid, overrideKeyStoreRegistry, ConfigProvider2.Get(this), ref errorMessage);
          }
          else if (deleteActivationKey || deleteComputerKey)
          {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            string valueResult = string.Empty;

            ReadKeys(ref activationKey, ref computerKey);

            if (!KeyFormatValidator.IsNullOrEmpty(activationKey) || !KeyFormatValidator.IsNullOrEmpty(computerKey))
            {
              if (deleteActivationKey)
              {
                valueResult = StringFormatter.Format(MessageKeys.Resolve(169969), computerKey);
              }
              else if (deleteComputerKey)
              {
                valueResult = StringFormatter.Format(MessageKeys.Resolve(169944), activationKey);
              }

              // Here, as on the common-data branch, the rewritten value is encrypted under AES,
              // matching how StoreKeysEx2 writes these targets; the EFile branch stores it plain.
              if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
              {
                EventLogger.Log(4, 66, MessageKeys.Resolve(169618), string.Format(MessageKeys.Resolve(169612)));
                valueResult = InstanceHolder381.Encrypt(wsUtils, valueResult, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
              }

              bool userResult = false;
              bool machineResult = false;
              success = RegistryKeyWriter.Write(guid, valueResult, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, ref userResult, ref machineResult, ref errorMessage);
            }
          }

          if (deleteFloatingSettings)
          {
            success &= RegistryKeyDeleter2.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169707)), overrideKeyStoreRegistry, ConfigProvider2.Get(this), ref errorMessage);
          }
        }
        else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
        {
          var folder = FileKeyPathProvider.GetPath(this);
          var fileName = FileKeyReader.GetFileName(this);

          if (deleteActivationKey && deleteComputerKey)
          {
            success = FileKeyDeleter.Delete(folder, fileName, ref errorMessage);
          }
          else if (deleteActivationKey || deleteComputerKey)
          {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            string valueResult = string.Empty;

            ReadKeys(ref activationKey, ref computerKey);

            if (!KeyFormatValidator.IsNullOrEmpty(activationKey) || !KeyFormatValidator.IsNullOrEmpty(computerKey))
            {
              if (deleteActivationKey)
              {
                valueResult = StringFormatter.Format(MessageKeys.Resolve(169969), computerKey);
              }
              else if (deleteComputerKey)
              {
                valueResult = StringFormatter.Format(MessageKeys.Resolve(169944), activationKey);
              }

              if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
              {
                EventLogger.Log(4, 66, MessageKeys.Resolve(169618), string.Format(MessageKeys.Resolve(169612)));
                valueResult = InstanceHolder381.Encrypt(wsUtils, valueResult, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
              }

              success = FileKeyWriter.Write(folder, fileName, valueResult, ref errorMessage);
            }
          }

          if (deleteFloatingSettings)
          {
            // Floating settings live in a separate file in the same folder, named by
            // SettingsFileLocator.
            fileName = SettingsFileLocator.GetFileName(this, MessageKeys.Resolve(169701));
            success &= FileKeyDeleter.Delete(folder, fileName, ref errorMessage);
          }
        }
      }

      // Proxy deletion runs whatever storeKeysTo is, and its outcome is not folded into success.
      if (deleteProxySettings)
      {
        string proxyErrorMessage = null;
        KeyDeleter.Delete(StringJoiner.Concat(guid, MessageKeys.Resolve(169692)), ConfigProvider2.Get(this), ref proxyErrorMessage);
      }

      return success;
    }

    /// <summary>
    ///   Reads activation key and computer key from config file or registry
    /// </summary>
    /// <param name="activationKey">CD key.</param>
    /// <param name="computerKey">Local computer key.</param>
    /// <returns>true if successful.</returns>
    public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
    {
      var errorMessage = string.Empty;

      // Only the boolean from ReadKeysHelper.Read reaches the caller; the ref parameters receive
      // the keys and the local error text is dropped.
      return ReadKeysHelper.Read(this, ref activationKey, ref computerKey, ref errorMessage);
    }

    private static string MaskKey(string key)
    {
      // Null and empty keys come back unchanged; any other key becomes asterisks of the same
      // length, so "AB-12" gives "*****".
      return string.IsNullOrEmpty(key) ? key : new string('*', key.Length);
    }
  }
}
