/*
 * Holds one bundle product's license details and feature list, finds a product in a list by
 * case-insensitive name, rebuilds its features from a definition string with the license's locks
 * applied, and reports the selected features.
 */
using System;
using System.Collections.Generic;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public class BundleProduct
    {
        public string name;
        public string activationKey;
        public string settingsFile;
        public DateTime expiryDate;
        public bool canDeactivate;
        public int numLicenses;
        /// <summary>
        /// Starts empty, so SelectedFeatures returns an empty list before SetFeatures runs.
        /// </summary>
        public List<QlmFeatureInfo> features = new List<QlmFeatureInfo>();

        public static BundleProduct FindProduct(List<BundleProduct> products, string productName)
        {
            foreach (var product in products)
            {
                // The first case-insensitive match wins; null comes back when nothing matches.
                if (string.Compare(product.name, productName, true) == 0)
                {
                    return product;
                }
            }
            return null;
        }

        public void SetFeatures(QlmLicense license, string featuresDefinition)
        {
            var lockedFeatures = license.GetFeatureDefinitions();
            // Replaces the whole feature list, discarding earlier selections.
            features = LicenseViewer.GetFeaturesFromString(featuresDefinition);
            LicenseViewer.ApplyFeatureLocks(features, lockedFeatures);
        }

        public List<QlmFeatureInfo> SelectedFeatures
        {
            get
            {
                // Built fresh on each read, so adding to or removing from the returned list leaves
                // features unchanged.
                var selectedFeatures = new List<QlmFeatureInfo>();
                foreach (var feature in features)
                {
                    if (feature.IsSelected)
                    {
                        selectedFeatures.Add(feature);
                    }
                }
                return selectedFeatures;
            }
        }
    }
}
