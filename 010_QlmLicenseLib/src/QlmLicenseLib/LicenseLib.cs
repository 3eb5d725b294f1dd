/*
 * Two COM-visible data classes live here. QlmFeatureInfo holds one feature's set number, id, name
 * and selected flag, with static helpers that build a list from a delimited feature string, clear
 * and reselect items of an existing list from another string, and look items up by set and id.
 * SelectFeatures clears all flags before marking matches, so afterwards only features named in the
 * latest string stay selected. QlmOrganizationInfo is a property bag implementing
 * IQlmOrganizationInfo that can be copied from any implementation, with OrganizationID -1 when it
 * holds no organization.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Microsoft.Win32;
using QlmLicenseLib;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    #region FeatureInfo
    [
        Guid("393B13DF-F013-42B7-8DBC-DCB705908A59"),
        ProgId("Bratelor.QlmFeatureInfo"),
        ToolboxItem(false),
        ComVisible(true)
    ]
    #endregion
    public class QlmFeatureInfo
    {
        private int m_set;
        private int m_id;
        private string m_name;
        private bool m_selected;

        public int Set
        {
            get { return m_set; }
            set { m_set = value; }
        }

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool Selected
        {
            get { return m_selected; }
            set { m_selected = value; }
        }

        public QlmFeatureInfo()
        {
        }

        /// <summary>
        /// Copies all four fields from fi, so the copy's Selected flag can then change without
        /// touching the source; a null fi throws NullReferenceException.
        /// </summary>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            m_id = fi.m_id;
            m_name = fi.m_name;
            m_selected = fi.m_selected;
            m_set = fi.m_set;
        }

        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Entries are separated by comma or semicolon, and each is "set:id" or "set:id:name"; for
        /// example "1:2:Pro;3:4" yields (1,2,"Pro") and (3,4,null), both selected. Parts after the
        /// third are ignored, an entry with fewer than two parts or a non-numeric part throws, and
        /// a null string throws.
        /// </summary>
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            char[] splitters1 = new char[] { ',', ';' };
            char[] splitters2 = new char[] { ':' };

            var features = new List<QlmFeatureInfo>();
            QlmFeatureInfo feature = null;

            var csvFeatures = featureList.Split(splitters1, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < csvFeatures.Length; i++)
            {
                // RemoveEmptyEntries collapses repeated colons, so "1::2" parses the same as
                // "1:2".
                var parts = csvFeatures[i].Split(splitters2, StringSplitOptions.RemoveEmptyEntries);

                // start a new one
                feature = new QlmFeatureInfo();

                // feature set id
                feature.Set = Convert.ToInt32(parts[0]);

                // feature id
                feature.Id = Convert.ToInt32(parts[1]);

                // feature name
                if (parts.Length > 2)
                    feature.Name = Convert.ToString(parts[2]);

                // feature selection
                feature.Selected = true;

                // add it to the list
                features.Add(feature);
            }

            return features;
        }

        /// <summary>
        /// Only marks items already in the list and never adds any; a feature named in the string
        /// but missing from the list is silently ignored. A null, empty or whitespace string leaves
        /// every feature unselected. Unlike ParseFeatureString, '|' is also accepted between set
        /// and id, so "1|2" selects set 1, id 2.
        /// </summary>
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            string feature = string.Empty;

            // Clearing first makes the call a full replacement of the selection, not an addition
            // to it.
            UnselectAllFeatures(features);

            // ignore empty feature IDs.
            if (!string.IsNullOrWhiteSpace(featureList))
            {
                char[] splitters1 = new char[] { ',', ';' };
                char[] splitters2 = new char[] { ':', '|' };

                string[] separateFeatureList = featureList.Split(splitters1, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < separateFeatureList.Length; i++)
                {
                    feature = Utils.StringToWideChar(separateFeatureList[i]);
                    // Entries that are blank after conversion are skipped instead of failing in
                    // the number parsing below.
                    if (!string.IsNullOrWhiteSpace(feature))
                    {
                        // find the separators.
                        string[] separateFeature = feature.Split(splitters2, StringSplitOptions.RemoveEmptyEntries);

                        int qlmFeatureSetID = Convert.ToInt32(separateFeature[0]);
                        int qlmFeatureID = Convert.ToInt32(separateFeature[1]);

                        var foundFeatures = FindFeaturesInfo(features, qlmFeatureSetID, qlmFeatureID);
                        if (foundFeatures != null)
                        {
                            // Every item with the same set and id is selected, so duplicates in
                            // the list all change together.
                            foreach (QlmFeatureInfo fi in foundFeatures)
                                fi.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that returns, in list order, each item whose Set and Id both equal the
        /// arguments; with no match it returns an empty list rather than null.
        /// </summary>
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            var foundFeatures = new List<QlmFeatureInfo>();

            foreach (QlmFeatureInfo fi in features)
            {
                if (fi.Set == featureSet && fi.Id == featureID)
                    foundFeatures.Add(fi);
            }

            return foundFeatures;
        }

        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo fi in features)
                fi.Selected = false;
        }

        /// <summary>
        /// Zero matches only zero; otherwise true when the bits of either argument contain all bits
        /// of the other. For example value 6 with flag 2 gives 6&amp;2=2, equal to flag, so true;
        /// value 5 with flag 2 gives 0, so false.
        /// </summary>
        private static bool IsMatch(int value, int flag)
        {
            if (value == 0 || flag == 0)
                return value == flag;

            if ((value & flag) == flag)
                return true;

            if ((value & flag) == value)
                return true;

            return false;
        }
    }
    #region OrganizationInfo
    [
        Serializable,
        Guid("1892D4AD-888D-4A2F-A8AE-6C37AF3EDDD2"),
        ProgId("Bratelor.QlmOrganizationInfo"),
        ComVisible(true),
        ToolboxItem(false),
    ]
    #endregion
    public class QlmOrganizationInfo : IQlmOrganizationInfo
    {
        private int organizationID;
        private string organizationName;
        private string organizationNotes;
        private string domains;
        private int primaryContactID;
        private int secondaryContactID;
        private string userGroupID;
        private bool allowOrganizationUsersToAcquireLicenses;

        /// <summary>
        /// -1 marks an organization with no assigned id; every other field keeps its default value.
        /// </summary>
        public QlmOrganizationInfo()
        {
            this.organizationID = -1;
        }

        /// <summary>
        /// A null source produces the same state as the default constructor rather than throwing.
        /// Otherwise every property is copied, including Domains, which is kept as a single string
        /// and not parsed here.
        /// </summary>
        public QlmOrganizationInfo(IQlmOrganizationInfo source)
        {
            if (source == null)
            {
                this.organizationID = -1;
                return;
            }
            this.organizationID = source.OrganizationID;
            this.organizationName = source.OrganizationName;
            this.organizationNotes = source.OrganizationNotes;
            this.primaryContactID = source.PrimaryContactID;
            this.secondaryContactID = source.SecondaryContactID;
            this.userGroupID = source.UserGroupID;
            this.domains = source.Domains;
            this.allowOrganizationUsersToAcquireLicenses = source.AllowOrganizationUsersToAcquireLicenses;
        }

        public int OrganizationID
        {
            get { return this.organizationID; }
            set { this.organizationID = value; }
        }
        public string OrganizationName
        {
            get { return this.organizationName; }
            set { this.organizationName = value; }
        }
        public string OrganizationNotes
        {
            get { return this.organizationNotes; }
            set { this.organizationNotes = value; }
        }
        public int PrimaryContactID
        {
            get { return this.primaryContactID; }
            set { this.primaryContactID = value; }
        }
        public int SecondaryContactID
        {
            get { return this.secondaryContactID; }
            set { this.secondaryContactID = value; }
        }
        public string UserGroupID
        {
            get { return this.userGroupID; }
            set { this.userGroupID = value; }
        }
        public string Domains
        {
            get { return this.domains; }
            set { this.domains = value; }
        }
        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get { return this.allowOrganizationUsersToAcquireLicenses; }
            set { this.allowOrganizationUsersToAcquireLicenses = value; }
        }
    }
}
