/*
 * Holds the three values of one checkout request as plain read-write properties over private
 * fields, with no validation between them.
 */
using System.Xml.Serialization;
using System;
using QlmWebService.Model;

namespace QlmWebService.Model.SOAP
{
    public class CheckOutForOfflineUsageRequest
    {
        string eActivationKey_Field;
        string computerID_Field;
        /// <summary>
        /// offlineExpiryDate is a DateTime struct, so an unset value is DateTime.MinValue, not
        /// null; nothing here checks that the date is in the future.
        /// </summary>
        DateTime offlineExpiryDate_Field;

        public string eActivationKey
        {
            get { return this.eActivationKey_Field; }
            set { this.eActivationKey_Field = value; }
        }

        public string computerID
        {
            get { return this.computerID_Field; }
            set { this.computerID_Field = value; }
        }
       
        public DateTime offlineExpiryDate
        {
            get { return this.offlineExpiryDate_Field; }
            set { this.offlineExpiryDate_Field = value; }
        }
    }
}
