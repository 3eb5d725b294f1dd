/*
 * Holds one licensed feature (a set number, an id within that set, a name and a selected flag) and
 * offers static helpers that work on lists of features. ParseFeatureString builds a new list from
 * "set:id:name" text and selects every entry. SelectFeatures marks entries in an existing list: it
 * clears every flag through UnselectAllFeatures, then finds each "set:id" pair with
 * FindFeaturesInfo. A feature is matched by both set and id, not by id alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmFeatureInfo")]
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ComVisible(true)]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmFeatureInfo
    {
        private int _set;
        private int _id;
        private string _name;
        private bool _selected;

        public QlmFeatureInfo()
        {
        }

        /// <summary>
        /// Copies all four values from fi, so later changes to either object leave the other
        /// unchanged.
        /// </summary>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            _id = fi.Id;
            _name = fi.Name;
            _selected = fi.Selected;
            _set = fi.Set;
        }

        public int Set
        {
            get { return _set; }
            set { _set = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Shows the name, which is null for a feature that was never given one.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        /// <summary>
        /// Entries are split on ',' or ';' and parts on ':'. For "1:2:Reports;1:3", the first entry
        /// gives Set 1, Id 2 and Name "Reports". The second entry has under three parts, so it is
        /// still added, with Set 0, Id 0 and no name. Parts after the third are ignored, and a
        /// non-numeric set or id makes Convert.ToInt32 throw.
        /// </summary>
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            var data = featureList.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            var features = new List<QlmFeatureInfo>();
            for (var k = 0; k < data.Length; k++)
            {
                var fdetails = data[k].Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                var fi = new QlmFeatureInfo();

                if (fdetails.Length > 2)
                {
                    fi.Set = Convert.ToInt32(fdetails[0]);
                    fi.Id = Convert.ToInt32(fdetails[1]);
                    fi.Name = fdetails[2];
                }
                features.Add(fi);
                fi.Selected = true;
            }

            return features;
        }


        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            // Clearing first means only the listed entries end up selected; a null or empty list
            // leaves every feature unselected.
            UnselectAllFeatures(features);

            if (!String.IsNullOrEmpty(featureList))
            {
                var fiarr = featureList.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (var k = 0; k < fiarr.Length; k++)
                {
                    var featureEntry = fiarr[k].Trim();
                    if (String.IsNullOrEmpty(featureEntry)) continue;
                    // Set and id may be joined by ':' or '|', so "2|5" and "2:5:Name" both select
                    // Set 2, Id 5; any name part is ignored.
                    var fidarr =
                        featureEntry.Split(new[] { ':', '|' }, StringSplitOptions.RemoveEmptyEntries);
                    var featureSet = Convert.ToInt32(fidarr[0]);
                    var fsfi = FindFeaturesInfo(features, featureSet, Convert.ToInt32(fidarr[1]));
                    if (fsfi != null && fsfi.Count > 0)
                    {
                        foreach (var fi in fsfi)
                        {
                            fi.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns every match, so all features sharing a set and id get selected; no match gives
        /// an empty list, never null.
        /// </summary>
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet,
            int featureID)
        {
            var fsfi = new List<QlmFeatureInfo>();
            foreach (var fi in features)
            {
                if (fi.Set != featureSet) continue; //only process features that are in the same set.
                if (fi.Id == featureID)
                {
                    fsfi.Add(fi);
                }
            }

            return fsfi;
        }

        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (var fi in features)
            {
                fi.Selected = false;
            }
        }
    }
}
