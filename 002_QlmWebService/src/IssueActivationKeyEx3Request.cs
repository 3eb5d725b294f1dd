/*
 * Carries the same request inputs as IssueActivationKeyEx2Request, eEmail through comment in the
 * same order, and appends one more int, licenseModel. Values are stored and returned exactly as
 * given through private backing fields, with no validation. The exception is expiryDate, a public
 * field that callers set directly. Strings and the features array stay null, ints 0 and bools
 * false until a caller assigns them.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    /// <summary>
    /// Nothing ties this class to Ex2 or Ex4 by inheritance; the shared members are declared again
    /// here. A change to one shared member must therefore be repeated in every class that carries
    /// it.
    /// </summary>
    public class
        IssueActivationKeyEx3Request
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eEmail_field = default!;

        /// <summary>
        /// The numeric fields start at 0. A count such as the number of keys or seats is never
        /// checked for zero or a negative value before it is stored.
        /// </summary>
        private int
            productId_field;
        private int
            majorVersion_field;
        private int
            minorVersion_field;
        private int
            numKeysToIssue_field;
        private int
            numSeats_field;
        private int
            numFloatingSeats_field;
        private bool
            maintenance_field;
        private bool
            generic_field;
        private bool
            multipleActivationsKey_field;
        private string
            qlmVersion_field = default!;
        /// <summary>
        /// This field starts as null despite its non-nullable type, because default! only
        /// suppresses the compiler warning. It stays null until the features setter is called.
        /// </summary>
        private int[]
            features_field = default!;
        private string
            userData1_field = default!;

        private string
            affiliateID_field = default!;

        /// <summary>
        /// This is a public field with no property around it, so it sits outside the get/set
        /// pattern the other members use. It holds default(DateTime) until assigned.
        /// </summary>
        public System.DateTime
            expiryDate;

        /// <summary>
        /// The class does not derive this value from expiryDate or check it against expiryDate. The
        /// caller is left to keep the two consistent.
        /// </summary>
        private int
            expiryDuration_field;

        private string
            orderID_field = default!;

        private int
            orderStatus_field;

        /// <summary>
        /// This is the last field shared with Ex2. Everything before it matches that class member
        /// for member.
        /// </summary>
        private string
            comment_field = default!;

        /// <summary>
        /// This is the only field this class adds over Ex2, and it is declared after comment. As a
        /// plain int it defaults to 0 and accepts any value.
        /// </summary>
        private int
            licenseModel_field;

        /// <summary>
        /// As in every property here, get returns the backing field and set overwrites it, so
        /// assigning null clears the stored value.
        /// </summary>
        public string
            eEmail
        {
            get
            {
                return
                    eEmail_field;
            }

            set
            {
                eEmail_field =
                    value;
            }
        }

        public int
            productId
        {
            get
            {
                return
                    productId_field;
            }

            set
            {
                productId_field =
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

        public int
            numKeysToIssue
        {
            get
            {
                return
                    numKeysToIssue_field;
            }

            set
            {
                numKeysToIssue_field =
                    value;
            }
        }

        public int
            numSeats
        {
            get
            {
                return
                    numSeats_field;
            }

            set
            {
                numSeats_field =
                    value;
            }
        }

        public int
            numFloatingSeats
        {
            get
            {
                return
                    numFloatingSeats_field;
            }

            set
            {
                numFloatingSeats_field =
                    value;
            }
        }

        public bool
            maintenance
        {
            get
            {
                return
                    maintenance_field;
            }

            set
            {
                maintenance_field =
                    value;
            }
        }

        public bool
            generic
        {
            get
            {
                return
                    generic_field;
            }

            set
            {
                generic_field =
                    value;
            }
        }

        public bool
            multipleActivationsKey
        {
            get
            {
                return
                    multipleActivationsKey_field;
            }

            set
            {
                multipleActivationsKey_field =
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

        /// <summary>
        /// The setter keeps a reference to the caller's array instead of copying it. Mutating that
        /// array after assignment changes what this request holds.
        /// </summary>
        public int[]
            features
        {
            get
            {
                return
                    features_field;
            }

            set
            {
                features_field =
                    value;
            }
        }

        public string
            userData1
        {
            get
            {
                return
                    userData1_field;
            }

            set
            {
                userData1_field =
                    value;
            }
        }

        public string
            affiliateID
        {
            get
            {
                return
                    affiliateID_field;
            }

            set
            {
                affiliateID_field =
                    value;
            }
        }

        public int
            expiryDuration
        {
            get
            {
                return
                    expiryDuration_field;
            }

            set
            {
                expiryDuration_field =
                    value;
            }
        }

        public string
            orderID
        {
            get
            {
                return
                    orderID_field;
            }

            set
            {
                orderID_field =
                    value;
            }
        }

        public int
            orderStatus
        {
            get
            {
                return
                    orderStatus_field;
            }

            set
            {
                orderStatus_field =
                    value;
            }
        }

        public string
            comment
        {
            get
            {
                return
                    comment_field;
            }

            set
            {
                comment_field =
                    value;
            }
        }

        /// <summary>
        /// This exposes the field added over Ex2, and its property comes last, matching the
        /// position of its field. A request that never sets it carries 0.
        /// </summary>
        public int
            licenseModel
        {
            get
            {
                return
                    licenseModel_field;
            }

            set
            {
                licenseModel_field =
                    value;
            }
        }

    }
}
