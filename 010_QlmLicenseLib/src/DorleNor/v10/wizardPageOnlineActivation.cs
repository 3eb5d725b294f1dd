/*
 * Drives the email step of a license-activation wizard and reports to the owning wizard through
 * wizardParent. TryApplyEmail is the shared check behind the emailValid flag. The text-changed
 * handler, the Validating handler and the action button all run that check, but only while the
 * wizard allows online activation. The action button stores or clears the email before asking the
 * wizard to activate, then relabels the finish button. Load, VisibleChanged and PostInitialize all
 * end in RefreshPage, and PostInitialize first themes the icons once a parent wizard is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10;

[ToolboxItem(false)]
public partial class wizardPageOnlineActivation : QlmWizardPage, IDisposable
{
	/// <summary>
	/// Matches dot-separated local-part atoms, an @, then one or more dot-terminated domain labels
	/// and a final label.
	/// </summary>
	public const string MATCH_EMAIL_REGEXP = "[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";

	/// <summary>
	/// Result of the latest TryApplyEmail check; it is set to false whenever online activation is
	/// not allowed.
	/// </summary>
	private bool emailValid;

	private IContainer components;

	internal CodeTextBox emailTextBox;

	internal Label messageLabel;

	internal PictureBox helpIcon;

	internal QlmButton actionButton;

	internal Label descriptionLabel;

	internal QlmButton secondaryButton;

	internal PictureBox infoIcon;

	internal PictureBox headerIcon;

	internal Label linkLabel;

	internal Label titleLabel;

	private TableLayoutPanel tableLayoutPanel;

	/// <summary>
	/// Hands the layout panel to the base page as its card content.
	/// </summary>
	protected override Control CardContentControl => tableLayoutPanel;

	private string lastEmail = string.Empty;

	public wizardPageOnlineActivation()
	{
		InitializeComponent();
		linkLabel.Text = Properties.Resources.Office365AccountQuestion;
		secondaryButton.Text = Properties.Resources.NoOffice365Account;
		titleLabel.Text = Properties.Resources.OnlineActivationTitle;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	internal void OnPageShown(object sender, EventArgs e)
	{
	}

	internal void ClearEmailField(object sender, EventArgs e)
	{
		// Contains is case-sensitive, so only the exact-case prompt is cleared, while
		// TryApplyEmail rejects the prompt in any case.
		if (emailTextBox.Text.Contains("Enter your office"))
		{
			emailTextBox.Text = string.Empty;
		}
	}

	internal void OnEmailBoxValidated(object sender, EventArgs e)
	{
	}

	internal void ValidateEmailBox(object sender, CancelEventArgs e)
	{
		if (wizardParent.IsOnlineActivationAllowed)
		{
			emailValid = TryApplyEmail();
		}
		else
		{
			emailValid = false;
		}
	}

	internal void EmailBoxKeyDown(object sender, KeyEventArgs e)
	{
	}

	internal void EmailBoxKeyPress(object sender, KeyPressEventArgs e)
	{
	}

	internal void EmailBoxKeyUp(object sender, KeyEventArgs e)
	{
	}

	private void OnActionButtonClick(object sender, EventArgs e)
	{
		// The && skips TryApplyEmail, and with it ApplyEmail and the tick image, when online
		// activation is off.
		emailValid = wizardParent.IsOnlineActivationAllowed && TryApplyEmail();
		if (emailValid)
		{
			wizardParent.SetActivationEmail(emailTextBox.Text);
		}
		else
		{
			wizardParent.ClearActivationEmail();
		}
		wizardParent.HandleActivateClick(sender, e);
		// The follow-up UI runs only if activation left canGoBack set.
		if (wizardParent.canGoBack)
		{
			// The consent prompt appears only when consent is required and its status is anything
			// other than Published.
			if (wizardParent.PrivacyConsentRequired && wizardParent.PrivacyConsentStatus != QlmWizardControl.EPrivacyConsentStatus.Published)
			{
				wizardParent.ShowPrivacyConsent();
			}
			bool isLastPage = wizardParent.IsLastPage(this);
			wizardParent.UpdateFinishButton(this, isLastPage ? QlmWizardControl.FinishText : QlmWizardControl.NextText, true);
		}
	}

	public override void NextPage()
	{
		base.NextPage();
	}

	public override void SetFinishButton()
	{
		// If the wizard cannot go back, the button becomes Cancel. Otherwise the last page gets
		// Finish and any other page gets Next, and the label and action are always set together.
		if (!wizardParent.canGoBack)
		{
			wizardParent.UpdateFinishButton(this, QlmWizardControl.CancelText, true);
			SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Cancel);
		}
		else if (wizardParent.IsLastPage(this))
		{
			wizardParent.UpdateFinishButton(this, QlmWizardControl.FinishText, true);
			SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Finish);
		}
		else
		{
			wizardParent.UpdateFinishButton(this, QlmWizardControl.NextText, true);
			SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Next);
		}
	}

	private void OnPageLoad(object sender, EventArgs e)
	{
		RefreshPage();
	}

	public override void PositionControls()
	{
		actionButton.Anchor = AnchorStyles.Right;
	}

	private void OnSecondaryButtonClick(object sender, EventArgs e)
	{
		wizardParent.UseStandardEmail();
	}

	private void OnEmailTextChanged(object sender, EventArgs e)
	{
		if (wizardParent.IsOnlineActivationAllowed)
		{
			emailValid = TryApplyEmail();
		}
		else
		{
			emailValid = false;
		}
		// A valid entry clears the message, removes the info icon and shows the tick.
		if (emailValid)
		{
			messageLabel.Text = string.Empty;
			infoIcon.Image = null;
			helpIcon.Image = wizardParent.TickImage;
			return;
		}
		if (wizardParent.ValidateEmailOnChange)
		{
			lastEmail = emailTextBox.Text;
			string normalizedEmail = lastEmail.Trim();
			bool emailOk = false;
			string emailError = string.Empty;
			// canGoBack is cleared before the full address check, which can set it again.
			wizardParent.canGoBack = false;
			bool emailBlocked = false;
			wizardParent.CheckEmailAddress(normalizedEmail, true, true, true, ref emailOk, ref emailError, ref emailBlocked);
			// After an activation, the trimmed email is copied to the offline and deactivation
			// pages and the license info and computer key are refreshed.
			if (wizardParent.activated)
			{
				wizardParent.ResetActivationState();
				wizardParent.offlineActivationPage.emailTextBox.Text = normalizedEmail;
				wizardParent.deactivationPage.searchBox.Text = normalizedEmail;
				wizardParent.Email = normalizedEmail;
				wizardParent.UpdateLicenseInfo();
				wizardParent.offlineActivationPage.SecondaryTextBox.Text = wizardParent.ComputerKey;
			}
		}
	}

	private void OnPageVisibleChanged(object sender, EventArgs e)
	{
		RefreshPage();
	}

	public override void PostInitialize()
	{
		if (wizardParent != null)
		{
			descriptionLabel.Text = wizardParent.OnlineActivationMessage;
			helpIcon.Image = wizardParent.GetThemedImage(helpIcon.Image);
			headerIcon.Image = wizardParent.GetThemedImage(headerIcon.Image);
			infoIcon.Image = wizardParent.GetThemedImage(infoIcon.Image);
			wizardParent.ScaleButtonFont(actionButton, 1.2);
		}
		RefreshPage();
	}

	private void OnHelpIconClick(object sender, EventArgs e)
	{
		wizardParent.ShowHelp();
	}

	private void OnInfoIconClick(object sender, EventArgs e)
	{
		wizardParent.ShowHelp();
	}

	private bool TryApplyEmail()
	{
		bool result = false;
		// Only non-empty text that is not the prompt passes, and the format is not checked. For
		// example, " " passes and "ENTER YOUR OFFICE..." fails because of ToLower.
		if (emailTextBox.Text.Length > 0 && !emailTextBox.Text.ToLower().StartsWith("enter your office"))
		{
			result = true;
			wizardParent.ApplyEmail(wizardParent.Email, false);
			wizardParent.SetEmailStatusImage(wizardParent.TickImage, false);
		}
		return result;
	}

	/// <summary>
	/// Routes focus entry to ClearEmailField, Validating to ValidateEmailBox, TextChanged to
	/// OnEmailTextChanged, and Load and VisibleChanged to RefreshPage.
	/// </summary>
	private void InitializeComponent()
	{
		headerIcon = new PictureBox();
		linkLabel = new Label();
		emailTextBox = new CodeTextBox();
		secondaryButton = new QlmButton();
		helpIcon = new PictureBox();
		infoIcon = new PictureBox();
		messageLabel = new Label();
		actionButton = new QlmButton();
		descriptionLabel = new Label();
		titleLabel = new Label();
		tableLayoutPanel = new TableLayoutPanel();
		((ISupportInitialize)headerIcon).BeginInit();
		((ISupportInitialize)secondaryButton).BeginInit();
		((ISupportInitialize)helpIcon).BeginInit();
		((ISupportInitialize)infoIcon).BeginInit();
		((ISupportInitialize)actionButton).BeginInit();
		tableLayoutPanel.SuspendLayout();
		SuspendLayout();
		headerIcon.Enabled = false;
		headerIcon.Image = Properties.Resources.OnlineActivationHeader;
		headerIcon.Location = new Point(13, 12);
		headerIcon.Margin = new Padding(8, 12, 8, 8);
		headerIcon.MinimumSize = new Size(32, 32);
		headerIcon.Name = "pictureBoxHeader";
		headerIcon.Size = new Size(32, 32);
		headerIcon.SizeMode = PictureBoxSizeMode.StretchImage;
		headerIcon.TabIndex = 53;
		headerIcon.TabStop = false;
		linkLabel.AutoSize = true;
		tableLayoutPanel.SetColumnSpan(linkLabel, 3);
		linkLabel.Font = new Font("Tahoma", 12f);
		linkLabel.ForeColor = Color.Transparent;
		linkLabel.Location = new Point(8, 133);
		linkLabel.Name = "labelEmail";
		linkLabel.Size = new Size(214, 19);
		linkLabel.TabIndex = 2;
		linkLabel.Text = "Do you have an Office 365 user account?";
		emailTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		emailTextBox.BackColor = Color.Transparent;
		emailTextBox.BackColorFocused = SystemColors.HotTrack;
		emailTextBox.BorderColor = Color.Transparent;
		emailTextBox.BorderColorFocused = SystemColors.HotTrack;
		emailTextBox.BorderSize = 1;
		emailTextBox.ForeColor = SystemColors.WindowText;
		tableLayoutPanel.SetColumnSpan(emailTextBox, 4);
		emailTextBox.IsMultiline = false;
		emailTextBox.IsPassword = false;
		emailTextBox.Location = new Point(7, 154);
		emailTextBox.Mask = "";
		emailTextBox.Name = "tbEmailAddress";
		emailTextBox.ReadOnly = false;
		emailTextBox.Size = new Size(522, 32);
		emailTextBox.TabIndex = 3;
		emailTextBox.TextAlign = HorizontalAlignment.Left;
		emailTextBox.WatermarkColor = SystemColors.GrayText;
		emailTextBox.BorderStyle = BorderStyle.None;
		emailTextBox.TextBoxHeight = 32;
		emailTextBox.TextBoxSize = new Size(522, 32);
		emailTextBox.TextChanged += OnEmailTextChanged;
		emailTextBox.KeyDown += EmailBoxKeyDown;
		emailTextBox.KeyUp += EmailBoxKeyUp;
		emailTextBox.KeyPress += EmailBoxKeyPress;
		emailTextBox.Enter += ClearEmailField;
		emailTextBox.Validating += ValidateEmailBox;
		emailTextBox.Validated += OnEmailBoxValidated;
		secondaryButton.AllowFocus = false;
		secondaryButton.ActiveColor = SystemColors.Highlight;
		secondaryButton.AutoSize = true;
		secondaryButton.AutoValidate = AutoValidate.Disable;
		secondaryButton.BackColor = SystemColors.Highlight;
		secondaryButton.BackgroundImageLayout = ImageLayout.Stretch;
		secondaryButton.BorderColor = Color.Transparent;
		secondaryButton.BorderRadius = 25;
		secondaryButton.ButtonText = "";
		tableLayoutPanel.SetColumnSpan(secondaryButton, 2);
		secondaryButton.Cursor = Cursors.Hand;
		secondaryButton.DisabledColor = Color.Transparent;
		secondaryButton.FlatStyle = FlatStyle.Flat;
		secondaryButton.Font = new Font("Tahoma", 12f);
		secondaryButton.ForeColor = Color.White;
		secondaryButton.HoverColor = SystemColors.MenuHighlight;
		secondaryButton.HoverImage = null;
		secondaryButton.Icon = null;
		secondaryButton.IconActive = null;
		secondaryButton.IconHover = null;
		secondaryButton.IconLeftPadding = 0;
		secondaryButton.IconRightPadding = 0;
		secondaryButton.IconStretch = true;
		secondaryButton.ImageOpacity = 0d;
		secondaryButton.ImageVisible = true;
		secondaryButton.ImageZoom = 50d;
		secondaryButton.ImagePressed = null;
		secondaryButton.ImageAlign = ContentAlignment.MiddleLeft;
		secondaryButton.ImeMode = ImeMode.Off;
		secondaryButton.IsDefault = false;
		secondaryButton.Location = new Point(9, 194);
		secondaryButton.Margin = new Padding(4, 5, 4, 5);
		secondaryButton.MaximumSize = new Size(0, 31);
		secondaryButton.MinimumSize = new Size(109, 31);
		secondaryButton.Name = "linkButtonO365Account";
		secondaryButton.NormalColor = SystemColors.Highlight;
		secondaryButton.NormalBorderColor = SystemColors.HotTrack;
		secondaryButton.NormalForeColor = Color.White;
		secondaryButton.ShowFocusRectangle = false;
		secondaryButton.Size = new Size(124, 31);
		secondaryButton.SizeMode = PictureBoxSizeMode.Normal;
		secondaryButton.TabIndex = 4;
		secondaryButton.Text = "";
		secondaryButton.TextColor = Color.White;
		secondaryButton.TextFont = new Font("Tahoma", 12f);
		secondaryButton.TextImageRelation = TextImageRelation.ImageBeforeText;
		secondaryButton.UseVisualStyleBackColor = false;
		secondaryButton.VerticalOffset = 0;
		secondaryButton.Click += OnSecondaryButtonClick;
		helpIcon.Cursor = Cursors.Hand;
		helpIcon.Image = Properties.Resources.Help;
		helpIcon.Location = new Point(534, 162);
		helpIcon.Margin = new Padding(3, 10, 3, 3);
		helpIcon.MinimumSize = new Size(24, 24);
		helpIcon.Name = "pictureBoxEmailTick";
		helpIcon.Size = new Size(24, 24);
		helpIcon.SizeMode = PictureBoxSizeMode.StretchImage;
		helpIcon.TabIndex = 35;
		helpIcon.TabStop = false;
		helpIcon.Click += OnHelpIconClick;
		infoIcon.Cursor = Cursors.Hand;
		infoIcon.Image = Properties.Resources.Information;
		infoIcon.Location = new Point(5, 250);
		infoIcon.Margin = new Padding(0, 20, 0, 3);
		infoIcon.MinimumSize = new Size(45, 45);
		infoIcon.Name = "pictureBoxIcon";
		infoIcon.Size = new Size(48, 48);
		infoIcon.SizeMode = PictureBoxSizeMode.StretchImage;
		infoIcon.TabIndex = 34;
		infoIcon.TabStop = false;
		infoIcon.Click += OnInfoIconClick;
		messageLabel.AutoSize = true;
		tableLayoutPanel.SetColumnSpan(messageLabel, 3);
		messageLabel.Font = new Font("Tahoma", 12f);
		messageLabel.ForeColor = Color.Transparent;
		messageLabel.Location = new Point(60, 255);
		messageLabel.Margin = new Padding(3, 25, 3, 0);
		messageLabel.Name = "labelCaptionError";
		messageLabel.Size = new Size(0, 19);
		messageLabel.TabIndex = 6;
		actionButton.AllowFocus = false;
		actionButton.ActiveColor = SystemColors.Highlight;
		actionButton.AutoSize = true;
		actionButton.AutoValidate = AutoValidate.Disable;
		actionButton.BackColor = SystemColors.Highlight;
		actionButton.BackgroundImageLayout = ImageLayout.Stretch;
		actionButton.BorderColor = Color.Transparent;
		actionButton.BorderRadius = 25;
		actionButton.ButtonText = "";
		tableLayoutPanel.SetColumnSpan(actionButton, 2);
		actionButton.Cursor = Cursors.Hand;
		actionButton.DisabledColor = Color.Transparent;
		actionButton.FlatStyle = FlatStyle.Flat;
		actionButton.Font = new Font("Tahoma", 12f);
		actionButton.ForeColor = Color.White;
		actionButton.HoverColor = SystemColors.MenuHighlight;
		actionButton.HoverImage = null;
		actionButton.Icon = null;
		actionButton.IconActive = null;
		actionButton.IconHover = null;
		actionButton.IconLeftPadding = 0;
		actionButton.IconRightPadding = 0;
		actionButton.IconStretch = true;
		actionButton.ImageOpacity = 0d;
		actionButton.ImageVisible = true;
		actionButton.ImageZoom = 50d;
		actionButton.ImagePressed = null;
		actionButton.ImageAlign = ContentAlignment.MiddleLeft;
		actionButton.ImeMode = ImeMode.Off;
		actionButton.IsDefault = false;
		actionButton.Location = new Point(170, 194);
		actionButton.Margin = new Padding(4, 5, 4, 5);
		actionButton.MaximumSize = new Size(0, 31);
		actionButton.MinimumSize = new Size(109, 31);
		actionButton.Name = "linkLabel1";
		actionButton.NormalColor = SystemColors.Highlight;
		actionButton.NormalBorderColor = SystemColors.HotTrack;
		actionButton.NormalForeColor = Color.White;
		actionButton.ShowFocusRectangle = false;
		actionButton.Size = new Size(109, 31);
		actionButton.SizeMode = PictureBoxSizeMode.Normal;
		actionButton.TabIndex = 5;
		actionButton.Text = "";
		actionButton.TextColor = Color.White;
		actionButton.TextFont = new Font("Tahoma", 12f);
		actionButton.TextImageRelation = TextImageRelation.ImageBeforeText;
		actionButton.UseVisualStyleBackColor = false;
		actionButton.VerticalOffset = 0;
		actionButton.Click += OnActionButtonClick;
		descriptionLabel.AutoSize = true;
		tableLayoutPanel.SetColumnSpan(descriptionLabel, 5);
		descriptionLabel.Font = new Font("Tahoma", 12f);
		descriptionLabel.ForeColor = Color.Transparent;
		descriptionLabel.Location = new Point(8, 60);
		descriptionLabel.Margin = new Padding(3, 8, 3, 16);
		descriptionLabel.Name = "labelMain";
		descriptionLabel.Size = new Size(585, 57);
		descriptionLabel.TabIndex = 1;
		descriptionLabel.Text = "Activating QlmLicense... (This usually requires an activation code for offline licensing or an email address for activation.)";
		titleLabel.AutoSize = true;
		tableLayoutPanel.SetColumnSpan(titleLabel, 2);
		titleLabel.Font = new Font("Tahoma", 20f);
		titleLabel.ForeColor = Color.Transparent;
		titleLabel.Location = new Point(65, 8);
		titleLabel.Margin = new Padding(8, 8, 8, 8);
		titleLabel.Name = "labelHeader";
		titleLabel.Size = new Size(202, 33);
		titleLabel.TabIndex = 0;
		titleLabel.Text = "Online Activation";
		tableLayoutPanel.ColumnCount = 5;
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 52f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23.14005f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 53.27011f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23.58983f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 66f));
		tableLayoutPanel.Controls.Add(headerIcon, 0, 0);
		tableLayoutPanel.Controls.Add(messageLabel, 1, 5);
		tableLayoutPanel.Controls.Add(infoIcon, 0, 5);
		tableLayoutPanel.Controls.Add(secondaryButton, 0, 4);
		tableLayoutPanel.Controls.Add(emailTextBox, 0, 3);
		tableLayoutPanel.Controls.Add(actionButton, 2, 4);
		tableLayoutPanel.Controls.Add(helpIcon, 4, 3);
		tableLayoutPanel.Controls.Add(linkLabel, 0, 2);
		tableLayoutPanel.Controls.Add(titleLabel, 1, 0);
		tableLayoutPanel.Controls.Add(descriptionLabel, 0, 1);
		tableLayoutPanel.Dock = DockStyle.Fill;
		tableLayoutPanel.Location = new Point(0, 0);
		tableLayoutPanel.Name = "tableLayoutPanel1";
		tableLayoutPanel.Padding = new Padding(5, 0, 0, 0);
		tableLayoutPanel.RowCount = 6;
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 52f));
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.Size = new Size(598, 452);
		tableLayoutPanel.TabIndex = 54;
		AutoScaleDimensions = new SizeF(96f, 96f);
		AutoScaleMode = AutoScaleMode.Dpi;
		BackColor = Color.White;
		Controls.Add(tableLayoutPanel);
		Name = "wizardPageOnlineActivation";
		Margin = new Padding(24, 20, 24, 56);
		Size = new Size(598, 452);
		Load += OnPageLoad;
		VisibleChanged += OnPageVisibleChanged;
		((ISupportInitialize)headerIcon).EndInit();
		((ISupportInitialize)secondaryButton).EndInit();
		((ISupportInitialize)helpIcon).EndInit();
		((ISupportInitialize)infoIcon).EndInit();
		((ISupportInitialize)actionButton).EndInit();
		tableLayoutPanel.ResumeLayout(false);
		tableLayoutPanel.PerformLayout();
		ResumeLayout(false);
	}
}
