/*
 * Standalone class with no base that carries eleven values: version strings for the database,
 * product and web service, server and portal license key strings plus a plural portalLicenseKeys
 * string, and five DateTime stamps for the last product, affiliates, customers, organizations and
 * email templates updates. Each property is a direct get/set over a private field of the same name
 * with a leading underscore. Nothing validates or trims a value, or links one value to another.
 * Strings start as null.
 */
using System;

namespace QlmWebService.Model.SOAP
{
    public class GetServerInfoEx4Response
    {
        private string _dbVersion;

        private string _productVersion;

        private DateTime _dateLastProductUpdate;

        /// <summary>
        /// Like the other four dates, this is a struct field, so MinValue is what a reader sees for
        /// a stamp that was never assigned.
        /// </summary>
        private DateTime _dateLastAffiliatesUpdate;

        private string _serverLicenseKey;

        private string _portalLicenseKey;

        private string _webServiceVersion;

        /// <summary>
        /// Independent of _portalLicenseKey above; assigning one leaves the other untouched.
        /// </summary>
        private string _portalLicenseKeys;

        /// <summary>
        /// This field and the next two dates appear in no other server info response here; each
        /// defaults to DateTime.MinValue.
        /// </summary>
        private DateTime _dateLastCustomersUpdate;

        private DateTime _dateLastOrganizationsUpdate;

        private DateTime _dateLastEmailTemplatesUpdate;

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
        /// Returns the plural key string as stored; nothing here splits or parses it.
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

        public DateTime dateLastCustomersUpdate
        {
            get
            {
                return _dateLastCustomersUpdate;
            }
            set
            {
                _dateLastCustomersUpdate = value;
            }
        }

        public DateTime dateLastOrganizationsUpdate
        {
            get
            {
                return _dateLastOrganizationsUpdate;
            }
            set
            {
                _dateLastOrganizationsUpdate = value;
            }
        }

        /// <summary>
        /// Last of the eleven properties; like the others, it applies no conversion of DateTime
        /// kind or time zone on get or set.
        /// </summary>
        public DateTime dateLastEmailTemplatesUpdate
        {
            get
            {
                return _dateLastEmailTemplatesUpdate;
            }
            set
            {
                _dateLastEmailTemplatesUpdate = value;
            }
        }
    }
}
