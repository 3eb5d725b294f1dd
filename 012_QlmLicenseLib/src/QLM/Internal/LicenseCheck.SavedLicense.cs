/*
 * Resolves, imports and stores license and product keys for the partial LicenseCheck class, and
 * exposes some state and version properties. ResolveLicenseKey first asks AnalyticsReader for a
 * stored key and decodes long legacy values. If no key results, it falls back to the registry
 * ProductCode value, trying the current-user hive and then the local-machine hive, and saves any
 * key it finds through AnalyticsSaver. SaveLicense writes the keys to three storage targets and
 * then restores the caller's storage setting. The timer callback refreshes state and runs an
 * automatic update check.
 */
using System;
using System.Net;
using QlmLicenseLib;
using Microsoft.Win32;
using System.Windows.Forms;
using CyreRen;
using Google.Apis.Drive.v3.Data;
using System.Resources;
using static System.Net.WebRequestMethods;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;
using QlmAspService;
using QLM.Constants;
using QLM.Utility;

namespace QLM.Internal;
public partial class LicenseCheck
{
    #region private fields

    private static string cachedComputerId = string.Empty;
    private static string CachedRegistryValue = string.Empty;

    #endregion

    /// <summary>
    /// Returns whether AnalyticsSaver saved the deactivationToken field as the product code. Error
    /// is cleared first, so it holds only text produced by this save.
    /// </summary>
    private bool TryValidateLicense(QlmAnalytics Analytics, out string Error)
    {
        bool rv = false;
        Error = string.Empty;
        rv = AnalyticsSaver.SaveProductCode(Analytics, deactivationToken, ref Error);
        return rv;
    }

    private string ResolveLicenseKey(QlmAnalytics Analytics, out string Error)
    {
        RegistryKey RegKey;
        Error = string.Empty;

        string rv = AnalyticsReader.ReadProductCode(Analytics, ref Error);

        // Values longer than 64 characters are treated as legacy data. A 65-character value goes
        // to DecodeLegacyKey, while a 64-character value is returned as read.
        if (!StringHelper.IsNullOrEmpty(rv) && (rv.Length > 64))
        {
            // Use legacy installation data to import the license  
            try
            {
                // If decoding throws or yields an empty string, rv keeps the raw long value, and
                // because that value is non-empty it is returned unchanged.
                string str = SelfHolder536.DecodeLegacyKey(rv, InstanceHolder449.GetLocation(InstanceHolder448.GetInstallationData(Analytics)), SelfHolder535.GetLegacyKeyVersion());
                if (!StringHelper.IsNullOrEmpty(str))
                {
                    rv = str;
                }
            }
            catch
            {
            }
        }
        if (StringHelper.IsNullOrEmpty(rv))
        {
            // The registry fallback runs only while the ReadBrowserSettings_CheckProxy check
            // passes; otherwise the method returns empty.
            if (InstanceHolder410.ReadBrowserSettings_CheckProxy())
            {
                string productCodeFromRegistry = string.Empty;
                try
                {
                    // Failures here are appended to Error instead of being thrown, so the
                    // local-machine attempt can still run.
                    RegKey = Registry.CurrentUser;
                    RegKey = RegKey.OpenSubKey(@"Software\Quick License Manager");
                    if (RegKey != null)
                    {
                        object RegValue = RegKey.GetValue("ProductCode");
                        if (RegValue != null)
                        {
                            productCodeFromRegistry = SelfHolder0302.ToText(RegValue);
                        }
                    }
                }
                catch (Exception e)
                {
                    Error += (@"Error reading ProductCode from Registry (CU)\Software\Quick License Manager: " + e.Message);
                }

                if (StringHelper.IsNullOrEmpty(productCodeFromRegistry))
                {

                    // The check is repeated before the machine-wide read. If it fails now, the
                    // method returns empty, and any current-user error text stays in Error.
                    if (InstanceHolder410.ReadBrowserSettings_CheckProxy())
                    {
                        productCodeFromRegistry = string.Empty;
                        try
                        {
                            RegKey = Registry.LocalMachine;
                            RegKey = RegKey.OpenSubKey(@"Software\Quick License Manager");
                            if (RegKey != null)
                            {
                                object RegValue = RegKey.GetValue("ProductCode");
                                if (RegValue != null)
                                {
                                    productCodeFromRegistry = SelfHolder0302.ToText(RegValue);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Error += (@"Error reading ProductCode from Registry (LM)\Software\Quick License Manager: " + e.Message);
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }

                // A key found in either hive is returned and also passed to AnalyticsSaver. The
                // save's result is not checked, and Error is passed by ref.
                if (!StringHelper.IsNullOrEmpty(productCodeFromRegistry))
                {
                    rv = productCodeFromRegistry;
                    // Save read key
                    AnalyticsSaver.SaveProductCode(Analytics, productCodeFromRegistry, ref Error);
                }
            }
            else
            {
                rv = string.Empty;
            }
        }

        return rv;
    }

    internal void SaveLicense()
    {
        // Remembers the current storage target so the finally block can restore it even if a store
        // throws.
        QlmLicenseLib.EStoreKeysTo keysStorage = Support.GetKeyStorage(License);
        try
        {
            // Keys are stored to file, registry and common-data file in that order. An exception
            // skips the remaining stores and is swallowed.
            Support.SetKeyStorage(License, QlmLicenseLib.EStoreKeysTo.EFile);
            InstanceHolder372.StoreKeys(License);
            Support.SetKeyStorage(License, QlmLicenseLib.EStoreKeysTo.ERegistry);
            InstanceHolder372.StoreKeys(License);
            Support.SetKeyStorage(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
            InstanceHolder372.StoreKeys(License);
        }
        catch
        {
        }
        finally
        {
            Support.SetKeyStorage(License, keysStorage);
        }
    }

    #region public properties

    public void QlmTimerEvent(Object stateInfo)
    {
        // Prepares the check with empty arguments and refreshes license state before the update
        // check runs. The update check's bupdated flag and Error text are discarded.
        InstanceHolder450.PrepareUpdateCheck(this, string.Empty, string.Empty, string.Empty);
        InstanceHolder451.RefreshLicenseState(this);

        bool bupdated = false;
        string Error = string.Empty;
        InstanceHolder367.CheckForAutomaticUpdate(this, InstanceHolder339.AvailableLicenseBindingType(), ELicenseBinding.UserDefined, ref bupdated, ref Error);
    }

    /// <summary>
    /// <c>LaunchProcess</c>
    /// Used for launching available application.
    /// </summary>
    public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
    {
        return InstanceHolder452.ProcessCreate(License, exeFilename, args, bWait, elevatedPrivileges);
    }

    /// <summary>
    /// Reads and writes lastCheckTime, so setting a simulated time changes what ApplyLicenseDate
    /// applies.
    /// </summary>
    public DateTime SimulatedDateTime
    {
        get
        {
            return lastCheckTime;
        }
        set
        {
            lastCheckTime = value;
        }
    }

    private void ApplyLicenseDate(QlmLicense qlmLicense)
    {
        // DateTime.MinValue means no simulated time is set, so the license is left unchanged.
        if (lastCheckTime != DateTime.MinValue)
        {
            Licensing.SetSimulatedDateTime(qlmLicense, lastCheckTime);
        }
    }

    private static string ComposeLicenseText(string first, string second)
    {
        // Formats the two strings into a template taken from the resource string table.
        return MessageFormatter2.Format(StringTable.Resolve(66858), first, second);
    }

    /// <summary>
    /// QlmMajorVersion.
    /// </summary>
    public static int QlmMajorVersion
    {
        get { return QLM_TORBEREL_MAJOR_VERSION; }
    }

    /// <summary>
    /// QlmMinorVersion.
    /// </summary>
    public static int QlmMinorVersion
    {
        get { return 0; }
    }

    public string QlmCustomerSiteUrl => "http://www.zenvotor.com/";

    /// <summary>
    /// Reads and writes isInitialized directly, so this property and any code using isInitialized
    /// share the same value.
    /// </summary>
    public bool NoLicenseKeyFound
    {
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    public EServerErrorCode ServerErrorCode
    {
        // Backed by LastServerError, so writes here replace the stored last server error.
        get { return LastServerError; }
        set { LastServerError = value; }
    }

    #endregion
}
