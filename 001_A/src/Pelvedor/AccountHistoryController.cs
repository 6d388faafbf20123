namespace Pelvedor {
	using System;
	using Android.Widget;
	using global::Android.OS;
	using Android.Graphics;
	using Android.Views;
	using Android.Views.InputMethods;
	using A;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Linq;
	using NineOldAndroids.Animations;
	using Pelvedor.DataModel;
	using Pelvedor.Services;

	[HSJ("InternalCCAccountHistory")]
	sealed class CCAccountHistoryController : FP<CMSListContent> {
		static readonly string ListKey = UXG.I(177372);

		public CCAccountHistoryController() {
		}

		protected CCAccountHistoryController(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
		}

		protected override void RGI() {
			base.RGI();

			YRI(EZI.V[UXG.I(177239)]);
			base.NNI = ListKey;
			ConfigureGrouping();
			// The list data arrives as an object and is cast; anything that is not a
			// List<CMSListContent> becomes null here.
			this.RRI<object>(o => o as List<CMSListContent>, true);
		}

		public override void OnResume() {
			base.OnResume();

			// Runs on every resume, not just the first, so the flag is reset each time the screen
			// comes back.
			kf?.TF(false);
		}

		void ConfigureGrouping() {
			// The grouping key is the day only, so entries from the same day at different times
			// share one group.
			GroupByExpression = cmsListContent => {
				var originalDateUtc = cmsListContent[UXG.I(177320)];
				var date = A.VVI.ane(originalDateUtc);
				// Entries whose date cannot be read all fall into one shared fallback group
				// instead of being dropped.
				return date.HasValue ? NCI.T(date.Value.Date) : EZI.V[UXG.I(177329)];
			};
			((NO<CMSListContent>) this).NNI(new TMI<CMSListContent>(PDI.DI, cmsListContent => {
				var date = A.VVI.ane(cmsListContent[UXG.I(177320)]);
				return date;
			}));
		}

		protected override IEnumerable<IGrouping<string, CMSListContent>> WRI(IList<CMSListContent> J) {
			var a = base.WRI(J);
			// Groups are ordered newest first by the date of their first entry; the grouping
			// already puts entries of one day together, so the first entry stands for the whole
			// group.
			a = a.OrderByDescending(i => A.VVI.amw(i.First()[UXG.I(177320)]).Date);
			return a;
		}
	}

	[EXJ(2130903075)]
	[DXJ(2131427449)]
	sealed class CCRegistrationConfirmationController : RA {
		PRI appService;

		CSI customerCardData;

		[TXJ(2131427465)]
		protected DWWebView wvContent {
			get; set;
		}

		[TXJ(2131427475)]
		protected EditText editConfirmationCode {
			get; set;
		}

		[TXJ(2131427474)]
		protected DWButton btnNext {
			get; set;
		}

		public CCRegistrationConfirmationController() {
			LoadServices();
		}

		protected CCRegistrationConfirmationController(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
		}

		protected override void RGI() {
			base.RGI();
			wvContent.NNI = UXG.I(82856);
			wvContent.NNI(ContentHtml, false);
			editConfirmationCode.SetBorder(Color.Black, 1, 0);
			editConfirmationCode.Hint = EZI.V[UXG.I(179938)];
			btnNext.abb(EZI.V[UXG.I(180007)], false);
			btnNext.ND += (sender, e) => {
				var imm = (InputMethodManager) NNI.GetSystemService(UXG.I(95119));
				var z = imm.HideSoftInputFromWindow(editConfirmationCode.WindowToken, HideSoftInputFlags.None);

				SubmitConfirmationCode(editConfirmationCode.Text);
			};
		}

		public override void SII() {
			base.SII();
			// The back handler is attached while the screen is active and removed in PII, so it
			// must stay paired with line 115 or handlers pile up.
			HX.I += HandleBack;
		}

		public override void PII() {
			base.PII();
			HX.I -= HandleBack;
		}

		/// <summary>
		/// Back always cancels, which also clears the stored card data, and returns false.
		/// </summary>
		bool HandleBack() {
			Cancel();
			return false;
		}

		/// <summary>
		/// Only a completed registration notifies listeners through PRJ; a cancel just closes the
		/// screen.
		/// </summary>
		void Finish(bool completed) {
			if (completed) {
				PRJ.V(this.NNI);
			}
			AGI();
		}

		protected string ContentHtml {
			get {
				var s = RCI.J(this[UXG.I(180050)], DefaultContentHtml);
				// The regex replace runs on both configured and default HTML.
				s = System.Text.RegularExpressions.Regex.Replace(s, UXG.I(180119), UXG.I(140559));
				return s;
			}
		}

		protected string DefaultContentHtml {
			get {
				return EZI.V[UXG.I(180132)];
			}
		}

		protected string CodeHint => EZI.V[UXG.I(179938)];

		internal Action CompletionAction {
			get {
				return BCI.J<object>(ApplicationItem, UXG.I(180392), null) as Action;
			}
			set {
				ApplicationItem.Arguments[UXG.I(180392)] = value;
			}
		}

		/// <summary>
		/// Throws if there is no current application; the card data is keyed by that application's
		/// Id.
		/// </summary>
		void LoadServices() {
			appService = SHI.ct_.Q<PRI>();
			if (appService.QJ == null) {
				throw new InvalidOperationException(UXG.I(176700));
			}
			customerCardData = SHI.ct_.Q<CSI>(appService.QJ.Id);
		}

		/// <summary>
		/// async void, so any exception thrown after the first await is not caught by the caller;
		/// the activity indicator is hidden on both result branches before a dialog or Finish.
		/// </summary>
		async void SubmitConfirmationCode(string code) {
			// Empty or whitespace-only codes are rejected locally and never sent to the service.
			if (string.IsNullOrWhiteSpace(code)) {
				// confirmation code is mandatory.
				GVI(EZI.V[string.Empty],EZI.V[UXG.I(588889)],null,null);
			} else {
				ShowActivityIndicator();
				
				var result = await CEI.WEI.O.RJ(code,OnRegistrationError);
				if (result) {
					// The user instance is refreshed before finishing so later screens see the
					// registered state; the result itself is not used.
					var user = await appService.QJ.ApplicationUserInstance.IW();

					HideActivityIndicator();
					Finish(true);
				} else {
					HideActivityIndicator();
					GVI(EZI.V[UXG.I(161123)],EZI.V[UXG.I(588962)],null,null);
				}
			}
		}
		void OnRegistrationError(int code,string title,string message) {
			var tt = GMI.BJ(UXG.I(180433), code, title, message);
		}

		/// <summary>
		/// Clears the partly entered card data before closing so a later registration starts fresh.
		/// </summary>
		void Cancel() {
			customerCardData.Q();
			Finish(false);
		}
	}

	[OSJ("Widgets/CustomerCard/"+"CCRegistrationControllerTemplate"+"."+"xml")]
	sealed class CCRegistrationController :RA {
		protected string primaryHint;
		protected string keyHint;
		protected string optionalHint;
		protected string tkPlaceholderText;
		protected string vkPlaceholderText;
		protected string secondaryHint;
		protected string termsButtonText;

		Pelvedor.Controls.DWSwitch ApplicationItemTermsCheckBox;
		UE KeyParameter;
		UE PrimaryParameter;
		UE SecondaryParameter;
		UE OptionalParameter;
		CH TKPlaceholder;
		CH VKPlaceholder;
		DWWebView wvContent;
		DWButton PelveDorSignupButton;
		KT ButtonContent;

		public CCRegistrationController() {
			primaryHint = EZI.V[UXG.I(181458)];
			keyHint =EZI.V[UXG.I(181503)];
			optionalHint = EZI.V[UXG.I(181566)];
			tkPlaceholderText = EZI.V[UXG.I(181627)];
			vkPlaceholderText = EZI.V[UXG.I(181678)];
			secondaryHint = EZI.V[UXG.I(181723)];
			termsButtonText = EZI.V[UXG.I(181774)];

			LoadCustomerCardData();
		}

		protected CCRegistrationController(IntPtr handle,Android.Runtime.JniHandleOwnership transfer) : base(handle,transfer) {
			primaryHint =EZI.V[UXG.I(181458)];
			keyHint =EZI.V[UXG.I(181503)];
			optionalHint = EZI.V[UXG.I(181566)];
			tkPlaceholderText = EZI.V[UXG.I(181627)];
			vkPlaceholderText = EZI.V[UXG.I(181678)];
			secondaryHint = EZI.V[UXG.I(181723)];
			termsButtonText = EZI.V[UXG.I(181774)];
		}

		PRJ registrationReceiver;

		protected override void RGI() {
			base.RGI();

			// The receiver is created per view and disposed in OnDestroy; OnRegistrationCompleted
			// runs when the confirmation screen reports completion.
			registrationReceiver = new PRJ(this.Activity);
			registrationReceiver.I += OnRegistrationCompleted;
			wvContent.NNI(ContentHtml, false);
			PrimaryParameter.Hint = primaryHint;
			KeyParameter.Hint = keyHint;
			SecondaryParameter.Hint = secondaryHint;
			TKPlaceholder.Placeholder = tkPlaceholderText;
			VKPlaceholder.Placeholder = vkPlaceholderText;
			OptionalParameter.Hint = optionalHint;

			// The span covers the whole text, from 0 to its length, and applies to the terms
			// button label.
			using (var str = new Android.Text.SpannableString(termsButtonText))
			using (var ununderlined = new Android.Text.Style.UnderlineSpan()) {
				str.SetSpan(ununderlined, 0, str.Length(), 0);
				ButtonContent.TextFormatted = str;
			}

			ICI.J(TermsText,EnableTermsButton);
		}

		void OnTermsButtonClick(object sender,EventArgs e) {
			ShowTerms();
		}
		protected string ContentHtml => RCI.J(GetCardWidgetItem()[UXG.I(180573)],EZI.V[UXG.I(180618)]);
		protected string SecondaryContentHtml => RCI.J(GetCardWidgetItem()[UXG.I(180741)],EZI.V[UXG.I(180778)]);
		protected bool VkEnabled => A.VVI.U(this[UXG.I(180795)]);
		protected bool TkEnabled => A.VVI.U(this[UXG.I(180820)]);

		protected string TermsText {
			get {
				return GetCardWidgetItem()[UXG.I(180841)];
			}
		}

		public override void OnDestroyView() {
			// The click handler is removed only if the button is still alive, matching the attach
			// in EnableTermsButton.
			ButtonContent.NotDisposed(DetachTermsButton);
			base.OnDestroyView();
		}

		public override void OnDestroy() {
			if (registrationReceiver != null) {
				registrationReceiver.Dispose();
				registrationReceiver = null;
			}

			base.OnDestroy();
		}

		protected override void TGI() {
			base.TGI();
			wvContent = BaseLayoutTemplate.ZJ<DWWebView>(UXG.I(180878));

			PrimaryParameter = BaseLayoutTemplate.ZJ<UE>(UXG.I(180897));
			// Each field is prefilled from stored card data with an empty default, then bound so
			// Validate can check it.
			PrimaryParameter.YNI(customerCardData.T(UXG.I(180920),string.Empty).amu());
			PrimaryParameter.ParameterBinding = new WSInputParameter{
				Name = UXG.I(163114),
				IsRequired = true
			};
			PrimaryParameter.Bind();

			SecondaryParameter = BaseLayoutTemplate.ZJ<UE>(UXG.I(180945));
			// Unlike the other fields, this one is not bound with Bind(), and its initial value
			// comes from the item arguments, not the card data.
			SecondaryParameter.YNI(BCI.J<string>(ApplicationItem,UXG.I(180968),string.Empty));
			SecondaryParameter.ParameterBinding = new WSInputParameter {
				Name = UXG.I(180968),
				IsRequired = true
			};


			KeyParameter = BaseLayoutTemplate.ZJ<UE>(UXG.I(180985));
			// Falls back to an item argument when the stored card data has no value.
			KeyParameter.YNI(customerCardData.T(UXG.I(181002), BCI.J<string>(ApplicationItem,UXG.I(181035),string.Empty)).amu());
			KeyParameter.ParameterBinding = new WSInputParameter {
				Name = UXG.I(124189),
				IsRequired = true,
				DataTypeId = A.BR.II.U
			};
			KeyParameter.Bind();

			OptionalParameter= BaseLayoutTemplate.ZJ<UE>(UXG.I(181060));
			OptionalParameter.YNI(customerCardData.T(UXG.I(181077), string.Empty).amu());
			OptionalParameter.ParameterBinding = new WSInputParameter{
				Name = UXG.I(124178),
				IsRequired = false,
				DataTypeId = A.BR.II.Y				
			};
			OptionalParameter.Bind();

			TKPlaceholder = BaseLayoutTemplate.ZJ<CH>(UXG.I(181108));
			// Choices are compared after amu(), ignoring case, so stored values match list entries
			// regardless of case.
			TKPlaceholder.CompareExpression = (a, b) => {
				return string.Equals(a.amu(), b.amu(), StringComparison.OrdinalIgnoreCase);
			};

			TKPlaceholder.NVI(new List<string> {
				EZI.V[UXG.I(181127)],
				EZI.V[UXG.I(181136)]
			});

			TKPlaceholder.w_ = customerCardData.T(UXG.I(181149),string.Empty).amu();
			TKPlaceholder.ParameterBinding= new WSInputParameter {
				Name = UXG.I(181170),
				IsRequired = TkEnabled
			};

			BaseLayoutTemplate.XJ[UXG.I(181108)].Visible = TkEnabled;

			VKPlaceholder = BaseLayoutTemplate.ZJ<CH>(UXG.I(181183));
			VKPlaceholder.CompareExpression = (a, b) => {
				return string.Equals(a.amu(), b.amu(), StringComparison.OrdinalIgnoreCase);
			};
			VKPlaceholder.w_ = customerCardData.T(UXG.I(181206),string.Empty).amu();
			VKPlaceholder.ParameterBinding= new WSInputParameter {
				Name = UXG.I(181231),
				IsRequired = VkEnabled
			};

			BaseLayoutTemplate.XJ[UXG.I(181183)].Visible = VkEnabled;

			// The terms row shows only when the terms text has non-whitespace content; the signup
			// check relies on this visibility.
			BaseLayoutTemplate.XJ[UXG.I(181238)].Visible = !string.IsNullOrWhiteSpace(TermsText.C());
			
			ApplicationItemTermsCheckBox= BaseLayoutTemplate.ZJ<Pelvedor.Controls.DWSwitch>(UXG.I(181255));
			ApplicationItemTermsCheckBox.ParameterBinding =new WSInputParameter {
				Name = UXG.I(180841),
				IsRequired = !string.IsNullOrEmpty(TermsText)
			};

			ButtonContent = BaseLayoutTemplate.ZJ<KT>(UXG.I(181298));

			PelveDorSignupButton = BaseLayoutTemplate.ZJ<DWButton>(UXG.I(181341));
			PelveDorSignupButton.ND += OnSignupClicked;
		}

		async void OnSignupClicked(object sender,EventArgs e) {
			if (!NNI.Validate()) {
				GVI(string.Empty,EZI.V[UXG.I(193512)],null,null);
			} else {
				// The terms switch must be on only when the terms row is visible.
				if (BaseLayoutTemplate.XJ[UXG.I(181238)].Visible) {
					if ((bool)ApplicationItemTermsCheckBox.Value == false) {
						GVI(string.Empty,EZI.V[UXG.I(303476)],null,null);
						return;
					}
				}

				ShowActivityIndicator();
				var result = await CEI.WEI.O.GJ(KeyParameter.GetValue().amu(),SecondaryParameter.GetValue().amu(),PrimaryParameter.GetValue().amu(),TKPlaceholder.GetValue().amu(),VKPlaceholder.GetValue().amu(),OptionalParameter.GetValue().amu(),OnRegistrationError);
				if (result ) {
					HideActivityIndicator();
					// The completion action is copied onto the new confirmation item so it
					// survives into the next screen.
					confirmationItem = BCI.J(ApplicationItem.JW(EZI.V[UXG.I(180007)],typeof(CCRegistrationConfirmationController),new KeyValuePair<string, string>[0]),UXG.I(180392),BCI.J<object>(ApplicationItem,UXG.I(180392),null));
					JVI(confirmationItem,true);
				} else {
					HideActivityIndicator();
				}
			}
		}

		void OnRegistrationError(int code,string title,string message) {
			// Code 2 offers a choice dialog whose second button, index 1, triggers a resend for
			// the same key; code -100 shows a plain dialog; other codes show nothing here.
			if (code == 2) {
				GVI(title,message, new string[]{EZI.V[UXG.I(105097)],EZI.V[UXG.I(181364)]},HandleErrorChoice);
			} else {
				if (code == -100) {
					this.GVI(title,message, null,null);
				}
			}
		}

		async void HandleErrorChoice(int button) {
			if (button == 1) {
				ShowActivityIndicator();
				// Uses the current key field value, so edits made after the failed signup are what
				// gets sent.
				var result = await CEI.WEI.O.JJ(KeyParameter.GetValue().amu());
				if (result) {
					HideActivityIndicator();
					GVI(EZI.V[UXG.I(318495)],EZI.V[UXG.I(318621)],null,null);
				} else {
					HideActivityIndicator();
					GVI(EZI.V[UXG.I(161123)],EZI.V[UXG.I(318853)],null,null);
				}
			}
		}
		CSI customerCardData;

		void LoadCustomerCardData() {
			if (CEI.WEI.O.QJ == null) {
				throw new InvalidOperationException(UXG.I(176700));
			}
			customerCardData = SHI.ct_.Q<CSI>(CEI.WEI.O.QJ.Id);
		}

		YBI confirmationItem;
		YBI termsItem;
		/// <summary>
		/// Built once and cached, carrying the terms text as an argument.
		/// </summary>
		YBI GetTermsItem() {
			if (termsItem == null) {
				termsItem = ApplicationItem.JW(string.Empty, typeof (ENJ), new KeyValuePair<string, string>[0]);
				termsItem.Widget = UXG.I(181401);
				var R = BCI.J(termsItem,UXG.I(180841),TermsText,true);
			}

			return termsItem;
		}

		void ShowTerms() {
			CEI.WEI.O.T(GetTermsItem(), new ModalViewOptions {
				ModalViewStyle = ModalViewStyle.CoverVertical
			});
		}

		YBI cardWidgetItem;

		/// <summary>
		/// Uses the first application item matching the card widget id, falling back to this
		/// screen's own item; the result is cached for the view's lifetime.
		/// </summary>
		YBI GetCardWidgetItem() {
			if (cardWidgetItem==null) {
				var item = CEI.WEI.O.QJ.Items.FirstOrDefault(i =>
					A.VVI.amr(i.WidgetId) == A.BR.DI.RV
				);

				if(item!=null) {
					this.cardWidgetItem=item;
				} else {
					cardWidgetItem =ApplicationItem;
				}
			}
			return cardWidgetItem;
		}

		void ReloadParent() {
			HX.SJ(ApplicationItem.Parent.Id,true,false);
		}

		void OnRegistrationCompleted(object sender,EventArgs e) {
			CEI.WEI.O.N(this);
		}

		/// <summary>
		/// The text argument is ignored; only the click handler is attached.
		/// </summary>
		void EnableTermsButton(string text) {
			ButtonContent.Click += OnTermsButtonClick;
		}

		void DetachTermsButton(KT button) {
			button.Click -= OnTermsButtonClick;
		}
	}
}
