/*
 * Collects customer, company-address and order details in a modal dialog, submits them as an order
 * through QlmLicense.AddUser, and if ParseResults accepts that reply, activates the license for
 * this machine. Show must be used to open the form: it stores the web service URL, license,
 * computer id and userData1 in fields that buttonOk_Click reads later, then blocks until the
 * dialog closes and hands back serverResponse. Once validation passes, the OK handler always
 * closes with DialogResult.OK, even after an exception. The returned bool therefore only says the
 * user got past validation, and the response text carries the actual outcome.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace QlmLicenseLib
{
    /// <summary>
    /// 客户信息编辑窗体
    /// </summary>
    public partial class CustomerInformationFrm : Form
    {
        #region Fields

        private QlmLicense license;
        private string webServiceUrl = string.Empty;
        private string computerId = string.Empty;
        private string userData1 = string.Empty;
        /// <summary>
        /// Last server reply, or an exception message. AddUser writes it, ActivateLicenseForUser
        /// may overwrite it, and Show reads it after the dialog closes.
        /// </summary>
        private string serverResponse = string.Empty;

        #endregion

        #region Constructors

        public CustomerInformationFrm()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 显示窗口返回DialogReuslt。
        /// </summary>
        public bool Show(QlmLicense license, string webServiceUrl, string computerID, string userData1, Control parentWindow, out string response)
        {
            this.webServiceUrl = webServiceUrl;
            this.license = license;
            this.userData1 = userData1;
            this.computerId = computerID;

            // OK comes only from buttonOk_Click. buttonCancel, Escape via CancelButton, or closing
            // the window give Cancel, and response then holds whatever serverResponse already
            // contained.
            DialogResult result = this.ShowDialog(parentWindow);
            response = this.serverResponse;

            return (result == System.Windows.Forms.DialogResult.OK);
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Checks the license-key box, then the key e-mail box, stopping at the first empty one.
        /// Passing a check clears that box's error icon with an empty string. Whitespace-only text
        /// counts as filled.
        /// </summary>
        private bool IsValidated()
        {
            if (String.IsNullOrEmpty(this.maskedTextBoxLicenseKey.Text))
            {
                this.errorProvider.SetError(this.maskedTextBoxLicenseKey, "授权码不能为空。");
                return false;
            }
            else
            {
                this.errorProvider.SetError(this.maskedTextBoxLicenseKey, "");
            }

            if (String.IsNullOrEmpty(this.textBoxKeyEmail.Text))
            {
                this.errorProvider.SetError(this.textBoxKeyEmail, "接收Key文件的电子邮箱地址不能为空。");
                return false;
            }
            else
            {
                this.errorProvider.SetError(this.textBoxKeyEmail, "");
            }

            return true;
        }

        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            ILicenseInfo info;
            string message;

            try
            {
                //验证所填信息是否完整
                if (!IsValidated())
                {
                    // Returning without setting DialogResult keeps the dialog open so the user can
                    // correct the field.
                    return;
                }

                //提交购买订单
                this.license.AddUser(
                    this.webServiceUrl,
                    this.textBoxOrderName.Text,
                    this.maskedTextBoxLicenseKey.Text,
                    this.maskedTextBoxCompany.Text,
                    this.maskedTextBoxTitle.Text,
                    this.maskedTextBoxPhone.Text,
                    this.textBoxOrderPhone.Text,
                    this.textBoxCompanyName.Text,
                    this.textBoxDetails.Text,
                    this.textBoxAddress.Text,
                    this.textBoxCity.Text,
                    this.textBoxState.Text,
                    this.textBoxPostalCode.Text,
                    string.Empty,
                    string.Empty,
                    this.checkBoxOption.Checked,
                    out this.serverResponse);

                // ParseResults fills info and message by ref, but only its bool decides whether
                // activation runs.
                info = new LicenseInfo();
                message = string.Empty;
                if (this.license.ParseResults(this.serverResponse, ref info, ref message))
                {
                    // The activation's reply overwrites the order reply that
                    // was just parsed.
                    this.license.ActivateLicenseForUser(
                        this.webServiceUrl,
                        DorleNor.QlmUtility.StripFormattingCharacters(this.maskedTextBoxLicenseKey.Text),
                        this.textBoxKeyEmail.Text,
                        this.computerId,
                        Environment.MachineName,
                        this.license.Version,
                        this.userData1,
                        string.Empty,
                        out this.serverResponse);
                }
            }
            catch (Exception exception)
            {
                // The exception text takes the place of a server reply, so the caller sees it
                // through Show's response.
                this.serverResponse = exception.Message;
            }
            // Reached after success, after a rejected order and after an exception alike.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
        }

        private void maskedTextBoxLicenseKey_Enter(object sender, System.EventArgs e)
        {
        }

        private void CustomerInformationFrm_Load(object sender, System.EventArgs e)
        {
            // Shows the key box's error icon as soon as the form appears if the box is empty,
            // before any click.
            if (String.IsNullOrEmpty(this.maskedTextBoxLicenseKey.Text))
            {
                this.errorProvider.SetError(this.maskedTextBoxLicenseKey, StringResources.GetString(95693));
                return;
            }
            this.errorProvider.SetError(this.maskedTextBoxLicenseKey, "");
        }

        private void textBoxOrderName_TextChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Container components are disposed only on an explicit Dispose, not from a finalizer.
            // The base Form then releases its own controls.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
