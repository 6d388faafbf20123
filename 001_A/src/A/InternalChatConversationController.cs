/*
 * Runs a chat conversation screen: a list of messages ordered oldest first, a text field, and a
 * send button that can be hidden so the keyboard ENTER key sends instead. Sending shows the
 * message in the list at once, then posts it on a background task. While that send runs,
 * _isSending makes HandleResult return early and makes the refresh timer skip its update. A
 * repeating timer is started on resume and show and stopped on hide, and it calls bjl.Update.
 * UpdateChatReminder writes the current time under a key built from the conversation id.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Graphics;
using Android.Views.InputMethods;

using Pelvedor;

#endregion

namespace A
{
	/// <summary>
	/// Internal chat conversation controller.
	/// </summary>
	[Widget ("InternalChatConversation", 0, "Conversation controller")]
	internal sealed class InternalChatConversationController : TemplateBaseList<CMSListContent>
	{
		#region Private fields

		private bool _showSendButton;
		private EditText _messageEditText;
		private Button _sendButton;
		private bool _newMessageSignaled;
		private Pelvedor.PulseTimer _refreshTimer;
		private bool _isResumed;
		/// <summary>
		/// Set by OnSendMessage and cleared by SendMessageAsync when it stops early or when the
		/// send call finishes, whether it succeeds or throws.
		/// </summary>
		private bool _isSending;
		protected string messageHint = string.Empty;

		#endregion

		// Constructors
		public InternalChatConversationController () : base (Resource.Layout.facebookcomments) { }
		public InternalChatConversationController (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		#region Public Methods

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			this [OJK.N (33089)] = false.ToString ();
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			ListView.TranscriptMode = TranscriptMode.Normal;

			// Falls back to the template in a resource file when the setting is empty.
			base.Template = BasicExtensions.OrWhenNullOrEmpty (this [OJK.N (17417)], FileManager.ReadResourceAsString (OJK.N (235058)));

			EmptyText = L.S [OJK.N (235161)];

			AllowAlternatingColors = false;

			// The hint names the other party only when this setting is on: first from the active
			// item, otherwise from a CMSListContent passed in the arguments; if neither exists,
			// the hint stays empty.
			if (global::MitaDex.Global.DBBool (this [OJK.N (235232)]))
			{
				if (ActiveCMSListContentItem != null)
				{
					messageHint = string.Format (L.S [OJK.N (235271)], ActiveCMSListContentItem.GetValue (OJK.N (235308)));
				}
				else if (ApplicationItem.Arguments.ContainsKey (OJK.N (186006)))
				{
					CMSListContent dataSource = ApplicationItem.Arguments [OJK.N (186006)] as CMSListContent;
					if (dataSource != null)
					{
						messageHint = string.Format (L.S [OJK.N (235271)], dataSource.GetValue (OJK.N (234637)));
					}
				}
			}
			else
			{
				messageHint = string.Empty;
			}

			UpdateChatReminder ();

			// An empty setting counts as true, so the send button is shown by default.
			_showSendButton = global::MitaDex.Global.DBBool (BasicExtensions.OrWhenNullOrEmpty (this [OJK.N (235329)], true.ToString ()));

			_sendButton = this.FindView<Button> (Resource.Id.sendButton_7f0c00fe);
			if (_showSendButton)
			{
				_sendButton.Visibility = ViewStates.Visible;
			}
			else
			{
				_sendButton.Visibility = ViewStates.Gone;
			}

			_sendButton.Text = L.S [OJK.N (235358)];

			// Set text style.
			AndroidExtensions.T (_sendButton, ApplicationItem.OT, "");

			_sendButton.Click += OnSendMessage;

			_messageEditText = this.FindView<EditText> (Resource.Id.AddItemField);

			AndroidExtensions.T (_messageEditText, ApplicationItem.OT, "");

			_messageEditText.Hint = messageHint;

			AndroidExtensions.SetBorder (_messageEditText, Color.Black, 2, 0f);

			if (_showSendButton)
			{
				// The ENTER key does not send, so the text can be multiline.
				_messageEditText.ImeOptions = ImeAction.None;
				return;
			}

			// Change keyboard ENTER key to SEND
			_messageEditText.ImeOptions = ImeAction.Send;

			// Register callback for user pressing the ENTER key.
			_messageEditText.EditorAction += OnSendMessage;
		}

		public override void OnResume ()
		{
			base.OnResume ();

			// The ascending timestamp sort is added before the data source is assigned, so loaded
			// messages arrive in time order.
			ApplySorting ();

			_isResumed = true;

			AutoAssignDataSourceAsync<List<CMSListContent>> (null, true);

			StartRefreshTimer ();

			UpdateChatReminder ();
		}

		public override void OnShow()
		{
			base.OnShow();

			StartRefreshTimer ();
			UpdateChatReminder ();
		}

		public override void OnHide()
		{
			base.OnHide();

			StopRefreshTimer ();
		}

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();

			ListView listView = ListView;
			if (listView != null)
			{
				// Removes the separators between message rows.
				listView.DividerHeight = 0;
			}
		}

		#endregion

		#region Overriden Methods

		internal override void BindData ()
		{
			int count = Data.Count;
			if (count > 0)
			{
				// Rebinds only on the first bind or when the data has grown. For example, with 4
				// adapter rows and 5 data items it rebinds and scrolls; with equal counts it does
				// nothing, so a timer refresh with no new message redraws nothing.
				if (objectAdapter == null || count > objectAdapter.Count)
				{
					base.BindData ();
					ScrollToBottom ();

					if (_newMessageSignaled)
					{
						_newMessageSignaled = true;
						SignalNewMessage ();
					}
				}
			}
		}

		internal override void ShowBusyView ()
		{
			// Only the first load shows the busy view, so later refreshes do not cover messages
			// already on screen.
			if (Data != null)
				return;

			base.ShowBusyView ();
		}

		/// <summary>
		/// Raises the destroy view event.
		/// </summary>
		public override void OnDestroyView ()
		{
			// Un-register callback for clicking the send button.
			AndroidExtensions.NotDisposed (_sendButton, UnregisterSendButton);

			// Un-register callback for user pressing the ENTER key.
			AndroidExtensions.NotDisposed (_messageEditText, UnregisterEditorAction);

			base.OnDestroyView ();
		}

		protected override void HandleResult (IList<CMSListContent> items)
		{
			Guard.NotNull (OJK.N (42820), items);

			// Don't do this to the items being sent...
			if (_isSending)
				return;

			// Each item gets the flag only once: false first, then true when its user field
			// matches this controller's setting, ignoring case. For example, "AB12" matches
			// "ab12". The same setting is the conversation id in SendMessageAsync.
			foreach (CMSListContent item in items)
			{
				// Do this only the first time...
				if (!item.ExtraFields.ContainsKey (OJK.N (235399)))
				{
					item [OJK.N (235399)] = false;
					GlobalExtensions.IfNotNullEmpty (global::MitaDex.Global.DBString (item.GetValue (OJK.N (235416))), userId => item [OJK.N (235399)] = string.Equals (userId, this [OJK.N (234596)], StringComparison.OrdinalIgnoreCase));
				}
			}

			base.HandleResult(items);
		}

		#endregion

		#region Private Methods

		private void ScrollToBottom ()
		{
			// Scrolling is posted through UIManager rather than run inline.
			UIManager.Post (ScrollListToBottom);
		}

		private void OnSendMessage (object sender, EventArgs e)
		{
			string text = _messageEditText.Text;
			// Empty or whitespace-only text sends nothing and leaves the field unchanged.
			if (string.IsNullOrWhiteSpace (text))
				return;

			CMSListContent message = new CMSListContent { Name = text };
			message [OJK.N (219131)] = text;
			message [OJK.N (235367)] = DateTimeOffset.UtcNow;
			message [OJK.N (235380)] = true;
			// The message carries the flag before it is added, because HandleResult skips items
			// while _isSending is true.
			message [OJK.N (235399)] = true;

			// With no data yet, the message becomes the whole data source, and DataTaskCompleted
			// is called as for a finished load.
			if (Data != null)
			{
				Data.Add (message);
			}
			else
			{
				SetDataSource (new List<CMSListContent> { message });
				DataTaskCompleted ();
			}

			// Set before RefreshItems is queued, so its HandleResult call returns early. BindData
			// then sees one more item than the adapter holds, so it rebinds and scrolls down.
			_isSending = true;

			UIManager.Execute (RefreshItems);

			_messageEditText.Text = string.Empty;

			// Not awaited: the send runs on a background task while this handler returns.
			SendMessageAsync (text);

			_isResumed = true;
		}

		private void ApplySorting ()
		{
			// Oldest first puts the newest message at the bottom, where ScrollToBottom moves the
			// list.
			AddSortExpression (new SortExpression<CMSListContent> (Pelvedor.SortDirection.Ascending, item => global::MitaDex.Global.DBDateTimeOffset (item.GetValue (OJK.N (235367)))));
		}

		private Task SendMessageAsync (string message)
		{
			return Task.Run (async () =>
				{
					if (string.IsNullOrEmpty (message))
					{
						_isSending = false;

						return;
					}

					// Without a server id for the app, the message is not sent, and _isSending is
					// cleared so refreshes resume.
					Guid? applicationId = ApplicationItem.ServerId;
					if (!applicationId.HasValue)
					{
						// No app selected.
						YK.U (OJK.N (598141));

						_isSending = false;

						return;
					}

					UpdateChatReminder ();

					string conversationId = this [OJK.N (234596)];
					if (string.IsNullOrEmpty (conversationId))
					{
						_isSending = false;
						return;
					}

					// Send it...
					Guid userId = AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId;
					string userName = userId.ToString ();

					DataSet dsChatReturned = null;

					try
					{
						Pelvedor.IPelvedorUsageService service = AppData.Services.IPelvedorUsageService;
						Guid? locationId = null;

						// The account id in string form is passed as the user name, and the
						// location is always null here.
						dsChatReturned = service.SendChatMessage (UBL.MitaDex.QN.Id, locationId, userName, conversationId, message);
					}
					catch (Exception ex)
					{
						YK.H (ex);
					}
					finally
					{
						_isSending = false;
					}

					// A null result covers both a thrown exception, which is logged above, and a
					// call that returns nothing.
					if (dsChatReturned == null)
					{
						// Notify about the failure.
						ShowMessage (string.Empty, L.S [OJK.N (598271)], null, null);
						return;
					}

					await Task.Delay (1000);

					// Refresh - remote operations will take processing time on the server.
					if (bjl != null)
						bjl.Update (true);
				});
		}

		private void UpdateChatReminder ()
		{
			List<Pelvedor.ApplicationItem> widgets = AppData.Services.IApplicationService.CurrentApplication.Items;
			Pelvedor.ApplicationItem chatMessages = widgets.FirstOrDefault (widget => string.Equals (widget.WidgetId, OJK.N (518088), StringComparison.OrdinalIgnoreCase));

			string reminderId = GetChatReminderId (this [OJK.N (234596)]);

			// Saves the current local time under the reminder key for this conversation, together
			// with the first app item whose WidgetId matches, ignoring case.
			AppData.Services.IApplicationSettingsService.SaveValue (reminderId, DateTimeOffset.Now, chatMessages);
		}

		private void StopRefreshTimer ()
		{
			// The same lock guards start and stop, so the timer field is never created and cleared
			// at the same time.
			lock (cleanupLock)
			{
				if (_refreshTimer != null)
				{
					// StopAt is set ten seconds in the past so its stop time has already passed.
					// The field is cleared so the next StartRefreshTimer creates a new timer.
					_refreshTimer.StopAt = DateTime.Now.AddSeconds (-10d);

					_refreshTimer = null;
				}
			}
		}

		private void StartRefreshTimer ()
		{
			lock (cleanupLock)
			{
				// Resume followed by show calls this twice; the null check keeps it to one
				// five-second timer.
				if (_refreshTimer == null)
				{
					_refreshTimer = Pelvedor.PulseTimerManager.CreateRepeatingTimer (5000, OnRefreshTimer);
				}
			}
		}

		private void SignalNewMessage ()
		{
			Utils.Vibrate (250L);
			Utils.PlayNotificationSound ();
		}

		private void ScrollListToBottom ()
		{
			ListView listView = ListView;

			// Selects the last row: with 12 rows, index 11. This runs only if the list view has
			// not been destroyed.
			AndroidExtensions.NotDestroyed (listView, list => list.SetSelection (list.Adapter.Count - 1));
		}

		private void RefreshItems ()
		{
			try
			{
				// HandleResult runs before BindData so new items have their flag before rows are
				// bound.
				HandleResult (Data);
				BindData ();
			}
			catch (Exception ex)
			{
				AndroidExtensions.Debug (ex, null, true, false);
			}
		}

		private void UnregisterSendButton (Button button)
		{
			button.Click -= OnSendMessage;
		}

		private void UnregisterEditorAction (EditText editText)
		{
			editText.EditorAction -= OnSendMessage;
		}

		private void OnRefreshTimer ()
		{
			if (bjl != null)
			{
				if (!_isSending)
				{
					bjl.Update (true);
				}
			}
		}

		#endregion

		#region Internal static methods

		internal static string GetChatReminderId (string conversationId)
		{
			// This key is the one UpdateChatReminder writes the time under, so other code can
			// rebuild it from the conversation id alone.
			return string.Format (OJK.N (235437), conversationId);
		}

		#endregion
	}
}
