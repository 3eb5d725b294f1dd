/*
 * Extends ReactivateLicenseExRequest by inserting computerName after pcid and appending qlmVersion
 * after clientVersion. Every value is held in a private field and returned unchanged by its
 * property. The string members start as null and the version and product ints at 0. Nothing is
 * validated or combined, so the caller supplies each value separately.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReactivateLicenseEx2Request
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eActivationKey_field = default!;

        private string
            pcid_field = default!;
        /// <summary>
        /// Unlike the Ex variant, this string sits between pcid and productID rather than at the
        /// end, so it is not a simple suffix to the earlier member list.
        /// </summary>
        private string
            computerName_field = default!;

        /// <summary>
        /// The name uses productID here, while the IssueActivationKey requests use productId. A
        /// member name is taken exactly as written, so the two spellings are not interchangeable.
        /// </summary>
        private int
            productID_field;

        private int
            majorVersion_field;

        private int
            minorVersion_field;

        private string
            clientVersion_field = default!;

        /// <summary>
        /// This is the field added at the end over the Ex variant, after clientVersion. It stays
        /// null if never set.
        /// </summary>
        private string
            qlmVersion_field = default!;

        /// <summary>
        /// Each property below stores and returns its value as given, so null or empty strings pass
        /// through unchanged.
        /// </summary>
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

        public string
            computerName
        {
            get
            {
                return
                    computerName_field;
            }

            set
            {
                computerName_field =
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

        public string
            qlmVersion
        {
            get
            {
                return
                    qlmVersion_field;
            }

            set
            {
                qlmVersion_field =
                    value;
            }
        }
    }
}
