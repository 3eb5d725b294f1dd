namespace QlmWebService
{
    /// <summary>
    /// Plain holder for the web service settings; no setter checks or converts its value, so null,
    /// empty or any integer is stored exactly as given.
    /// </summary>
    public class QlmWebServiceSettings
    {
        int _LoggingLevel;
        string _SqlDateFormat;
        string _SqlDateTimeFormat;
        /// <summary>
        /// Backs the CommunicationEncryptionKey property, whose name differs from this field's.
        /// </summary>
        string _CommunicationKey;
        string _ConnectionString;
        string _DbEngine;
        string _SqlSyntax;
        string _ProviderName;
        bool _Documentation;

        /// <summary>
        /// Gets or sets the level of logging
        /// </summary>
        public int LoggingLevel
        {
            get { return _LoggingLevel; }
            // Any integer is accepted here, including zero and negatives; no range is enforced.
            set { _LoggingLevel = value; }
        }

        /// <summary>
        /// Gets or sets the date format used to store date values in the database
        /// </summary>
        public string SqlDateFormat
        {
            get { return _SqlDateFormat; }
            set { _SqlDateFormat = value; }
        }

        /// <summary>
        /// Gets or sets the date/time format used to store date/time values in the database
        /// </summary>
        public string SqlDateTimeFormat
        {
            get { return _SqlDateTimeFormat; }
            set { _SqlDateTimeFormat = value; }
        }

        /// <summary>
        /// Gets or sets the key employed to encrypt communications between QLM Clients and the QLM Database Server
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get { return _CommunicationKey; }
            set { _CommunicationKey = value; }
        }

        /// <summary>
        /// Gets or sets the connection string used to access the QLM Server database
        /// </summary>
        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }

        /// <summary>
        /// Gets or sets the database engine used the QLM Server database
        /// </summary>
        public string DbEngine
        {
            get { return _DbEngine; }
            set { _DbEngine = value; }
        }

        /// <summary>
        /// Gets or sets the SQL syntax employed to communicate with the QLM Server database
        /// </summary>
        public string SqlSyntax
        {
            get { return _SqlSyntax; }
            set { _SqlSyntax = value; }
        }

        /// <summary>
        /// Gets or sets the database provider name employed to communicate with the QLM Server database
        /// </summary>
        public string ProviderName
        {
            get { return _ProviderName; }
            set { _ProviderName = value; }
        }

        /// <summary>
        /// Gets or sets a flag that determines whether documentation is included with each response
        /// </summary>
        public bool Documentation
        {
            get { return _Documentation; }
            set { _Documentation = value; }
        }

        /// <summary>
        /// Only Documentation is set explicitly; every string setting stays null and LoggingLevel
        /// stays 0 until a caller assigns them.
        /// </summary>
        public QlmWebServiceSettings()
        {
            _Documentation = false;
        }
    }
}
