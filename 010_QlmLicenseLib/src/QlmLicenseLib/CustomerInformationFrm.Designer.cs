namespace QlmLicenseLib
{
    partial class CustomerInformationFrm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomerInformationFrm));
            this.labelOption = new System.Windows.Forms.Label();
            this.checkBoxOption = new System.Windows.Forms.CheckBox();
            this.groupBoxContact = new System.Windows.Forms.GroupBox();
            this.maskedTextBoxTitle = new System.Windows.Forms.MaskedTextBox();
            this.labelCompany = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelPhone = new System.Windows.Forms.Label();
            this.maskedTextBoxPhone = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxCompany = new System.Windows.Forms.MaskedTextBox();
            this.groupBoxAddress = new System.Windows.Forms.GroupBox();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.textBoxCompanyName = new System.Windows.Forms.TextBox();
            this.labelDetails = new System.Windows.Forms.Label();
            this.labelState = new System.Windows.Forms.Label();
            this.textBoxDetails = new System.Windows.Forms.TextBox();
            this.textBoxPostalCode = new System.Windows.Forms.TextBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.labelPostalCode = new System.Windows.Forms.Label();
            this.labelCity = new System.Windows.Forms.Label();
            this.textBoxCity = new System.Windows.Forms.TextBox();
            this.textBoxState = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.maskedTextBoxLicenseKey = new System.Windows.Forms.MaskedTextBox();
            this.textBoxOrderPhone = new System.Windows.Forms.TextBox();
            this.labelOrderPhone = new System.Windows.Forms.Label();
            this.labelLicenseKey = new System.Windows.Forms.Label();
            this.textBoxOrderName = new System.Windows.Forms.TextBox();
            this.labelOrderName = new System.Windows.Forms.Label();
            this.panelMain = new System.Windows.Forms.Panel();
            this.groupBoxOrder = new System.Windows.Forms.GroupBox();
            this.groupBoxAddressCopy = new System.Windows.Forms.GroupBox();
            this.labelCopyCompanyName = new System.Windows.Forms.Label();
            this.labelCopyDetails = new System.Windows.Forms.Label();
            this.labelCopyState = new System.Windows.Forms.Label();
            this.labelCopyAddress = new System.Windows.Forms.Label();
            this.labelCopyPostalCode = new System.Windows.Forms.Label();
            this.labelCopyCity = new System.Windows.Forms.Label();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.pictureBoxHeader = new System.Windows.Forms.PictureBox();
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelKeyEmail = new System.Windows.Forms.Label();
            this.textBoxKeyEmail = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider();
            this.groupBoxContact.SuspendLayout();
            this.groupBoxAddress.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.groupBoxOrder.SuspendLayout();
            this.groupBoxAddressCopy.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // labelOption
            // 
            this.labelOption.AutoSize = true;
            this.labelOption.Location = new System.Drawing.Point(7, 103);
            this.labelOption.Name = "label1";
            this.labelOption.Size = new System.Drawing.Size(48, 13);
            this.labelOption.TabIndex = 6;
            this.labelOption.Text = "客户名称：";
            // 
            // checkBoxOption
            // 
            this.checkBoxOption.AutoSize = true;
            this.checkBoxOption.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxOption.Location = new System.Drawing.Point(70, 104);
            this.checkBoxOption.Name = "checkBox1";
            this.checkBoxOption.Size = new System.Drawing.Size(15, 14);
            this.checkBoxOption.TabIndex = 7;
            this.checkBoxOption.UseVisualStyleBackColor = true;
            // 
            // groupBoxContact
            // 
            this.groupBoxContact.Controls.Add(this.maskedTextBoxTitle);
            this.groupBoxContact.Controls.Add(this.labelCompany);
            this.groupBoxContact.Controls.Add(this.labelTitle);
            this.groupBoxContact.Controls.Add(this.labelPhone);
            this.groupBoxContact.Controls.Add(this.maskedTextBoxPhone);
            this.groupBoxContact.Controls.Add(this.maskedTextBoxCompany);
            this.groupBoxContact.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxContact.Location = new System.Drawing.Point(12, 151);
            this.groupBoxContact.Name = "groupBox1";
            this.groupBoxContact.Size = new System.Drawing.Size(269, 107);
            this.groupBoxContact.TabIndex = 1;
            this.groupBoxContact.TabStop = false;
            this.groupBoxContact.Text = "客户信息";
            // 
            // maskedTextBoxTitle
            // 
            this.maskedTextBoxTitle.Location = new System.Drawing.Point(70, 48);
            this.maskedTextBoxTitle.Name = "maskedTextBox1";
            this.maskedTextBoxTitle.Size = new System.Drawing.Size(176, 20);
            this.maskedTextBoxTitle.TabIndex = 3;
            // 
            // labelCompany
            // 
            this.labelCompany.AutoSize = true;
            this.labelCompany.Location = new System.Drawing.Point(7, 26);
            this.labelCompany.Name = "label1";
            this.labelCompany.Size = new System.Drawing.Size(41, 13);
            this.labelCompany.TabIndex = 0;
            this.labelCompany.Text = "公司：";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(7, 52);
            this.labelTitle.Name = "label2";
            this.labelTitle.Size = new System.Drawing.Size(27, 13);
            this.labelTitle.TabIndex = 2;
            this.labelTitle.Text = "职位：";
            // 
            // labelPhone
            // 
            this.labelPhone.AutoSize = true;
            this.labelPhone.Location = new System.Drawing.Point(7, 78);
            this.labelPhone.Name = "label3";
            this.labelPhone.Size = new System.Drawing.Size(41, 13);
            this.labelPhone.TabIndex = 4;
            this.labelPhone.Text = "电话：";
            // 
            // maskedTextBoxPhone
            // 
            this.maskedTextBoxPhone.Location = new System.Drawing.Point(70, 75);
            this.maskedTextBoxPhone.Name = "maskedTextBox2";
            this.maskedTextBoxPhone.Size = new System.Drawing.Size(176, 20);
            this.maskedTextBoxPhone.TabIndex = 5;
            // 
            // maskedTextBoxCompany
            // 
            this.maskedTextBoxCompany.Location = new System.Drawing.Point(70, 22);
            this.maskedTextBoxCompany.Name = "maskedTextBox3";
            this.maskedTextBoxCompany.Size = new System.Drawing.Size(176, 20);
            this.maskedTextBoxCompany.TabIndex = 1;
            // 
            // groupBoxAddress
            // 
            this.groupBoxAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBoxAddress.Controls.Add(this.textBoxAddress);
            this.groupBoxAddress.Controls.Add(this.labelCompanyName);
            this.groupBoxAddress.Controls.Add(this.textBoxCompanyName);
            this.groupBoxAddress.Controls.Add(this.labelDetails);
            this.groupBoxAddress.Controls.Add(this.labelState);
            this.groupBoxAddress.Controls.Add(this.textBoxDetails);
            this.groupBoxAddress.Controls.Add(this.textBoxPostalCode);
            this.groupBoxAddress.Controls.Add(this.labelAddress);
            this.groupBoxAddress.Controls.Add(this.labelPostalCode);
            this.groupBoxAddress.Controls.Add(this.labelCity);
            this.groupBoxAddress.Controls.Add(this.textBoxCity);
            this.groupBoxAddress.Controls.Add(this.textBoxState);
            this.groupBoxAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxAddress.Location = new System.Drawing.Point(287, 12);
            this.groupBoxAddress.Name = "groupBox2";
            this.groupBoxAddress.Size = new System.Drawing.Size(313, 200);
            this.groupBoxAddress.TabIndex = 2;
            this.groupBoxAddress.TabStop = false;
            this.groupBoxAddress.Text = "公司地址";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Location = new System.Drawing.Point(72, 73);
            this.textBoxAddress.Name = "maskedTextBox4";
            this.textBoxAddress.Size = new System.Drawing.Size(234, 20);
            this.textBoxAddress.TabIndex = 5;
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.AutoSize = true;
            this.labelCompanyName.Location = new System.Drawing.Point(9, 25);
            this.labelCompanyName.Name = "label1";
            this.labelCompanyName.Size = new System.Drawing.Size(57, 13);
            this.labelCompanyName.TabIndex = 0;
            this.labelCompanyName.Text = "公司名称：";
            // 
            // textBoxCompanyName
            // 
            this.textBoxCompanyName.BackColor = InputColors.GetBackColor();
            this.textBoxCompanyName.Location = new System.Drawing.Point(72, 21);
            this.textBoxCompanyName.Name = "maskedTextBox5";
            this.textBoxCompanyName.Size = new System.Drawing.Size(234, 20);
            this.textBoxCompanyName.TabIndex = 1;
            // 
            // labelDetails
            // 
            this.labelDetails.AutoSize = true;
            this.labelDetails.Location = new System.Drawing.Point(9, 51);
            this.labelDetails.Name = "label6";
            this.labelDetails.Size = new System.Drawing.Size(57, 13);
            this.labelDetails.TabIndex = 2;
            this.labelDetails.Text = StringResources.GetString(95145);
            // 
            // labelState
            // 
            this.labelState.AutoSize = true;
            this.labelState.Location = new System.Drawing.Point(9, 155);
            this.labelState.Name = "label5";
            this.labelState.Size = new System.Drawing.Size(53, 13);
            this.labelState.TabIndex = 10;
            this.labelState.Text = "州/省/市：";
            // 
            // textBoxDetails
            // 
            this.textBoxDetails.Location = new System.Drawing.Point(72, 47);
            this.textBoxDetails.Name = "maskedTextBox9";
            this.textBoxDetails.Size = new System.Drawing.Size(234, 20);
            this.textBoxDetails.TabIndex = 3;
            // 
            // textBoxPostalCode
            // 
            this.textBoxPostalCode.Location = new System.Drawing.Point(72, 125);
            this.textBoxPostalCode.Name = "maskedTextBox6";
            this.textBoxPostalCode.Size = new System.Drawing.Size(234, 20);
            this.textBoxPostalCode.TabIndex = 9;
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(9, 77);
            this.labelAddress.Name = "label2";
            this.labelAddress.Size = new System.Drawing.Size(27, 13);
            this.labelAddress.TabIndex = 4;
            this.labelAddress.Text = "地址：";
            // 
            // labelPostalCode
            // 
            this.labelPostalCode.AutoSize = true;
            this.labelPostalCode.Location = new System.Drawing.Point(9, 129);
            this.labelPostalCode.Name = "label3";
            this.labelPostalCode.Size = new System.Drawing.Size(46, 13);
            this.labelPostalCode.TabIndex = 8;
            this.labelPostalCode.Text = "邮政编码：";
            // 
            // labelCity
            // 
            this.labelCity.AutoSize = true;
            this.labelCity.Location = new System.Drawing.Point(9, 103);
            this.labelCity.Name = "label4";
            this.labelCity.Size = new System.Drawing.Size(35, 13);
            this.labelCity.TabIndex = 6;
            this.labelCity.Text = "城市：";
            // 
            // textBoxCity
            // 
            this.textBoxCity.Location = new System.Drawing.Point(72, 99);
            this.textBoxCity.Name = "maskedTextBox7";
            this.textBoxCity.Size = new System.Drawing.Size(234, 20);
            this.textBoxCity.TabIndex = 7;
            // 
            // textBoxState
            // 
            this.textBoxState.Location = new System.Drawing.Point(72, 151);
            this.textBoxState.Name = "maskedTextBox8";
            this.textBoxState.Size = new System.Drawing.Size(234, 20);
            this.textBoxState.TabIndex = 11;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(323, 388);
            this.buttonCancel.Name = "button1";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonOk.Location = new System.Drawing.Point(226, 388);
            this.buttonOk.Name = "button2";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = "确定";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // maskedTextBoxLicenseKey
            // 
            this.maskedTextBoxLicenseKey.Location = new System.Drawing.Point(70, 76);
            this.maskedTextBoxLicenseKey.Name = "maskedTextBox10";
            this.maskedTextBoxLicenseKey.Size = new System.Drawing.Size(176, 20);
            this.maskedTextBoxLicenseKey.TabIndex = 5;
            this.maskedTextBoxLicenseKey.Enter += new System.EventHandler(this.maskedTextBoxLicenseKey_Enter);
            // 
            // textBoxOrderPhone
            // 
            this.textBoxOrderPhone.Location = new System.Drawing.Point(70, 49);
            this.textBoxOrderPhone.Name = "textBox1";
            this.textBoxOrderPhone.Size = new System.Drawing.Size(176, 20);
            this.textBoxOrderPhone.TabIndex = 3;
            // 
            // labelOrderPhone
            // 
            this.labelOrderPhone.AutoSize = true;
            this.labelOrderPhone.Location = new System.Drawing.Point(7, 53);
            this.labelOrderPhone.Name = "label1";
            this.labelOrderPhone.Size = new System.Drawing.Size(54, 13);
            this.labelOrderPhone.TabIndex = 2;
            this.labelOrderPhone.Text = "移动电话：";
            // 
            // labelLicenseKey
            // 
            this.labelLicenseKey.AutoSize = true;
            this.labelLicenseKey.Location = new System.Drawing.Point(7, 79);
            this.labelLicenseKey.Name = "label2";
            this.labelLicenseKey.Size = new System.Drawing.Size(35, 13);
            this.labelLicenseKey.TabIndex = 4;
            this.labelLicenseKey.Text = "传真：";
            // 
            // textBoxOrderName
            // 
            this.textBoxOrderName.Location = new System.Drawing.Point(70, 19);
            this.textBoxOrderName.Name = "textBox1";
            this.textBoxOrderName.Size = new System.Drawing.Size(176, 20);
            this.textBoxOrderName.TabIndex = 1;
            this.textBoxOrderName.TextChanged += new System.EventHandler(this.textBoxOrderName_TextChanged);
            // 
            // labelOrderName
            // 
            this.labelOrderName.AutoSize = true;
            this.labelOrderName.Location = new System.Drawing.Point(7, 23);
            this.labelOrderName.Name = "label1";
            this.labelOrderName.Size = new System.Drawing.Size(57, 13);
            this.labelOrderName.TabIndex = 0;
            this.labelOrderName.Text = "Email：";
            // 
            // panelMain
            // 
            this.panelMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelMain.Controls.Add(this.groupBoxOrder);
            this.panelMain.Controls.Add(this.groupBoxContact);
            this.panelMain.Controls.Add(this.groupBoxAddress);
            this.panelMain.Controls.Add(this.groupBoxAddressCopy);
            this.panelMain.Location = new System.Drawing.Point(8, 108);
            this.panelMain.Name = StringResources.GetString(101660);
            this.panelMain.Size = new System.Drawing.Size(612, 272);
            this.panelMain.TabIndex = 3;
            // 
            // groupBoxOrder
            // 
            this.groupBoxOrder.Controls.Add(this.textBoxOrderName);
            this.groupBoxOrder.Controls.Add(this.labelOrderName);
            this.groupBoxOrder.Controls.Add(this.maskedTextBoxLicenseKey);
            this.groupBoxOrder.Controls.Add(this.labelOption);
            this.groupBoxOrder.Controls.Add(this.textBoxOrderPhone);
            this.groupBoxOrder.Controls.Add(this.labelOrderPhone);
            this.groupBoxOrder.Controls.Add(this.checkBoxOption);
            this.groupBoxOrder.Controls.Add(this.labelLicenseKey);
            this.groupBoxOrder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxOrder.Location = new System.Drawing.Point(12, 12);
            this.groupBoxOrder.Name = StringResources.GetString(102855);
            this.groupBoxOrder.Size = new System.Drawing.Size(269, 133);
            this.groupBoxOrder.TabIndex = 0;
            this.groupBoxOrder.TabStop = false;
            this.groupBoxOrder.Text = StringResources.GetString(101748);
            // 
            // groupBoxAddressCopy
            // 
            this.groupBoxAddressCopy.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBoxAddressCopy.Controls.Add(this.labelCopyCompanyName);
            this.groupBoxAddressCopy.Controls.Add(this.labelCopyDetails);
            this.groupBoxAddressCopy.Controls.Add(this.labelCopyState);
            this.groupBoxAddressCopy.Controls.Add(this.labelCopyAddress);
            this.groupBoxAddressCopy.Controls.Add(this.labelCopyPostalCode);
            this.groupBoxAddressCopy.Controls.Add(this.labelCopyCity);
            this.groupBoxAddressCopy.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxAddressCopy.Location = new System.Drawing.Point(287, 12);
            this.groupBoxAddressCopy.Name = StringResources.GetString(93107);
            this.groupBoxAddressCopy.Size = new System.Drawing.Size(313, 200);
            this.groupBoxAddressCopy.TabIndex = 2;
            this.groupBoxAddressCopy.TabStop = false;
            this.groupBoxAddressCopy.Text = "公司地址";
            // 
            // labelCopyCompanyName
            // 
            this.labelCopyCompanyName.AutoSize = true;
            this.labelCopyCompanyName.Location = new System.Drawing.Point(9, 25);
            this.labelCopyCompanyName.Name = StringResources.GetString(93091);
            this.labelCopyCompanyName.Size = new System.Drawing.Size(57, 13);
            this.labelCopyCompanyName.TabIndex = 0;
            this.labelCopyCompanyName.Text = "公司名称：";
            // 
            // labelCopyDetails
            // 
            this.labelCopyDetails.AutoSize = true;
            this.labelCopyDetails.Location = new System.Drawing.Point(9, 51);
            this.labelCopyDetails.Name = StringResources.GetString(93013);
            this.labelCopyDetails.Size = new System.Drawing.Size(57, 13);
            this.labelCopyDetails.TabIndex = 2;
            this.labelCopyDetails.Text = StringResources.GetString(95145);
            // 
            // labelCopyState
            // 
            this.labelCopyState.AutoSize = true;
            this.labelCopyState.Location = new System.Drawing.Point(9, 155);
            this.labelCopyState.Name = StringResources.GetString(95141);
            this.labelCopyState.Size = new System.Drawing.Size(53, 13);
            this.labelCopyState.TabIndex = 10;
            this.labelCopyState.Text = "州/省/市：";
            // 
            // labelCopyAddress
            // 
            this.labelCopyAddress.AutoSize = true;
            this.labelCopyAddress.Location = new System.Drawing.Point(9, 77);
            this.labelCopyAddress.Name = StringResources.GetString(93515);
            this.labelCopyAddress.Size = new System.Drawing.Size(27, 13);
            this.labelCopyAddress.TabIndex = 4;
            this.labelCopyAddress.Text = "地址：";
            // 
            // labelCopyPostalCode
            // 
            this.labelCopyPostalCode.AutoSize = true;
            this.labelCopyPostalCode.Location = new System.Drawing.Point(9, 129);
            this.labelCopyPostalCode.Name = StringResources.GetString(101083);
            this.labelCopyPostalCode.Size = new System.Drawing.Size(46, 13);
            this.labelCopyPostalCode.TabIndex = 8;
            this.labelCopyPostalCode.Text = "邮政编码：";
            // 
            // labelCopyCity
            // 
            this.labelCopyCity.AutoSize = true;
            this.labelCopyCity.Location = new System.Drawing.Point(9, 103);
            this.labelCopyCity.Name = StringResources.GetString(99883);
            this.labelCopyCity.Size = new System.Drawing.Size(35, 13);
            this.labelCopyCity.TabIndex = 6;
            this.labelCopyCity.Text = "城市：";
            // 
            // panelHeader
            // 
            this.panelHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelHeader.BackColor = HeaderColors.GetBackColor();
            this.panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHeader.Controls.Add(this.pictureBoxHeader);
            this.panelHeader.Controls.Add(this.labelHeader);
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = StringResources.GetString(104017);
            this.panelHeader.Size = new System.Drawing.Size(625, 65);
            this.panelHeader.TabIndex = 0;
            // 
            // pictureBoxHeader
            // 
            this.pictureBoxHeader.InitialImage = null;
            this.pictureBoxHeader.Image = HeaderImages.GetCustomerImage();
            this.pictureBoxHeader.Location = new System.Drawing.Point(11, 12);
            this.pictureBoxHeader.Name = "pictureBox1";
            this.pictureBoxHeader.Size = new System.Drawing.Size(45, 33);
            this.pictureBoxHeader.TabIndex = 9;
            this.pictureBoxHeader.TabStop = false;
            // 
            // labelHeader
            // 
            this.labelHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelHeader.Font = new System.Drawing.Font("宋体", 8F, System.Drawing.FontStyle.Bold);
            this.labelHeader.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelHeader.Location = new System.Drawing.Point(60, 7);
            this.labelHeader.Name = StringResources.GetString(102863);
            this.labelHeader.Size = new System.Drawing.Size(524, 52);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = StringResources.GetString(93054);
            this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelKeyEmail
            // 
            this.labelKeyEmail.AutoSize = true;
            this.labelKeyEmail.Location = new System.Drawing.Point(22, 80);
            this.labelKeyEmail.Name = StringResources.GetString(92945);
            this.labelKeyEmail.Size = new System.Drawing.Size(78, 13);
            this.labelKeyEmail.TabIndex = 1;
            this.labelKeyEmail.Text = StringResources.GetString(92964);
            // 
            // textBoxKeyEmail
            // 
            this.textBoxKeyEmail.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxKeyEmail.Location = new System.Drawing.Point(126, 77);
            this.textBoxKeyEmail.Name = StringResources.GetString(90315);
            this.textBoxKeyEmail.Size = new System.Drawing.Size(475, 20);
            this.textBoxKeyEmail.TabIndex = 2;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CustomerInformationFrm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = FormColors.GetBackColor();
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(624, 414);
            this.Controls.Add(this.labelKeyEmail);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.textBoxKeyEmail);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(1024, 450);
            this.MinimumSize = new System.Drawing.Size(300, 450);
            this.Name = "CustomerInformationFrm";
            this.Text = "自定义购买表单";
            this.Load += new System.EventHandler(this.CustomerInformationFrm_Load);
            this.groupBoxContact.ResumeLayout(false);
            this.groupBoxContact.PerformLayout();
            this.groupBoxAddress.ResumeLayout(false);
            this.groupBoxAddress.PerformLayout();
            this.panelMain.ResumeLayout(false);
            this.groupBoxOrder.ResumeLayout(false);
            this.groupBoxOrder.PerformLayout();
            this.groupBoxAddressCopy.ResumeLayout(false);
            this.groupBoxAddressCopy.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelOption;
        private System.Windows.Forms.CheckBox checkBoxOption;
        private System.Windows.Forms.GroupBox groupBoxContact;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxTitle;
        private System.Windows.Forms.Label labelCompany;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelPhone;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPhone;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxCompany;
        private System.Windows.Forms.GroupBox groupBoxAddress;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label labelCompanyName;
        private System.Windows.Forms.TextBox textBoxCompanyName;
        private System.Windows.Forms.TextBox textBoxState;
        private System.Windows.Forms.Label labelDetails;
        private System.Windows.Forms.Label labelState;
        private System.Windows.Forms.TextBox textBoxDetails;
        private System.Windows.Forms.TextBox textBoxPostalCode;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.Label labelPostalCode;
        private System.Windows.Forms.Label labelCity;
        private System.Windows.Forms.TextBox textBoxCity;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxLicenseKey;
        private System.Windows.Forms.TextBox textBoxOrderPhone;
        private System.Windows.Forms.Label labelOrderPhone;
        private System.Windows.Forms.Label labelLicenseKey;
        private System.Windows.Forms.TextBox textBoxOrderName;
        private System.Windows.Forms.Label labelOrderName;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.PictureBox pictureBoxHeader;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelKeyEmail;
        private System.Windows.Forms.TextBox textBoxKeyEmail;
        private System.Windows.Forms.GroupBox groupBoxOrder;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox groupBoxAddressCopy;
        private System.Windows.Forms.Label labelCopyCompanyName;
        private System.Windows.Forms.Label labelCopyDetails;
        private System.Windows.Forms.Label labelCopyState;
        private System.Windows.Forms.Label labelCopyAddress;
        private System.Windows.Forms.Label labelCopyPostalCode;
        private System.Windows.Forms.Label labelCopyCity;

        #endregion
    }
}
