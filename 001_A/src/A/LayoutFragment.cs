/*
 * Fragment that builds a Pelvedor layout from a template name and style, and binds a content value
 * of type TContent into it. OnAttach builds the layout if none exists and binds the current
 * Content; OnCreateView returns the layout's visual root; OnDestroyView disposes the layout and
 * clears it. Style and Template are kept until OnDestroy. Setting Content while a layout exists
 * rebinds it at once.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor;
using System;

namespace A
{
    internal class LayoutFragment<TContent> : Pelvedor.BaseFragment
    {
        private Pelvedor.Style style;

        private string template;

        internal Pelvedor.LayoutTemplate Layout
        {
            get;
            private set;
        }

        internal Pelvedor.Style Style
        {
            get
            {
                return this.style;
            }
            set
            {
                this.style = value;
            }
        }

        internal string Template
        {
            get
            {
                return this.template;
            }
            set
            {
                this.template = value;
            }
        }

        private TContent content;

        internal TContent Content
        {
            get
            {
                return this.content;
            }
            set
            {
                // object.Equals treats two nulls as equal, so setting the same value again, or
                // null over null, skips the rebind.
                if (object.Equals(this.content, value)) return;
                this.content = value;
                // With no layout yet, as during construction, the value is only stored and is
                // bound later in OnAttach or OnCreateView.
                if (this.Layout != null)
                {
                    this.Layout.DataBind(value, false);
                }
            }
        }

        public LayoutFragment(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public LayoutFragment() { }

        /// <summary>
        /// Assignments go through the property setters; Layout is still null here, so Content is
        /// stored without binding.
        /// </summary>
        [Obsolete("If Android decides to recreate your Fragment later, it's going to call the no-argument constructor of your fragment. So overloading the constructor is not a solution.")]
        internal LayoutFragment(Pelvedor.Style style, string template, TContent content = default(TContent))
        {
            this.Style = style;
            this.Template = template;
            this.Content = content;
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            if (this.Layout == null)
            {
                // Template and Style must be set before attach, since both are read to build the
                // layout.
                this.Layout = Pelvedor.LayoutManager.BuildView(Pelvedor.LayoutTemplate.LoadDefinition(this.Template), base.Activity, null, this.Style, this);
            }

            // Binding runs on every attach, even when an existing layout was kept, so the view
            // shows the current Content.
            this.Layout.DataBind(this.Content, false);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // OnAttach builds Layout before the first view; a view made again after OnDestroyView
            // (back stack, attach) has no new OnAttach, so the layout is built again here.
            if (this.Layout == null)
            {
                this.Layout = Pelvedor.LayoutManager.BuildView(Pelvedor.LayoutTemplate.LoadDefinition(this.Template), base.Activity, null, this.Style, this);
                this.Layout.DataBind(this.Content, false);
            }
            var view = this.Layout.VisualRoot;
            // Android will not add a view that already has a parent, so the root is detached from
            // any earlier container first.
            return global::Pelvedor.AndroidExtensions.RemoveFromParent<View>(view);
        }

        public override void OnDestroyView()
        {
            // The layout lives only as long as the view, while Content, Style and Template are
            // kept for the next view.
            this.Layout.Dispose();
            // With Layout null, the Content setter only stores values, and the next OnCreateView
            // builds a new layout.
            this.Layout = null;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            this.Style = null;
            this.Template = null;
            base.OnDestroy();
        }
    }
}
