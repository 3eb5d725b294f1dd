/*
 * Repeats the members of ReleaseKeyEx2Request and appends a second bool, useActivationCount. Each
 * value passes through its property unchanged. The strings start as null and both flags start as
 * false, so a request built without setting them has both options off.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        ReleaseKeyEx3Request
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

        private bool
            logRelease_field;
        /// <summary>
        /// This is the only field added over Ex2, declared directly after logRelease. Its property
        /// likewise comes last.
        /// </summary>
        private bool
            useActivationCount_field;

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

        public bool
            useActivationCount
        {
            get
            {
                return
                    useActivationCount_field;
            }

            set
            {
                useActivationCount_field =
                    value;
            }
        }
    }
}
