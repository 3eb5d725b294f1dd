/*
 * Exposes the license manager's feature flags, product and version numbers, dates and days left
 * through the QlmLicense interface, mostly by passing calls straight to netLicenseMgr. In server
 * mode, GetFeaturesAsString returns an empty string, ExpiryDateRoundHoursUp always reads true and
 * ignores writes, and the other members still read netLicenseMgr. Setting LogFile passes the path
 * to the manager and also starts QlmLog the first time a path is given.
 */
using System;
using System.IO;
using System.Security;
using QlmFingerPrint;

namespace QlmLicenseLib
{

    /// <summary>
    /// Provides access to all license system functions.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <inheritdoc/>
        [SecuritySafeCritical]
        public int GetFeatures(int featureSet)
        {
            // Indexes the manager's Features array directly, so a featureSet outside its bounds
            // throws IndexOutOfRangeException instead of returning zero.
            return netLicenseMgr.Features[featureSet];
        }

        /// <inheritdoc/>
        [SecuritySafeCritical]
        public int[] GetFeatures()
        {
            return netLicenseMgr.Features;
        }

        /// <inheritdoc/>
        [SecuritySafeCritical]
        public string GetFeaturesAsString()
        {
            string features;

            features = String.Empty;
            // Only feature sets 0 through 3 are read, and values of zero or below are skipped. For
            // example, if set 1 holds 5 and the rest hold 0, the result is just FormatFeature("1",
            // "5"), and an empty string comes back when nothing is set.
            int count = 4;
            bool useLicenseManager = !QlmServerMode;
            if (useLicenseManager)
            {
                for (int i = 0; i < count; i++)
                {
                    int featureValue = netLicenseMgr.GetFeature(i);
                    if (featureValue > 0)
                    {
                        features += FormatFeature(i.ToString(), featureValue.ToString());
                    }
                }
            }
            else
            {
                features = String.Empty;
            }

            return features;
        }

        /// <inheritdoc/>
        public int ProductID
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.ProductID; }
        }

        /// <inheritdoc/>
        public int MajorVersion
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.MajorVersion; }
        }

        /// <inheritdoc/>
        public int MinorVersion
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.MinorVersion; }
        }

        /// <inheritdoc/>
        [SecuritySafeCritical]
        public bool IsFeatureEnabled(int featureID)
        {
            // Checks feature set 0 only, the same as IsFeatureEnabledEx(0, featureID).
            return netLicenseMgr.IsFeatureFlagged(0, featureID);
        }

        /// <inheritdoc/>
        [SecuritySafeCritical]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            return netLicenseMgr.IsFeatureFlagged(featureSet, featureID);
        }

        /// <inheritdoc/>
        public int DaysLeft
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.DaysLeft;
            }
        }

        /// <inheritdoc/>
        public bool ExpiryDateRoundHoursUp
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    // Server mode answers true without touching the manager, and any exception the
                    // manager throws also gives true.
                    if (QlmServerMode)
                    {
                        return true;
                    }
                    else
                    {
                        return netLicenseMgr.ExpiryDateRoundHoursUp;
                    }
                }
                catch
                {
                    return true;
                }
            }

            [SecuritySafeCritical]
            set
            {
                // Writes in server mode are dropped, so the getter keeps returning true.
                if (!QlmServerMode)
                {
                    netLicenseMgr.ExpiryDateRoundHoursUp = value;
                }
            }
        }

        /// <inheritdoc/>
        public DateTime ExpiryDate
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.GetExpiryDate;
            }
        }

        /// <inheritdoc/>
        public DateTime InstallationDate
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.InstallationDate;
            }
        }

        /// <inheritdoc/>
        public string LogFile
        {
            [SecuritySafeCritical]
            set
            {
                // The manager gets the normalized name, but the QlmLog path below is built from
                // the raw value.
                netLicenseMgr.LogFile = RegSystemInfo.NormalizeFilename(value);
                // QlmLog is set up only while it has no file, so later assignments do not move it.
                // For example, "C:\logs\app.txt" gives "C:\logs\app" plus the resource string plus
                // ".txt".
                if (string.IsNullOrEmpty(QlmLog.LogFile))
                {
                    string extension = Path.GetExtension(value);
                    string logFileBase = Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value));
                    QlmLog.Initialize(logFileBase + StringResourceLookup.GetString(34348) + extension);
                }
            }
        }
    }
}
