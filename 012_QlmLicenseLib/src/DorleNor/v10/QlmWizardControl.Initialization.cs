/*
 * Sets up the wizard's license object and loads its keys, wires the activation pages' text boxes,
 * runs the proxy dialog and checks whether the license is valid. InitializeLicense builds a new
 * license object only when licenseDefinitionDirty is set or license is null, copies many control
 * settings onto it, and then clears the flag. LoadData needs that license to exist before it can
 * read keys; if license is null it skips reading and passes on the current field values.
 * ConfigureProxySettings copies the dialog's values into both the control's fields and the
 * license, then stores a formatted settings string. The two validity checks share one shape: ask
 * the license about computerKey, or activationKey if computerKey is absent, and fall back to a
 * feature check if that fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        #region Methods

        /// <summary>
        /// Fills both keys and the email, then hands all three to SelfHolder5532.ymu, the same call
        /// LoadData makes after it reads the keys.
        /// </summary>
        public void SetAndLoadKeys(string activationKey, string computerKey, string email)
        {
            SelfHolder4552.yfg(this, activationKey);
            SelfHolder4562.yfi(this, computerKey);
            this.customerEmail = email;
            SelfHolder5532.ymu(this, activationKey, computerKey, email);
        }

        /// <summary>
        /// Does only the first two steps of SetAndLoadKeys, so customerEmail keeps its old value
        /// and ymu is not called.
        /// </summary>
        public void SetKeys(string activationKey, string computerKey)
        {
            SelfHolder4552.yfg(this, activationKey);
            SelfHolder4562.yfi(this, computerKey);
        }

        /// <summary>
        /// Does nothing unless licenseDefinitionDirty is true or license is null. Any exception is
        /// shown in an error box and not rethrown. The flag is cleared only at the end, so a failed
        /// run is retried on the next call only if the flag was already true.
        /// </summary>
        protected virtual void InitializeLicense()
        {
            try
            {
                if (this.licenseDefinitionDirty || this.license == null)
                {
                    // Replaces the whole license object, so every writer below must run after this
                    // line; settings written to the previous object do not carry over.
                    this.license = LicenseLoader.vkl(SelfHolder5542.ymw(this));

                    // The control's encryptionKey and persistenceKey fields go in together with
                    // four values read from the control.
                    asn.vkv(this.license, SelfHolder5552.ymy(this), SelfHolder5562.yna(this), SelfHolder5572.ync(this), SelfHolder5582.yne(this), this.encryptionKey, this.persistenceKey);
                    CommunicationEncryptionKeyWriter.vjl(this.license, this.communicationEncryptionKey);
                    ary.vjr(this.license, SelfHolder5592.yng(this));
                    LicenseClearer.vjt(this.license, SelfHolder5602.yni(this));
                    SelfHolder5622.ynm(this.license, SelfHolder5612.ynk(this));
                    SelfHolder5642.ynq(this.license, SelfHolder5632.yno(this));
                    SelfHolder5662.ynu(this.license, SelfHolder5652.yns(this));
                    asa.vjv(this.license, SelfHolder5672.ynw(this));
                    StoreKeysFilenameWriter.vjh(this.license, chc.yny(this));
                    StoreKeysFolderWriter.vjj(this.license, chd.yoa(this));
                    asc.vjz(this.license, che.yoc(this));
                    asd.vkb(this.license, chf.yoe(this));
                    asb.vjx(this.license, chg.yog(this));
                    asf.vkf(this.license, chh.yoi(this));
                    LicenseSecondarySetter.szr(this.license, chi.yok(this));
                    chk.yoo(this.license, chj.yom(this));
                    LicenseWebServiceUrlWriter.vlr(this.license, chl.yoq(this));
                    // The engine library is always set to DotNet, whatever the control's settings
                    // are.
                    asz.vlt(this.license, ELicenseEngineLibrary.DotNet);
                    chn.you(this.license, chm.yos(this));
                    chp.yoy(this.license, cho.yow(this));
                    chr.ypc(this.license, chq.ypa(this));
                    RedirectorUrlWriter.ypg(this.license, chs.ype(this));
                    // The redirector-disabled flag is the negation of tcg applied to the same
                    // chs.ype value written on the line above, so the two settings stay in step.
                    RedirectorDisabledWriter.ypi(this.license, !LicenseKeyValidator.tcg(chs.ype(this)));
                    ServerPingSender.ypm(this.license, chv.ypk(this));
                    chy.ypq(this.license, chx.ypo(this));
                    cia.ypu(this.license, chz.yps(this));
                    cic.ypy(this.license, AnalyticsEnabledCheck.ypw(this));
                    cie.yqc(this.license, cid.yqa(this));
                    ClientVersionWriter.yqg(this.license, cif.yqe(this));
                    asg.vkh(this.license, cih.yqi(this));
                    // Unlike its neighbours, this writes to this.hardware and not to the license,
                    // using the same cid.yqa value as the line before.
                    cii.yqk(this.hardware, cid.yqa(this));
                    cik.yqo(this.license, cij.yqm(this));
                    cim.yqs(this.license, cil.yqq(this));
                    cio.yqw(this.license, cin.yqu(this));
                    ciq.yra(this.license, cip.yqy(this));
                    cis.yre(this.license, cir.yrc(this));
                    ciu.yri(this.license, cit.yrg(this));
                    LicenseBindingPerFeatureWriter.yrm(this.license, civ.yrk(this));

                    // The key encryption is forced to None only when cix.yro returns false;
                    // otherwise this writer is skipped and the license keeps whatever value it
                    // already had.
                    if (!cix.yro(this))
                    {
                        EncryptLicenseKeysWriter.yrq(this.license, QlmEncryptionAlgorigthm.None);
                    }

                    ciz.yrs(this.license, this.simulatedDate);
                    cja.yru(this.license, this.simulateNoConnectivity);
                    // Always written as false, whatever the control's settings are.
                    cjb.yrw(this.license, false);
                    this.licenseDefinitionDirty = false;
                }
            }
            catch (Exception ex)
            {
                // The exception text is formatted and shown with a caption taken from the string
                // table.
                SelfHolder523.uxv(ExceptionFormatter.taw(ex), StringTable.Resolve(23488), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public virtual void LoadData()
        {
            // Runs before the design-mode check, so it also runs inside the designer.
            SelfHolder3952.yaq(this, StringTable.Resolve(23190));
            if (DesignModeChecker.yry(this))
                return;
            ConnectionPreparer.ysa(this);
            if (this.license != null)
            {
                cje.ysc(this.license, this.isFormLoaded);
                // The default keys are captured before the reads below overwrite the key fields
                // through ref.
                string defaultActivationKey = SelfHolder4422.yeg(this);
                string defaultComputerKey = SelfHolder4432.yei(this);

                // Reads from the license through ReadKeysHelper when tcg is true for
                // licenseFilePath or cir.yrc returns false. Otherwise it tries cjg.ysg on the file
                // first and uses ReadKeysHelper only if that returns false.
                if (LicenseKeyValidator.tcg(this.licenseFilePath) || !cir.yrc(this))
                {
                    ReadKeysHelper.yse(this.license, ref this.activationKey, ref this.computerKey, ref this.customerEmail);
                }
                else
                {
                    if (!cjg.ysg(this, this.licenseFilePath, ref this.activationKey, ref this.computerKey, ref this.customerEmail))
                    {
                        ReadKeysHelper.yse(this.license, ref this.activationKey, ref this.computerKey, ref this.customerEmail);
                    }
                }

                // A default is used only when tcg is false for the default and true for the
                // freshly read key. For example, a read activation key that tcg rejects is
                // replaced by a default that tcg accepts; a read key that tcg accepts is always
                // kept.
                if (!LicenseKeyValidator.tcg(defaultActivationKey) && LicenseKeyValidator.tcg(this.activationKey))
                {
                    this.activationKey = defaultActivationKey;
                }

                if (!LicenseKeyValidator.tcg(defaultComputerKey) && LicenseKeyValidator.tcg(this.computerKey))
                {
                    this.computerKey = defaultComputerKey;
                }
            }

            // Runs even when license is null, using whatever key and email values the fields
            // already held.
            SelfHolder5532.ymu(this, this.activationKey, this.computerKey, this.customerEmail);

            cjh.ysi(this);
            LayoutRefresher.ysk(this);
            WizardRefresher.yee(this);
        }

        /// <summary>
        /// Tries to attach OnEmailBoxEnter through cjj.ysm and, if that throws, attaches it again
        /// through cjk.yso. The three cjl.ysq calls sit outside the try, so their exceptions reach
        /// the caller.
        /// </summary>
        internal void AttachPageHandlers()
        {
            try
            {
                cjj.ysm(this.onlineActivationPage.emailBox, new EventHandler(this.onlineActivationPage.OnEmailBoxEnter));
            }
            catch
            {
                cjk.yso(this.onlineActivationPage.emailBox, new EventHandler(this.onlineActivationPage.OnEmailBoxEnter));
            }

            cjl.ysq(this.onlineActivationPage.emailBox);

            cjl.ysq(this.offlineActivationPage.KeyTextBox);
            cjl.ysq(this.offlineActivationPage.SecondaryTextBox);
        }
        /// <summary>
        /// Returns true if cjm.yss finishes without throwing or if any cjn.ysu call returns true.
        /// Because it uses the |= operator rather than ||, all three ysu calls always run.
        /// </summary>
        internal bool TryAttachPageHandlers()
        {
            bool enableBack = false;
            try
            {
                cjm.yss(this.onlineActivationPage.emailBox, new EventHandler(this.onlineActivationPage.OnEmailBoxEnter));
                enableBack = true;
            }
            catch
            {
            }

            enableBack |= cjn.ysu(this.onlineActivationPage.emailBox);
            enableBack |= cjn.ysu(this.offlineActivationPage.KeyTextBox);
            enableBack |= cjn.ysu(this.offlineActivationPage.SecondaryTextBox);
            return enableBack;
        }

        internal void ConfigureProxySettings()
        {
            // The dialog is created with the control's current proxy fields, so it opens showing
            // the existing settings.
            QlmProxySettingsFrm2 proxy = ProxyFormFactory.tbg(this.proxyEnabled, this.proxyUser, this.proxyDomain, this.proxyPwd, this.proxyHost, this.proxyPort);
            PopupFormThemeApplier.ApplyTheme(proxy, cjo.ysw(this), cjp.ysy(this), cjq.yta(this), cjr.ytc(this), cjs.yte(this),
                cjt.ytg(this), cju.yti(this), cjv.ytk(this), cjw.ytm(this), cjx.yto(this),
                HoverColorReader.ytq(this), cjz.yts(this), HoverBackColorReader.ytu(this), ckb.ytw(this),
                ckc.yty(this), ckd.yua(this), cke.yuc(this), ckf.yue(this),
                (Color?)ckg.yug(this),
                (int?)ckh.yui(this),
                (int?)cki.yuk(this));

            // Only an OK result changes anything; any other result leaves both the fields and the
            // license as they were.
            if (DialogResultChecker.tbi(proxy, this) == DialogResult.OK)
            {
                this.proxyEnabled = ProxyEnabledReader2.tbk(proxy);
                this.proxyUser = ProxyUserReader2.tbm(proxy);
                this.proxyDomain = ProxyDomainReader2.tbo(proxy);
                this.proxyPwd = ProxyPasswordReader2.tbq(proxy);
                this.useProxyHost = ckj.yum(proxy);
                this.proxyHost = ProxyHostReader2.tbs(proxy);
                this.proxyPort = ProxyPortReader2.tbu(proxy);

                // When the proxy is enabled, the password is passed through PasswordEncoder.tca
                // before it goes to the license, while proxyPwd keeps the value as the dialog
                // returned it. When disabled, user, domain and password are cleared and the flag
                // is set to false.
                if (this.proxyEnabled)
                {
                    LicenseProxyWriter.tbw(this.license, ProxyUserReader2.tbm(proxy));
                    LicenseProxyDomainSetter.tby(this.license, ProxyDomainReader2.tbo(proxy));
                    LicenseProxyCredentialWriter.tcc(this.license, PasswordEncoder.tca(ProxyPasswordReader2.tbq(proxy)));
                    LicenseProxyEnabledSetter.tce(this.license, true);
                }
                else
                {
                    LicenseProxyWriter.tbw(this.license, string.Empty);
                    LicenseProxyDomainSetter.tby(this.license, string.Empty);
                    LicenseProxyCredentialWriter.tcc(this.license, string.Empty);
                    LicenseProxyEnabledSetter.tce(this.license, false);
                }

                // This choice does not depend on proxyEnabled. The port and the ckk.yuo flag are
                // written only when useProxyHost is true; otherwise only tci is cleared and the
                // port written earlier stays on the license.
                if (this.useProxyHost)
                {
                    LicenseInstallIdWriter.tci(this.license, this.proxyHost);
                    LicenseFailureRecorder.tck(this.license, this.proxyPort);
                    ckk.yuo(this.license, this.useProxyHost);
                }
                else
                {
                    LicenseInstallIdWriter.tci(this.license, string.Empty);
                }

                string format = StringTable.Resolve(21921);
                // Takes six values: the dialog's enabled state and five values read back from the
                // license after the writes above, so it shows what the license now holds.
                string settings = SelfHolder0432.tmv(format, new object[]
                {
                    ProxyEnabledReader2.tbk(proxy),
                    ckl.yuq(this.license),
                    ckm.yus(this.license),
                    ckn.yuu(this.license),
                    cko.yuw(this.license),
                    ckp.yuy(this.license)
                });
                settings = AesDecryptor.viv(settings, SelfHolder534.uyr(SelfHolder533.uyp()), ckq.yva(this));

                bool ok = true;
                bool access = true;
                string msg = string.Empty;

                // ok and access start true and msg starts empty, and vix may change any of them.
                // An error box appears only when vix returns false and either ok is false, or
                // access is false and uwr returns true; any other failure passes silently.
                if (!FileKeyStore.vix(StringJoiner.szx(SelfHolder531.uyl(this.license), StringTable.Resolve(21903)), settings, che.yoc(this), ref ok, ref access, ref msg))
                {
                    if (!ok || (!access && SelfHolder508.uwr(this.license)))
                    {
                        SelfHolder523.uxv(msg, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void ShowCurrentPage()
        {
            // When initialization is delayed, only yaq runs, with a different string-table entry,
            // and no page is shown.
            if (this.delayInitialization)
            {
                SelfHolder3952.yaq(this, StringTable.Resolve(21585));
                return;
            }

            SelfHolder3952.yaq(this, StringTable.Resolve(22122));
            ckr.yvc(this);
            cks.yve(this);

            // currentPage may be null, in which case PageShower is skipped but the navigation and
            // label updates below still run.
            if (this.currentPage != null)
            {
                PageShower.yvg(this.currentPage);
            }

            NavigationButtonUpdater.yvi(this, false);
            // Passing null clears the deactivation page's icon.
            ImageSetter.szh(this.deactivationPage.iconPicture, null);
            LabelTextWriter.SetText(this.backButton2, ckv.yvk());
        }

        /// <summary>
        /// Switches the license's store target to EFileCommonData for this one write and restores
        /// the original target in finally, even if ckx.yvo throws. Exceptions are swallowed, so the
        /// caller gets no sign that the write failed.
        /// </summary>
        private void StoreKeysToFile(string values)
        {
            EStoreKeysTo storeKeysTo = ckw.yvm(this.license);
            try
            {
                asa.vjv(this.license, EStoreKeysTo.EFileCommonData);
                ckx.yvo(this.license, values);
            }
            catch
            {
            }
            finally
            {
                asa.vjv(this.license, storeKeysTo);
            }
        }

        internal bool HasValidLicense()
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            // A computer key, when tcg does not reject it, takes priority over the activation key
            // when finding the license type.
            if (!LicenseKeyValidator.tcg(this.computerKey))
            {
                licenseType = cky.yvq(this.license, this.computerKey);
            }
            else
            {
                licenseType = cky.yvq(this.license, this.activationKey);
            }

            bool isValid = ckz.yvs(this.license, licenseType);
            int featureSet = 0;
            int features = 0;

            // featureSet and features start at 0 and are filled through ref by clb.yvw. The
            // feature check runs only if the main check failed and tcg accepts cla.yvu. An
            // exception from yvy is swallowed and leaves the result false.
            if (!isValid)
            {
                if (!LicenseKeyValidator.tcg(cla.yvu(this)))
                {
                    if (clb.yvw(this.license, cla.yvu(this), ref featureSet, ref features))
                    {
                        try
                        {
                            isValid = FeatureBindingChecker.yvy(this.license, featureSet, features);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Has the same shape as HasValidLicense, but the main check is cld.ywa and the feature
        /// value comes from cle.ywc instead of cla.yvu.
        /// </summary>
        private bool HasValidLicenseForKey()
        {
            ELicenseType licenseType = ELicenseType.Undefined;
            if (!LicenseKeyValidator.tcg(this.computerKey))
            {
                licenseType = cky.yvq(this.license, this.computerKey);
            }
            else
            {
                licenseType = cky.yvq(this.license, this.activationKey);
            }

            bool isValid = cld.ywa(this.license, licenseType);
            int featureSet = 0;
            int features = 0;

            if (!isValid)
            {
                if (!LicenseKeyValidator.tcg(cle.ywc(this)))
                {
                    if (clb.yvw(this.license, cle.ywc(this), ref featureSet, ref features))
                    {
                        try
                        {
                            isValid = FeatureBindingChecker.yvy(this.license, featureSet, features);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns an empty string when clf.ywe is false; otherwise it returns SelfHolder516.uxh,
        /// which does not depend on this control's state.
        /// </summary>
        private string GetDisplayMessage()
        {
            if (!clf.ywe(this))
            {
                return string.Empty;
            }

            return SelfHolder516.uxh();
        }
        #endregion
    }
}
