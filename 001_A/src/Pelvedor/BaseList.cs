/*
 * Keeps a private snapshot of the items handed to the data source and switches busy and empty
 * views as data-source events arrive. Initialize attaches four handlers. When an update or parse
 * starts, the busy view is shown, but only while there are no items. A failed update shows the
 * empty view only when there is nothing to display. A completed data task hides the busy view and
 * calls BindData. The show, hide, bind and empty-text methods do nothing here and are meant to be
 * overridden; reads and writes of the snapshot go through syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables.Shapes;
using Java.Lang;
using Android.Runtime;
using Android.OS;
using Android.Support.V4.Widget;

namespace Pelvedor
{
    class BaseList<TObject> : DataWidgetBase<TObject>, IBlockSiblingNavigation
    {
        /// <summary>
        /// Filled only by SetDataSource. It stays null until a non-null collection arrives, and the
        /// event handlers treat null the same as zero items.
        /// </summary>
        IList<TObject> ds;        
        protected string emptyText;        

        public BaseList(int layout, int root) : base(layout, root) { }
        public BaseList(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        /// <summary>
        /// Hands out the stored list itself, not a copy, so the lock covers only reading the
        /// reference.
        /// </summary>
        public IList<TObject> Data { get { lock (syncRoot) { return ds; } } }
        /// <summary>
        /// The setter also pushes the text into the empty view through the SetEmptyViewText hook.
        /// </summary>
        public string EmptyText { get { return emptyText; } set { emptyText = value; SetEmptyViewText(value); } }
        public Func<TObject, string> GetTitle { get; set; }
        public Func<TObject, string> GetSubtitle { get; set; }
        public Func<TObject, string> GetImage { get; set; }
        public bool SupportsTheme { get; set; }

        [Obsolete("Please use the FilterExpression instead.")]
        public Func<TObject, bool> Filter { get { return FilterExpression; } set { FilterExpression = value; } }
        [Obsolete("Please use the GroupByExpression instead.")]
        public Func<TObject, string> GroupBy { get { return GroupByExpression; } set { GroupByExpression = value; } }

        public BaseList()
        {    
            // The default empty-view message is fetched by key from System.L.S.
            emptyText = System.L.S["No data available"];
        }

        internal virtual void BindData() { }

        internal virtual void HideBusyView() { }
        internal virtual void HideEmptyView() { }

        protected override void Initialize()
        {
            base.Initialize();
            // The handlers are attached only after the base setup has finished.
            WireDataEvents();
        }
        protected override void SetDataSource(System.Collections.Generic.ICollection<TObject> data)
        {
            base.SetDataSource(data);
            // The base class still receives the null, but ds keeps whatever list it held before.
            if (data == null) { System.Log.Warning("Null cannot be set as a value for the data object"); return; }
            lock (syncRoot)
            {
                // ToList copies the items, so later changes to the caller's collection do not show
                // up in ds.
                ds = data.ToList();
            }
        }
        protected virtual void SetEmptyViewText(string value) { }

        internal virtual void ShowBusyView() { }
        internal virtual void ShowEmptyView() { }

        protected virtual void InternalHandleDataTaskCompleted(object sender, EventArgs e)
        {
            HideBusyView();
            BindData();
        }
        protected virtual void InternalHandleDataSourceUpdateFailed(object sender, EventArgs e)
        {
            lock (syncRoot)
            {
                // If items are already on screen, a failed refresh leaves them visible and shows
                // no empty view.
                if (ds == null || ds.Count == 0)
                {
                    ShowEmptyView();
                    HideBusyView();
                }
            }
        }
        protected virtual void InternalHandleDataSourceDidStartUpdating(object sender, EventArgs e)
        {
            lock (syncRoot)
            {
                if (ds == null || ds.Count == 0)
                {
                    ShowBusyView();
                }
            }
        }
        protected virtual void InternalHandleDataSourceDidStartParsing(object sender, EventArgs e)
        {
            lock (syncRoot)
            {
                if (ds == null || ds.Count == 0)
                {
                    ShowBusyView();
                }
            }
            // The handler removes itself after the first parse start, so later parses do not show
            // the busy view again. The same removal in UnwireDataEvents is then a no-op.
            OnDataSourceDidStartParsing -= InternalHandleDataSourceDidStartParsing;
        }


        protected virtual void UnwireDataEvents()
        {
            OnDataSourceDidStartParsing -= InternalHandleDataSourceDidStartParsing;
            OnDataSourceDidStartUpdating -= InternalHandleDataSourceDidStartUpdating;
            OnDataSourceUpdateFailed -= InternalHandleDataSourceUpdateFailed;
            OnDataTaskCompleted -= InternalHandleDataTaskCompleted;
        }
        protected virtual void WireDataEvents()
        {
            OnDataSourceDidStartParsing += InternalHandleDataSourceDidStartParsing;
            OnDataSourceDidStartUpdating += InternalHandleDataSourceDidStartUpdating;
            OnDataSourceUpdateFailed += InternalHandleDataSourceUpdateFailed;
            OnDataTaskCompleted += InternalHandleDataTaskCompleted;
        }
    }
}
