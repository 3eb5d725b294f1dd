/*
 * Shows a popup where the user picks a colour theme and a font size, and saves both through
 * ThemeService. OnInitializedAsync loads the saved values and turns the stored theme code into a
 * dropdown label. BuildRenderTree draws a DevExpress popup whose two combo boxes write straight
 * into SelectedTheme and SelectedFontSize. OK saves both values, asks the parent to hide the
 * popup, then reloads the whole page; Cancel only hides it. The parent owns visibility through the
 * IsVisible / IsVisibleChanged pair, and this control reports close requests instead of hiding
 * itself.
 */
namespace QlmPortalNetCore.Components.Shared {

	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.Threading.Tasks;
	using DevExpress.Blazor;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Rendering;
	using Microsoft.AspNetCore.Components.Web;
	using Microsoft.JSInterop;
	using QlmPortalNetCore.Components.Pages;
	using QlmPortalNetCore.Services;
	using QlmPortalNetCore.Resources;

	public class QlmPortalOptionsControl : ComponentBase {

		    private bool _isVisible = false;
private const string ClassName = "QlmPortalOptionsControl";

/// <summary>
/// Only the parent sets this value; the popup's own close button, OK and Cancel all go through
/// IsVisibleChanged so the parent can rebind it.
/// </summary>
[Parameter] public bool IsVisible {
			get { return _isVisible; }
			set { _isVisible = value; }
		}

		[Parameter] public EventCallback<bool> IsVisibleChanged { get; set; }
		[Parameter] public EventCallback OnOptionsChanged { get; set; }

		[Inject] IJSRuntime JS { get; set; }
		[Inject] NavigationManager Nav { get; set; }
		[Inject] ThemeService ThemeService { get; set; }

		/// <summary>
		/// These defaults stay in place when loading throws or the stored theme is empty.
		/// </summary>
		private string SelectedTheme { get; set; } = "Purple";
		private string SelectedFontSize { get; set; } = "16";
		/// <summary>
		/// These labels are what DoOk passes to SetThemeAsync, and each one is a target of the
		/// code-to-label switch in OnInitializedAsync, so adding a theme means updating both.
		/// </summary>
		private List<string> ThemeList = new List<string>
		{
			"Purple",
			"Light Purple",
			"Dark Purple",
			"Blue",
			"Red",
			"Green",
			"Orange",
			"Amber",
			"Light",
			"Grayscale",
			"Dark",
		};
		/// <summary>
		/// Each entry must match an arm of the font-size switch in OnInitializedAsync, or a saved
		/// size would not be shown as selected.
		/// </summary>
		private List<string> FontSizeList = new List<string>
		{
			"14",
			"16",
			"18"
		};

		/// <summary>
		/// Rendered as an alert only while non-empty; IsErrorMessage chooses the danger or success
		/// style.
		/// </summary>
		private string ErrorMessage { get; set; } = string.Empty;
		private bool IsErrorMessage { get; set; } = false;

		/// <summary>
		/// Initialize component and set current theme settings
		/// </summary>
		protected override async Task OnInitializedAsync() {
			// If either load throws, the rest is skipped, the defaults above are kept and event
			// 302 is logged instead of 301.
			try {
				// The circuit's ThemeService starts at the defaults: the user's saved choice first.
				await ThemeService.LoadThemeFromDatabaseAsync();
				await ThemeService.LoadFontSizeFromDatabaseAsync();
				string currentThemeFromStorage = ThemeService.GetCurrentTheme();
				
				// Map stored theme names to dropdown values
				if (!string.IsNullOrEmpty(currentThemeFromStorage)) {
					// An unrecognised code falls back to Purple; for example "pdd" gives "Dark
					// Purple", while "xyz" gives "Purple".
					switch (currentThemeFromStorage) {
						case "pr": SelectedTheme = "Purple"; break;
						case "pd": SelectedTheme = "Light Purple"; break;
						case "pdd": SelectedTheme = "Dark Purple"; break;
						case "bu": SelectedTheme = "Blue"; break;
						case "re": SelectedTheme = "Red"; break;
						case "gr": SelectedTheme = "Green"; break;
						case "or": SelectedTheme = "Orange"; break;
						case "am": SelectedTheme = "Amber"; break;
						case "li": SelectedTheme = "Light"; break;
						case "gs": SelectedTheme = "Grayscale"; break;
						case "da": SelectedTheme = "Dark"; break;
						default: SelectedTheme = "Purple"; break;
					}
				}

				// Map font size
				string fontSize = ThemeService.GetCurrentFontSize();
				// Any value outside the list is shown as 16; for example a stored "20" becomes
				// "16", so the combo box always holds a listed item.
				SelectedFontSize = fontSize switch {
					"14" => "14",
					"16" => "16",
					"18" => "18",
					_ => "16"
				};

				LogEvent(301, QlmServerUtils.QlmApp.EventType.EntryIsFYI, ClassName, "Options control initialized successfully");
			} catch (Exception exc) {
				LogEvent(302, QlmServerUtils.QlmApp.EventType.EntryFailure, ClassName, "Error initializing options control: " + exc.Message);
			}
		}

		/// <summary>
		/// Save theme and font size, trigger UI updates
		/// </summary>
		private async Task DoOk() {
			try {
				// This entry is written before either save runs, so a later failure logs both 304
				// and 305.
				LogEvent(304, QlmServerUtils.QlmApp.EventType.EntryIsFYI, ClassName, 
					"Options saved successfully - Theme: " + SelectedTheme + ", Font: " + SelectedFontSize);

				// Apply theme from dropdown value
				await ThemeService.SetThemeAsync(SelectedTheme);

				// Apply font size
				await ThemeService.SetFontSizeAsync(SelectedFontSize);

				// The parent hides the popup before the forced reload.
				await IsVisibleChanged.InvokeAsync(false);

				// Force complete page reload to apply all changes
			// forceLoad: true ensures a fresh load from server
				Nav.NavigateTo(Nav.Uri, forceLoad: true);
			} catch (Exception exc) {
				LogEvent(305, QlmServerUtils.QlmApp.EventType.EntryFailure, ClassName, "Error saving options: " + exc.Message);
				// The popup stays open with the reason shown, since the reload is skipped when a
				// save throws.
				ErrorMessage = "Error saving options: " + exc.Message;
				IsErrorMessage = true;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Cancel dialog without saving
		/// </summary>
		private async Task DoCancel() {
			try {
				LogEvent(306, QlmServerUtils.QlmApp.EventType.EntryIsFYI, ClassName, "User cancelled options dialog");
				// Clearing the message stops a stale alert from showing the next time the popup
				// opens. The current selections are not reverted.
				ErrorMessage = string.Empty;
				IsErrorMessage = false;

				await IsVisibleChanged.InvokeAsync(false);
			} catch (Exception exc) {
				LogEvent(307, QlmServerUtils.QlmApp.EventType.EntryFailure, ClassName, "Error cancelling options: " + exc.Message);
			}
		}

		/// <summary>
		/// Any exception from logging is swallowed, so a logging failure never interrupts
		/// initialising, saving or cancelling.
		/// </summary>
		private void LogEvent(int eventID, QlmServerUtils.QlmApp.EventType entryType, string category, string details) {
			try {
				QlmPortal.LogEvent("", eventID, entryType, category, "", details);
			} catch {
			}
		}

		/// <summary>
		/// The markup is built by hand. Each sequence number is a fixed literal tied to its call
		/// site, because Blazor's diffing relies on stable numbers, so they should not be
		/// renumbered or computed.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder) {
			builder.OpenComponent<DxPopup>(0);
			builder.AddComponentParameter(1, "Visible", IsVisible);
			// Closing through the popup's own X button is passed on to the parent through the same
			// callback.
			builder.AddComponentParameter(2, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => IsVisibleChanged.InvokeAsync(visible)));
			builder.AddComponentParameter(3, "HeaderText", QlmPortalOptionsResources.GetString("pcPortalOptionsResource.HeaderText"));
			builder.AddComponentParameter(4, "Width", "400px");
			builder.AddComponentParameter(5, "MinWidth", "350px");
			// With outside clicks ignored, the popup closes only through the X button, OK or
			// Cancel.
			builder.AddComponentParameter(6, "CloseOnOutsideClick", false);
			builder.AddComponentParameter(7, "ShowCloseButton", true);
			builder.AddComponentParameter(8, "AllowDrag", true);
			// The body is a template; its popup info argument is not used.
			builder.AddAttribute(9, "BodyTemplate", (RenderFragment<IPopupElementInfo>)(info => body => {
				body.OpenElement(10, "div");
				body.AddAttribute(11, "class", "options-content");

				body.OpenElement(12, "div");
				body.AddAttribute(13, "class", "info-message");
				body.AddContent(14, QlmPortalOptionsResources.GetString("litPortalOptions.Text"));
				body.CloseElement();
				// Only whitespace between the elements.
				body.AddMarkupContent(15, "\r\n\r\n            \r\n            ");

				// Theme selection
				body.OpenElement(16, "div");
				body.AddAttribute(17, "class", "form-row");
				body.AddMarkupContent(18, "<label class=\"form-label\">Theme:</label>\r\n                ");
				body.OpenComponent<DxComboBox<string, string>>(19);
				body.AddComponentParameter(20, "Data", ThemeList);
				body.AddComponentParameter(21, "CssClass", "theme-dropdown");
				body.AddComponentParameter(22, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Never);
				body.AddComponentParameter(23, "Value", SelectedTheme);
				// The handler only stores the pick; nothing is saved until OK is pressed.
				body.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { SelectedTheme = value; }));
				// ValueExpression identifies the bound property to the DevExpress editor alongside
				// Value and ValueChanged.
				body.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => SelectedTheme));
				body.CloseComponent();
				body.CloseElement();
				body.AddMarkupContent(26, "\r\n\r\n            \r\n            ");

				// Font size selection
				body.OpenElement(27, "div");
				body.AddAttribute(28, "class", "form-row");
				body.AddMarkupContent(29, "<label class=\"form-label\">Font Size:</label>\r\n                ");
				body.OpenComponent<DxComboBox<string, string>>(30);
				body.AddComponentParameter(31, "Data", FontSizeList);
				body.AddComponentParameter(32, "CssClass", "fontsize-dropdown");
				body.AddComponentParameter(33, "ClearButtonDisplayMode", DataEditorClearButtonDisplayMode.Never);
				body.AddComponentParameter(34, "Value", SelectedFontSize);
				// As with the theme, only the in-memory selection changes here.
				body.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { SelectedFontSize = value; }));
				body.AddComponentParameter(36, "ValueExpression", (Expression<Func<string>>)(() => SelectedFontSize));
				body.CloseComponent();
				body.CloseElement();

				// The alert block exists only when there is a message to show.
				if (!string.IsNullOrEmpty(ErrorMessage)) {
					body.OpenElement(37, "div");
					body.AddAttribute(38, "class", IsErrorMessage ? "alert alert-danger" : "alert alert-success");
					body.AddAttribute(39, "role", "alert");
					body.AddContent(40, ErrorMessage);
					body.CloseElement();
				}

				// Closes the options-content div, so the footer is rendered as its sibling rather
				// than inside it.
				body.CloseElement();
				body.AddMarkupContent(41, "\r\n\r\n        \r\n        ");

				body.OpenElement(42, "div");
				body.AddAttribute(43, "class", "popup-footer");
				body.OpenComponent<DxButton>(44);
				body.AddComponentParameter(45, "Text", QlmPortalOptionsResources.GetString("btnRenewSubscriptionOkResource.Text"));
				body.AddComponentParameter(46, "RenderStyle", ButtonRenderStyle.Primary);
				// The method-group callback is bound to this component, so the component
				// re-renders after DoOk completes.
				body.AddComponentParameter(47, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, DoOk));
				body.AddComponentParameter(48, "CssClass", "footer-btn ok-btn");
				body.CloseComponent();
				body.AddMarkupContent(49, "\r\n            ");
				body.OpenComponent<DxButton>(50);
				body.AddComponentParameter(51, "Text", QlmPortalOptionsResources.GetString("btnRenewSubscriptionCancelResource.Text"));
				body.AddComponentParameter(52, "RenderStyle", ButtonRenderStyle.Secondary);
				// Cancel leaves ThemeService untouched.
				body.AddComponentParameter(53, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, DoCancel));
				body.AddComponentParameter(54, "CssClass", "footer-btn cancel-btn");
				body.CloseComponent();
				body.CloseElement();
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(55, "\r\n\r\n");
			// The style block is emitted after the popup on every render; its ::before rule hides
			// a pseudo-element that a site-wide stylesheet adds to .info-message.
			builder.AddMarkupContent(56, "<style>\r\n    .options-content {\r\n        padding: 20px;\r\n    }\r\n\r\n    .info-message {\r\n        display: flex;\r\n        gap: 12px;\r\n        padding: 12px;\r\n        border-radius: 4px;\r\n        margin-bottom: 20px;\r\n        align-items: flex-start;\r\n        background-color: rgba(var(--bs-emphasis-color-rgb), 0.05) !important;\r\n        border-left: 4px solid rgba(var(--bs-emphasis-color-rgb), 0.2) !important;\r\n        position: relative;\r\n        font-size: 14px;\r\n        line-height: 1.6;\r\n    }\r\n\r\n    /* Override the global site.css ::before pseudo-element */\r\n    .info-message::before {\r\n        content: none !important;\r\n        display: none !important;\r\n    }\r\n\r\n    .form-row {\r\n        margin-bottom: 16px;\r\n    }\r\n\r\n    .form-label {\r\n        display: block;\r\n        margin-bottom: 6px;\r\n        font-weight: 500;\r\n        font-size: 14px;\r\n    }\r\n\r\n    .theme-dropdown,\r\n    .fontsize-dropdown {\r\n        width: 100%;\r\n    }\r\n\r\n    /* Alert styling - DevExpress handles colors */\r\n    .alert {\r\n        padding: 12px 16px;\r\n        margin-top: 16px;\r\n        border-radius: 4px;\r\n        font-size: 14px;\r\n    }\r\n\r\n    .popup-footer {\r\n        display: flex;\r\n        justify-content: center;\r\n        gap: 10px;\r\n        padding: 20px;\r\n        padding-top: 0;\r\n    }\r\n\r\n    .footer-btn {\r\n        min-width: 100px;\r\n    }\r\n</style>");
		}
	}
}
