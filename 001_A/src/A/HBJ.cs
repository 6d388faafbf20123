/*
 * Holds two separate classes. PushMessageFragment builds a form with a titled message box, a
 * character counter, a second label and a date field, and puts a send action in the action bar
 * only while the fragment is shown. Sending resolves services on the calling thread, calls the
 * network service on a thread-pool thread and shows a dialog for each outcome of the returned
 * table, including a retry. ItemGridBuilder inflates a cell per XGT and arranges the cells into
 * rows of equal-weight columns. It keeps each cell holder in creation order so that Select can
 * move the highlight and Dispose can release them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using PreserveAttribute = Android.Runtime.PreserveAttribute;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;
using MitaDex;
namespace A
{
	[Preserve(AllMembers=true)]
	internal sealed class PushMessageFragment : PN
	{
		private SB titleTextView;
		private AE editText;
		/// <summary>
		/// Created in OnWidgetStart; OnShow adds it to AMActionBar and OnHide removes it, so the
		/// send action is present only while the fragment is visible.
		/// </summary>
		private SM actionBar;
		private View actionBarView;
		private IR editText2;
		public PushMessageFragment() : base(2130903095, 2131427447)
		{
		}
		public PushMessageFragment(nint a, JniHandleOwnership b) : base(a, b)
		{
		}
		/// <summary>
		/// The action is added here only if the fragment is already shown, and otherwise on the
		/// next OnShow. titleTextView must exist before any text-change handler runs, because the
		/// counter writes into it.
		/// </summary>
		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			actionBar = new SM(OnBtnSendClick, 17301584);
			if (IsShown)
			{
				actionBarView = AndroidExtensions.N(AMActionBar.AddAction(actionBar, true, GravityFlags.CenterVertical), AndroidExtensions.Ios(28), AndroidExtensions.Ios(28));
			}
			var margin = AndroidExtensions.Ios(10);
			var mainLayout = new LinearLayout(((PN)this).Context) 
			{
				Orientation = Android.Widget.Orientation.Vertical,
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			};
			AndroidExtensions.N<LinearLayout>(mainLayout, AndroidExtensions.Ios(10));
			titleTextView = new SB(((PN)this).Context);
			titleTextView.VNT = IZT.U[BWU.J(166740)];
			titleTextView.SetTextColor(ApplicationItem.DP.TitleColor);
			var titleParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// The side and top margins go through AndroidExtensions.Ios, while the bottom value 5
			// is passed unconverted.
			titleParams.SetMargins(margin, AndroidExtensions.Ios(20), margin, 5);
			titleTextView.LayoutParameters = titleParams;
			mainLayout.AddView(titleTextView);
			editText = new AE(((PN)this).Context, ApplicationItem.DP);
			// The counter shows the current length next to this value, e.g. a 12-character message
			// shows 12 and 140.
			editText.aa_ = 140;
			editText.SetBackgroundColor(Color.White);
			var textParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, QAJ.D(100));
			textParams.SetMargins(margin, 2, margin, 10);
			editText.LayoutParameters = textParams;
			mainLayout.AddView(editText);
			var addTxt = new SB(((PN)this).Context);
			addTxt.VNT = IZT.U[BWU.J(198144)];
			addTxt.SetTextColor(ApplicationItem.DP.TitleColor);
			var addParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			addParams.SetMargins(margin, margin, margin, 5);
			addTxt.LayoutParameters = addParams;
			mainLayout.AddView(addTxt);
			editText2 = new IR(((PN)this).Context, ApplicationItem.DP);
			editText2.Hint = IZT.U[BWU.J(198237)];
			var editParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			editParams.SetMargins(margin, 2, margin, 3);
			editText2.LayoutParameters = editParams;
			// Not focusable, so typing never lands in this field; its chosen value is read back
			// through YKT when sending.
			editText2.Focusable = false;
			mainLayout.AddView(editText2);
			SKT(mainLayout);
		}
		public override void OnShow()
		{
			base.OnShow();
			if(actionBar != null)
			{
				actionBarView = AndroidExtensions.N(AMActionBar.AddAction(actionBar, true, GravityFlags.CenterVertical), AndroidExtensions.Ios(28), AndroidExtensions.Ios(28));
			}
		}
		public override void OnHide()
		{
			base.OnHide();
			if(actionBar != null)
			{
				var iconId = AMActionBar.RemoveAction(actionBar);
			}
		}
		/// <summary>
		/// The handler is attached here and detached in OnPause, so each resume adds exactly one
		/// subscription; attaching without the matching detach would update the counter once per
		/// earlier resume.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			if (editText != null)
			{
				editText.TextChanged += OnEditTextTextChanged;
			}
		}
		public override void OnPause()
		{
			base.OnPause();
			if (editText != null)
			{
				editText.TextChanged -= OnEditTextTextChanged;
			}
		}
		void OnEditTextTextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			OnEditTextTextChanged(e.Text.ToString());
		}
		/// <summary>
		/// The label is rebuilt as the base title plus the formatted length and aa_, e.g. "hello"
		/// gives 5 and 140. The update is handed to YW.LJ as a lambda.
		/// </summary>
		private void OnEditTextTextChanged(string text)
		{
			YW.LJ(() => titleTextView.VNT = IZT.U[BWU.J(166740)] + string.Format(BWU.J(591362), text.Length, editText.aa_));
		}
		private void OnBtnSendClick()
		{
			// An empty or whitespace-only message sends nothing and shows no dialog.
			if (string.IsNullOrWhiteSpace(editText.Text))
			{
				return;
			}
			var date = editText2.YKT;
			DateTimeOffset? date2;
			// No date picked leaves MinValue; the message is then sent for now, or three minutes
			// earlier when IsDevelopment or IsTest is set.
			if (date == DateTime.MinValue)
			{
				date2 = new Nullable<DateTimeOffset>(Pelvedor.Environment.IsDevelopment || Pelvedor.Environment.IsTest ? DateTimeOffset.Now.AddMinutes(-3) : DateTimeOffset.Now);
			}
			else
			{
				date2 = date;
			}
			this.SendMessage(editText.Text, date2);
		}
		/// <summary>
		/// Resets the date field through VKT, re-enables both inputs, empties the message and
		/// refreshes the counter to length 0.
		/// </summary>
		private void ClearMessage()
		{
			YW.LJ(() => 
				{
					editText2.VKT();
					editText2.Enabled = true;
					editText.Text = string.Empty;
					editText.Enabled = true;
					OnEditTextTextChanged(string.Empty);
				});
		}
		private void Disable()
		{
			editText2.Enabled = false;
			editText.Enabled = false;
		}
		/// <summary>
		/// Turns a fraction into a whole percent, e.g. 0.35 becomes 35 and 0.95 becomes 95.
		/// </summary>
		private void ActionProgress(float progress)
		{
			base.YKT((int)(progress * 100));
		}
		private void ReturnToItem()
		{
			YW.LJ(ApplicationItem);
		}
		/// <summary>
		/// Guid.Empty here selects the SendPushMessage overload that takes no target id.
		/// </summary>
		public Guid TargetId
		{
			get
			{
				return Global.DBGuid(this[BWU.J(183828)]);
			}
		}
		public string AuthorIdentifier
		{
			get
			{
				return Global.DBString(this[BWU.J(183841)]);
			}
		}
		/// <summary>
		/// The three services are resolved before the work is queued. Everything inside the lambda
		/// runs on a thread-pool thread, including the dialog calls and the retry, which calls this
		/// method again with the same text and date.
		/// </summary>
		private void SendMessage(string text, DateTimeOffset? enableDate)
		{
			LST.J(BWU.J(91338), text);
			var dialogService = Pelvedor.IoC.ServiceLocator.Default.Resolve<HWJ>();
			var networkService = Pelvedor.IoC.ServiceLocator.Default.Resolve<BLJ>();
			var sessionService = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
			ThreadPool.QueueUserWorkItem(x =>
				{
					try
					{
						ActionProgress(0.35f);
						var updates = TargetId == Guid.Empty ?
							networkService.SendPushMessage(sessionService.SJ.Id, text, enableDate) :
							networkService.SendPushMessage(sessionService.SJ.Id, TargetId, text, enableDate);
						if (updates != null)
						{
							if (updates.Tables.Contains(BWU.J(182569)))
							{
								ActionProgress(0.95f);
								// Reading Rows[0] requires the result table to hold at least one
								// row; its state column decides the outcome.
								var response = updates.Tables[BWU.J(182569)].Rows[0];
								var state = Global.DBInt(response[BWU.J(182750)]);
								
								// State 0 shows a one-button dialog whose callback runs
								// SendMessageSuccess. Any other state shows the error title, with
								// specific messages for 2 and 3 and the generic message otherwise.
								if (state == 0)
								{
									dialogService.X(IZT.U[""], IZT.U[BWU.J(312974)], new [] { IZT.U[BWU.J(105376)] }, x2 => SendMessageSuccess(), false);
								}
								else 
								{
									var title = IZT.U[BWU.J(312840)];
									var message = IZT.U[""];
									if (state == 2)
									{
										message = IZT.U[BWU.J(591383)];
									}
									else if (state == 3)
									{
										message = IZT.U[BWU.J(591498)];
									}
									ActionProgress(0f);
									dialogService.X(title, message, new [] { IZT.U[BWU.J(105376)] }, null, false);
								}
								// Runs after either branch once the result table was found.
								ActionProgress(1f);
							}
							else
							{
								// When the result table is missing, the second button (index 1)
								// retries; the first button only closes the dialog.
								ActionProgress(0f);
								dialogService.X(IZT.U[BWU.J(312840)], IZT.U[""], new [] { IZT.U[BWU.J(105376)], IZT.U[BWU.J(591609)] }, x2 => 
									{
										if (x2 == 1)
										{
											SendMessage(text, enableDate);
										}
									}, false);
							}
						}
						else
						{
							// The same retry dialog is used when no result set came back at all.
							ActionProgress(0f);
							dialogService.X(IZT.U[BWU.J(312840)], IZT.U[""], new [] { IZT.U[BWU.J(105376)], IZT.U[BWU.J(591609)] }, x2 => 
								{
									if (x2 == 1)
									{
										SendMessage(text, enableDate);
									}
								}, false);
						}
					}
					catch (Exception ex)
					{
						// An exception is passed to PET.V, with no dialog, and progress stays at
						// its last value.
						var value = PET.V(ex);
					}
				});
		}
		/// <summary>
		/// Progress is reset and the form cleared on every success. Returning to the item
		/// additionally depends on the item's arguments.
		/// </summary>
		private void SendMessageSuccess()
		{
			ActionProgress(0f);
			ClearMessage();
			// Returning to the item happens only when the argument exists and Global.DBBool reads it as
			// true.
			if (ApplicationItem.Arguments.ContainsKey(BWU.J(183858)))
			{
				if (Global.DBBool(ApplicationItem.Arguments[BWU.J(183858)]))
				{
					ReturnToItem();
				}
			}
		}
	}
	/// <summary>
	/// Each QBJ is created for a non-null item only, so positions in mHolders count just the filled
	/// cells, in the order they were built.
	/// </summary>
	internal sealed class ItemGridBuilder : System.IDisposable
	{
		private LayoutInflater layoutInflater;
		private VST internalStyle;
		private System.GenericWeakReference<Context> mContext;
		private List<QBJ> mHolders = new List<QBJ>();
		/// <summary>
		/// -1 means no cell has been selected yet, so the first Select has nothing to deselect.
		/// </summary>
		private int mPreviousPosition = -1;
		private Style style;
		private Color ColorInherit;
		private bool disposed;
		public ItemGridBuilder(Context context, Style style, VST internalStyle)
		{
			mHolders = new List<QBJ>();
			mPreviousPosition = -1;
			LST.G(style);
			this.style = style;
			ColorInherit = style.H(BWU.J(120754), style.H(BWU.J(82813), DCJ.T(style.TitleColor, 0.35f)));
			this.mContext = new System.GenericWeakReference<Context>(context);
			this.internalStyle = internalStyle;
			this.layoutInflater = (LayoutInflater)context.GetSystemService(BWU.J(107484));
		}
		/// <summary>
		/// Inflates the cell layout for parent without attaching it. A null item yields an empty
		/// cell and adds no holder.
		/// </summary>
		public VO Wrap(ViewGroup parent, XGT valvonix)
		{
			var holder = VO.GetInstance(layoutInflater.Inflate(2130903130, parent, false));
			if (valvonix != null)
			{
				var mHolder = new QBJ(mContext.TypedTarget, style, internalStyle, holder, true);
				mHolders.Add(mHolder);
				mHolder.GJ(valvonix, ColorInherit);
			}
			return holder;
		}
		/// <summary>
		/// Calls TJ on the previous holder and JJ on the new one; selecting the current position
		/// again does nothing. position must be a valid index into mHolders.
		/// </summary>
		public void Select(int position)
		{
			if (position != mPreviousPosition)
			{
				if (mPreviousPosition >= 0)
				{
					mHolders[mPreviousPosition].TJ();
				}
				mHolders[position].JJ();
				mPreviousPosition = position;
			}
		}
		/// <summary>
		/// With highlightSelected, ColorInherit is recomputed and the title gets a two-entry colour
		/// set: selectedColor for the selected state and TitleColor for state 0.
		/// </summary>
		public VO Wrap(XGT valvonix, bool highlightSelected = false, bool update = true)
		{
			var holder = VO.GetInstance(layoutInflater.Inflate(2130903130, (ViewGroup)null, false));
			holder.SetBackgroundColor(style.H[BWU.J(92210)]);
			if (valvonix != null)
			{
				if (highlightSelected)
				{
					var baseColor = style.H(BWU.J(82813), DCJ.T(style.TitleColor, 0.35f));
					ColorInherit = style.H(BWU.J(120754), baseColor);
				}
				var mHolder = new QBJ(mContext.TypedTarget, style, internalStyle, holder, update);
				mHolders.Add(mHolder);
				mHolder.GJ(valvonix, ColorInherit);
				mHolder.GJ();
				if (highlightSelected)
				{
					var selectedColor = style.H(BWU.J(82813), DCJ.T(style.TitleColor, 0.35f));
					var colorStates = new List<KeyValuePair<int, int>>();
					colorStates.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int) selectedColor));
					colorStates.Add(new KeyValuePair<int, int>(0, (int) style.TitleColor));
					mHolder.GJ.SetTextColor(DCJ.T(colorStates.ToArray()));
				}
			}
			return holder;
		}
		/// <summary>
		/// Builds one row from the first columns entries of items, each cell with weight 1 against
		/// WeightSum columns, so the cells share the width equally. Positions past the end of items
		/// get empty cells to keep the columns aligned, e.g. 3 columns and 2 items give 2 filled
		/// cells and 1 empty one. With columns of 1 or less, a single cell is returned for the
		/// first item, or an empty cell if there is none.
		/// </summary>
		private View Wrap(ViewGroup parent, IEnumerable<XGT> items, int columns)
		{
			if (columns <= 1)
			{
				return this.Wrap(parent, items.FirstOrDefault());
			}
			var linearLayout = new LinearLayout(mContext.TypedTarget);
			linearLayout.SetClipChildren(false);
			linearLayout.WeightSum = (float)columns;
			linearLayout.Orientation = Android.Widget.Orientation.Horizontal;
			for (var i = 0; i < columns; i++)
			{
				XGT valvonix = null;
				if (i < items.Count())
				{
					valvonix = items.ElementAt(i);
				}
				// Cells wrap their content when QJ is set and otherwise fill the row height.
				var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, internalStyle.QJ ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent, 1f);
				var v = AndroidExtensions.RemoveFromParent<VO>(this.Wrap(linearLayout, valvonix));
				if (!AndroidExtensions.abd(v))
				{
					AndroidExtensions.NotDestroyed(linearLayout, li =>
						{
							li.AddView(v, lp);
						});
				}
			}
			return linearLayout;
		}
		/// <summary>
		/// Returns null when internalStyle is null or AndroidExtensions.H reports true for the
		/// context. With MJ 0 or less there is 1 column and (count-1)/1+1 rows, e.g. 7 items give 7
		/// rows and no items give 0. With MJ 3 and 5 items, row 0 gets items 0-2, row 1 gets 3-4
		/// and row 2 finds nothing.
		/// </summary>
		internal LinearLayout Wrap(List<XGT> items, bool assignSpacing = false)
		{
			if (internalStyle == null || AndroidExtensions.H(mContext.TypedTarget))
			{
				return null;
			}
			var columns = Math.Max(1, (int)internalStyle.MJ);
			var rowsCount = internalStyle.MJ;
			if (rowsCount <= 0)
			{
				rowsCount = (items.Count - 1) / columns + 1;
			}
			var rowHeight = internalStyle.O;
			var root = new LinearLayout(mContext.TypedTarget);
			root.SetClipChildren(false);
			root.Orientation = Android.Widget.Orientation.Vertical;
			// Without QJ and without a fixed row height, root fills its parent and each row takes
			// weight 1 of rowsCount.
			if (!internalStyle.QJ && rowHeight == 0)
			{
				root.WeightSum = rowsCount;
				root.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			}
			else
			{
				root.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			}
			var rowWasEmpty = true;
			for (var i = 0; i < rowsCount; i++)
			{
				var rowItems = items.Skip(i * columns);
				if (rowItems.Count() > 0)
				{
		            var header = Wrap(root, rowItems, columns);
		            if (internalStyle.QJ)
		            {
		            	header.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		            }
		            else if (rowHeight == 0)
		            {
		            	header.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1f);
		            }
		            else
		            {
		            	header.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, rowHeight);
		            }
		            var realChild = AndroidExtensions.RemoveFromParent<View>(header);
		            if (!AndroidExtensions.abd(realChild))
		            {
		            	AndroidExtensions.NotDestroyed(root, l => l.AddView(realChild));
		            }
				}
				else
				{
					// Despite its name, rowWasEmpty becomes false as soon as any row has no items,
					// and the gravity check below tests for that.
					rowWasEmpty = false;
				}
			}
			var gravity = QAJ.D(internalStyle.I, GravityFlags.CenterHorizontal | GravityFlags.CenterVertical);
			if (!rowWasEmpty)
			{
				if (assignSpacing && (((int)gravity & (int)GravityFlags.CenterVertical) != 0))
				{
					// The XOR clears the CenterVertical bits from gravity and Top is then OR'd in,
					// but only when assignSpacing was requested.
					gravity = (gravity ^ GravityFlags.CenterVertical) | GravityFlags.Top;
				}
			}
			root.SetGravity(gravity);
			return root;
		}
		/// <summary>
		/// Runs its cleanup once, and only when disposing is true. It disposes every holder and
		/// clears the context reference before dropping it, so later calls find nothing to release.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!disposed)
				{
					disposed = true;
					if (mHolders != null)
					{
						mHolders.ForEach(holder => holder.Dispose());
						mHolders = null;
					}
					if (mContext != null)
					{
						mContext.Target = null;
						mContext = null;
					}
					this.layoutInflater = null;
					internalStyle = null;
				}
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
		}
		~ItemGridBuilder()
		{
			this.Dispose(false);
			GC.SuppressFinalize(this);
		}
	}
}
