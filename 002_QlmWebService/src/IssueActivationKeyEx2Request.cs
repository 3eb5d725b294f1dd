/*
 * Holds the inputs of one activation-key issuing request as a plain mutable object. Each value
 * sits in a private backing field behind a get/set property that only returns or stores it, with
 * no checks or conversion. The one exception is expiryDate, a public field with no property. The
 * class enforces no call order, so a member that is never set keeps its type default. Ex3 and Ex4
 * start with this same member list in the same order.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    /// <summary>
    /// Members run from eEmail through comment. Ex3 and Ex4 repeat this list and add their extra
    /// members after comment, so inserting a member in the middle here would move it out of line
    /// with the positions those classes share.
    /// </summary>
    public class
        IssueActivationKeyEx2Request
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eEmail_field = default!;

        /// <summary>
        /// The int and bool fields need no initializer. The ints start at 0 and the bools at false,
        /// so a request built without setting them carries zero counts and every flag off.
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
        /// Like the string fields, features starts as null despite its non-nullable type. The
        /// default! initializer only silences the nullable warning, so any reader must handle null
        /// until a caller assigns an array.
        /// </summary>
        private int[]
            features_field = default!;
        private string
            userData1_field = default!;

        private string
            affiliateID_field = default!;

        /// <summary>
        /// This is a public field, not a property, so callers read and write it directly and it has
        /// no backing field. If it is never assigned, it holds default(DateTime), the minimum
        /// DateTime value.
        /// </summary>
        public System.DateTime
            expiryDate;

        /// <summary>
        /// This int is kept separately from expiryDate, and nothing in the class links the two, so
        /// setting one leaves the other unchanged.
        /// </summary>
        private int
            expiryDuration_field;

        private string
            orderID_field = default!;

        private int
            orderStatus_field;

        private string
            comment_field = default!;


        /// <summary>
        /// Every property below follows one pattern: the getter returns the backing field and the
        /// setter stores value as given. Null, empty or negative input therefore passes through
        /// untouched.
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
        /// The setter stores the caller's array reference rather than a copy, and the getter hands
        /// out that same reference. Later changes to the array through either side are seen by
        /// both.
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

        /// <summary>
        /// No range is enforced, and the default of 0 cannot be told apart from an explicit 0.
        /// </summary>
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

        /// <summary>
        /// This is a plain int with no enumeration behind it, so any value, including a negative
        /// one, is accepted.
        /// </summary>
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

        /// <summary>
        /// This is the last member of this class. Ex3 and Ex4 continue the list after it, Ex3 with
        /// licenseModel.
        /// </summary>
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

    }
}
