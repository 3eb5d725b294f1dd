/*
 * Event handlers for the page. The browse button opens a dialog suited to the selected database
 * type and writes the chosen location into the path box; resizing repaints the page, and a
 * visibility change does nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class wizardPageFloatingLicense
    {
        private void Page_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The dialog is chosen by the selected item's display name, its ItemData name; with
        /// nothing selected, the default string makes the folder branch run.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            string source = StringResources.GetString(97621);
            if (this.databaseTypeCombo.SelectedItem is object)
                source = Convert.ToString(this.databaseTypeCombo.SelectedItem);
            if (string.Equals(source, StringResources.GetString(97621)))
            {
                this.folderBrowserDialog.Description = Application.ProductName;
                try
                {
                    // The folder dialog starts at the directory part of the current path; a
                    // malformed path throws here and is ignored, leaving the dialog's default
                    // folder.
                    if (!string.IsNullOrEmpty(this.PathTextBox.Text))
                        this.folderBrowserDialog.SelectedPath = Path.GetDirectoryName(this.PathTextBox.Text);
                }
                catch
                {
                }

                if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen folder plus the parent's floating license file name becomes the
                    // path, and a missing file is created from the XML template. If the copy
                    // fails, the error is shown but the path stays in the text box.
                    string dbPath = Path.Combine(this.folderBrowserDialog.SelectedPath, this.wizardParent.QlmFloatingLicenseFilename);
                    this.PathTextBox.Text = dbPath;
                    if (!File.Exists(dbPath))
                    {
                        try
                        {
                            File.Copy(QlmLicenseLib.QlmFloatingLicenseMgr.XmlTemplatePath, dbPath);
                        }
                        catch (Exception ex2)
                        {
                            MessageBox.Show(this, ex2.Message, this.wizardParent.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                }
            }
            else if (string.Equals(source, StringResources.GetString(97561)))
            {
                // Clearing FileName keeps an earlier choice from being prefilled in the file
                // dialog.
                this.openFileDialog.Filter = StringResources.GetString(97546);
                this.openFileDialog.FileName = "";
                if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.PathTextBox.Text = this.openFileDialog.FileName;
                }
            }
            else
            {
                // Any other selection opens the connect form, seeded with the current text and
                // skinned with the parent's colors, fonts, image and sizes. On OK, the path box
                // gets the server and database name, formatted with a resource format string.
                QlmConnectToDbFrm2 connectForm = new QlmConnectToDbFrm2(this.PathTextBox.Text);
                connectForm.ApplySkin(this.wizardParent.SkinBackColor, this.wizardParent.SkinForeColor, this.wizardParent.SkinFont, this.wizardParent.HeaderBackColor, this.wizardParent.HeaderForeColor, this.wizardParent.HeaderFont, this.wizardParent.ButtonBackColor, this.wizardParent.ButtonForeColor, this.wizardParent.ButtonFont, this.wizardParent.ButtonBorderColor, this.wizardParent.ButtonHoverColor, this.wizardParent.TextBoxBackColor, this.wizardParent.TextBoxForeColor, this.wizardParent.TextBoxBorderColor, this.wizardParent.LinkColor, this.wizardParent.ErrorColor, this.wizardParent.SuccessColor, this.wizardParent.ButtonImage, new Color?(this.wizardParent.AccentColor), new int?(this.wizardParent.ButtonRadius), new int?(this.wizardParent.BorderSize));
                if (connectForm.ShowDialog() == DialogResult.OK)
                {
                    this.PathTextBox.Text = string.Format(StringResources.GetString(97516), connectForm.DatabaseServer, connectForm.DatabaseName);
                }
            }
        }

        /// <summary>
        /// Repaints the whole page after a resize.
        /// </summary>
        private void Page_Resize(object sender, EventArgs e)
        {
            this.Refresh();
        }
    }
}
