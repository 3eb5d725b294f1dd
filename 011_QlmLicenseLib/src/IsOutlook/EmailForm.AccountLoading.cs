/*
 * Fills the email form when it loads and keeps it in step as the user picks a template or account.
 * The provider combo gets one entry for each of the emailer's SMTP, Graph and Gmail settings that
 * can send, and the current provider is selected in it. That provider's accounts then fill the
 * account list. The emailer's recipients are joined into the To box, and the send mode decides
 * whether the Cc and To boxes are used. Template files fill the template combo; choosing one loads
 * it into the body editor, reads its subject and sets the sending mode. The fields recipientsText,
 * isSending, isBusy and accountProvider carry state between these handlers.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace IsOutlook;

public partial class EmailForm : DevExpress.XtraBars.Ribbon.RibbonForm
{
    /// <summary>
    /// Selects the combo item whose text equals accountProvider's name. If no item matches, it
    /// falls back to the first item. It must run after the three Find methods have filled the
    /// combo.
    /// </summary>
    void SelectProviderItem()
    {
        foreach (string s in contactCombo.Properties.Items)
        {
            if (s == accountProvider.ToString())
            {
                contactCombo.SelectedItem = s;
                return;
            }
        }

        contactCombo.SelectedIndex = 0;
    }

    void LoadAccounts()
    {
        QlmUtils.OutlookAccountData[]? infos = null;
        try
        {
            IsUtils.IsApp.m_evtLog.LogInformation("EmailForm.LoadCombo: Starting", 170, "ctrlEmailForm.cs");

            // Clearing first means the list never mixes accounts from two providers; on a null
            // result it stays empty.
            vip.Properties.Items.Clear();
            // Reads contactCombo.Text, the provider chosen by SelectProviderItem, so this call
            // must follow it.
            infos = QlmUtils.OutlookAccountData.GetAccounts(contactCombo.Text);
            if (infos == null)
            {
                IsUtils.IsApp.m_evtLog.LogInformation("EmailForm.LoadCombo: Completed", 80, "ctrlEmailForm.cs");
                return;
            }

            vip.Properties.Items.AddRange(infos);
            // The first account is selected only when at least one was returned.
            if (vip.Properties.Items.Count > 0)
            {
                vip.SelectedIndex = 0;
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so form loading goes on with whatever the list
            // holds.
            IsUtils.IsApp.m_evtLog.LogException(ex, "EmailForm.LoadCombo: Failed", 105, "ctrlEmailForm.cs");
        }
    }

    /// <summary>
    /// Appends the SMTP provider name only when settings exist and CanSend returns true. It returns
    /// the new item's index, or -1 when nothing was added or an exception was logged.
    /// </summary>
    int FindSmtpAccountIndex()
    {
        var iIndex = -1;

        try
        {
            if (emailer.SmtpSettings != null && emailer.SmtpSettings.CanSend())
            {
                IsUtils.IsApp.m_evtLog.LogInformation(StringTable.Lookup(43880), 175, "ctrlEmailForm.cs");
                iIndex = contactCombo.Properties.Items.Add(IsUtils.EmailAccountProvider.Smtp.ToString());
            }
            else
            {
                IsUtils.IsApp.m_evtLog.LogInformation("EmailForm.GetEmailAccountGoogle: Empty info", 180, "ctrlEmailForm.cs");
            }
        }
        catch (Exception ex)
        {
            IsUtils.IsApp.m_evtLog.LogException(ex, "EmailForm.GetEmailAccountGoogle: Failed", 165, "ctrlEmailForm.cs");
        }
        return iIndex;
    }

    /// <summary>
    /// Works like FindSmtpAccountIndex, but uses the Graph settings and provider name.
    /// </summary>
    int FindGraphAccountIndex()
    {
        var iIndex = -1;

        try
        {
            if (emailer.GraphSettings != null && emailer.GraphSettings.CanSend())
            {
                IsUtils.IsApp.m_evtLog.LogInformation(StringTable.Lookup(42768), 176, "ctrlEmailForm.cs");
                iIndex = contactCombo.Properties.Items.Add(IsUtils.EmailAccountProvider.MicrosoftGraphApi.ToString());
            }
            else
            {
                IsUtils.IsApp.m_evtLog.LogInformation("EmailForm.GetEmailAccountOffice365: Empty info", 181, "ctrlEmailForm.cs");
            }
        }
        catch (Exception ex)
        {
            IsUtils.IsApp.m_evtLog.LogException(ex, "EmailForm.GetEmailAccountOffice365: Failed", 166, "ctrlEmailForm.cs");
        }
        return iIndex;
    }

    /// <summary>
    /// Works like FindSmtpAccountIndex, but uses the Gmail settings and provider name.
    /// </summary>
    int FindGmailAccountIndex()
    {
        var iIndex = -1;

        try
        {
            if (emailer.GmailSettings != null && emailer.GmailSettings.CanSend())
            {
                IsUtils.IsApp.m_evtLog.LogInformation(StringTable.Lookup(42667), 177, "ctrlEmailForm.cs");
                iIndex = contactCombo.Properties.Items.Add(IsUtils.EmailAccountProvider.GmailApi.ToString());
            }
            else
            {
                IsUtils.IsApp.m_evtLog.LogInformation("EmailForm.GetEmailAccountOutLook: Empty info", 182, "ctrlEmailForm.cs");
            }
        }
        catch (Exception ex)
        {
            IsUtils.IsApp.m_evtLog.LogException(ex, "EmailForm.GetEmailAccountOutLook: Failed", 178, "ctrlEmailForm.cs");
        }
        return iIndex;
    }

    /// <summary>
    /// Load handler that fills providers, accounts, recipients, templates and header tooltips in
    /// that order, with a wait cursor shown throughout.
    /// </summary>
    void LoadRecipients(object sender, EventArgs e)
    {
        try
        {
            IsUtils.IsApp.m_evtLog.LogInformation("EmailForm.EmailForm_Load: Starting", 115, "ctrlEmailForm.cs");

            Cursor = Cursors.WaitCursor;

            // Each call appends, so the combo order is SMTP, Graph, Gmail, skipping any provider
            // that cannot send.
            FindSmtpAccountIndex();
            FindGraphAccountIndex();
            FindGmailAccountIndex();
            SelectProviderItem();
            LoadAccounts();

            if (emailer.Recipients != null)
            {
                string sRecipients = string.Empty;
                string sCc = string.Empty;
                // Example: rows named "Ann" and "Bob" give "Ann\r\nBob\r\n". sCc ends up holding
                // only the last row's Subject value, because each row overwrites it.
                foreach (var dr in emailer.Recipients)
                {
                    // The per-row try means a failing row is logged and left out while the other
                    // rows are still added.
                    try
                    {
                        string name = emailer.GetRowValue(dr, "Name");
                        sRecipients = sRecipients + name;
                        sRecipients = sRecipients + "\r\n";
                        sCc = emailer.GetRowValue(dr, "Subject");
                    }
                    catch (Exception ex)
                    {
                        IsUtils.IsApp.m_evtLog.LogException(ex, "EmailForm.EmailForm_Load: Exception 0", 60, "ctrlEmailForm.cs");
                    }
                }

                // recipientsText keeps this joined list so RefreshPreview can restore it after a
                // template without a recipient field.
                toEdit.Text = recipientsText = sRecipients;
                // isSending saves the original send mode for the same restore in RefreshPreview.
                emailer.SendSeparately = isSending = ShouldSendSeparately();

                // Cc is only filled for combined sending; in separate mode it is left as it was.
                if (!emailer.SendSeparately)
                {
                    ccEdit.Text = sCc;
                }

                // In separate mode the To list is fixed, so it is made read-only.
                toEdit.Properties.ReadOnly = emailer.SendSeparately;
            }

            LoadAttachments();

            SetStyleTooltip(toolTipController, headerLabel2, StringTable.Lookup(39990));
            SetStyleTooltip(toolTipController, headerLabel5, StringTable.Lookup(39990));
            SetStyleTooltip(toolTipController, headerLabel4, StringTable.Lookup(39990));
            SetStyleTooltip(toolTipController, headerLabel6, StringTable.Lookup(39990));
            SetStyleTooltip(toolTipController, headerLabel3, StringTable.Lookup(39990));
            SetStyleTooltip(toolTipController, headerLabel1, StringTable.Lookup(39990));
            SetStyleTooltip(toolTipController, headerLabel7, StringTable.Lookup(39990));
        }
        catch (Exception ex)
        {
            // Any failure skips the remaining steps, but finally still restores the cursor.
            IsUtils.IsApp.m_evtLog.LogException(ex, StringTable.Lookup(38155), 115, "ctrlEmailForm.cs");
            return;
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Fills the template combo with a blank entry followed by each matching file in the template
    /// folder.
    /// </summary>
    void LoadAttachments()
    {
        try
        {
            // A missing folder is stored as empty and thrown so that the catch below logs it; the
            // combo then gets no items.
            if (string.IsNullOrEmpty(emailer.TemplateFolder))
            {
                emailer.TemplateFolder = string.Empty;
                throw new Exception(StringTable.Lookup(38848));
            }

            // The blank first entry stands for "no template"; RefreshPreview disables the editor
            // when it is chosen.
            AccountItem emailTemplate = new AccountItem();
            emailTemplate.Text = string.Empty;
            accountComboBox.Properties.Items.Add(emailTemplate);

            FileInfo[] files = new DirectoryInfo(emailer.TemplateFolder).GetFiles(StringTable.Lookup(38468));
            if (files == null)
            {
                return;
            }

            foreach (FileInfo file in files)
            {
                emailTemplate = new AccountItem();
                emailTemplate.Text = file.FullName;
                accountComboBox.Properties.Items.Add(emailTemplate);
            }

            // The blank entry guarantees at least one item, so index 0, meaning no template, is
            // selected by default.
            if (accountComboBox.Properties.Items.Count > 0)
            {
                accountComboBox.SelectedIndex = 0;
            }
        }
        catch (Exception ex)
        {
            // The log message includes the folder so a bad path can be traced.
            string sMessage = string.Format(StringTable.Lookup(35756), emailer.TemplateFolder);
            IsUtils.IsApp.m_evtLog.LogException(ex, sMessage, 5, StringTable.Lookup(35741));
        }
    }

    void OnEditorLoaded(object sender, EventArgs e)
    {
    }

    void OnAttachmentsChanged(object sender, EventArgs e)
    {
    }

    void OnSelectionChanged(object sender, EventArgs e)
    {
    }

    void OnFormClosing(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Runs when a template is chosen. It loads the template as HTML into the editor, fills the
    /// subject, and picks the To text and send mode.
    /// </summary>
    void RefreshPreview(object sender, EventArgs e)
    {
        string sLogText;
        string? sSubject = null;
        DateTime dtModified = default;
        string? sError = null;
        try
        {
            // If nothing is selected, emailTemplate is null and reading Text throws; the catch
            // below logs that.
            AccountItem emailTemplate = (AccountItem)accountComboBox.SelectedItem;
            string sContent = string.Empty;
            if (!string.IsNullOrEmpty(emailTemplate.Text))
            {
                // For a template dir\welcome.html, sContent becomes dir\welcome followed by a
                // suffix looked up from the string table.
                sContent = Path.Combine(Path.GetDirectoryName(emailTemplate.Text),
                    Path.GetFileNameWithoutExtension(emailTemplate.Text) + StringTable.Lookup(36216));
            }
            else
            {
                // The blank entry disables the editor and leaves the subject and To box unchanged.
                bodyEditor.Enabled = false;
                return;
            }

            string sBaseUri = string.Empty;
            if (!string.IsNullOrEmpty(sContent))
            {
                sBaseUri = StringTable.Lookup(36182) + sContent;
            }

            // Creating a new document first discards the previous template's content.
            bodyEditor.CreateNewDocument();
            bodyEditor.Enabled = true;

            sLogText = string.Format(StringTable.Lookup(36189), emailTemplate.Text, sBaseUri);
            IsUtils.IsApp.m_evtLog.LogInformation(sLogText, 85, StringTable.Lookup(36156));

            // The base URI lets relative references in the HTML resolve against sContent.
            bodyEditor.Document.LoadDocument(emailTemplate.Text, DevExpress.XtraRichEdit.DocumentFormat.Html, sBaseUri);

            // A template file that is in use is shown read-only, and isBusy records that state.
            isBusy = IsUtils.IsData.IsFileInUse(emailTemplate.Text);
            bodyEditor.ReadOnly = isBusy;

            // A failed subject read is only logged; subjectEdit still receives whatever value
            // sSubject holds afterwards.
            if (!QlmServerUtils.QlmEmailTemplatesMgr.LoadSubject(emailTemplate.Text, out sSubject, out dtModified, out sError))
            {
                IsUtils.IsApp.m_evtLog.LogWarning(
                    StringTable.Lookup(36302) + emailTemplate.Text + StringTable.Lookup(35850) + sError,
                    240, StringTable.Lookup(36156));
            }

            subjectEdit.Text = sSubject;

            // A body with a recipient field makes To editable, replaces its text with
            // ExpandRecipients, and forces combined sending.
            if (emailer.ContainsRecipientField(bodyEditor.Document.Text))
            {
                toEdit.Properties.ReadOnly = false;
                toEdit.Text = ExpandRecipients(toEdit.Text);
                emailer.SendSeparately = false;
                return;
            }

            // Without such a field, the list and send mode saved during load are restored.
            toEdit.Text = recipientsText;
            emailer.SendSeparately = isSending;
            toEdit.Properties.ReadOnly = emailer.SendSeparately;
        }
        catch (Exception ex)
        {
            IsUtils.IsApp.m_evtLog.LogException(ex, 90, StringTable.Lookup(36156));
        }
    }

    /// <summary>
    /// Sets accountProvider from the selected account; a failed cast is logged and leaves
    /// accountProvider unchanged.
    /// </summary>
    void OnAccountSelected(object sender, EventArgs e)
    {
        try
        {
            QlmUtils.SoEmailAccount info = (QlmUtils.SoEmailAccount)vip.SelectedItem;
            accountProvider = IsUtils.BaseEmailer.GetAccountProvider(info);
        }
        catch (Exception ex)
        {
            IsUtils.IsApp.m_evtLog.LogException(ex, 91, "ctrlEmailForm.cs");
        }
    }

    /// <summary>
    /// Rebuilds the control's tooltip as a super tooltip. It shows the existing title, then the
    /// existing text in the default system font, a separator, and footprint as a second title.
    /// </summary>
    public static void SetStyleTooltip(DevExpress.Utils.ToolTipController toolTipController1, System.Windows.Forms.Control ctrl, string footprint)
    {
        // Any visible hint is hidden before the control's tooltip is replaced.
        toolTipController1.HideHint();

        DevExpress.Utils.SuperToolTip superToolTip = new DevExpress.Utils.SuperToolTip();
        DevExpress.Utils.ToolTipItem toolTipItem = new DevExpress.Utils.ToolTipItem();
        toolTipItem.Text = toolTipController1.GetToolTip(ctrl);
        toolTipItem.Appearance.Font = System.Drawing.SystemFonts.DefaultFont;

        superToolTip.Items.AddTitle(toolTipController1.GetTitle(ctrl));
        superToolTip.Items.Add(toolTipItem);
        superToolTip.Items.AddSeparator();
        superToolTip.Items.AddTitle(footprint);

        toolTipController1.SetSuperTip(ctrl, superToolTip);
    }

    /// <summary>
    /// The ribbon click opens a help topic whose name comes from the string table.
    /// </summary>
    void OnRibbonItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
        IsUtils.IsApp.OpenHelpTopic(StringTable.Lookup(36843));
    }
}
