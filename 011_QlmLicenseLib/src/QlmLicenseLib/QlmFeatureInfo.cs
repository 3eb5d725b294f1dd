using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Features infomration needed to create an license activation key.
    /// </summary>
    [Guid("393B13DF-F013-42B7-8DBC-DCB705908A59"),
    ComVisible(true), ProgId("Bratelor.QlmFeatureInfo"), ToolboxItem(false)]
    public class QlmFeatureInfo
    {
        /// <summary>
        /// Initializes a new instance of the QlmFeatureInfo class.
        /// </summary>
        public QlmFeatureInfo() { }

        /// <summary>
        /// Initializes a new instance of the QlmFeatureInfo class from an existing instance of QlmFeatureInfo class.
        /// </summary>
        /// <param name="fi">QlmFeatureInfo object.</param> 
        public QlmFeatureInfo(QlmFeatureInfo fi)
        {
            // Copies the values, so changing Selected on the copy leaves the source unchanged.
            _feature = fi.Name;
            _featureSet = fi.Set;
            _featureID = fi.FeatureId;
            _select = fi.Selected;
        }

        /// <summary>
        /// Feature information to string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // Returns null when no name was set, for example when a parsed entry had only a set
            // and an id.
            return _feature;
        }

        /// <summary>
        /// Parse features string.
        /// </summary>
        /// <param name="featureList">Features string.</param>
        /// <returns>List of QlmFeatureInfo objects.</returns>
        public static List<QlmFeatureInfo> ParseFeatureString(string featureList)
        {
            var sep = new char[] { ',', ';' };
            var sep1 = new char[] { ':' };
            // A null featureList throws here; an empty one yields an empty list.
            var arrFeatures = featureList.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);
            var features = new List<QlmFeatureInfo>();

            foreach (var f in arrFeatures)
            {
                // Entries are not trimmed here, so surrounding spaces reach int.Parse; it
                // tolerates them, but a name keeps its spaces.
                string[] m = f.Split(sep1, System.StringSplitOptions.RemoveEmptyEntries);
                var fi = new QlmFeatureInfo();
                // The set and id are required: "1:4:Name" gives set 1, id 4, name "Name", while
                // "1" alone throws because m[1] does not exist.
                fi.Set = int.Parse(m[0]);
                fi.FeatureId = int.Parse(m[1]);
                if (m.Length > 2)
                {
                    fi.Name = m[2];
                }
                // Every parsed feature starts out selected.
                fi.Selected = true;
                features.Add(fi);
            }
            return features;
        }

        /// <summary>
        /// Select features.
        /// </summary>
        /// <param name="features">List of features.</param>
        /// <param name="featureList">Feature string.</param>
        public static void SelectFeatures(List<QlmFeatureInfo> features, string featureList)
        {
            // All features are cleared first, so after this call only those named in featureList
            // are selected; a null or empty list leaves every feature unselected.
            UnselectAllFeatures(features);

            if (!featureList.HasValue()) return;

            var sep = new char[] { ',', ';' };
            // Unlike ParseFeatureString, '|' is also accepted here between set and id, and entries
            // are trimmed before parsing.
            var sep1 = new char[] { ':', '|' };
            var arrFeatures = featureList.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var f in arrFeatures) {
                var feature = f.Trim();
                if (!feature.HasValue()) continue;

                string[] m = feature.Split(sep1, System.StringSplitOptions.RemoveEmptyEntries);
                // An entry without both a set and an id throws, because m[1] does not exist; a
                // non-numeric part throws FormatException from int.Parse.
                var featureSet = int.Parse(m[0]);
                var featureID = int.Parse(m[1]);

                // Every feature in the same set whose id overlaps by containment is selected, so
                // one entry can select several features, and an entry that matches nothing is
                // silently ignored.
                var fs = FindFeaturesInfo(features, featureSet, featureID);
                if (fs != null)
                {
                    using (var fi = fs.GetEnumerator())
                    {
                        while (fi.MoveNext())
                        {
                            fi.Current.Selected = true;
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Find features.
        /// </summary>
        /// <param name="features">List of features.</param>
        /// <param name="featureSet">Feature set.</param>
        /// <param name="featureID">Feature Id.</param>
        /// <returns>List of QlmFeatureInfo objects.</returns>
        public static List<QlmFeatureInfo> FindFeaturesInfo(List<QlmFeatureInfo> features, int featureSet, int featureID)
        {
            bool sameSet = false;
            var f1 = new List<QlmFeatureInfo>();
            using (System.Collections.Generic.List<QlmFeatureInfo>.Enumerator f = features.GetEnumerator())
            {
                while (f.MoveNext())
                {
                    // The set must match exactly; only the id is compared by bits.
                    sameSet = f.Current.Set == featureSet;
                    if (sameSet && IsFeatureIDExist(f.Current.FeatureId, featureID))
                    {
                        f1.Add(f.Current);
                    }
                }
            }
            return f1;
        }

        /// <summary>
        /// Unselect all features.
        /// </summary>
        /// <param name="features">List of features</param>
        public static void UnselectAllFeatures(List<QlmFeatureInfo> features)
        {
            using (System.Collections.Generic.List<QlmFeatureInfo>.Enumerator f = features.GetEnumerator())
            {
                while (f.MoveNext())
                {
                    f.Current.Selected = false;
                }
            }
        }

        /// <summary>
        /// Feature ID exist.
        /// </summary>
        /// <param name="a">ID a.</param>
        /// <param name="b">ID b.</param>
        /// <returns>True or false.</returns>
        static bool IsFeatureIDExist(int a, int b)
        {
            var sameSet = false;

            // A zero id matches only another zero, because every id's bits contain 0 and it would
            // otherwise match everything.
            if (a == 0 || b == 0)
            {
                sameSet = a == b;
            }
            else
            {
                // Ids match when either one's bits are a subset of the other's, in either
                // direction. Example: 6 and 2 match since 6 & 2 == 2; 5 and 2 do not since 5 & 2
                // == 0.
                if ((a & b) == b || (a & b) == a)
                {
                    sameSet = true;
                }
                else
                {
                    sameSet = false;
                }
            }
            
            return sameSet;
        }

        int _featureSet;
        /// <summary>
        /// Gets or sets feature set.
        /// </summary>
        public int Set
        {
            get { return _featureSet; }
            set { _featureSet = value; }
        }

        /// <summary>
        /// Gets or sets feature ID.
        /// </summary>
        int _featureID;
        public int FeatureId
        {
            get { return _featureID; }
            set { _featureID = value; }
        }

        /// <summary>
        /// Gets or sets feature name.
        /// </summary>
        string _feature;
        public string Name
        {
            get { return _feature; }
            set { _feature = value; }
        }

        /// <summary>
        /// gets or sets selection.
        /// </summary>
        bool _select;
        public bool Selected
        {
            get { return _select; }
            set { _select = value; }
        }
    }
}
