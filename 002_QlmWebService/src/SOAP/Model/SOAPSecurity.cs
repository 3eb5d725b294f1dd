/*
 * Security header model holding a username token, plus a password element.
 */
using System;
using System.Xml.Serialization;

namespace SOAP.Model
{
    public class SOAPSecurity
    {        
        private SOAPUsernameToken _usernametoken;

        public SOAPUsernameToken UsernameToken
        {
            get { return _usernametoken; }
            set { _usernametoken = value; }
        }
    }

    public class Password
    {
        /// <summary>
        /// Type is written as an attribute, Value below as the element's text.
        /// </summary>
        [XmlAttribute()]
        public string Type { get; set; }

        [XmlText()]
        public string Value { get; set; }
    }


}
