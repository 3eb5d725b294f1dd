/*
 * Models license features and organization records for COM clients. QlmFeatureInfo turns feature
 * strings of comma- or semicolon-separated "set:id[:name]" entries into selected feature objects.
 * SelectFeatures first clears every flag in an existing feature list, then re-marks the entries
 * named in a string. Ids are compared as bit masks, so one entry can mark several features.
 * QlmOrganizationInfo is a serializable property holder that can copy any IQlmOrganizationInfo,
 * with -1 as its id when nothing is copied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59"), ProgId("Bratelor.QlmFeatureInfo")]
    [ComVisibleAttribute(true)]
    [ToolboxItem(false)]
    public class QlmFeatureInfo
    {
        public QlmFeatureInfo()
        {

        }

        /// <summary>
        /// Copies all four values from fi, including the Selected flag; a null fi throws
        /// NullReferenceException.
        /// </summary>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            Id = fi.Id;
            Name = fi.Name;
            Set = fi.Set;
            Selected = fi.Selected;
        }

        private int set;
        public int Set { get => set; set => set = value; }

        private int id;
        public int Id { get => id; set => id = value; }

        private string name;
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Returns null when no name was set, as for a feature parsed from "2:8".
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        private bool selected;
        public bool Selected { get => selected; set => selected = value; }

        /// <summary>
        /// Splits on ',' or ';' and then each entry on ':'. For example, "1:4:Export;2:8" gives set
        /// 1, id 4, name Export and set 2, id 8 with no name. Anything after a third colon is
        /// dropped, and a one-part entry throws IndexOutOfRangeException. A null featureList
        /// throws.
        /// </summary>
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            char[] charSeperator = new char[] { ',', ';' };
            List<QlmFeatureInfo> featuresInfo = new List<QlmFeatureInfo>();
            string[] strArray = featureList.Split(charSeperator, StringSplitOptions.RemoveEmptyEntries);
            char[] featureSeperator = new char[] { ':' };
            for (int num = 0; num < strArray.Length; num++)
            {
                string[] parts = strArray[num].Split(featureSeperator, StringSplitOptions.RemoveEmptyEntries);
                QlmFeatureInfo item = new QlmFeatureInfo();
                // Convert.ToInt32 accepts surrounding whitespace but throws FormatException for
                // non-numeric text.
                item.Set = Convert.ToInt32(parts[0]);
                item.Id = Convert.ToInt32(parts[1]);
                if (parts.Length > 2)
                {
                    item.Name = parts[2];
                }
                // Each parsed feature starts selected, so the result can be passed straight on as
                // the chosen feature set.
                item.Selected = true;
                featuresInfo.Add(item);
            }
            return featuresInfo;
        }

        /// <summary>
        /// Features end up selected only if featureList names them, because all flags are cleared
        /// first; a null or empty featureList leaves every feature unselected. Entries are trimmed
        /// and may use '|' as well as ':', so "1|4" equals "1:4"; any name part is ignored.
        /// </summary>
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            string str = string.Empty;
            UnselectAllFeatures(features);
            if (!string.IsNullOrEmpty(featureList))
            {
                char[] separator = new[] { ',', ';' };
                var strArray = featureList.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                char[] chArray2 = new[] { ':', '|' };
                for (var num1 = 0; num1 < strArray.Length; num1++)
                {
                    str = strArray[num1].Trim();
                    if (!string.IsNullOrEmpty(str))
                    {
                        var strArray2 = str.Split(chArray2, StringSplitOptions.RemoveEmptyEntries);
                        int featureSet = Convert.ToInt32(strArray2[0]);
                        int featureID = Convert.ToInt32(strArray2[1]);
                        // Ids that match no feature simply mark nothing; the feature list itself
                        // is never extended.
                        List<QlmFeatureInfo> list = FindFeaturesInfo(features, featureSet, featureID);
                        if (list != null)
                        {
                            foreach (var info2 in list)
                            {
                                info2.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns every feature whose set matches exactly and whose id matches under
        /// FeatureIDEquality, so the result can hold several items. It is an empty list when none
        /// match.
        /// </summary>
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            List<QlmFeatureInfo> list = new List<QlmFeatureInfo>();
            foreach (QlmFeatureInfo info in features)
            {
                if ((info.Set == featureSet) && FeatureIDEquality(info.Id, featureID))
                {
                    list.Add(info);
                }
            }
            return list;
        }

        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo info in features)
            {
                info.Selected = false;
            }
        }

        /// <summary>
        /// Zero matches only zero. Any other pair matches when one id's bits are all contained in
        /// the other's. For example, 4 and 12 match because 4 &amp; 12 = 4, while 4 and 8 give 0
        /// and 12 and 6 give 4, so neither pair matches.
        /// </summary>
        private static bool FeatureIDEquality(int n1, int n2)
        {
            if ((n1 == 0) || (n2 == 0))
            {
                return (n1 == n2);
            }
            if (((n1 & n2) != n2) && ((n1 & n2) != n1))
            {
                return false;
            }
            return true;
        }
    }

    [ComVisibleAttribute(true), ToolboxItem(false), Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2"), ProgId("Bratelor.QlmOrganizationInfo"), Serializable]
    public class QlmOrganizationInfo : QlmLicenseLib.IQlmOrganizationInfo
    {
        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        private string domains;
        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
        private Boolean allowOrganizationUsersToAcquireLicenses;

        /// <summary>
        /// -1 is the id for an organization that has no number; the copy constructor uses it too
        /// when given null.
        /// </summary>
        public QlmOrganizationInfo() { organizationID = -1; }
        /// <summary>
        /// Copies every member of source; with a null source only the id is set, to -1, and the
        /// other fields keep their defaults.
        /// </summary>
        public QlmOrganizationInfo(QlmLicenseLib.IQlmOrganizationInfo source)
        {
            if (source != null)
            {
                organizationID = source.OrganizationID;
                organizationName = source.OrganizationName;
                organizationNotes = source.OrganizationNotes;
                domains = source.Domains;
                primaryContactID = source.PrimaryContactID;
                secondaryContactID = source.SecondaryContactID;
                userGroupID = source.UserGroupID;
                allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
            }
            else
                organizationID = -1;
        }
        #region IQlmOrganizationInfo Members

        public int OrganizationID
        {
            get
            {
                return organizationID;
            }
            set
            {
                organizationID = value;
            }
        }

        public string OrganizationName
        {
            get
            {
                return organizationName;
            }
            set
            {
                organizationName = value;
            }
        }

        public string OrganizationNotes
        {
            get
            {
                return organizationNotes;
            }
            set
            {
                organizationNotes = value;
            }
        }

        public int PrimaryContactID
        {
            get
            {
                return primaryContactID;
            }
            set
            {
                primaryContactID = value;
            }
        }

        public int SecondaryContactID
        {
            get
            {
                return secondaryContactID;
            }
            set
            {
                secondaryContactID = value;
            }
        }

        public string UserGroupID
        {
            get
            {
                return userGroupID;
            }
            set
            {
                userGroupID = value;
            }
        }

        public string Domains
        {
            get
            {
                return domains;
            }
            set
            {
                domains = value;
            }
        }

        public bool AllowOrganizationUsersToAcquireLicenses { get { return allowOrganizationUsersToAcquireLicenses; } set { allowOrganizationUsersToAcquireLicenses = value; } }
        #endregion
    }
}
