/*
 * An abstract base that keeps a lookup from names to views for one row. Initialize stores the root
 * view under "BaseView". AddControl adds a named view or replaces one. GetControlByName returns
 * null when a name is unknown or the stored view is not of the requested type.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Content.Res;
using Android.Content;
using Android.Text.Method;
using Android.Text;
using Android.Content.PM;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.Provider;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Support.V4.Widget;

namespace Pelvedor
{
    abstract class ViewHolder : Java.Lang.Object
    {
        Dictionary<string, View> controls;

        public ViewHolder(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public ViewHolder()
        {
            controls = new Dictionary<string, View>();
        }

        public virtual void Initialize(View view)
        {
            // Dictionary.Add throws if "BaseView" is already present, so Initialize can run only
            // once per holder and only before any AddControl call with that name.
            controls.Add("BaseView", view);
        }

        public virtual T GetControlByName<T>(string name)
            where T : View
        {
            if (!controls.ContainsKey(name))
            {
                return null;
            }

            // The as cast returns null instead of throwing when the stored view has a different
            // type.
            return controls[name] as T;
        }

        public virtual void AddControl(string name, View control)
        {
            // The indexer overwrites any earlier view with the same name, including "BaseView".
            controls[name] = control;
        }

    }
}
