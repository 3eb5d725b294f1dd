/*
 * Exposes licensing settings and converts feature flags between text and numbers. Most property
 * accessors pass straight through to netLicenseMgr, while WSCredentials goes to wsUtils and
 * tolerates it being absent. Features are held as four integer groups of bit flags, written as
 * text like "0:3;2:8". ConvertFeaturesToString writes that form, ConvertFeaturesToArray reads it
 * back by OR-ing values per group, and ConvertFeatureStringToIDs pulls out only the first pair
 * that parses.
 */
using System;
using System.Security;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Properties

        public bool EvaluationPerUser
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.PerUserTrialEntries; }
            [SecuritySafeCritical]
            set { netLicenseMgr.PerUserTrialEntries = value; }
        }


        public int DateTamperingGracePeriod
        {
            [SecuritySafeCritical]
            get { return netLicenseMgr.DateTamperingGracePeriod; }
            [SecuritySafeCritical]
            set { netLicenseMgr.DateTamperingGracePeriod = value; }
        }

        public WebServiceCredentials WSCredentials
        {
            // When wsUtils is null, reads return null and writes are silently dropped.
            get { return wsUtils != null ? wsUtils.WSCredentials : null; }
            set { if (wsUtils != null) wsUtils.WSCredentials = value; }
        }

        #endregion


        #region Features

        public bool CompareFeatures(int[] features1, int[] features2)
        {
            bool returnValue = false;

            // A null array against a non-null one counts as unequal.
            if ((features1 == null && features2 != null) ||
               (features1 != null && features2 == null))
            {
                returnValue = false;
                return returnValue;
            }

            if (features1.Length != features2.Length)
            {
                return false;
            }

            int i = 0;
            bool found = true;
            // Compares element by element, so order matters: {1,2} against {2,1} stops at index 0
            // and returns false.
            while (i < features1.Length)
            {
                if (!found || features1[i] != features2[i])
                {
                    found = false;
                    break;
                }
                i++;
            }
            returnValue = found;

            return returnValue;
        }

        public string ConvertFeaturesToString(int[] features)
        {
            string returnValue = "";
            try
            {
                if (features == null)
                    return string.Empty;

                returnValue = string.Empty;
                // Reads groups 0 to 3 and, for each, adds every FEATURES[j] mask fully set in that
                // group; groups whose sum is zero are left out of the text.
                for (int i = 0; i < 4; i++)
                {
                    int sum = 0;
                    for (int j = 0; j < 8; j++)
                    {
                        bool found = (features[i] & FEATURES[j]) == FEATURES[j];
                        if (found)
                            sum += FEATURES[j];
                    }
                    if (sum > 0)
                        returnValue += i.ToString() + ":" + sum.ToString() + ";";
                }
            }
            catch { };

            return returnValue;
        }

        public bool ConvertFeatureStringToIDs(string featureString, out int featureSet, out int featureID)
        {
            bool returnValue = false;
            // The -1 outputs remain when the method returns false.
            featureSet = -1;
            featureID = -1;
            if (!string.IsNullOrWhiteSpace(featureString))
            {
                char[] split1 = new char[2] { ',', ';' };
                char[] split2 = new char[1] { ':' };
                // Entries may be separated by commas or semicolons, and empty entries are dropped.
                string[] featureSets = featureString.Split(split1, System.StringSplitOptions.RemoveEmptyEntries);
                string[] temp = featureSets;
                for (int i = 0; i < temp.Length; ++i)
                {
                    string item = temp[i];
                    try
                    {
                        string[] IDs = item.Split(split2, System.StringSplitOptions.RemoveEmptyEntries);
                        featureSet = Convert.ToInt32(IDs[0]);
                        featureID = Convert.ToInt32(IDs[1]);
                        returnValue = true;
                        // Stops at the first entry that parses, so "x;1:4;2:8" gives featureSet 1
                        // and featureID 4; entries that fail to parse are skipped by the catch.
                        break;
                    }
                    catch { }
                }
            }

            return returnValue;
        }

        public int[] ConvertFeaturesToArray(string featureList)
        {
            int[] retValue = new int[4] { 0, 0, 0, 0 };
            char[] split1 = new char[2] { ',', ';' };
            char[] split2 = new char[1] { ':' };
            if (!string.IsNullOrWhiteSpace(featureList))
            {
                string[] features = featureList.Split(split1, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in features)
                {
                    try
                    {
                        string[] IDs = item.Split(split2, System.StringSplitOptions.RemoveEmptyEntries);
                        int group = Convert.ToInt32(IDs[0]);
                        int num = Convert.ToInt32(IDs[1]);
                        // Values are OR-ed, so repeated groups merge: "0:3,2:8;0:4" yields
                        // {7,0,8,0}. A group outside 0 to 3 or a non-numeric part throws, and that
                        // entry is skipped.
                        retValue[group] |= num;
                    }
                    catch { }
                }
            }
            return retValue;
        }

        #endregion

        public static string FormatLicenseKey(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmLicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }

        /// <summary>
        /// Instance form of the static FormatLicenseKey, with the same delegation to
        /// QlmLicenseUtils.
        /// </summary>
        public string FormatLicenseKeyEx(string licenseKey, int groupSize, int maxGroupSize)
        {
            return QlmLicenseUtils.FormatLicenseKey(licenseKey, groupSize, maxGroupSize);
        }
    }
}
