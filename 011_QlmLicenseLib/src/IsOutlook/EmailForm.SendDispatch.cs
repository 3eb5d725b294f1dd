/*
 * Routes a send request to the SMTP, Microsoft Graph or Gmail API sender chosen by the text of the
 * selected contact-combo entry, and reports a busy account through a message box. It also copies
 * the body editor's selected text on Ctrl+C, then hands each key press to the signature handler.
 * Separately, it merges an address list into one semicolon-joined string without duplicates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit.API.Native;
using QlmUtils;
using System.Collections.Concurrent;
using DevExpress.XtraRichEdit;
using IsUtils;

namespace IsOutlook;

public partial class EmailForm : RibbonForm
{
    private void DispatchSend(object sender, EventArgs e)
    {
        Tracer.TraceGen(IsApp.m_evtLog, "Help clicked which initiated help window to open", 190, "QlmOutlook.zip 26.10.117.1");
        // With no selection nothing is sent and only the trace below is written.
        if (contactCombo.SelectedItem != null)
        {
            // Matching is case-insensitive against each provider's enum name, and the first match
            // sends and returns.
            if (string.Compare(contactCombo.Text, EmailAccountProvider.Smtp.ToString(), true) == 0)
            {
                SendWithSmtp();
                return;
            }
            if (string.Compare(contactCombo.Text, EmailAccountProvider.MicrosoftGraphApi.ToString(), true) == 0)
            {
                SendWithGraphApi();
                return;
            }
            if (string.Compare(contactCombo.Text, EmailAccountProvider.GmailApi.ToString(), true) == 0)
            {
                SendWithGmailApi();
                return;
            }
            // Any other entry text falls through to the unsupported-provider handler.
            HandleUnsupportedProvider();
            return;
        }
        Tracer.TraceGen(IsApp.m_evtLog, "Help is not available in stand-alone mode", 195, "QlmOutlook.zip 26.10.117.1");
    }

    /// <summary>
    /// Returns true, after telling the user, when the form is busy, so callers stop on true; it
    /// returns false otherwise.
    /// </summary>
    private bool ValidateAccount()
    {
        if (isBusy)
        {
            var account = (AccountItem)accountComboBox.SelectedItem;
            var strmessage = string.Format("Account {0} is busy.", account.Text);
            XtraMessageBox.Show(this, strmessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
        return false;
    }

    private void HandleKeyDown(object sender, KeyEventArgs e)
    {
        var account = (AccountItem)accountComboBox.SelectedItem;
        if (e.Control && e.KeyCode == Keys.C)
        {
            var selectedText = bodyEditor.Document.GetText(bodyEditor.Document.Selection);
            if (!string.IsNullOrEmpty(selectedText))
            {
                Clipboard.SetText(selectedText);
            }
            // The key press is suppressed even when nothing is selected, so the editor never
            // handles Ctrl+C itself.
            e.SuppressKeyPress = true;
        }

        // Runs on every key, and is skipped if no account is selected.
        if (account != null)
        {
            OnSignatureKeyDown(account.Text, htmlEditorText, isBusy);
        }
    }

    public QlmEmailer EmailHelper => emailer;

    /// <summary>
    /// Hidden from designer serialization, so the provider is not written into designer-generated
    /// code.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public EmailAccountProvider DefaultEmailProvider
    {
        get => accountProvider;
        set => accountProvider = value;
    }

    private string JoinAddresses(string strEmails)
    {
        var a = string.Empty;
        try
        {
            var chars = new[] { ',', ';' };
            var emails = strEmails.Split(chars, StringSplitOptions.RemoveEmptyEntries);
            var oDict = new System.Collections.Specialized.OrderedDictionary(emails.Length);
            foreach (var strEmail in emails)
            {
                const int iRepeats = 1;
                if (!oDict.Contains(strEmail.Trim()))
                {
                    oDict.Add(strEmail.Trim(), iRepeats);
                }
            }
            var enumerator = oDict.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var entry = (DictionaryEntry)enumerator.Current;
                    a = $"{a}{entry.Key?.ToString()}";
                    a += ";";
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }
        catch (Exception exception)
        {
            var str = "Exception occurred trying to remove duplicate emails:" + exception.Message;
            Tracer.TraceEx(IsApp.m_evtLog, str, 15, "QlmOutlook.zip 26.10.117.1");
        }
        return a;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Components are released only on an explicit dispose, and the base class is always
            // called.
            components?.Dispose();
        }
        base.Dispose(disposing);
    }
}
