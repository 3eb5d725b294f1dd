/*
 * Exposes license data by forwarding to netLicenseMgr: feature values per feature set, product and
 * version numbers, days left, expiry and install dates, and the log file. Most members pass the
 * manager's result straight through. GetFeaturesAsString and ExpiryDateRoundHoursUp first check
 * IsRegistered and fall back to an empty string or true. The LogFile setter hands the manager a
 * resolved path, then may write a second formatted path.
 */
using System;
using System.Security;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    [SecuritySafeCritical]
    public int GetFeatures(int featureSet)
    {
        // Indexes the array from getFeatures, so a featureSet outside its bounds throws
        // IndexOutOfRangeException instead of returning a default.
        return netLicenseMgr.getFeatures()[featureSet];
    }

    [SecuritySafeCritical]
    public int[] GetFeatures()
    {
        return netLicenseMgr.getFeatures();
    }

    [SecuritySafeCritical]
    public string GetFeaturesAsString()
    {
        string text;
        if (IsRegistered())
        {
            text = string.Empty;
            // Only feature sets 0 through 3 are scanned.
            int num2 = 4;
            int num = 0;
            while (num < num2)
            {
                int num3 = netLicenseMgr.getFeatures(num);
                // Sets whose value is zero or negative add nothing; if only sets 1 and 3 are
                // positive, the text for set 1 comes first, then set 3.
                bool flag2 = num3 > 0;
                if (flag2)
                {
                    text = text + FeatureTextComposer.Compose(ErrorCodeFormatter.IntegerToString(ref num), ErrorCodeFormatter.IntegerToString(ref num3));
                }
                num++;
            }
        }
        else
        {
            text = string.Empty;
        }
        return text;
    }

    public int ProductID
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.getProductID();
        }
    }

    public int MajorVersion
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.getMajorVersion();
        }
    }

    public int MinorVersion
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.getMinorVersion();
        }
    }

    [SecuritySafeCritical]
    public bool IsFeatureEnabled(int featureID)
    {
        // Always uses feature set 0, matching IsFeatureEnabledEx(0, featureID).
        return netLicenseMgr.getEnabled(0, featureID);
    }

    [SecuritySafeCritical]
    public bool IsFeatureEnabledEx(int featureSet, int featureID)
    {
        return netLicenseMgr.getEnabled(featureSet, featureID);
    }

    public int DaysLeft
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.getDaysLeft();
        }
    }

    public bool ExpiryDateRoundHoursUp
    {
        [SecuritySafeCritical]
        get
        {
            bool result;
            try
            {
                // When not registered, or when the manager call throws, the getter returns true
                // rather than raising an error.
                if (IsRegistered())
                {
                    result = netLicenseMgr.getExpiryRoundHoursUp();
                }
                else
                {
                    result = true;
                }
            }
            catch
            {
                result = true;
            }
            return result;
        }
        set
        {
            // When not registered, the value is dropped without an error.
            bool flag = IsRegistered();
            if (flag)
            {
                netLicenseMgr.setExpiryRoundHoursUp(value);
            }
        }
    }

    public DateTime ExpiryDate
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.getExpiryDate();
        }
    }

    public DateTime InstallationDate
    {
        [SecuritySafeCritical]
        get
        {
            return netLicenseMgr.getInstallDate();
        }
    }

    public string LogFile
    {
        [SecuritySafeCritical]
        set
        {
            netLicenseMgr.setLogFile(EnvironmentPath.Resolve(value));
            // The second path is written only if the check on the stored log path passes after the
            // manager has been updated.
            bool flag = StringChecks.Check(LogPathReader.Read());
            if (flag)
            {
                string extension = FileExtensionGetter.Get(value);
                string path = PathCombiner.Combine(PathResolver2.Resolve(value), DirectoryNameReader.Read(value));
                LogPathWriter.Write(StringFormatter.Format(path, StringTable.Get(103152), extension));
            }
        }
    }
}
