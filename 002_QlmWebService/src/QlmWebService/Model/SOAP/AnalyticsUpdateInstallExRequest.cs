/*
 * Holds the values of one analytics request as read-write properties. Each property sits over its
 * own private backing field, and there is no validation or other logic, so whatever a caller or
 * serializer assigns comes back unchanged. Until they are set, the strings are null, trial is
 * false and both version numbers are 0.
 */
using System.Xml.Serialization;

namespace QlmWebService.Model.SOAP
{
    public class AnalyticsUpdateInstallExRequest
    {
        /// <summary>
        /// These fields are private by default in C#, so code outside the class can reach them only
        /// through the public accessors below.
        /// </summary>
        string eInstallID_Field;
        string softwareVersion_Field;
        string osVersion_Field;
        string computerName_Field;
        string computerID_Field;
        string activationKey_Field;
        string computerKey_Field;
        /// <summary>
        /// trial is a value type, so a request that never sets it reports false, and a reader
        /// cannot tell that apart from an explicit false.
        /// </summary>
        bool trial_Field;
        string productName_Field;
        /// <summary>
        /// majorVersion and minorVersion default to 0, so an unset pair reads as version 0.0 rather
        /// than as no version at all.
        /// </summary>
        int majorVersion_Field;
        int minorVersion_Field;
        string customData1_Field;
        string customData2_Field;
        string customData3_Field;

        public string eInstallID
        {
            get { return this.eInstallID_Field; }
            set { this.eInstallID_Field = value; }
        }

        public string softwareVersion
        {
            get { return this.softwareVersion_Field; }
            set { this.softwareVersion_Field = value; }
        }

        public string osVersion
        {
            get { return this.osVersion_Field; }
            set { this.osVersion_Field = value; }
        }

        public string computerName
        {
            get { return this.computerName_Field; }
            set { this.computerName_Field = value; }
        }

        public string computerID
        {
            get { return this.computerID_Field; }
            set { this.computerID_Field = value; }
        }

        public string activationKey
        {
            get { return this.activationKey_Field; }
            set { this.activationKey_Field = value; }
        }

        public string computerKey
        {
            get { return this.computerKey_Field; }
            set { this.computerKey_Field = value; }
        }

        public bool trial
        {
            get { return this.trial_Field; }
            set { this.trial_Field = value; }
        }

        public string productName
        {
            get { return this.productName_Field; }
            set { this.productName_Field = value; }
        }

        public int majorVersion
        {
            get { return this.majorVersion_Field; }
            set { this.majorVersion_Field = value; }
        }

        public int minorVersion
        {
            get { return this.minorVersion_Field; }
            set { this.minorVersion_Field = value; }
        }

        /// <summary>
        /// The three customData strings are independent of each other and of the rest; none is
        /// required or checked here, and each stays null unless assigned.
        /// </summary>
        public string customData1
        {
            get { return this.customData1_Field; }
            set { this.customData1_Field = value; }
        }

        public string customData2
        {
            get { return this.customData2_Field; }
            set { this.customData2_Field = value; }
        }

        public string customData3
        {
            get { return this.customData3_Field; }
            set { this.customData3_Field = value; }
        }
    }
}
