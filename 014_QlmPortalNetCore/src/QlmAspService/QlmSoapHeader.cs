namespace QlmAspService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(Namespace = "http://www.licensing-vendor.example/qlmweb")]
    public class QlmSoapHeader
    {

        private string cultureNameField;

        private string userField;

        private string passwordField;

        private int utcOffsetField;

        /// <remarks/>
        [XmlElementAttribute(Order = 0)]
        public string CultureName
        {
            get
            {
                return this.cultureNameField;
            }
            set
            {
                this.cultureNameField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 1)]
        public string User
        {
            get
            {
                return this.userField;
            }
            set
            {
                this.userField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 2)]
        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Order = 3)]
        public int UtcOffset
        {
            get
            {
                return this.utcOffsetField;
            }
            set
            {
                this.utcOffsetField = value;
            }
        }
    }
}
