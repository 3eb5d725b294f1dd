/*
 * Holds the inputs of one key-creation request as plain read-write properties over private fields.
 * No defaults apply beyond those of the language: strings start null, ints 0 and the bool false.
 * Nothing is validated, so empty, zero or negative values pass through as given.
 */
using System.Xml.Serialization;
using QlmWebService.Model;

namespace QlmWebService.Model.SOAP
{
    public class CreateActivationKeyRequest
    {
        string eEmail_Field;
        int productID_Field;
        int majorVersion_Field;
        int minorVersion_Field;
        /// <summary>
        /// features is an int array, and the property stores and returns the same reference. A
        /// caller who changes the array after assigning it will see the change through the getter,
        /// and an unset value is null rather than an empty array.
        /// </summary>
        int[] features_Field;
        /// <summary>
        /// quantity may be 0 or negative; no minimum is enforced here.
        /// </summary>
        int quantity_Field;
        /// <summary>
        /// useMultipleActivationsKey is a bool, so leaving it unset gives false.
        /// </summary>
        bool useMultipleActivationsKey_Field;
        string qlmVersion_Field;
        string vendor_Field;
        string userData1_Field;
        string affiliateID_Field;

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
    }
}
