/*
 * Groups six independent values: the strings eLicenseKey, extensionName and publicKey, and the
 * integers productID, majorVersion and minorVersion. Each is a plain get/set over a private field
 * with no range or format checks, so negative numbers or empty strings are kept as given.
 */
namespace QlmWebService.Controllers
{
    public class _ExtensionLicenseRequest
    {
        private string eLicenseKeyField;

        private string extensionNameField;

        /// <summary>
        /// The three int fields start at 0 and the three string fields at null until they are
        /// assigned.
        /// </summary>
        private int productIDField;

        /// <summary>
        /// majorVersion and minorVersion are held as separate integers, and nothing in this type
        /// combines or compares them.
        /// </summary>
        private int majorVersionField;

        private int minorVersionField;

        private string publicKeyField;

        public string eLicenseKey
        {
            get
            {
                return this.eLicenseKeyField;
            }
            set
            {
                this.eLicenseKeyField = value;
            }
        }

        public string extensionName
        {
            get
            {
                return this.extensionNameField;
            }
            set
            {
                this.extensionNameField = value;
            }
        }

        public int productID
        {
            get
            {
                return this.productIDField;
            }
            set
            {
                this.productIDField = value;
            }
        }

        public int majorVersion
        {
            get
            {
                return this.majorVersionField;
            }
            set
            {
                this.majorVersionField = value;
            }
        }

        public int minorVersion
        {
            get
            {
                return this.minorVersionField;
            }
            set
            {
                this.minorVersionField = value;
            }
        }

        /// <summary>
        /// Stored as given; this type does not parse or inspect the key.
        /// </summary>
        public string publicKey
        {
            get
            {
                return this.publicKeyField;
            }
            set
            {
                this.publicKeyField = value;
            }
        }
    }
}
