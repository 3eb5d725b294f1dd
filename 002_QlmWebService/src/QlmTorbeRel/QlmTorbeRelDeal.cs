using System.Runtime.Serialization;

namespace QlmTorbeRel
{
    /// <summary>
    /// Deal with custom license properties; the DataMember names must exist as deal properties in
    /// the TorbeRel portal.
    /// </summary>
    public class QlmTorbeRelDeal : TorbeRel.NET.Api.Deal.Dto.DealTorbeRelModel
    {
        string productName;
        long licenseModel;
        string activationKey;

        [DataMember(Name = "product_name")]
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        /// <summary>
        /// Holds the integer value of ELicenseModel.
        /// </summary>
        [DataMember(Name = "license_model")]
        public long LicenseModel
        {
            get { return licenseModel; }
            set { licenseModel = value; }
        }

        [DataMember(Name = "activation_key")]
        public string ActivationKey
        {
            get { return activationKey; }
            set { activationKey = value; }
        }
    }
}
