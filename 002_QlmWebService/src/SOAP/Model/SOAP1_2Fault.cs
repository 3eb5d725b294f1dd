/*
 * Builds the parts of a SOAP 1.2 fault for XmlSerializer: a fault code that may nest a subcode,
 * and a reason made of one or more language-tagged texts. Codes are stored as prefixed qualified
 * names, and each text takes its language from a culture rather than storing it.
 */
using System;
using System.Xml.Serialization;

namespace SOAP.Model
{
    public class FaultCode
    {
        protected FaultCode()
        {
            Value = "Undefined";
        }
        
        public FaultCode(SOAP1_2Fault.SOAP1_2FaultCodes faultcode) : this()
        {
            Value = SOAPConstants.DefaultSOAPEnvelopeNamespacePrefix + ":" + faultcode.ToString();
        }

        /// <summary>
        /// Makes a two-level code: the main code under the envelope prefix and a subcode under the
        /// security prefix.
        /// </summary>
        public FaultCode(SOAP1_2Fault.SOAP1_2FaultCodes faultcode, SOAP1_2Fault.SOAP1_2FaultSubCodes faultsubcode)
            : this(faultcode)
        {
            Subcode = new FaultCode(faultsubcode);
        }

        public FaultCode(SOAP1_2Fault.SOAP1_2FaultSubCodes faultcode) : this()
        {
            Value = SOAPConstants.DefaultSOAPSecurityNamespacePrefix + ":" + faultcode.ToString();
        }

        public string Value { get; init; } // This is a Qname ns prefix to the value

        private FaultCode _subcode;
        public FaultCode Subcode
        {
            get { return _subcode; }
            set { _subcode = value; }
        }

    }

    public class Reason
    {
        protected Reason()
        {
            Texts = new Text[] { new Text("") };
        }

        public Reason(string text)
        {
            Texts = new Text[] { new Text(text) };
        }

        public Reason(Text[] texts)
        {
            Texts = texts;
        }

        private Text[] _texts;

        /// <summary>
        /// Each text is written as a repeated Text element with no wrapping array element.
        /// </summary>
        [XmlElement("Text", typeof(Text))]
        public Text[] Texts
        {
            get { return _texts; }
            set
            {
                _texts = value;
            }
        }
    }

    public class Text
    {
        protected Text()
        {
            value = "";
            Culture = System.Globalization.CultureInfo.CurrentUICulture;
        }

        public Text(string value, System.Globalization.CultureInfo culture = null) : this()
        {
            // A null culture falls back to the current UI culture, as the parameterless
            // constructor does.
            Culture = culture == null ? System.Globalization.CultureInfo.CurrentUICulture : culture;
            this.value = value;

        }

        [XmlIgnore]
        public System.Globalization.CultureInfo Culture { get; set; }

        [XmlText]
        public string value { get; set; }

        /// <summary>
        /// Serialized as xml:lang, computed from Culture; for example en-US gives en. Assigning it
        /// throws, so only Culture sets the language.
        /// </summary>
        [XmlAttribute(Namespace="http://www.w3.org/XML/1998/namespace")]
        public string lang 
        {
            get
            {
                return Culture.TwoLetterISOLanguageName;
            }

            set
            {
                throw new NotSupportedException();
            }
        
        }

    }
}
