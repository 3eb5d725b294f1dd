/*
 * Extends DealTorbeRelModel with a product name, a numeric license model and an activation key,
 * each backed by its own private field. Each DataMember attribute sets the key name a
 * contract-aware serializer uses: product_name, license_model and activation_key.
 */
using TorbeRel.NET.Api.Deal.Dto;
using System.Runtime.Serialization;

namespace QlmTorbeRel
{
    public class QlmTorbeRelDeal : DealTorbeRelModel
    {
        private string _productName;

        [DataMember(Name = "product_name")]
        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        private long _licenseModel;

        [DataMember(Name = "license_model")]
        public long LicenseModel
        {
            get { return _licenseModel; }
            set { _licenseModel = value; }
        }

        private string _activationKey;

        [DataMember(Name = "activation_key")]
        public string ActivationKey
        {
            get { return _activationKey; }
            set { _activationKey = value; }
        }
    }
}
