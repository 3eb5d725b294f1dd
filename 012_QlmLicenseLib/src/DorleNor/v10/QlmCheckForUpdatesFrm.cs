/*
 * Shows a borderless update dialog that displays release-notes HTML, downloads the latest build
 * and launches it as an installer. The constructor stores the version data, fills the browser and
 * centres the download button. btnDownload_Click resets the retry state and calls startDownload,
 * which picks a local file path. It then either starts an asynchronous WebClient download or, for
 * URLs that createCloudDrive recognises, reads the file through a cloud drive object. Progress and
 * completion arrive through event handlers that update progressBar1 and lblProgress and, on
 * success, reveal btnInstall, whose click checks the file through verifyFile before runInstaller
 * starts it. downloadPath is the state these steps share: startDownload sets it, the WebClient
 * completion handler may rename it, and the install click reads it.
 */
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
        /// <summary>
        /// Every constructor overwrites these defaults; the five-argument constructor forwards true
        /// for verifyUpdateTrust and an empty pinnedPublisher.
        /// </summary>
        bool exitProcessAfterInstall = true;
        /// <summary>
        /// When false, verifyFile reports success without examining the downloaded file.
        /// </summary>
        bool verifyUpdateTrust = true;
        /// <summary>
        /// Publisher the installer's signature must match; getPinnedPublisher turns null into an
        /// empty string before the trust check.
        /// </summary>
        string pinnedPublisher = String.Empty;

        string latestVersion = String.Empty;
        string latestVersionUrl = String.Empty;
        string downloadPath = String.Empty;
        /// <summary>
        /// Counts retries of a failed WebClient download and is reset to 0 on each Download click.
        /// With maxRetries at 3, a file gets one attempt plus up to three retries, four in all,
        /// before the error is shown.
        /// </summary>
        int versionDownloadRetryCount;
        int maxRetries = 3;
        string latestVersionNotes = String.Empty;
        /// <summary>
        /// Cleared on each Download click. Once retries run out, it is rebuilt from the latest
        /// formatted error, a string-table piece and its own previous value.
        /// </summary>
        string errorText = String.Empty;

        private const String HtmlVersionMarker = "*** HTML VERSION ***";

        /// <summary>
        /// Set by startDownload for cloud URLs; cloudDrive_DownloadProgress divides by its length
        /// to get a percentage.
        /// </summary>
        QlmCloudFileInfo cloudFileInfo = null;
        QlmLicenseLib.QlmLicense license;

        /// <summary>
        /// The client built here has no handlers bound. startDownload replaces it with a fresh
        /// client for each attempt and binds the completion and progress handlers to that one,
        /// which is also the client cancelWebDownload acts on.
        /// </summary>
        WebClient webClient = WebClientFactory.Create();
        /// <summary>
        /// Convenience constructor that turns signature checking on and pins no publisher.
        /// </summary>
        public QlmCheckForUpdatesFrm(QlmLicenseLib.QlmLicense license, string latestVersion, string latestVersionUrl, string latestVersionNotes, bool exitProcessAfterInstall) :
            this(license,latestVersion,latestVersionUrl,latestVersionNotes,exitProcessAfterInstall,true,string.Empty)
        {
        }

        /// <summary>
        /// Fields are assigned before InitializeComponent. The browser then receives the release
        /// notes, and the captions come from the text providers, replacing the designer captions.
        /// </summary>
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
            ControlVisibleSetter.Set(webBrowser, true);
            showReleaseNotes(webBrowser, latestVersionNotes);
            lblTitle.Text = UpdateTitleText.Get();
            btnDownload.Text = UpdateDownloadText.Get();
            btnInstall.Text = UpdateInstallText.Get();
            btnCancel.Text = UpdateCancelText.Get();
            // Centres the download button. With a form width of 707 and the 160-pixel button, (707
            // - 160) / 2 = 273. startDownload later moves it to 20 to make room for the progress
            // bar.
            ControlLeftSetter.Set(btnDownload, (OwnWidthGetter.Get(this) - ControlWidthGetter.Get(btnDownload)) / 2);
            LayoutApplier.Apply(this, pnlHeader, null, pnlBottom, pnlContent, lblTitle);
        }

        /// <summary>
        /// Hidden from designer serialization. A null image is ignored, so the button keeps the
        /// image InitializeComponent gave it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image DownloadImage
        {
            get { return ButtonImageGetter.Get(btnDownload); }
            set
            {
                if (value != null) PopupButtonImageSetter.Set(btnDownload, value);
            }
        }

        /// <summary>
        /// Same rule as DownloadImage: a null value leaves the current install image in place.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image InstallImage
        {
            get { return ButtonImageGetter.Get(btnInstall); }
            set
            {
                if (value != null)
                {
                    PopupButtonImageSetter.Set(btnInstall, value);
                }
            }
        }

        /// <summary>
        /// Close and Cancel run the same two steps: the form is hidden first, then closed.
        /// </summary>
        void btnClose_Click(object sender, EventArgs e)
        {
            FormHider.Hide(this);
            FormCloser.Close(this);
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            FormHider.Hide(this);
            FormCloser.Close(this);
        }

        /// <summary>
        /// Acts only while the WebClient reports itself busy, and swallows any exception from the
        /// cancel, so callers can invoke it after a download has already ended.
        /// </summary>
        void cancelWebDownload()
        {
            if (WebClientBusyChecker.IsBusy(webClient))
            {
                try
                {
                    DownloadCanceller.Cancel(webClient);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// When the form has an owner, it is placed so its right edge sits at the owner's
        /// horizontal position value and its bottom edge at the vertical one, by subtracting the
        /// form's own width and height. Without an owner, the designer's CenterParent start
        /// position stays.
        /// </summary>
        void QlmCheckForUpdatesFrm_Load(object sender, EventArgs e)
        {
            Form t = FormOwnerGetter.Get(this);
            if (t != null)
            {
                FormLeftSetter.Set(this, OwnerHorizontalPositionProvider.Get(t) - OwnWidthGetter.Get(this));
                FormTopSetter.Set(this, OwnerVerticalPositionProvider.Get(t) - OwnHeightGetter.Get(this));
            }
        }

        /// <summary>
        /// Each click starts a fresh round: the retry count and accumulated error text are cleared,
        /// and askOverwrite is true so the user may be asked about an existing file.
        /// </summary>
        void btnDownload_Click(object sender, EventArgs e)
        {
            versionDownloadRetryCount = 0;
            errorText = String.Empty;
            startDownload(true);
        }

        /// <summary>
        /// Runs for WebClient downloads only. The bar takes the reported percentage; below 100, the
        /// label shows kilobytes received, e.g. 2,560,000 bytes / 1024 = 2500. Exceptions from
        /// these UI updates are swallowed.
        /// </summary>
        void _webClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            long bytes = 0;
            try
            {
                ProgressValueSetter.Set(progressBar1, ProgressPercentageGetter.Get(e));
                if (ProgressValueGetter.Get(progressBar1) >= 100)
                {
                    lblProgress.Text = DownloadCompleteText.Get();
                }
                else
                {
                    bytes = BytesReceivedGetter.Get(e) / 1024L;
                    lblProgress.Text = SelfHolder323.uik(LongTextConverter.ToText(ref bytes), StringTable.Resolve(41902), KilobyteUnitText.Get());
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Completion handler for WebClient downloads, with three outcomes: cancelled, failed or
        /// finished. A failure retries through startDownload(false), so the overwrite question is
        /// not asked again. Only after maxRetries does it show the error and re-enable Download,
        /// without revealing btnInstall.
        /// </summary>
        private void _webClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (DownloadCancelledGetter.Get(e))
            {
                this.cancelWebDownload();
            }
            else if (DownloadErrorGetter.Get(e) != null)
            {
                // Traced with maxRetries 3: the count goes 1, 2, 3 on successive failures, and the
                // fourth failure falls through to the error message.
                if (versionDownloadRetryCount < maxRetries)
                {
                    versionDownloadRetryCount++;
                    this.cancelWebDownload();
                    startDownload(false);
                    return;
                }

                this.cancelWebDownload();
                // The message box appears only when the validator check on the rebuilt errorText
                // is false.
                errorText = SelfHolder323.uik(ExceptionFormatter.taw(DownloadErrorGetter.Get(e)), StringTable.Resolve(47773), errorText);
                if (!LicenseKeyValidator.tcg(errorText))
                {
                    OwnedMessageBox.Show(this, errorText, UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                ControlEnabledSetter.Set(btnDownload, true);
                return;
            }

            // On success, a response header may carry a server-chosen file name, and if so the
            // downloaded file is renamed to it in the same folder. Any exception here is reported,
            // but the completion UI below still runs.
            try
            {
                WebHeaderCollection headers = ResponseHeadersGetter.Get(webClient);
                if (headers != null)
                {
                    // sTmp1 is the header value and sTmp2 the marker before the name. A name is
                    // taken only when the value fails the validator check, contains a second
                    // string-table text and holds the marker.
                    string sTmp1 = HeaderValueGetter.Get(headers, StringTable.Resolve(46519));
                    string sTmp2 = StringTable.Resolve(46491);
                    if (!LicenseKeyValidator.tcg(sTmp1))
                    {
                        if (TextContainsChecker.Contains(sTmp1, StringTable.Resolve(46477)))
                        {
                            int iStart = OrdinalIndexFinder.IndexOf(sTmp1, sTmp2);
                            if (iStart != -1)
                            {
                                string folder = PathDirectoryGetter.Get(downloadPath);
                                // The substring starts one character past the end of the marker,
                                // which skips the character that follows it. Its length is the
                                // header length minus the start index, the marker length and 2.
                                string fileName = SelfHolder144.xhh(sTmp1, iStart + SelfHolder385.une(sTmp2) + 1, SelfHolder385.une(sTmp1) - iStart - SelfHolder385.une(sTmp2) - 2);
                                // Example: for a 40-character value with a 9-character marker at
                                // index 21, the slice starts at 31 and is 8 long, covering indices
                                // 31 to 38 and leaving out index 39. GetFileName then drops any
                                // directory part, and blank names, "." and ".." are rejected, so
                                // only a bare name is joined to the download folder.
                                fileName = System.IO.Path.GetFileName(fileName);
                                if (!String.IsNullOrWhiteSpace(fileName) && fileName != "." && fileName != "..")
                                {
                                    fileName = SelfHolder145.xhj(folder, fileName);
                                    bool keepName = false;
                                    // When a file with the target name exists and the user answers
                                    // Yes, SelfHolder306.uhc is called on that path before the
                                    // move.
                                    if (SelfHolder1752.txa(fileName))
                                    {
                                        // If the user declines to overwrite an existing file with
                                        // the server's name, the file stays under its
                                        // download-time name and the reset below still runs.
                                        if (OwnedQuestionBox.Show(this, MessageFormatter.szv(FileExistsQuestionText.Get(), fileName), UpdateTitleText.Get(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) keepName = true;
                                        else SelfHolder306.uhc(fileName);
                                    }
                                    if (!keepName)
                                    {
                                        // downloadPath follows the move, so btnInstall_Click runs
                                        // the renamed file.
                                        FileMover.Move(downloadPath, fileName);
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
                OwnedMessageBox.Show(this, ExceptionFormatter.taw(ex), UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Same end state as showDownloadComplete for cloud downloads: a full bar and Download
            // re-enabled. Install is placed 20 pixels from the right edge (707 - 160 - 20 = 527)
            // and shown.
            lblProgress.Text = String.Empty;
            ProgressValueSetter.Set(progressBar1, 100);
            btnDownload.Text = UpdateDownloadText.Get();
            ControlLeftSetter.Set(btnInstall, OwnWidthGetter.Get(this) - ControlWidthGetter.Get(btnInstall) - 20);
            ControlVisibleSetter.Set(btnInstall, true);
            ControlEnabledSetter.Set(btnDownload, true);
        }

        /// <summary>
        /// A failure is stored in errorText instead of being thrown.
        /// </summary>
        private void deleteDownloadedFile()
        {
            try
            {
                SelfHolder306.uhc(downloadPath);
            }
            catch (Exception ex)
            {
                errorText = ExceptionFormatter.taw(ex);
            }
        }

        /// <summary>
        /// Exceptions from building the Uri are not caught here; startDownload's catch turns them
        /// into a message box.
        /// </summary>
        private bool isURL(string url)
        {
            return AbsoluteUriChecker.IsAbsolute(UriFactory.Create(url));
        }

        /// <summary>
        /// Chooses downloadPath and starts the transfer. askOverwrite is true from the Download
        /// click and false from retries. The invalid-URL and missing-file-info exits re-enable
        /// Download before returning.
        /// </summary>
        private void startDownload(bool askOverwrite)
        {
            OblaTor.OblaTor cloudDrive = null;
            try
            {
                if (!isURL(latestVersionUrl))
                {
                    ControlEnabledSetter.Set(btnDownload, true);
                    OwnedMessageBox.Show(this, InvalidDownloadUrlText.Get(), UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A non-null drive means a cloud URL: its file info supplies the name, and later
                // the length used for percentages. Otherwise the name is taken from the URL
                // itself.
                cloudDrive = createCloudDrive(latestVersionUrl);
                if (cloudDrive != null)
                {
                    cloudFileInfo = CloudFileInfoGetter.Get(cloudDrive, latestVersionUrl);
                    if (cloudFileInfo != null)
                    {
                        // When the cloud name passes the validator check, or is blank after
                        // CloudFileNameCleaner, it falls back to the product name with spaces
                        // turned into underscores, joined to a string-table suffix.
                        if (LicenseKeyValidator.tcg(CloudFileNameGetter.Get(cloudFileInfo)))
                        {
                            CloudFileNameSetter.Set(cloudFileInfo, StringJoiner.szx(SpaceReplacer.Replace(LicenseProductNameGetter.Get(license), '_'), StringTable.Resolve(46253)));
                        }
                        else
                        {
                            CloudFileNameSetter.Set(cloudFileInfo, CloudFileNameCleaner.Clean(this, CloudFileNameGetter.Get(cloudFileInfo)));
                            if (LicenseKeyValidator.tcg(CloudFileNameGetter.Get(cloudFileInfo)) || SelfHolder385.une(TextTrimmer.Trim(CloudFileNameGetter.Get(cloudFileInfo))) == 0)
                            {
                                CloudFileNameSetter.Set(cloudFileInfo, StringJoiner.szx(SpaceReplacer.Replace(LicenseProductNameGetter.Get(license), '_'), StringTable.Resolve(46253)));
                            }
                        }
                        // The folder part comes from getDownloadsFolder, a registry read.
                        downloadPath = SelfHolder145.xhj(getDownloadsFolder(), CloudFileNameGetter.Get(cloudFileInfo));
                    }
                    else
                    {
                        ControlEnabledSetter.Set(btnDownload, true);
                        OwnedMessageBox.Show(this, DownloadFailedText.Get(), UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    string fileName = UrlFileNameGetter.Get(latestVersionUrl);
                    downloadPath = SelfHolder145.xhj(getDownloadsFolder(), fileName);
                }

                if (askOverwrite)
                {
                    // A No answer leaves before any UI change, so nothing is downloaded and the
                    // existing file stays.
                    if (SelfHolder1752.txa(downloadPath) && OwnedQuestionBox.Show(this, MessageFormatter.szv(FileExistsQuestionText.Get(), downloadPath), UpdateTitleText.Get(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    {
                        return;
                    }
                }

                // Moves Download to the left edge, disables it during the transfer and shows a 0
                // to 100 progress bar.
                ControlLeftSetter.Set(btnDownload, 20);
                ControlEnabledSetter.Set(btnDownload, false);
                ControlVisibleSetter.Set(lblProgress, true);
                ControlVisibleSetter.Set(progressBar1, true);
                PanelBackColorWriter.SetColor(lblProgress, PopupTransparentColorProvider.Get());
                ProgressMinimumSetter.Set(progressBar1, 0);
                ProgressMaximumSetter.Set(progressBar1, 100);

                // Plain URLs use a new WebClient per attempt with fresh handlers. The start call
                // returns at once, and _webClient_DownloadFileCompleted continues the flow.
                if (cloudDrive == null)
                {
                    webClient = WebClientFactory.Create();
                    DownloadCompletedBinder.Bind(webClient, new AsyncCompletedEventHandler(_webClient_DownloadFileCompleted));
                    DownloadProgressBinder.Bind(webClient, new DownloadProgressChangedEventHandler(_webClient_DownloadProgressChanged));
                    FileDownloadStarter.Start(webClient, UriFactory.Create(latestVersionUrl), downloadPath);
                    return;
                }

                lblProgress.Text = DownloadingText.Get();
                // The returned task is not awaited, so startDownload returns at the first await
                // inside. downloadFromCloud handles its own errors, and success reaches the UI
                // through the drive's CompleteProgress event.
                downloadFromCloud(cloudDrive, latestVersionUrl, downloadPath);
            }
            catch (Exception ex)
            {
                // The message also takes in the inner exception's text when there is an inner
                // exception and the validator check on that text is false.
                string message = ExceptionFormatter.taw(ex);
                if (InnerExceptionGetter.Get(ex) != null)
                {
                    if (!LicenseKeyValidator.tcg(ExceptionFormatter.taw(InnerExceptionGetter.Get(ex))))
                    {
                        message = StringJoiner.szx(message, ExceptionFormatter.taw(InnerExceptionGetter.Get(ex)));
                    }
                }
                OwnedMessageBox.Show(this, message, UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the whole file into memory and writes it in one call. An empty result or an
        /// exception resets the controls so Download can be clicked again; an exception also shows
        /// the error and returns an empty array. Started from the UI thread, the code after the
        /// await resumes there, which the direct control updates rely on.
        /// </summary>
        private async Task<byte[]> downloadFromCloud(OblaTor.OblaTor cloud, string url, string saveToPath)
        {
            try
            {
                byte[] data = await CloudBytesReader.ReadAsync(cloud, latestVersionUrl);
                if (data.Length != 0)
                {
                    FileBytesWriter.Write(saveToPath, data);
                }
                else
                {
                    lblProgress.Text = DownloadFailedText.Get();
                    ProgressValueSetter.Set(progressBar1, 0);
                    ControlVisibleSetter.Set(btnInstall, false);
                    ControlEnabledSetter.Set(btnDownload, true);
                }
                return data;
            }
            catch (Exception ex)
            {
                lblProgress.Text = DownloadFailedText.Get();
                ProgressValueSetter.Set(progressBar1, 0);
                ControlVisibleSetter.Set(btnInstall, false);
                ControlEnabledSetter.Set(btnDownload, true);
                OwnedMessageBox.Show(this, ExceptionFormatter.taw(ex), UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new byte[0];
            }
        }

        /// <summary>
        /// Picks a cloud client from the lower-cased URL. One string-table prefix selects Google
        /// Drive, initialised with a client id and secret read from the license's product
        /// properties. Two other prefixes, or a contained text, select OneDrive with a setting read
        /// the same way. Both get the progress and completion handlers, and null means a plain web
        /// download.
        /// </summary>
        private OblaTor.OblaTor createCloudDrive(string url)
        {
            string error = null;
            string normalizedUrl = StringNormalizer.ToLower(url);
            if (OrdinalPrefixChecker.StartsWith(normalizedUrl, StringTable.Resolve(45500)))
            {
                string clientSecret = ProductPropertySettingReader.GetSetting(license, string.Empty, StringTable.Resolve(45456), StringTable.Resolve(45446), ref error);
                string clientId = ProductPropertySettingReader.GetSetting(license, string.Empty, StringTable.Resolve(45456), StringTable.Resolve(45530), ref error);
                OblaTor.QlmGoogleDrive googleDrive = GoogleDriveFactory.Create();
                GoogleDriveInitializer.Init(googleDrive, StringTable.Resolve(45510), clientId, clientSecret);
                googleDrive.DownloadProgress += cloudDrive_DownloadProgress;
                googleDrive.CompleteProgress += cloudDrive_CompleteProgress;
                return googleDrive;
            }

            if (OrdinalPrefixChecker.StartsWith(normalizedUrl, StringTable.Resolve(45093)) || OrdinalPrefixChecker.StartsWith(normalizedUrl, StringTable.Resolve(45134)) || TextContainsChecker.Contains(normalizedUrl, StringTable.Resolve(51625)))
            {
                OblaTor.QlmOneDrive oneDrive = OneDriveFactory.Create(ProductPropertySettingReader.GetSetting(license, string.Empty, StringTable.Resolve(45456), StringTable.Resolve(51681), ref error), true);
                oneDrive.DownloadProgress += cloudDrive_DownloadProgress;
                oneDrive.CompleteProgress += cloudDrive_CompleteProgress;
                return oneDrive;
            }

            return null;
        }

        /// <summary>
        /// Drive events may arrive on another thread, so the UI update is marshalled through Invoke
        /// on progressBar1.
        /// </summary>
        private void cloudDrive_CompleteProgress(object sender, OblaTor.CloudDriveEventArgs e)
        {
            ControlInvoker.Invoke(progressBar1, new MethodInvoker(showDownloadComplete));
        }

        /// <summary>
        /// Two Invoke calls run in order. The first sets the bar to bytes * 100 / file length, e.g.
        /// 512,000 * 100 / 1,024,000 = 50, computed in long so large files do not overflow before
        /// dividing. The second reads that value back to choose the label text. Errors are passed
        /// as text to SelfHolder0332.tma.
        /// </summary>
        private void cloudDrive_DownloadProgress(object sender, OblaTor.CloudDriveEventArgs e)
        {
            try
            {
                ControlInvoker.Invoke(progressBar1, new MethodInvoker(() =>
                {
                    int percentage = (int)(CloudDownloadBytesGetter.Get(e) * 100L / CloudFileLengthGetter.Get(cloudFileInfo));
                    ProgressValueSetter.Set(progressBar1, percentage);
                }));
                ControlInvoker.Invoke(lblProgress, new MethodInvoker(() =>
                {
                    if (ProgressValueGetter.Get(progressBar1) >= 100)
                    {
                        lblProgress.Text = DownloadCompleteText.Get();
                        return;
                    }
                    // With bytes received, the label shows the drive status and kilobytes, e.g.
                    // 300,000 / 1024 = 292; with none yet, only the status.
                    if (CloudDownloadBytesGetter.Get(e) > 0L)
                    {
                        long bytes = CloudDownloadBytesGetter.Get(e) / 1024L;
                        lblProgress.Text = ThreeArgumentFormatter.Format(StringTable.Resolve(39681), SelfHolder0302.ToText(CloudStatusGetter.Get(e)), LongTextConverter.ToText(ref bytes), KilobyteUnitText.Get());
                        return;
                    }
                    lblProgress.Text = MessageFormatter.szv(StringTable.Resolve(39798), SelfHolder0302.ToText(CloudStatusGetter.Get(e)));
                }));
            }
            catch (Exception ex)
            {
                SelfHolder0332.tma(ExceptionFormatter.taw(ex));
            }
        }

        /// <summary>
        /// The registry value, read with an empty default, is converted to text and used directly
        /// as the folder part of downloadPath.
        /// </summary>
        private string getDownloadsFolder()
        {
            return SelfHolder0302.ToText(RegistryEntryReader.Read(StringTable.Resolve(49618), StringTable.Resolve(49316), string.Empty));
        }

        /// <summary>
        /// Starts the package through the shell with string-table arguments and a hidden window
        /// style; it does not wait for the process.
        /// </summary>
        private void runInstaller(string packageFilePath)
        {
            ProcessStartInfo installProcessInfo = StartInfoFactory.Create();
            StartInfoFileNameSetter.Set(installProcessInfo, packageFilePath);
            StartInfoArgumentsSetter.Set(installProcessInfo, StringTable.Resolve(56695));
            StartInfoShellExecuteSetter.Set(installProcessInfo, true);
            StartInfoNoWindowSetter.Set(installProcessInfo, true);
            StartInfoWindowStyleSetter.Set(installProcessInfo, ProcessWindowStyle.Hidden);
            InstallerProcessStarter.Start(installProcessInfo);
        }

        private bool isInstalled(string prog)
        {
            return ProgramExistsChecker.Exists(prog);
        }

        private String getPinnedPublisher()
        {
            return pinnedPublisher ?? String.Empty;
        }

        /// <summary>
        /// Returns true with empty error text when checking is off, or when InstallerTrustChecker
        /// accepts the file against the pinned publisher. Otherwise failureCode picks the message:
        /// a missing file, a signer other than the pinned publisher (with the signer summary), or
        /// any other failure as an untrusted signature.
        /// </summary>
        private bool verifyFile(string packageFilePath, out string verifyErrorText)
        {
            PelreBex.IsVerifyTrust.VerifyFailure failureCode = default;
            string signerSummary = null;
            verifyErrorText = String.Empty;
            if (!verifyUpdateTrust) return true;

            if (InstallerTrustChecker.IsTrusted(packageFilePath, getPinnedPublisher(), ref failureCode, ref signerSummary))
            {
                verifyErrorText = String.Empty;
                return true;
            }

            switch (failureCode)
            {
                case PelreBex.IsVerifyTrust.VerifyFailure.FileMissing:
                    verifyErrorText = DownloadedFileMissingText.Get();
                    break;
                case PelreBex.IsVerifyTrust.VerifyFailure.PublisherMismatch:
                    verifyErrorText = MessageFormatter.szv(UnexpectedPublisherText.Get(), signerSummary);
                    break;
                default:
                    verifyErrorText = MessageFormatter.szv(UntrustedSignatureText.Get(), signerSummary);
                    break;
            }
            return false;
        }

        /// <summary>
        /// Only the file at downloadPath is run, and only after verifyFile succeeds; a refused file
        /// is reported with the verify text and nothing starts. With exitProcessAfterInstall set,
        /// ExitHandler.tbc(5) runs right after the launch. Any exception, including a failed
        /// launch, is shown in a message box.
        /// </summary>
        void btnInstall_Click(object sender, EventArgs e)
        {
            string verifyErrorText;
            try
            {
                if (!verifyFile(downloadPath, out verifyErrorText))
                {
                    OwnedMessageBox.Show(this, MessageFormatter.szv(UpdateNotInstalledText.Get(), verifyErrorText), UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                runInstaller(downloadPath);
                if (exitProcessAfterInstall)
                {
                    ExitHandler.tbc(5);
                }
            }
            catch (Exception ex)
            {
                OwnedMessageBox.Show(this, ExceptionFormatter.taw(ex), UpdateTitleText.Get(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The progress label is the only control tied to this colour.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
            set
            {
                LabelForeColorWriter.SetColor(lblProgress, value);
            }
        }

        /// <summary>
        /// Active and normal colours get the same value on all three action buttons, so each button
        /// uses one colour in both states.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                PopupButtonActiveColorSetter.Set(btnDownload, value);
                PopupButtonNormalColorSetter.Set(btnDownload, value);
                PopupButtonActiveColorSetter.Set(btnInstall, value);
                PopupButtonNormalColorSetter.Set(btnInstall, value);
                PopupButtonActiveColorSetter.Set(btnCancel, value);
                PopupButtonNormalColorSetter.Set(btnCancel, value);
            }
        }

        /// <summary>
        /// The close button's border takes the same colour as the form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor
        {
            set
            {
                PopupControlBackColorSetter.Set(this, value);
                ButtonBorderSetter.Set(btnClose, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText
        {
            set
            {
            }
        }

        /// <summary>
        /// Unlike the other colour setters here, this one also passes the value to the base class.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons
        {
            set
            {
                base.BorderColorButtons = value;
                ButtonBorderSetter.Set(btnDownload, value);
                ButtonBorderSetter.Set(btnInstall, value);
                ButtonBorderSetter.Set(btnCancel, value);
            }
        }

        /// <summary>
        /// Passes 40 for Download and Install and 20 for Cancel, the same base radii
        /// InitializeComponent gives those buttons.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            set
            {
                PopupScaledBorderRadiusSetter.Set(btnDownload, value, 40);
                PopupScaledBorderRadiusSetter.Set(btnInstall, value, 40);
                PopupScaledBorderRadiusSetter.Set(btnCancel, value, 20);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                ButtonForeColorSetter.Set(btnDownload, value);
                ButtonForeColorSetter.Set(btnInstall, value);
                ButtonForeColorSetter.Set(btnCancel, value);
            }
        }

        /// <summary>
        /// The progress bar's fill follows the button hover colour.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                ButtonHoverBackColorSetter.Set(btnDownload, value);
                ButtonHoverBackColorSetter.Set(btnInstall, value);
                ButtonHoverBackColorSetter.Set(btnCancel, value);
                ProgressBarColorSetter.Set(progressBar1, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                ButtonHoverForeColorSetter.Set(btnDownload, value);
                ButtonHoverForeColorSetter.Set(btnInstall, value);
                ButtonHoverForeColorSetter.Set(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormLeftPanelColor
        {
            set
            {
                PanelBackColorWriter.SetColor(pnlActions, value);
            }
        }

        /// <summary>
        /// Before the browser has a document, the HTML goes in through the document text setter.
        /// Once a document exists, it is reopened and written to, replacing the previous content.
        /// </summary>
        private void showReleaseNotes(WebBrowser browser, string html)
        {
            if (HtmlDocumentComparer.AreSame(BrowserDocumentGetter.Get(browser), null))
            {
                BrowserDocumentTextSetter.Set(browser, html);
                return;
            }
            HtmlDocumentOpener.OpenNew(BrowserDocumentGetter.Get(browser), true);
            HtmlDocumentWriter.Write(BrowserDocumentGetter.Get(browser), html);
        }

        /// <summary>
        /// Opens the link's attribute value through ProcessRunner and sets ReturnValue to false,
        /// which stops the embedded browser from navigating itself.
        /// </summary>
        private void releaseNotesLink_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlElement link = sender as HtmlElement;
            if (HtmlElementComparer.AreDifferent(link, null))
            {
                ProcessRunner.Run(HtmlAttributeGetter.Get(link, StringTable.Resolve(56704)), "", false, ProcessWindowStyle.Normal, true);
                HtmlEventReturnValueSetter.Set(e, false);
            }
        }

        /// <summary>
        /// After each load, releaseNotesLink_Click is attached to every element with the
        /// string-table tag name. The enumerator is disposed in finally when it supports
        /// IDisposable.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            System.Collections.IEnumerator links = HtmlElementEnumeratorGetter.Get(ElementsByTagNameGetter.Get(BrowserDocumentGetter.Get(webBrowser), StringTable.Resolve(56190)));
            try
            {
                while (SelfHolder446.MoveNext2(links))
                {
                    HtmlElementClickBinder.Bind((HtmlElement)SelfHolder434.GetCurrent(links), new HtmlElementEventHandler(releaseNotesLink_Click));
                }
            }
            finally
            {
                IDisposable disposable = links as IDisposable;
                if (disposable != null)
                {
                    StreamDisposer.Dispose(disposable);
                }
            }
        }

        /// <summary>
        /// The designer container is released only on an explicit dispose; the base class always
        /// finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                StreamDisposer.Dispose(components);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a header holding the title and close button, a bottom bar with Cancel, and a
        /// content panel. The content panel holds the browser above an action strip with Download,
        /// Install, the progress bar and the progress label. Layout is suspended on each container
        /// first and resumed at the end, so positions apply in one pass. Install, the progress bar
        /// and the label start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = ContainerFactory.Create();
            ResourceManagerFactory.Create(TypeHandleProvider.FromHandle(typeof(QlmCheckForUpdatesFrm).TypeHandle));
            pnlHeader = PanelFactory.Create();
            btnClose = ButtonFactory.Create();
            lblTitle = LabelFactory.Create();
            btnCancel = ButtonFactory.Create();
            pnlBottom = PanelFactory.Create();
            pnlActions = PanelFactory.Create();
            progressBar1 = ProgressBarFactory.Create();
            btnInstall = ButtonFactory.Create();
            lblProgress = LabelFactory.Create();
            btnDownload = ButtonFactory.Create();
            pnlContent = PanelFactory.Create();
            webBrowser = WebBrowserFactory.Create();
            PanelLayoutSuspender.Suspend(pnlHeader);
            PopupInitializationStarter.BeginInit(btnClose);
            PopupInitializationStarter.BeginInit(btnCancel);
            PanelLayoutSuspender.Suspend(pnlBottom);
            PanelLayoutSuspender.Suspend(pnlActions);
            PopupInitializationStarter.BeginInit(btnInstall);
            PopupInitializationStarter.BeginInit(btnDownload);
            PanelLayoutSuspender.Suspend(pnlContent);
            OwnLayoutSuspender.Suspend(this);

            PanelBackColorWriter.SetColor(pnlHeader, ColorProvider3.tgk());
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlHeader), btnClose);
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlHeader), lblTitle);
            DockSetter.Set(pnlHeader, DockStyle.Top);
            LocationSetter.Set(pnlHeader, new Point(0, 0));
            ControlNameSetter.Set(pnlHeader, StringTable.Resolve(57668));
            SizeSetter.Set(pnlHeader, new Size(707, 38));
            TabIndexSetter.Set(pnlHeader, 95);

            PopupButtonToggleSetter.Set(btnClose, false);
            PopupButtonActiveColorSetter.Set(btnClose, PopupTransparentColorProvider.Get());
            AnchorSetter.Set(btnClose, AnchorStyles.Top | AnchorStyles.Right);
            AutoValidateSetter.Set(btnClose, AutoValidate.Disable);
            PanelBackColorWriter.SetColor(btnClose, PopupTransparentColorProvider.Get());
            ButtonBorderSetter.Set(btnClose, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(btnClose, 6);
            PopupButtonCaptionSetter.Set(btnClose, null);
            PopupButtonFocusColorSetter.Set(btnClose, BackColorProvider.tdo());
            FlatStyleSetter.Set(btnClose, FlatStyle.Flat);
            FontSetter.Set(btnClose, StyledFontFactory.Create(StringTable.Resolve(57639), 8.25f, FontStyle.Regular, GraphicsUnit.Point));
            LabelForeColorWriter.SetColor(btnClose, WhiteColor.Get());
            PopupButtonGradientColorSetter.Set(btnClose, Color.Empty);
            PopupButtonImageSetter.Set(btnClose, PopupCloseImageProvider.Get());
            PopupButtonHoverImageSetter.Set(btnClose, null);
            PopupButtonPressedImageSetter.Set(btnClose, null);
            PopupButtonImageListSetter.Set(btnClose, null);
            PopupButtonImageIndexSetter.Set(btnClose, 0);
            PopupButtonImagePaddingSetter.Set(btnClose, 0);
            PopupButtonRoundedCornersSetter.Set(btnClose, false);
            PopupButtonGradientAngleSetter.Set(btnClose, 0d);
            PopupButtonDrawBorderSetter.Set(btnClose, false);
            PopupButtonHoverTransparencySetter.Set(btnClose, 0d);
            PopupControlBackgroundImageSetter.Set(btnClose, PopupCloseImageProvider.Get());
            PopupButtonIconImageSetter.Set(btnClose, null);
            PopupButtonImageAlignSetter.Set(btnClose, ContentAlignment.MiddleCenter);
            PopupControlCausesValidationSetter.Set(btnClose, false);
            LocationSetter.Set(btnClose, new Point(665, 3));
            ControlNameSetter.Set(btnClose, StringTable.Resolve(55860));
            PopupButtonNormalColorSetter.Set(btnClose, PopupTransparentColorProvider.Get());
            ButtonHoverBackColorSetter.Set(btnClose, BackColorProvider.tdo());
            ButtonHoverForeColorSetter.Set(btnClose, ColorFactory.tew());
            MarginSetter.Set(btnClose, new Padding(5));
            PopupButtonShowFocusSetter.Set(btnClose, false);
            SizeSetter.Set(btnClose, new Size(30, 30));
            PopupButtonSizeModeSetter.Set(btnClose, PictureBoxSizeMode.Zoom);
            TabIndexSetter.Set(btnClose, 75);
            PopupButtonTabStopSetter.Set(btnClose, false);
            ButtonForeColorSetter.Set(btnClose, WhiteColor.Get());
            PopupButtonTextFontSetter.Set(btnClose, StyledFontFactory.Create(StringTable.Resolve(57639), 8.25f, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(btnClose, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnClose, false);
            PopupButtonTextOffsetSetter.Set(btnClose, 10);
            ClickHandlerBinder.Bind(btnClose, new EventHandler(btnClose_Click));

            AutoSizeSetter.Set(lblTitle, true);
            FontSetter.Set(lblTitle, FontFactory.Create(StringTable.Resolve(56220), 12f));
            LabelForeColorWriter.SetColor(lblTitle, ColorFactory.tew());
            LocationSetter.Set(lblTitle, new Point(6, 9));
            ControlNameSetter.Set(lblTitle, StringTable.Resolve(57607));
            SizeSetter.Set(lblTitle, new Size(130, 19));
            TabIndexSetter.Set(lblTitle, 58);
            lblTitle.Text = StringTable.Resolve(57701);

            PopupButtonToggleSetter.Set(btnCancel, false);
            PopupButtonActiveColorSetter.Set(btnCancel, SystemColorProvider.GetAccentColor());
            AnchorSetter.Set(btnCancel, AnchorStyles.Top | AnchorStyles.Right);
            AutoValidateSetter.Set(btnCancel, AutoValidate.Disable);
            PanelBackColorWriter.SetColor(btnCancel, SystemColorProvider.GetAccentColor());
            ImageLayoutSetter.Set(btnCancel, ImageLayout.Stretch);
            ButtonBorderSetter.Set(btnCancel, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(btnCancel, 20);
            PopupButtonCaptionSetter.Set(btnCancel, StringTable.Resolve(56263));
            PopupDisabledColorOrCursorSetter.Set(btnCancel, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(btnCancel, BackColorProvider.tdo());
            FlatStyleSetter.Set(btnCancel, FlatStyle.Flat);
            FontSetter.Set(btnCancel, FontFactory.Create(StringTable.Resolve(56220), 11f));
            LabelForeColorWriter.SetColor(btnCancel, ColorFactory.tew());
            PopupButtonGradientColorSetter.Set(btnCancel, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(btnCancel, null);
            PopupButtonHoverImageSetter.Set(btnCancel, null);
            PopupButtonPressedImageSetter.Set(btnCancel, null);
            PopupButtonImageListSetter.Set(btnCancel, null);
            PopupButtonImageIndexSetter.Set(btnCancel, 0);
            PopupButtonImagePaddingSetter.Set(btnCancel, 0);
            PopupButtonRoundedCornersSetter.Set(btnCancel, true);
            PopupButtonGradientAngleSetter.Set(btnCancel, 0d);
            PopupButtonDrawBorderSetter.Set(btnCancel, true);
            PopupButtonHoverTransparencySetter.Set(btnCancel, 50d);
            PopupButtonIconImageSetter.Set(btnCancel, null);
            PopupButtonImageAlignSetter.Set(btnCancel, ContentAlignment.MiddleLeft);
            ImeModeSetter.Set(btnCancel, ImeMode.Off);
            PopupControlCausesValidationSetter.Set(btnCancel, false);
            LocationSetter.Set(btnCancel, new Point(600, 5));
            ControlPaddingSetter.Set(btnCancel, new Padding(4, 5, 4, 5));
            ControlNameSetter.Set(btnCancel, StringTable.Resolve(56135));
            PopupButtonNormalColorSetter.Set(btnCancel, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(btnCancel, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(btnCancel, ColorFactory.tew());
            PopupButtonShowFocusSetter.Set(btnCancel, false);
            SizeSetter.Set(btnCancel, new Size(94, 28));
            PopupButtonSizeModeSetter.Set(btnCancel, PictureBoxSizeMode.Normal);
            TabIndexSetter.Set(btnCancel, 56);
            btnCancel.Text = StringTable.Resolve(56263);
            ButtonForeColorSetter.Set(btnCancel, ColorFactory.tew());
            PopupButtonTextFontSetter.Set(btnCancel, FontFactory.Create(StringTable.Resolve(56220), 11f));
            PopupTextImageRelationSetter.Set(btnCancel, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnCancel, false);
            PopupButtonTextOffsetSetter.Set(btnCancel, 0);
            ClickHandlerBinder.Bind(btnCancel, new EventHandler(btnCancel_Click));

            PanelBackColorWriter.SetColor(pnlBottom, ColorProvider3.tgk());
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlBottom), btnCancel);
            DockSetter.Set(pnlBottom, DockStyle.Bottom);
            LocationSetter.Set(pnlBottom, new Point(0, 451));
            ControlNameSetter.Set(pnlBottom, StringTable.Resolve(56199));
            SizeSetter.Set(pnlBottom, new Size(707, 38));
            TabIndexSetter.Set(pnlBottom, 97);

            PanelBackColorWriter.SetColor(pnlActions, AliceBlueColor.Get());
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlActions), progressBar1);
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlActions), btnInstall);
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlActions), lblProgress);
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlActions), btnDownload);
            DockSetter.Set(pnlActions, DockStyle.Bottom);
            LocationSetter.Set(pnlActions, new Point(0, 355));
            ControlNameSetter.Set(pnlActions, StringTable.Resolve(56305));
            SizeSetter.Set(pnlActions, new Size(700, 58));
            TabIndexSetter.Set(pnlActions, 100);

            LocationSetter.Set(progressBar1, new Point(250, 31));
            PanelBackColorWriter.SetColor(progressBar1, SystemControlColor.Get());
            ProgressBarColorSetter.Set(progressBar1, ButtonColorProvider.GetControlColor());
            ControlNameSetter.Set(progressBar1, StringTable.Resolve(54101));
            SizeSetter.Set(progressBar1, new Size(235, 15));
            TabIndexSetter.Set(progressBar1, 61);
            ControlVisibleSetter.Set(progressBar1, false);

            PopupButtonToggleSetter.Set(btnInstall, false);
            PopupButtonActiveColorSetter.Set(btnInstall, SystemColorProvider.GetAccentColor());
            AutoValidateSetter.Set(btnInstall, AutoValidate.Disable);
            PanelBackColorWriter.SetColor(btnInstall, SystemColorProvider.GetAccentColor());
            ImageLayoutSetter.Set(btnInstall, ImageLayout.Stretch);
            ButtonBorderSetter.Set(btnInstall, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(btnInstall, 40);
            PopupButtonCaptionSetter.Set(btnInstall, StringTable.Resolve(56253));
            PopupDisabledColorOrCursorSetter.Set(btnInstall, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(btnInstall, BackColorProvider.tdo());
            FlatBorderSizeSetter.Set(FlatAppearanceGetter.Get(btnInstall), 0);
            FlatStyleSetter.Set(btnInstall, FlatStyle.Flat);
            FontSetter.Set(btnInstall, FontFactory.Create(StringTable.Resolve(56220), 11f));
            LabelForeColorWriter.SetColor(btnInstall, FormColorProvider.tgg());
            PopupButtonGradientColorSetter.Set(btnInstall, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(btnInstall, InstallButtonImage.Get());
            ButtonShowImageSetter.Set(btnInstall, true);
            PopupButtonHoverImageSetter.Set(btnInstall, null);
            PopupButtonPressedImageSetter.Set(btnInstall, null);
            PopupButtonImageListSetter.Set(btnInstall, null);
            PopupButtonImageIndexSetter.Set(btnInstall, 0);
            PopupButtonImagePaddingSetter.Set(btnInstall, 0);
            PopupButtonRoundedCornersSetter.Set(btnInstall, true);
            PopupButtonGradientAngleSetter.Set(btnInstall, 0d);
            PopupButtonDrawBorderSetter.Set(btnInstall, true);
            PopupButtonHoverTransparencySetter.Set(btnInstall, 0d);
            PopupControlBackgroundImageSetter.Set(btnInstall, InstallButtonImage.Get());
            PopupButtonIconImageSetter.Set(btnInstall, null);
            PopupButtonImageAlignSetter.Set(btnInstall, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(btnInstall, true);
            LocationSetter.Set(btnInstall, new Point(544, 7));
            ControlNameSetter.Set(btnInstall, StringTable.Resolve(55961));
            PopupButtonNormalColorSetter.Set(btnInstall, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(btnInstall, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(btnInstall, ColorFactory.tew());
            MarginSetter.Set(btnInstall, new Padding(5));
            PopupButtonShowFocusSetter.Set(btnInstall, false);
            SizeSetter.Set(btnInstall, new Size(160, 47));
            PopupButtonSizeModeSetter.Set(btnInstall, PictureBoxSizeMode.Normal);
            TabIndexSetter.Set(btnInstall, 60);
            btnInstall.Text = StringTable.Resolve(56253);
            ButtonForeColorSetter.Set(btnInstall, FormColorProvider.tgg());
            PopupButtonTextFontSetter.Set(btnInstall, FontFactory.Create(StringTable.Resolve(56220), 11f));
            PopupTextImageRelationSetter.Set(btnInstall, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnInstall, false);
            ControlVisibleSetter.Set(btnInstall, false);
            PopupButtonTextOffsetSetter.Set(btnInstall, 0);
            ClickHandlerBinder.Bind(btnInstall, new EventHandler(btnInstall_Click));

            AutoSizeSetter.Set(lblProgress, true);
            PanelBackColorWriter.SetColor(lblProgress, PopupTransparentColorProvider.Get());
            LabelFlatStyleSetter.Set(lblProgress, FlatStyle.Flat);
            FontSetter.Set(lblProgress, FontFactory.Create(StringTable.Resolve(56220), 12f));
            LocationSetter.Set(lblProgress, new Point(250, 5));
            ControlNameSetter.Set(lblProgress, StringTable.Resolve(59773));
            SizeSetter.Set(lblProgress, new Size(56, 19));
            TabIndexSetter.Set(lblProgress, 59);
            lblProgress.Text = StringTable.Resolve(59320);
            ControlVisibleSetter.Set(lblProgress, false);

            PopupButtonToggleSetter.Set(btnDownload, false);
            PopupButtonActiveColorSetter.Set(btnDownload, SystemColorProvider.GetAccentColor());
            AutoValidateSetter.Set(btnDownload, AutoValidate.Disable);
            PanelBackColorWriter.SetColor(btnDownload, SystemColorProvider.GetAccentColor());
            ImageLayoutSetter.Set(btnDownload, ImageLayout.Stretch);
            ButtonBorderSetter.Set(btnDownload, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(btnDownload, 40);
            PopupButtonCaptionSetter.Set(btnDownload, StringTable.Resolve(55899));
            PopupDisabledColorOrCursorSetter.Set(btnDownload, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(btnDownload, BackColorProvider.tdo());
            FlatBorderSizeSetter.Set(FlatAppearanceGetter.Get(btnDownload), 0);
            FlatStyleSetter.Set(btnDownload, FlatStyle.Flat);
            FontSetter.Set(btnDownload, FontFactory.Create(StringTable.Resolve(56220), 11f));
            LabelForeColorWriter.SetColor(btnDownload, FormColorProvider.tgg());
            PopupButtonGradientColorSetter.Set(btnDownload, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(btnDownload, DownloadButtonImage.Get());
            ButtonShowImageSetter.Set(btnDownload, true);
            PopupButtonHoverImageSetter.Set(btnDownload, null);
            PopupButtonPressedImageSetter.Set(btnDownload, null);
            PopupButtonImageListSetter.Set(btnDownload, null);
            PopupButtonImageIndexSetter.Set(btnDownload, 0);
            PopupButtonImagePaddingSetter.Set(btnDownload, 0);
            PopupButtonRoundedCornersSetter.Set(btnDownload, true);
            PopupButtonGradientAngleSetter.Set(btnDownload, 0d);
            PopupButtonDrawBorderSetter.Set(btnDownload, true);
            PopupButtonHoverTransparencySetter.Set(btnDownload, 0d);
            PopupControlBackgroundImageSetter.Set(btnDownload, DownloadButtonImage.Get());
            PopupButtonIconImageSetter.Set(btnDownload, null);
            PopupButtonImageAlignSetter.Set(btnDownload, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(btnDownload, true);
            LocationSetter.Set(btnDownload, new Point(5, 7));
            ControlNameSetter.Set(btnDownload, StringTable.Resolve(58946));
            PopupButtonNormalColorSetter.Set(btnDownload, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(btnDownload, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(btnDownload, ColorFactory.tew());
            MarginSetter.Set(btnDownload, new Padding(5));
            PopupButtonShowFocusSetter.Set(btnDownload, false);
            SizeSetter.Set(btnDownload, new Size(160, 47));
            PopupButtonSizeModeSetter.Set(btnDownload, PictureBoxSizeMode.Normal);
            TabIndexSetter.Set(btnDownload, 30);
            btnDownload.Text = StringTable.Resolve(55899);
            ButtonForeColorSetter.Set(btnDownload, FormColorProvider.tgg());
            PopupButtonTextFontSetter.Set(btnDownload, FontFactory.Create(StringTable.Resolve(56220), 11f));
            PopupTextImageRelationSetter.Set(btnDownload, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(btnDownload, false);
            PopupButtonTextOffsetSetter.Set(btnDownload, 0);
            ClickHandlerBinder.Bind(btnDownload, new EventHandler(btnDownload_Click));

            ChildControlAdder.Add(PanelControlsGetter.Get(pnlContent), webBrowser);
            ChildControlAdder.Add(PanelControlsGetter.Get(pnlContent), pnlActions);
            LocationSetter.Set(pnlContent, new Point(4, 37));
            ControlNameSetter.Set(pnlContent, StringTable.Resolve(57739));
            SizeSetter.Set(pnlContent, new Size(700, 413));
            TabIndexSetter.Set(pnlContent, 101);

            DockSetter.Set(webBrowser, DockStyle.Fill);
            BrowserContextMenuSetter.Set(webBrowser, false);
            LocationSetter.Set(webBrowser, new Point(0, 0));
            ControlPaddingSetter.Set(webBrowser, new Padding(10));
            MinimumSizeSetter.Set(webBrowser, new Size(20, 20));
            ControlNameSetter.Set(webBrowser, StringTable.Resolve(56049));
            SizeSetter.Set(webBrowser, new Size(700, 355));
            TabIndexSetter.Set(webBrowser, 101);
            DocumentCompletedBinder.Bind(webBrowser, new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted));

            AutoScaleDimensionsSetter.Set(this, new SizeF(96f, 96f));
            AutoScaleModeSetter.Set(this, AutoScaleMode.Dpi);
            ClientSizeSetter.Set(this, new Size(707, 489));
            ChildControlAdder.Add(OwnControlsGetter.Get(this), pnlContent);
            ChildControlAdder.Add(OwnControlsGetter.Get(this), pnlHeader);
            ChildControlAdder.Add(OwnControlsGetter.Get(this), pnlBottom);
            FormBorderStyleSetter.Set(this, FormBorderStyle.None);
            PopupControlNameWriter.Set(this, StringTable.Resolve(56157));
            PopupShowInTaskbarSetter.Set(this, false);
            StartPositionSetter.Set(this, FormStartPosition.CenterParent);
            this.Text = StringTable.Resolve(56157);
            LoadHandlerBinder.Bind(this, new EventHandler(QlmCheckForUpdatesFrm_Load));
            PanelLayoutResumer.Resume(pnlHeader, false);
            LayoutPerformer.Perform(pnlHeader);
            PopupInitializationFinisher.EndInit(btnClose);
            PopupInitializationFinisher.EndInit(btnCancel);
            PanelLayoutResumer.Resume(pnlBottom, false);
            PanelLayoutResumer.Resume(pnlActions, false);
            LayoutPerformer.Perform(pnlActions);
            PopupInitializationFinisher.EndInit(btnInstall);
            PopupInitializationFinisher.EndInit(btnDownload);
            PanelLayoutResumer.Resume(pnlContent, false);
            OwnLayoutResumer.Resume(this, false);
        }

        /// <summary>
        /// Cloud counterpart of the WebClient completion UI; it runs on the UI thread through
        /// Invoke from cloudDrive_CompleteProgress.
        /// </summary>
        private void showDownloadComplete()
        {
            lblProgress.Text = FinalDownloadCompleteText.Get();
            ProgressValueSetter.Set(progressBar1, 100);
            btnDownload.Text = UpdateDownloadText.Get();
            ControlLeftSetter.Set(btnInstall, OwnWidthGetter.Get(this) - ControlWidthGetter.Get(btnInstall) - 20);
            ControlVisibleSetter.Set(btnInstall, true);
            ControlEnabledSetter.Set(btnDownload, true);
        }

        /// <summary>
        /// Designer fields; components is the container Dispose releases.
        /// </summary>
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
