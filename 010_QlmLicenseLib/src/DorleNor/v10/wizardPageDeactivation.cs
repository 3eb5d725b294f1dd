using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
	[ToolboxItem(false)]
	public partial class wizardPageDeactivation : QlmWizardPage, IDisposable
	{
		private string textValue;

		private IContainer components;

		internal PictureBox warningIcon;

		internal Label detailLabel;

		internal CodeTextBox searchBox;

		internal QlmButton cancelButton;

		internal Label descriptionLabel;

		internal PictureBox thumbnail;

		internal PictureBox logoPicture;

		internal Label titleLabel;

		internal Label optionLabel;

		private TableLayoutPanel layoutPanel;

		internal QlmButton nextButton;

		protected override Control CardContentControl
		{
			get
			{
				return layoutPanel;
			}
		}

		public wizardPageDeactivation()
		{
			SharedSlot475.ataz(this);
			TextSetter.vjo(detailLabel, string.Empty);
			TextSetter.vjo(optionLabel, SharedSlot476.atbb());
			TextSetter.vjo(cancelButton, SharedSlot477.atbd());
			TextSetter.vjo(titleLabel, SharedSlot478.atbf());
			// The cancel button text is set twice with the same value; the second call repeats the
			// first.
			TextSetter.vjo(cancelButton, SharedSlot477.atbd());
		}

		protected override void Dispose(bool disposing)
		{
			int num;
			if (disposing)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				int num2;
				if (components != null)
				{
					num2 = 0;
				}
				else
				{
					num2 = 1;
				}
				if (num2 == 0)
				{
					DisposableReleaser.vce(components);
				}
			}
			// Base disposal runs on both paths, after owned components are released only when
			// disposing is true.
			iyo.anva(this, disposing);
		}

		public override void PostInitialize()
		{
			int num;
			// When the lookup returns null, icons and description keep their designer values, but
			// the page is still refreshed below.
			if (SharedSlot479.atbh(this) != null)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				TextSetter.vjo(descriptionLabel, khn.aqmw(wizardParent));
				ImageUpdater.anim(warningIcon, SharedSlot480.atbj(SharedSlot479.atbh(this), iyr.anvg(warningIcon)));
				ImageUpdater.anim(logoPicture, SharedSlot480.atbj(SharedSlot479.atbh(this), iyr.anvg(logoPicture)));
				// The thumbnail image is cleared whenever the lookup is non-null, unlike the other
				// two icons, which are replaced.
				ImageUpdater.anim(thumbnail, null);
			}
			// Refreshing here, on load and on show keeps the page current whichever of these runs
			// last.
			DeactivationPageRefresher.aror(this);
		}

		private void nextButton_Click(object a, EventArgs b)
		{
			SharedSlot481.atbl(SharedSlot479.atbh(this), a, b);
			int num;
			// The wizard is told to advance only when this flag is set; the click is forwarded
			// first regardless.
			if (wizardParent.tkg)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				SharedSlot483.atbp(wizardParent, this, SharedSlot482.atbn(), true);
			}
		}

		public override void NextPage()
		{
			SharedSlot018.arrv(this);
		}

		public override void SetFinishButton()
		{
			SharedSlot483.atbp(wizardParent, this, jzh.apwm(), true);
			// The finish button on this page cancels rather than completes the wizard.
			SharedSlot484.atbr(this, EFinishButtonAction.Cancel);
		}

		private void OnPageLoad(object a, EventArgs b)
		{
			DeactivationPageRefresher.aror(this);
		}

		public override void PositionControls()
		{
			izt.anxk(nextButton, AnchorStyles.Right);
		}

		private void searchBox_TextChanged(object a, EventArgs b)
		{
		}

		private void cancelButton_Click(object a, EventArgs b)
		{
			SharedSlot485.atbt(SharedSlot479.atbh(this));
		}

		private void OnPageShown(object a, EventArgs b)
		{
			DeactivationPageRefresher.aror(this);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = ow.vec(TypeHandleProvider.vea(typeof(wizardPageDeactivation).TypeHandle));
			logoPicture = iws.anri();
			optionLabel = iwt.anrk();
			cancelButton = jps.apdi();
			searchBox = jrq.aphe();
			warningIcon = iws.anri();
			thumbnail = iws.anri();
			detailLabel = iwt.anrk();
			descriptionLabel = iwt.anrk();
			titleLabel = iwt.anrk();
			layoutPanel = kas.apzi();
			nextButton = jps.apdi();
			oy.veg(logoPicture);
			oy.veg(warningIcon);
			oy.veg(thumbnail);
			ixb.ansa(layoutPanel);
			oz.vei(this);
			itg.ankk(logoPicture, value: false);
			ImageUpdater.anim(logoPicture, SharedSlot486.atbv());
			pd.veq(logoPicture, new Point(13, 12));
			jel.aogu(logoPicture, new Padding(8, 12, 8, 8));
			ads.wgq(logoPicture, new Size(32, 32));
			pe.ves(logoPicture, StringResources.GetString(88364));
			rc.vii(logoPicture, new Size(32, 32));
			keh.aqgm(logoPicture, PictureBoxSizeMode.StretchImage);
			izy.anxu(logoPicture, 53);
			ixg.ansk(logoPicture, value: false);
			izu.anxm(optionLabel, value: true);
			kat.apzk(layoutPanel, optionLabel, 3);
			FontApplier.anvc(optionLabel, izs.anxi(StringResources.GetString(76524), 12f));
			ColorSetter.anls(optionLabel, ActiveColorProvider.antm());
			pd.veq(optionLabel, new Point(8, 133));
			pe.ves(optionLabel, StringResources.GetString(77126));
			rc.vii(optionLabel, new Size(101, 19));
			rd.vik(optionLabel, 2);
			TextSetter.vjo(optionLabel, StringResources.GetString(77076));
			jqj.apeq(cancelButton, value: false);
			jnl.aoyu(cancelButton, jqk.apes());
			izu.anxm(cancelButton, value: true);
			BackColorApplier.vem(cancelButton, jqk.apes());
			jeh.aogm(cancelButton, ImageLayout.Stretch);
			ButtonRegionApplier.aoxs(cancelButton, 25);
			jqm.apew(cancelButton, StringResources.GetString(76501));
			kat.apzk(layoutPanel, cancelButton, 2);
			jqo.apfa(cancelButton, jqn.apey());
			jqp.apfc(cancelButton, ActiveColorProvider.antm());
			FontApplier.anvc(cancelButton, izs.anxi(StringResources.GetString(76524), 12f));
			jqq.apfe(cancelButton, ColorPalette.anfc());
			jqr.apfg(cancelButton, null);
			jqs.apfi(cancelButton, null);
			jqt.apfk(cancelButton, null);
			jqu.apfm(cancelButton, null);
			jqv.apfo(cancelButton, 0);
			jqw.apfq(cancelButton, 0);
			jqx.apfs(cancelButton, value: true);
			jqy.apfu(cancelButton, 0.0);
			jqz.apfw(cancelButton, value: true);
			jra.apfy(cancelButton, 50.0);
			jrd.apge(cancelButton, ImeMode.Off);
			jre.apgg(cancelButton, value: false);
			pd.veq(cancelButton, new Point(9, 198));
			jel.aogu(cancelButton, new Padding(4, 5, 4, 5));
			SharedSlot100.aryd(cancelButton, new Size(0, 31));
			ads.wgq(cancelButton, new Size(109, 31));
			pe.ves(cancelButton, StringResources.GetString(86332));
			jnm.aoyw(cancelButton, jqk.apes());
			jno.aoza(cancelButton, qk.vgy());
			jnp.aozc(cancelButton, ColorPalette2.anto());
			jrf.apgi(cancelButton, value: false);
			rc.vii(cancelButton, new Size(139, 31));
			rd.vik(cancelButton, 4);
			TextSetter.vjo(cancelButton, StringResources.GetString(76501));
			ContentAlignApplier.aoqo(cancelButton, ContentAlignment.MiddleCenter);
			ButtonColorSetter.aoyy(cancelButton, ColorPalette2.anto());
			ButtonFontSetter.apgm(cancelButton, izs.anxi(StringResources.GetString(76524), 12f));
			ixw.antq(cancelButton, cancelButton_Click);
			izt.anxk(searchBox, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			BackColorApplier.vem(searchBox, ActiveColorProvider.antm());
			jro.apha(searchBox, qk.vgy());
			BorderColorSetter.aphc(searchBox, ActiveColorProvider.antm());
			jrr.aphg(searchBox, qk.vgy());
			jrs.aphi(searchBox, 1);
			kat.apzk(layoutPanel, searchBox, 4);
			jqo.apfa(searchBox, jrt.aphk());
			jrw.aphq(searchBox, value: false);
			jru.aphm(searchBox, value: false);
			pd.veq(searchBox, new Point(8, 155));
			jrx.aphs(searchBox, "");
			pe.ves(searchBox, StringResources.GetString(75151));
			jry.aphu(searchBox, value: false);
			rc.vii(searchBox, new Size(512, 32));
			rd.vik(searchBox, 3);
			jrv.apho(searchBox, HorizontalAlignment.Left);
			jyt.apvk(searchBox, iqk.anes());
			jyw.apvq(searchBox, BorderStyle.None);
			jrz.aphw(searchBox, 32);
			jsa.aphy(searchBox, new Size(512, 32));
			klq.aqvc(searchBox, searchBox_TextChanged);
			itg.ankk(warningIcon, value: false);
			ImageUpdater.anim(warningIcon, SharedSlot487.atbx());
			pd.veq(warningIcon, new Point(526, 160));
			jel.aogu(warningIcon, new Padding(3, 8, 3, 3));
			ads.wgq(warningIcon, new Size(24, 24));
			pe.ves(warningIcon, StringResources.GetString(78823));
			rc.vii(warningIcon, new Size(24, 24));
			keh.aqgm(warningIcon, PictureBoxSizeMode.StretchImage);
			izy.anxu(warningIcon, 44);
			ixg.ansk(warningIcon, value: false);
			itg.ankk(thumbnail, value: false);
			ImageUpdater.anim(thumbnail, SharedSlot488.atbz());
			pd.veq(thumbnail, new Point(5, 254));
			jel.aogu(thumbnail, new Padding(0, 20, 0, 3));
			pe.ves(thumbnail, StringResources.GetString(75162));
			rc.vii(thumbnail, new Size(45, 45));
			keh.aqgm(thumbnail, PictureBoxSizeMode.StretchImage);
			izy.anxu(thumbnail, 43);
			ixg.ansk(thumbnail, value: false);
			izu.anxm(detailLabel, value: true);
			kat.apzk(layoutPanel, detailLabel, 3);
			FontApplier.anvc(detailLabel, izs.anxi(StringResources.GetString(76524), 12f));
			ColorSetter.anls(detailLabel, ActiveColorProvider.antm());
			pd.veq(detailLabel, new Point(60, 259));
			jel.aogu(detailLabel, new Padding(3, 25, 3, 0));
			pe.ves(detailLabel, StringResources.GetString(74540));
			rc.vii(detailLabel, new Size(119, 19));
			rd.vik(detailLabel, 6);
			TextSetter.vjo(detailLabel, StringResources.GetString(74324));
			izu.anxm(descriptionLabel, value: true);
			kat.apzk(layoutPanel, descriptionLabel, 5);
			FontApplier.anvc(descriptionLabel, izs.anxi(StringResources.GetString(76524), 12f));
			ColorSetter.anls(descriptionLabel, ActiveColorProvider.antm());
			pd.veq(descriptionLabel, new Point(8, 60));
			jel.aogu(descriptionLabel, new Padding(3, 8, 3, 16));
			pe.ves(descriptionLabel, StringResources.GetString(88260));
			rc.vii(descriptionLabel, new Size(586, 57));
			rd.vik(descriptionLabel, 1);
			TextSetter.vjo(descriptionLabel, pg.vew(componentResourceManager, StringResources.GetString(88215)));
			izu.anxm(titleLabel, value: true);
			kat.apzk(layoutPanel, titleLabel, 2);
			FontApplier.anvc(titleLabel, izs.anxi(StringResources.GetString(76524), 20f));
			ColorSetter.anls(titleLabel, ActiveColorProvider.antm());
			pd.veq(titleLabel, new Point(65, 8));
			jel.aogu(titleLabel, new Padding(8));
			pe.ves(titleLabel, StringResources.GetString(78554));
			rc.vii(titleLabel, new Size(216, 33));
			rd.vik(titleLabel, 0);
			TextSetter.vjo(titleLabel, StringResources.GetString(78578));
			kau.apzm(layoutPanel, 5);
			kax.apzs(kav.apzo(layoutPanel), kaw.apzq(SizeType.Absolute, 52f));
			kax.apzs(kav.apzo(layoutPanel), kaw.apzq(SizeType.Percent, 23.14f));
			kax.apzs(kav.apzo(layoutPanel), kaw.apzq(SizeType.Percent, 53.27f));
			kax.apzs(kav.apzo(layoutPanel), kaw.apzq(SizeType.Percent, 23.59f));
			kax.apzs(kav.apzo(layoutPanel), kaw.apzq(SizeType.Absolute, 74f));
			kaz.apzw(kay.apzu(layoutPanel), logoPicture, 0, 0);
			kaz.apzw(kay.apzu(layoutPanel), detailLabel, 1, 5);
			kaz.apzw(kay.apzu(layoutPanel), thumbnail, 0, 5);
			kaz.apzw(kay.apzu(layoutPanel), titleLabel, 1, 0);
			kaz.apzw(kay.apzu(layoutPanel), warningIcon, 4, 3);
			kaz.apzw(kay.apzu(layoutPanel), descriptionLabel, 0, 1);
			kaz.apzw(kay.apzu(layoutPanel), optionLabel, 0, 2);
			kaz.apzw(kay.apzu(layoutPanel), searchBox, 0, 3);
			kaz.apzw(kay.apzu(layoutPanel), cancelButton, 0, 4);
			kaz.apzw(kay.apzu(layoutPanel), nextButton, 2, 4);
			pc.veo(layoutPanel, DockStyle.Fill);
			pd.veq(layoutPanel, new Point(0, 0));
			pe.ves(layoutPanel, StringResources.GetString(74567));
			jek.aogs(layoutPanel, new Padding(5, 0, 0, 0));
			kba.apzy(layoutPanel, 6);
			kbd.aqae(kbb.aqaa(layoutPanel), kbc.aqac(SizeType.Absolute, 52f));
			kbd.aqae(kbb.aqaa(layoutPanel), kbe.aqag());
			kbd.aqae(kbb.aqaa(layoutPanel), kbe.aqag());
			kbd.aqae(kbb.aqaa(layoutPanel), kbe.aqag());
			kbd.aqae(kbb.aqaa(layoutPanel), kbe.aqag());
			kbd.aqae(kbb.aqaa(layoutPanel), kbe.aqag());
			kbd.aqae(kbb.aqaa(layoutPanel), kbc.aqac(SizeType.Absolute, 20f));
			rc.vii(layoutPanel, new Size(598, 452));
			rd.vik(layoutPanel, 54);
			jqj.apeq(nextButton, value: false);
			jnl.aoyu(nextButton, jqk.apes());
			izu.anxm(nextButton, value: true);
			BackColorApplier.vem(nextButton, jqk.apes());
			jeh.aogm(nextButton, ImageLayout.Stretch);
			ButtonRegionApplier.aoxs(nextButton, 25);
			jqm.apew(nextButton, StringResources.GetString(74301));
			kat.apzk(layoutPanel, nextButton, 2);
			jqo.apfa(nextButton, jqn.apey());
			jqp.apfc(nextButton, ActiveColorProvider.antm());
			FontApplier.anvc(nextButton, izs.anxi(StringResources.GetString(76524), 12f));
			jqq.apfe(nextButton, ColorPalette.anfc());
			jqr.apfg(nextButton, null);
			jqs.apfi(nextButton, null);
			jqt.apfk(nextButton, null);
			jqu.apfm(nextButton, null);
			jqv.apfo(nextButton, 0);
			jqw.apfq(nextButton, 0);
			jqx.apfs(nextButton, value: true);
			jqy.apfu(nextButton, 0.0);
			jqz.apfw(nextButton, value: true);
			jra.apfy(nextButton, 50.0);
			jrd.apge(nextButton, ImeMode.Off);
			jre.apgg(nextButton, value: false);
			pd.veq(nextButton, new Point(169, 198));
			jel.aogu(nextButton, new Padding(4, 5, 4, 5));
			SharedSlot100.aryd(nextButton, new Size(0, 31));
			ads.wgq(nextButton, new Size(109, 31));
			pe.ves(nextButton, StringResources.GetString(74662));
			jnm.aoyw(nextButton, jqk.apes());
			jno.aoza(nextButton, qk.vgy());
			jnp.aozc(nextButton, ColorPalette2.anto());
			jrf.apgi(nextButton, value: false);
			rc.vii(nextButton, new Size(139, 31));
			rd.vik(nextButton, 54);
			TextSetter.vjo(nextButton, StringResources.GetString(74301));
			ContentAlignApplier.aoqo(nextButton, ContentAlignment.MiddleCenter);
			ButtonColorSetter.aoyy(nextButton, ColorPalette2.anto());
			ButtonFontSetter.apgm(nextButton, izs.anxi(StringResources.GetString(76524), 12f));
			ixw.antq(nextButton, nextButton_Click);
			rk.viy(this, new SizeF(96f, 96f));
			rl.vja(this, AutoScaleMode.Dpi);
			BackColorApplier.vem(this, FormColors.vek());
			ro.vjg(rn.vje(this), layoutPanel);
			rr.vjm(this, StringResources.GetString(76447));
			jei.aogo(this, new Padding(24, 20, 24, 56));
			ipn.anda(this, new Size(598, 452));
			ixy.antu(this, OnPageLoad);
			jkk.aoss(this, OnPageShown);
			rt.vjq(logoPicture);
			rt.vjq(warningIcon);
			rt.vjq(thumbnail);
			iyb.anua(layoutPanel, value: false);
			iyc.anuc(layoutPanel);
			ru.vjs(this, value: false);
		}
	}
}
