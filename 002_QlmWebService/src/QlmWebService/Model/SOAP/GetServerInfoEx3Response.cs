/*
 * Stores eight values in a standalone class with no base type: version strings for the database,
 * product and web service, server and portal license key strings, a second portal field named in
 * the plural, and two DateTime update stamps. Every property reads and writes its own backing
 * field directly, with no checks, so null or empty strings pass through unchanged. Strings that
 * are never set read as null.
 */
using System;

namespace QlmWebService.Model.SOAP
{
    public class GetServerInfoEx3Response
    {
        private string _dbVersion;

        private string _productVersion;

        /// <summary>
        /// DateTime is a struct, so this reads DateTime.MinValue until it is set, never null.
        /// </summary>
        private DateTime _dateLastProductUpdate;

        private DateTime _dateLastAffiliatesUpdate;

        private string _serverLicenseKey;

        private string _portalLicenseKey;

        private string _webServiceVersion;

        /// <summary>
        /// This is separate from _portalLicenseKey; the two are independent strings and nothing
        /// here keeps them consistent with each other.
        /// </summary>
        private string _portalLicenseKeys;

        public string dbVersion
        {
            get
            {
                return _dbVersion;
            }
            set
            {
                _dbVersion = value;
            }
        }

        public string productVersion
        {
            get
            {
                return _productVersion;
            }
            set
            {
                _productVersion = value;
            }
        }

        public DateTime dateLastProductUpdate
        {
            get
            {
                return _dateLastProductUpdate;
            }
            set
            {
                _dateLastProductUpdate = value;
            }
        }

        public DateTime dateLastAffiliatesUpdate
        {
            get
            {
                return _dateLastAffiliatesUpdate;
            }
            set
            {
                _dateLastAffiliatesUpdate = value;
            }
        }

        public string serverLicenseKey
        {
            get
            {
                return _serverLicenseKey;
            }
            set
            {
                _serverLicenseKey = value;
            }
        }

        public string portalLicenseKey
        {
            get
            {
                return _portalLicenseKey;
            }
            set
            {
                _portalLicenseKey = value;
            }
        }

        public string webServiceVersion
        {
            get
            {
                return _webServiceVersion;
            }
            set
            {
                _webServiceVersion = value;
            }
        }

        /// <summary>
        /// Setting this does not touch portalLicenseKey, and the reverse also holds.
        /// </summary>
        public string portalLicenseKeys
        {
            get
            {
                return _portalLicenseKeys;
            }
            set
            {
                _portalLicenseKeys = value;
            }
        }
    }
}
