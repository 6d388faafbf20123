/*
 * Android fragments that each own one view of a generic type and track whether it exists.
 * PelvedorFragment<T> builds that view in OnCreateView, exposes it through the ViewPager property
 * while IsViewAvailable is true, and drops it in OnDestroyView. ViewPagerFragment stores the
 * adapter, current item, paging flag and transition effect in fields until the view exists. It
 * applies them in OnViewCreated; after that, its setters push changes straight to the view.
 * WebViewFragment keeps its URL in the Arguments bundle, writes it to saved instance state, and
 * loads either stored HTML or that URL. NoPaddingLayerDrawable is a LayerDrawable that reports no
 * padding.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Pelvedor;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Components.Fragments;
using Pelvedor.Components.Views;

namespace A {
	internal class ViewPagerFragment : PelvedorFragment<StackedViewPager>, YU {
		/// <summary>
		/// Backs UsePaging; the SmoothScroll property uses _SmoothScrollInternal instead.
		/// </summary>
		bool _SmoothScroll = true;
		int _Item;
		PagerAdapter _Adapter;
		bool _SmoothScrollInternal;
		TransitionEffect _TransitionEffect;
		public ViewPagerFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		/// <summary>
		/// ViewPager is still null here, so the Adapter and TransitionEffect setters only record
		/// values for OnViewCreated.
		/// </summary>
		public ViewPagerFragment(PagerAdapter Adapter = null, int Item = 0, bool SmoothScroll = true) {
			this.Adapter = Adapter;
			_TransitionEffect = TransitionEffect.Default;
			this._Item = Item;
			this.SmoothScroll = SmoothScroll;
		}
		public event EventHandler<EventArgs> Loaded;
		internal PagerAdapter Adapter {
			get { return _Adapter; }
			set {
				_Adapter = value;
				// Once the view exists, the setter reapplies the stored transition effect before
				// attaching the new adapter.
				if(ViewPager != null)
				{
					TransitionEffect = _TransitionEffect;
					ViewPager.Adapter = value;
				}
			}
		}
		internal StackedViewPager ViewPager => base.ViewPager;
		internal bool SmoothScroll {
			get { return _SmoothScrollInternal; }
			set { _SmoothScrollInternal = value; }
		}
		public bool UsePaging {
			// Returns false whenever the effect is None, even after UsePaging was set to true.
			get { return _SmoothScroll && TransitionEffect != TransitionEffect.None; }
			set
			{
				_SmoothScroll = value;
				// OnResume and OnShow reapply the stored value, so it is restored if the view is
				// recreated.
				AndroidExtensions.NotDestroyed(ViewPager, p => p.PagingEnabled = value);
			}
		}
		internal TransitionEffect TransitionEffect {
			get { return _TransitionEffect; }
			set
			{
				_TransitionEffect = value;
				if(ViewPager != null)
				{
					// With None, the scroll duration is set to 0 and no EAK is created.
					if(value == TransitionEffect.None)
					{
						AndroidExtensions.SetScrollDuration(ViewPager, 0);
						return;
					}
					new EAK(ViewPager, value, 1000);
				}
			}
		}
		public override void OnViewCreated(View view, Bundle savedInstanceState) {
			base.OnViewCreated(view, savedInstanceState);
			ViewPager.PagingEnabled = UsePaging;
			ViewPager.Adapter = Adapter;
			// Item 0 is never assigned; only a non-zero stored item selects a page.
			if(_Item != 0)
			{
				ViewPager.CurrentItem = _Item;
			}
			// Reassigning the field runs the setter now that ViewPager is non-null.
			TransitionEffect = _TransitionEffect;
			WG.Q<EventArgs>(Loaded, this, null);
		}
		public override void OnResume() {
			base.OnResume();
			AndroidExtensions.NotDestroyed(ViewPager, p => p.PagingEnabled = UsePaging);
		}
		public override void OnShow() {
			base.OnShow();
			AndroidExtensions.NotDestroyed(ViewPager, p => p.PagingEnabled = UsePaging);
		}
		public int CurrentItem {
			get
			{
				// Falls back to the stored _Item; for example, setting 3 before the view exists
				// returns 3, and OnViewCreated then selects page 3.
				if(ViewPager != null)
				{
					return ViewPager.CurrentItem;
				}
				return _Item;
			}
			set
			{
				_Item = value;
				if(ViewPager != null)
				{
					ViewPager.SetCurrentItem(value, SmoothScroll);
				}
			}
		}
		public void SetAdapter(PagerAdapter Adapter) {
			// The assignment is deferred through UIManager.Post rather than run inline.
			UIManager.Post(() => this.Adapter = Adapter);
		}
		protected override void XLN(bool visible) {
			AndroidExtensions.NotDisposed(AndroidExtensions.GetCurrentFragment(ViewPager), p => p.UserVisibleHint = visible);
		}
	}
	internal sealed class WebViewFragment : PelvedorFragment<DWWebView> {
		internal const string ARGS_URL = "url";
		private string _Html;
		string _PrevUrl;
		public WebViewFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public WebViewFragment() : base() { }
		internal string Url {
			get {
				// Returns null until a URL is set or Arguments is assigned.
				if(Arguments == null)
				{
					return null;
				}
				return Arguments.GetString(OJK.N(30010));
			}
			set {
				// Creates the bundle on the first set, so the value lands in the fragment's
				// Arguments.
				Arguments = Arguments ?? new Bundle();
				Arguments.PutString(OJK.N(30010), value);
			}
		}
		internal string Html {
			get { return _Html; }
			set { _Html = value; }
		}
		public override void OnViewCreated(View view, Bundle savedInstanceState) {
			base.OnViewCreated(view, savedInstanceState);
			if(savedInstanceState != null)
			{
				// Only runs when restoring; the saved string and the current Url are passed to
				// WG.ajy.
				Url = WG.ajy(savedInstanceState.GetString(OJK.N(30010)), Url);
			}
			PerformLoad();
		}
		public override void OnDestroyView() {
			// Clearing it lets a recreated view load the same URL again.
			_PrevUrl = null;
			base.OnDestroyView();
		}
		public override void OnSaveInstanceState(Bundle outState) {
			outState.PutString(OJK.N(30010), Url);
			base.OnSaveInstanceState(outState);
		}
		void PerformLoad()
		{
			// Html wins over Url; each call with Html set renders it again.
			if(_Html != null)
			{
				this.ViewPager.YIN(_Html, false);
				return;
			}
			if(Url != null)
			{
				// Skips LoadUrl when this view already loaded the same URL.
				if(_PrevUrl != Url)
				{
					_PrevUrl = Url;
					this.ViewPager.LoadUrl(Url);
				}
			}
		}
		public override void OnResume() {
			this.ViewPager.OnResume();
			base.OnResume();
		}
		public override void OnPause() {
			base.OnPause();
			this.ViewPager.OnPause();
		}
		public new DWWebView ViewPager { get{ return base.ViewPager; }}
	}
	internal class PelvedorFragment<T> : BW, IEventFragment where T : View {
		public PelvedorFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public PelvedorFragment() { }
		/// <summary>
		/// Throws on any non-empty argument list; an empty list is accepted.
		/// </summary>
		public PelvedorFragment(params object[] args) {
			if(args.Length != 0)
			{
				throw new System.Exception(OJK.N(294366));
			}
		}
		[Obsolete("Use IFragmentEvents")]
		public event EventHandler<DataEventArgs<View>> OnView;
		public T ViewPager { 
			get
			{
				// Returns null while IsViewAvailable is false, even if _V is still set.
				if(!IsViewAvailable)
				{
					return null;
				}
				return _V;
			}
			protected set
			{
				_V = value;
				// Assigning null leaves IsViewAvailable unchanged, but OnView is still raised.
				if(value != null)
				{
					AndroidExtensions.GenerateId(_V, false);
					IsViewAvailable = true;
				}
				WG.Q(OnView, this, () => new DataEventArgs<View>(_V));
			}
		}
		bool _IsViewAvailable;
		/// <summary>
		/// <see cref="ViewPager"/> is not null
		/// </summary>
		public bool IsViewAvailable
		{
			get { return _IsViewAvailable; }
			protected set { _IsViewAvailable = value; }
		}
		public override View OnCreateView(LayoutInflater inflater,ViewGroup container,Bundle savedInstanceState) {
			// A leftover view is passed to AndroidExtensions.C before a new one replaces it.
			if(_V != null)
			{
				AndroidExtensions.C(_V);
			}
			ViewPager = NDL.J<T>(typeof(T), typeof(Context), Activity);
			return _V;
		}
		public override void OnDestroyView() {
			// Cleared first, so ViewPager returns null before _V is released.
			IsViewAvailable = false;
			AndroidExtensions.C(_V);
			_V = null;
			base.OnDestroyView();
		}
		protected T _V;
	}
	internal sealed class NoPaddingLayerDrawable : LayerDrawable {
		internal NoPaddingLayerDrawable(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		internal NoPaddingLayerDrawable(Drawable[] layers) : base(layers) { }
		public override bool GetPadding(Rect padding)
		{
			// Zeroing the rect and returning false keeps layer padding out of the drawable's
			// reported padding.
			padding.Set(0, 0, 0, 0);
			return false;
		}
	}
}
