using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class holds information about a product's feature associated with the license. Each feature
    /// is identified by an ID within a set, and each set is identified by a set ID.
    /// </summary>
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [ProgId("Bratelor.QlmFeatureInfo")]
    public class QlmFeatureInfo
    {
        int set;
        private int id;
        private string name;
        private bool selected;


        /// <summary>
        /// Default constructor.
        /// </summary>
        public QlmFeatureInfo()
        {
        }

        /// <summary>
        /// Creates a new instance of the class from another QlmFeatureInfo object that is supplied as 
        /// input.
        /// </summary>
        /// <param name="fi"></param>
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            this.id = fi.Id;
            this.name = fi.Name;
            this.selected = fi.Selected;
            this.set = fi.Set;
        }

        /// <summary>
        /// This function returns the name of the feature suitable for display by the Graphical user interface application.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.name;
        }

        #region Parse Feature List

        /// <summary>
        /// Input looks like "1:4:Pro,2:8". Each entry needs a set and an ID and may carry a name. A
        /// null list, a non-numeric part or an entry without ':' makes this throw.
        /// </summary>
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            char[] splitter = { ',', ';' };
            char[] splitter1 = { ':' };  // used to split the featurelist string received that follows the format (<setId>:<featureId>)+
            string[] parts = featureList.Split(splitter, StringSplitOptions.RemoveEmptyEntries); 
            
            List<QlmFeatureInfo> parameters = new List<QlmFeatureInfo>();
            int count = 0;
            foreach (string s in parts)
            {
                string[] t = s.Split(splitter1, StringSplitOptions.RemoveEmptyEntries);
                QlmFeatureInfo fi = new QlmFeatureInfo();
                fi.Set = Convert.ToInt32(t[0]);
                fi.Id = Convert.ToInt32(t[1]);
                if (t.Length > 2)
                {
                    fi.Name = t[2];
                }
                // Every parsed feature is returned already selected.
                fi.Selected = true;
                parameters.Add(fi);
                count++;
            }
            return parameters;

        }

        /// <summary>
        /// This function takes in a list of features, unselects all the features and selects the input featureList features. This is
        /// the way features get selected when a license is loaded and feature information is extracted from it.
        /// </summary>
        /// <param name="features"></param>
        /// <param name="featureList"></param>
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            string LicenseFileFeatureList = string.Empty;

            // Features are cleared first, so an empty or null list leaves all of them unselected.
            UnselectAllFeatures(features);  // first clear all features

            if (!string.IsNullOrEmpty(featureList))
            {
                char[] splitter = { ',', ';' };
                // Unlike ParseFeatureString, '|' is also accepted between set and ID, so "1|4" and
                // "1:4" mean the same thing.
                char[] splitter1 = { ':', '|' };    // used to delimit each feature from file which could be qualified as
                                                    // <featureIndex>:<featureId>
                string[] parts = featureList.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

                foreach (string s in parts)
                {
                    string t = s.Trim();
                    if (!string.IsNullOrEmpty(t))
                    {
                        string[] t1 = t.Split(splitter1, StringSplitOptions.RemoveEmptyEntries);
                        // Throws on a non-numeric part or an entry without a separator. Any
                        // features selected before that point stay selected.
                        int set = Convert.ToInt32( t1[0]);
                        int featureID = Convert.ToInt32(t1[1]);
                        {

                            List<QlmFeatureInfo> s1 = FindFeaturesInfo(features, set, featureID);
                            if (s1 != null)
                            {
                                foreach (QlmFeatureInfo tfi in s1)
                                {
                                    tfi.Selected = true;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This function finds the features in the input that belong to the given set and match
        /// the given feature ID.
        /// </summary>
        /// <param name="features"></param>
        /// <param name="featureSet"></param>
        /// <param name="featureID"></param>
        /// <returns></returns>
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            List<QlmFeatureInfo> flist = new List<QlmFeatureInfo>();
            foreach (QlmFeatureInfo fi in features)
            {
                // Features in other sets never match, even when they have the same ID.
                if (fi.Set == featureSet)
                {
                    if (IsFeatureMatched(fi.Id, featureID) == true)
                    {
                        flist.Add(fi);
                    }
                }
            }

            return flist;
        }

        /// <summary>
        /// This function unselects all the features that are supplied as input in the list.
        /// </summary>
        /// <param name="features"></param>
        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            foreach (QlmFeatureInfo f in features)
            {
                f.Selected = false;
            }
        }

        /// <summary>
        /// This function tests if the supplied features 'a' matches the features in 'b'.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static bool IsFeatureMatched(int a, int b)
        {
            // Zero matches only zero. Otherwise a zero would pass the bit test below for every ID.
            if (a == 0 || b == 0)
            {
                return (a == b);
            }
            // The IDs are bit masks. They match when either one holds all the bits of the other.
            // For example 6 and 2 match (6 & 2 = 2), but 5 and 2 do not (5 & 2 = 0).
            if ((a & b) == b
                ||
                (a & b) == a)
            {
                return true;
            }
            return false;
        }
        #endregion // Parse Feature List

        /// <summary>
        /// The set to which this feature belongs.
        /// </summary>
        public int Set
        {
            get
            {
                return set;
            }
            set
            {
                set = value;
            }
        }

        /// <summary>
        /// The integer identified for this feature. This is unique within the current set.
        /// </summary>
        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// The name of the feature. Typically this is used for display.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Whether this feature is selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                this.selected = value;
            }
        }
    }

}
