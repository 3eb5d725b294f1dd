/*
 * Reads license keys and an activation key from the registry and decides whether a portal license
 * key is valid. Each registry reader returns early with an empty result or the default when
 * InstanceHolder410.adwl() returns false, and otherwise tries a subkey under HKEY_CURRENT_USER
 * before the same subkey under HKEY_LOCAL_MACHINE. Read errors are appended to the out message
 * rather than thrown. Both instance readers also overwrite the shared activationKey field whenever
 * they find its value, so the last value read is the one kept. ResolveCachedLicenseKey stores its
 * answer in the static CachedRegistryValue, which later calls return without touching the
 * registry.
 */
using QlmLicenseLib;
using System;
using Microsoft.Win32;

namespace QLM.Internal;

public partial class LicenseCheck
{
    /// <summary>
    /// True when the bits of value are a subset of flag, or when every bit of flag is set in value.
    /// For example, (4, 8) gives 4 &amp; 8 = 0, which equals neither 4 nor 8, so false; (68, 64)
    /// gives 64, so true. A value of 0 makes any test true.
    /// </summary>
    private bool TestFlagMask(int value, int flag)
    {
        return (value & flag) == value || (value & flag) == flag ? true : false;
    }

    /// <summary>
    /// A value that exists but is empty leaves foundRegKey false, so the HKEY_LOCAL_MACHINE branch
    /// runs.
    /// </summary>
    private string ReadLicenseFromRegistry(out string message)
    {
        RegistryKey MyRegKey = default;
        string RegKeyValue = String.Empty;
        String RegKeyName = StringTable.Resolve(31191);
        bool foundRegKey = false;

        message = String.Empty;

        if (!InstanceHolder410.adwl())
            return String.Empty;

        try
        {
            MyRegKey = Registry.CurrentUser;
            MyRegKey = MyRegKey.OpenSubKey(RegKeyName);

            if (MyRegKey != null)
            {
                object RegValue = MyRegKey.GetValue(StringTable.Resolve(30652));
                if (RegValue != null)
                {
                    RegKeyValue = Convert.ToString(RegValue);
                    foundRegKey = !String.IsNullOrEmpty(RegKeyValue);
                }
                else
                    message += StringTable.Resolve(29335);

                RegValue = MyRegKey.GetValue(StringTable.Resolve(29410));
                if (RegValue != null)
                {
                    activationKey = Convert.ToString(RegValue);
                }
            }
        }
        catch (System.Exception ex)
        {
            message += StringTable.Resolve(29404) + ex.Message;
        }

        // The HKEY_LOCAL_MACHINE result replaces RegKeyValue even when empty, and its activation
        // value replaces any read from HKEY_CURRENT_USER.
        if (!foundRegKey)
        {
            try
            {
                MyRegKey = Registry.LocalMachine;
                MyRegKey = MyRegKey.OpenSubKey(RegKeyName);

                if (MyRegKey != null)
                {
                    object RegValue = MyRegKey.GetValue(StringTable.Resolve(30652));
                    if (RegValue != null)
                        RegKeyValue = Convert.ToString(RegValue);
                    else
                        message += StringTable.Resolve(101677);

                    RegValue = MyRegKey.GetValue(StringTable.Resolve(29410));
                    if (RegValue != null)
                    {
                        activationKey = Convert.ToString(RegValue);
                    }
                }
            }
            catch (System.Exception ex)
            {
                message += StringTable.Resolve(29404) + ex.Message;
            }
        }

        // Empty when neither hive yields the value; callers must check message for the reasons.
        return RegKeyValue;
    }

    /// <summary>
    /// Reads a different subkey and value names than ReadLicenseFromRegistry, then falls back to
    /// that method when both hives give an empty key, which may overwrite activationKey again.
    /// </summary>
    private string ReadUserAndMachineLicense(out string message)
    {
        RegistryKey MyRegKey = default;
        String REgKeyValue = string.Empty, RegKeyName = StringTable.Resolve(101609);
        bool MeetsRigor = false;

        message = String.Empty;
        if (!InstanceHolder410.adwl()) return String.Empty;

        // Check the HKCU key first
        try
        {
            MyRegKey = Registry.CurrentUser;
            MyRegKey = MyRegKey.OpenSubKey(RegKeyName);

            if (MyRegKey != null)
            {
                object RegValue = MyRegKey.GetValue(StringTable.Resolve(102171));
                if (RegValue != null)
                {
                    REgKeyValue = Convert.ToString(RegValue);
                    MeetsRigor = !String.IsNullOrEmpty(REgKeyValue);
                }
                else
                {
                    message += StringTable.Resolve(100039);
                }

                RegValue = MyRegKey.GetValue(StringTable.Resolve(98570));
                if (RegValue != null)
                {
                    activationKey = Convert.ToString(RegValue);
                }

                // When both activation values exist, this second one wins; the HKEY_LOCAL_MACHINE
                // branch reads only the first name.
                RegValue = MyRegKey.GetValue(StringTable.Resolve(98672));
                if (RegValue != null)
                {
                    activationKey = Convert.ToString(RegValue);
                }
            }
        }
        catch (System.Exception ex)
        {
            message += StringTable.Resolve(98808) + ex.Message;
        }

        // Check HKLM when HKCU holds no value
        if (!MeetsRigor)
        {
            try
            {
                MyRegKey = Microsoft.Win32.Registry.LocalMachine;
                MyRegKey = MyRegKey.OpenSubKey(RegKeyName);

                if (MyRegKey != null)
                {
                    object RegValue = MyRegKey.GetValue(StringTable.Resolve(102171));
                    if (RegValue != null)
                    {
                        REgKeyValue = Convert.ToString(RegValue);
                    }
                    else
                    {
                        message += StringTable.Resolve(106070);
                    }

                    RegValue = MyRegKey.GetValue(StringTable.Resolve(98570));
                    if (RegValue != null)
                    {
                        activationKey = Convert.ToString(RegValue);
                    }
                }
            }
            catch (System.Exception ex)
            {
                message += StringTable.Resolve(98808) + ex.Message;
            }
        }

        // Errors from the fallback read go to registryMessage and are not added to this method's
        // message.
        if (String.IsNullOrEmpty(REgKeyValue))
        {
            string registryMessage = String.Empty;
            REgKeyValue = ReadLicenseFromRegistry(out registryMessage);
        }

        return REgKeyValue;
    }

    /// <summary>
    /// Static, so the cached value is shared by all LicenseCheck instances.
    /// </summary>
    private static string ResolveCachedLicenseKey(string defaultKey, out string message)
    {
        RegistryKey MyRegKey = default;

        message = String.Empty;

        // Once cached, the registry is not read again, so registry changes after the first
        // successful call are not seen.
        if (!String.IsNullOrEmpty(CachedRegistryValue))
            return CachedRegistryValue;

        string RegKeyValue = String.Empty;
        String RegKeyName = StringTable.Resolve(105235);

        // This early return does not set the cache, so a later call reads the registry again.
        if (!InstanceHolder410.adwl())
            return defaultKey;

        try
        {
            MyRegKey = Registry.CurrentUser;
            MyRegKey = MyRegKey.OpenSubKey(RegKeyName);

            if (MyRegKey != null)
            {
                object RegValue = MyRegKey.GetValue(StringTable.Resolve(102687));
                if (RegValue != null)
                    RegKeyValue = Convert.ToString(RegValue);
            }
        }
        catch (System.Exception ex)
        {
            message += StringTable.Resolve(102773) + ex.Message;
        }

        if (String.IsNullOrEmpty(RegKeyValue))
        {
            try
            {
                MyRegKey = Registry.LocalMachine;
                MyRegKey = MyRegKey.OpenSubKey(RegKeyName);

                if (MyRegKey != null)
                {
                    object RegValue = MyRegKey.GetValue(StringTable.Resolve(102687));
                    if (RegValue != null)
                        RegKeyValue = Convert.ToString(RegValue);
                }
            }
            catch (System.Exception ex)
            {
                message += StringTable.Resolve(102773) + ex.Message;
            }
        }

        // If both hives give nothing, defaultKey is cached; if defaultKey is also null or empty,
        // the cache stays empty and the next call repeats the reads.
        if (String.IsNullOrEmpty(RegKeyValue))
            CachedRegistryValue = defaultKey;
        else
            CachedRegistryValue = RegKeyValue;

        return CachedRegistryValue;
    }

    /// <summary>
    /// True when either key, after stripping one resolved substring, equals an entry of LicenseKeys
    /// ignoring case. The entries themselves are not stripped, and any exception, including a null
    /// firstKey, returns false.
    /// </summary>
    private bool IsLicenseKeyMatch(String firstKey, String secondKey)
    {
        try
        {
            firstKey = firstKey.Replace(StringTable.Resolve(102514), "");
            if (!String.IsNullOrEmpty(secondKey))
                secondKey = secondKey.Replace(StringTable.Resolve(102514), "");

            // An empty or null key is never compared, so two empty keys give false.
            foreach (String DestItem in LicenseKeys)
            {
                if (!String.IsNullOrEmpty(firstKey) && String.Compare(DestItem, firstKey, true) == 0)
                    return true;

                if (!String.IsNullOrEmpty(secondKey) && String.Compare(DestItem, secondKey, true) == 0)
                    return true;
            }
        }
        catch
        {
        }
        return false;
    }

    /// <summary>
    /// Copies seven values derived from the License member into the freshly created license object,
    /// one writer call each.
    /// </summary>
    private void ApplyLicenseSettings(QlmLicenseLib.QlmLicense license)
    {
        LicenseProxyDomainSetter.tby(license, ckm.yus(License));
        LicenseInstallIdWriter.tci(license, cko.yuw(License));
        LicenseProxyCredentialWriter.tcc(license, ckn.yuu(License));
        LicenseFailureRecorder.tck(license, ckp.yuy(License));
        LicenseProxyWriter.tbw(license, ckl.yuq(License));
        LicenseProxyEnabledSetter.tce(license, InstanceHolder414.adwt(License));
        ckk.yuo(license, InstanceHolder415.adwv(License));
    }

    /// <summary>
    /// Builds and configures a new license object, validates portalLicenseKey with it, and turns
    /// the resulting status code into a yes or no. Any exception is swallowed and returns false,
    /// leaving errorMsg as last assigned.
    /// </summary>
    public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
    {
        int errCode;
        bool returnFlag = false;

        errorMsg = string.Empty;
        try
        {
            // The order matters: settings from License are applied before the specific
            // configuration calls below, which can overwrite them.
            QlmLicenseLib.QlmLicense license = LicenseLoader.vkl(false);
            ApplyLicenseSettings(license);
            asz.vlt(license, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
            ary.vjr(license, ContactEmail);
            asn.vkv(license, 10, StringTable.Resolve(103233), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Resolve(103339));
            LicenseClearer.vjt(license, StringTable.Resolve(103308));
            InstanceHolder338.adqx(license, false);
            asa.vjv(license, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
            CommunicationEncryptionKeyWriter.vjl(license, LicenseOwnerName);
            LicenseWebServiceUrlWriter.vlr(license, StringTable.Resolve(103213));
            InstanceHolder343.adrh(license, true);
            EncryptLicenseKeysWriter.yrq(license, QlmLicenseLib.QlmEncryptionAlgorigthm.None);
            cic.ypy(license, false);
            ClientVersionWriter.yqg(license, InstanceHolder347.adrp(this));
            // The validation call's returned string becomes errorMsg, whether or not the key is
            // accepted.
            errorMsg = InstanceHolder417.adwz(license, portalLicenseKey, InstanceHolder339.adqz(), true, true);

            errCode = (int)SelfHolder502.uwf(license);
            // Checked in order: any match among 8, 16, 32, 256 or 128 rejects first. Because of
            // how TestFlagMask works, a code of 0 matches here and is rejected. A code of 4 passes
            // the first group, matches 4, fails the 64 test, and so returns true; a code of 68
            // matches 64 and returns false.
            if (TestFlagMask(errCode, 8) || TestFlagMask(errCode, 16) || TestFlagMask(errCode, 32) || TestFlagMask(errCode, 256) || TestFlagMask(errCode, 128))
                returnFlag = false;
            else if (TestFlagMask(errCode, 4))
                returnFlag = !TestFlagMask(errCode, 64);
            else if (TestFlagMask(errCode, 512) || TestFlagMask(errCode, 2))
                returnFlag = true;
        }
        catch
        {

        }

        // Stays false when no branch matches, such as a code carrying none of the tested bits in a
        // way TestFlagMask accepts.
        return returnFlag;
    }
}
