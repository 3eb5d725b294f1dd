/*
 * Shows a borderless WinForms window that checks whether a licensing web service can be reached,
 * using one shared QlmLicense instance. The constructor sets two check boxes from that instance.
 * The START button writes the URL text and check-box states back into it, pings the service and,
 * only if the ping succeeds, reads stored license keys and asks for license info. Each response is
 * appended to a log box and a success or failure image is shown. The proxy dialog stores its
 * choices in protected fields and on the same license object, so they apply to the next test run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using QlmLicenseLib;

namespace CyreRen
{
	public class NetworkTester : Form
	{
		[DllImport("user32.dll")]
		private static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		/// <summary>
		/// Used with HTCAPTION so that Windows treats a press on the title panel as a press on a
		/// caption bar and moves the window.
		/// </summary>
		private const int WM_NCLBUTTONDOWN = 161;

		private const int HTCAPTION = 2;

		private IContainer components;

		/// <summary>
		/// Kept for the form's whole lifetime, so settings made by the constructor, the proxy
		/// dialog or a test run carry over to later runs.
		/// </summary>
		private QlmLicense license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);

		/// <summary>
		/// The last values accepted in the proxy dialog, passed back as its starting values the
		/// next time it opens; the port starts at 80.
		/// </summary>
		protected bool proxyEnabled;

		protected string proxyUser = string.Empty;

		protected string proxyDomain = string.Empty;

		protected string proxyHost = string.Empty;

		protected SecureString proxyPwd = new SecureString();

		protected int proxyPort = 80;

		private Panel titlePanel;

		private Button minimizeButton;

		private Label captionLabel;

		private Button closeButton;

		private Panel sidePanel;

		private PictureBox logoPictureBox;

		private Label footerLabel;

		private Panel bottomPanel;

		private Button exitButton;

		internal Button testButton;

		internal TextBox hostTextBox;

		private Label hostLabel;

		internal Button browseButton;

		internal Label instructionLabel;

		internal PictureBox resultPictureBox;

		private OpenFileDialog openFileDialog;

		private Label localAddressLabel;

		private CheckBox localAddressCheckBox;

		internal Button connectButton;

		private Label ignoreProxyLabel;

		private CheckBox ignoreProxyCheckBox;

		private TextBox resultTextBox;

		public NetworkTester()
		{
			this.InitializeComponent();
			// The log stays hidden until a test run finishes.
			this.resultTextBox.Visible = false;
			this.localAddressCheckBox.Checked = this.license.UseLocalAddress;
			this.ignoreProxyCheckBox.Checked = this.license.IgnoreSystemProxy;
		}

		private void TitlePanel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The form has no border and so no system title bar. Releasing mouse capture
				// before sending the caption press lets Windows start a normal window drag.
				ReleaseCapture();
				SendMessage(this.Handle, 161, 2, 0);
			}
		}

		private void MinimizeButton_Click(object sender, EventArgs e)
		{
			base.WindowState = FormWindowState.Minimized;
		}

		private void TestButton_Click(object sender, EventArgs e)
		{
			string response = string.Empty;
			DateTime serverDate = default;
			string computerKey = null;
			string activationKey = null;
			string licenseKey = null;
			ILicenseInfo info = null;
			// Clears the previous run's log and image, so a run that throws early leaves no image.
			this.resultTextBox.Text = "";
			this.resultTextBox.Visible = false;
			this.resultPictureBox.Image = null;
			// Numbers each appended response: 0 for the ping, then 1 for the license-info reply.
			int step = 0;
			try
			{
				// The UI state is copied into the license object first so that the ping uses the
				// current URL, local-address and proxy choices.
				this.license.DefaultWebServiceUrl = this.hostTextBox.Text;
				this.license.UseLocalAddress = this.localAddressCheckBox.Checked;
				this.license.IgnoreSystemProxy = this.ignoreProxyCheckBox.Checked;
				response = string.Empty;
				this.resultTextBox.Text = this.resultTextBox.Text + string.Format(StringTable.Resolve(36337), this.license.DefaultWebServiceUrl);
				this.resultTextBox.Text = this.resultTextBox.Text + string.Format(StringTable.Resolve(37317), this.license.UseProxyServer);
				if (this.license.Ping(string.Empty, out response, out serverDate))
				{
					this.resultTextBox.Text = this.resultTextBox.Text + string.Format(StringTable.Resolve(36886), step, response);
					step++;
					// The success image is replaced by the failure image if the license-info
					// lookup below returns false.
					this.resultPictureBox.Image = Properties.Resources.Success;
					// The return value is not checked. Whatever licenseKey holds afterwards,
					// including null, is passed on to GetLicenseInfo.
					this.license.GetLicenseKeys(string.Empty, this.license.ProductID, this.license.ProductName, this.license.MajorVersion, ref computerKey, ref activationKey, ref licenseKey);
					info = new LicenseInfo();
					response = string.Empty;
					if (this.license.GetLicenseInfo(licenseKey, ref info, ref response))
					{
						this.resultTextBox.Text = this.resultTextBox.Text + string.Format(StringTable.Resolve(36886), step, response);
						step++;
					}
					else
					{
						this.resultTextBox.Text = this.resultTextBox.Text + string.Format(StringTable.Resolve(36886), step, response);
						step++;
						this.resultPictureBox.Image = Properties.Resources.Failure;
					}
				}
				else
				{
					this.resultTextBox.Text = this.resultTextBox.Text + string.Format(StringTable.Resolve(36886), step, response);
					step++;
					this.resultPictureBox.Image = Properties.Resources.Failure;
				}
			}
			catch (Exception ex)
			{
				// The message is appended without a step number, and the image keeps whatever was
				// last set.
				this.resultTextBox.Text = this.resultTextBox.Text + ex.Message;
			}
			finally
			{
				// Runs on every path, so the log is shown even after an exception.
				this.resultTextBox.Visible = true;
			}
		}

		private void BrowseButton_Click(object sender, EventArgs e)
		{
			if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The chosen file path becomes the text that the next test run uses as the web
				// service URL.
				this.hostTextBox.Text = this.openFileDialog.FileName;
			}
		}

		private void ExitButton_Click(object sender, EventArgs e)
		{
			// Ends the whole process at once instead of closing the form.
			Environment.Exit(0);
		}

		private void ConnectButton_Click(object sender, EventArgs e)
		{
			this.ShowProxySettings();
		}

		private void ShowProxySettings()
		{
			using DorleNor.v10.QlmProxySettingsFrm2 qlmProxySettingsFrm = new DorleNor.v10.QlmProxySettingsFrm2(this.proxyEnabled, this.proxyUser, this.proxyDomain, this.proxyPwd, this.proxyHost, this.proxyPort);
			// Cancelling leaves both the stored fields and the license object unchanged.
			if (qlmProxySettingsFrm.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			this.proxyEnabled = qlmProxySettingsFrm.ProxyEnabled;
			this.proxyUser = qlmProxySettingsFrm.ProxyUser;
			this.proxyDomain = qlmProxySettingsFrm.ProxyDomain;
			this.proxyPwd = qlmProxySettingsFrm.ProxyPwd;
			this.proxyHost = qlmProxySettingsFrm.ProxyHost;
			this.proxyPort = qlmProxySettingsFrm.ProxyPort;
			if (this.proxyEnabled)
			{
				this.license.ProxyUser = qlmProxySettingsFrm.ProxyUser;
				this.license.ProxyDomain = qlmProxySettingsFrm.ProxyDomain;
				// NetworkCredential turns the SecureString into the plain string that the license
				// property takes.
				this.license.ProxyPassword = new NetworkCredential(string.Empty, qlmProxySettingsFrm.ProxyPwd).Password;
				this.license.UseProxyServer = true;
			}
			else
			{
				this.license.ProxyUser = string.Empty;
				this.license.ProxyDomain = string.Empty;
				this.license.ProxyPassword = string.Empty;
				this.license.UseProxyServer = false;
			}
			// A non-empty host sets UseProxyServer to true even when the dialog disabled the
			// proxy, so a host and port override the flag set above.
			if (!string.IsNullOrEmpty(this.proxyHost))
			{
				this.license.ProxyHost = this.proxyHost;
				this.license.ProxyPort = this.proxyPort;
				this.license.UseProxyServer = true;
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			Environment.Exit(0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds every control with layout suspended and resumes it at the end. The title and
		/// bottom panels dock top and bottom, the side panel docks left, and the other controls sit
		/// at fixed coordinates.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(NetworkTester));
			this.titlePanel = new Panel();
			this.minimizeButton = new Button();
			this.captionLabel = new Label();
			this.closeButton = new Button();
			this.sidePanel = new Panel();
			this.logoPictureBox = new PictureBox();
			this.footerLabel = new Label();
			this.bottomPanel = new Panel();
			this.exitButton = new Button();
			this.testButton = new Button();
			this.hostTextBox = new TextBox();
			this.hostLabel = new Label();
			this.browseButton = new Button();
			this.instructionLabel = new Label();
			this.resultPictureBox = new PictureBox();
			this.localAddressCheckBox = new CheckBox();
			this.localAddressLabel = new Label();
			this.connectButton = new Button();
			this.ignoreProxyLabel = new Label();
			this.ignoreProxyCheckBox = new CheckBox();
			this.resultTextBox = new TextBox();
			this.openFileDialog = new OpenFileDialog();
			this.titlePanel.SuspendLayout();
			this.sidePanel.SuspendLayout();
			((ISupportInitialize)this.logoPictureBox).BeginInit();
			this.bottomPanel.SuspendLayout();
			((ISupportInitialize)this.resultPictureBox).BeginInit();
			base.SuspendLayout();
			this.titlePanel.BackColor = Color.Black;
			this.titlePanel.Controls.Add(this.minimizeButton);
			this.titlePanel.Controls.Add(this.captionLabel);
			this.titlePanel.Controls.Add(this.closeButton);
			this.titlePanel.Dock = DockStyle.Top;
			this.titlePanel.Location = new Point(0, 0);
			this.titlePanel.Margin = new Padding(5, 6, 5, 6);
			this.titlePanel.Name = "pnlTitle";
			this.titlePanel.Size = new Size(1080, 73);
			this.titlePanel.TabIndex = 11;
			this.titlePanel.MouseDown += this.TitlePanel_MouseDown;
			this.minimizeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.minimizeButton.BackColor = Color.Black;
			this.minimizeButton.FlatAppearance.BorderSize = 0;
			this.minimizeButton.FlatStyle = FlatStyle.Flat;
			this.minimizeButton.Font = new Font(StringTable.Resolve(43213), 12f);
			this.minimizeButton.ForeColor = Color.White;
			this.minimizeButton.Location = new Point(978, 6);
			this.minimizeButton.Margin = new Padding(5, 6, 5, 6);
			this.minimizeButton.Name = "btnMinimize";
			this.minimizeButton.Size = new Size(43, 52);
			this.minimizeButton.TabIndex = 22;
			this.minimizeButton.TabStop = false;
			this.minimizeButton.Text = StringTable.Resolve(41932);
			this.minimizeButton.UseVisualStyleBackColor = false;
			this.minimizeButton.Click += this.MinimizeButton_Click;
			this.captionLabel.AutoSize = true;
			this.captionLabel.Font = new Font("Microsoft Sans Serif", 12f);
			this.captionLabel.ForeColor = Color.White;
			this.captionLabel.Location = new Point(5, 13);
			this.captionLabel.Margin = new Padding(5, 0, 5, 0);
			this.captionLabel.Name = "lblCaption";
			this.captionLabel.Size = new Size(436, 29);
			this.captionLabel.TabIndex = 21;
			this.captionLabel.Text = "caption";
			this.captionLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.closeButton.BackColor = Color.Black;
			this.closeButton.FlatAppearance.BorderSize = 0;
			this.closeButton.FlatStyle = FlatStyle.Flat;
			this.closeButton.Font = new Font(StringTable.Resolve(43213), 12f);
			this.closeButton.ForeColor = Color.White;
			this.closeButton.Location = new Point(1032, 6);
			this.closeButton.Margin = new Padding(5, 6, 5, 6);
			this.closeButton.Name = "btnClose";
			this.closeButton.Size = new Size(43, 52);
			this.closeButton.TabIndex = 6;
			this.closeButton.TabStop = false;
			this.closeButton.Text = StringTable.Resolve(56564);
			this.closeButton.UseVisualStyleBackColor = false;
			this.closeButton.Click += this.CloseButton_Click;
			this.sidePanel.BackColor = Color.SteelBlue;
			this.sidePanel.Controls.Add(this.logoPictureBox);
			this.sidePanel.Controls.Add(this.footerLabel);
			this.sidePanel.Dock = DockStyle.Left;
			this.sidePanel.Location = new Point(0, 73);
			this.sidePanel.Margin = new Padding(5, 6, 5, 6);
			this.sidePanel.Name = StringTable.Resolve(47988);
			this.sidePanel.Size = new Size(170, 1000);
			this.sidePanel.TabIndex = 23;
			this.logoPictureBox.Enabled = false;
			this.logoPictureBox.Image = (Image)componentResourceManager.GetObject("pictureBox1.Image");
			this.logoPictureBox.Location = new Point(5, 814);
			this.logoPictureBox.Margin = new Padding(5, 6, 5, 6);
			this.logoPictureBox.Name = "pictureBox1";
			this.logoPictureBox.Size = new Size(150, 115);
			this.logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.logoPictureBox.TabIndex = 1;
			this.logoPictureBox.TabStop = false;
			this.footerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.footerLabel.Font = new Font("Microsoft Sans Serif", 9f);
			this.footerLabel.ForeColor = Color.Gainsboro;
			this.footerLabel.Location = new Point(8, 938);
			this.footerLabel.Margin = new Padding(5, 0, 5, 0);
			this.footerLabel.Name = "label8";
			this.footerLabel.Size = new Size(147, 35);
			this.footerLabel.TabIndex = 24;
			this.footerLabel.Text = "Example Software - Example Software Network Tester";
			this.footerLabel.TextAlign = ContentAlignment.MiddleCenter;
			this.bottomPanel.BackColor = Color.Black;
			this.bottomPanel.Controls.Add(this.exitButton);
			this.bottomPanel.Dock = DockStyle.Bottom;
			this.bottomPanel.Location = new Point(170, 1000);
			this.bottomPanel.Margin = new Padding(5, 6, 5, 6);
			this.bottomPanel.Name = "pnlAX";
			this.bottomPanel.Size = new Size(910, 73);
			this.bottomPanel.TabIndex = 24;
			this.exitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.exitButton.BackColor = Color.Gray;
			this.exitButton.Cursor = Cursors.Hand;
			this.exitButton.FlatAppearance.BorderSize = 0;
			this.exitButton.FlatStyle = FlatStyle.Flat;
			this.exitButton.Font = new Font("Microsoft Sans Serif", 11f);
			this.exitButton.ForeColor = Color.White;
			this.exitButton.Location = new Point(727, 12);
			this.exitButton.Margin = new Padding(5, 6, 5, 6);
			this.exitButton.Name = "btnAX";
			this.exitButton.Size = new Size(167, 50);
			this.exitButton.TabIndex = 5;
			this.exitButton.Text = "Activate-X";
			this.exitButton.UseVisualStyleBackColor = false;
			this.exitButton.Click += this.ExitButton_Click;
			this.testButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.testButton.BackColor = Color.SteelBlue;
			this.testButton.Cursor = Cursors.Hand;
			this.testButton.FlatAppearance.BorderSize = 0;
			this.testButton.FlatStyle = FlatStyle.Flat;
			this.testButton.Font = new Font("Microsoft Sans Serif", 12f);
			this.testButton.ForeColor = Color.White;
			this.testButton.ImeMode = ImeMode.Off;
			this.testButton.Location = new Point(757, 346);
			this.testButton.Margin = new Padding(7, 10, 7, 10);
			this.testButton.Name = "btnStart";
			this.testButton.Size = new Size(200, 67);
			this.testButton.TabIndex = 50;
			this.testButton.Text = "START";
			this.testButton.UseVisualStyleBackColor = false;
			this.testButton.Click += this.TestButton_Click;
			this.hostTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.hostTextBox.BackColor = Color.WhiteSmoke;
			this.hostTextBox.Cursor = Cursors.IBeam;
			this.hostTextBox.Font = new Font("Microsoft Sans Serif", 12f);
			this.hostTextBox.ForeColor = Color.DimGray;
			this.hostTextBox.Location = new Point(182, 269);
			this.hostTextBox.Margin = new Padding(7, 8, 7, 8);
			this.hostTextBox.Name = StringTable.Resolve(41968);
			this.hostTextBox.Size = new Size(772, 37);
			this.hostTextBox.TabIndex = 49;
			this.hostLabel.Font = new Font("Microsoft Sans Serif", 12f);
			this.hostLabel.ForeColor = Color.Black;
			this.hostLabel.Location = new Point(180, 223);
			this.hostLabel.Margin = new Padding(5, 0, 5, 0);
			this.hostLabel.Name = StringTable.Resolve(37648);
			this.hostLabel.Size = new Size(348, 38);
			this.hostLabel.TabIndex = 52;
			this.hostLabel.Text = StringTable.Resolve(37392);
			this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.browseButton.BackColor = Color.SteelBlue;
			this.browseButton.Cursor = Cursors.Hand;
			this.browseButton.FlatAppearance.BorderSize = 0;
			this.browseButton.FlatStyle = FlatStyle.Flat;
			this.browseButton.Font = new Font("Microsoft Sans Serif", 12f);
			this.browseButton.ForeColor = Color.White;
			this.browseButton.ImeMode = ImeMode.Off;
			this.browseButton.Location = new Point(978, 271);
			this.browseButton.Margin = new Padding(7, 10, 7, 10);
			this.browseButton.Name = "btnProxySettings";
			this.browseButton.Size = new Size(50, 67);
			this.browseButton.TabIndex = 62;
			this.browseButton.Text = "...";
			this.browseButton.UseVisualStyleBackColor = false;
			this.browseButton.Click += this.BrowseButton_Click;
			this.instructionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.instructionLabel.Font = new Font("Microsoft Sans Serif", 12f);
			this.instructionLabel.ForeColor = Color.Black;
			this.instructionLabel.Location = new Point(180, 88);
			this.instructionLabel.Margin = new Padding(5, 0, 5, 0);
			this.instructionLabel.Name = "lblDescription";
			this.instructionLabel.Size = new Size(848, 119);
			this.instructionLabel.TabIndex = 63;
			this.instructionLabel.Text = "This utility will test access to Verification, Server, Authentication and update se" + "rvers. It will also test Proxy servers that are set in Proxy Settings and use loc" + "al Internet Explorer and Firefox, if available. ";
			this.resultPictureBox.Enabled = false;
			this.resultPictureBox.Location = new Point(187, 560);
			this.resultPictureBox.Margin = new Padding(5, 6, 5, 6);
			this.resultPictureBox.Name = "pictureBox2";
			this.resultPictureBox.Size = new Size(80, 92);
			this.resultPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			this.resultPictureBox.TabIndex = 65;
			this.resultPictureBox.TabStop = false;
			this.localAddressCheckBox.Location = new Point(495, 346);
			this.localAddressCheckBox.Margin = new Padding(5, 6, 5, 6);
			this.localAddressCheckBox.Name = "label3";
			this.localAddressCheckBox.Size = new Size(33, 38);
			this.localAddressCheckBox.TabIndex = 66;
			this.localAddressLabel.Font = new Font("Microsoft Sans Serif", 12f);
			this.localAddressLabel.ForeColor = Color.Black;
			this.localAddressLabel.Location = new Point(180, 346);
			this.localAddressLabel.Margin = new Padding(5, 0, 5, 0);
			this.localAddressLabel.Name = "lblEssential";
			this.localAddressLabel.Size = new Size(212, 38);
			this.localAddressLabel.TabIndex = 67;
			this.localAddressLabel.Text = "Essential test";
			this.connectButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.connectButton.BackColor = Color.SteelBlue;
			this.connectButton.Cursor = Cursors.Hand;
			this.connectButton.FlatAppearance.BorderSize = 0;
			this.connectButton.FlatStyle = FlatStyle.Flat;
			this.connectButton.Font = new Font("Microsoft Sans Serif", 12f);
			this.connectButton.ForeColor = Color.White;
			this.connectButton.ImeMode = ImeMode.Off;
			this.connectButton.Location = new Point(187, 475);
			this.connectButton.Margin = new Padding(7, 10, 7, 10);
			this.connectButton.Name = "btnStartEss";
			this.connectButton.Size = new Size(268, 67);
			this.connectButton.TabIndex = 68;
			this.connectButton.Text = "START BASIC";
			this.connectButton.UseVisualStyleBackColor = false;
			this.connectButton.Click += this.ConnectButton_Click;
			this.ignoreProxyLabel.Font = new Font("Microsoft Sans Serif", 12f);
			this.ignoreProxyLabel.ForeColor = Color.Black;
			this.ignoreProxyLabel.Location = new Point(180, 410);
			this.ignoreProxyLabel.Margin = new Padding(5, 0, 5, 0);
			this.ignoreProxyLabel.Name = "checkBoxIgnoreLocalAddress";
			this.ignoreProxyLabel.Size = new Size(275, 38);
			this.ignoreProxyLabel.TabIndex = 70;
			this.ignoreProxyLabel.Text = "Ignore local network card";
			this.ignoreProxyCheckBox.Location = new Point(495, 410);
			this.ignoreProxyCheckBox.Margin = new Padding(5, 6, 5, 6);
			this.ignoreProxyCheckBox.Name = "chkIgnoreIE";
			this.ignoreProxyCheckBox.Size = new Size(33, 38);
			this.ignoreProxyCheckBox.TabIndex = 69;
			this.resultTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.resultTextBox.BorderStyle = BorderStyle.None;
			this.resultTextBox.Font = new Font("Microsoft Sans Serif", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.resultTextBox.Location = new Point(278, 560);
			this.resultTextBox.Margin = new Padding(5, 6, 5, 6);
			this.resultTextBox.Multiline = true;
			this.resultTextBox.Name = "txtLog";
			this.resultTextBox.ReadOnly = true;
			this.resultTextBox.ScrollBars = ScrollBars.Vertical;
			this.resultTextBox.Size = new Size(785, 425);
			this.resultTextBox.TabIndex = 71;
			this.openFileDialog.Filter = "Text|*.txt;|All files|*.*";
			base.AutoScaleDimensions = new SizeF(10f, 25f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(1080, 1073);
			base.Controls.Add(this.resultTextBox);
			base.Controls.Add(this.ignoreProxyLabel);
			base.Controls.Add(this.ignoreProxyCheckBox);
			base.Controls.Add(this.connectButton);
			base.Controls.Add(this.localAddressLabel);
			base.Controls.Add(this.localAddressCheckBox);
			base.Controls.Add(this.resultPictureBox);
			base.Controls.Add(this.instructionLabel);
			base.Controls.Add(this.browseButton);
			base.Controls.Add(this.hostLabel);
			base.Controls.Add(this.testButton);
			base.Controls.Add(this.hostTextBox);
			base.Controls.Add(this.bottomPanel);
			base.Controls.Add(this.sidePanel);
			base.Controls.Add(this.titlePanel);
			this.FormBorderStyle = FormBorderStyle.None;
			base.Margin = new Padding(5, 6, 5, 6);
			base.Name = "NetworkTester";
			this.Text = "Example Software - Network Tester ";
			this.titlePanel.ResumeLayout(false);
			this.titlePanel.PerformLayout();
			this.sidePanel.ResumeLayout(false);
			((ISupportInitialize)this.logoPictureBox).EndInit();
			this.bottomPanel.ResumeLayout(false);
			((ISupportInitialize)this.resultPictureBox).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
