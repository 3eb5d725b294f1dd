/*
 * Carries the activation status and error message for a floating-license violation event; the
 * constructor sets both, and the properties can change them. The fixed Guid and ComVisible
 * attribute expose the class to COM clients through IQlmFloatingLicenseViolationEventArgs.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QlmLicenseLib {
    [DesignTimeVisible(false), ToolboxItem(false), Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311"),
 ComVisible(true)]
    public class QlmFloatingLicenseViolationEventArgs : System.EventArgs, IQlmFloatingLicenseViolationEventArgs {

        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage) {
            m_status = _status;

            m_errorMessage = errorMessage;
        }

        QlmActivationStatus m_status;
        public QlmActivationStatus Status {
            get { return m_status; }
            set { m_status = value; }
        }

        string m_errorMessage = string.Empty;
        public string ErrorMessage {
            get { return m_errorMessage; }
            set { m_errorMessage = value; }
        }

    }
}
