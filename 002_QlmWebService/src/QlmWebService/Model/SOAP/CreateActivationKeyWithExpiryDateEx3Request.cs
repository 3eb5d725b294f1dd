/*
 * Holds the inputs of a key-creation request with expiry as plain read-write properties over
 * private fields, with no validation. Compared with the Ex2 request it adds numKeysToCreate,
 * numFloatingSeats, maintenance and generic. Unset strings are null, ints 0, bools false and
 * expiryDate is DateTime.MinValue. Because the class has no logic, any rule linking these values
 * must live in whatever reads the request.
 */
using System.Xml.Serialization;
using System;
using QlmWebService.Model;

namespace QlmWebService.Model.SOAP
{
    public class CreateActivationKeyWithExpiryDateEx3Request
    {
        string eEmail_Field;
        int productID_Field;
        int majorVersion_Field;
        int minorVersion_Field;
        string features_Field;
        /// <summary>
        /// numKeysToCreate and quantity are separate ints with no relation enforced between them.
        /// For example, 3 and 5 can be stored together, and so can 0 and 0.
        /// </summary>
        int numKeysToCreate_Field;
        int quantity_Field;
        /// <summary>
        /// numFloatingSeats defaults to 0 when unset, and negative values are not rejected here.
        /// </summary>
        int numFloatingSeats_Field;
        bool useMultipleActivationsKey_Field;
        string qlmVersion_Field;
        string vendor_Field;
        string userData1_Field;
        string affiliateID_Field;
        /// <summary>
        /// expiryDate and expiryDuration are kept side by side with no precedence between them;
        /// when unset they read as DateTime.MinValue and 0.
        /// </summary>
        DateTime expiryDate_Field;
        int expiryDuration_Field;
        /// <summary>
        /// maintenance and generic are bools and default to false, so a request that omits them is
        /// the same as one that sets them false.
        /// </summary>
        bool maintenance_Field;
        bool generic_Field;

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

        public string features
        {
            get { return this.features_Field; }
            set { this.features_Field = value; }
        }

        public int numKeysToCreate
        {
            get { return this.numKeysToCreate_Field; }
            set { this.numKeysToCreate_Field = value; }
        }

        public int quantity
        {
            get { return this.quantity_Field; }
            set { this.quantity_Field = value; }
        }

        public int numFloatingSeats
        {
            get { return this.numFloatingSeats_Field; }
            set { this.numFloatingSeats_Field = value; }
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

        public bool maintenance
        {
            get { return this.maintenance_Field; }
            set { this.maintenance_Field = value; }
        }

        public bool generic
        {
            get { return this.generic_Field; }
            set { this.generic_Field = value; }
        }
    }
}
