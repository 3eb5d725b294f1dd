/*
 * A deactivation page for a licensing wizard. InitializeComponent builds a five-column table of
 * labels, images, a text box and two buttons, and the constructor then overwrites several
 * captions. PostInitialize takes the description from the parent wizard, themes the three images,
 * and refreshes the page. The page also refreshes on Load and whenever its visibility changes. The
 * next button asks the parent wizard to deactivate, and the cancel button raises an event on that
 * wizard.
 */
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

		/// <summary>
		/// The base class gets the table panel as the page's content, and every child control is
		/// placed in that panel.
		/// </summary>
		protected override Control CardContentControl
		{
			get
			{
				return layoutPanel;
			}
		}

		public wizardPageDeactivation()
		{
			// This call must come first, because it creates the controls that the following lines
			// relabel. The texts set afterwards replace the ones loaded by the designer code.
			InitializeComponent();
			TextSetter.Set(detailLabel, string.Empty);
			TextSetter.Set(optionLabel, DeactivationPromptText.Get());
			TextSetter.Set(cancelButton, DeactivationCancelText.Get());
			TextSetter.Set(titleLabel, DeactivationHeadingText.Get());
			TextSetter.Set(cancelButton, DeactivationCancelText.Get());
		}

		/// <summary>
		/// The components container is released only on an explicit dispose when it is non-null,
		/// while the base dispose always runs.
		/// </summary>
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
					DisposableReleaser.Dispose(components);
				}
			}
			base.Dispose(disposing);
		}

		public override void PostInitialize()
		{
			int num;
			// With no parent wizard, the caption and theming steps are skipped, but the page
			// refresh still runs.
			if (ParentWizardGetter.Get(this) != null)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				TextSetter.Set(descriptionLabel, DeactivatePageCaptionGetter.Get(wizardParent));
				ImageUpdater.Set(warningIcon, ThemedImageGetter.Get(ParentWizardGetter.Get(this), PictureImageGetter.Get(warningIcon)));
				ImageUpdater.Set(logoPicture, ThemedImageGetter.Get(ParentWizardGetter.Get(this), PictureImageGetter.Get(logoPicture)));
				// The thumbnail image is tinted like the other two icons.
				ImageUpdater.Set(thumbnail, ThemedImageGetter.Get(ParentWizardGetter.Get(this), PictureImageGetter.Get(thumbnail)));
			}
			DeactivationPageRefresher.RefreshPage(this);
		}

		private void nextButton_Click(object a, EventArgs b)
		{
			// After deactivation, the next button is relabelled with the finish text only if
			// wizardParent still reports IsActivated.
			WizardDeactivator.Deactivate(ParentWizardGetter.Get(this), a, b);
			int num;
			if (wizardParent.IsActivated)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				NextButtonSetter.Set(wizardParent, this, WizardFinishText.Get(), true);
			}
		}

		public override void NextPage()
		{
			PageInvalidator.Invalidate(this);
		}

		public override void SetFinishButton()
		{
			NextButtonSetter.Set(wizardParent, this, DeactivationCloseText.Get(), true);
			// The button reads as Close, and the finish action is set to Cancel.
			FinishButtonActionSetter.Set(this, EFinishButtonAction.Cancel);
		}

		private void OnPageLoad(object a, EventArgs b)
		{
			DeactivationPageRefresher.RefreshPage(this);
		}

		public override void PositionControls()
		{
			AnchorSetter.Set(nextButton, AnchorStyles.Right);
		}

		private void searchBox_TextChanged(object a, EventArgs b)
		{
		}

		private void cancelButton_Click(object a, EventArgs b)
		{
			TryEventRaiser.Raise(ParentWizardGetter.Get(this));
		}

		private void OnPageShown(object a, EventArgs b)
		{
			DeactivationPageRefresher.RefreshPage(this);
		}

		/// <summary>
		/// Layout is suspended for the table and the page while properties are set, then resumed
		/// with one explicit layout pass. Controls are placed by column and row; for example, the
		/// search box sits at column 0, row 3, spanning four columns, and the warning icon fills
		/// column 4 of that row.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = ResourceManagerFactory.Create(TypeHandleProvider.FromHandle(typeof(wizardPageDeactivation).TypeHandle));
			logoPicture = PictureBoxFactory.Create();
			optionLabel = LabelFactory.Create();
			cancelButton = ButtonFactory.Create();
			searchBox = CodeTextBoxFactory.Create();
			warningIcon = PictureBoxFactory.Create();
			thumbnail = PictureBoxFactory.Create();
			detailLabel = LabelFactory.Create();
			descriptionLabel = LabelFactory.Create();
			titleLabel = LabelFactory.Create();
			layoutPanel = TableLayoutPanelFactory.Create();
			nextButton = ButtonFactory.Create();
			PopupInitializationStarter.BeginInit(logoPicture);
			PopupInitializationStarter.BeginInit(warningIcon);
			PopupInitializationStarter.BeginInit(thumbnail);
			LayoutSuspender.Suspend(layoutPanel);
			LayoutSuspender.Suspend(this);
			CausesValidationSetter.Set(logoPicture, value: false);
			ImageUpdater.Set(logoPicture, DeactivationLogoImage.Get());
			LocationSetter.Set(logoPicture, new Point(13, 12));
			MarginSetter.Set(logoPicture, new Padding(8, 12, 8, 8));
			MinimumSizeSetter.Set(logoPicture, new Size(32, 32));
			ControlNameSetter.Set(logoPicture, StringResources.GetString(88364));
			SizeSetter.Set(logoPicture, new Size(32, 32));
			SizeModeSetter.Set(logoPicture, PictureBoxSizeMode.StretchImage);
			TabIndexSetter.Set(logoPicture, 53);
			ControlTabStopSetter.Set(logoPicture, value: false);
			AutoSizeSetter.Set(optionLabel, value: true);
			PopupTableColumnSpanSetter.Set(layoutPanel, optionLabel, 3);
			FontApplier.anvc(optionLabel, FontFactory.Create(StringResources.GetString(76524), 12f));
			ColorSetter.anls(optionLabel, ActiveColorProvider.antm());
			LocationSetter.Set(optionLabel, new Point(8, 133));
			ControlNameSetter.Set(optionLabel, StringResources.GetString(77126));
			SizeSetter.Set(optionLabel, new Size(101, 19));
			TabIndexSetter.Set(optionLabel, 2);
			TextSetter.Set(optionLabel, StringResources.GetString(77076));
			ButtonActiveSetter.Set(cancelButton, value: false);
			ButtonActiveBorderColorSetter.Set(cancelButton, ButtonColorSource.Get());
			AutoSizeSetter.Set(cancelButton, value: true);
			PanelBackColorWriter.SetColor(cancelButton, ButtonColorSource.Get());
			ImageLayoutSetter.Set(cancelButton, ImageLayout.Stretch);
			ButtonBorderRadiusSetter.Set(cancelButton, 25);
			ButtonCaptionSetter.Set(cancelButton, StringResources.GetString(76501));
			PopupTableColumnSpanSetter.Set(layoutPanel, cancelButton, 2);
			ControlCursorSetter.Set(cancelButton, HandCursorProvider.Get());
			ButtonDisabledColorSetter.Set(cancelButton, ActiveColorProvider.antm());
			FontApplier.anvc(cancelButton, FontFactory.Create(StringResources.GetString(76524), 12f));
			ButtonGradientColorSetter.Set(cancelButton, ColorPalette.anfc());
			ButtonHoverImageSetter.Set(cancelButton, null);
			ButtonHoverBackgroundImageSetter.Set(cancelButton, null);
			ButtonPressedImageSetter.Set(cancelButton, null);
			ButtonPressedBackgroundImageSetter.Set(cancelButton, null);
			ButtonBorderWidthSetter.Set(cancelButton, 0);
			ButtonImageOffsetSetter.Set(cancelButton, 0);
			ButtonShowImageSetter.Set(cancelButton, value: true);
			ButtonGradientAngleSetter.Set(cancelButton, 0.0);
			ButtonUseGradientSetter.Set(cancelButton, value: true);
			ButtonGradientPercentSetter.Set(cancelButton, 50.0);
			ImeModeSetter.Set(cancelButton, ImeMode.Off);
			ButtonIsDefaultSetter.Set(cancelButton, value: false);
			LocationSetter.Set(cancelButton, new Point(9, 198));
			MarginSetter.Set(cancelButton, new Padding(4, 5, 4, 5));
			MaximumSizeSetter.Set(cancelButton, new Size(0, 31));
			MinimumSizeSetter.Set(cancelButton, new Size(109, 31));
			ControlNameSetter.Set(cancelButton, StringResources.GetString(86332));
			ButtonSelectedBorderColorSetter.Set(cancelButton, ButtonColorSource.Get());
			ButtonHoverColorSetter.Set(cancelButton, PaletteHoverColorSource.Get());
			ButtonHoverTextColorSetter.Set(cancelButton, ColorPalette2.anto());
			ButtonShowFocusSetter.Set(cancelButton, value: false);
			SizeSetter.Set(cancelButton, new Size(139, 31));
			TabIndexSetter.Set(cancelButton, 4);
			TextSetter.Set(cancelButton, StringResources.GetString(76501));
			ContentAlignApplier.Apply(cancelButton, ContentAlignment.MiddleCenter);
			ButtonTextColorSetter.Set(cancelButton, ColorPalette2.anto());
			ButtonFontSetter.Set(cancelButton, FontFactory.Create(StringResources.GetString(76524), 12f));
			ClickHandlerBinder.Bind(cancelButton, cancelButton_Click);
			AnchorSetter.Set(searchBox, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			PanelBackColorWriter.SetColor(searchBox, ActiveColorProvider.antm());
			TextBoxHoverColorSetter.Set(searchBox, PaletteHoverColorSource.Get());
			BorderColorSetter.Set(searchBox, ActiveColorProvider.antm());
			BorderFocusColorSetter.Set(searchBox, PaletteHoverColorSource.Get());
			BorderSizeSetter.Set(searchBox, 1);
			PopupTableColumnSpanSetter.Set(layoutPanel, searchBox, 4);
			ControlCursorSetter.Set(searchBox, IBeamCursorProvider.Get());
			CodeTextBoxMultilineSetter.Set(searchBox, value: false);
			IsPasswordSetter.Set(searchBox, value: false);
			LocationSetter.Set(searchBox, new Point(8, 155));
			MaskSetter.Set(searchBox, "");
			ControlNameSetter.Set(searchBox, StringResources.GetString(75151));
			ReadOnlySetter.Set(searchBox, value: false);
			SizeSetter.Set(searchBox, new Size(512, 32));
			TabIndexSetter.Set(searchBox, 3);
			TextBoxTextAlignSetter.Set(searchBox, HorizontalAlignment.Left);
			TextBoxBackColorSetter.Set(searchBox, WindowColor.Get());
			TextBorderStyleSetter.Set(searchBox, BorderStyle.None);
			TextBoxHeightSetter.Set(searchBox, 32);
			TextBoxSizeSetter.Set(searchBox, new Size(512, 32));
			TextChangedBinder.Bind(searchBox, searchBox_TextChanged);
			CausesValidationSetter.Set(warningIcon, value: false);
			ImageUpdater.Set(warningIcon, DeactivationWarningImage.Get());
			LocationSetter.Set(warningIcon, new Point(526, 160));
			MarginSetter.Set(warningIcon, new Padding(3, 8, 3, 3));
			MinimumSizeSetter.Set(warningIcon, new Size(24, 24));
			ControlNameSetter.Set(warningIcon, StringResources.GetString(78823));
			SizeSetter.Set(warningIcon, new Size(24, 24));
			SizeModeSetter.Set(warningIcon, PictureBoxSizeMode.StretchImage);
			TabIndexSetter.Set(warningIcon, 44);
			ControlTabStopSetter.Set(warningIcon, value: false);
			CausesValidationSetter.Set(thumbnail, value: false);
			ImageUpdater.Set(thumbnail, DeactivationThumbnailImage.Get());
			LocationSetter.Set(thumbnail, new Point(5, 254));
			MarginSetter.Set(thumbnail, new Padding(0, 20, 0, 3));
			ControlNameSetter.Set(thumbnail, StringResources.GetString(75162));
			SizeSetter.Set(thumbnail, new Size(45, 45));
			SizeModeSetter.Set(thumbnail, PictureBoxSizeMode.StretchImage);
			TabIndexSetter.Set(thumbnail, 43);
			ControlTabStopSetter.Set(thumbnail, value: false);
			AutoSizeSetter.Set(detailLabel, value: true);
			PopupTableColumnSpanSetter.Set(layoutPanel, detailLabel, 3);
			FontApplier.anvc(detailLabel, FontFactory.Create(StringResources.GetString(76524), 12f));
			ColorSetter.anls(detailLabel, ActiveColorProvider.antm());
			LocationSetter.Set(detailLabel, new Point(60, 259));
			MarginSetter.Set(detailLabel, new Padding(3, 25, 3, 0));
			ControlNameSetter.Set(detailLabel, StringResources.GetString(74540));
			SizeSetter.Set(detailLabel, new Size(119, 19));
			TabIndexSetter.Set(detailLabel, 6);
			TextSetter.Set(detailLabel, StringResources.GetString(74324));
			AutoSizeSetter.Set(descriptionLabel, value: true);
			PopupTableColumnSpanSetter.Set(layoutPanel, descriptionLabel, 5);
			FontApplier.anvc(descriptionLabel, FontFactory.Create(StringResources.GetString(76524), 12f));
			ColorSetter.anls(descriptionLabel, ActiveColorProvider.antm());
			LocationSetter.Set(descriptionLabel, new Point(8, 60));
			MarginSetter.Set(descriptionLabel, new Padding(3, 8, 3, 16));
			ControlNameSetter.Set(descriptionLabel, StringResources.GetString(88260));
			SizeSetter.Set(descriptionLabel, new Size(586, 57));
			TabIndexSetter.Set(descriptionLabel, 1);
			TextSetter.Set(descriptionLabel, ResourceTextReader.ReadOrNull(componentResourceManager, StringResources.GetString(88215)));
			AutoSizeSetter.Set(titleLabel, value: true);
			PopupTableColumnSpanSetter.Set(layoutPanel, titleLabel, 2);
			FontApplier.anvc(titleLabel, FontFactory.Create(StringResources.GetString(76524), 20f));
			ColorSetter.anls(titleLabel, ActiveColorProvider.antm());
			LocationSetter.Set(titleLabel, new Point(65, 8));
			MarginSetter.Set(titleLabel, new Padding(8));
			ControlNameSetter.Set(titleLabel, StringResources.GetString(78554));
			SizeSetter.Set(titleLabel, new Size(216, 33));
			TabIndexSetter.Set(titleLabel, 0);
			TextSetter.Set(titleLabel, StringResources.GetString(78578));
			PopupTableColumnCountSetter.Set(layoutPanel, 5);
			ColumnStyleAdder.Add(ColumnStylesGetter.Get(layoutPanel), ColumnStyleFactory.Create(SizeType.Absolute, 52f));
			ColumnStyleAdder.Add(ColumnStylesGetter.Get(layoutPanel), ColumnStyleFactory.Create(SizeType.Percent, 23.14f));
			ColumnStyleAdder.Add(ColumnStylesGetter.Get(layoutPanel), ColumnStyleFactory.Create(SizeType.Percent, 53.27f));
			ColumnStyleAdder.Add(ColumnStylesGetter.Get(layoutPanel), ColumnStyleFactory.Create(SizeType.Percent, 23.59f));
			ColumnStyleAdder.Add(ColumnStylesGetter.Get(layoutPanel), ColumnStyleFactory.Create(SizeType.Absolute, 74f));
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), logoPicture, 0, 0);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), detailLabel, 1, 5);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), thumbnail, 0, 5);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), titleLabel, 1, 0);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), warningIcon, 4, 3);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), descriptionLabel, 0, 1);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), optionLabel, 0, 2);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), searchBox, 0, 3);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), cancelButton, 0, 4);
			TableControlAdder.Add(TableControlsGetter.Get(layoutPanel), nextButton, 2, 4);
			DockSetter.Set(layoutPanel, DockStyle.Fill);
			LocationSetter.Set(layoutPanel, new Point(0, 0));
			ControlNameSetter.Set(layoutPanel, StringResources.GetString(74567));
			ControlPaddingSetter.Set(layoutPanel, new Padding(5, 0, 0, 0));
			PopupTableRowCountSetter.Set(layoutPanel, 6);
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), RowStyleFactory.Create(SizeType.Absolute, 52f));
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), DefaultRowStyleFactory.Create());
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), DefaultRowStyleFactory.Create());
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), DefaultRowStyleFactory.Create());
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), DefaultRowStyleFactory.Create());
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), DefaultRowStyleFactory.Create());
			RowStyleAdder.Add(RowStylesGetter.Get(layoutPanel), RowStyleFactory.Create(SizeType.Absolute, 20f));
			SizeSetter.Set(layoutPanel, new Size(598, 452));
			TabIndexSetter.Set(layoutPanel, 54);
			ButtonActiveSetter.Set(nextButton, value: false);
			ButtonActiveBorderColorSetter.Set(nextButton, ButtonColorSource.Get());
			AutoSizeSetter.Set(nextButton, value: true);
			PanelBackColorWriter.SetColor(nextButton, ButtonColorSource.Get());
			ImageLayoutSetter.Set(nextButton, ImageLayout.Stretch);
			ButtonBorderRadiusSetter.Set(nextButton, 25);
			ButtonCaptionSetter.Set(nextButton, StringResources.GetString(74301));
			PopupTableColumnSpanSetter.Set(layoutPanel, nextButton, 2);
			ControlCursorSetter.Set(nextButton, HandCursorProvider.Get());
			ButtonDisabledColorSetter.Set(nextButton, ActiveColorProvider.antm());
			FontApplier.anvc(nextButton, FontFactory.Create(StringResources.GetString(76524), 12f));
			ButtonGradientColorSetter.Set(nextButton, ColorPalette.anfc());
			ButtonHoverImageSetter.Set(nextButton, null);
			ButtonHoverBackgroundImageSetter.Set(nextButton, null);
			ButtonPressedImageSetter.Set(nextButton, null);
			ButtonPressedBackgroundImageSetter.Set(nextButton, null);
			ButtonBorderWidthSetter.Set(nextButton, 0);
			ButtonImageOffsetSetter.Set(nextButton, 0);
			ButtonShowImageSetter.Set(nextButton, value: true);
			ButtonGradientAngleSetter.Set(nextButton, 0.0);
			ButtonUseGradientSetter.Set(nextButton, value: true);
			ButtonGradientPercentSetter.Set(nextButton, 50.0);
			ImeModeSetter.Set(nextButton, ImeMode.Off);
			ButtonIsDefaultSetter.Set(nextButton, value: false);
			LocationSetter.Set(nextButton, new Point(169, 198));
			MarginSetter.Set(nextButton, new Padding(4, 5, 4, 5));
			MaximumSizeSetter.Set(nextButton, new Size(0, 31));
			MinimumSizeSetter.Set(nextButton, new Size(109, 31));
			ControlNameSetter.Set(nextButton, StringResources.GetString(74662));
			ButtonSelectedBorderColorSetter.Set(nextButton, ButtonColorSource.Get());
			ButtonHoverColorSetter.Set(nextButton, PaletteHoverColorSource.Get());
			ButtonHoverTextColorSetter.Set(nextButton, ColorPalette2.anto());
			ButtonShowFocusSetter.Set(nextButton, value: false);
			SizeSetter.Set(nextButton, new Size(139, 31));
			TabIndexSetter.Set(nextButton, 54);
			TextSetter.Set(nextButton, StringResources.GetString(74301));
			ContentAlignApplier.Apply(nextButton, ContentAlignment.MiddleCenter);
			ButtonTextColorSetter.Set(nextButton, ColorPalette2.anto());
			ButtonFontSetter.Set(nextButton, FontFactory.Create(StringResources.GetString(76524), 12f));
			ClickHandlerBinder.Bind(nextButton, nextButton_Click);
			AutoScaleDimensionsSetter.Set(this, new SizeF(96f, 96f));
			AutoScaleModeSetter.Set(this, AutoScaleMode.Dpi);
			PanelBackColorWriter.SetColor(this, FormColors.GetBackColor());
			ChildControlAdder.Add(PanelControlsGetter.Get(this), layoutPanel);
			ControlNameSetter.Set(this, StringResources.GetString(76447));
			ControlPaddingSetter.Set(this, new Padding(24, 20, 24, 56));
			SizeSetter.Set(this, new Size(598, 452));
			LoadEventBinder.Bind(this, OnPageLoad);
			VisibleChangedBinder.Bind(this, OnPageShown);
			PopupInitializationFinisher.EndInit(logoPicture);
			PopupInitializationFinisher.EndInit(warningIcon);
			PopupInitializationFinisher.EndInit(thumbnail);
			ControlLayoutResumer.Resume(layoutPanel, value: false);
			LayoutPerformer.Perform(layoutPanel);
			LayoutResumer.Resume(this, false);
		}
	}
}
