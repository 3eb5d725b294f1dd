/*
 * Models a licensed feature as a set number, an ID, an optional name and a selection flag, and
 * reads comma- or semicolon-separated feature lists. ParseFeatureString builds new entries, all
 * selected, from "set:id[:name]" items. SelectFeatures instead clears every flag in an existing
 * list and then re-selects the entries that FindFeaturesInfo locates for each item. Set numbers
 * must match exactly, while IDs are compared bitwise, so one list item can select several entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmFeatureInfo")]
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ComVisible(true)]
    [System.ComponentModel.ToolboxItemAttribute(false)]
    public class QlmFeatureInfo
    {
        private int pri;
        private int prj;
        private string prl;
        private bool prm;
        public QlmFeatureInfo()
        {
        }

        /// <summary>
        /// Copies all four values through the public properties; fi must not be null.
        /// </summary>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            pri = fi.Set;
            prj = fi.Id;
            prl = fi.Name;
            prm = fi.Selected;
        }
        public override string ToString()
        {
            // Returns the name, which stays null for entries parsed from items without a third
            // part.
            return prl;
        }
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            char[] splitter = new char[] { ',', ';' };
            // RemoveEmptyEntries drops gaps from doubled separators such as ",,". An item with
            // fewer than two colon parts makes s[1] throw IndexOutOfRangeException.
            string[] fields = featureList.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
            List<QlmFeatureInfo> features = new List<QlmFeatureInfo>();
            foreach (string item in fields)
            {
                char[] splitter2 = new char[] { ':' };
                string[] s = item.Split(splitter2, StringSplitOptions.RemoveEmptyEntries);
                // A third part becomes the name, and any further parts are ignored. For example,
                // "1:4:Reports" yields Set 1, Id 4 and Name "Reports". Non-numeric parts go
                // through Utilities.SafeInt.
                bool bFlags = s.Length > 2;
                QlmFeatureInfo fi = new QlmFeatureInfo();
                fi.Set = Utilities.SafeInt(s[0]);
                fi.Id = Utilities.SafeInt(s[1]);
                if (bFlags)
                    fi.Name = s[2];
                fi.Selected = true;
                features.Add(fi);
            }
            return features;
        }
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            // Flags are cleared before the empty check, so a null or empty list leaves every
            // feature unselected.
            UnselectAllFeatures(features);

            if (String.IsNullOrEmpty(featureList))
                return;

            char[] splitter = new char[] { ',', ';' };
            string[] fields = featureList.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in fields)
            {
                string feature = item.Trim();
                if (String.IsNullOrEmpty(feature))
                    continue;

                // Here '|' also separates the set from the ID, so "1|4" and "1:4" select the same
                // entries.
                char[] splitter2 = new char[] { ':', '|' };
                string[] s = feature.Split(splitter2, StringSplitOptions.RemoveEmptyEntries);

                int fSet = Utilities.SafeInt(s[0]);
                int fID = Utilities.SafeInt(s[1]);

                List<QlmFeatureInfo> list = FindFeaturesInfo(features, fSet, fID);
                // FindFeaturesInfo always returns a list, possibly empty, so no match simply
                // selects nothing.
                if (list != null)
                {
                    foreach (QlmFeatureInfo fi in list)
                    {
                        fi.Selected = true;
                    }
                }
            }
        }
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
            foreach (QlmFeatureInfo fi in features)
            {
                bool bSame = fi.Set == featureSet;
                if (bSame)
                {
                    bool bResult = match(fi.Id, featureID);
                    if (bResult)
                    {
                        list.Add(fi);
                    }
                }
            }
            return list;
        }
        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo fi in features)
            {
                fi.Selected = false;
            }
        }
        /// <summary>
        /// Zero matches only zero; otherwise the IDs match when one's bits contain all of the
        /// other's. Example: 6 and 2 give 6&amp;2=2, a match; 4 and 2 give 0, no match.
        /// </summary>
        static bool match(int currentState, int newState)
        {
            bool bResult = false;
            if (currentState == 0 || newState == 0)
            {
                bResult = currentState == newState;
            }
            else
            {
                if ((currentState & newState) == newState || (currentState & newState) == currentState)
                {
                    bResult = true;
                }
            }
            return bResult;
        }
        public int Set
        {
            get
            {
                return pri;
            }
            set
            {
                pri = value;
            }
        }

        public int Id
        {
            get
            {
                return prj;
            }
            set
            {
                prj = value;
            }
        }
        public string Name
        {
            get
            {
                return prl;
            }
            set
            {
                prl = value;
            }
        }
        public bool Selected
        {
            get
            {
                return prm;
            }
            set
            {
                prm = value;
            }
        }
    }
}
