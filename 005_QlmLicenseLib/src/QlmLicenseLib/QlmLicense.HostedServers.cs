/*
 * Exposes settings for license file paths, per-feature binding, server-side validation frequency
 * and redirect caching, along with static helpers for matching server hosts and comparing license
 * keys. Redirect caching is passed through to wsUtils instead of being kept in a field here. The
 * computer type is looked up lazily and then cached in myComputerType.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    public string LicenseFilePath
    {
        get { return licenseFilePath; }
        set { licenseFilePath = value; }
    }

    public string ProductPropertiesFilePath
    {
        get { return productPropertiesFilePath; }
        set { productPropertiesFilePath = value; }
    }

    public static void LogInfo(int eventID, string module, string message)
    {
        DiagnosticLogger.LogToEventLog(EventLogEntryType.Information, eventID, module, message);
    }

    public delegate void OfflinePeriodExceeded_EventHandler(object sender, OfflinePeriodExceeded_EventArgs e);

    /// <summary>
    /// StdCall is the calling convention native code must use when it invokes this callback through
    /// a function pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void QlmOfflinePeriodExceededCallback(ref IOfflinePeriodExceeded_EventArgs e);

    internal delegate nint IntPtrFunc();

    public static string[] HostedServers => hostedServers;

    public string LicenseBindingPerFeature
    {
        get { return licenseBindingPerFeature; }
        set { licenseBindingPerFeature = value; }
    }

    /// <summary>
    /// The flag lives in wsUtils, so reading it returns whatever wsUtils currently reports.
    /// </summary>
    public bool EnableLicenseServerRedirectCaching
    {
        get { return wsUtils.IsRedirectCachingEnabled(); }
        set { wsUtils.EnableRedirectCaching(value); }
    }

    public int MaxServerSideValidationFrequency
    {
        get { return maxServerSideValidationFrequency; }
        set { maxServerSideValidationFrequency = value; }
    }

    public bool EnforceServerSideValidationFrequency
    {
        get { return enforceServerSideValidationFrequency; }
        set { enforceServerSideValidationFrequency = value; }
    }

    public static bool IsBratelorHostedServer(string serverUrl)
    {
        // A null or empty URL returns false before GetHost is called.
        if (string.IsNullOrEmpty(serverUrl))
            return false;

        var host = GetHost(serverUrl);

        foreach (var item in HostedServers)
        {
            // The match is an exact, case-sensitive string equality against each entry.
            if (host == item)
                return true;
        }

        return false;
    }

    public static bool AreLicenseKeysEqual(string key1, string key2)
    {
        const string delimeter = "-";
        var areEqual = false;

        // Two null or empty keys count as equal, but a key paired with a null or empty one does
        // not.
        if (string.IsNullOrEmpty(key1) && string.IsNullOrEmpty(key2))
        {
            areEqual = true;
        }
        else if (string.IsNullOrEmpty(key1) == false && string.IsNullOrEmpty(key2) == false)
        {
            // Dashes are removed before a case-insensitive comparison, so "ab-cd" and "ABCD"
            // match.
            key1 = QlmStringUtils.ToUpperTrim(key1.Replace(delimeter, string.Empty));
            key2 = QlmStringUtils.ToUpperTrim(key2.Replace(delimeter, string.Empty));

            areEqual = string.Compare(key1, key2, true) == 0;
        }

        return areEqual;
    }

    private EComputerType GetComputerType()
    {
        // None marks "not yet determined", so the hardware query runs only until a Server or
        // Client value is stored.
        if (myComputerType == EComputerType.None)
        {
            var hardware = QlmHardware.Instance();
            myComputerType = hardware.OS.IsServer
                ? EComputerType.Server
                : EComputerType.Client;
        }

        return myComputerType;
    }
}
