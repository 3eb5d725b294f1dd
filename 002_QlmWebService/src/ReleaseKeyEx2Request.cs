/*
 * Repeats the members of ReleaseKeyExRequest and appends the bool logRelease. Every value is
 * stored in a private field and returned unchanged by its property. The strings start as null and
 * the flag starts as false.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReleaseKeyEx2Request
    {
        // Class to make sure the Order of the elements corresponds
        private string
            fieldName_field = default!;

        private string
            eFieldValue_field = default!;

        private string
            computerID_field = default!;

        private string
            computerKey_field = default!;

        /// <summary>
        /// This is the member added over the Ex variant. As a bool it defaults to false, so it is
        /// off unless a caller sets it.
        /// </summary>
        private bool
            logRelease_field;

        public string
            fieldName
        {
            get
            {
                return
                    fieldName_field;
            }

            set
            {
                fieldName_field =
                    value;
            }
        }

        public string
            eFieldValue
        {
            get
            {
                return
                    eFieldValue_field;
            }

            set
            {
                eFieldValue_field =
                    value;
            }
        }

        public string
            computerID
        {
            get
            {
                return
                    computerID_field;
            }

            set
            {
                computerID_field =
                    value;
            }
        }

        public string
            computerKey
        {
            get
            {
                return
                    computerKey_field;
            }

            set
            {
                computerKey_field =
                    value;
            }
        }

        public bool
            logRelease
        {
            get
            {
                return
                    logRelease_field;
            }

            set
            {
                logRelease_field =
                    value;
            }
        }
    }
}
