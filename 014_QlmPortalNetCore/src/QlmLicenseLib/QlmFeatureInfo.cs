/*
 * Describes product features as set/ID pairs with a name and a selection flag, and reads them from
 * a compact text list. ParseFeatureString builds new features from such text. SelectFeatures
 * clears every flag in an existing list and then marks the features that match the text, using
 * FindFeaturesInfo and the bitwise IsFeatureMatch. Sets must match exactly and IDs by bit
 * containment, so one entry can select several features.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace QlmLicenseLib
{
    /// <summary>
    /// A fixed ProgId and Guid expose the class to COM; unlike the customer and organization
    /// classes it is not marked Serializable.
    /// </summary>
    [ComVisible(true), ProgId("Bratelor.QlmFeatureInfo")]
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ToolboxItem(false)]
    public class QlmFeatureInfo
    {
        private int featureSet;
        private int id;
        private string name;
        private bool selected;

        //--------------------------------------------------------------------------------
        public QlmFeatureInfo()
        {
        }

        //--------------------------------------------------------------------------------
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            // Copies all four fields; a null fi throws NullReferenceException.
            id = fi.Id;
            featureSet = fi.Set;
            selected = fi.Selected;
            name = fi.Name;
        }

        public override string ToString()
        {
            // Returns the name, which is null for features parsed from entries with fewer than
            // five fields.
            return name;
        }

        //--------------------------------------------------------------------------------
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            // Entries are split on '/' and on uppercase 'W', so a W inside a name also starts a
            // new entry; empty entries are dropped.
            char[] separators = new char[] { '/', 'W' };
            // A null featureList throws here; an empty one yields an empty list.
            string[] array = featureList.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
            for (int i = 0; i < array.Length; i++)
            {
                // Empty fields are dropped, so "1,,2" shifts positions. Fields are set, ID,
                // selected flag, an unread fourth field and an optional name: "2,4,1,0,Print"
                // gives Set 2, Id 4, Selected true, Name "Print". Fewer than three fields throws
                // IndexOutOfRangeException, and a non-numeric set or ID throws FormatException.
                string[] array2 = array[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                QlmFeatureInfo qlmFeatureInfo = new QlmFeatureInfo();
                qlmFeatureInfo.Set = Convert.ToInt32(array2[0]);
                qlmFeatureInfo.Id = Convert.ToInt32(array2[1]);
                if (array2.Length > 4)
                {
                    qlmFeatureInfo.Name = array2[4];
                }
                // Any flag text other than exactly "0" selects the feature, including " 0" or
                // "false".
                qlmFeatureInfo.Selected = (array2[2] != "0");
                list.Add(qlmFeatureInfo);
            }
            return list;
        }

        //--------------------------------------------------------------------------------
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            // Every feature is cleared first, so a null or empty text leaves nothing selected;
            // only the set and ID of each entry are used, and its selected flag is ignored.
            UnselectAllFeatures(features);
            if (!string.IsNullOrEmpty(featureList))
            {
                char[] separators = new char[] { '/', 'W' };
                string[] array = featureList.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                char[] array2 = new char[] { ',' };
                for (int i = 0; i < array.Length; i++)
                {
                    // Trimming lets whitespace-only entries be skipped instead of failing the
                    // number parse.
                    string text = array[i].Trim();
                    if (!string.IsNullOrEmpty(text))
                    {
                        string[] array3 = text.Split(array2, StringSplitOptions.RemoveEmptyEntries);
                        int setID = Convert.ToInt32(array3[0]);
                        int featureID = Convert.ToInt32(array3[1]);
                        List<QlmFeatureInfo> list = FindFeaturesInfo(features, setID, featureID);
                        if (list != null)
                        {
                            foreach (QlmFeatureInfo item in list)
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------
        public static List<QlmFeatureInfo> FindFeaturesInfo(
            List<QlmFeatureInfo> features,
            int featureSet,
            int featureID)
        {
            // Returns a list, empty when nothing matches; a null features list throws.
            List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
            using (List<QlmFeatureInfo>.Enumerator enumerator = features.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    QlmFeatureInfo feature = enumerator.Current;
                    if (feature.Set == featureSet && IsFeatureMatch(feature.Id, featureID))
                    {
                        list.Add(feature);
                    }
                }
            }
            return list;
        }

        //--------------------------------------------------------------------------------
        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo item in features)
            {
                item.Selected = false;
            }
        }

        //--------------------------------------------------------------------------------
        private static bool IsFeatureMatch(int n1, int n2)
        {
            // Zero matches only zero, since 0 & n is 0 and would otherwise match everything.
            if (n1 == 0 || n2 == 0)
            {
                return n1 == n2;
            }
            // Matches when either ID's bits are all contained in the other's: 6 and 2 match (6 & 2
            // = 2), 4 and 2 do not (4 & 2 = 0), nor do 3 and 5 (3 & 5 = 1).
            if ((n1 & n2) == n2 || (n1 & n2) == n1)
            {
                return true;
            }
            return false;
        }

        //--------------------------------------------------------------------------------
        public int Set
        {
            get
            {
                return featureSet;
            }
            set
            {
                featureSet = value;
            }
        }

        //--------------------------------------------------------------------------------
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        //--------------------------------------------------------------------------------
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        //--------------------------------------------------------------------------------
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }
    }
}
