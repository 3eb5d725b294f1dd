/*
 * Adds computerKey to the three strings of ReleaseKeyRequest, keeping fieldName, eFieldValue and
 * computerID first in the same order. All values are stored and returned unchanged, and each
 * starts as null until set.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReleaseKeyExRequest
    {
        // Class to make sure the Order of the elements corresponds
        private string
            fieldName_field = default!;

        private string
            eFieldValue_field = default!;

        private string
            computerID_field = default!;

        /// <summary>
        /// This is the member added over the base release request. Ex2 and Ex3 keep it in this
        /// position, before their extra flags.
        /// </summary>
        private string
            computerKey_field = default!;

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
    }
}
