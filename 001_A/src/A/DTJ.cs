/*
 * Widget for the UserGroups lock type that builds a refresh button above a message label. It runs
 * the lock check once when constructed and again after each refresh click. D reads the user from
 * GTA.ITA.X. With no user, or an empty account id, it shows a message and returns false. Otherwise
 * it asks the lock whether the values pass. On success it clears the message and hands the values
 * to the lock. The refresh click awaits a call on the same GTA.ITA.X object before checking again.
 */
using TextAlignment = Android.Views.TextAlignment;
using System;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	internal sealed class DTJ : CTJ
	{
		private DWButton _refreshButton;
		private XZ _messageLabel;

		/// <summary>
		/// Order matters: ContentLock and J must be set before Y, which reads J.Activity, and Y
		/// must run before D, which writes to _messageLabel.
		/// </summary>
		public DTJ(KJA contentLock, STJ fragment) : base(contentLock)
		{
			YEA.J(BIN.N(194288), (object)contentLock);
			YEA.J(BIN.N(194313), (object)fragment);
			ContentLock = contentLock;
			J = fragment;
			Y();
			D(new VTA());
		}

        /// <summary>
        /// Leaves J unset and never calls Y, so the button and label stay null on instances built
        /// this way.
        /// </summary>
        public DTJ(KJA contentLock) : base(contentLock)
        {
        }

        internal override void Y()
		{
		    var mainLayout = new LinearLayout(Context);
            AndroidExtensions.aap(mainLayout, true, true);
            mainLayout.Orientation = Orientation.Vertical;

            _refreshButton = new DWButton(J.Activity);
            _refreshButton.SetText(TCA.O[BIN.N(194011)], TextView.BufferType.Normal);
            _refreshButton.FU += OnRefreshClick;
            // -1 and -2 are Android's MatchParent and WrapContent: full width, with height fitting
            // the content.
            var buttonLayout = new LinearLayout.LayoutParams(-1, -2)
            {
                Gravity = GravityFlags.Top
            };
            buttonLayout.SetMargins(10, 10, 10, 10);
            _refreshButton.LayoutParameters = buttonLayout;
            _refreshButton.Gravity = GravityFlags.Center;
            mainLayout.AddView(_refreshButton);

            _messageLabel = new XZ(J.Activity);
            _messageLabel.TextAlignment = TextAlignment.Center;
            _messageLabel.SetTextColor(ZL.JJ);
            var messageLayout = new LinearLayout.LayoutParams(-1, -2)
            {
                Gravity = GravityFlags.Bottom
            };
            messageLayout.SetMargins(10, 10, 10, 10);
            _messageLabel.LayoutParameters = messageLayout;
            _messageLabel.Gravity = GravityFlags.Center;
            mainLayout.AddView(_messageLabel);

            AddView(mainLayout);
		}

		internal override void X()
		{
		}

		private void ShowMessage(string message)
		{
			YI.XJ(() => _messageLabel.FGA = message);
		}

		internal override bool D(VTA values)
		{
			YEA.J(BIN.N(194024), (object)values);

	        MXA session = GTA.ITA.X;
			ApplicationUser user = session.D();
			// A null user or an all-empty account id fails before the lock is consulted at all.
			if (user == null || user.AccountId == Guid.Empty)
			{
			    ShowMessage(TCA.O[BIN.N(194043)]);
				return false;
			}

			// When the values pass, the message is cleared and the same values go to ContentLock.V
			// with a zero TimeSpan.
			if (ContentLock.V.D(values))
			{
                ShowMessage(string.Empty); // clear message
				ContentLock.V(values, default(TimeSpan));
				return true;
			}
			
            ShowMessage(TCA.O[BIN.N(194116)]);
			return false;
		}

		private async void OnRefreshClick(object sender, EventArgs e)
		{
			// Awaited so that D reads the user again only after this call finishes.
			await GTA.ITA.X.Z(JK.AuthorizationLevel.Authorized, true);
			D(new VTA());
		}
    }
}
