/*
 * Declares the close and activation events and the methods that raise them; nothing is raised when
 * no handler is attached.
 */
using System;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {

        public delegate void QlmCloseHandler();
        public event QlmCloseHandler QlmClose;
        public event QlmActivateHandler QlmActivate;
        public delegate void QlmActivateHandler(ELicenseStatus status, String message);

        public void OnQlmClose(object sender, EventArgs e)
        {
            if (QlmClose != null)
            {
                QlmClose();
            }
        }

        public void OnQlmActivate(object sender, EventArgs e)
        {
            if (QlmActivate != null)
            {
                // The message passed on is whatever lblHelpText shows at this moment; sender and e
                // are not forwarded.
                QlmActivate((ELicenseStatus)this.baseProps.license.Status, lblHelpText.Text);
            }
        }
    }
}
