/*
 * Provides list fragments that keep a data container, the grouped content loaded from it,
 * selection and pull-to-refresh callbacks, and a style. XJF constructors store the container and
 * call GL, which runs the subclass hook BE. OnShow loads data once: it calls EE when the container
 * already holds a DataObject, and otherwise calls Update(true). RS() fills ActiveData and then
 * calls EE. A static map written in OnSaveInstanceState hands the container back in OnCreate. BUF
 * shows an empty FrameLayout, builds an item from the container's ApplicationItem, attaches the
 * fragment made from it, and removes that item again in OnDestroyView.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Android.App;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Java.IO;
	using Java.Lang;
	using Android.Content;
	using Android.Provider;
	using Android.Net;
	using Object = Java.Lang.Object;
	using System.Collections;

	/// <summary>
	/// Tells the Xamarin linker to keep every member, including ones reached only through
	/// reflection or Java.
	/// </summary>
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
	internal abstract class XJF : Pelvedor.BaseFragment, Pelvedor.IApplyTheme
	{
		protected abstract void BE();
		protected abstract void EE();
		internal abstract void KE();
		IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> activeData;
		Pelvedor.Widgets.DataList.DLDataContainer dataContainer;
		Action<Pelvedor.CMSListContent> itemSelected;
		/// <summary>
		/// Static, so it is shared by every instance and is keyed by Identifier; an entry written
		/// on save is removed on the next restore.
		/// </summary>
		static Dictionary<string, Pelvedor.Widgets.DataList.DLDataContainer> savedContainers;
		Pelvedor.Style style;
		Action pullToRefreshHandler;
		Func<System.Threading.Tasks.Task> createPullToRefreshTask;
		internal abstract CG.DataListView CE { get; }
		internal XJF ()
		{
			// Every constructor except the JNI one reaches GL, so the subclass hook BE runs before
			// any subclass constructor body.
			GL ();
		}

		internal XJF(int unused, Pelvedor.Widgets.DataList.DLDataContainer container)
		{
			KTL.D(IPC.D(155769), (object)container);
			DataContainer = container;
			GL();
		}

		/// <summary>
		/// The JNI handle constructor skips GL, so BE is not run on this path.
		/// </summary>
		public XJF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal XJF(Pelvedor.Widgets.DataList.DLDataContainer container, Pelvedor.Style style) : this(0, container)
		{
			// Assigned after this(0, container) has already run GL.
			this.style = style;
		}
		
		internal XJF(Pelvedor.Widgets.DataList.DLDataContainer container) : this()
		{
			// The container field is still unset here, so a non-null container is stored and RS()
			// runs at once, loading data via GetResult and EE.
			RS(container);
		}

		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (savedInstanceState != null)
			{
				if (savedContainers != null)
				{
					if (Identifier != null)
					{
						DataContainer = ICF.D<string, Pelvedor.Widgets.DataList.DLDataContainer>(savedContainers, Identifier);
						// Removed right after reading so the static map holds the container for
						// one restore only.
						savedContainers.Remove(Identifier);
					}
				}
			}
		}

		protected IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> ActiveData
		{
			get { return activeData; } 
			set { activeData = value; }
		}

		internal virtual Pelvedor.Widgets.DataList.DLDataContainer DataContainer 
		{
			get { return dataContainer; } 
			set { dataContainer = value; } 
		}

		internal virtual Action<Pelvedor.CMSListContent> ItemSelected{
			get { return itemSelected; } 
			set { itemSelected = value; }
		}

		public override void OnSaveInstanceState(Android.OS.Bundle outState)
		{
			// The container lives in a static map keyed by Identifier rather than the bundle, so it
			// survives recreation within the same process only; a new process finds the map null
			// and the container stays unset.
			if (savedContainers == null)
			{
				savedContainers = new Dictionary<string, Pelvedor.Widgets.DataList.DLDataContainer>();
			}
			savedContainers[Identifier] = DataContainer;
			base.OnSaveInstanceState(outState);
		}

		internal virtual Action PullToRefreshHandler {
			get { return pullToRefreshHandler; } 
			set { pullToRefreshHandler = value; }
		}

		internal virtual Func<System.Threading.Tasks.Task> CreatePullToRefreshTask {
			get { return createPullToRefreshTask; } 
			set { createPullToRefreshTask = value; }
		}

		public override void OnShow()
		{
			base.OnShow();

			// Data is loaded only once: with ActiveData already set, OnShow does nothing beyond the
			// base call.
			if (ActiveData == null)
			{
				if (DataContainer != null)
				{
					// A Pelvedor.Widgets.DLDataSource that is already updating is left alone so no second load is started.
					if ((DataContainer is Pelvedor.Widgets.DLDataSource) && (DataContainer as Pelvedor.Widgets.DLDataSource).IsUpdating)
					{
						return;
					}
					// load datacontainers
					if (DataContainer.DataObject != null)
					{
						EE();
					}
					else
					{
						// Checked again before Update(true) so a load is never requested while the Pelvedor.Widgets.DLDataSource
						// is updating.
						if ((DataContainer is Pelvedor.Widgets.DLDataSource) && (DataContainer as Pelvedor.Widgets.DLDataSource).IsUpdating)
						{
							return;
						}
						DataContainer.Update(true);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads and writes go to ApplicationItem only when PE holds; otherwise IIL.C is called and
		/// the getter yields an empty string, as it does for a null stored value.
		/// </summary>
		internal string this[string key] {
			get {
				if (!PE()) {
					IIL.C(IPC.D(179809), new object[0]);
					return string.Empty;
				}
				return DataContainer.ApplicationItem[key] ?? string.Empty;
			}
			set { 
				if (PE()) {
					DataContainer.ApplicationItem [key] = value;
				} else {
					IIL.C(IPC.D(179809), new object[0]);
				}
			}
		}

		internal Pelvedor.Style VZ {
			// The first non-null of the field and ApplicationItem.Style is cached in style; when
			// both are null a new Style is built on every read and nothing is cached.
			get { return (style = style ?? (DataContainer != null && DataContainer.ApplicationItem != null? DataContainer.ApplicationItem.Style : null)) ?? new Pelvedor.Style((JAF)null); }
			set { style = value; } 
		}

		public void RS (Pelvedor.Widgets.DataList.DLDataContainer container)
		{
			KTL.D(IPC.D(155769), (object)container);
			// Passing the container already held does nothing; a different one replaces it and
			// reloads through RS().
			if (DataContainer != container) {
				DataContainer = container;
				RS ();
			}
		}

		protected virtual JWF ZE(FDL source, List<Pelvedor.CMSListContent> items)
		{
			JWF a;
			string[] names = new string[] {IPC.D(170470), IPC.D(86569), IPC.D(170479), IPC.D(84902)};
			// Takes the first field of source.Z whose name or display name matches one of the four
			// names, ignoring case; with items given, at least one item must have a non-blank
			// value for it, while null items skips that test.
			a = ((TAF<Pelvedor.CMSListContent>)source).Z.FirstOrDefault<JWF>(field => (names.Contains(field.Name.ToLower(), StringComparer.OrdinalIgnoreCase) || names.Contains((field.DisplayName ?? field.Name.ToLower()).ToLower(), StringComparer.OrdinalIgnoreCase)) && (items == null || items.Any(x => !string.IsNullOrWhiteSpace(ALL.jvq(Pelvedor.DataManager.GetValue<Pelvedor.CMSListContent>(x, field))))));
			// Fallback: the first field whose DataTypeId equals CG.LL.D, under the same item test;
			// yields null when neither search matches.
			return a ?? ((TAF<Pelvedor.CMSListContent>)source).Z.FirstOrDefault<JWF>(field
				=> field.DataTypeId == CG.LL.D && (items == null || items.Any(x => !string.IsNullOrWhiteSpace(ALL.jvq(Pelvedor.DataManager.GetValue<Pelvedor.CMSListContent>(x, field))))));
		}

		protected virtual void GL () {
			BE ();
		}

		internal void RS (IEnumerable<IGrouping<string, Pelvedor.CMSListContent>> data = null)
		{
			// A null argument falls back to the container's full result.
			ActiveData = data ?? DataContainer.GetResult();
			EE ();
		}

		internal virtual void GE () {
		}

		protected virtual bool PE () {
			return DataContainer != null && DataContainer.ApplicationItem != null;
		}
		
		public virtual void ApplyTheme()
		{
		}
	}

	internal sealed class BUF : XJF
	{
		KJF AsListFragment (PS fragment)
		{
			return fragment as KJF;
		}

		PS hostedFragment;

		JAF itemInfo;

		public BUF (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public BUF()
		{
		}
		
		internal BUF(Pelvedor.Widgets.DataList.DLDataContainer container) : base(0, container)
		{
		}


		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// Left empty here; AttachFragment later places the hosted fragment in this layout.
			return new FrameLayout (base.Activity);
		}

		public override void OnViewCreated (Android.Views.View view, Android.OS.Bundle savedInstanceState)
		{
			if (PE())
			{
				// The callback placed in Arguments lets selections in the hosted fragment reach
				// ItemSelected through OnItemSelected.
				itemInfo = DataContainer.ApplicationItem.G(DataContainer.ApplicationItem.Caption, typeof(KJF));
				itemInfo[IPC.D(182822)] = DataContainer.ApplicationItem[IPC.D(182829)];

				itemInfo.Arguments[IPC.D(182858)] = new Action<Pelvedor.CMSListContent>(OnItemSelected);
				// AttachFragment is passed to OE.C rather than called directly here.
				OE.C (new Action(AttachFragment));
			}

			base.OnViewCreated(view, savedInstanceState);
		}

        protected override void EE()
        {
            // Until AttachFragment has set a KJF as hostedFragment, EE does nothing.
            var listFragment = AsListFragment(hostedFragment);
            if (listFragment != null)
                OE.C(new Action(() => listFragment.XS()));
        }

		public override void OnDestroyView ()
		{
			// The hosted fragment is destroyed first; then itemInfo is detached from its parent's
			// children and removed from AVL.TVL.D.C's items when those exist.
			Pelvedor.AndroidExtensions.Destroy (hostedFragment, -1, -1, null);
			if (itemInfo != null) {
				if (itemInfo.Parent != null) {
					itemInfo.Parent.Children.Remove(itemInfo);
				}
				var info = AVL.TVL.D.C;
				if (info != null) {
					info.Items.Remove (itemInfo);
				}
			}
			base.OnDestroyView ();
		}

		protected override void BE ()
		{
		}

		internal override void KE ()
		{
		}

		private void OnItemSelected (Pelvedor.CMSListContent item)
		{
			ItemSelected (item);
		}

		internal override CG.DataListView CE {
			get {
				return CG.DataListView.JavaScript;
			}
		}

		private void AttachFragment () {
			// If OE.jfd does not return a PS, nothing is attached and EE stays a no-op.
			hostedFragment = OE.jfd(itemInfo) as PS;
			if (hostedFragment != null) {
				ALF.D<PS>(hostedFragment, View, -1, -1, false, null);
			}
		}
	}
}
