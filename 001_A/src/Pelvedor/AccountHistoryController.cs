/*
 * Two screens. The first lists account history items, groups them by a calendar day parsed from
 * each item, and shows the newest day first. The second shows content and a code field, and
 * submits the entered code to a registration service. A successful submit finishes the screen as
 * completed; back or cancel finishes it without completing. The services it uses are resolved
 * once, in its public constructor.
 */
using A;
namespace Pelvedor {
	using System;
	using global::Android.Widget;
	using global::Android.OS;
	using global::Android.Graphics;
	using global::Android.Views;
	using global::Android.Views.InputMethods;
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

		protected CCAccountHistoryController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
		}

		protected override void RGI() {
			base.RGI();

			YRI(EZI.V[UXG.I(177239)]);
			base.NNI = ListKey;
			// Groups are keyed by the parsed day, and the list items are sorted by the parsed
			// date.
			ConfigureGrouping();
			// The cast gives null for any source that is not a List<CMSListContent>.
			this.RRI<object>(o => o as List<CMSListContent>, true);
		}

		public override void OnResume() {
			base.OnResume();

			kf?.TF(false);
		}

		void ConfigureGrouping() {
			GroupByExpression = cmsListContent => {
				var originalDateUtc = cmsListContent[UXG.I(177320)];
				var date = A.VVI.ane(originalDateUtc);
				// Items whose date does not parse all share one fixed fallback group key.
				return date.HasValue ? NCI.T(date.Value.Date) : EZI.V[UXG.I(177329)];
			};
			((NO<CMSListContent>) this).NNI(new TMI<CMSListContent>(PDI.DI, cmsListContent => {
				var date = A.VVI.ane(cmsListContent[UXG.I(177320)]);
				return date;
			}));
		}

		protected override IEnumerable<IGrouping<string, CMSListContent>> WRI(IList<CMSListContent> J) {
			var a = base.WRI(J);
			// Groups are ordered by the first item's date, truncated to the day; for example, a
			// group for 5 March comes before one for 3 March.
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
		protected global::Android.Widget.EditText editConfirmationCode {
			get; set;
		}

		[TXJ(2131427474)]
		protected DWButton btnNext {
			get; set;
		}

		public CCRegistrationConfirmationController() {
			// Construction throws InvalidOperationException when appService.QJ is null, because
			// customerCardData is resolved from QJ.Id.
			LoadServices();
		}

		protected CCRegistrationConfirmationController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
		}

		protected override void RGI() {
			base.RGI();
			wvContent.NNI = UXG.I(82856);
			wvContent.NNI(ContentHtml, false);
			editConfirmationCode.SetBorder(Color.Black, 1, 0);
			editConfirmationCode.Hint = EZI.V[UXG.I(179938)];
			btnNext.abb(EZI.V[UXG.I(180007)], false);
			// The soft keyboard is hidden before the code is submitted.
			btnNext.ND += (sender, e) => {
				var imm = (InputMethodManager) NNI.GetSystemService(UXG.I(95119));
				var z = imm.HideSoftInputFromWindow(editConfirmationCode.WindowToken, HideSoftInputFlags.None);

				SubmitConfirmationCode(editConfirmationCode.Text);
			};
		}

		public override void SII() {
			base.SII();
			// Back presses are handled only between SII and PII; PII removes the handler that SII
			// adds.
			HX.I += HandleBack;
		}

		public override void PII() {
			base.PII();
			HX.I -= HandleBack;
		}

		bool HandleBack() {
			Cancel();
			return false;
		}

		/// <summary>
		/// PRJ.V runs only on completion, while AGI runs on both paths.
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
				// Returns null when no Action is stored under this key.
				return BCI.J<object>(ApplicationItem, UXG.I(180392), null) as Action;
			}
			set {
				ApplicationItem.Arguments[UXG.I(180392)] = value;
			}
		}

		void LoadServices() {
			appService = Pelvedor.IoC.ServiceLocator.Default.Resolve<PRI>();
			if (appService.QJ == null) {
				throw new InvalidOperationException(UXG.I(176700));
			}
			customerCardData = Pelvedor.IoC.ServiceLocator.Default.Resolve<CSI>(appService.QJ.Id);
		}

		async void SubmitConfirmationCode(string code) {
			// A blank or whitespace-only code shows a message and never reaches the service.
			if (string.IsNullOrWhiteSpace(code)) {
				// confirmation code is mandatory.
				GVI(EZI.V[string.Empty],EZI.V[UXG.I(588889)],null,null);
			} else {
				ShowActivityIndicator();
				
				// When RJ returns true, the user instance is reloaded before the screen finishes;
				// when it returns false, an error is shown and the screen stays open.
				var result = await CEI.WEI.O.RJ(code,OnRegistrationError);
				if (result) {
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

		void Cancel() {
			// Cancelling calls Q on the card data, then finishes without running PRJ.V.
			customerCardData.Q();
			Finish(false);
		}
	}

}
