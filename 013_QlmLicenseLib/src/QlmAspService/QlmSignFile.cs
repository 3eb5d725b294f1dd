using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace QlmAspService
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.vendor.example/qlmweb")]
    public class QlmSoapHeader
    {
        private string cultureNameField;
        private string userField;
        private string passwordField;
        private int utcOffsetField;

        [XmlElement(Order = 0)]
        public string CultureName
        {
            get
            {
                return cultureNameField;
            }
            set
            {
                cultureNameField = value;
            }
        }

        [XmlElement(Order = 1)]
        public string User
        {
            get
            {
                return userField;
            }
            set
            {
                userField = value;
            }
        }

        [XmlElement(Order = 2)]
        public string Password
        {
            get
            {
                return passwordField;
            }
            set
            {
                passwordField = value;
            }
        }

        [XmlElement(Order = 3)]
        public int UtcOffset
        {
            get
            {
                return utcOffsetField;
            }
            set
            {
                utcOffsetField = value;
            }
        }

        public QlmSoapHeader()
        {
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.vendor.example/qlmweb")]
    public class QlmOrganizationInfo
    {
        private int organizationIDField;
        private string organizationNameField;
        private string organizationNotesField;
        private int primaryContactIDField;
        private int secondaryContactIDField;
        private string userGroupIDField;
        private string domainsField;
        private bool allowOrganizationUsersToAcquireLicensesField;

        [XmlElement(Order = 0)]
        public int OrganizationID
        {
            get
            {
                return organizationIDField;
            }
            set
            {
                organizationIDField = value;
            }
        }

        [XmlElement(Order = 1)]
        public string OrganizationName
        {
            get
            {
                return organizationNameField;
            }
            set
            {
                organizationNameField = value;
            }
        }

        [XmlElement(Order = 2)]
        public string OrganizationNotes
        {
            get
            {
                return organizationNotesField;
            }
            set
            {
                organizationNotesField = value;
            }
        }

        [XmlElement(Order = 3)]
        public int PrimaryContactID
        {
            get
            {
                return primaryContactIDField;
            }
            set
            {
                primaryContactIDField = value;
            }
        }

        [XmlElement(Order = 4)]
        public int SecondaryContactID
        {
            get
            {
                return secondaryContactIDField;
            }
            set
            {
                secondaryContactIDField = value;
            }
        }

        [XmlElement(Order = 5)]
        public string UserGroupID
        {
            get
            {
                return userGroupIDField;
            }
            set
            {
                userGroupIDField = value;
            }
        }

        [XmlElement(Order = 6)]
        public string Domains
        {
            get
            {
                return domainsField;
            }
            set
            {
                domainsField = value;
            }
        }

        [XmlElement(Order = 7)]
        public bool AllowOrganizationUsersToAcquireLicenses
        {
            get
            {
                return allowOrganizationUsersToAcquireLicensesField;
            }
            set
            {
                allowOrganizationUsersToAcquireLicensesField = value;
            }
        }

        public QlmOrganizationInfo()
        {
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.vendor.example/qlmweb")]
    public class QlmArgument
    {
        private string nameField;
        private string typeField;
        private string valueField;

        [XmlElement(Order = 0)]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        [XmlElement(Order = 1)]
        public string Type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
            }
        }

        [XmlElement(Order = 2)]
        public string Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }

        public QlmArgument()
        {
        }
    }
}
