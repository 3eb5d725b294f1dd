/*
 * Extends the activation-key request of Ex3 with one more string, productProperties, after
 * licenseModel. The other members repeat eEmail through licenseModel in the same order. Each
 * property only returns or stores its private field, so nothing is validated, trimmed or defaulted
 * beyond the language defaults. expiryDate is the one public field that callers set directly.
 * Reference-type members stay null until assigned.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    /// <summary>
    /// This is a separate class rather than a subclass of Ex3, so its shared members are
    /// duplicated. An edit to a shared member must be made in Ex2, Ex3 and here.
    /// </summary>
    public class
        IssueActivationKeyEx4Request
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eEmail_field = default!;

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
        /// The array starts as null rather than empty. Code that iterates features must check for
        /// null unless a caller has assigned it.
        /// </summary>
        private int[]
            features_field = default!;
        private string
            userData1_field = default!;

        private string
            affiliateID_field = default!;

        /// <summary>
        /// Callers read and write this public field directly, with no backing field or accessor. An
        /// unassigned request carries default(DateTime).
        /// </summary>
        public System.DateTime
            expiryDate;

        private int
            expiryDuration_field;

        private string
            orderID_field = default!;

        private int
            orderStatus_field;

        private string
            comment_field = default!;

        /// <summary>
        /// This int first appears in Ex3 and keeps the same position here, after comment. It
        /// defaults to 0.
        /// </summary>
        private int
            licenseModel_field;

        /// <summary>
        /// This is the member added over Ex3, declared last. Like the other strings it starts as
        /// null despite its non-nullable type, because default! only suppresses the warning.
        /// </summary>
        private string
            productProperties_field = default!;

        /// <summary>
        /// All properties in this class store and return their value unchanged. A caller that sets
        /// eEmail to an empty string gets an empty string back, not null.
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
        /// The stored array is the caller's own instance, not a copy. Edits made to it after
        /// assignment are reflected here.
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
        /// This plain int accepts any value; the class gives no meaning to particular numbers.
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

        /// <summary>
        /// This is the final property, matching the position of its field. It holds a single
        /// string, and any structure inside that string is left to the code that reads it.
        /// </summary>
        public string
            productProperties
        {
            get
            {
                return
                    productProperties_field;
            }

            set
            {
                productProperties_field =
                    value;
            }
        }
    }
}
