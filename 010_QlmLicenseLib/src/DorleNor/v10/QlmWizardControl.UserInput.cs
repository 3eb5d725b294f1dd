/*
 * Hosts the wizard control's user-input handlers: button and link clicks, activation through an
 * embedded browser or the shell, and forwarding of child mouse events to the page-level mouse
 * handlers. It also holds helpers that test a file's bytes or path for marker strings, pick a
 * platform label from those tests and the process pointer size, and read a native string through a
 * two-call size-then-fill query. Images are scaled by a DPI factor that is computed once from the
 * control's graphics and cached in dpiScale, or resized to a given size. Bitmaps produced by
 * either path have their Tag set to true.
 */
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : System.Windows.Forms.UserControl, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// Reads the whole file, converts its bytes to text and returns true as soon as either of
        /// two resource strings occurs in it. Any failure, such as an unreadable or missing file,
        /// is swallowed and reported as false.
        /// </summary>
        private bool FileContainsEitherMarker(string path)
        {
            try
            {
                string content = StringConverter2.Convert(FileBytesReader.Read(path));
                if (StringContainsChecker.Contains(content, StringResources.GetString(138138)))
                {
                    return true;
                }

                if (StringContainsChecker.Contains(content, StringResources.GetString(138115)))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Checks the file text for a single resource string. Unlike its neighbours it has no try
        /// block, so a read or conversion error propagates to the caller.
        /// </summary>
        private bool FileContainsMarker(string path)
        {
            if (StringContainsChecker.Contains(StringConverter2.Convert(FileBytesReader.Read(path)), StringResources.GetString(138170)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the file text for two resource strings and then the path itself for a third,
        /// returning true on the first match. Any exception, including one from reading the file,
        /// yields false, so the path test is skipped when the file cannot be read.
        /// </summary>
        private bool FileOrNameContainsMarker(string path)
        {
            try
            {
                string content = StringConverter2.Convert(FileBytesReader.Read(path));
                if (StringContainsChecker.Contains(content, StringResources.GetString(138175)))
                {
                    return true;
                }

                if (StringContainsChecker.Contains(content, StringResources.GetString(138072)))
                {
                    return true;
                }

                if (StringContainsChecker.Contains(StringConverter2.Convert(path), StringResources.GetString(138104)))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Picks one of three resource strings. When the marker check passes, the choice depends on
        /// the process bitness: pointer size 8 gives 8 * 8 = 64 and the 136455 string, while
        /// pointer size 4 gives 32 and the 136412 string. When the check fails, the 136388 string
        /// is returned whatever the bitness.
        /// </summary>
        private string GetPlatformName(string path)
        {
            string result = string.Empty;
            if (FileMarkerChecker.ContainsEitherMarker(this, path))
            {
                if (PointerSizeProvider.GetSize() * 8 != 64)
                {
                    result = StringResources.GetString(136412);
                }
                else
                {
                    result = StringResources.GetString(136455);
                }
            }
            else
            {
                result = StringResources.GetString(136388);
            }

            return result;
        }

        private string ReadNativeString(string name)
        {
            string result = null;
            System.IntPtr buffer = System.IntPtr.Zero;
            try
            {
                int size = 0;
                // The first call only learns the needed size. It must return status 234 and leave
                // the byte count in size. Any other status, including 0, is turned into an
                // exception before anything is allocated.
                int status = UniversalNameQuery.Query(name, 1, IntToSizeConverter.Convert(PointerSizeProvider.GetSize()), ref size);
                if (status != 234)
                {
                    throw Win32ErrorFactory.CreateException(status);
                }

                // The buffer is allocated one pointer-size larger than the size reported by the
                // first call, so the read of size ANSI bytes from one pointer-size in stays inside
                // it; then the same call is repeated to fill it; only status 0 is accepted.
                buffer = MemoryBuffers.Allocate(size + PointerSizeProvider.GetSize());
                status = UniversalNameQuery.Query(name, 1, buffer, ref size);
                if (status != 0)
                {
                    throw Win32ErrorFactory.CreateException(status);
                }

                // The text starts one pointer-size past the buffer start and is read as size ANSI
                // characters. The next line then cuts it at the first NUL, so trailing bytes after
                // the terminator are dropped.
                result = AnsiStringReader.Read(new System.IntPtr(PointerConverter.ToInteger(ref buffer) + PointerSizeProvider.GetSize()), size);
                result = StringSlicer.Substring(result, 0, CharIndexFinder.IndexOf(result, '\0'));
            }
            finally
            {
                // Runs on every path, including when either query throws, so the buffer allocated
                // before a failing second call is still freed.
                MemoryReleaser2.Release(buffer);
            }

            return result;
        }

        private void OnBackButtonClick(object sender, System.EventArgs e)
        {
            // Opens the buy-now target through BuyNowOpener with this control.
            BuyNowOpener.Open(this);
        }

        /// <summary>
        /// Scales whichever navigation buttons are visible at factor 1. When both are visible, both
        /// are scaled and nothing else changes. When only PrimaryButton is visible, it is also
        /// re-anchored to the top-left and given the flag set by ControlFlagSetter. When neither is
        /// visible, nothing happens.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            if (ControlVisibilityReader.IsVisible(SecondaryButton) && ControlVisibilityReader.IsVisible(PrimaryButton))
            {
                ButtonScaler.Scale(this, SecondaryButton, 1d);
                ButtonScaler.Scale(this, PrimaryButton, 1d);
                return;
            }

            if (ControlVisibilityReader.IsVisible(SecondaryButton))
            {
                ButtonScaler.Scale(this, SecondaryButton, 1d);
                return;
            }

            if (ControlVisibilityReader.IsVisible(PrimaryButton))
            {
                ButtonScaler.Scale(this, PrimaryButton, 1d);
                ControlAnchorSetter.SetAnchor(PrimaryButton, System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
                ControlFlagSetter.Set(PrimaryButton, true);
            }
        }

        /// <summary>
        /// Does nothing but raise the buy-now event when the activation URL is empty. Otherwise it
        /// either shows the URL in a modal browser form and then fetches and applies the activation
        /// result, or hands the URL to the shell. Every exception inside is swallowed, and
        /// BuyNowEventRaiser is raised on all paths.
        /// </summary>
        private void OnActivateClick(object sender, System.EventArgs e)
        {
            string response = default;
            QlmLicenseLib.ILicenseInfo licenseInfo = default;
            string message = default;
            string formattedId = default;
            if (!StringEmptyChecker.IsNullOrEmpty(ActivationUrlReader.GetUrl(this)))
            {
                try
                {
                    if (BuyNowInAppGetter.Get(this))
                    {
                        string requestId = string.Empty;
                        string url = ActivationUrlReader.GetUrl(this);
                        // When this check is true, a fresh unique id is joined onto the URL so the
                        // later lookup can ask for the result of this exact browser session.
                        // Otherwise requestId stays empty.
                        if (SharedSlot050.Invoke(this))
                        {
                            requestId = UniqueIdFactory.Create().ToString();
                            url = MessageJoiner.Join(url, requestId);
                        }

                        // Failures while creating or showing the browser form are only logged, so
                        // the result lookup below still runs after a browser error.
                        try
                        {
                            DiagnosticLog.Write(4, 165, StringResources.GetString(136348), StringFormatter.Format(StringResources.GetString(136333), url));
                            QlmBrowserFrm browserForm = BrowserFormFactory.Create(this, WizardProductNameGetter.Get(this), url, BuyNowCloseCaptionGetter.Get(this), BuyNowWindowSizeGetter.Get(this));
                            FormIconSetter.Set(browserForm, FormIconGetter.Get((System.Windows.Forms.Form)ParentFormReader.GetParentForm(this)));
                            FormShower.ShowDialog(browserForm, this);
                        }
                        catch (System.Exception ex)
                        {
                            DiagnosticLog.Write(1, 170, StringResources.GetString(136348), StringFormatter.Format(StringResources.GetString(136367), ExceptionFormatter.Format(ex)));
                        }

                        // The same check is evaluated again. The lookup uses the requestId
                        // produced by the first evaluation, which is empty if that evaluation was
                        // false.
                        if (SharedSlot050.Invoke(this))
                        {
                            DiagnosticLog.Write(4, 95, StringResources.GetString(136348), StringFormatter.Format(StringResources.GetString(136256), requestId));
                            SharedSlot057.Invoke(license, string.Empty, requestId, ref response);
                            DiagnosticLog.Write(4, 100, StringResources.GetString(136348), response);
                            licenseInfo = LicenseInfoFactory.Create();
                            message = string.Empty;
                            // A parsed response alone is not enough. The wizard advances only when
                            // the parsed info also carries a non-empty license id, and each
                            // failing branch writes its own log entry.
                            if (LicenseInfoParser.Parse(license, response, ref licenseInfo, ref message))
                            {
                                if (!StringEmptyChecker.IsNullOrEmpty(LicenseIdReader.GetLicenseId(licenseInfo)))
                                {
                                    DiagnosticLog.Write(4, 105, StringResources.GetString(136348), StringFormatter.Format(StringResources.GetString(137182), LicenseIdReader.GetLicenseId(licenseInfo)));
                                    SharedSlot058.Invoke(this);
                                    // The license id is reformatted by TextTransformer with
                                    // arguments 5 and 5 before being shown as the wizard key. The
                                    // unformatted id is the one passed on to SharedSlot059.
                                    formattedId = TextTransformer.Transform(LicenseIdReader.GetLicenseId(licenseInfo), 5, 5);
                                    WizardKeySetter.SetKey(this, formattedId);
                                    SharedSlot059.Invoke(license, string.Empty, LicenseIdReader.GetLicenseId(licenseInfo), string.Empty, ref message);
                                    DiagnosticLog.Write(4, 110, StringResources.GetString(136348), MessageFormatter.Format(StringResources.GetString(137196), System.Array.Empty<object>()));
                                    WizardStepNavigator.GoToStep(this, StepFiveValue);
                                }
                                else
                                {
                                    DiagnosticLog.Write(4, 115, StringResources.GetString(136348), StringResources.GetString(137095));
                                }
                            }
                            else
                            {
                                DiagnosticLog.Write(4, 120, StringResources.GetString(136348), StringResources.GetString(137124));
                            }
                        }
                        else
                        {
                            DiagnosticLog.Write(4, 125, StringResources.GetString(136348), StringResources.GetString(137087));
                        }
                    }
                    else
                    {
                        // Outside the in-app mode, the activation URL is launched with
                        // UseShellExecute enabled, so the operating system opens it with its
                        // default handler.
                        System.Diagnostics.ProcessStartInfo startInfo = ProcessInfoFactory.Create();
                        ProcessFileNameSetter.Set(startInfo, ActivationUrlReader.GetUrl(this));
                        ShellExecuteSetter.Set(startInfo, true);
                        ProcessStarter.Start(startInfo);
                    }
                }
                catch
                {
                }
            }

            BuyNowEventRaiser.Raise(this, sender, e);
        }

        /// <summary>
        /// Re-enables navigation first. When the control is available and any of the three
        /// registration checks passes, it jumps to welcomePage and stops. The checks short-circuit,
        /// so the trial and offline checks run only when the earlier ones fail. Every other case
        /// falls through to the back-navigation handler.
        /// </summary>
        private void OnNextButtonClick(object sender, System.EventArgs e)
        {
            NavigationEnabler.SetEnabled(this, true);
            if (AvailabilityChecker.IsAvailable(this))
            {
                if (RegistrationStateCheck.Check(this) || RegistrationTrialCheck.Check(this) || RegistrationOfflineCheck.Check(this))
                {
                    WizardPageActivator.Activate(welcomePage);
                    return;
                }
            }

            BackNavigator.NavigateBack(this, sender, e);
        }

        /// <summary>
        /// Required by ISupportInitialize. All the work happens in EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Writes the message at level 5 only when the logging switch is on. Otherwise the message
        /// is silently dropped.
        /// </summary>
        private void LogWarning(string message)
        {
            if (LoggingSwitch.IsEnabled(this))
            {
                EventLogWriter.Write(5, StringResources.GetString(136786), message);
            }
        }

        /// <summary>
        /// The designer calls this after setting properties. When initialized is already true, it
        /// only sets the control name. Otherwise it sets a different name, runs the wizard
        /// initialization and then forces a layout pass.
        /// </summary>
        public void EndInit()
        {
            if (initialized)
            {
                ControlNameSetter.Set(this, StringResources.GetString(136803));
                return;
            }

            ControlNameSetter.Set(this, StringResources.GetString(135503));
            WizardInitializer.Initialize(this);
            WizardLayoutPerformer.PerformLayout(this);
        }

        private void OnStatusLabelClick(object sender, System.EventArgs e)
        {
            HorizontalCenterer.Center(this, statusLabel);
        }

        internal System.Drawing.Image ScaleImage(System.Drawing.Image image)
        {
            // A dpiScale of zero marks the factor as not yet computed. It is derived once from the
            // control's horizontal DPI over 96 and reused afterwards. At 144 DPI the factor is
            // 1.5, so a 100x40 image becomes 150x60.
            if (DecimalEqualityChecker.AreEqual(dpiScale, decimal.Zero))
            {
                System.Drawing.Graphics screenGraphics = ControlGraphicsFactory.Create(this);
                try
                {
                    dpiScale = FloatToDecimalConverter.Convert(HorizontalDpiGetter.Get(screenGraphics) / 96f);
                }
                finally
                {
                    if (screenGraphics != null)
                    {
                        DisposableReleaser.Release(screenGraphics);
                    }
                }
            }

            // The null check comes after the DPI setup, so a call with null still caches dpiScale.
            if (image == null)
            {
                return null;
            }

            int width = DecimalToIntConverter.Convert(DecimalMultiplier.Multiply(IntToDecimalConverter.Convert(ImageWidthReader.GetWidth(image)), dpiScale));
            int height = DecimalToIntConverter.Convert(DecimalMultiplier.Multiply(IntToDecimalConverter.Convert(ImageHeightReader.GetHeight(image)), dpiScale));
            // When the scaled size equals the current size, as at 96 DPI where the factor is 1,
            // the original image is returned rather than a copy.
            if (ImageWidthReader.GetWidth(image) == width && ImageHeightReader.GetHeight(image) == height)
            {
                return image;
            }

            try
            {
                // A Tag of true marks a bitmap this control already produced, which stops it being
                // scaled twice. A Tag that is not a bool makes the cast throw, and that is
                // swallowed so scaling goes ahead.
                if (image != null && ImageTagGetter.Get(image) != null && (bool)ImageTagGetter.Get(image))
                {
                    return image;
                }
            }
            catch
            {
            }

            System.Drawing.Rectangle destination = new System.Drawing.Rectangle(0, 0, width, height);
            System.Drawing.Bitmap bitmap = BitmapFactory.Create(width, height);
            BitmapResolutionSetter.Set(bitmap, HorizontalResolutionGetter.Get(image), VerticalResolutionGetter.Get(image));
            System.Drawing.Graphics graphics = ImageGraphicsFactory.Create(bitmap);
            try
            {
                // SourceCopy replaces destination pixels instead of blending them. Together with
                // the high-quality settings this gives a clean bicubic resample.
                CompositingModeSetter.Set(graphics, System.Drawing.Drawing2D.CompositingMode.SourceCopy);
                CompositingQualitySetter.Set(graphics, System.Drawing.Drawing2D.CompositingQuality.HighQuality);
                InterpolationModeSetter.Set(graphics, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
                SmoothingModeSetter.Set(graphics, System.Drawing.Drawing2D.SmoothingMode.HighQuality);
                PixelOffsetModeSetter.Set(graphics, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality);
                System.Drawing.Imaging.ImageAttributes attributes = ImageAttributesFactory.Create();
                try
                {
                    // TileFlipXY makes samples taken beyond the source edges mirror the image,
                    // which avoids faded or dark borders around the scaled result.
                    WrapModeSetter.Set(attributes, System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    ImageDrawer.Draw(graphics, image, destination, 0, 0, ImageWidthReader.GetWidth(image), ImageHeightReader.GetHeight(image), System.Drawing.GraphicsUnit.Pixel, attributes);
                    // The tag is set on the new bitmap so that a later ScaleImage call returns it
                    // unchanged. The source image is left for the caller to manage.
                    ImageTagSetter.Set(bitmap, true);
                }
                finally
                {
                    if (attributes != null)
                    {
                        DisposableReleaser.Release(attributes);
                    }
                }
            }
            finally
            {
                if (graphics != null)
                {
                    DisposableReleaser.Release(graphics);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Resamples to an exact width and height with the same high-quality settings as
        /// ScaleImage. Unlike ScaleImage it does not honour the Tag marker and does not use
        /// dpiScale. Any exception returns the input image as it was.
        /// </summary>
        internal System.Drawing.Image ResizeImage(System.Drawing.Image image, int width, int height)
        {
            try
            {
                if (ImageWidthReader.GetWidth(image) == width && ImageHeightReader.GetHeight(image) == height)
                {
                    return image;
                }

                System.Drawing.Rectangle destination = new System.Drawing.Rectangle(0, 0, width, height);
                System.Drawing.Bitmap bitmap = BitmapFactory.Create(width, height);
                BitmapResolutionSetter.Set(bitmap, HorizontalResolutionGetter.Get(image), VerticalResolutionGetter.Get(image));
                System.Drawing.Graphics graphics = ImageGraphicsFactory.Create(bitmap);
                try
                {
                    CompositingModeSetter.Set(graphics, System.Drawing.Drawing2D.CompositingMode.SourceCopy);
                    CompositingQualitySetter.Set(graphics, System.Drawing.Drawing2D.CompositingQuality.HighQuality);
                    InterpolationModeSetter.Set(graphics, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
                    SmoothingModeSetter.Set(graphics, System.Drawing.Drawing2D.SmoothingMode.HighQuality);
                    PixelOffsetModeSetter.Set(graphics, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality);
                    System.Drawing.Imaging.ImageAttributes attributes = ImageAttributesFactory.Create();
                    try
                    {
                        WrapModeSetter.Set(attributes, System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                        ImageDrawer.Draw(graphics, image, destination, 0, 0, ImageWidthReader.GetWidth(image), ImageHeightReader.GetHeight(image), System.Drawing.GraphicsUnit.Pixel, attributes);
                        ImageTagSetter.Set(bitmap, true);
                    }
                    finally
                    {
                        if (attributes != null)
                        {
                            DisposableReleaser.Release(attributes);
                        }
                    }
                }
                finally
                {
                    if (graphics != null)
                    {
                        DisposableReleaser.Release(graphics);
                    }
                }

                return bitmap;
            }
            catch
            {
                return image;
            }
        }

        /// <summary>
        /// Looks up the image by key in the list, scales it through WizardImageScaler and puts it
        /// in the picture box. Any exception along the way is swallowed so the caller carries on.
        /// </summary>
        internal void SetPictureImage(System.Windows.Forms.PictureBox pictureBox, System.Windows.Forms.ImageList imageList, string key)
        {
            try
            {
                ImageUpdater.Update(pictureBox, WizardImageScaler.Scale(this, ImageCollectionIndexer.GetByKey(ImageListImagesReader.GetImages(imageList), key)));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the EULA URL through the shell when one is set, ignoring any launch failure. The
        /// EULA event is raised whether or not a URL was opened.
        /// </summary>
        private void OnLinkLabelClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (!StringEmptyChecker.IsNullOrEmpty(EulaUrlGetter.Get(this)))
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo startInfo = ProcessInfoFactory.Create();
                    ProcessFileNameSetter.Set(startInfo, EulaUrlGetter.Get(this));
                    ShellExecuteSetter.Set(startInfo, true);
                    ProcessStarter.Start(startInfo);
                }
                catch
                {
                }
            }

            EulaEventRaiser.Raise(this, sender, e);
        }

        /// <summary>
        /// The unicodeEncryptionEncoding flag selects the encoding: EncodingProvider2 when it is
        /// set, EncodingProvider4 otherwise.
        /// </summary>
        internal System.Text.Encoding GetTextEncoding()
        {
            if (!unicodeEncryptionEncoding)
            {
                return EncodingProvider4.GetEncoding();
            }

            return EncodingProvider2.GetEncoding();
        }

        /// <summary>
        /// A PerFeature binding always yields false. For other bindings the result is true when
        /// FlagChecker finds any of the values 2, 4 or 8 in the features. Under that check,
        /// features 6 gives true and features 1 gives false.
        /// </summary>
        internal bool IsMultiFeatureLicense()
        {
            if (LicenseBindingReader.GetBinding(this) != QlmLicenseLib.ELicenseBinding.PerFeature)
            {
                return FlagChecker.HasFlag(FeaturesReader.GetFeatures(this), 2)
                    || FlagChecker.HasFlag(FeaturesReader.GetFeatures(this), 4)
                    || FlagChecker.HasFlag(FeaturesReader.GetFeatures(this), 8);
            }

            return false;
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot lead to a null invocation. The control itself, not the
        /// original sender, is passed on.
        /// </summary>
        private void RaisePageMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.MouseEventHandler handler = PageMouseDownHandler;
            if (handler == null)
            {
                return;
            }

            MouseHandlerInvoker.Invoke(handler, this, e);
        }

        private void OnChildMouseEnter(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        private void OnChildMouseLeave(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Forwards a child's mouse-down to the same page handler as RaisePageMouseDown, with the
        /// control as sender. Listeners therefore see one source whichever child was pressed.
        /// </summary>
        private void OnChildMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.MouseEventHandler handler = PageMouseDownHandler;
            if (handler == null)
            {
                return;
            }

            MouseHandlerInvoker.Invoke(handler, this, e);
        }

        private void OnChildMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.MouseEventHandler handler = PageMouseUpHandler;
            if (handler == null)
            {
                return;
            }

            MouseHandlerInvoker.Invoke(handler, this, e);
        }

        private void OnChildMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.MouseEventHandler handler = PageMouseMoveHandler;
            if (handler == null)
            {
                return;
            }

            MouseHandlerInvoker.Invoke(handler, this, e);
        }

        /// <summary>
        /// Follows the designer dispose pattern: the components container is released only when
        /// disposing, and the base disposal runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                DisposableReleaser.Release(components);
            }

            base.Dispose(disposing);
        }
    }
}
