/*
 * Models a licensable feature as a set number, an id compared bitwise, a name and a selected flag,
 * and reads feature lists written as "set:id" entries separated by commas or semicolons.
 * ParseFeatureString builds a new list with every entry selected. SelectFeatures works on an
 * existing list instead: it clears every flag, then marks the entries that FindFeaturesInfo
 * matches. A match needs an equal set and ids where one's bits contain the other's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmFeatureInfo")]
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFeatureInfo
    {
        int _set;
        int _id;
        string _name;
        bool _selected;

        public QlmFeatureInfo()
        { }

        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            Set = fi.Set;
            Id = fi.Id;
            Name = fi.Name;
            Selected = fi.Selected;
        }

        public override string ToString()
        {
            return _name;
        }

        public int Set { get => _set; set => _set = value; }
        public int Id { get => _id; set => _id = value; }
        public string Name { get => _name; set => _name = value; }
        public bool Selected { get => _selected; set => _selected = value; }

        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            List<QlmFeatureInfo> fi = new List<QlmFeatureInfo>();

            char[] sep = { ',', ';' };
            // Empty pieces such as those in "1:2,;3:4" are dropped; featureList must not be null,
            // and each piece needs two integer parts or int.Parse or the fl[1] index throws.
            string[] fl1 = featureList.Split(sep, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < fl1.Length; i++)
            {
                string fl2 = fl1[i];

                char[] sep1 = { ':' };
                // Only ':' separates fields here, so "1:4:Export" gives Set 1, Id 4, Name
                // "Export"; without a third field Name stays null and ToString returns null.
                string[] fl = fl2.Split(sep1, StringSplitOptions.RemoveEmptyEntries);

                QlmFeatureInfo finfo = new QlmFeatureInfo();
                finfo.Set = int.Parse(fl[0]);
                finfo.Id = int.Parse(fl[1]);
                if (fl.Length > 2)
                {
                    finfo.Name = fl[2];
                }
                finfo.Selected = true;

                fi.Add(finfo);
            }
            return fi;
        }

        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            // Clearing first means any feature not named in featureList ends up unselected, and a
            // null or empty list leaves all of them unselected.
            UnselectAllFeatures(features);

            if (!string.IsNullOrEmpty(featureList))
            {
                char[] sep = { ',', ';' };
                string[] fl1 = featureList.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < fl1.Length; i++)
                {
                    string fl2 = fl1[i];
                    if (!string.IsNullOrEmpty(fl2))
                    {
                        char[] sep1 = { ':', '|' };
                        // Unlike ParseFeatureString, '|' also separates fields here, so "2|3"
                        // selects set 2, id 3; any third field is ignored.
                        string[] fl = fl2.Split(sep1, StringSplitOptions.RemoveEmptyEntries);

                        int set = int.Parse(fl[0]);
                        int id = int.Parse(fl[1]);

                        List<QlmFeatureInfo> flist = FindFeaturesInfo(features, set, id);
                        if (flist != null)
                        {
                            foreach (QlmFeatureInfo fi in flist)
                            {
                                fi.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            List<QlmFeatureInfo> found = new List<QlmFeatureInfo>();
            // Each feature in the same set whose id matches is returned, so one entry can select
            // several features.
            foreach (QlmFeatureInfo fi in features)
            {
                if (fi.Set == featureSet)
                {
                    if (IsFeatureAMatch(fi.Id, featureID))
                    {
                        found.Add(fi);
                    }
                }
            }

            return found;
        }

        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo fi in features)
            {
                fi.Selected = false;
            }
        }

        static bool IsFeatureAMatch(int featureFFlag, int eventFFlag)
        {
            bool isItAMatch = false;
            // A zero id matches only zero, since 0 & x is 0 and the bitwise test below would
            // otherwise match every id.
            if (featureFFlag == 0 || eventFFlag == 0)
            {
                isItAMatch = featureFFlag == eventFFlag;
            }
            else if ((featureFFlag & eventFFlag) == eventFFlag || (featureFFlag & eventFFlag) == featureFFlag)
            {
                // For 6 and 2, 6 & 2 is 2, which equals 2, so they match; for 5 and 6, 5 & 6 is 4,
                // which equals neither, so they don't.
                isItAMatch = true;
            }
            return isItAMatch;
        }
    }
}
