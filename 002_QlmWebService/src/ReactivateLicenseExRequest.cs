/*
 * Repeats the members of ReactivateLicenseRequest in the same order and appends clientVersion.
 * Each value is kept in a private field behind a pass-through property. The strings are null and
 * the ints 0 until a caller assigns them.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReactivateLicenseExRequest
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eActivationKey_field = default!;

        private string
            pcid_field = default!;

        /// <summary>
        /// The ints need no initializer and start at 0. No range or sign check is applied to them.
        /// </summary>
        private int
            productID_field;

        private int
            majorVersion_field;

        private int
            minorVersion_field;

        /// <summary>
        /// This is the one member added over the base reactivation request, placed after
        /// minorVersion. Ex2 places its own qlmVersion after this field.
        /// </summary>
        private string
            clientVersion_field = default!;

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

        public string
            clientVersion
        {
            get
            {
                return
                    clientVersion_field;
            }

            set
            {
                clientVersion_field =
                    value;
            }
        }
    }
}
