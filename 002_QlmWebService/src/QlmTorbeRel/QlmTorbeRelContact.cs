/*
 * Extends the TorbeRel contact DTO with extra properties. Each DataMember name is the CRM property
 * name the value is serialized under. AddUser fills Country, Fax and Mobile on every call, and
 * LeadStatus and LifecycleStage only for contacts not found by email.
 */
using System.Runtime.Serialization;

namespace QlmTorbeRel
{
    /// <summary>
    /// Extra contact properties sent to TorbeRel; DataMember names are the TorbeRel internal property
    /// names.
    /// </summary>
    public class QlmTorbeRelContact : TorbeRel.NET.Api.Contact.Dto.ContactTorbeRelModel
    {
        string licenseModel;
        string country;
        string leadStatus;
        string lifecycleStage;
        string fax;
        string mobile;
        string notes;

        /// <summary>
        /// A string here, unlike the numeric LicenseModel on the deal. AddUser does not set it.
        /// </summary>
        [DataMember(Name = "LicenseModel")]
        public string LicenseModel
        {
            get { return licenseModel; }
            set { licenseModel = value; }
        }

        [DataMember(Name = "Country")]
        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        /// <summary>
        /// Written only for new contacts, from QlmTorbeRelContactData.
        /// </summary>
        [DataMember(Name = "hs_lead_status")]
        public string LeadStatus
        {
            get { return leadStatus; }
            set { leadStatus = value; }
        }

        /// <summary>
        /// Set from the lifecycleState field of QlmTorbeRelContactData, and like LeadStatus only
        /// for new contacts.
        /// </summary>
        [DataMember(Name = "lifecyclestage")]
        public string LifecycleStage
        {
            get { return lifecycleStage; }
            set { lifecycleStage = value; }
        }

        [DataMember(Name = "fax")]
        public string Fax
        {
            get { return fax; }
            set { fax = value; }
        }

        [DataMember(Name = "mobilephone")]
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        /// <summary>
        /// AddUser does not set it directly.
        /// </summary>
        [DataMember(Name = "notes")]
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
    }
    
}
