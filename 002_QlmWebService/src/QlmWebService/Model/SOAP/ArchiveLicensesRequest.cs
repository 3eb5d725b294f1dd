/*
 * Groups the options of one archive request as plain read-write properties over private fields,
 * with no checks linking one option to another.
 */
using System.Xml.Serialization;
using System;
using QlmWebService.Model;

namespace QlmWebService.Model.SOAP
{
    public class ArchiveLicensesRequest
    {
        string eActivationKeys_Field;
        /// <summary>
        /// revoked and expiredTrials are bools and default to false when not set.
        /// </summary>
        bool revoked_Field;
        bool expiredTrials_Field;
        /// <summary>
        /// expiredDays is an int: it defaults to 0, and negative values are accepted because
        /// nothing here checks them.
        /// </summary>
        int expiredDays_Field;
        /// <summary>
        /// from and to are DateTime structs, so an unset bound is DateTime.MinValue rather than
        /// null; nothing here requires from to come before to.
        /// </summary>
        DateTime from_Field;
        DateTime to_Field;
        /// <summary>
        /// simulate defaults to false when the request leaves it unset.
        /// </summary>
        bool simulate_Field;

        public string eActivationKeys
        {
            get { return this.eActivationKeys_Field; }
            set { this.eActivationKeys_Field = value; }
        }

        public bool revoked
        {
            get { return this.revoked_Field; }
            set { this.revoked_Field = value; }
        }

        public bool expiredTrials
        {
            get { return this.expiredTrials_Field; }
            set { this.expiredTrials_Field = value; }
        }

        public int expiredDays
        {
            get { return this.expiredDays_Field; }
            set { this.expiredDays_Field = value; }
        }

        public DateTime from
        {
            get { return this.from_Field; }
            set { this.from_Field = value; }
        }

        public DateTime to
        {
            get { return this.to_Field; }
            set { this.to_Field = value; }
        }

        public bool simulate
        {
            get { return this.simulate_Field; }
            set { this.simulate_Field = value; }
        }
    }

}
