/*
 * Holds one pending webhook delivery: its URL, its payload, how many retries were made and when
 * the last one ran. The retry fields are nullable, so an entry that was never retried can carry
 * null instead of 0 or a date.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace QlmDbContext.Models
{
    public class WebHooksQueue
    {
        private Int64 id;
        
        private String webHookUrl;
        
        private String payload;
        
        /// <summary>
        /// Null and 0 are different values here. In C#, NumRetries + 1 on a null value yields null,
        /// so callers start from GetValueOrDefault() to count 0, 1, 2.
        /// </summary>
        private Nullable<Int32> numRetries;
        
        /// <summary>
        /// Null until a retry time is stored.
        /// </summary>
        private Nullable<DateTime> lastRetryDate;
        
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
        
        public Nullable<Int32> NumRetries
        {
            get
            {
                return numRetries;
            }
            set
            {
                numRetries = value;
            }
        }
        
        public Nullable<DateTime> LastRetryDate
        {
            get
            {
                return lastRetryDate;
            }
            set
            {
                lastRetryDate = value;
            }
        }
        
        public WebHooksQueue()
        {
        }
    }
}
