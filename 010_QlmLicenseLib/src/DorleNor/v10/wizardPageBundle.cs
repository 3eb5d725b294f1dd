/*
 * Lists the products of a bundle in a read-only grid with their activation state, and lets the
 * user activate, import keys for, inspect or deactivate each one. PostInitialize reads the parent
 * wizard's bundle XML and finds each row's settings file. It loads that file into the parent's
 * shared license object and validates it, then records a BundleProduct in arrBundleProducts; only
 * products holding an activation or computer key also get a row in dtInstalled, which is bound to
 * the grid. Add and Import rerun the parent wizard and set userValid, so the next VisibleChanged
 * or SetFinishButton call reloads the page. Import and Remove first point the parent's
 * SettingsFile at the selected product, because the parent holds one license at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public partial class wizardPageBundle:QlmWizardPage
    {
        #region "Declarations"
        /// <summary>
        /// Refilled with the grid on each reload; lookups by name return the first
        /// case-insensitive match.
        /// </summary>
        List<BundleProduct> arrBundleProducts = new List<BundleProduct>();
        /// <summary>
        /// Bound to gridInstalled and keyed by Name, so a second row with the same product name
        /// violates the primary key; AddRow(DataTable, BundleProduct) catches that and shows it in
        /// a message box.
        /// </summary>
        private DataTable dtInstalled;
        /// <summary>
        /// This flag and the two below are reset and then set by ValidateLicense from the status
        /// bits of the most recent validation.
        /// </summary>
        private bool trialLicense;
        private bool licenseExpired;
        private bool versionInvalid;
        /// <summary>
        /// Set after Add or Import has rerun the wizard. While it is false, PostInitialize leaves a
        /// non-empty table as it is.
        /// </summary>
        private bool userValid = false;
        /// <summary>
        /// Stays -1 unless the last validated license was an unexpired trial, in which case it
        /// holds license.DaysLeft.
        /// </summary>
        private int daysLeft = -1;
        /// <summary>
        /// Online activation from a key in the bundle file is tried only during the first load that
        /// reaches the end of PostInitialize.
        /// </summary>
        private bool firstTimeRun = true;

        private IContainer components;
        internal Label headerLabel;
        internal Label subHeaderLabel;
        internal PictureBox logoPictureBox;
        private TableLayoutPanel mainTable;
        private DataGridView gridInstalled;
        internal QlmButton importButton;
        internal QlmButton addButton;
        internal QlmButton removeButton;
        private TableLayoutPanel buttonsTable;
        #endregion

        #region "Constructors"
        public wizardPageBundle()
        {
            InitializeComponent();
            // The table must exist before PostInitialize or any grid handler touches it.
            CreateTable();
        }
        #endregion

        #region "Dispose"
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region "Built-in methods"
        /// <summary>
        /// Name is the primary key so removeButton_Click can locate a row with Rows.Find. Expiry
        /// Date is typed DateTime, so an unset cell stays DBNull and the grid's "d" format applies.
        /// </summary>
        private void CreateTable()
        {
            DataColumn col;
            dtInstalled = new DataTable();
            dtInstalled.TableName = "InstalledProducts";
            col = dtInstalled.Columns.Add("Name");
            DataColumn[] pk = new DataColumn[1];
            pk[0] = col;
            dtInstalled.PrimaryKey = pk;
            dtInstalled.Columns.Add("ActivationKey");
            dtInstalled.Columns.Add("Expiry Date", typeof(DateTime));
            dtInstalled.Columns.Add("SettingsFile");
        }

        public override void Initialize(QlmWizardControl parent)
        {
            base.Initialize(parent);
        }

        /// <summary>
        /// Trim is called on each argument before Rows.Add, so a null argument throws before any
        /// row is added.
        /// </summary>
        public void AddRow(DataTable table, string name, string version, string ak, string expiryDate)
        {
            DataRow dr = table.NewRow();
            dr["Name"] = name.Trim();
            dr["Version"] = version.Trim();
            dr["ActivationKey"] = ak.Trim();
            dr["Expiry Date"] = expiryDate.Trim();
            table.Rows.Add(dr);
        }

        /// <summary>
        /// Any failure, such as a duplicate Name or a null name, is reported in a message box
        /// instead of thrown, so PostInitialize goes on to the next product.
        /// </summary>
        public void AddRow(DataTable table, BundleProduct bp)
        {
            try
            {
                DataRow dr = table.NewRow();
                dr["Name"] = bp.name.Trim();
                dr["ActivationKey"] = bp.activationKey.Trim();
                // DateTime.MinValue means no expiry; skipping the assignment leaves DBNull, so the
                // cell shows blank rather than the year 1.
                if (bp.expiryDate != DateTime.MinValue)
                    dr["Expiry Date"] = bp.expiryDate;
                dr["SettingsFile"] = bp.settingsFile;
                table.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                QlmMessageBox.Show(ex.Message, "QLM Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }    
        }

        /// <summary>
        /// Does nothing unless a parent is attached, QlmBundleFile is set and the file exists.
        /// </summary>
        public override void PostInitialize()
        {
            String computerID;
            String activationKey;
            String computerKey = String.Empty;
            int lics = 0;
            if (wizardParent != null)
            {
                if (!String.IsNullOrEmpty(wizardParent.QlmBundleFile))
                {
                    if (File.Exists(wizardParent.QlmBundleFile))
                    {
                        // Once rows are loaded, a reload happens only after Add or Import set
                        // userValid. For example, after a first load of three rows, a later call
                        // with userValid false returns at once and keeps those rows.
                        if (dtInstalled.Rows.Count > 0)
                        {
                            if (!userValid)
                                return;
                        }
                        // The unbound Details column survives DataSource = null, so it is removed
                        // here and re-added after the regenerated data columns.
                        RemoveDetailsColumn();
                        dtInstalled.Clear();
                        arrBundleProducts.Clear();
                        gridInstalled.DataSource = null;
                        // Repaints only when this page is the one showing, so the emptied grid is
                        // visible during the load.
                        if ((object) wizardParent.CurrentPage == (object) this)
                            this.Refresh();
                        DataSet settings = new DataSet();
                        // With InferSchema only the first inferred table is read; each of its rows
                        // must have Name, SettingsFile and ActivationKey columns.
                        using (FileStream bundleStream = File.OpenRead(wizardParent.QlmBundleFile))
                            settings.ReadXml(bundleStream, XmlReadMode.InferSchema);
                        foreach (DataRow dr in settings.Tables[0].Rows)
                        {
                            string settingsFile = Convert.ToString(dr["SettingsFile"]);
                            // A path not found as given is tried relative to the bundle file's
                            // folder. For example, with dir\bundle.xml, an entry of a.xml becomes
                            // dir\a.xml; rooted paths are left as they are.
                            if (!File.Exists(settingsFile))
                            {
                                if (!Path.IsPathRooted(settingsFile))
                                    settingsFile = Path.Combine(Path.GetDirectoryName(wizardParent.QlmBundleFile),
                                        settingsFile);
                            }
                            // Products whose settings file still cannot be found are skipped with
                            // no message, no BundleProduct and no row.
                            if (File.Exists(settingsFile))
                            {
                                // The parent has one license object, so each product's settings
                                // must be loaded and earlier validation results cleared before
                                // this product is checked.
                                wizardParent.SettingsFile = settingsFile;
                                wizardParent.license.LoadSettingsFromFile();
                                wizardParent.license.ClearValidationResults();
                                String returnMsg = String.Empty;
                                // A product whose settings file fails the integrity check is
                                // reported and skipped.
                                if (!wizardParent.license.CheckFileIntegrity(settingsFile, ref returnMsg))
                                    QlmMessageBox.Show(String.Format(Properties.Resources.SettingsFileError, settingsFile, returnMsg),
                                        "QLM Message Box",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                else
                                {
                                    // Reset per product so keys and license counts from the
                                    // previous product never carry over.
                                    activationKey = String.Empty;
                                    computerKey = String.Empty;
                                    lics = 0;
                                    wizardParent.license.GetActivationDetails(ref activationKey, ref computerKey);
                                    // A key already stored for the product wins; the bundle file's
                                    // ActivationKey is only a fallback when nothing is stored.
                                    if (String.IsNullOrEmpty(activationKey))
                                    {
                                        activationKey = Convert.ToString(dr["ActivationKey"]);
                                        if (!String.IsNullOrEmpty(activationKey))
                                        {
                                            wizardParent.SetActivationKey(activationKey);
                                            if (String.IsNullOrEmpty(computerKey))
                                            {
                                                // Activation is attempted only on the first load and
                                                // only when no computer key is stored. Details are
                                                // read again afterwards to pick up the computer key
                                                // it produced.
                                                if (firstTimeRun)
                                                {
                                                    wizardParent.onlineActivationPage.txtActivationKey.Text = activationKey;
                                                    wizardParent.ActivateLicense();
                                                    wizardParent.license.GetActivationDetails(ref activationKey, ref computerKey);
                                                }
                                            }
                                        }
                                    }

                                    // The parent's QlmComputerID is used only when it is non-empty
                                    // and the binding is UserDefined; otherwise an ID is computed
                                    // for the current binding.
                                    if (String.IsNullOrEmpty(wizardParent.QlmComputerID) ||
                                        wizardParent.QlmLicenseBinding != ELicenseBinding.UserDefined)
                                    {
                                        computerID = wizardParent.license.GetComputerID(wizardParent.QlmLicenseBinding);
                                    }
                                    else
                                    {
                                        computerID = wizardParent.QlmComputerID;
                                    }
                                    bool needsActivation = false;
                                    string validationMessage = String.Empty;
                                    // When a computer key exists, the activation key is validated
                                    // alone first to read NumberOfLicenses; without a computer key
                                    // lics stays 0.
                                    if (!String.IsNullOrEmpty(computerKey))
                                    {
                                        this.ValidateLicense(wizardParent.license, activationKey,
                                            String.Empty, computerID, ref needsActivation, ref validationMessage);
                                        lics = wizardParent.license.NumberOfLicenses;
                                    }

                                    // This second validation, by computer key or by activation key
                                    // when that is empty, sets the license state that ExpiryDate
                                    // is read from below.
                                    this.ValidateLicense(wizardParent.license, activationKey,
                                        computerKey, computerID, ref needsActivation, ref validationMessage);

                                    // Every product that passes the integrity check is kept in
                                    // arrBundleProducts, which is handed to the Add dialog, even
                                    // when it gets no grid row.
                                    BundleProduct bp = new BundleProduct();
                                    bp.name = Convert.ToString(dr["Name"]);
                                    bp.activationKey = activationKey;
                                    bp.canDeactivate = wizardParent.QlmShowDeactivate;
                                    bp.expiryDate = wizardParent.license.ExpiryDate;
                                    bp.settingsFile = settingsFile;
                                    bp.numLicenses = lics;
                                    bp.SetFeatures(wizardParent.license, wizardParent.QlmFeaturesDefinition);
                                    arrBundleProducts.Add(bp);
                                    if (!String.IsNullOrEmpty(activationKey) || !String.IsNullOrEmpty(computerKey))
                                    {
                                       this.AddRow(dtInstalled, bp);  
                                    }
                                }    
                            }
                        }

                        // Rebinding after the loop fills the grid in one step; the column names
                        // used below must match CreateTable.
                        gridInstalled.DataSource = dtInstalled;
                        AddDetailsColumn();
                        gridInstalled.EnableHeadersVisualStyles = false;
                        gridInstalled.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
                        gridInstalled.DefaultCellStyle.ForeColor = wizardParent.GridForeColor;
                        gridInstalled.DefaultCellStyle.BackColor = wizardParent.PageBackColor;
                        gridInstalled.BackgroundColor = wizardParent.PageBackColor;
                        gridInstalled.RowsDefaultCellStyle.SelectionForeColor = wizardParent.GridSelectionForeColor;
                        gridInstalled.RowsDefaultCellStyle.SelectionBackColor = wizardParent.GridSelectionBackColor;
                        gridInstalled.Font = wizardParent.GridFont;
                        gridInstalled.Columns["Name"].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        gridInstalled.Columns["ActivationKey"].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                        gridInstalled.Columns["Expiry Date"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        gridInstalled.Columns["Expiry Date"].DefaultCellStyle.Format = "d";
                        // Hidden but still read by Import and Remove from the selected row.
                        gridInstalled.Columns["SettingsFile"].Visible = false;
                        // Reached only when the bundle file existed, so a missing bundle leaves
                        // first-run activation pending.
                        firstTimeRun = false;
                    }
                }
            }
        }

        private void wizardPageBundle_Load(object sender, EventArgs e)
        {
            RefreshPage();
        }

        /// <summary>
        /// Stretches the button row to the main table's width once a parent exists.
        /// </summary>
        public override void PositionControls()
        {
            base.PositionControls();
            if (wizardParent == null) return;

            buttonsTable.Width = mainTable.Width;
        }

        /// <summary>
        /// On OK the parent's license is cleared and the chosen product's settings are loaded. The
        /// wizard then runs with a page list holding only this page. The resulting activation key
        /// is copied back into that BundleProduct, and userValid triggers a reload. Cancel changes
        /// nothing.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            BundleProduct product = null;
            List<QlmWizardPage> arrWizardPages = null;
            String activationKey;
            String computerKey;
            var frm = new QlmAddBundleProduct(arrBundleProducts);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                product = frm.SelectedProduct;
                // Clearing must come before loading so the previous product's keys are not carried
                // into this one.
                wizardParent.ClearLicense();
                wizardParent.LoadSettings(product.settingsFile, String.Empty, false);
                arrWizardPages = new List<QlmWizardPage>();
                arrWizardPages.Add(this);
                wizardParent.SetWizardPages(arrWizardPages);
                wizardParent.RunWizard(wizardParent.activationAttempts);
                activationKey = String.Empty;
                computerKey = String.Empty;
                wizardParent.license.GetActivationDetails(ref activationKey, ref computerKey);
                product.activationKey = activationKey;
                userValid = true;
            }
        }

        /// <summary>
        /// Needs a selected row. ActivationKey, ComputerKey and ComputerID values from the command
        /// line replace the parent's current values only when they are non-empty. StoreKeys runs
        /// before the wizard so it starts from those keys.
        /// </summary>
        private void importButton_Click(object sender, EventArgs e)
        {
            string[] args = null;
            DataGridViewSelectedRowCollection rows = gridInstalled.SelectedRows;
            if (rows != null && rows.Count > 0)
            {
                string settingsFile = Convert.ToString(rows[0].Cells["SettingsFile"].Value);
                wizardParent.SettingsFile = settingsFile;
                args = wizardParent.CommandLineArgs;
                if (args != null)
                {
                    int index = -1;
                    string activationKey = PelreBex.IsCommandLineParser1.GetCommandLineValue(args, "ActivationKey", out index);
                    if (!String.IsNullOrEmpty(activationKey))
                        wizardParent.QlmActivationKey = activationKey;
                    string computerKey = PelreBex.IsCommandLineParser1.GetCommandLineValue(args, "ComputerKey", out index);
                    if (!String.IsNullOrEmpty(computerKey))
                        wizardParent.ComputerKey = computerKey;
                    string computerID = PelreBex.IsCommandLineParser1.GetCommandLineValue(args, "ComputerID", out index);
                    if (!String.IsNullOrEmpty(computerID))
                        wizardParent.QlmComputerID = computerID;
                }
                wizardParent.StoreKeys();
                wizardParent.RunWizard(wizardParent.activationAttempts);
                userValid = true;
            }
        }

        public override void NextPage()
        {
        }

        /// <summary>
        /// Finds the table row by its Name key. It then deactivates the license for the row's
        /// activation key and settings file, and blanks the key on the matching BundleProduct.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            String productName = null;
            DataRow drv = null;
            DataGridViewSelectedRowCollection rows = gridInstalled.SelectedRows;
            if (rows != null && rows.Count > 0)
            {
                DataGridViewRow row = rows[0];
                productName = Convert.ToString(row.Cells["Name"].Value);
                drv = dtInstalled.Rows.Find(productName);
                if (drv != null)
                {
                    String activationKey = Convert.ToString(row.Cells["ActivationKey"].Value);
                    String settingsFile = Convert.ToString(row.Cells["SettingsFile"].Value);
                    // The row is deleted before deactivation, so it leaves the grid even if
                    // DeactivateLicense throws; the exception is shown in a message box.
                    drv.Delete();
                    try
                    {
                        wizardParent.SettingsFile = settingsFile;
                        wizardParent.DeactivateLicense(sender, e, activationKey);
                        wizardParent.StoreKeys();
                        GetBundleProductByName(productName).activationKey = String.Empty;
                    }
                    catch (Exception ex)
                    {
                        QlmMessageBox.Show(ex.Message, "QLM Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first product whose trimmed name matches case-insensitively, or null. The
        /// argument itself is not trimmed: a stored " Pro " matches "pro" but not " pro".
        /// </summary>
        private BundleProduct GetBundleProductByName(string productName)
        {
            foreach (BundleProduct product in arrBundleProducts)
            {
                if (String.Compare(product.name.Trim(), productName, true) == 0)
                    return product;
            }
            return null;
        }
        #endregion

        #region "Events"

        /// <summary>
        /// Validates by computerKey, or by activationKey when computerKey is empty. If both are
        /// empty it returns false with returnMsg untouched. The status is classified in order:
        /// invalid, product or machine mismatch, too many instances or tampered gives false. An
        /// invalid version gives false, a demo gives true unless expired, and a permanent key gives
        /// true. Any other status gives false.
        /// </summary>
        public virtual bool ValidateLicense(QlmLicense license, string activationKey, string computerKey, string computerID, ref bool needsActivation, ref string returnMsg)
        {
            bool ret = false;
            needsActivation = false;
            trialLicense = false;
            licenseExpired = false;
            daysLeft = -1;
            versionInvalid = false;
            string compKey = computerKey;

            if (String.IsNullOrEmpty(compKey))
            {
                compKey = activationKey;
                if (String.IsNullOrEmpty(compKey))
                    return false;
            }
            // The message is built before the status checks, so callers get it even when the
            // result is false.
            returnMsg = LicenseMessageBuilder.Build(license, compKey, computerID);

            int status = (int)license.GetStatus();
            if (IsTrue(status, (int)ELicenseStatus.EKeyInvalid)
                || IsTrue(status, (int)ELicenseStatus.EKeyProductInvalid)
                || IsTrue(status, (int)ELicenseStatus.EKeyMachineInvalid)
                || IsTrue(status, (int)ELicenseStatus.EKeyExceededAllowedInstances)
                || IsTrue(status, (int)ELicenseStatus.EKeyTampered))
            {
                ret = false;
            }
            else if (IsTrue(status, (int)ELicenseStatus.EKeyVersionInvalid))
            {
                versionInvalid = true;
                ret = false;
            }
            else if (IsTrue(status, (int)ELicenseStatus.EKeyDemo))
            {
                trialLicense = true;
                if (IsTrue(status, (int)ELicenseStatus.EKeyExpired))
                {
                    ret = false;
                    licenseExpired = true;
                }
                else
                {
                    ret = true;
                    daysLeft = license.DaysLeft;
                }
            }
            else if (IsTrue(status, (int)ELicenseStatus.EKeyPermanent))
            {
                ret = true;
            }

            // A license that would otherwise pass but still requires activation returns false with
            // needsActivation set.
            if (ret)
            {
                if (license.IsActivationRequired(license.LicenseType))
                {
                    needsActivation = true;
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// True when either value's bits are all contained in the other. For example, status 0110
        /// with flag 0010 gives 0010, which equals the flag, so true. A status of 0 therefore
        /// matches every flag and lands in ValidateLicense's first branch.
        /// </summary>
        private bool IsTrue(int value1, int value2)
        {
            if ((value1 & value2) == value1 || (value1 & value2) == value2)
                return true;
            return false;
        }

        /// <summary>
        /// Enables Remove according to the selected product's canDeactivate. If no product matches,
        /// the exception is swallowed and the button keeps its state.
        /// </summary>
        private void gridInstalled_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            BundleProduct product = null;
            DataGridViewSelectedRowCollection rows = gridInstalled.SelectedRows;
            if (rows != null && rows.Count > 0)
            {
                try
                {
                    String productName = Convert.ToString(rows[0].Cells["Name"].Value);
                    product = GetBundleProductByName(productName);
                    removeButton.Enabled = product.canDeactivate;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The guard prevents a second Details column. UseColumnTextForButtonValue shows the
        /// column's Text on every button instead of a cell value.
        /// </summary>
        private void AddDetailsColumn()
        {
            if (gridInstalled.Columns["Details"] == null)
            {
                DataGridViewButtonColumn col = new DataGridViewButtonColumn();
                col.Name = "Details";
                col.HeaderText = "Info";
                col.Text = "Details";
                col.FlatStyle = FlatStyle.Flat;
                col.UseColumnTextForButtonValue = true;
                gridInstalled.Columns.Add(col);
            }
        }

        private void RemoveDetailsColumn()
        {
            DataGridViewButtonColumn col = (DataGridViewButtonColumn)gridInstalled.Columns["Details"];
            if (col != null)
                gridInstalled.Columns.Remove(col);
        }

        /// <summary>
        /// Reacts only to the button column, and not to its header, where RowIndex is -1. It opens
        /// the selected product's info dialog styled with the parent's theme; any error is
        /// swallowed.
        /// </summary>
        private void gridInstalled_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewSelectedRowCollection rows = null;

            if (((DataGridView)sender).Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                if (e.RowIndex < 0)
                    return;
                rows = gridInstalled.SelectedRows;
                if (rows != null && rows.Count > 0)
                {
                    try
                    {
                        String productName = Convert.ToString(rows[0].Cells["Name"].Value);
                        QlmBundleProductInfo dialog = new QlmBundleProductInfo(GetBundleProductByName(productName), true);
                        dialog.ApplyTheme(wizardParent.PageBackColor, wizardParent.PageForeColor,
                            wizardParent.HeaderBackColor, wizardParent.HeaderForeColor,
                            wizardParent.ButtonBackColor, wizardParent.ButtonForeColor, wizardParent.ButtonHoverColor,
                            wizardParent.GridForeColor, wizardParent.GridHeaderBackColor, wizardParent.GridHeaderForeColor,
                            wizardParent.GridSelectionBackColor, wizardParent.GridSelectionForeColor,
                            wizardParent.TitleFont, wizardParent.SubTitleFont, wizardParent.ButtonFont, wizardParent.GridFont,
                            wizardParent.LinkColor, wizardParent.BorderColor,
                            new Color?(wizardParent.AccentColor), new int?(wizardParent.ButtonRadius), new int?(wizardParent.BorderSize));
                        dialog.ShowDialog();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Reloads each time the page becomes visible after Add or Import. userValid stays set
        /// here, so repeated showings keep reloading until SetFinishButton clears it.
        /// </summary>
        private void wizardPageBundle_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (userValid)
                {
                    if (!String.IsNullOrEmpty(wizardParent.QlmBundleFile))
                        PostInitialize();
                }
            }
        }

        /// <summary>
        /// Reloads, then clears userValid so later calls with a filled table return early.
        /// </summary>
        public override void SetFinishButton()
        {
            if (this.Visible)
            {
                if (userValid)
                {
                    PostInitialize();
                    userValid = false;
                }
            }
        }

        #endregion

        #region "Designer"
        /// <summary>
        /// Builds the layout: a top-docked table holds the logo, headings and grid, with Import,
        /// Add and Remove in a table below it. The grid is read-only with single full-row
        /// selection, which the handlers rely on when they read SelectedRows[0].
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            this.subHeaderLabel = new Label();
            this.headerLabel = new Label();
            this.logoPictureBox = new PictureBox();
            this.mainTable = new TableLayoutPanel();
            this.gridInstalled = new DataGridView();
            this.importButton = new QlmButton();
            this.addButton = new QlmButton();
            this.removeButton = new QlmButton();
            this.buttonsTable = new TableLayoutPanel();
            ((ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.mainTable.SuspendLayout();
            ((ISupportInitialize)(this.gridInstalled)).BeginInit();
            ((ISupportInitialize)(this.importButton)).BeginInit();
            ((ISupportInitialize)(this.addButton)).BeginInit();
            ((ISupportInitialize)(this.removeButton)).BeginInit();
            this.buttonsTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // subHeaderLabel
            // 
            this.subHeaderLabel.AutoSize = true;
            this.mainTable.SetColumnSpan(this.subHeaderLabel, 4);
            this.subHeaderLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.subHeaderLabel.ForeColor = Color.Gray;
            this.subHeaderLabel.Location = new Point(8, 60);
            this.subHeaderLabel.Margin = new Padding(3, 8, 3, 8);
            this.subHeaderLabel.Name = "subHeaderLabel";
            this.subHeaderLabel.Size = new Size(216, 19);
            this.subHeaderLabel.TabIndex = 1;
            this.subHeaderLabel.Text = "Manage the products of the bundle";
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.mainTable.SetColumnSpan(this.headerLabel, 3);
            this.headerLabel.Font = new Font("Segoe UI", 20F, FontStyle.Regular, GraphicsUnit.Point);
            this.headerLabel.ForeColor = Color.DodgerBlue;
            this.headerLabel.Location = new Point(61, 8);
            this.headerLabel.Margin = new Padding(8);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new Size(210, 33);
            this.headerLabel.TabIndex = 0;
            this.headerLabel.Text = "Bundle";
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Enabled = false;
            this.logoPictureBox.Image = Properties.Resources.Logo;
            this.logoPictureBox.Location = new Point(13, 12);
            this.logoPictureBox.Margin = new Padding(8, 12, 8, 8);
            this.logoPictureBox.MinimumSize = new Size(32, 32);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(32, 32);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.logoPictureBox.TabIndex = 54;
            this.logoPictureBox.TabStop = false;
            // 
            // mainTable
            // 
            this.mainTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mainTable.ColumnCount = 4;
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.mainTable.Controls.Add(this.logoPictureBox, 0, 0);
            this.mainTable.Controls.Add(this.headerLabel, 1, 0);
            this.mainTable.Controls.Add(this.subHeaderLabel, 0, 1);
            this.mainTable.Controls.Add(this.gridInstalled, 0, 2);
            this.mainTable.Dock = DockStyle.Top;
            this.mainTable.Location = new Point(0, 0);
            this.mainTable.Name = "mainTable";
            this.mainTable.Padding = new Padding(5, 0, 5, 0);
            this.mainTable.RowCount = 3;
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.mainTable.RowStyles.Add(new RowStyle());
            this.mainTable.RowStyles.Add(new RowStyle());
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mainTable.Size = new Size(598, 390);
            this.mainTable.TabIndex = 55;
            // 
            // gridInstalled
            // 
            this.gridInstalled.AllowUserToAddRows = false;
            this.gridInstalled.AllowUserToDeleteRows = false;
            this.gridInstalled.AllowUserToOrderColumns = true;
            this.gridInstalled.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = Color.WhiteSmoke;
            this.gridInstalled.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            this.gridInstalled.BackgroundColor = SystemColors.Window;
            this.gridInstalled.BorderStyle = BorderStyle.None;
            this.gridInstalled.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.gridInstalled.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridInstalled.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.Control;
            headerCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            headerCellStyle.ForeColor = SystemColors.Control;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            this.gridInstalled.ColumnHeadersDefaultCellStyle = headerCellStyle;
            this.gridInstalled.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mainTable.SetColumnSpan(this.gridInstalled, 4);
            this.gridInstalled.Dock = DockStyle.Fill;
            this.gridInstalled.EnableHeadersVisualStyles = false;
            this.gridInstalled.Location = new Point(8, 90);
            this.gridInstalled.MultiSelect = false;
            this.gridInstalled.Name = "gridInstalled";
            this.gridInstalled.ReadOnly = true;
            this.gridInstalled.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.gridInstalled.RowHeadersVisible = false;
            this.gridInstalled.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridInstalled.ScrollBars = ScrollBars.Vertical;
            this.gridInstalled.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridInstalled.Size = new Size(582, 297);
            this.gridInstalled.TabIndex = 55;
            this.gridInstalled.CellClick += new DataGridViewCellEventHandler(this.gridInstalled_CellClick);
            this.gridInstalled.CellContentClick += new DataGridViewCellEventHandler(this.gridInstalled_CellContentClick);
            // 
            // importButton
            // 
            this.importButton.AllowAnimations = false;
            this.importButton.AnimationColor = Color.Transparent;
            this.importButton.AutoSize = true;
            this.importButton.AutoValidate = AutoValidate.Disable;
            this.importButton.BackColor = Color.Transparent;
            this.importButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.importButton.BorderColor = Color.DodgerBlue;
            this.importButton.BorderRadius = 25;
            this.importButton.ButtonText = "Import";
            this.importButton.Cursor = Cursors.Hand;
            this.importButton.DisabledBorderColor = Color.DodgerBlue;
            this.importButton.Dock = DockStyle.Fill;
            this.importButton.FlatStyle = FlatStyle.Flat;
            this.importButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.importButton.ForeColor = Color.White;
            this.importButton.HoverColor = Color.LightGray;
            this.importButton.IconLeft = null;
            this.importButton.IconRight = null;
            this.importButton.IdleIconLeft = null;
            this.importButton.IdleIconRight = null;
            this.importButton.IconLeftPadding = 0;
            this.importButton.IconRightPadding = 0;
            this.importButton.IconsVisible = false;
            this.importButton.IdleBorderThickness = 0D;
            this.importButton.IdleGradient = false;
            this.importButton.ImageZoom = 50D;
            this.importButton.Image = null;
            this.importButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.importButton.IndicateFocus = true;
            this.importButton.Location = new Point(4, 4);
            this.importButton.Margin = new Padding(4);
            this.importButton.MaximumSize = new Size(0, 31);
            this.importButton.MinimumSize = new Size(0, 31);
            this.importButton.Name = "importButton";
            this.importButton.OnHoverBackColor = Color.Transparent;
            this.importButton.OnHoverForeColor = Color.Black;
            this.importButton.OnPressedColor = Color.WhiteSmoke;
            this.importButton.ShowBorder = false;
            this.importButton.Size = new Size(191, 31);
            this.importButton.SizeMode = PictureBoxSizeMode.Normal;
            this.importButton.TabIndex = 56;
            this.importButton.Text = "Import";
            this.importButton.TextColor = Color.White;
            this.importButton.TextFont = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.importButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.importButton.UseVisualStyleBackColor = false;
            this.importButton.Value = 0;
            this.importButton.Click += new EventHandler(this.importButton_Click);
            // 
            // addButton
            // 
            this.addButton.AllowAnimations = false;
            this.addButton.AnimationColor = Color.Transparent;
            this.addButton.AutoSize = true;
            this.addButton.AutoValidate = AutoValidate.Disable;
            this.addButton.BackColor = Color.Transparent;
            this.addButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.addButton.BorderColor = Color.DodgerBlue;
            this.addButton.BorderRadius = 25;
            this.addButton.ButtonText = "Add";
            this.addButton.Cursor = Cursors.Hand;
            this.addButton.DisabledBorderColor = Color.DodgerBlue;
            this.addButton.Dock = DockStyle.Fill;
            this.addButton.FlatStyle = FlatStyle.Flat;
            this.addButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.addButton.ForeColor = Color.White;
            this.addButton.HoverColor = Color.LightGray;
            this.addButton.IconLeft = null;
            this.addButton.IconRight = null;
            this.addButton.IdleIconLeft = null;
            this.addButton.IdleIconRight = null;
            this.addButton.IconLeftPadding = 0;
            this.addButton.IconRightPadding = 0;
            this.addButton.IconsVisible = false;
            this.addButton.IdleBorderThickness = 0D;
            this.addButton.IdleGradient = false;
            this.addButton.ImageZoom = 50D;
            this.addButton.Image = null;
            this.addButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.addButton.IndicateFocus = true;
            this.addButton.Location = new Point(203, 4);
            this.addButton.Margin = new Padding(4);
            this.addButton.MaximumSize = new Size(0, 31);
            this.addButton.MinimumSize = new Size(0, 31);
            this.addButton.Name = "addButton";
            this.addButton.OnHoverBackColor = Color.Transparent;
            this.addButton.OnHoverForeColor = Color.Black;
            this.addButton.OnPressedColor = Color.WhiteSmoke;
            this.addButton.ShowBorder = false;
            this.addButton.Size = new Size(191, 31);
            this.addButton.SizeMode = PictureBoxSizeMode.Normal;
            this.addButton.TabIndex = 57;
            this.addButton.Text = "Add";
            this.addButton.TextColor = Color.White;
            this.addButton.TextFont = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.addButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.addButton.UseVisualStyleBackColor = false;
            this.addButton.Value = 0;
            this.addButton.Click += new EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.AllowAnimations = false;
            this.removeButton.AnimationColor = Color.Transparent;
            this.removeButton.AutoSize = true;
            this.removeButton.AutoValidate = AutoValidate.Disable;
            this.removeButton.BackColor = Color.Transparent;
            this.removeButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.removeButton.BorderColor = Color.DodgerBlue;
            this.removeButton.BorderRadius = 25;
            this.removeButton.ButtonText = "Remove";
            this.removeButton.Cursor = Cursors.Hand;
            this.removeButton.DisabledBorderColor = Color.DodgerBlue;
            this.removeButton.Dock = DockStyle.Fill;
            this.removeButton.FlatStyle = FlatStyle.Flat;
            this.removeButton.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.removeButton.ForeColor = Color.White;
            this.removeButton.HoverColor = Color.LightGray;
            this.removeButton.IconLeft = null;
            this.removeButton.IconRight = null;
            this.removeButton.IdleIconLeft = null;
            this.removeButton.IdleIconRight = null;
            this.removeButton.IconLeftPadding = 0;
            this.removeButton.IconRightPadding = 0;
            this.removeButton.IconsVisible = false;
            this.removeButton.IdleBorderThickness = 0D;
            this.removeButton.IdleGradient = false;
            this.removeButton.ImageZoom = 50D;
            this.removeButton.Image = null;
            this.removeButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.removeButton.IndicateFocus = true;
            this.removeButton.Location = new Point(402, 4);
            this.removeButton.Margin = new Padding(4);
            this.removeButton.MaximumSize = new Size(0, 31);
            this.removeButton.MinimumSize = new Size(0, 31);
            this.removeButton.Name = "removeButton";
            this.removeButton.OnHoverBackColor = Color.Transparent;
            this.removeButton.OnHoverForeColor = Color.Black;
            this.removeButton.OnPressedColor = Color.WhiteSmoke;
            this.removeButton.ShowBorder = false;
            this.removeButton.Size = new Size(192, 31);
            this.removeButton.SizeMode = PictureBoxSizeMode.Normal;
            this.removeButton.TabIndex = 58;
            this.removeButton.Text = "Remove";
            this.removeButton.TextColor = Color.White;
            this.removeButton.TextFont = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.removeButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.removeButton.UseVisualStyleBackColor = false;
            this.removeButton.Value = 0;
            this.removeButton.Click += new EventHandler(this.removeButton_Click);
            // 
            // buttonsTable
            // 
            this.buttonsTable.ColumnCount = 3;
            this.buttonsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.buttonsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.buttonsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
            this.buttonsTable.Controls.Add(this.addButton, 1, 0);
            this.buttonsTable.Controls.Add(this.removeButton, 2, 0);
            this.buttonsTable.Controls.Add(this.importButton, 0, 0);
            this.buttonsTable.Location = new Point(0, 412);
            this.buttonsTable.Name = "buttonsTable";
            this.buttonsTable.RowCount = 1;
            this.buttonsTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.buttonsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.buttonsTable.Size = new Size(598, 40);
            this.buttonsTable.TabIndex = 59;
            // 
            // wizardPageBundle
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Controls.Add(this.buttonsTable);
            this.Controls.Add(this.mainTable);
            this.Name = "wizardPageBundle";
            this.Size = new Size(598, 452);
            this.Load += new EventHandler(this.wizardPageBundle_Load);
            this.VisibleChanged += new EventHandler(this.wizardPageBundle_VisibleChanged);
            ((ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.mainTable.ResumeLayout(false);
            this.mainTable.PerformLayout();
            ((ISupportInitialize)(this.gridInstalled)).EndInit();
            ((ISupportInitialize)(this.importButton)).EndInit();
            ((ISupportInitialize)(this.addButton)).EndInit();
            ((ISupportInitialize)(this.removeButton)).EndInit();
            this.buttonsTable.ResumeLayout(false);
            this.buttonsTable.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
