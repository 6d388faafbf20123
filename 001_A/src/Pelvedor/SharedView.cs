/*
 * Wraps a layout template string so components can share one built view. LoadLayout builds the
 * view once and caches it in Layout, then runs DoBindLayout on every call so subclasses or
 * OnBindLayout can refresh controls.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Speech;
using Android.Widget;
using Android.OS;
using Pelvedor.Controls;
using Android.Support.V4.App;
using static Pelvedor.WidgetBase;


namespace Pelvedor
{
    /// <summary>
    /// For easy sharing of layouts between components in app container
    /// </summary>
    internal class SharedView
    {
        protected string Template;

        public LayoutTemplate Layout { get; set; }

        public System.Action<LayoutTemplate> OnBindLayout { get; set; } //for easy binding of layout (Used in SettingsRowSwitch)
        public System.Action CleanUp { get; set; }

        protected SharedView() { }

        public SharedView(string template)
        {
            Template = template;
        }

        /// <summary>
        /// parent is used only when it is an Android View; otherwise null is passed to the builder.
        /// </summary>
        public LayoutTemplate LoadLayout(object parent, Style style)
        {
            if (Layout == null)
            {
                var layout = LayoutTemplate.LoadDefinition(Template);
                Layout = LayoutManager.BuildView(layout, parent as global::Android.Views.View, style, null);             
            }
            DoBindLayout();
           
            return Layout;
        }

        protected virtual void DoBindLayout()
        {
            OnBindLayout?.Invoke(Layout);
        }
    }
}
