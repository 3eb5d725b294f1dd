/*
 * Reads the stored activation and computer keys into fields and copies a non-empty activation key
 * into the text box. An empty one leaves the box untouched.
 */
using System;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {

        public virtual void LoadData(object sender, System.EventArgs e)
        {
            this.activationKey = string.Empty;
            this.computerKey = string.Empty;
            this.baseProps.license.GetActivationKey(ref this.activationKey, ref this.computerKey);
            if (this.activationKey.Length > 0)
            {
                txtActivationKey.Text = this.activationKey;
            }
        }

    }
}
