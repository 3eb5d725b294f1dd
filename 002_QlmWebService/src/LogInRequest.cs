/*
 * Holds two strings, userName and ePassword, each stored in a private field and returned unchanged
 * through its property. Both start as null until set.
 */
namespace
    QlmWebService.
        Model.SOAP
{
    public class
        LogInRequest
    {
        // Class to make sure the Order of the elements corresponds
        private string
            userName_field = default!;

        /// <summary>
        /// The value is stored exactly as given. The class neither transforms nor clears it.
        /// </summary>
        private string
            ePassword_field = default!;

        public string
            userName
        {
            get
            {
                return
                    userName_field;
            }

            set
            {
                userName_field =
                    value;
            }
        }

        public string
            ePassword
        {
            get
            {
                return
                    ePassword_field;
            }

            set
            {
                ePassword_field =
                    value;
            }
        }
    }
}
