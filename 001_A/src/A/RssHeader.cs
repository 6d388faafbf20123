/*
 * A list view with a tab header, declared only through attributes; each constructor forwards to
 * the base class XLL and adds no behaviour.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Newtonsoft.Json;

namespace A
{
    [EN("33474226-2310-42d6-8e25-3e5ac8e5362a", "Lijst met tabheader")]
    [CN("Lijst", 2, "ButtonGroupHeader")]
    [CN("Menu", 4, "buttongroepheader")]
    class RssHeader : XLL
    {
        public RssHeader(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {

        }

        /// <summary>
        /// Chains through the third constructor with the default GPL value, so maxSuggestedHeight
        /// becomes int.MaxValue and both title flags are false.
        /// </summary>
        public RssHeader() : this(default(GPL))
        {

        }

        public RssHeader(GPL applicationItem, int maxSuggestedHeight = int.MaxValue, bool showTitles = false, bool showSubtitles = false) : base(applicationItem, maxSuggestedHeight, showTitles, showSubtitles)
        {

        }
    }
}
