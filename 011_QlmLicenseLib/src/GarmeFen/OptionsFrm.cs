/*
 * Modal options dialog that edits the web service URL, the queries XML file path, the
 * communication encryption key and the database engine. The constructor stores the values it is
 * given, and the Load handler copies them into the controls. The public properties read the
 * controls directly, so a caller reads them after ShowDialog returns and before the form is
 * disposed. The OK and Cancel handlers set DialogResult so the caller can tell whether to apply
 * the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;

namespace GarmeFen
{
    public partial class OptionsFrm : Form
    {
        private QlmUIUtils.QlmDataConnection _dataConnection;
        private const string _stThisFormName = "OptionsFrm";
        private string _displayQueriesXmlFile = string.Empty;
        private string _queriesXmlFile = string.Empty;
        private string _webServiceUrl = string.Empty;
        private string _communicationEncryptionKey = string.Empty;
        private string _dbEngine = "SQL Server";

        public OptionsFrm(QlmUIUtils.QlmDataConnection dataConnection, string queriesXmlFile, string webServiceUrl, string communicationEncryptionKey, string dbEngine)
        {
            _dataConnection = dataConnection;
            _queriesXmlFile = queriesXmlFile;
            // An empty path skips this step and leaves _displayQueriesXmlFile empty.
            if (queriesXmlFile.Length > 0)
            {
                try
                {
                    // The looked-up file name is placed in the same directory as the queries file.
                    // Any exception from the path calls is swallowed, so a bad path only leaves
                    // _displayQueriesXmlFile empty.
                    _displayQueriesXmlFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(queriesXmlFile), StringTable.Lookup(32636));
                }
                catch
                {
                }
            }

            _webServiceUrl = webServiceUrl;
            _communicationEncryptionKey = communicationEncryptionKey;
            _dbEngine = dbEngine;
            // This runs after the fields are set, but the controls are only filled from the fields
            // in OptionsFrm_Load.
            InitializeComponent();
        }

        private void OptionsFrm_Load(object sender, EventArgs e)
        {
            this.txtQueriesXmlFile.Text = _queriesXmlFile;
            this.txtWebService.Text = _webServiceUrl;
            this.txtEncryptionKey.Text = _communicationEncryptionKey;
            // FindStringExact returns -1 when no item matches, for example an engine name that is
            // not in the list. The combo then has no selection, and DbEngine returns an empty
            // string.
            int i = this.cmbDatabase.FindStringExact(_dbEngine);
            if (i != -1)
            {
                this.cmbDatabase.SelectedIndex = i;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDlg.ShowDialog(this) == DialogResult.OK)
            {
                this.txtQueriesXmlFile.Text = openFileDlg.FileName;
            }
        }

        public string QueriesXmlFile
        {
            get { return this.txtQueriesXmlFile.Text; }
        }


        public string WebServiceUrl
        {
            get { return this.txtWebService.Text; }
        }

        public string DbEngine
        {
            // SelectedItem is null when nothing is selected, and Convert.ToString turns null into
            // an empty string rather than throwing.
            get { return Convert.ToString(this.cmbDatabase.SelectedItem); }
        }

        public string CommunicationEncryptionKey
        {
            get { return this.txtEncryptionKey.Text; }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult tells a ShowDialog caller that the edits were cancelled. The
            // property getters still return whatever is in the controls.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The key and engine are not copied here; callers read them through the
            // CommunicationEncryptionKey and DbEngine properties.
            _queriesXmlFile = this.txtQueriesXmlFile.Text;
            _webServiceUrl = this.txtWebService.Text;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void chkNoEncryption_CheckedChanged(object sender, EventArgs e)
        {
            // '\0' as PasswordChar means no masking character. UseSystemPasswordChar must also be
            // cleared, because while it is true it overrides PasswordChar.
            char c = '\0';
            if (chkNoEncryption.Checked)
            {
                txtEncryptionKey.UseSystemPasswordChar = false;
                txtEncryptionKey.PasswordChar = c;
            }
            else
            {
                // Unchecking turns system masking back on, so the key is hidden again.
                txtEncryptionKey.UseSystemPasswordChar = true;
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer;
            // components owns toolTip1.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsFrm));
            this.colAction = new System.Windows.Forms.ColumnHeader();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.pnlConnection = new DevExpress.XtraEditors.PanelControl();
            this.labConnection = new System.Windows.Forms.Label();
            this.txtWebService = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtQueriesXmlFile = new System.Windows.Forms.TextBox();
            this.pnlAutoUpdate = new DevExpress.XtraEditors.PanelControl();
            this.labAutoUpdateInstruction = new System.Windows.Forms.Label();
            this.tabOther = new System.Windows.Forms.TabPage();
            this.chkNoEncryption = new System.Windows.Forms.CheckBox();
            this.txtEncryptionKey = new System.Windows.Forms.TextBox();
            this.labEncryption = new System.Windows.Forms.Label();
            this.pnlEncryption = new DevExpress.XtraEditors.PanelControl();
            this.labUseThis = new System.Windows.Forms.Label();
            this.labDatabase = new System.Windows.Forms.Label();
            this.cmbDatabase = new System.Windows.Forms.ComboBox();
            this.pnlWindowsService = new DevExpress.XtraEditors.PanelControl();
            this.labOptions = new System.Windows.Forms.Label();
            this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.pnlConnection.SuspendLayout();
            this.pnlAutoUpdate.SuspendLayout();
            this.tabOther.SuspendLayout();
            this.pnlEncryption.SuspendLayout();
            this.pnlWindowsService.SuspendLayout();
            this.SuspendLayout();
            this.btnOk.Location = new System.Drawing.Point(268, 413);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = StringTable.Lookup(19964);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(349, 413);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = StringTable.Lookup(19568);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabOther);
            this.tabControl.Location = new System.Drawing.Point(5, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(423, 402);
            this.tabControl.TabIndex = 9;
            this.tabGeneral.Controls.Add(this.pnlConnection);
            this.tabGeneral.Controls.Add(this.txtWebService);
            this.tabGeneral.Controls.Add(this.btnBrowse);
            this.tabGeneral.Controls.Add(this.txtQueriesXmlFile);
            this.tabGeneral.Controls.Add(this.pnlAutoUpdate);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(415, 376);
            this.tabGeneral.TabIndex = 1;
            this.tabGeneral.Text = StringTable.Lookup(29881);
            this.pnlConnection.Controls.Add(this.labConnection);
            this.pnlConnection.Location = new System.Drawing.Point(3, 15);
            this.pnlConnection.Name = "pnlConnection";
            this.pnlConnection.Padding = new System.Windows.Forms.Padding(6);
            this.pnlConnection.Size = new System.Drawing.Size(409, 26);
            this.pnlConnection.TabIndex = 10;
            this.labConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.labConnection.Location = new System.Drawing.Point(6, 6);
            this.labConnection.Name = "labConnection";
            this.labConnection.Size = new System.Drawing.Size(397, 14);
            this.labConnection.TabIndex = 6;
            this.labConnection.Text = StringTable.Lookup(30402);
            this.labConnection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtWebService.Location = new System.Drawing.Point(10, 46);
            this.txtWebService.Name = "txtWebService";
            this.txtWebService.Size = new System.Drawing.Size(353, 20);
            this.txtWebService.TabIndex = 13;
            this.btnBrowse.Location = new System.Drawing.Point(370, 105);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(39, 23);
            this.btnBrowse.TabIndex = 11;
            this.btnBrowse.Text = StringTable.Lookup(30009);
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.txtQueriesXmlFile.Location = new System.Drawing.Point(10, 109);
            this.txtQueriesXmlFile.Name = "txtQueriesXmlFile";
            this.txtQueriesXmlFile.Size = new System.Drawing.Size(353, 20);
            this.txtQueriesXmlFile.TabIndex = 10;
            this.pnlAutoUpdate.Controls.Add(this.labAutoUpdateInstruction);
            this.pnlAutoUpdate.Location = new System.Drawing.Point(3, 77);
            this.pnlAutoUpdate.Name = "pnlAutoUpdate";
            this.pnlAutoUpdate.Padding = new System.Windows.Forms.Padding(6);
            this.pnlAutoUpdate.Size = new System.Drawing.Size(409, 26);
            this.pnlAutoUpdate.TabIndex = 9;
            this.labAutoUpdateInstruction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labAutoUpdateInstruction.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.labAutoUpdateInstruction.Location = new System.Drawing.Point(6, 6);
            this.labAutoUpdateInstruction.Name = "labAutoUpdateInstruction";
            this.labAutoUpdateInstruction.Size = new System.Drawing.Size(397, 14);
            this.labAutoUpdateInstruction.TabIndex = 6;
            this.labAutoUpdateInstruction.Text = StringTable.Lookup(19798);
            this.labAutoUpdateInstruction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tabOther.Controls.Add(this.chkNoEncryption);
            this.tabOther.Controls.Add(this.txtEncryptionKey);
            this.tabOther.Controls.Add(this.labEncryption);
            this.tabOther.Controls.Add(this.pnlEncryption);
            this.tabOther.Controls.Add(this.labDatabase);
            this.tabOther.Controls.Add(this.cmbDatabase);
            this.tabOther.Controls.Add(this.pnlWindowsService);
            this.tabOther.Location = new System.Drawing.Point(4, 22);
            this.tabOther.Name = "tabOther";
            this.tabOther.Padding = new System.Windows.Forms.Padding(3);
            this.tabOther.Size = new System.Drawing.Size(415, 376);
            this.tabOther.TabIndex = 2;
            this.tabOther.Text = StringTable.Lookup(19428);
            this.chkNoEncryption.AutoSize = true;
            this.chkNoEncryption.Location = new System.Drawing.Point(344, 161);
            this.chkNoEncryption.Name = "chkNoEncryption";
            this.chkNoEncryption.Size = new System.Drawing.Size(65, 17);
            this.chkNoEncryption.TabIndex = 18;
            this.chkNoEncryption.Text = StringTable.Lookup(19013);
            this.chkNoEncryption.CheckedChanged += new System.EventHandler(this.chkNoEncryption_CheckedChanged);
            this.txtEncryptionKey.Location = new System.Drawing.Point(172, 158);
            this.txtEncryptionKey.Name = "txtEncryptionKey";
            this.txtEncryptionKey.Size = new System.Drawing.Size(162, 20);
            this.txtEncryptionKey.TabIndex = 16;
            this.txtEncryptionKey.UseSystemPasswordChar = true;
            this.labEncryption.AutoSize = true;
            this.labEncryption.Location = new System.Drawing.Point(12, 161);
            this.labEncryption.Name = "labEncryption";
            this.labEncryption.Size = new System.Drawing.Size(156, 13);
            this.labEncryption.TabIndex = 15;
            this.labEncryption.Text = StringTable.Lookup(26992);
            this.pnlEncryption.Controls.Add(this.labUseThis);
            this.pnlEncryption.Location = new System.Drawing.Point(3, 84);
            this.pnlEncryption.Name = "pnlEncryption";
            this.pnlEncryption.Padding = new System.Windows.Forms.Padding(6);
            this.pnlEncryption.Size = new System.Drawing.Size(409, 68);
            this.pnlEncryption.TabIndex = 14;
            this.labUseThis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labUseThis.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.labUseThis.Location = new System.Drawing.Point(6, 6);
            this.labUseThis.Name = "labUseThis";
            this.labUseThis.Size = new System.Drawing.Size(397, 56);
            this.labUseThis.TabIndex = 6;
            this.labUseThis.Text = StringTable.Lookup(30698);
            this.labUseThis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labDatabase.AutoSize = true;
            this.labDatabase.Location = new System.Drawing.Point(12, 49);
            this.labDatabase.Name = "labDatabase";
            this.labDatabase.Size = new System.Drawing.Size(92, 13);
            this.labDatabase.TabIndex = 13;
            this.labDatabase.Text = StringTable.Lookup(20656);
            this.cmbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDatabase.FormattingEnabled = true;
            this.cmbDatabase.Items.AddRange(new object[] {StringTable.Lookup(25428), StringTable.Lookup(25384), StringTable.Lookup(20723)});
            this.cmbDatabase.Location = new System.Drawing.Point(119, 46);
            this.cmbDatabase.Name = "cmbDatabase";
            this.cmbDatabase.Size = new System.Drawing.Size(181, 21);
            this.cmbDatabase.TabIndex = 12;
            this.pnlWindowsService.Controls.Add(this.labOptions);
            this.pnlWindowsService.Location = new System.Drawing.Point(3, 10);
            this.pnlWindowsService.Name = "pnlWindowsService";
            this.pnlWindowsService.Padding = new System.Windows.Forms.Padding(6);
            this.pnlWindowsService.Size = new System.Drawing.Size(409, 26);
            this.pnlWindowsService.TabIndex = 11;
            this.labOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.labOptions.Location = new System.Drawing.Point(6, 6);
            this.labOptions.Name = "labOptions";
            this.labOptions.Size = new System.Drawing.Size(397, 14);
            this.labOptions.TabIndex = 6;
            this.labOptions.Text = StringTable.Lookup(29463);
            this.labOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.openFileDlg.FileName = StringTable.Lookup(29658);
            this.openFileDlg.Filter = StringTable.Lookup(29590);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 440);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "OptionsFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.Lookup(30366);
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OptionsFrm_Load);
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.pnlConnection.ResumeLayout(false);
            this.pnlAutoUpdate.ResumeLayout(false);
            this.tabOther.ResumeLayout(false);
            this.tabOther.PerformLayout();
            this.pnlEncryption.ResumeLayout(false);
            this.pnlWindowsService.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The container the designer passes to toolTip1; Dispose releases it together with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ColumnHeader colAction;

        private System.Windows.Forms.Button btnOk;

        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.TabControl tabControl;

        private System.Windows.Forms.TabPage tabGeneral;

        private System.Windows.Forms.Button btnBrowse;

        private System.Windows.Forms.TextBox txtQueriesXmlFile;

        private DevExpress.XtraEditors.PanelControl pnlAutoUpdate;

        private System.Windows.Forms.Label labAutoUpdateInstruction;

        private System.Windows.Forms.OpenFileDialog openFileDlg;

        private System.Windows.Forms.TextBox txtWebService;

        private DevExpress.XtraEditors.PanelControl pnlConnection;

        private System.Windows.Forms.Label labDatabase;

        private System.Windows.Forms.Label labConnection;

        /// <summary>
        /// A DropDownList style means only the three looked-up items can be chosen, so DbEngine
        /// returns one of them or an empty string.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbDatabase;

        private DevExpress.XtraEditors.PanelControl pnlWindowsService;

        private System.Windows.Forms.Label labOptions;

        private System.Windows.Forms.Label labUseThis;

        private System.Windows.Forms.TabPage tabOther;

        private System.Windows.Forms.Label labEncryption;

        private System.Windows.Forms.CheckBox chkNoEncryption;

        private System.Windows.Forms.TextBox txtEncryptionKey;

        private DevExpress.XtraEditors.PanelControl pnlEncryption;

        private System.Windows.Forms.ToolTip toolTip1;
    }
}
