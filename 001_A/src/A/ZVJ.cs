/*
 * Lists CAU video items under an optional header and opens the PVJ detail page for a tapped item.
 * Initialize inflates the header, and ActivityDidWire adds it when WAU.J returns a model, then
 * starts the data load through LoadItems. BindData hands a one-item result to ShowSingleItem,
 * which raises OnReplaceApplicationItem with a detail context and binds the list normally if that
 * raises an exception. Details go through a single cached _detailContext that is refilled before
 * each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A cool view listing video items.
	/// </summary>
	[FLJ("Video")]
	[FLJ("InternalVideo", 0)]
	internal partial class ZVJ 
		: BaseList<CAU, LinearLayout, MVJ<CAU>>, BAJ
	{
		/// <summary>
		/// Created once, then refilled with the chosen item and the full list each time it is used.
		/// </summary>
		private XGT _detailContext;
		private VO _header;
		private TextView _textViewTitle;
		private TextView _textViewDescription;
		private TextView _textViewCounter;
		private View _footerDivider;
		/// <summary>
		/// Backing delegate for OnReplaceApplicationItem. ShowSingleItem dispatches it.
		/// </summary>
		private EventHandler<RPT> _singleItemRequested;

		/// <summary>
		/// Chains to another constructor with one layout resource id.
		/// </summary>
		public ZVJ() : this(2130903173)
		{
		}

		public ZVJ(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			
			var inf = LayoutInflater.From(((PN)this).Context);
			// Without an inflater the header fields stay null.
			if (inf == null)
				return;
			// attachToRoot is false, so the view is not attached to ER and can be added as a list
			// header later.
			_header = VO.GetInstance(inf.Inflate(2130903172, ER, false));
			_textViewTitle = _header.FindView<TextView>(2131427776);
			_textViewDescription = _header.FindView<TextView>(2131427778);
			_textViewCounter = _header.FindView<TextView>(2131427777);
			_footerDivider = _header.FindView<View>(2131427779);
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			
			//	Get the header model for this cool view
			ZAU model = WAU.J(ApplicationItem);
			if (model != null)
			{
				// The header is added only when a model exists; its views are themed either way in
				// ApplyTheme.
				ListView.AddHeaderView(_header);
				var title = _textViewTitle.abh(model.C, true);
				var description = _textViewDescription.abh(model.G, true);
				var counter = _textViewCounter.abh(string.Format(IZT.U[BWU.J(100822)], model.J, (model.J != 1 ? IZT.U[BWU.J(216948)] : IZT.U[BWU.J(86804)])), false);
			}
			
			// The load is started but not awaited, so this method returns before the data arrives.
			var items = AutoAssignDataSourceAsync<object>(new ResolveDataSource<object, CAU>(LoadItems), false).ConfigureAwait(false);
		}


		public override void OnDestroyView()
		{
			// The header is released and cleared before the base tears down the view.
			_header.Y();
			_header = null;
			base.OnDestroyView();
		}
		
		/// <summary>
		/// Occurs when the only item of the list should be shown directly.
		/// </summary>
		public event EventHandler<RPT> OnReplaceApplicationItem
		{
			add
			{
				var prior = _singleItemRequested;
				EventHandler<RPT> desired;
				do
				{
					desired = prior;
					var updated = (EventHandler<RPT>)Delegate.Combine(desired, value);
					// Lock-free add: the combined delegate is stored only if the field still holds
					// the value read. If another thread changed it, the loop retries with that
					// newer value.
					prior = Interlocked.CompareExchange(ref _singleItemRequested, updated, desired);
				} while (prior != desired);
			}
			remove
			{
				var prior = _singleItemRequested;
				EventHandler<RPT> desired;
				do
				{
					desired = prior;
					var updated = (EventHandler<RPT>)Delegate.Remove(desired, value);
					// Same compare-and-retry loop as add, using Delegate.Remove.
					prior = Interlocked.CompareExchange(ref _singleItemRequested, updated, desired);
				} while (prior != desired);
			}
		}

		internal override void BindData()
		{
			if (bjl != null)
			{
				// The single-item shortcut needs both a non-null bjl and exactly one item; any
				// other count binds the list.
				if (Data.Count == 1)
				{
					// ShowSingleItem is handed to YW.LJ rather than run inline.
					YW.LJ(ShowSingleItem);
					return;
				}
			}
			
			base.BindData();
		}
		
		private void ShowDetail(CAU item) 
		{
			StartActivity(CreateDetailContext(item));
		}
		
		private XGT CreateDetailContext(CAU item) 
		{
			if (_detailContext == null)
			{
				// Built once for the PVJ type and reused for every item.
				_detailContext = WAU.J(ApplicationItem, typeof(PVJ));
			}
			// Stores the item and a copy of Data. Every caller gets the same context object back,
			// so each call overwrites what the last one stored.
			WAU.J(_detailContext, item, Data.ToList());
			// Stores VUT under the key PVJ.IsSharingEnabled reads first.
			var maximized = THT.J(_detailContext, BWU.J(104660), VUT);
			var selected = CUJ.G(_detailContext, item);
			return _detailContext;
		}
		
		protected override void DrawCell(int position, MVJ<CAU> holder, CAU item) 
		{
			base.DrawCell(position, holder, item);
			
			var uploaded = holder.TextViewPlacedAt.abh(item.UploadDate, true);
			// Same rule as the detail page: exactly 1 view picks one label, any other count picks
			// the other.
			var views = holder.TextViewNumberOfViews.abh(string.Format(BWU.J(100822), item.GetFormattedViews(), (item.Views == 1 ? IZT.U[BWU.J(86509)] : IZT.U[BWU.J(216567)])), false);
		}
		
		protected override void ItemClick(MVJ<CAU> holder) 
		{
			base.ItemClick(holder);
			ShowDetail(holder.DataObject);
		}
		
		protected override void InternalHandleDataTaskCompleted(object sender, EventArgs e) 
		{
			base.InternalHandleDataTaskCompleted(sender, e);
			// After data arrives, the list is scrolled past the header.
			YW.LJ(ScrollToFirstItem);
		}
		
		public override void ApplyTheme()
		{
			base.ApplyTheme();
			
			_textViewTitle.SetTextColor(ApplicationItem.DP.TitleColor);
			_textViewDescription.SetTextColor(ApplicationItem.DP.BodyColor);
			_textViewCounter.SetTextColor(ApplicationItem.DP.SubTitleColor);
			_footerDivider.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(216961)]);
		}
		
		private static string GetTitle(CAU item) 
		{
			return item.Title;
		}
		
		private static string GetDuration(CAU item) 
		{
			return WAU.J(item.Duration);
		}
		
		private static string GetImageUrl(CAU item) 
		{
			return item.LargeImgUri ?? item.PreviewImageUrl;
		}
		
		private IList<CAU> LoadItems(object state) 
		{
			return WAU.J(state, ApplicationItem);
		}
		
		private void ShowList() 
		{
			base.BindData();
		}
		
		private void ShowSingleItem() 
		{
			var context = CreateDetailContext(Data[0]);
			try
			{
				// If dispatch throws, the exception is swallowed and the list is bound normally
				// instead.
				SystemExtensions.Dispatch<RPT>(_singleItemRequested, this, () => new RPT(ApplicationItem, context));
			}
			catch
			{
				ShowList();
			}
		}
		
		private void ScrollToFirstItem()
		{
			// Skips a destroyed list, and selects the first row after the header only when a
			// header exists.
			if (!ListView.IsDestroyed())
			{
				if (ListView.HeaderViewsCount > 0)
				{
					ListView.SetSelectionAfterHeaderView();
				}
			}
		}
	}
}
