/*
 * Holds three strings and an int, each behind a pass-through property with no checks.
 * eEventCategory comes first and eventID last. The strings start as null and eventID starts at 0
 * until a caller assigns them.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        LogToAuditTrailRequest
    {
        // Class to make sure the Order of the elements corresponds
        private string
            eEventCategory_field = default!;

        private string
            eventDescription_field = default!;

        private string
            eventOwner_field = default!;

        /// <summary>
        /// This is the only non-string member. A request that never sets it carries 0, and the
        /// class accepts any int, including a negative one.
        /// </summary>
        private int
            eventID_field;

        public string
            eEventCategory
        {
            get
            {
                return
                    eEventCategory_field;
            }

            set
            {
                eEventCategory_field =
                    value;
            }
        }

        public string
            eventDescription
        {
            get
            {
                return
                    eventDescription_field;
            }

            set
            {
                eventDescription_field =
                    value;
            }
        }

        public string
            eventOwner
        {
            get
            {
                return
                    eventOwner_field;
            }

            set
            {
                eventOwner_field =
                    value;
            }
        }

        public int
            eventID
        {
            get
            {
                return
                    eventID_field;
            }

            set
            {
                eventID_field =
                    value;
            }
        }
    }
}
