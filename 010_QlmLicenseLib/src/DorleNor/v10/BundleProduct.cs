using System;
using System.Collections.Generic;
using QlmLicenseLib;

namespace DorleNor.v10
{
    // Used in light bundles to represent each product and its settings file
    public class BundleProduct
    {
        public string name;
        public string activationKey;
        public List<QlmFeatureInfo> features = new List<QlmFeatureInfo>();
        public string settingsFile;
        public DateTime expiryDate;
        public bool canDeactivate;
        public int numLicenses;

        // Find the BundleProduct with a matching name
        public static BundleProduct FindProduct(List<BundleProduct> products, string productName)
        {
            foreach (BundleProduct p in products)
            {
                // Case-insensitive match; a null name on either side compares equal only to
                // another null. The first match wins if names repeat.
                if (String.Compare(p.name, productName, true) == 0)
                    return p;
            }
            // Empty list or no match returns null.
            return null;
        }

        // set the selected features from a string (same format as QlmLicense.Features), used when deserializing the objects
        public void SetFeatures(QlmLicense license, string featuresDefinition)
        {
            // Get the features currently set on the license
            string sFilter = license.GetFeaturesAsString();

            // Parse the full feature definition, then mark the features selected in the license
            features = QlmLicenseLib.QlmFeatureInfo.ParseFeatureString(featuresDefinition);
            // The full definition is parsed first so every feature exists in the list; the license
            // string then only flags which ones are selected.
            QlmLicenseLib.QlmFeatureInfo.SelectFeatures(features, sFilter);
        }

        public List<QlmFeatureInfo> SelectedFeatures
        {
            get
            {
                // Builds a new list on each read, so adding to it never changes this product's
                // features.
                List<QlmFeatureInfo> features = new List<QlmFeatureInfo>();
                foreach (QlmFeatureInfo info in this.features)
                {
                    if (info.Selected == true)
                        features.Add(info);
                }
                return features;
            }
        }
    }
}
