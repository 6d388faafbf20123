/*
 * Drives a form screen built on VK. The constructor fills hints and placeholders from HGI.R, and
 * ABI looks up the input controls from BaseLayoutTemplate and binds them, reading start values
 * from settings resolved for AJI.JJI.H.XU. A settings ApplicationItem found in XU.Items is cached
 * and read for the intro HTML and the terms reference. When the button's YM event fires,
 * base.TZI.Validate() runs and the terms switch is checked if its row is visible. Then six field
 * values go to AJI.JJI.H.BU, and a true result opens a child item of type TZU through BRI. Codes
 * reported back through a callback can open dialogs, one of which leads to a second call, UU, with
 * the email value.
 */
namespace A
{
	using Pelvedor;
	using Pelvedor.DataModel;
	using Pelvedor.Services;
	using Android.App;
	using Android.OS;
	using Android.Views;
	using Android.Widget;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Pelvedor.Controls;
	using IL;
#pragma warning disable 0414, 0169
	[BCU(@"Widgets/CustomerCard/CCRegistrationControllerTemplate.xml")]
	internal sealed class FZU : VK
	{
		/// <summary>
		/// Created in VBI and disposed in OnDestroy; its U event is routed to
		/// OnNavigationWatcherTriggered.
		/// </summary>
		private UQU navigationWatcher;
		protected string nameHint;
		protected string emailHint;
		protected string phoneHint;
		protected string primaryPickerPlaceholder;
		protected string secondaryPickerPlaceholder;
		protected string numberHint;
		protected string termsLinkText;
		private Pelvedor.Controls.DWSwitch termsSwitch;
		private FJ emailField;
		private FJ nameField;
		private FJ numberField;
		private FJ phoneField;
		private ZA primaryPicker;
		private ZA secondaryPicker;
		private Pelvedor.DWWebView introWebView;
		private Pelvedor.DWButton registerButton;
		private HF termsLink;
		/// <summary>
		/// Set only after a successful submit in OnRegisterClick.
		/// </summary>
		private ApplicationItem cardItem;
		/// <summary>
		/// Lazily built caches: each is filled on first use and then reused for the life of the
		/// instance.
		/// </summary>
		private ApplicationItem termsItem;
		private ApplicationItem settingsItem;
		/// <summary>
		/// Resolved in LoadSettings; ABI reads start values from it through J, so ABI depends on it
		/// being set.
		/// </summary>
		private MHI registrationSettings;

		public FZU()
		{
			this.nameHint = HGI.R[WEB.U(181832)];
			this.emailHint = HGI.R[WEB.U(181877)];
			this.phoneHint = HGI.R[WEB.U(181940)];
			this.primaryPickerPlaceholder = HGI.R[WEB.U(182001)];
			this.secondaryPickerPlaceholder = HGI.R[WEB.U(182052)];
			this.numberHint = HGI.R[WEB.U(182097)];
			this.termsLinkText = HGI.R[WEB.U(182148)];
			// LoadSettings throws InvalidOperationException when AJI.JJI.H.XU is null, so
			// construction fails in that case.
			this.LoadSettings();
		}

		/// <summary>
		/// Fills the same strings as the parameterless constructor but does not call LoadSettings.
		/// </summary>
		protected FZU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
			this.nameHint = HGI.R[WEB.U(181832)];
			this.emailHint = HGI.R[WEB.U(181877)];
			this.phoneHint = HGI.R[WEB.U(181940)];
			this.primaryPickerPlaceholder = HGI.R[WEB.U(182001)];
			this.secondaryPickerPlaceholder = HGI.R[WEB.U(182052)];
			this.numberHint = HGI.R[WEB.U(182097)];
			this.termsLinkText = HGI.R[WEB.U(182148)];
		}
		/// <summary>
		/// Reads introWebView, the fields, the pickers and termsLink, which only ABI assigns, so
		/// ABI must have run before this.
		/// </summary>
		protected override void VBI()
		{
			base.VBI();
			this.navigationWatcher = new UQU((Android.App.Activity)this.Activity);
			this.navigationWatcher.U += this.OnNavigationWatcherTriggered;
			this.introWebView.LoadHtml(this.IntroContent, false);
			this.nameField.Hint = this.nameHint;
			this.emailField.Hint = this.emailHint;
			this.numberField.Hint = this.numberHint;
			this.primaryPicker.Placeholder = this.primaryPickerPlaceholder;
			this.secondaryPicker.Placeholder = this.secondaryPickerPlaceholder;
			this.phoneField.Hint = this.phoneHint;
			// The underline spans index 0 to the string's length, so the whole label text is
			// underlined.
			using (Android.Text.SpannableString text = new Android.Text.SpannableString(this.termsLinkText))
			{
				using (Android.Text.Style.UnderlineSpan underline = new Android.Text.Style.UnderlineSpan())
				{
					text.SetSpan(underline, 0, text.Length(), 0);
					this.termsLink.TextFormatted = text;
				}
			}
			// DDI.N receives the terms reference and AttachTermsLinkClick; OnDestroyView removes
			// the same handler.
			DDI.N(this.TermsReference, this.AttachTermsLinkClick);
		}
		private void OnTermsLinkClick(object sender, EventArgs e)
		{
			this.ShowTerms();
		}
		public override void OnDestroyView()
		{
			// Hands DetachTermsLinkClick to NotDisposed before the base teardown runs.
			this.termsLink.NotDisposed(this.DetachTermsLinkClick);
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			// Resetting to null after Dispose makes a repeated OnDestroy skip this block.
			if (this.navigationWatcher != null)
			{
				this.navigationWatcher.Dispose();
				this.navigationWatcher = null;
			}
			base.OnDestroy();
		}
		protected string IntroContent
		{
			get
			{
				// GetSettingsItem may return a matching item from XU.Items or this screen's own
				// ApplicationItem, so the key is read from whichever one applies.
				return YDI.N(this.GetSettingsItem()[WEB.U(180947)], HGI.R[WEB.U(180992)]);
			}
		}
		protected string SecondaryContent
		{
			get
			{
				return YDI.N(this.GetSettingsItem()[WEB.U(181115)], HGI.R[WEB.U(181152)]);
			}
		}
		protected bool IsSecondaryPickerShown
		{
			get
			{
				return this[WEB.U(181169)].T();
			}
		}
		protected bool IsPrimaryPickerShown
		{
			get
			{
				return this[WEB.U(181194)].T();
			}
		}
		protected string TermsReference
		{
			get
			{
				// The same key names the terms switch binding in ABI and the value stored on the
				// terms item in GetTermsItem.
				return this.GetSettingsItem()[WEB.U(181215)];
			}
		}
		protected override void ABI()
		{
			base.ABI();
			this.introWebView = this.BaseLayoutTemplate.GU<Pelvedor.DWWebView>(WEB.U(181252));
			this.nameField = this.BaseLayoutTemplate.GU<FJ>(WEB.U(181271));
			// The start value comes from registrationSettings.J with an empty string as its second
			// argument, passed through amv().
			this.nameField.FZI(this.registrationSettings.J(WEB.U(181294), (object)string.Empty).amv());
			this.nameField.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(163488),
				IsRequired = true
			};
			this.nameField.Bind();
			this.numberField = this.BaseLayoutTemplate.GU<FJ>(WEB.U(181319));
			// The number field reads its start value from ApplicationItem under the same key it
			// uses as its binding name.
			this.numberField.FZI(EDI.N<string>(this.ApplicationItem, WEB.U(181342), string.Empty));
			this.numberField.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(181342),
				IsRequired = true
			};
			this.emailField = this.BaseLayoutTemplate.GU<FJ>(WEB.U(181359));
			// J here gets, as its second argument, the ApplicationItem value under another key, or
			// an empty string from EDI.N.
			this.emailField.FZI(this.registrationSettings.J(WEB.U(181376), (object)EDI.N<string>(this.ApplicationItem, WEB.U(181409), string.Empty)).amv());
			this.emailField.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(124189),
				IsRequired = true,
				DataTypeId = IL.II.T
			};
			this.emailField.Bind();
			this.phoneField = this.BaseLayoutTemplate.GU<FJ>(WEB.U(181434));
			this.phoneField.FZI(this.registrationSettings.J(WEB.U(181451), (object)string.Empty).amv());
			this.phoneField.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(124178),
				IsRequired = false,
				DataTypeId = IL.II.O
			};
			this.phoneField.Bind();
			this.primaryPicker = this.BaseLayoutTemplate.GU<ZA>(WEB.U(181482));
			// Both values go through amv() and are compared ordinally ignoring case, so values
			// yielding "abc" and "ABC" count as equal.
			this.primaryPicker.CompareExpression = (first, second) => string.Equals(first.amv(), second.amv(), System.StringComparison.OrdinalIgnoreCase);
			this.primaryPicker.TRI(new System.Collections.Generic.List<string>() {
				HGI.R[WEB.U(181501)],
				HGI.R[WEB.U(181510)]
			});
			this.primaryPicker.w_ = this.registrationSettings.J(WEB.U(181523), (object)string.Empty).amv();
			// IsRequired follows IsPrimaryPickerShown, so a hidden picker is not required.
			this.primaryPicker.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(181544),
				IsRequired = this.IsPrimaryPickerShown
			};
			// The same key used with GU selects the EU entry whose visibility is switched.
			this.BaseLayoutTemplate.EU[WEB.U(181482)].Visible = this.IsPrimaryPickerShown;
			this.secondaryPicker = this.BaseLayoutTemplate.GU<ZA>(WEB.U(181557));
			this.secondaryPicker.CompareExpression = (first, second) => string.Equals(first.amv(), second.amv(), System.StringComparison.OrdinalIgnoreCase);
			this.secondaryPicker.w_ = this.registrationSettings.J(WEB.U(181580), (object)string.Empty).amv();
			this.secondaryPicker.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(181605),
				IsRequired = this.IsSecondaryPickerShown
			};
			this.BaseLayoutTemplate.EU[WEB.U(181557)].Visible = this.IsSecondaryPickerShown;
			// An empty or whitespace result of TermsReference.Z() hides this row, and
			// OnRegisterClick then skips the switch check.
			this.BaseLayoutTemplate.EU[WEB.U(181612)].Visible = !string.IsNullOrWhiteSpace(this.TermsReference.Z());
			this.termsSwitch = this.BaseLayoutTemplate.GU<Pelvedor.Controls.DWSwitch>(WEB.U(181629));
			this.termsSwitch.ParameterBinding = new Pelvedor.DataModel.WSInputParameter()
			{
				Name = WEB.U(181215),
				IsRequired = !string.IsNullOrEmpty(this.TermsReference)
			};
			this.termsLink = this.BaseLayoutTemplate.GU<HF>(WEB.U(181672));
			this.registerButton = this.BaseLayoutTemplate.GU<Pelvedor.DWButton>(WEB.U(181715));
			this.registerButton.YM += this.OnRegisterClick;
		}
		private async void OnRegisterClick(object sender, EventArgs e)
		{
			// On failure LRI gets an empty title and an HGI.R message, with no buttons and no
			// callback.
			if (!base.TZI.Validate())
			{
				this.LRI(string.Empty, HGI.R[WEB.U(193886)], (string[])null, null);
				return;
			}
			// The switch must be on only while its row is visible.
			if (this.BaseLayoutTemplate.EU[WEB.U(181612)].Visible)
			{
				if (!(bool)this.termsSwitch.Value)
				{
					this.LRI(string.Empty, HGI.R[WEB.U(303850)], (string[])null, null);
					return;
				}
			}
			this.ShowActivityIndicator(null);
			// Argument order is email, number, name, primary picker, secondary picker, phone, then
			// the callback that receives codes.
			bool registered = await AJI.JJI.H.BU(this.emailField.GetValue().amv(), this.numberField.GetValue().amv(), this.nameField.GetValue().amv(), this.primaryPicker.GetValue().amv(), this.secondaryPicker.GetValue().amv(), this.phoneField.GetValue().amv(), this.OnRegistrationMessage);
			if (registered)
			{
				this.HideActivityIndicator();
				// The child is of type TZU; N copies onto it the ApplicationItem value under one
				// key, with null as EDI.N's default, before BRI opens it.
				this.cardItem = this.ApplicationItem.CreateChild(HGI.R[WEB.U(180381)], typeof(TZU)).N(WEB.U(180766), EDI.N<object>(this.ApplicationItem, WEB.U(180766), (object)null));
				this.BRI(this.cardItem, true);
			}
			else
			{
				// Both branches hide the indicator that was shown before the await.
				this.HideActivityIndicator();
			}
		}
		private void OnRegistrationMessage(int code, string title, string message)
		{
			// Code 2 opens a two-button dialog that reports back to OnRegistrationDialogResult,
			// -100 opens a plain dialog, and any other code shows nothing.
			if (code == 2)
			{
				this.LRI(title, message, new string[] {
					HGI.R[WEB.U(105097)],
					HGI.R[WEB.U(181738)]
				}, this.OnRegistrationDialogResult);
			}
			else if (code == -100)
			{
				this.LRI(title, message, null, null);
			}
		}
		private async void OnRegistrationDialogResult(int button)
		{
			// Only button value 1 proceeds; any other value returns at once.
			if (button != 1)
			{
				return;
			}
			this.ShowActivityIndicator(null);
			// UU receives the email field's current value; true or false picks which pair of HGI.R
			// strings is shown.
			bool sent = await AJI.JJI.H.UU(this.emailField.GetValue().amv());
			if (sent)
			{
				this.HideActivityIndicator();
				this.LRI(HGI.R[WEB.U(318869)], HGI.R[WEB.U(318995)], (string[])null, null);
			}
			else
			{
				this.HideActivityIndicator();
				this.LRI(HGI.R[WEB.U(161497)], HGI.R[WEB.U(319227)], (string[])null, null);
			}
		}
		private void LoadSettings()
		{
			// Checked before XU.Id is read, so a null XU throws InvalidOperationException.
			if (AJI.JJI.H.XU == null)
			{
				throw new InvalidOperationException(WEB.U(177074));
			}
			this.registrationSettings = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(AJI.JJI.H.XU.Id);
		}
		private ApplicationItem GetTermsItem()
		{
			if (this.termsItem == null)
			{
				// Built once, so the terms reference stored on it is the one present at the first
				// ShowTerms call.
				this.termsItem = this.ApplicationItem.CreateChild(string.Empty, typeof(HZU));
				this.termsItem.Widget = WEB.U(181775);
				this.termsItem.N(WEB.U(181215), (object)this.TermsReference, true);
			}
			return this.termsItem;
		}
		private void ShowTerms()
		{
			// The terms item is opened with the CoverVertical modal style.
			AJI.JJI.H.J(this.GetTermsItem(), new Pelvedor.Services.ModalViewOptions()
			{
				ModalViewStyle = Pelvedor.Services.ModalViewStyle.CoverVertical
			});
		}
		private ApplicationItem GetSettingsItem()
		{
			if (this.settingsItem == null)
			{
				// Takes the first item whose WidgetId.ams() equals IL.MI.QR; if none matches, the
				// screen's own ApplicationItem is cached instead.
				this.settingsItem = AJI.JJI.H.XU.Items.FirstOrDefault(item => item.WidgetId.ams() == IL.MI.QR);
				if (this.settingsItem == null)
				{
					this.settingsItem = this.ApplicationItem;
				}
			}
			return this.settingsItem;
		}
		private void RefreshParent()
		{
			// Requires ApplicationItem.Parent to be non-null, since its Id is read directly.
			WE.HU(this.ApplicationItem.Parent.Id, true, false);
		}
		private void OnNavigationWatcherTriggered(object sender, EventArgs e)
		{
			// Passes this fragment to AJI.JJI.H.Y each time the watcher's U event fires.
			AJI.JJI.H.Y(this);
		}
		private void AttachTermsLinkClick(string reference)
		{
			// Uses the termsLink field rather than the reference passed in, which
			// DetachTermsLinkClick undoes.
			this.termsLink.Click += this.OnTermsLinkClick;
		}
		private void DetachTermsLinkClick(HF link)
		{
			link.Click -= this.OnTermsLinkClick;
		}
	}
}
