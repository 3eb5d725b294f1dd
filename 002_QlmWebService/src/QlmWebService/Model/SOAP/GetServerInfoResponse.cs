/*
 * Standalone class holding a database version string and two DateTime stamps for the last product
 * and affiliates updates; unlike the Ex variants, it has no productVersion. Each property reads
 * and writes its own field directly, so unset dates come back as DateTime.MinValue and the string
 * comes back as null.
 */
namespace QlmWebService.Model.SOAP
{
    using System;
    
    public class GetServerInfoResponse
    {
        private string _dbVersion;

        private DateTime _dateLastProductUpdate;

        private DateTime _dateLastAffiliatesUpdate;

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
    }
}
