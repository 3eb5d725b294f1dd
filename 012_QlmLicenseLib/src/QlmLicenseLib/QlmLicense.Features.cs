using System;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Security.Permissions;
using MelleVio;
using System.Security;
using System.Reflection;

namespace QlmLicenseLib
{
    /// <summary>
    /// Implements QlmLicense component and is COM visible.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Licensing

        /// <summary>
        ///  Returns the value in the specified feature set of the feature
        ///  registered with QLM.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public int GetFeatures(int featureSet)
        {
            return netLicenseMgr.GetLicensedFeatures()[featureSet];
        }

        /// <summary>
        ///  Call to obtain a 4-sized integer array containing all the features available for
        ///  the current license.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public int[] GetFeatures()
        {
            return netLicenseMgr.GetLicensedFeatures();
        }

        /// <summary> 
        ///  Call to get a string that describes the features available in the current license.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public string GetFeaturesAsString()
        {
            // In subscription mode no feature string is built and an empty string is returned.
            if (!IsSubscriptionMode())
            {
                StringBuilder sb = new StringBuilder(String.Empty);
                
                int maxFeatures = 4;
                // Only the four feature sets returned by GetFeatures() are read; an index outside
                // that array throws.
                for (int i = 0; i < maxFeatures; i++)
                {
                    int value = GetFeatures(i);

                    // Sets with a zero or negative value are omitted. For values {3,0,5,0} the
                    // result is "0=3,2=5," with a trailing comma kept.
                    if (((value > 0)))
                        sb.Append(String.Format("{0}={1},", i, value));
                }
                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the product ID and is the unique product identifier generated in QLM.
        /// </summary>
        
		public int ProductID 
        { 
      		[SecuritySafeCriticalAttribute]
      		get
      		{
				return netLicenseMgr.ProductID;
			}
		}

		/// <summary>
        /// Returns the major version number of the product.
        /// </summary>
        public int MajorVersion
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                return netLicenseMgr.MajorVersion;
            }
        }

        /// <summary>
        /// Returns the minor version number of the product.
        /// </summary>
        public int MinorVersion
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                return netLicenseMgr.MinorVersion;
            }
        }

        /// <summary>
        /// Returns if the corresponding feature ID is enabled in the license's integer value.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public bool IsFeatureEnabled(int featureID)
        {
            // Checks the feature in set 0 only; use IsFeatureEnabledEx for other sets.
            return netLicenseMgr.GetIsFeatureEnabled(0, featureID);
        }

        /// <summary>
        /// Returns if the corresponding feature set AND feature ID are enabled in the license's integer value.
        /// </summary>
        [SecuritySafeCriticalAttribute]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            return netLicenseMgr.GetIsFeatureEnabled(featureSet, featureID);
        }

        /// <summary>
        /// Returns the total number of days left until expiry.
        /// </summary>
        
		public int DaysLeft 
        { 
      		[SecuritySafeCriticalAttribute]
      		get
      		{
				return netLicenseMgr.DaysLeft;
			}
		}

        /// <summary>
        /// This Date property indicates the date when the license expires.
        /// </summary>
        
		public DateTime ExpiryDate 
        { 
      		[SecuritySafeCriticalAttribute]
      		get
      		{
				return netLicenseMgr.ExpiryDate;
			}
		}

		/// <summary>
		/// This Date property indicates the first time this was installed on this machine.
		/// </summary>
		
		public DateTime InstallationDate
        { 
      		[SecuritySafeCriticalAttribute]
      		get
      		{
				return netLicenseMgr.InstallationDate;
			}
		}

		public bool ExpiryDateRoundHoursUp
        { 
      		[SecuritySafeCriticalAttribute]
      		get
      		{
				// Any exception from the license manager is swallowed, and the getter then reports
				// true, the same value returned in subscription mode.
				try
				{
                    if (IsSubscriptionMode() == false)
                        return netLicenseMgr.ExpiryDateRoundHoursUp;
				}
				catch (Exception)
				{
				}
				return true;
			}
      		[SecuritySafeCriticalAttribute]
      		set
      		{
				// In subscription mode the assignment is silently ignored, so reading the property
				// back yields true regardless of what was set.
				if (IsSubscriptionMode() == false)
                    netLicenseMgr.ExpiryDateRoundHoursUp = value;
			}
		}

        /// <summary>
        ///  Setting the LogFile property will log all calls and results to Bratelor License Library.
        /// </summary>
        public string LogFile
        {
            [SecuritySafeCriticalAttribute]
            set
            {
                // A null value is passed straight through rather than resolved, so it never
                // reaches Path.Combine, which would throw on null.
                if (value == null)
                    netLicenseMgr.LogFile = null;
                else if (IsAbsolutePath(value))
                {
                    netLicenseMgr.LogFile = value;
                }
                else
                {
                    // A relative log path is resolved against the entry assembly's folder, not the
                    // current working directory, so the log lands beside the executable wherever
                    // the process was started from.
                    Assembly entryAssmObj = Assembly.GetEntryAssembly();
                    string pth;
                    // GetEntryAssembly can return null when called from unmanaged hosts, and
                    // Location is empty for single-file or in-memory assemblies; the app domain
                    // base directory is the fallback for both.
                    if (entryAssmObj != null && !string.IsNullOrEmpty(entryAssmObj.Location))
                        pth = Path.GetDirectoryName(entryAssmObj.Location);
                    else
                        pth = AppDomain.CurrentDomain.BaseDirectory;

                    string cmbPth = Path.Combine(pth, value);
                    // GetFullPath collapses segments such as "..", so "..\logs\lic.txt" from
                    // "C:\App\bin" becomes "C:\App\logs\lic.txt".
                    netLicenseMgr.LogFile = Path.GetFullPath(cmbPth);
                }
            }
        }
        #endregion
    }
}
