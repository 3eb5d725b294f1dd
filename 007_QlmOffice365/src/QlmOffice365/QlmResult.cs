namespace QlmOffice365
{
    ///<summary>
    /// Result of an operation on office 365 contacts
    ///</summary>
    public class QlmResult
    {
        /// <summary>
        /// Starts with an empty message and no duplicate flag, so callers never read null from
        /// Message.
        /// </summary>
        public QlmResult()
        {
            Message = string.Empty;
            ItemExists = false;
        }

        public string Message { get; set; }

        public bool ItemExists { get; set; }
    }
}
