// Written for part 010: the dialog the wizard opens to deactivate by hand when the licence server cannot be reached
// (010 QlmWizardControl.Deactivation.cs, 012 QlmWizardControl.OfflineActivation.cs); no file of the code base holds it. It shows the computer
// ID and the deactivation code to enter on the customer site's page, and opens that page. Plainest form.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public class QlmDeactivationVerificationFrm : wizardPopupForm
    {
        private readonly string webPageUrl;
        private readonly bool openWebPage;
        private Panel headerPanel;
        private Panel bodyPanel;
        private Panel footerPanel;
        private Label titleLabel;
        private Label helpLabel;
        internal TextBox computerIdBox;
        internal TextBox deactivationCodeBox;
        internal LinkLabel webPageLink;
        private Button closeButton;

        /// <param name="openWebPage">true: the web page is opened as the dialog shows.</param>
        public QlmDeactivationVerificationFrm(string webPageUrl, string computerID, string deactivationCode, bool openWebPage)
        {
            this.webPageUrl = webPageUrl;
            this.openWebPage = openWebPage;
            InitializeComponent();
            computerIdBox.Text = computerID;
            deactivationCodeBox.Text = deactivationCode;
            webPageLink.Text = webPageUrl;
            webPageLink.Enabled = !string.IsNullOrEmpty(webPageUrl);
            InitControls(headerPanel, null, footerPanel, bodyPanel, titleLabel);
        }

        private void InitializeComponent()
        {
            headerPanel = new Panel { Dock = DockStyle.Top, Height = 40 };
            titleLabel = new Label { Text = "Deactivation", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Tahoma", 12f) };
            headerPanel.Controls.Add(titleLabel);
            footerPanel = new Panel { Dock = DockStyle.Bottom, Height = 44 };
            closeButton = new Button { Text = "Close", Size = new Size(90, 28), Location = new Point(340, 8), DialogResult = DialogResult.OK };
            footerPanel.Controls.Add(closeButton);
            bodyPanel = new Panel { Dock = DockStyle.Fill };
            helpLabel = new Label { Location = new Point(10, 10), Size = new Size(420, 48), Text = "Open the web page below and enter the computer ID and the deactivation code to deactivate this licence." };
            computerIdBox = new TextBox { Location = new Point(10, 62), Size = new Size(420, 22), ReadOnly = true };
            deactivationCodeBox = new TextBox { Location = new Point(10, 92), Size = new Size(420, 60), ReadOnly = true, Multiline = true };
            webPageLink = new LinkLabel { Location = new Point(10, 160), Size = new Size(420, 20) };
            webPageLink.LinkClicked += (s, e) => OpenWebPage();
            bodyPanel.Controls.AddRange(new Control[] { helpLabel, computerIdBox, deactivationCodeBox, webPageLink });
            Controls.Add(bodyPanel);
            Controls.Add(footerPanel);
            Controls.Add(headerPanel);
            AcceptButton = closeButton;
            ClientSize = new Size(440, 270);
            StartPosition = FormStartPosition.CenterParent;
            Name = "QlmDeactivationVerificationFrm";
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (openWebPage) OpenWebPage();
        }

        private void OpenWebPage()
        {
            if (string.IsNullOrEmpty(webPageUrl)) return;
            try
            {
                Process.Start(webPageUrl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
