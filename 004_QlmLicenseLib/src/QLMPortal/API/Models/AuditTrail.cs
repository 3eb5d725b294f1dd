/*
 * Holds one audit record as six plain get/set properties over private backing fields: two
 * integers, three strings and a date. Nothing is validated or derived; each getter returns the
 * last value set.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class AuditTrail
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private int _EventID;
        public int EventID
        {
            get { return _EventID; }
            set { _EventID = value; }
        }
        private string _EventCategory;
        public string EventCategory
        {
            get { return _EventCategory; }
            set { _EventCategory = value; }
        }
        private string _EventDescription;
        public string EventDescription
        {
            get { return _EventDescription; }
            set { _EventDescription = value; }
        }
        /// <summary>
        /// Not nullable, so a record whose date was never set reads DateTime.MinValue.
        /// </summary>
        private System.DateTime _EventDate;
        public System.DateTime EventDate
        {
            get { return _EventDate; }
            set { _EventDate = value; }
        }
        private string _EventOwner;
        public string EventOwner
        {
            get { return _EventOwner; }
            set { _EventOwner = value; }
        }
    }
}
