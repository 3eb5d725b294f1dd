/*
 * Represents a product feature as a set number, an id, an optional name and a selected flag, and
 * converts between feature strings and lists of these objects. ParseFeatureString builds a new
 * list in which every parsed feature is selected. SelectFeatures instead clears the flags on an
 * existing list and then marks the entries named by a string. Matching goes through
 * FindFeaturesInfo, which compares set numbers exactly and compares ids as bit masks through
 * TestFeatureID.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// The ProgId and GUID give COM clients a fixed identity for this class; ToolboxItem(false)
    /// keeps it out of designer toolboxes.
    /// </summary>
    [ProgIdAttribute(ProgId = "Bratelor.QlmFeatureInfo")]
    [GuidAttribute("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ComVisibleAttribute(true)]
    [ToolboxItem(false)]
    public class QlmFeatureInfo
    {                
        // Fields
        private int set;
        private int id;
        private string name;
        private bool selected;
        
        // Properties
        public int Set
        {
            get { return set; }
            set { set = value; }
        }
        
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public QlmFeatureInfo()
        {            
        }

        /// <summary>
        /// Copies all four values; a null source throws.
        /// </summary>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            id = fi.Id;
            name = fi.Name;
            selected = fi.Selected;
            set = fi.Set;
        }

        public override string ToString()
        {
            // Can return null when no name was given, for example for entries parsed without a
            // third part.
            return name;
        }
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            char[] featureSeparator = new char[] { ';', ','};
            char[] setFeatureSeparator = new Char[] { ':' };
            // Entries are separated by ';' or ',' and each one is "set:id" or "set:id:name". For
            // example, "1:4:Pro;2:8" yields set 1 id 4 named Pro and set 2 id 8 with no name.
            // Empty entries are dropped, and a null string throws.
            string[] features = featureList.Split(featureSeparator, StringSplitOptions.RemoveEmptyEntries);

            List<QlmFeatureInfo> retVal = new List<QlmFeatureInfo>();
            foreach(string featureInfo in features)
            {
                string[] featureDetail = featureInfo.Split(setFeatureSeparator, StringSplitOptions.RemoveEmptyEntries);
                
                QlmFeatureInfo qlmFeature = new QlmFeatureInfo();
                // An entry without an id throws IndexOutOfRangeException and non-numeric parts
                // throw FormatException; Convert.ToInt32 accepts surrounding spaces, but the name
                // keeps them.
                qlmFeature.Set = Convert.ToInt32(featureDetail[0]);
                qlmFeature.Id = Convert.ToInt32(featureDetail[1]);
                if (featureDetail.Length > 2)
                    qlmFeature.Name = featureDetail[2];
                qlmFeature.Selected = true;      
                                
                retVal.Add(qlmFeature);
            }

            return retVal;
        }
        
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            // Every flag is cleared first, so a null or empty string leaves nothing selected.
            UnselectAllFeatures(features);

            if (!string.IsNullOrEmpty(featureList))
            {
                char[] featureSeparator = new char[] { ';', ',' };
                // In this method both ':' and '|' separate the set from the id, and any part after
                // the id is ignored.
                char[] setFeatureSeparator = new Char[] { ':', '|' };
                string[] features2 = featureList.Split(featureSeparator, StringSplitOptions.RemoveEmptyEntries);

                foreach (string featureInfo in features2)
                {
                    string featurestr = featureInfo.Trim();
                    if (!string.IsNullOrEmpty(featurestr))
                    {
                        string[] featureDetail = featurestr.Split(setFeatureSeparator, StringSplitOptions.RemoveEmptyEntries);
                        int fSet = Convert.ToInt32(featureDetail[0]);
                        int fId = Convert.ToInt32(featureDetail[1]);
                        // One entry can select several features, because ids match by bit mask.
                        List<QlmFeatureInfo> qlmFeatures = FindFeaturesInfo(features, fSet, fId);
                        if (qlmFeatures != null)
                        {
                            foreach (QlmFeatureInfo qlmFeature in qlmFeatures)
                            {
                                qlmFeature.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            List<QlmFeatureInfo> foundFeatures = new List<QlmFeatureInfo>();
            
            foreach (QlmFeatureInfo qlmFeature in features)
            {
                if ((qlmFeature.Set == featureSet) &&
                    (TestFeatureID(qlmFeature.Id, featureID)))
                    foundFeatures.Add(qlmFeature);
            }
            
            return foundFeatures;
        }

        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo qlmFeature in features)
            {
                qlmFeature.Selected = false;
            }
        }

        private static bool TestFeatureID(int f1, int f2)
        {
            // A zero id matches only zero. Otherwise two ids match when all bits of one are
            // contained in the other: 6 and 2 match because 6 & 2 is 2, 2 and 6 match the same
            // way, and 5 and 2 do not because 5 & 2 is 0.
            if ((f1 == 0) || (f2 == 0))
                return (f1 == f2);

            if (((f1 & f2) == f2) ||
                ((f1 & f2) == f1))
                return true;
            return false;
        }
    }
}
