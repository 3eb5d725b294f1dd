/*
 * Plain record for an email template: name, subject, body text and an optional modification time.
 */
using System;

#nullable disable

namespace QLMPortal.API.Models
{
    public class EmailTemplates
    {
        public string TemplateName { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBody { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
