/*
 * Runs a chat conversation screen: it binds a list of CMSListContent messages, shows a text field
 * with an optional send button, and sends typed text to the server from a background task. A send
 * adds the entry to the list at once and sets isSending. While that flag is set, the five-second
 * refresh timer and TALRITEC both hold off, and the flag is cleared when the server call ends. The
 * timer starts in OnResume and XCC, stops in KCC, and is guarded by a lock on HM. StoreLastSeen
 * records the current local time under a per-user key.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Android.App;
	using Android.Content;
	using Android.Graphics;
	using Android.OS;
	using Android.Support.V4.App;
	using Android.Support.V4.View;
	using Android.Support.V4.Widget;
	using Android.Views;
	using Android.Views.InputMethods;
	using Android.Widget;
	using Pelvedor;

	[UXQ ("InternalChatConversation", 0, "Conversation controller")]
	internal sealed class FYQ: VK<Pelvedor.CMSListContent>
	{
		public FYQ(): base (2130903096)
		{
			return;
		}

		public FYQ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
			return;
		}

		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			this [MGB.Q (120053)] = false.ToString ();
		}

		public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			((OE<Pelvedor.CMSListContent, LinearLayout, TX<Pelvedor.CMSListContent>>)this).IIC.TranscriptMode = TranscriptMode.Normal;
			base.IIC = KWC.Z (this [MGB.Q (85030)], A.ZMC.amm (MGB.Q (166007)));
			((TE<Pelvedor.CMSListContent>)this).IIC = L.S [MGB.Q (166110)];
			this.AllowAlternatingColors = false;
			// When the setting at this key is true, the hint is formatted from a template with a
			// value taken from the bound item. If nothing is bound, the value comes from the
			// conversation passed in the item's Arguments. If neither source yields a value,
			// hintText keeps its initial empty string.
			if (A.CMC.H (this [MGB.Q (166181)]) == true) {
				if (((MV)this).IIC != null)
					hintText = ((string)string.Format (L.S [MGB.Q (166220)], ((MV)this).IIC.GetValue (MGB.Q (166257))));
				else if (ApplicationItem.Arguments.ContainsKey (MGB.Q (165370))) {
					Pelvedor.CMSListContent conversation = ApplicationItem.Arguments [MGB.Q (165370)] as Pelvedor.CMSListContent;
					if (conversation != null)
						hintText = ((string)string.Format (L.S [MGB.Q (166220)], conversation.GetValue (MGB.Q (162969))));
				}
			} else
				hintText = ((string)string.Empty);
			this.StoreLastSeen ();
			// Show send button or text field
			showSendButton = ((A.CMC.H (KWC.Z (this [MGB.Q (166278)], bool.TrueString))));
			sendButton = TIC<Button> (2131427564);
			if (showSendButton)
				sendButton.Visibility = ViewStates.Visible;
			else
				sendButton.Visibility = ViewStates.Gone;
			sendButton.Text = ((string)L.S [MGB.Q (166307)]);
			sendButton.I (ApplicationItem.LN, "");
			// One handler serves both the button click and the keyboard's Send action, and
			// OnDestroyView detaches both.
			sendButton.Click += (OnSendClicked);
			messageInput = TIC<EditText> (2131427563);
			messageInput.I (ApplicationItem.LN, "");
			messageInput.Hint = (hintText);
			messageInput.SetBorder (Color.Black, 2, 0f);
			// With the button visible, the keyboard action does not send. Without it, the Send
			// action is wired to OnSendClicked instead.
			if (showSendButton)
				messageInput.ImeOptions = ImeAction.None;
			else {
				messageInput.ImeOptions = ImeAction.Send;
				messageInput.EditorAction += (OnSendClicked);
			}
			return;
		}

		public override void OnResume()
		{
			base.OnResume ();
			// Sorting is set before the list is loaded and the timer is started, so the first bind
			// and every later poll use the time-based order.
			this.ApplySortOrder ();
			reloadRequested = true;
			this.LLC<System.Collections.Generic.List<Pelvedor.CMSListContent>> (null, true);
			this.StartRefreshTimer ();
			this.StoreLastSeen ();
		}

		public override void XCC()
		{
			base.XCC ();
			this.StartRefreshTimer ();
			this.StoreLastSeen ();
		}

		public override void KCC()
		{
			base.KCC ();
			this.StopRefreshTimer ();
		}

		internal override void ILC()
		{
			// The list is rebound and scrolled only when it has entries and OJ is null or holds
			// fewer. For example, 6 messages against 5 triggers a rebind, while 5 against 5 does
			// nothing.
			int num = ((ICollection<Pelvedor.CMSListContent>)((TE<Pelvedor.CMSListContent>)this).IIC).Count;
			if (num > 0 && (OJ == null || num > OJ.Count)) {
				base.ILC ();
				this.ScrollToBottom ();
				if (scrollPending) {
					scrollPending = true;
					NotifyNewMessage ();
				}
			}
			return;
		}

		private void ScrollToBottom()
		{
			OG.AQ (this.ScrollListToEnd);
			return;
		}

		private void OnSendClicked(object sender, EventArgs e)
		{
			// Prepare message
			string text = messageInput.Text;
			// Blank or whitespace-only input sends nothing and leaves the field unchanged.
			if (string.IsNullOrWhiteSpace (text))
				return;
			Pelvedor.CMSListContent cMSListContent = new Pelvedor.CMSListContent {
				Name = (text)
			};
			// Add message to local ListView
			Pelvedor.CMSListContent cMSListContent2 = cMSListContent;
			// The message is shown at once, with the current UTC time and both flags set true. The
			// last flag marks it as the user's own, so TALRITEC leaves it untouched.
			cMSListContent2 [MGB.Q (166316)] = ((object)text);
			cMSListContent2 [MGB.Q (166331)] = ((object)DateTimeOffset.UtcNow);
			cMSListContent2 [MGB.Q (166344)] = ((object)true);
			cMSListContent2 [MGB.Q (166363)] = ((object)true);
			// If no list is bound yet, a new one-element list is passed to WLC and then ULC,
			// rather than adding to a null collection.
			if (((TE<Pelvedor.CMSListContent>)this).IIC != null)
				((ICollection<Pelvedor.CMSListContent>)((TE<Pelvedor.CMSListContent>)this).IIC).Add (cMSListContent2);
			else {
				WLC (new List<Pelvedor.CMSListContent> (Array.Empty<Pelvedor.CMSListContent> ()) {
					cMSListContent2
				});
				ULC ();
			}
			// While isSending is true, the timer skips its reloads and TALRITEC skips own-message
			// detection, so a poll cannot replace the optimistic entry before the server has it.
			isSending = true;
			OG.XQ (this.RefreshLocalList);
			// Clear text
			messageInput.Text = (string.Empty);
			// Send to CMS
			Task task = this.SendMessageAsync (text);
			reloadRequested = true;
			return;
		}

		internal override void JLC()
		{
			// Once a message list is bound, the base load is skipped, so only the first call with
			// no list reaches it.
			if (((TE<Pelvedor.CMSListContent>)this).IIC != null)
				return;
			base.JLC ();
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme ();
			// Dividers are hidden only when the list view already exists.
			if (((OE<Pelvedor.CMSListContent, LinearLayout, TX<Pelvedor.CMSListContent>>)this).IIC != null)
				((OE<Pelvedor.CMSListContent, LinearLayout, TX<Pelvedor.CMSListContent>>)this).IIC.DividerHeight = ((int)0);
		}

		public override void OnDestroyView()
		{
			// Both handlers are detached before base.OnDestroyView, and only if the widgets are
			// still live.
			sendButton.NotDisposed (delegate(Button button) {
				button.Click -= (OnSendClicked);
			});
			messageInput.NotDisposed (delegate(EditText editText) {
				editText.EditorAction -= (OnSendClicked);
			});
			base.OnDestroyView ();
		}

		private void NotifyNewMessage()
		{
			HPQ.C (250L);
			HPQ.N ();
		}

		protected override void TALRITEC(System.Collections.Generic.IList<Pelvedor.CMSListContent> items)
		{
			// A false result at the isSending check below returns before base.TALRITEC, so the items
			// are not rebound while a send is in flight.
			IAC.Z (MGB.Q (120843), items);
			if (isSending)
				return;
			// Each item without the own-message key first gets false. DWC.Z then supplies a sender
			// id, and the callback sets the flag to whether it matches the user id, ignoring case,
			// so "ABC" against "abc" gives true. Items that already carry the key keep their
			// value.
			IEnumerator<Pelvedor.CMSListContent> enumerator = items.GetEnumerator ();
			try {
				while (enumerator.MoveNext ()) {
					Pelvedor.CMSListContent current = enumerator.Current;
					if (!current.ExtraFields.ContainsKey (MGB.Q (166363))) {
						current [MGB.Q (166363)] = ((object)false);
						DWC.Z (A.CMC.amv (current.GetValue (MGB.Q (166380))), delegate(string senderId) {
							current [MGB.Q (166363)] = ((object)string.Equals (senderId, this [MGB.Q (162928)], StringComparison.OrdinalIgnoreCase));
						});
					}
				}
			} finally {
				if (enumerator != null)
					enumerator.Dispose ();
			}
			base.TALRITEC (items);
		}

		private void ApplySortOrder()
		{
			((VE<Pelvedor.CMSListContent>)this).IIC (new WSC<Pelvedor.CMSListContent> (0, (Pelvedor.CMSListContent item) => (A.CMC.amz (item.GetValue (MGB.Q (166331))))));
		}

		private Task SendMessageAsync(string message)
		{
			// The whole send runs on a thread-pool thread. That is why isSending is written from
			// outside the UI thread.
			return Task.Run(async delegate {
				// Every early exit clears isSending, so polling resumes.
				if (string.IsNullOrEmpty (message)) {
					this.isSending = false;
					return;
				}
				Nullable<Guid> lN = this.ApplicationItem.LN;
				// Without an application item id the send is abandoned. An error object is built,
				// and nothing is sent.
				if (!lN.HasValue) {
					var error = ERC.X (MGB.Q (588251));
					this.isSending = false;
					return;
				}
				this.StoreLastSeen ();
				string userId = (this [MGB.Q (162928)]);
				if (string.IsNullOrEmpty (userId)) {
					this.isSending = false;
					return;
				}
				Guid accountId = CJC.KFC.D.AQ.ApplicationUserInstance.AccountId;
				string accountIdText = accountId.ToString ();
				DataSet dataSet = null;
				try {
					dataSet = CJC.KFC.D.SendChatMessage (CJC.MitaDex.BC.Id, null, accountIdText, userId, message);
				} catch (Exception exception) {
					var error = ERC.ZQ (exception);
				} finally {
					// The flag is cleared whether the call returned or threw, before the null
					// check. Polling can therefore resume during the one-second wait below.
					this.isSending = false;
				}
				// A null DataSet covers both a thrown exception and a null return, and both are
				// reported through BMC with a localized text.
				if (dataSet == null) {
					this.BMC (string.Empty, L.S [MGB.Q (588381)], null, null);
					return;
				}
				// The list reload is delayed by one second after a successful send.
				await Task.Delay (1000);
				// Trigger reload of chat
				if (this.kf != null)
					this.kf.RT (true);
			});
		}

		private void StoreLastSeen()
		{
			List<ApplicationItem> items = CJC.KFC.D.AQ.Items;
			// The first item whose WidgetId matches, ignoring case, is passed on, and it may be
			// null.
			ApplicationItem tZC = items.FirstOrDefault ((ApplicationItem item) => string.Equals (item.WidgetId, MGB.Q (25335), StringComparison.OrdinalIgnoreCase));
			string widgetInstanceBasedUserProperty = aeq (this [MGB.Q (162928)]);
			// Uses local time with offset, unlike the UtcNow used for message timestamps.
			CJC.KFC.D.QQ (widgetInstanceBasedUserProperty, DateTimeOffset.Now, tZC);
		}

		private void StopRefreshTimer()
		{
			bool flag = false;
			object obj = default (object);
			try {
				// Monitor.Enter with the ref flag is the expanded form of a lock on HM. The flag
				// makes sure Exit runs only if the lock was taken.
				Monitor.Enter (obj = HM, ref flag);
				if (refreshTimer != null) {
					// The timer's N is set ten seconds in the past before the reference is
					// dropped, and a later Start creates a fresh timer.
					refreshTimer.N = DateTime.Now.AddSeconds (-10.0);
					refreshTimer = null;
				}
			} finally {
				if (flag) {
					Monitor.Exit (obj);
				}
			}
			return;
		}

		private void StartRefreshTimer()
		{
			bool flag = false;
			object obj = default (object);
			try {
				Monitor.Enter (obj = HM, ref flag);
				// A timer is created only when none exists, so calling Start from both OnResume
				// and XCC leaves a single timer.
				if (refreshTimer == null)
					refreshTimer = GSC.H (5000, delegate {
						// Every 5000 ms the callback asks kf to reload, unless a send is in flight
						// or kf is null.
						if (kf != null && !isSending)
							kf.RT (true);
					});
			} finally {
				if (flag) {
					Monitor.Exit (obj);
				}
			}
			return;
		}

		internal static string aeq(string Z)
		{
			// Builds the per-user key by formatting a template with the user id. StoreLastSeen
			// uses it as the property name.
			return string.Format (MGB.Q (166401), Z);
		}

		private void ScrollListToEnd()
		{
			((OE<Pelvedor.CMSListContent, LinearLayout, TX<Pelvedor.CMSListContent>>)this).IIC.NotDestroyed (delegate(ListView listView) {
				// Selects the last row, at index Count - 1 of the adapter.
				listView.SetSelection (listView.Adapter.Count - 1);
			});
			return;
		}

		private void RefreshLocalList()
		{
			try {
				// If isSending is still true when this runs after OnSendClicked, TALRITEC returns
				// before rebinding, and ILC rebinds only if the list has grown. Any exception is
				// logged and not thrown.
				TALRITEC (((TE<Pelvedor.CMSListContent>)this).IIC);
				ILC ();
			} catch (System.Exception exception) {
				exception.Debug (null, true);
			}
			return;
		}

		protected string hintText = string.Empty;
		private bool showSendButton;
		private EditText messageInput;
		private Button sendButton;
		private bool scrollPending;
		/// <summary>
		/// Holds the running poll timer, or null when stopped, and is read and written only under
		/// the HM lock.
		/// </summary>
		private LSC refreshTimer;
		private bool reloadRequested;
		/// <summary>
		/// Written on the background send thread and read by the timer callback and TALRITEC.
		/// </summary>
		private bool isSending;
	}
}
