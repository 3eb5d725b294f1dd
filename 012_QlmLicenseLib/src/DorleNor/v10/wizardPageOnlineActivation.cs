/*
 * Drives a wizard page for online activation, where text typed into a box is checked, handed to
 * the wizard and used to run an activation. The canProceed flag is recomputed from the same two
 * wizard checks by validation, by the Activate click and by ActivateWithEmail. A successful
 * activation copies the trimmed text into controls on the offline-activation and deactivation
 * pages. The finish button's text and action come from the wizard's canClose flag and whether this
 * page is the last one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DorleNor.v10;

[ToolboxItem(false)]
public partial class wizardPageOnlineActivation : QlmWizardPage
{
    private string emailAddress = string.Empty;
    /// <summary>
    /// The pattern has no anchors, so it can match an address embedded inside longer text.
    /// </summary>
    public const string MATCH_EMAIL_REGEXP = @"[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z0-9](?:[A-Z-a-z0-9-]*[A-Za-z0-9])?";
    /// <summary>
    /// True only when both wizard checks passed at the last recompute; the second check is not run
    /// when the first fails.
    /// </summary>
    private bool canProceed;

    public wizardPageOnlineActivation()
    {
        InitializeComponent();
        emailLabel.Text = ActivationKeyLabelTextProvider.GetText();
        offlineButton.Text = InstanceHolder077.abez();
        descriptionLabel.Text = dwn.absn();
    }

    internal void OnEmailBoxEnter(object sender, EventArgs e)
    {
    }

    internal void ClearPlaceholderText(object sender, EventArgs e)
    {
        // The box is cleared only when its text begins with the table string, so text the user
        // typed without that prefix survives.
        if (OrdinalPrefixChecker.StartsWith(emailBox.Text, StringTable.Resolve(46922)))
        {
            emailBox.Text = string.Empty;
        }
    }

    internal void OnEmailBoxLeave(object sender, EventArgs e)
    {
    }

    internal void OnEmailBoxValidating(object sender, CancelEventArgs e)
    {
        if (dwt.absz(PageWizardProvider.GetWizard(this)))
        {
            canProceed = dwu.abtb(this);
            return;
        }
        canProceed = false;
    }

    internal void OnEmailBoxKeyDown(object sender, KeyEventArgs e)
    {
    }

    internal void OnEmailBoxKeyPress(object sender, KeyPressEventArgs e)
    {
    }

    internal void OnEmailBoxKeyUp(object sender, KeyEventArgs e)
    {
    }

    private void OnActivateButtonClick(object sender, EventArgs e)
    {
        // The && short-circuits, so dwu.abtb is never called when dwt.absz returns false.
        canProceed = dwt.absz(PageWizardProvider.GetWizard(this)) && dwu.abtb(this);
        if (canProceed)
        {
            dww.abtf(PageWizardProvider.GetWizard(this), emailBox.Text);
        }
        else
        {
            dwx.abth(PageWizardProvider.GetWizard(this));
        }
        dug.abnz(PageWizardProvider.GetWizard(this), sender, e);
        if (wizardParent.canClose)
        {
            // The dsp.abkr call is skipped when the privacy consent status is already Published.
            if (dir.aaqx(PageWizardProvider.GetWizard(this)) && dsq.abkt(wizardParent) != QlmWizardControl.EPrivacyConsentStatus.Published)
            {
                dsp.abkr(wizardParent);
            }
            bool isLastPage = LastPageTester.IsLastPage(wizardParent, this);
            // For example, canClose true on the last page gives the finish text, and on an earlier
            // page gives the next text.
            FinishButtonUpdater.SetButtonText(wizardParent, this, isLastPage ? FinishButtonTextProvider.Get() : NextButtonTextProvider.Get(), true);
        }
    }

    public override void NextPage()
    {
        PageHider.ztz(this);
    }

    /// <summary>
    /// Sets one of three outcomes: canClose on the last page gives Finish, canClose elsewhere gives
    /// Next, and canClose false gives Cancel whatever the page position.
    /// </summary>
    public override void SetFinishButton()
    {
        if (wizardParent.canClose)
        {
            if (LastPageTester.IsLastPage(wizardParent, this))
            {
                FinishButtonUpdater.SetButtonText(wizardParent, this, FinishButtonTextProvider.Get(), true);
                PageFinishActionSetter.SetAction(this, QlmWizardPage.EFinishButtonAction.Finish);
                return;
            }
            FinishButtonUpdater.SetButtonText(wizardParent, this, NextButtonTextProvider.Get(), true);
            PageFinishActionSetter.SetAction(this, QlmWizardPage.EFinishButtonAction.Next);
            return;
        }
        FinishButtonUpdater.SetButtonText(wizardParent, this, PopupCancelText.Get(), true);
        PageFinishActionSetter.SetAction(this, QlmWizardPage.EFinishButtonAction.Cancel);
    }

    private void OnPageLoad(object sender, EventArgs e)
    {
        // Load, resize and PostInitialize all run this same layout call.
        DeactivationPageSetup.zqp(this);
    }

    public override void PositionControls()
    {
        // With no top or bottom anchor, the button keeps its distance from the right edge but
        // moves vertically as the page resizes.
        activateButton.Anchor = AnchorStyles.Right;
    }

    private void OnOfflineButtonClick(object sender, EventArgs e)
    {
        InstanceHolder085.abfp(PageWizardProvider.GetWizard(this));
    }

    private void ActivateWithEmail(object sender, EventArgs e)
    {
        if (dwt.absz(PageWizardProvider.GetWizard(this)))
        {
            canProceed = dwu.abtb(this);
        }
        else
        {
            canProceed = false;
        }
        // When the checks pass, the message and alert icon are cleared and the method returns
        // without running the activation below.
        if (canProceed)
        {
            messageLabel.Text = string.Empty;
            alertIcon.Image = null;
            infoIcon.Image = dgr.aamx(PageWizardProvider.GetWizard(this));
            return;
        }
        if (!InstanceHolder097.abgn(PageWizardProvider.GetWizard(this)) && !InstanceHolder098.abgp(PageWizardProvider.GetWizard(this)))
        {
            // Runs only when both wizard checks return false; it gets the previously stored text
            // and the current box text.
            SelfHolder223.uas(emailAddress, emailBox.Text);
        }
        if (dia.aapp(PageWizardProvider.GetWizard(this)))
        {
            // The untrimmed text is stored here, while only the trimmed copy is sent to activation
            // and to other pages.
            emailAddress = emailBox.Text;
            string normalizedEmail = TextTrimmer.Trim(emailAddress);
            bool success = false;
            string message = string.Empty;
            // canClose is reset before the call, so the button state shows only this attempt's
            // result.
            PageWizardProvider.GetWizard(this).canClose = false;
            bool warning = false;
            dvw.abrf(PageWizardProvider.GetWizard(this), normalizedEmail, true, true, true, ref success, ref message, ref warning);
            // The ref outputs success, message and warning are not read here; only the wizard's
            // activationSucceeded flag decides propagation.
            if (PageWizardProvider.GetWizard(this).activationSucceeded)
            {
                dvx.abrh(PageWizardProvider.GetWizard(this));
                PageWizardProvider.GetWizard(this).offlineActivationPage.oit.Text = normalizedEmail;
                PageWizardProvider.GetWizard(this).deactivationPage.odv.Text = normalizedEmail;
                bak.wap(PageWizardProvider.GetWizard(this), normalizedEmail);
                dvy.abrj(PageWizardProvider.GetWizard(this));
                PageWizardProvider.GetWizard(this).offlineActivationPage.oiu.Text = ActivationTextProvider.GetText(PageWizardProvider.GetWizard(this));
            }
        }
    }

    private void OnPageResize(object sender, EventArgs e)
    {
        DeactivationPageSetup.zqp(this);
    }

    public override void PostInitialize()
    {
        // The theming and button calls need the wizard, but the layout call below runs even when
        // there is none.
        if (PageWizardProvider.GetWizard(this) != null)
        {
            titleLabel.Text = SelfHolder5012.yiu(wizardParent);
            infoIcon.Image = SkinnedImageProvider.ThemeImage(PageWizardProvider.GetWizard(this), infoIcon.Image);
            logoPicture.Image = SkinnedImageProvider.ThemeImage(PageWizardProvider.GetWizard(this), logoPicture.Image);
            alertIcon.Image = SkinnedImageProvider.ThemeImage(PageWizardProvider.GetWizard(this), alertIcon.Image);
            dvv.abrd(PageWizardProvider.GetWizard(this), activateButton, 1.2);
        }
        DeactivationPageSetup.zqp(this);
    }

    private void OnInfoIconClick(object sender, EventArgs e)
    {
        // The info and alert icons both trigger the same wizard call.
        dwg.abrz(PageWizardProvider.GetWizard(this));
    }

    private void OnAlertIconClick(object sender, EventArgs e)
    {
        dwg.abrz(PageWizardProvider.GetWizard(this));
    }

    private bool ValidateEmail()
    {
        bool isValid = false;
        // Returns true only when both conditions hold; the two wizard updates run only in that
        // case, and any failure leaves the wizard untouched.
        if (SelfHolder385.une(emailBox.Text) > 0)
        {
            if (dti.abmd(emailBox.Text, StringTable.Resolve(46809)))
            {
                isValid = true;
                duk.aboh(PageWizardProvider.GetWizard(this), dgl.aaml(PageWizardProvider.GetWizard(this)), false);
                dwy.abtj(PageWizardProvider.GetWizard(this), dgr.aamx(PageWizardProvider.GetWizard(this)), false);
            }
        }
        return isValid;
    }
}
