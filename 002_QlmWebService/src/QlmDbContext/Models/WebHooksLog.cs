/*
 * Records one webhook call: the target URL, the payload, a status, the response text and when it
 * was logged. Status and LoggedDate are nullable, so an entry may lack either one; all six
 * properties pass values straight to their fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace QlmDbContext.Models
{
    public class WebHooksLog
    {
        /// <summary>
        /// A 64-bit key, so ids past Int32.MaxValue (2,147,483,647) still fit.
        /// </summary>
        private Int64 id;
        
        private String webHookUrl;
        
        private String payload;
        
        /// <summary>
        /// Null means no status was stored, which is distinct from 0; read it through HasValue or
        /// GetValueOrDefault.
        /// </summary>
        private Nullable<Int32> status;
        
        private String response;
        
        /// <summary>
        /// An unset value here is null, not DateTime.MinValue as with a non-nullable date.
        /// </summary>
        private Nullable<DateTime> loggedDate;
        
        public Int64 Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        
        public String WebHookUrl
        {
            get
            {
                return webHookUrl;
            }
            set
            {
                webHookUrl = value;
            }
        }
        
        public String Payload
        {
            get
            {
                return payload;
            }
            set
            {
                payload = value;
            }
        }
        
        public Nullable<Int32> Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }
        
        public String Response
        {
            get
            {
                return response;
            }
            set
            {
                response = value;
            }
        }
        
        public Nullable<DateTime> LoggedDate
        {
            get
            {
                return loggedDate;
            }
            set
            {
                loggedDate = value;
            }
        }
        
        public WebHooksLog()
        {
        }
    }
}
