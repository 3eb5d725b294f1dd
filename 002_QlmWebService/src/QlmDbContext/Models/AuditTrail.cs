/*
 * Describes a single event as a set of independent read/write properties: two integer identifiers,
 * a category, a description, a date and an owner, with no logic tying them together.
 */
using System;

namespace QlmDbContext.Models
{

    public class AuditTrail
    {

        int id;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }


        int eventId;
        public int EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }


        string eventCategory;
        public string EventCategory
        {
            get { return eventCategory; }
            set { eventCategory = value; }
        }


        string eventDescription;
        public string EventDescription
        {
            get { return eventDescription; }
            set { eventDescription = value; }
        }


        /// <summary>
        /// Non-nullable, so a record built without setting it carries DateTime.MinValue.
        /// </summary>
        DateTime eventDate;
        public DateTime EventDate
        {
            get { return eventDate; }
            set { eventDate = value; }
        }


        string eventOwner;
        public string EventOwner
        {
            get { return eventOwner; }
            set { eventOwner = value; }
        }


    }

}
