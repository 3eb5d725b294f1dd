/*
 * Reads licence details from netLicenseMgr: feature sets, product ID, version, days left, and
 * expiry and installation dates. Most members pass a single manager call straight through.
 * GetFeaturesAsString and ExpiryDateRoundHoursUp first check Debug() and fall back to an empty
 * string or true when it is false. Setting LogFile hands a resolved path to the manager, and
 * builds a fallback log file name if none is recorded afterwards.
 */
using System;
using System.Security;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    [SecuritySafeCritical]
    public int GetFeatures(int featureSet)
    {
        // featureSet indexes the array returned by getFeatures, so a value outside that array
        // throws IndexOutOfRangeException.
        int result = netLicenseMgr.getFeatures()[featureSet];
        return result;
    }

    [SecuritySafeCritical]
    public int[] GetFeatures()
    {
        int[] result = netLicenseMgr.getFeatures();
        return result;
    }

    [SecuritySafeCritical]
    public string GetFeaturesAsString()
    {
        string result = string.Empty;
        // Only feature sets 0 to 3 are visited.
        int featureSetCount = 4;
        if (!Debug())
        {
            return string.Empty;
        }
        for (int i = 0; i < featureSetCount; i++)
        {
            int features = FeatureCounter.Count(netLicenseMgr, i);
            // Sets with a zero count are left out, so if only set 2 is nonzero the result holds
            // just that entry.
            if (features > 0)
            {
                result = result + SelfHolder2982.FormatFeatures(i.ToString(), features.ToString());
            }
        }
        return result;
    }

    public int ProductID
    {
        [SecuritySafeCritical]
        get
        {
            int result = netLicenseMgr.getProductID();
            return result;
        }
    }

    public int MajorVersion
    {
        [SecuritySafeCritical]
        get
        {
            int result = netLicenseMgr.getMajorVersion();
            return result;
        }
    }

    public int MinorVersion
    {
        [SecuritySafeCritical]
        get
        {
            int result = netLicenseMgr.getMinorVersion();
            return result;
        }
    }

    [SecuritySafeCritical]
    public bool IsFeatureEnabled(int featureID)
    {
        // Checks feature set 0; IsFeatureEnabledEx takes the set as a parameter.
        bool result = netLicenseMgr.isFeatureEnabled(0, featureID);
        return result;
    }

    [SecuritySafeCritical]
    public bool IsFeatureEnabledEx(int featureSet, int featureID)
    {
        bool result = netLicenseMgr.isFeatureEnabled(featureSet, featureID);
        return result;
    }

    public int DaysLeft
    {
        [SecuritySafeCritical]
        get
        {
            int result = netLicenseMgr.daysLeft();
            return result;
        }
    }

    public bool ExpiryDateRoundHoursUp
    {
        [SecuritySafeCritical]
        get
        {
            try
            {
                if (Debug())
                {
                    return netLicenseMgr.expiryDateRoundHoursUp();
                }
                // Rounding up is reported as on when Debug() is false, and also when the manager
                // throws.
                return true;
            }
            catch
            {
                return true;
            }
        }
        [SecuritySafeCritical]
        set
        {
            // When Debug() is false the assignment is ignored.
            if (Debug())
            {
                netLicenseMgr.expiryDateRoundHoursUp(value);
            }
        }
    }

    public DateTime ExpiryDate
    {
        [SecuritySafeCritical]
        get
        {
            DateTime result = netLicenseMgr.expiryDate();
            return result;
        }
    }

    public DateTime InstallationDate
    {
        [SecuritySafeCritical]
        get
        {
            DateTime result = netLicenseMgr.installationDate();
            return result;
        }
    }

    public string LogFile
    {
        [SecuritySafeCritical]
        set
        {
            netLicenseMgr.logFile(PathResolver.Resolve(value));
            // If no log file is recorded after the call, a name is built from the normalized value
            // combined with its name part, a table string and the resolved log file.
            bool flag = StringChecks.IsNullOrEmpty(SelfHolder3092.GetLogFile());
            if (flag)
            {
                string text = LogFileResolver.Resolve(value);
                string text2 = PathCombiner.Combine(PathNormalizer2.Normalize(value), Holder244.GetName(value));
                SelfHolder3102.SetLogFile(string.Concat(text2, StringTable.Lookup(142650), text));
            }
        }
    }
}
