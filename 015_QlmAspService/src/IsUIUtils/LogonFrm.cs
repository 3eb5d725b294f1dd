/*
 * Modal logon dialog that shows a caller-supplied message above user name and password boxes.
 * Pressing OK, or Enter through AcceptButton, copies both boxes into private fields and closes
 * with DialogResult.OK. Cancel, or Escape through CancelButton, closes with DialogResult.Cancel.
 * Callers read UserName and Password after the dialog closes, and both stay null unless OK was
 * pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IsControlPanel.Utilities;

namespace IsUIUtils
    {
    /**************************************************
     * 
     * LogonFrm
     * 
     **************************************************/
    public class LogonFrm : System.Windows.Forms.Form
        {
        //****************************************************
        // private members
        //****************************************************
        private string m_password;
        private string m_userName;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Label m_label3;
        private System.Windows.Forms.TextBox m_userName_txt;
        private System.Windows.Forms.Label m_passwordLbl;
        private System.Windows.Forms.Label m_userNameLbl;
        private System.Windows.Forms.TextBox m_password_txt;
        private System.ComponentModel.Container components = null;

        /*! 
         * constructor 
         */
        public LogonFrm(string strMsg)
            {
            InitializeComponent();
            // Set after InitializeComponent, which would otherwise overwrite it with its
            // placeholder text.
            m_label3.Text = strMsg;
            }

        /*! 
         * Clean up any resources being used.
         */
        protected override void Dispose( bool disposing )
            {
            if( disposing )
                {
                if (components != null) 
                    {
                    components.Dispose();
                    }
                }
            base.Dispose( disposing );
            }

        /*! 
         * Required method used for Designer support.
         */
        private void InitializeComponent()
            {
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_userName_txt = new System.Windows.Forms.TextBox();
            this.m_label3 = new System.Windows.Forms.Label();
            this.m_userNameLbl = new System.Windows.Forms.Label();
            this.m_passwordLbl = new System.Windows.Forms.Label();
            this.m_password_txt = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btnCancel.Location = new System.Drawing.Point(153, 136);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.TabIndex = 7;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnOK
            // 
            this.m_btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_btnOK.Location = new System.Drawing.Point(65, 136);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.TabIndex = 6;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_userName_txt
            // 
            this.m_userName_txt.Location = new System.Drawing.Point(88, 64);
            this.m_userName_txt.Name = "m_userName_txt";
            this.m_userName_txt.Size = new System.Drawing.Size(192, 20);
            this.m_userName_txt.TabIndex = 5;
            this.m_userName_txt.Text = "";
            // 
            // m_label3
            // 
            this.m_label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_label3.Location = new System.Drawing.Point(10, 16);
            this.m_label3.Name = "m_label3";
            this.m_label3.Size = new System.Drawing.Size(272, 32);
            this.m_label3.TabIndex = 4;
            this.m_label3.Text = "label3";
            // 
            // m_userNameLbl
            // 
            this.m_userNameLbl.Location = new System.Drawing.Point(8, 64);
            this.m_userNameLbl.Name = "m_userNameLbl";
            this.m_userNameLbl.Size = new System.Drawing.Size(72, 16);
            this.m_userNameLbl.TabIndex = 8;
            this.m_userNameLbl.Text = "User Name:";
            // 
            // m_passwordLbl
            // 
            this.m_passwordLbl.Location = new System.Drawing.Point(8, 96);
            this.m_passwordLbl.Name = "m_passwordLbl";
            this.m_passwordLbl.Size = new System.Drawing.Size(72, 16);
            this.m_passwordLbl.TabIndex = 10;
            this.m_passwordLbl.Text = "Password:";
            // 
            // m_password_txt
            // 
            this.m_password_txt.Location = new System.Drawing.Point(88, 96);
            this.m_password_txt.Name = "m_password_txt";
            this.m_password_txt.PasswordChar = '*';
            this.m_password_txt.Size = new System.Drawing.Size(192, 20);
            this.m_password_txt.TabIndex = 9;
            this.m_password_txt.Text = "";
            // 
            // LogonFrm
            // 
            this.AcceptButton = this.m_btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 168);
            this.Controls.Add(this.m_passwordLbl);
            this.Controls.Add(this.m_password_txt);
            this.Controls.Add(this.m_userNameLbl);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_userName_txt);
            this.Controls.Add(this.m_label3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogonFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Remote User Logon";
            this.ResumeLayout(false);
            }
        /****************************************************************
         *  private methods
         ****************************************************************/
        private void m_btnOK_Click(object sender, System.EventArgs e)
            {
            // Values are copied here so the properties still return them after the form has
            // closed.
            m_password = m_password_txt.Text;
            m_userName = m_userName_txt.Text;
            DialogResult = DialogResult.OK;
            Close();
            }
        private void m_btnCancel_Click(object sender, System.EventArgs e)
            {
            // The Cancel button already carries DialogResult.Cancel, so this sets the same result.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
            }

        //****************************************************
        // properties
        //****************************************************
        public string Password
            {
            // Null if the dialog closed without OK being pressed.
            get { return m_password; }
            }
        public string UserName
            {
            get { return m_userName; }
            }
        }
    }
