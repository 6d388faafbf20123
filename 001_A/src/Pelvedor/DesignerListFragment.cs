/*
 * A list fragment that inflates a layout with a ListView and binds it to an ObjectAdapter through
 * two callbacks. The create callback wraps a row in a BaseView and builds a TViewHolder for it by
 * reflection, storing the holder in the view's Tag. The draw callback reads that Tag, stores the
 * item in the holder and calls DrawCell, which fills the title, subtitle and image from the
 * optional delegates. Taps and long presses find the holder in the same way and pass it to virtual
 * hooks. UpdateList swaps the adapter's elements and signals that the data changed.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace Pelvedor
{
    internal class DesignerListFragment<TViewHolder, TObject> : BaseFragment where TViewHolder : Java.Lang.Object, IViewHolder<TObject>
    {
        public DesignerListFragment()
        {
            // Both constructors create the list, so InternalCreateCell can always add to it.
            viewholders = new List<TViewHolder>();
        }

        /// <summary>
        /// Used by the Android runtime to rebuild the managed wrapper; viewholders is created here
        /// too so InternalCreateCell can add to it.
        /// </summary>
        public DesignerListFragment(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {
            viewholders = new List<TViewHolder>();
        }

        /// <summary>
        /// Grows by one holder for each cell InternalCreateCell builds.
        /// </summary>
        private List<TViewHolder> viewholders;

        private ObjectAdapter<TObject> objectAdapter;
        private global::Android.Widget.ListView dataView;

        // Provide high level settings about the fragment, not an actual
        // cell within this fragment!
        public Func<TObject, string> GetTitle { get; set; }

        public Func<TObject, string> GetSubtitle { get; set; }

        public Func<TObject, string> GetImage { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.designer_list_fragment, container, false);

            // Set up the data view
            dataView = view.FindViewById<global::Android.Widget.ListView>(Resource.Id.dataView);
            // These handlers are removed again in OnDestroyView.
            dataView.ItemClick += InternalItemClick;
            dataView.ItemLongClick += InternalItemLongClick;
            // Starts with null elements; rows appear once UpdateList supplies them.
            objectAdapter = new ObjectAdapter<TObject> (this.Activity, Resource.Layout.dw_list_item, null, InternalDrawCell, InternalCreateCell);
            dataView.Adapter = objectAdapter;

            return view;
        }

        public override void OnDestroyView()
        {
            if (!dataView.IsDisposed ()) {
                dataView.ItemClick -= InternalItemClick;
                dataView.ItemLongClick -= InternalItemLongClick;
            }
            base.OnDestroyView ();
        }

        /// <summary>
        /// The ref lets the wrapper replace the adapter's view, so the BaseView carrying the holder
        /// Tag is the one shown.
        /// </summary>
        void InternalCreateCell (ref View instance)
        {
            var webView = instance as BaseView;
            if (webView == null)
                instance = webView  = BaseView.GetInstance(instance);

            var view = webView;
            // A constructor taking BaseView is preferred; a View constructor is tried only if none
            // exists. If neither exists, Tag is left as it was.
            var constructor = typeof(TViewHolder).GetConstructor(new Type[] { typeof(BaseView) });

            if (constructor != null)
                view.Tag = (TViewHolder)constructor.Invoke(new object[]{ view });
            else
            {
                constructor = typeof(TViewHolder).GetConstructor(new Type[] { typeof(View) });
                if (constructor != null)
                    view.Tag = (TViewHolder)constructor.Invoke(new object[]{ view });
            }

            viewholders.Add((TViewHolder)view.Tag);

            // CreateCell runs once per created cell, which makes it the place for per-cell setup
            // that does not depend on the item.
            if (view.Tag != null)
                CreateCell((TViewHolder)view.Tag);
        }

        /// <summary>
        /// Holders must implement IApplyDesignerTheme; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        protected virtual void CreateCell (TViewHolder view)
        {
            ((IApplyDesignerTheme)view).ApplyDesignerTheme ();
        }

        void InternalDrawCell (int position, View instance, TObject item)
        {
            // Some list views will invoke the draw cell itself without
            // creating the cell so we need to check for a webview and if not,
            // get one!
            var webView = instance as BaseView;
            if (!(instance is BaseView))
                instance = webView = BaseView.GetInstance(instance);


            // Get the tagged implementation of the task list of this webview
            var taskList = (webView.Tag as TViewHolder);

            // A row without a holder is left undrawn and only logged.
            if (taskList == null) {
                Log.Error ("Viewholder not set");
                return;
            }

            // Storing the item on the holder lets the click hooks, which get only the holder,
            // reach the item.
            taskList.DataObject = item;
            DrawCell (position, taskList, item);
        }

        protected virtual void DrawCell(int position, TViewHolder view, TObject item)
        {
            // Each delegate is optional; a null one leaves that part of the cell unchanged.
            if(GetTitle != null)
                view.SetTitle (GetTitle(item));
            if (GetSubtitle != null)
                view.SetSubTitle (GetSubtitle (item));
            if (GetImage != null)
                view.SetImage (GetImage (item));
        }

        void InternalItemClick (object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped row's Tag is the holder attached in InternalCreateCell.
            var aView = e.View.Tag as TViewHolder;
            if (aView == null) {
                Log.Warning ("Unable to cast the object to a view holder");
                return;
            }
            ItemClick (aView);
        }

        protected virtual void ItemClick(TViewHolder view)
        {
        }

        void InternalItemLongClick (object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var aView = e.View.Tag as TViewHolder;
            if (aView == null) {
                Log.Warning ("Unable to cast the object to a view holder");
                return;
            }
            ItemLongClick (aView);
        }

        protected virtual void ItemLongClick(TViewHolder view)
        {
        }

        protected void UpdateList(List<TObject> apps)
        {
            // Does nothing when OnCreateView has not yet created objectAdapter.
            UIManager.Execute (
                () => {
                    if (objectAdapter != null) {
                        objectAdapter.Elements = apps;
                        objectAdapter.NotifyDataSetChanged ();
                    }
                }
            );
        }
    }
}
