/*
 * Passes license settings through to a license manager and a web-service helper, and converts
 * feature flags between a four-element int array and "set:value" text. ConvertFeaturesToString
 * reads each set from the array and writes only the flags that match a FEATURES mask.
 * ConvertFeaturesToArray and ConvertFeatureStringToIDs split the text on commas or semicolons,
 * then on colons, and skip any entry that fails to parse. The two key-formatting methods forward
 * to Utilities.FormatLicenseKey.
 */
using MelleVio;
using QlmAspService;

using QlmLicenseLib.Helpers;
using QlmLicenseLib.Resources.Json;
using QlmLicenseLib.Resources.Xml;
using QlmServiceLib;
using Bratelor.Licensing;
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Web;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool EvaluationPerUser
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.EvaluationPerUser; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.EvaluationPerUser = value; }
        }

        public int DateTamperingGracePeriod
        {
            [System.Security.SecuritySafeCritical]
            get { return netLicenseMgr.DateTamperingGracePeriod; }
            [System.Security.SecuritySafeCritical]
            set { netLicenseMgr.DateTamperingGracePeriod = value; }
        }

        public WebServiceCredentials WSCredentials
        {
            // With no wsUtils, the getter returns null and the setter discards the value without
            // error.
            get { return wsUtils != null ? wsUtils.WSCredentials : null; }
            set { if (wsUtils != null) wsUtils.WSCredentials = value; }
        }

        public bool CompareFeatures(int[] features1, int[] features2)
        {
            // A null array is never equal to a non-null one.
            if ((features1 == null && features2 != null) || (features1 != null && features2 == null))
                return false;
            // Arrays must match in length and in every position, so the same values in a different
            // order count as unequal.
            if (features1.Length != features2.Length)
                return false;

            for (int i = 0; i < features1.Length; i++)
            {
                if (features1[i] != features2[i])
                    return false;
            }

            return true;
        }

        public string ConvertFeaturesToString(int[] features)
        {
            if (features == null)
                return string.Empty;

            string featureString = string.Empty;
            try
            {
                int j, val;

                // Only sets 0 to 3 are read. An array shorter than four throws, the empty catch
                // swallows it, and the text built so far is returned.
                for (int i = 0; i < 4; i++)//For Feature Set
                {
                    val = 0;
                    for (j = 0; j < 8; j++)//for bits in a single feature
                    {
                        // Only bits that match one of the first eight FEATURES masks are kept. For
                        // example, if set 0 matches masks worth 1 and 2, val is 3 and "0:3" is
                        // appended.
                        if ((features[i] & (int)FEATURES[j]) == ((int)FEATURES[j]))//Set
                            val += ((int)FEATURES[j]);
                    }
                    if (val > 0)//Feature set contains at least one enabled feature
                        featureString += string.Concat(i, ":", val);  //Format: 0:3
                }
            }
            catch
            {
            }
            return featureString;
        }

        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            // Both outputs stay -1 unless an entry parses.
            featureSet = -1;
            featureID = -1;

            if (string.IsNullOrWhiteSpace(featureString))
                return false;

            int[] features = new int[4];

            char[] outerSeparator = new char[] { ',', ';' };
            char[] innerSeparator = new char[] { ':' };

            string[] outerFeatureList = featureString.Split(outerSeparator, StringSplitOptions.RemoveEmptyEntries);
            string[] innerFeatureList;
            string data;
            bool retCode = false;

            // Stops at the first entry whose set and ID both parse. For example, "x,2:5" returns
            // true with set 2 and ID 5.
            for (int index = 0; index < outerFeatureList.Length; index++)
            {
                data = outerFeatureList[index];
                try
                {
                    innerFeatureList = data.Split(innerSeparator, StringSplitOptions.RemoveEmptyEntries);
                    featureSet = int.Parse(innerFeatureList[0]);
                    featureID = int.Parse(innerFeatureList[1]);
                    retCode = true;
                    break;
                }
                catch { }
            }

            return retCode;
        }

        public int[] ConvertFeaturesToArray(string featureList)
        {
            int[] features = new int[4];

            char[] outerSeparator = new char[] { ',', ';' };
            char[] innerSeparator = new char[] { ':' };

            // Empty or blank input gives all four sets as zero.
            if (string.IsNullOrWhiteSpace(featureList))
                return features;

            string[] outerFeatureList = featureList.Split(outerSeparator, StringSplitOptions.RemoveEmptyEntries);
            string[] innerFeatureList;
            string data;

            for (int index = 0; index < outerFeatureList.Length; index++)
            {
                data = outerFeatureList[index];
                try
                {
                    innerFeatureList = data.Split(innerSeparator, StringSplitOptions.RemoveEmptyEntries);
                    // Repeated sets are OR-combined, so "0:1,0:2" leaves features[0] at 3. A
                    // non-numeric entry or a set index outside 0 to 3 throws and is skipped.
                    features[int.Parse(innerFeatureList[0])] |= int.Parse(innerFeatureList[1]);
                }
                catch { }
            }

            return features;
        }

        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmLicenseLib.Helpers.Utilities.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Instance form of the static FormatLicenseKey, giving the same result.
        /// </summary>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmLicenseLib.Helpers.Utilities.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
    }
}
