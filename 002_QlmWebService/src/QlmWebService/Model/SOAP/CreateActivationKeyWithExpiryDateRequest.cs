/*
 * Holds the inputs of a key-creation request that includes an expiry, as plain read-write
 * properties over private fields with no validation. Its members match CreateActivationKeyRequest
 * plus expiryDate and expiryDuration. Unset strings are null, ints 0, the bool false and the date
 * DateTime.MinValue.
 */
using System.Xml.Serialization;
using System;
using QlmWebService.Model;

namespace QlmWebService.Model.SOAP
{
    public class CreateActivationKeyWithExpiryDateRequest
    {
        string eEmail_Field;
        int productID_Field;
        int majorVersion_Field;
        int minorVersion_Field;
        /// <summary>
        /// features is an int array, and the property keeps the caller's reference. Later changes
        /// to that array show through the getter, and an unset value is null rather than empty.
        /// </summary>
        int[] features_Field;
        /// <summary>
        /// quantity is an int with no lower bound enforced, so 0 or negative values are stored as
        /// given.
        /// </summary>
        int quantity_Field;
        bool useMultipleActivationsKey_Field;
        string qlmVersion_Field;
        string vendor_Field;
        string userData1_Field;
        string affiliateID_Field;
        /// <summary>
        /// expiryDate and expiryDuration are independent. An unset pair reads as DateTime.MinValue
        /// and 0, and this class does not choose which one governs.
        /// </summary>
        DateTime expiryDate_Field;
        /// <summary>
        /// expiryDuration is a plain int; nothing here rejects 0 or negative durations.
        /// </summary>
        int expiryDuration_Field;


        public string eEmail
        {
            get { return this.eEmail_Field; }
            set { this.eEmail_Field = value; }
        }

        public int productID
        {
            get { return this.productID_Field; }
            set { this.productID_Field = value; }
        }

        public int majorVersion
        {
            get { return this.majorVersion_Field; }
            set { this.majorVersion_Field = value; }
        }

        public int minorVersion
        {
            get { return this.minorVersion_Field; }
            set { this.minorVersion_Field = value; }
        }

        public int[] features
        {
            get { return this.features_Field; }
            set { this.features_Field = value; }
        }

        public int quantity
        {
            get { return this.quantity_Field; }
            set { this.quantity_Field = value; }
        }

        public bool useMultipleActivationsKey
        {
            get { return this.useMultipleActivationsKey_Field; }
            set { this.useMultipleActivationsKey_Field = value; }
        }

        public string qlmVersion
        {
            get { return this.qlmVersion_Field; }
            set { this.qlmVersion_Field = value; }
        }

        public string vendor
        {
            get { return this.vendor_Field; }
            set { this.vendor_Field = value; }
        }

        public string userData1
        {
            get { return this.userData1_Field; }
            set { this.userData1_Field = value; }
        }

        public string affiliateID
        {
            get { return this.affiliateID_Field; }
            set { this.affiliateID_Field = value; }
        }

        public DateTime expiryDate
        {
            get { return this.expiryDate_Field; }
            set { this.expiryDate_Field = value; }
        }

        public int expiryDuration
        {
            get { return this.expiryDuration_Field; }
            set { this.expiryDuration_Field = value; }
        }
    }
}
