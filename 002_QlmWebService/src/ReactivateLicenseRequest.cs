/*
 * Holds eActivationKey, pcid, productID, majorVersion and minorVersion as plain stored values,
 * each returned unchanged by its property. This member list is the starting point that the Ex and
 * Ex2 reactivation requests repeat and extend.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReactivateLicenseRequest
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eActivationKey_field = default!;

        private string
            pcid_field = default!;

        /// <summary>
        /// This and the two version ints default to 0, so a request that never sets them carries
        /// zeros.
        /// </summary>
        private int
            productID_field;

        private int
            majorVersion_field;

        private int
            minorVersion_field;

        public string
            eActivationKey
        {
            get
            {
                return
                    eActivationKey_field;
            }

            set
            {
                eActivationKey_field =
                    value;
            }
        }

        public string
            pcid
        {
            get
            {
                return
                    pcid_field;
            }

            set
            {
                pcid_field =
                    value;
            }
        }

        public int
            productID
        {
            get
            {
                return
                    productID_field;
            }

            set
            {
                productID_field =
                    value;
            }
        }

        public int
            majorVersion
        {
            get
            {
                return
                    majorVersion_field;
            }

            set
            {
                majorVersion_field =
                    value;
            }
        }

        public int
            minorVersion
        {
            get
            {
                return
                    minorVersion_field;
            }

            set
            {
                minorVersion_field =
                    value;
            }
        }
    }
}
