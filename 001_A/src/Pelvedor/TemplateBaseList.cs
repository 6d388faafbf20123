/*
 * A list whose rows are template-driven holders. The template string comes from a constructor and
 * is saved in the instance state under "TemplateBaseList.Template". OnCreate restores it after
 * recreation and sets the holder type and the cell layout. Each cell receives the template before
 * the base class builds it.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Java.Lang;
using Android.Support.V4.Widget;

namespace Pelvedor
{
    class TemplateBaseList<T> : BaseList<T, LinearLayout, DWTemplateViewHolder<T>>
    {
        protected string template;
        protected string Template { get {return template;} set{ template = value;}}

        /// <summary>
        /// Chaining to the parameterless constructor supplies the default layouts first; the
        /// template is stored afterwards.
        /// </summary>
        public TemplateBaseList(string template) : this()
        {
            this.template = template;
        }
        public TemplateBaseList() : base(Resource.Layout.listcell, Resource.Id.root, 2131361845, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.imageview_leading) { }
        public TemplateBaseList(int layout) : base(layout, Resource.Id.root, 2131361845, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.imageview_leading) { }
        public TemplateBaseList(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if(savedInstanceState != null)
            {
                // A restored value replaces any template passed to a constructor. GetString
                // returns null if the key is absent.
                template =  savedInstanceState.GetString("TemplateBaseList.Template");
            }
            // Runs on every create and overrides the layout passed to the constructor with
            // templatelistcell.
            viewHolderType = typeof(DWTemplateViewHolder<T>);
            CellLayout = Resource.Layout.templatelistcell;
        }

        public override void OnSaveInstanceState(global::Android.OS.Bundle outState)
        {
            outState.PutString("TemplateBaseList.Template",  template);
            base.OnSaveInstanceState(outState);
        }
        protected override void CreateCell(DWTemplateViewHolder<T> view)
        {
            // The template is set before base.CreateCell, so it is already in place when the base
            // class fills the cell.
            view.SetItemTemplate(template);
            base.CreateCell(view);
        }
    }
}
