/*
 * Exposes server and proxy settings of the wrapped License and retries a failed license
 * validation. Every property and both query methods first check that License is not null, then
 * pass it with the caller's values to a helper; with no License, setters do nothing and reads
 * return empty, null, false or DateTime.MinValue defaults. ValidateQlmLicense validates first.
 * Only when the status then reads EKeyInvalid does it blank four stored settings, reapply the
 * stored activation key and restore those settings before refreshing.
 */
using QlmLicenseLib;
using System;

namespace QLM.Internal
{
  public partial class LicenseCheck
  {
    /// <summary>
    /// Write-only: the value goes straight into License through its writer and nothing here reads
    /// it back, the same as the next four properties.
    /// </summary>
    public bool UseProxy
    {
      set
      {
        if (this.License != null)
        {
          ProxyUseWriter.Write(this.License, value);
        }
      }
    }

    public bool UseProxyHost
    {
      set
      {
        if (this.License != null)
        {
          ProxyBypassWriter.Write(this.License, value);
        }
      }
    }

    public string ProxyHost
    {
      set
      {
        if (this.License != null)
        {
          ProxyAddressWriter.Write(this.License, value);
        }
      }
    }

    public int ProxyPort
    {
      set
      {
        if (this.License != null)
        {
          ProxyPortWriter.Write(this.License, value);
        }
      }
    }

    public string AdminEncryptionKey
    {
      set
      {
        if (this.License != null)
        {
          EncryptionKeyWriter.Write(this.License, value);
        }
      }
    }

    /// <summary>
    /// Getter and setter use different helpers (LicenseCodeReader and LicenseNameSetter), so a
    /// value that is set need not come back unchanged from the getter.
    /// </summary>
    public string DefaultWebServiceUrl
    {
      get
      {
        if (this.License != null)
        {
          return LicenseCodeReader.Read(this.License);
        }
        return string.Empty;
      }
      set
      {
        if (this.License != null)
        {
          LicenseNameSetter.Set(this.License, value);
        }
      }
    }

    public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
    {
      // Stays null when there is no License, so callers must check for null.
      IDashboardLicenseInfo result = null;
      if (this.License != null)
      {
        result = DashboardInfoProvider.GetInfo(this.License, webServiceUrl, activationKey, computerKey, computerID);
      }
      return result;
    }

    public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
    {
      // Every out parameter is given a default before the License check, as C# requires, so a null
      // License yields false with empty strings and DateTime.MinValue dates.
      bool result = false;
      qlmVersion = string.Empty;
      productVersion = string.Empty;
      productLastUpdate = DateTime.MinValue;
      affiliatesLastUpdate = DateTime.MinValue;
      serverLicenseKey = string.Empty;
      portalLicenseKey = string.Empty;
      webServiceVersion = string.Empty;
      portalLicenseKeys = string.Empty;
      if (this.License != null)
      {
        // Passing by ref lets the provider overwrite only the defaults it fills in.
        result = ServerInfoProvider.GetInfo(this.License, webServiceUrl, ref qlmVersion, ref productVersion, ref productLastUpdate, ref affiliatesLastUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalLicenseKeys);
      }
      return result;
    }

    public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
    {
      bool result = false;
      strMsg = string.Empty;
      needsActivation = false;
      // Validation uses the application data path and the UserDefined binding.
      result = QlmValidator.Validate(this, ApplicationDataPathProvider.GetPath(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);
      // The recovery path runs only when validation failed and the stored status is EKeyInvalid;
      // any other failure returns false with the validator's message.
      if (!result && LicenseStatusReader.Read(this.License) == ELicenseStatus.EKeyInvalid)
      {
        // These four values are saved so they can be written back on both branches below, after
        // being cleared.
        bool autoCompleteAliasEmailID = ActivationFlagReader.Read(this.License);
        string serverKey = ServerKeyReader.Read(this.License);
        string serverVersion = ServerVersionReader.Read(this.License);
        QlmEncryptionAlgorigthm encAlgo = AlgorithmResolver.Resolve(this.License);
        // Clears the four settings to false, empty, empty and None before the stored key pair is
        // read and reapplied.
        BoolFlagWriter.Write(this.License, false);
        ServerKeyWriter.Write(this.License, string.Empty);
        LicenseStringWriter.Write(this.License, string.Empty);
        EncryptionAlgorithmWriter.Write(this.License, QlmEncryptionAlgorigthm.None);
        string activationKey = string.Empty;
        string computerKey = string.Empty;
        KeyPairReader.Read(this.License, ref activationKey, ref computerKey);
        // Only an activation key that the checker rejects goes on to be reapplied and checked
        // online.
        if (!KeyValidityChecker.Check(activationKey))
        {
          LicenseKeyApplier.Apply(this, activationKey);
          string onlineMsg = null;
          // The online check uses the machine name and false. If it succeeds, the license key is
          // erased from License before the settings are restored.
          if (LicenseOnlineChecker.Check(this, MachineNameProvider.GetName(), false, ref onlineMsg))
          {
            LicenseKeyEraser.Erase(this.License);
          }
          BoolFlagWriter.Write(this.License, autoCompleteAliasEmailID);
          ServerKeyWriter.Write(this.License, serverKey);
          LicenseStringWriter.Write(this.License, serverVersion);
          EncryptionAlgorithmWriter.Write(this.License, encAlgo);
          // The result now comes only from the refresh, whatever the online check returned.
          result = LicenseRefresher.Refresh(this, ApplicationDataPathProvider.GetPath(), ref strMsg);
          if (result)
          {
            // Both paths sit under the common application data folder, and the config path also
            // gets the machine key appended.
            string commonDataPath = CommonAppDataPath.Get(Environment.SpecialFolder.CommonApplicationData);
            string installPath = ValueCombiner.Combine(commonDataPath, InstallPathResolver.Resolve(this.License));
            string configPath = ValueCombiner.Combine(commonDataPath, ConfigPathResolver.Resolve(this.License));
            configPath = ValueCombiner.Combine(configPath, MachineKeyResolver.Resolve());
            // Six log calls run only after a successful refresh. The first two pass true and the
            // rest pass false.
            LicenseEventLogger.Log(this, installPath, configPath, StringTable.Get(39894), StringJoiner.Join(ConfigPathResolver.Resolve(this.License), StringTable.Get(39932)), true);
            LicenseEventLogger.Log(this, installPath, configPath, StringTable.Get(39804), StringJoiner.Join(ConfigPathResolver.Resolve(this.License), StringTable.Get(39680)), true);
            LicenseEventLogger.Log(this, installPath, configPath, StringTable.Get(39931), StringJoiner.Join(ConfigPathResolver.Resolve(this.License), StringTable.Get(39811)), false);
            LicenseEventLogger.Log(this, installPath, configPath, StringTable.Get(39765), StringJoiner.Join(ConfigPathResolver.Resolve(this.License), StringTable.Get(39776)), false);
            LicenseEventLogger.Log(this, installPath, configPath, StringTable.Get(39834), StringJoiner.Join(ConfigPathResolver.Resolve(this.License), StringTable.Get(39866)), false);
            LicenseEventLogger.Log(this, installPath, configPath, StringTable.Get(39995), StringJoiner.Join(ConfigPathResolver.Resolve(this.License), StringTable.Get(39898)), false);
          }
        }
        else
        {
          // Restores the saved settings without retrying, so the result stays false.
          BoolFlagWriter.Write(this.License, autoCompleteAliasEmailID);
          ServerKeyWriter.Write(this.License, serverKey);
          LicenseStringWriter.Write(this.License, serverVersion);
          EncryptionAlgorithmWriter.Write(this.License, encAlgo);
        }
      }
      return result;
    }
  }
}
