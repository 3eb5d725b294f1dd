/*
 * Holds a named email template: subject and body text plus an optional modification time, each
 * stored and returned unchanged by its accessor.
 */
using System;

namespace QlmDbContext.Models
{

    public class EmailTemplate
    {

        string templateName;
        public string TemplateName
        {
            get { return templateName; }
            set { templateName = value; }
        }


        string emailSubject;
        public string EmailSubject
        {
            get { return emailSubject; }
            set { emailSubject = value; }
        }


        string emailBody;
        public string EmailBody
        {
            get { return emailBody; }
            set { emailBody = value; }
        }


        /// <summary>
        /// Nullable, so a template never marked as modified reads null here.
        /// </summary>
        DateTime? modifiedDate;
        public DateTime? ModifiedDate
        {
            get { return modifiedDate; }
            set { modifiedDate = value; }
        }


    }

}
