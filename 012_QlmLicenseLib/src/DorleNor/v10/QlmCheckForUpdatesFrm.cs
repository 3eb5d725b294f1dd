using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

using OblaTor;

namespace DorleNor.v10
{
    public partial class QlmCheckForUpdatesFrm : wizardPopupForm
    {
        bool exitProcessAfterInstall = true;
        bool verifyUpdateTrust = true;
        string pinnedPublisher = String.Empty;

        string latestVersion = String.Empty;
        string latestVersionUrl = String.Empty;
        string downloadPath = String.Empty;
        int versionDownloadRetryCount;
        int maxRetries = 3;
        string latestVersionNotes = String.Empty;
        string errorText = String.Empty;

        private const String HtmlVersionMarker = "*** HTML VERSION ***";

        QlmCloudFileInfo cloudFileInfo = null;
        QlmLicenseLib.QlmLicense license;

        WebClient webClient = SelfHolder1962.tyq();
        public QlmCheckForUpdatesFrm(QlmLicenseLib.QlmLicense license, string latestVersion, string latestVersionUrl, string latestVersionNotes, bool exitProcessAfterInstall) :
            this(license,latestVersion,latestVersionUrl,latestVersionNotes,exitProcessAfterInstall,true,string.Empty)
        {
        }

        public QlmCheckForUpdatesFrm(QlmLicenseLib.QlmLicense license, string latestVersion, string latestVersionUrl, string latestVersionNotes, bool exitProcessAfterInstall,bool verifyUpdateTrust,string pinnedPublisher)
        {           
            this.license = license;
            this.latestVersion = latestVersion;
            this.latestVersionUrl = latestVersionUrl;
            this.latestVersionNotes = latestVersionNotes;
            this.exitProcessAfterInstall = exitProcessAfterInstall;
            this.verifyUpdateTrust = verifyUpdateTrust;
            this.pinnedPublisher = pinnedPublisher;
            InitializeComponent();
            ButtonEnabledSetter.syn(webBrowser, true);
            showReleaseNotes(webBrowser, latestVersionNotes);
            lblTitle.Text = SelfHolder120.xfl();
            btnDownload.Text = SelfHolder121.xfn();
            btnInstall.Text = SelfHolder122.xfp();
            btnCancel.Text = SelfHolder123.xfr();
            // The download button's offset is half the width left over beside it, for example a
            // form 707 wide and a button 160 wide give (707 - 160) / 2 = 273.
            ButtonTextSetter.vft(btnDownload, (SelfHolder406.uou(this) - SelfHolder419.upu(btnDownload)) / 2);
            LayoutApplier.wpt(this, pnlHeader, null, pnlBottom, pnlContent, lblTitle);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image DownloadImage
        {
            get { return SelfHolder124.xft(btnDownload); }
            set
            {
                // A null image is ignored, so the designer or default image stays in place.
                if (value != null) SelfHolder002.wwj(btnDownload, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image InstallImage
        {
            get { return SelfHolder124.xft(btnInstall); }
            set
            {
                if (value != null)
                {
                    SelfHolder002.wwj(btnInstall, value);
                }
            }
        }

        void btnClose_Click(object sender, EventArgs e)
        {
            SelfHolder125.xfv(this);
            FormCloser.vmh(this);
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            SelfHolder125.xfv(this);
            FormCloser.vmh(this);
        }

        void cancelWebDownload()
        {
            // Cancelling is attempted only while the client reports it is busy. Errors from
            // cancelling are ignored, because the download is being abandoned anyway.
            if (SelfHolder126.xfx(webClient))
            {
                try
                {
                    SelfHolder127.xfz(webClient);
                }
                catch
                { }
            }
        }

        void QlmCheckForUpdatesFrm_Load(object sender, EventArgs e)
        {
            Form t = SelfHolder128.xgb(this);
            if (t != null)
            {
                // The dialog is placed using the owner's positions minus the dialog's own width
                // and height. This applies only when the form has an owner.
                SelfHolder129.xgd(this, OwnerHorizontalPositionProvider.vpd(t) - SelfHolder406.uou(this));
                SelfHolder130.xgf(this, OwnerVerticalPositionProvider.vox(t) - SelfHolder407.uow(this));
            }
        }

        void btnDownload_Click(object sender, EventArgs e)
        {
            // A user-started download resets the retry budget and any error text left from a
            // previous run.
            versionDownloadRetryCount = 0;
            errorText = String.Empty;
            startDownload(true);
        }

        void _webClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            long bytes = 0;
            try
            {
                SelfHolder133.xgl(progressBar1, SelfHolder132.xgj(e));
                if (SelfHolder134.xgn(progressBar1) >= 100)
                {
                    lblProgress.Text = SelfHolder135.xgp();
                }
                else
                {
                    // The progress text shows kilobytes, for example 3,145,728 bytes received /
                    // 1024 = 3072 KB.
                    bytes = SelfHolder136.xgr(e) / 1024L;
                    lblProgress.Text = SelfHolder323.uik(SelfHolder137.xgt(ref bytes), StringTable.Resolve(41902), SelfHolder138.xgv());
                }
            }
            catch
            { }
        }

        private void _webClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (SelfHolder139.xgx(e))
            {
                this.cancelWebDownload();
            }
            else if (SelfHolder141.xhb(e) != null)
            {
                // Each failed download is retried until versionDownloadRetryCount reaches
                // maxRetries, so with maxRetries = 3 there are up to four attempts in all. Only
                // the first attempt (from btnDownload_Click) asks about overwriting, and retries
                // pass false so the user is not asked again.
                if (versionDownloadRetryCount < maxRetries)
                {
                    versionDownloadRetryCount++;
                    this.cancelWebDownload();
                    // Retries go through startDownload again, which creates a fresh web client and
                    // re-subscribes the handlers, so the old client is cancelled first.
                    startDownload(false);
                    return;
                }

                this.cancelWebDownload();
                // The final error text joins the last exception with any text gathered earlier,
                // such as a failed delete, so earlier causes stay visible.
                errorText = SelfHolder323.uik(ExceptionFormatter.taw(SelfHolder141.xhb(e)), StringTable.Resolve(47773), errorText);
                if (!LicenseKeyValidator.tcg(errorText))
                {
                    SelfHolder482.uur(this, errorText, SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Showing the download button again lets the user start over; the install button
                // stays disabled after a failed download.
                ButtonVisibilitySetter.tfm(btnDownload, true);
                return;
            }

            // Once the download has succeeded, the file is renamed to the name the server gives in
            // the response header, when one is present.
            try
            {
                WebHeaderCollection headers = SelfHolder328.uiu(webClient);
                if (headers != null)
                {
                    string sTmp1 = SelfHolder0602.tod(headers, StringTable.Resolve(46519));
                    string sTmp2 = StringTable.Resolve(46491);
                    if (!LicenseKeyValidator.tcg(sTmp1))
                    {
                        if (SelfHolder310.uhk(sTmp1, StringTable.Resolve(46477)))
                        {
                            int iStart = SelfHolder142.xhd(sTmp1, sTmp2);
                            if (iStart != -1)
                            {
                                string folder = SelfHolder143.xhf(downloadPath);
                                // The substring starts one character past the end of the marker,
                                // which skips the character that follows it. Its length is the
                                // header length minus the start index, the marker length and 2.
                                string fileName = SelfHolder144.xhh(sTmp1, iStart + SelfHolder385.une(sTmp2) + 1, SelfHolder385.une(sTmp1) - iStart - SelfHolder385.une(sTmp2) - 2);
                                // Only the last path segment is kept, so a header value that holds
                                // directories cannot move the file out of the download folder.
                                fileName = System.IO.Path.GetFileName(fileName);
                                // Empty, ".", and ".." names are rejected so the rename target is
                                // always a real file inside the same folder.
                                if (!String.IsNullOrWhiteSpace(fileName) && fileName != "." && fileName != "..")
                                {
                                    fileName = SelfHolder145.xhj(folder, fileName);
                                    bool keepName = false;
                                    if (SelfHolder1752.txa(fileName))
                                    {
                                        // If the user declines to overwrite an existing file with
                                        // the server's name, the file stays under its
                                        // download-time name and the reset below still runs.
                                        if (SelfHolder147.xhn(this, MessageFormatter.szv(SelfHolder146.xhl(), fileName), SelfHolder120.xfl(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) keepName = true;
                                        else SelfHolder306.uhc(fileName);
                                    }
                                    if (!keepName)
                                    {
                                        SelfHolder148.xhp(downloadPath, fileName);
                                        // downloadPath now follows the renamed file, which is the path
                                        // btnInstall_Click verifies and runs.
                                        downloadPath = fileName;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SelfHolder482.uur(this, ExceptionFormatter.taw(ex), SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // This reset also runs after a failed rename, so a file kept under its original name
            // can still be installed.
            lblProgress.Text = String.Empty;
            SelfHolder133.xgl(progressBar1, 100);
            btnDownload.Text = SelfHolder121.xfn();
            // The install button's offset is the form width minus its own width minus a 20 margin,
            // for example 707 - 160 - 20 = 527.
            ButtonTextSetter.vft(btnInstall, SelfHolder406.uou(this) - SelfHolder419.upu(btnInstall) - 20);
            ButtonEnabledSetter.syn(btnInstall, true);
            ButtonVisibilitySetter.tfm(btnDownload, true);
        }

        private void deleteDownloadedFile()
        {
            try
            {
                SelfHolder306.uhc(downloadPath);
            }
            catch (Exception ex)
            {
                // A failed delete is recorded in errorText so it can be shown together with a
                // later download error.
                errorText = ExceptionFormatter.taw(ex);
            }
        }

        private bool isURL(string url)
        {
            return SelfHolder222.uaq(SelfHolder1972.tys(url));
        }

        private void startDownload(bool askOverwrite)
        {
            OblaTor.OblaTor cloudDrive = null;
            try
            {
                // Only URL-shaped values are accepted; any other value is reported and the
                // download button stays available.
                if (!isURL(latestVersionUrl))
                {
                    ButtonVisibilitySetter.tfm(btnDownload, true);
                    SelfHolder482.uur(this, SelfHolder150.xht(), SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A cloud-drive address gets a drive client; for any other URL createCloudDrive
                // returns null and the plain web download path below is used.
                cloudDrive = createCloudDrive(latestVersionUrl);
                if (cloudDrive != null)
                {
                    cloudFileInfo = SelfHolder272.uem(cloudDrive, latestVersionUrl);
                    if (cloudFileInfo != null)
                    {
                        // When the cloud file reports no name, one is built from license data with
                        // '_' separators plus a fixed suffix.
                        if (LicenseKeyValidator.tcg(SelfHolder331.uja(cloudFileInfo)))
                        {
                            SelfHolder218.uai(cloudFileInfo, StringJoiner.szx(SelfHolder152.xhx(LicenseInfoProvider.wrn(license), '_'), StringTable.Resolve(46253)));
                        }
                        else
                        {
                            SelfHolder218.uai(cloudFileInfo, SelfHolder153.xhz(this, SelfHolder331.uja(cloudFileInfo)));
                            // If the reworked name is empty, or its result has length 0, the
                            // license-based fallback name is used instead, so downloadPath never
                            // ends in an empty file name.
                            if (LicenseKeyValidator.tcg(SelfHolder331.uja(cloudFileInfo)) || SelfHolder385.une(SelfHolder340.ujs(SelfHolder331.uja(cloudFileInfo))) == 0)
                            {
                                SelfHolder218.uai(cloudFileInfo, StringJoiner.szx(SelfHolder152.xhx(LicenseInfoProvider.wrn(license), '_'), StringTable.Resolve(46253)));
                            }
                        }
                        downloadPath = SelfHolder145.xhj(getDownloadsFolder(), SelfHolder331.uja(cloudFileInfo));
                    }
                    else
                    {
                        ButtonVisibilitySetter.tfm(btnDownload, true);
                        SelfHolder482.uur(this, SelfHolder213.xmq(), SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    string fileName = SelfHolder291.ufy(latestVersionUrl);
                    downloadPath = SelfHolder145.xhj(getDownloadsFolder(), fileName);
                }

                if (askOverwrite)
                {
                    // Overwriting is checked only when the file already exists. Choosing No leaves
                    // the dialog unchanged and starts no download.
                    if (SelfHolder1752.txa(downloadPath) && SelfHolder147.xhn(this, MessageFormatter.szv(SelfHolder146.xhl(), downloadPath), SelfHolder120.xfl(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        return;
                    }
                }

                ButtonTextSetter.vft(btnDownload, 20);
                ButtonVisibilitySetter.tfm(btnDownload, false);
                ButtonEnabledSetter.syn(lblProgress, true);
                ButtonEnabledSetter.syn(progressBar1, true);
                PanelBackColorWriter.tdq(lblProgress, SelfHolder454.usn());
                SelfHolder155.xid(progressBar1, 0);
                SelfHolder156.xif(progressBar1, 100);

                if (cloudDrive == null)
                {
                    // A new client is created for every attempt, so handlers are attached only to
                    // the client that is doing the current download.
                    webClient = SelfHolder1962.tyq();
                    SelfHolder157.xih(webClient, new AsyncCompletedEventHandler(_webClient_DownloadFileCompleted));
                    SelfHolder158.xij(webClient, new DownloadProgressChangedEventHandler(_webClient_DownloadProgressChanged));
                    SelfHolder159.xil(webClient, SelfHolder1972.tys(latestVersionUrl), downloadPath);
                    return;
                }

                lblProgress.Text = SelfHolder160.xin();
                // The returned task is not awaited, so exceptions from the cloud download do not
                // reach the catch below. Completion is signalled through
                // cloudDrive_CompleteProgress instead.
                downloadFromCloud(cloudDrive, latestVersionUrl, downloadPath);
            }
            catch (Exception ex)
            {
                string message = ExceptionFormatter.taw(ex);
                // The inner exception's text is appended only when it is non-empty, so the message
                // does not end with a blank part.
                if (SelfHolder162.xir(ex) != null)
                {
                    if (!LicenseKeyValidator.tcg(ExceptionFormatter.taw(SelfHolder162.xir(ex))))
                    {
                        message = StringJoiner.szx(message, ExceptionFormatter.taw(SelfHolder162.xir(ex)));
                    }
                }
                SelfHolder482.uur(this, message, SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The url parameter is not used; the data always comes from latestVersionUrl. Zero bytes
        /// are treated as failure: nothing is written, progress resets, and Install stays disabled.
        /// </summary>
        private async Task<byte[]> downloadFromCloud(OblaTor.OblaTor cloud, string url, string saveToPath)
        {
            try
            {
                byte[] data = await SelfHolder212.xmo(cloud, latestVersionUrl);
                if (data.Length != 0)
                {
                    SelfHolder1832.txq(saveToPath, data);
                }
                else
                {
                    lblProgress.Text = SelfHolder213.xmq();
                    SelfHolder133.xgl(progressBar1, 0);
                    ButtonEnabledSetter.syn(btnInstall, false);
                    ButtonVisibilitySetter.tfm(btnDownload, true);
                }
                return data;
            }
            catch (Exception ex)
            {
                lblProgress.Text = SelfHolder213.xmq();
                SelfHolder133.xgl(progressBar1, 0);
                ButtonEnabledSetter.syn(btnInstall, false);
                ButtonVisibilitySetter.tfm(btnDownload, true);
                SelfHolder482.uur(this, ExceptionFormatter.taw(ex), SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Returns a Google Drive or OneDrive client based on the normalized URL, or null for an
        /// ordinary web URL. Credentials are read from the license, and any lookup error text is
        /// collected in error.
        /// </summary>
        private OblaTor.OblaTor createCloudDrive(string url)
        {
            string error = null;
            string normalizedUrl = StringNormalizer.wsf(url);
            if (SelfHolder317.uhy(normalizedUrl, StringTable.Resolve(45500)))
            {
                string clientSecret = SelfHolder165.xix(license, string.Empty, StringTable.Resolve(45456), StringTable.Resolve(45446), ref error);
                string clientId = SelfHolder165.xix(license, string.Empty, StringTable.Resolve(45456), StringTable.Resolve(45530), ref error);
                OblaTor.QlmGoogleDrive googleDrive = SelfHolder166.xiz();
                SelfHolder167.xjb(googleDrive, StringTable.Resolve(45510), clientId, clientSecret);
                // Both progress events are wired here, so every drive returned by this method
                // reports to the same handlers.
                googleDrive.DownloadProgress += cloudDrive_DownloadProgress;
                googleDrive.CompleteProgress += cloudDrive_CompleteProgress;
                return googleDrive;
            }

            if (SelfHolder317.uhy(normalizedUrl, StringTable.Resolve(45093)) || SelfHolder317.uhy(normalizedUrl, StringTable.Resolve(45134)) || SelfHolder310.uhk(normalizedUrl, StringTable.Resolve(51625)))
            {
                OblaTor.QlmOneDrive oneDrive = SelfHolder168.xjd(SelfHolder165.xix(license, string.Empty, StringTable.Resolve(45456), StringTable.Resolve(51681), ref error), true);
                oneDrive.DownloadProgress += cloudDrive_DownloadProgress;
                oneDrive.CompleteProgress += cloudDrive_CompleteProgress;
                return oneDrive;
            }

            return null;
        }

        /// <summary>
        /// Drive events can arrive on a worker thread, so the UI update is marshalled through the
        /// progress bar.
        /// </summary>
        private void cloudDrive_CompleteProgress(object sender, OblaTor.CloudDriveEventArgs e)
        {
            SelfHolder169.xjf(progressBar1, new MethodInvoker(showDownloadComplete));
        }

        private void cloudDrive_DownloadProgress(object sender, OblaTor.CloudDriveEventArgs e)
        {
            try
            {
                SelfHolder169.xjf(progressBar1, new MethodInvoker(() =>
                {
                    // The percentage is bytes received * 100 / the file's total size, for example
                    // 512,000 * 100 / 1,024,000 = 50. A total size of zero would throw here,
                    // inside the marshalled call.
                    int percentage = (int)(SelfHolder209.xmh(e) * 100L / SelfHolder273.ueo(cloudFileInfo));
                    SelfHolder133.xgl(progressBar1, percentage);
                }));
                SelfHolder169.xjf(lblProgress, new MethodInvoker(() =>
                {
                    if (SelfHolder134.xgn(progressBar1) >= 100)
                    {
                        lblProgress.Text = SelfHolder135.xgp();
                        return;
                    }
                    // Until any bytes arrive, only the drive-reported value is shown, without a
                    // size.
                    if (SelfHolder209.xmh(e) > 0L)
                    {
                        long bytes = SelfHolder209.xmh(e) / 1024L;
                        lblProgress.Text = SelfHolder211.xmm(StringTable.Resolve(39681), SelfHolder0302.ToText(SelfHolder210.xmj(e)), SelfHolder137.xgt(ref bytes), SelfHolder138.xgv());
                        return;
                    }
                    lblProgress.Text = MessageFormatter.szv(StringTable.Resolve(39798), SelfHolder0302.ToText(SelfHolder210.xmj(e)));
                }));
            }
            catch (Exception ex)
            {
                // Errors while posting progress are only logged, so a progress failure never stops
                // the download.
                SelfHolder0332.tma(ExceptionFormatter.taw(ex));
            }
        }

        private string getDownloadsFolder()
        {
            return SelfHolder0302.ToText(SelfHolder171.xjj(StringTable.Resolve(49618), StringTable.Resolve(49316), string.Empty));
        }

        /// <summary>
        /// The installer is started hidden with fixed arguments from the string table. Flags on the
        /// start info are set through helpers before the process starts.
        /// </summary>
        private void runInstaller(string packageFilePath)
        {
            ProcessStartInfo installProcessInfo = SelfHolder0442.tmx();
            SelfHolder0452.tmz(installProcessInfo, packageFilePath);
            SelfHolder172.xjl(installProcessInfo, StringTable.Resolve(56695));
            SelfHolder0462.tnb(installProcessInfo, true);
            SelfHolder173.xjn(installProcessInfo, true);
            SelfHolder174.xjp(installProcessInfo, ProcessWindowStyle.Hidden);
            SelfHolder0472.tnd(installProcessInfo);
        }

        private bool isInstalled(string prog)
        {
            return SelfHolder175.xjr(prog);
        }

        private String getPinnedPublisher()
        {
            return pinnedPublisher ?? String.Empty;
        }

        /// <summary>
        /// Returns true without any check when trust verification is turned off. Otherwise it
        /// checks the signature against the pinned publisher; an empty pin is passed as-is to the
        /// check. On failure it builds a message that depends on the failure code.
        /// </summary>
        private bool verifyFile(string packageFilePath, out string verifyErrorText)
        {
            // failureCode and signerSummary are filled in only by the trust check, and are read
            // only after it fails.
            PelreBex.IsVerifyTrust.VerifyFailure failureCode = default;
            string signerSummary = null;
            verifyErrorText = String.Empty;
            if (!verifyUpdateTrust) return true;

            if (SelfHolder177.xjv(packageFilePath, getPinnedPublisher(), ref failureCode, ref signerSummary))
            {
                verifyErrorText = String.Empty;
                return true;
            }

            switch (failureCode)
            {
                case PelreBex.IsVerifyTrust.VerifyFailure.FileMissing:
                    verifyErrorText = SelfHolder178.xjx();
                    break;
                case PelreBex.IsVerifyTrust.VerifyFailure.PublisherMismatch:
                    verifyErrorText = MessageFormatter.szv(SelfHolder179.xjz(), signerSummary);
                    break;
                default:
                    verifyErrorText = MessageFormatter.szv(SelfHolder180.xkb(), signerSummary);
                    break;
            }
            return false;
        }

        void btnInstall_Click(object sender, EventArgs e)
        {
            string verifyErrorText;
            try
            {
                // The installer runs only after it passes verification, and verifyFile is called
                // on every click, so a file changed after download is checked again.
                if (!verifyFile(downloadPath, out verifyErrorText))
                {
                    SelfHolder482.uur(this, MessageFormatter.szv(SelfHolder182.xkf(), verifyErrorText), SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                runInstaller(downloadPath);
                if (exitProcessAfterInstall)
                {
                    // The application exits right after starting the installer, so files the
                    // installer replaces are not held open by this process.
                    ExitHandler.tbc(5);
                }
            }
            catch (Exception ex)
            {
                SelfHolder482.uur(this, ExceptionFormatter.taw(ex), SelfHolder120.xfl(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
            set
            {
                LabelForeColorWriter.tey(lblProgress, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                ButtonBackColorSetter.wpz(btnDownload, value);
                ButtonBorderColorSetter.wqb(btnDownload, value);
                ButtonBackColorSetter.wpz(btnInstall, value);
                ButtonBorderColorSetter.wqb(btnInstall, value);
                ButtonBackColorSetter.wpz(btnCancel, value);
                ButtonBorderColorSetter.wqb(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor
        {
            set
            {
                SelfHolder051.xad(this, value);
                ButtonBorderSetter.wql(btnClose, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText
        {
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons
        {
            set
            {
                base.BorderColorButtons = value;
                ButtonBorderSetter.wql(btnDownload, value);
                ButtonBorderSetter.wql(btnInstall, value);
                ButtonBorderSetter.wql(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            set
            {
                SelfHolder088.xcz(btnDownload, value, 40);
                SelfHolder088.xcz(btnInstall, value, 40);
                SelfHolder088.xcz(btnCancel, value, 20);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                ButtonForeColorSetter.wqd(btnDownload, value);
                ButtonForeColorSetter.wqd(btnInstall, value);
                ButtonForeColorSetter.wqd(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                ButtonHoverBackColorSetter.wqf(btnDownload, value);
                ButtonHoverBackColorSetter.wqf(btnInstall, value);
                ButtonHoverBackColorSetter.wqf(btnCancel, value);
                SelfHolder184.xkj(progressBar1, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                ButtonHoverForeColorSetter.wqh(btnDownload, value);
                ButtonHoverForeColorSetter.wqh(btnInstall, value);
                ButtonHoverForeColorSetter.wqh(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormLeftPanelColor
        {
            set
            {
                PanelBackColorWriter.tdq(pnlActions, value);
            }
        }

        /// <summary>
        /// When the browser has no document yet, the HTML is set directly. Otherwise the existing
        /// document is reused and rewritten.
        /// </summary>
        private void showReleaseNotes(WebBrowser browser, string html)
        {
            if (SelfHolder186.xkn(SelfHolder185.xkl(browser), null))
            {
                SelfHolder187.xkp(browser, html);
                return;
            }
            SelfHolder188.xkr(SelfHolder185.xkl(browser), true);
            SelfHolder189.xkt(SelfHolder185.xkl(browser), html);
        }

        /// <summary>
        /// Release-note links open outside the dialog, and the event's return value is set to false
        /// so the embedded browser does not navigate away from the notes.
        /// </summary>
        private void releaseNotesLink_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlElement link = sender as HtmlElement;
            if (SelfHolder190.xkv(link, null))
            {
                SelfHolder192.xkz(SelfHolder191.xkx(link, StringTable.Resolve(56704)), "", false, ProcessWindowStyle.Normal, true);
                SelfHolder193.xlb(e, false);
            }
        }

        /// <summary>
        /// Link handlers are attached each time a document finishes loading, because rewriting the
        /// notes replaces all elements.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            System.Collections.IEnumerator links = SelfHolder195.xlf(SelfHolder194.xld(SelfHolder185.xkl(webBrowser), StringTable.Resolve(56190)));
            try
            {
                while (SelfHolder446.MoveNext2(links))
                {
                    SelfHolder196.xlh((HtmlElement)SelfHolder434.GetCurrent(links), new HtmlElementEventHandler(releaseNotesLink_Click));
                }
            }
            finally
            {
                // The enumerator is disposed only when it implements IDisposable, which the
                // non-generic IEnumerator does not guarantee.
                IDisposable disposable = links as IDisposable;
                if (disposable != null)
                {
                    StreamDisposer.tcm(disposable);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                StreamDisposer.tcm(components);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = ContainerFactory.vgb();
            ResourceManagerFactory.tcs(TypeHandleProvider.tcq(typeof(QlmCheckForUpdatesFrm).TypeHandle));
            pnlHeader = PanelFactory.tcu();
            btnClose = ButtonFactory.wur();
            lblTitle = LabelFactory.tcy();
            btnCancel = ButtonFactory.wur();
            pnlBottom = PanelFactory.tcu();
            pnlActions = PanelFactory.tcu();
            progressBar1 = SelfHolder197.xlj();
            btnInstall = ButtonFactory.wur();
            lblProgress = LabelFactory.tcy();
            btnDownload = ButtonFactory.wur();
            pnlContent = PanelFactory.tcu();
            webBrowser = SelfHolder198.xll();
            ControlChildrenClearer.tdi(pnlHeader);
            ControlReleaser.tdk(btnClose);
            ControlReleaser.tdk(btnCancel);
            ControlChildrenClearer.tdi(pnlBottom);
            ControlChildrenClearer.tdi(pnlActions);
            ControlReleaser.tdk(btnInstall);
            ControlReleaser.tdk(btnDownload);
            ControlChildrenClearer.tdi(pnlContent);
            ControlFormInitializer.tdm(this);

            PanelBackColorWriter.tdq(pnlHeader, ColorProvider3.tgk());
            ControlAdder2.tdu(ChildrenProvider.tds(pnlHeader), btnClose);
            ControlAdder2.tdu(ChildrenProvider.tds(pnlHeader), lblTitle);
            DockSetter.tdw(pnlHeader, DockStyle.Top);
            LocationSetter.tdy(pnlHeader, new Point(0, 0));
            ControlNameSetter.tec(pnlHeader, StringTable.Resolve(57668));
            SizeSetter.tee(pnlHeader, new Size(707, 38));
            TabIndexSetter.teg(pnlHeader, 95);

            ButtonVisibleSetter.wvz(btnClose, false);
            ButtonBackColorSetter.wpz(btnClose, SelfHolder454.usn());
            AnchorSetter.tek(btnClose, AnchorStyles.Top | AnchorStyles.Right);
            AutoValidateSetter.wwb(btnClose, AutoValidate.Disable);
            PanelBackColorWriter.tdq(btnClose, SelfHolder454.usn());
            ButtonBorderSetter.wql(btnClose, BackColorProvider.tdo());
            ButtonSizeSetter.wov(btnClose, 6);
            ButtonTextSetter2.wwd(btnClose, null);
            ButtonTabSetter.wwf(btnClose, BackColorProvider.tdo());
            FlatStyleSetter.teq(btnClose, FlatStyle.Flat);
            FontSetter.teu(btnClose, SelfHolder054.xaj(StringTable.Resolve(57639), 8.25f, FontStyle.Regular, GraphicsUnit.Point));
            LabelForeColorWriter.tey(btnClose, SelfHolder199.xln());
            SelfHolder001.wwh(btnClose, Color.Empty);
            SelfHolder002.wwj(btnClose, SelfHolder200.xlp());
            SelfHolder003.wwl(btnClose, null);
            SelfHolder004.wwn(btnClose, null);
            SelfHolder005.wwp(btnClose, null);
            SelfHolder006.wwr(btnClose, 0);
            SelfHolder007.wwt(btnClose, 0);
            SelfHolder008.wwv(btnClose, false);
            SelfHolder009.wwx(btnClose, 0d);
            SelfHolder010.wwz(btnClose, false);
            SelfHolder011.wxb(btnClose, 0d);
            SelfHolder053.xah(btnClose, SelfHolder200.xlp());
            SelfHolder012.wxd(btnClose, null);
            SelfHolder013.wxf(btnClose, ContentAlignment.MiddleCenter);
            SelfHolder014.wxh(btnClose, false);
            LocationSetter.tdy(btnClose, new Point(665, 3));
            ControlNameSetter.tec(btnClose, StringTable.Resolve(55860));
            ButtonBorderColorSetter.wqb(btnClose, SelfHolder454.usn());
            ButtonHoverBackColorSetter.wqf(btnClose, BackColorProvider.tdo());
            ButtonHoverForeColorSetter.wqh(btnClose, ColorFactory.tew());
            MarginSetter.vvp(btnClose, new Padding(5));
            SelfHolder015.wxj(btnClose, false);
            SizeSetter.tee(btnClose, new Size(30, 30));
            SelfHolder016.wxl(btnClose, PictureBoxSizeMode.Zoom);
            TabIndexSetter.teg(btnClose, 75);
            FlatAppearanceSetter.tfa(btnClose, false);
            ButtonForeColorSetter.wqd(btnClose, SelfHolder199.xln());
            SelfHolder017.wxn(btnClose, SelfHolder054.xaj(StringTable.Resolve(57639), 8.25f, FontStyle.Regular, GraphicsUnit.Point));
            SelfHolder018.wxp(btnClose, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnClose, false);
            SelfHolder019.wxr(btnClose, 10);
            ClickHandlerBinder.tfe(btnClose, new EventHandler(btnClose_Click));

            AutoSizeSetter.tfg(lblTitle, true);
            FontSetter.teu(lblTitle, FontFactory.tes(StringTable.Resolve(56220), 12f));
            LabelForeColorWriter.tey(lblTitle, ColorFactory.tew());
            LocationSetter.tdy(lblTitle, new Point(6, 9));
            ControlNameSetter.tec(lblTitle, StringTable.Resolve(57607));
            SizeSetter.tee(lblTitle, new Size(130, 19));
            TabIndexSetter.teg(lblTitle, 58);
            lblTitle.Text = StringTable.Resolve(57701);

            ButtonVisibleSetter.wvz(btnCancel, false);
            ButtonBackColorSetter.wpz(btnCancel, SystemColorProvider.tfk());
            AnchorSetter.tek(btnCancel, AnchorStyles.Top | AnchorStyles.Right);
            AutoValidateSetter.wwb(btnCancel, AutoValidate.Disable);
            PanelBackColorWriter.tdq(btnCancel, SystemColorProvider.tfk());
            ImageLayoutSetter.vvj(btnCancel, ImageLayout.Stretch);
            ButtonBorderSetter.wql(btnCancel, BackColorProvider.tdo());
            ButtonSizeSetter.wov(btnCancel, 20);
            ButtonTextSetter2.wwd(btnCancel, StringTable.Resolve(56263));
            BackgroundImageSetter.tgc(btnCancel, BackgroundImageLayoutProvider.tga());
            ButtonTabSetter.wwf(btnCancel, BackColorProvider.tdo());
            FlatStyleSetter.teq(btnCancel, FlatStyle.Flat);
            FontSetter.teu(btnCancel, FontFactory.tes(StringTable.Resolve(56220), 11f));
            LabelForeColorWriter.tey(btnCancel, ColorFactory.tew());
            SelfHolder001.wwh(btnCancel, SelfHolder454.usn());
            SelfHolder002.wwj(btnCancel, null);
            SelfHolder003.wwl(btnCancel, null);
            SelfHolder004.wwn(btnCancel, null);
            SelfHolder005.wwp(btnCancel, null);
            SelfHolder006.wwr(btnCancel, 0);
            SelfHolder007.wwt(btnCancel, 0);
            SelfHolder008.wwv(btnCancel, true);
            SelfHolder009.wwx(btnCancel, 0d);
            SelfHolder010.wwz(btnCancel, true);
            SelfHolder011.wxb(btnCancel, 50d);
            SelfHolder012.wxd(btnCancel, null);
            SelfHolder013.wxf(btnCancel, ContentAlignment.MiddleLeft);
            ImeModeSetter.tge(btnCancel, ImeMode.Off);
            SelfHolder014.wxh(btnCancel, false);
            LocationSetter.tdy(btnCancel, new Point(600, 5));
            PaddingSetter2.tea(btnCancel, new Padding(4, 5, 4, 5));
            ControlNameSetter.tec(btnCancel, StringTable.Resolve(56135));
            ButtonBorderColorSetter.wqb(btnCancel, SystemColorProvider.tfk());
            ButtonHoverBackColorSetter.wqf(btnCancel, ButtonColorProvider.tfy());
            ButtonHoverForeColorSetter.wqh(btnCancel, ColorFactory.tew());
            SelfHolder015.wxj(btnCancel, false);
            SizeSetter.tee(btnCancel, new Size(94, 28));
            SelfHolder016.wxl(btnCancel, PictureBoxSizeMode.Normal);
            TabIndexSetter.teg(btnCancel, 56);
            btnCancel.Text = StringTable.Resolve(56263);
            ButtonForeColorSetter.wqd(btnCancel, ColorFactory.tew());
            SelfHolder017.wxn(btnCancel, FontFactory.tes(StringTable.Resolve(56220), 11f));
            SelfHolder018.wxp(btnCancel, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnCancel, false);
            SelfHolder019.wxr(btnCancel, 0);
            ClickHandlerBinder.tfe(btnCancel, new EventHandler(btnCancel_Click));

            PanelBackColorWriter.tdq(pnlBottom, ColorProvider3.tgk());
            ControlAdder2.tdu(ChildrenProvider.tds(pnlBottom), btnCancel);
            DockSetter.tdw(pnlBottom, DockStyle.Bottom);
            LocationSetter.tdy(pnlBottom, new Point(0, 451));
            ControlNameSetter.tec(pnlBottom, StringTable.Resolve(56199));
            SizeSetter.tee(pnlBottom, new Size(707, 38));
            TabIndexSetter.teg(pnlBottom, 97);

            PanelBackColorWriter.tdq(pnlActions, SelfHolder096.xdp());
            ControlAdder2.tdu(ChildrenProvider.tds(pnlActions), progressBar1);
            ControlAdder2.tdu(ChildrenProvider.tds(pnlActions), btnInstall);
            ControlAdder2.tdu(ChildrenProvider.tds(pnlActions), lblProgress);
            ControlAdder2.tdu(ChildrenProvider.tds(pnlActions), btnDownload);
            DockSetter.tdw(pnlActions, DockStyle.Bottom);
            LocationSetter.tdy(pnlActions, new Point(0, 355));
            ControlNameSetter.tec(pnlActions, StringTable.Resolve(56305));
            SizeSetter.tee(pnlActions, new Size(700, 58));
            TabIndexSetter.teg(pnlActions, 100);

            LocationSetter.tdy(progressBar1, new Point(250, 31));
            PanelBackColorWriter.tdq(progressBar1, DefaultBrushProvider.wll());
            SelfHolder184.xkj(progressBar1, ButtonColorProvider.tfy());
            ControlNameSetter.tec(progressBar1, StringTable.Resolve(54101));
            SizeSetter.tee(progressBar1, new Size(235, 15));
            TabIndexSetter.teg(progressBar1, 61);
            ButtonEnabledSetter.syn(progressBar1, false);

            ButtonVisibleSetter.wvz(btnInstall, false);
            ButtonBackColorSetter.wpz(btnInstall, SystemColorProvider.tfk());
            AutoValidateSetter.wwb(btnInstall, AutoValidate.Disable);
            PanelBackColorWriter.tdq(btnInstall, SystemColorProvider.tfk());
            ImageLayoutSetter.vvj(btnInstall, ImageLayout.Stretch);
            ButtonBorderSetter.wql(btnInstall, BackColorProvider.tdo());
            ButtonSizeSetter.wov(btnInstall, 40);
            ButtonTextSetter2.wwd(btnInstall, StringTable.Resolve(56253));
            BackgroundImageSetter.tgc(btnInstall, BackgroundImageLayoutProvider.tga());
            ButtonTabSetter.wwf(btnInstall, BackColorProvider.tdo());
            TabStopSetter.teo(ControlCollectionGetter.tem(btnInstall), 0);
            FlatStyleSetter.teq(btnInstall, FlatStyle.Flat);
            FontSetter.teu(btnInstall, FontFactory.tes(StringTable.Resolve(56220), 11f));
            LabelForeColorWriter.tey(btnInstall, FormColorProvider.tgg());
            SelfHolder001.wwh(btnInstall, SelfHolder454.usn());
            SelfHolder002.wwj(btnInstall, SelfHolder201.xlr());
            SelfHolder202.xlt(btnInstall, true);
            SelfHolder003.wwl(btnInstall, null);
            SelfHolder004.wwn(btnInstall, null);
            SelfHolder005.wwp(btnInstall, null);
            SelfHolder006.wwr(btnInstall, 0);
            SelfHolder007.wwt(btnInstall, 0);
            SelfHolder008.wwv(btnInstall, true);
            SelfHolder009.wwx(btnInstall, 0d);
            SelfHolder010.wwz(btnInstall, true);
            SelfHolder011.wxb(btnInstall, 0d);
            SelfHolder053.xah(btnInstall, SelfHolder201.xlr());
            SelfHolder012.wxd(btnInstall, null);
            SelfHolder013.wxf(btnInstall, ContentAlignment.MiddleLeft);
            SelfHolder014.wxh(btnInstall, true);
            LocationSetter.tdy(btnInstall, new Point(544, 7));
            ControlNameSetter.tec(btnInstall, StringTable.Resolve(55961));
            ButtonBorderColorSetter.wqb(btnInstall, SystemColorProvider.tfk());
            ButtonHoverBackColorSetter.wqf(btnInstall, ButtonColorProvider.tfy());
            ButtonHoverForeColorSetter.wqh(btnInstall, ColorFactory.tew());
            MarginSetter.vvp(btnInstall, new Padding(5));
            SelfHolder015.wxj(btnInstall, false);
            SizeSetter.tee(btnInstall, new Size(160, 47));
            SelfHolder016.wxl(btnInstall, PictureBoxSizeMode.Normal);
            TabIndexSetter.teg(btnInstall, 60);
            btnInstall.Text = StringTable.Resolve(56253);
            ButtonForeColorSetter.wqd(btnInstall, FormColorProvider.tgg());
            SelfHolder017.wxn(btnInstall, FontFactory.tes(StringTable.Resolve(56220), 11f));
            SelfHolder018.wxp(btnInstall, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnInstall, false);
            ButtonEnabledSetter.syn(btnInstall, false);
            SelfHolder019.wxr(btnInstall, 0);
            ClickHandlerBinder.tfe(btnInstall, new EventHandler(btnInstall_Click));

            AutoSizeSetter.tfg(lblProgress, true);
            PanelBackColorWriter.tdq(lblProgress, SelfHolder454.usn());
            SelfHolder203.xlv(lblProgress, FlatStyle.Flat);
            FontSetter.teu(lblProgress, FontFactory.tes(StringTable.Resolve(56220), 12f));
            LocationSetter.tdy(lblProgress, new Point(250, 5));
            ControlNameSetter.tec(lblProgress, StringTable.Resolve(59773));
            SizeSetter.tee(lblProgress, new Size(56, 19));
            TabIndexSetter.teg(lblProgress, 59);
            lblProgress.Text = StringTable.Resolve(59320);
            ButtonEnabledSetter.syn(lblProgress, false);

            ButtonVisibleSetter.wvz(btnDownload, false);
            ButtonBackColorSetter.wpz(btnDownload, SystemColorProvider.tfk());
            AutoValidateSetter.wwb(btnDownload, AutoValidate.Disable);
            PanelBackColorWriter.tdq(btnDownload, SystemColorProvider.tfk());
            ImageLayoutSetter.vvj(btnDownload, ImageLayout.Stretch);
            ButtonBorderSetter.wql(btnDownload, BackColorProvider.tdo());
            ButtonSizeSetter.wov(btnDownload, 40);
            ButtonTextSetter2.wwd(btnDownload, StringTable.Resolve(55899));
            BackgroundImageSetter.tgc(btnDownload, BackgroundImageLayoutProvider.tga());
            ButtonTabSetter.wwf(btnDownload, BackColorProvider.tdo());
            TabStopSetter.teo(ControlCollectionGetter.tem(btnDownload), 0);
            FlatStyleSetter.teq(btnDownload, FlatStyle.Flat);
            FontSetter.teu(btnDownload, FontFactory.tes(StringTable.Resolve(56220), 11f));
            LabelForeColorWriter.tey(btnDownload, FormColorProvider.tgg());
            SelfHolder001.wwh(btnDownload, SelfHolder454.usn());
            SelfHolder002.wwj(btnDownload, SelfHolder204.xlx());
            SelfHolder202.xlt(btnDownload, true);
            SelfHolder003.wwl(btnDownload, null);
            SelfHolder004.wwn(btnDownload, null);
            SelfHolder005.wwp(btnDownload, null);
            SelfHolder006.wwr(btnDownload, 0);
            SelfHolder007.wwt(btnDownload, 0);
            SelfHolder008.wwv(btnDownload, true);
            SelfHolder009.wwx(btnDownload, 0d);
            SelfHolder010.wwz(btnDownload, true);
            SelfHolder011.wxb(btnDownload, 0d);
            SelfHolder053.xah(btnDownload, SelfHolder204.xlx());
            SelfHolder012.wxd(btnDownload, null);
            SelfHolder013.wxf(btnDownload, ContentAlignment.MiddleLeft);
            SelfHolder014.wxh(btnDownload, true);
            LocationSetter.tdy(btnDownload, new Point(5, 7));
            ControlNameSetter.tec(btnDownload, StringTable.Resolve(58946));
            ButtonBorderColorSetter.wqb(btnDownload, SystemColorProvider.tfk());
            ButtonHoverBackColorSetter.wqf(btnDownload, ButtonColorProvider.tfy());
            ButtonHoverForeColorSetter.wqh(btnDownload, ColorFactory.tew());
            MarginSetter.vvp(btnDownload, new Padding(5));
            SelfHolder015.wxj(btnDownload, false);
            SizeSetter.tee(btnDownload, new Size(160, 47));
            SelfHolder016.wxl(btnDownload, PictureBoxSizeMode.Normal);
            TabIndexSetter.teg(btnDownload, 30);
            btnDownload.Text = StringTable.Resolve(55899);
            ButtonForeColorSetter.wqd(btnDownload, FormColorProvider.tgg());
            SelfHolder017.wxn(btnDownload, FontFactory.tes(StringTable.Resolve(56220), 11f));
            SelfHolder018.wxp(btnDownload, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnDownload, false);
            SelfHolder019.wxr(btnDownload, 0);
            ClickHandlerBinder.tfe(btnDownload, new EventHandler(btnDownload_Click));

            ControlAdder2.tdu(ChildrenProvider.tds(pnlContent), webBrowser);
            ControlAdder2.tdu(ChildrenProvider.tds(pnlContent), pnlActions);
            LocationSetter.tdy(pnlContent, new Point(4, 37));
            ControlNameSetter.tec(pnlContent, StringTable.Resolve(57739));
            SizeSetter.tee(pnlContent, new Size(700, 413));
            TabIndexSetter.teg(pnlContent, 101);

            DockSetter.tdw(webBrowser, DockStyle.Fill);
            SelfHolder205.xlz(webBrowser, false);
            LocationSetter.tdy(webBrowser, new Point(0, 0));
            PaddingSetter2.tea(webBrowser, new Padding(10));
            SelfHolder206.xmb(webBrowser, new Size(20, 20));
            ControlNameSetter.tec(webBrowser, StringTable.Resolve(56049));
            SizeSetter.tee(webBrowser, new Size(700, 355));
            TabIndexSetter.teg(webBrowser, 101);
            SelfHolder207.xmd(webBrowser, new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted));

            AutoScaleDimensionsSetter.tgy(this, new SizeF(96f, 96f));
            AutoScaleModeSetter.tha(this, AutoScaleMode.Dpi);
            ClientSizeSetter.thc(this, new Size(707, 489));
            ControlAdder2.tdu(ControlParentProvider.the(this), pnlContent);
            ControlAdder2.tdu(ControlParentProvider.the(this), pnlHeader);
            ControlAdder2.tdu(ControlParentProvider.the(this), pnlBottom);
            BorderStyleSetter2.thg(this, FormBorderStyle.None);
            ControlLocalizer.thk(this, StringTable.Resolve(56157));
            ResizeSetter.vnd(this, false);
            StartPositionSetter.vnf(this, FormStartPosition.CenterParent);
            this.Text = StringTable.Resolve(56157);
            LoadHandlerBinder.vnj(this, new EventHandler(QlmCheckForUpdatesFrm_Load));
            ControlAutoSizeSetter.thm(pnlHeader, false);
            ControlClearer.tho(pnlHeader);
            ControlFocusSetter.thq(btnClose);
            ControlFocusSetter.thq(btnCancel);
            ControlAutoSizeSetter.thm(pnlBottom, false);
            ControlAutoSizeSetter.thm(pnlActions, false);
            ControlClearer.tho(pnlActions);
            ControlFocusSetter.thq(btnInstall);
            ControlFocusSetter.thq(btnDownload);
            ControlAutoSizeSetter.thm(pnlContent, false);
            AutoScrollSetter.ths(this, false);
        }

        private void showDownloadComplete()
        {
            lblProgress.Text = SelfHolder208.xmf();
            SelfHolder133.xgl(progressBar1, 100);
            btnDownload.Text = SelfHolder121.xfn();
            ButtonTextSetter.vft(btnInstall, SelfHolder406.uou(this) - SelfHolder419.upu(btnInstall) - 20);
            ButtonEnabledSetter.syn(btnInstall, true);
            ButtonVisibilitySetter.tfm(btnDownload, true);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlHeader;
        private QlmButton btnClose;
        private System.Windows.Forms.Label lblTitle;
        private QlmButton btnCancel;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlActions;
        private QlmButton btnDownload;
        private System.Windows.Forms.Label lblProgress;
        private QlmButton btnInstall;
        private System.Windows.Forms.Panel pnlContent;
        private QlmProgressBar progressBar1;
        private System.Windows.Forms.WebBrowser webBrowser;
    }
}
