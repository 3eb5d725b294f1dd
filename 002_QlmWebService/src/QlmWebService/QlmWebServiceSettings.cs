/*
 * Holds a set of independent values in a mutable object. Each public property reads and writes its
 * own private backing field, with no validation, conversion or link to the other properties.
 * Callers may therefore set them in any order and read back exactly what they stored.
 */
using System.Web;

namespace QlmWebService
{
    public class QlmWebServiceSettings
    {


        /// <summary>
        /// Starts at 0 until set. The setter accepts any int, including negative values, so any
        /// range a consumer expects must be checked where the level is read.
        /// </summary>
        private int loggingLevel;
        public int LoggingLevel
        {
            get
            {
                return loggingLevel;
            }
            set
            {
                loggingLevel = value;
            }
        }


        /// <summary>
        /// Each string setting starts as null and stays null unless assigned. The setters store
        /// null or empty strings as given, so readers must handle both.
        /// </summary>
        private string sqlDateFormat;
        public string SqlDateFormat
        {
            get
            {
                return sqlDateFormat;
            }
            set
            {
                sqlDateFormat = value;
            }
        }


        private string sqlDateTimeFormat;
        public string SqlDateTimeFormat
        {
            get
            {
                return sqlDateTimeFormat;
            }
            set
            {
                sqlDateTimeFormat = value;
            }
        }


        private string communicationEncryptionKey;
        public string CommunicationEncryptionKey
        {
            get
            {
                return communicationEncryptionKey;
            }
            set
            {
                communicationEncryptionKey = value;
            }
        }


        private string connectionString;
        public string ConnectionString
        {
            get
            {
                return connectionString;
            }
            set
            {
                connectionString = value;
            }
        }


        private string dbEngine;
        public string DbEngine
        {
            get
            {
                return dbEngine;
            }
            set
            {
                dbEngine = value;
            }
        }


        private string sqlSyntax;
        public string SqlSyntax
        {
            get
            {
                return sqlSyntax;
            }
            set
            {
                sqlSyntax = value;
            }
        }


        private string providerName;
        public string ProviderName
        {
            get
            {
                return providerName;
            }
            set
            {
                providerName = value;
            }
        }

        /// <summary>
        /// This is the only field with an initializer, so Documentation reads true on a new
        /// instance until a caller sets it to false. Every other property starts at its type's
        /// default.
        /// </summary>
        private bool documentation = true;
        public bool Documentation
        {
            get
            {
                return documentation;
            }
            set
            {
                documentation = value;
            }
        }


    }
}
