/*
 * Holds fieldName, eFieldValue and computerID as strings behind pass-through properties. This
 * shortest member list is the one the Ex, Ex2 and Ex3 release requests repeat and extend.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReleaseKeyRequest
    {
        // Class to make sure the Order of the elements corresponds
        private string
            fieldName_field = default!;

        private string
            eFieldValue_field = default!;

        /// <summary>
        /// This string starts as null despite its non-nullable type. The default! initializer only
        /// suppresses the compiler warning.
        /// </summary>
        private string
            computerID_field = default!;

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
    }
}
