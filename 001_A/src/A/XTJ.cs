/*
 * Change-password screen. ZNA finds the three password inputs, the send button and the description
 * view by id, and marks each input required. OnSendClick validates the form and checks that the
 * new and confirm values match. It then sends the current password and the confirm value through
 * GTA.ITA.X.H. On success it runs OnCompleted; on failure it shows a two-option dialog whose first
 * option runs OnFailed. CreateChangePasswordApplicationItem stores the callbacks and description
 * on a child item, and the properties read them back.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	[QXJ("__UserRegistrationChangePassword")]
	[RXJ("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
	[YXJ("Widgets/Login/ChangePasswordController.xml")]
	internal sealed class XTJ : LG
	{
		internal const string OnCompletedHandlerKey = "OnCompletedHandler";
		internal const string OnFailedHandlerKey = "OnFailedHandler";
		internal const string DescriptionKey = "Description";

		private ZT _currentPasswordInput;
		private ZT _newPasswordInput;
		private ZT _confirmPasswordInput;
	    private DWWebView _descriptionView;
		private DWButton _sendButton;

		public XTJ()
		{
		}

		public XTJ(IntPtr javareference, JniHandleOwnership transfer) : base(javareference, transfer)
		{
		}

        protected string Description
        {
            get { return this[BIN.N(189483)]; }
            set { this[BIN.N(189483)] = value; }
        }

	    protected System.Action OnCompleted
	    {
	        // Reads the callback by the same BIN.N key that CreateChangePasswordApplicationItem
	        // uses to store onCompleted, so the callback set there is found here.
	        get { return PMA.J<System.Action>(ApplicationItem, BIN.N(195914), (System.Action)null); }
	    }

		protected System.Action OnFailed
		{
			get { return PMA.J<System.Action>(ApplicationItem, BIN.N(195951), (System.Action)null); }
		}

        protected override void ZNA()
		{
			base.ZNA();

			_currentPasswordInput = HHA<ZT>(BIN.N(195982));
			_currentPasswordInput.ParameterBinding = new WSInputParameter { Name = BIN.N(196019), IsRequired = true };
			
			_newPasswordInput = HHA<ZT>(BIN.N(196050));
			_newPasswordInput.ParameterBinding = new WSInputParameter { Name = BIN.N(196079), IsRequired = true };

			_confirmPasswordInput = HHA<ZT>(BIN.N(196102));
			_confirmPasswordInput.ParameterBinding = new WSInputParameter { Name = BIN.N(196145), IsRequired = true };

			_sendButton = HHA<DWButton>(BIN.N(196182));
			_sendButton.FU += OnSendClick;
            
		    _descriptionView = HHA<DWWebView>(BIN.N(196217));
            _descriptionView.HHA(Description, false);
		}

		private async void OnSendClick(object sender, System.EventArgs e)
		{
			// A validation failure shows a message and returns before any request is made.
			if (!base.HHA.Validate())
			{
				NWA(string.Empty, TCA.O[BIN.N(318367)], null, null);
				return;
			}

			// Both values go through WWA.amu before comparing, and string.Equals compares them
			// ordinally and case-sensitively.
			if (!string.Equals(WWA.amu(_newPasswordInput.GetValue()), WWA.amu(_confirmPasswordInput.GetValue())))
			{
				NWA(string.Empty, TCA.O[BIN.N(318145)], null, null);
				return;
			}

			ShowActivityIndicator(null);
			// The confirm value is sent as the new password; after the check above, it equals the
			// new-password value once both pass through WWA.amu.
			YRA result = await GTA.ITA.X.H(WWA.amu(_currentPasswordInput.GetValue()), WWA.amu(_confirmPasswordInput.GetValue()));
			// The activity indicator is hidden on both branches before any callback runs or any
			// dialog is shown.
			if (result.Success)
			{
				HideActivityIndicator();
				YCA.J(OnCompleted);
			}
			else
			{
				HideActivityIndicator();
				NWA(
					TCA.O[BIN.N(317779)], result.FailureReason, new[] { TCA.O[BIN.N(110438)], TCA.O[BIN.N(318291)] },
					optionIndex =>
					{
						// Only option index 0 runs OnFailed; any other index does nothing here.
						if (optionIndex == 0)
						{
							YCA.J(OnFailed);
						}
					});
			}
		}

		[PRJ("CreateChangePasswordApplicationItem")]
		internal static BPA CreateChangePasswordApplicationItem(BPA parent, string title, string description, Action onCompleted, Action onFailed)
		{
		    YEA.J(BIN.N(196244), (object)parent);

			title = KMA.J(title, TCA.O[BIN.N(196287)]);

			// Stores onCompleted, onFailed and description on the new child under the keys the
			// OnCompleted, OnFailed and Description properties read. The screen therefore gets its
			// callbacks from the item, not from constructor arguments.
			BPA item = PMA.N(PMA.J(PMA.J(parent.CreateChild(title, typeof(XTJ), new KeyValuePair<string, string>[0]), BIN.N(195914), (object)onCompleted), BIN.N(195951), (object)onFailed), BIN.N(189483), (object)description);
			item[BIN.N(147166)] = BIN.N(87982);
			item.Widget = BIN.N(196318);
			item.WidgetId = BIN.N(196383);
			return item;
        }
    }
}
