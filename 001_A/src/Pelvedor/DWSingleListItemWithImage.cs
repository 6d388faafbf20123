/*
 * View holder for a list cell showing a title and an image, both found by id in the wrapped view
 * when the holder is constructed from a BaseView. ApplyTheme colors the title from the style, and
 * SetTitle and SetImage fill the cell. SetSubTitle does nothing here; subclasses that have a
 * subtitle override it. Holders built without a BaseView get no Title or Image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Pelvedor.CMS;

namespace Pelvedor
{
    [System.AppmachineID("1659ed6e-70a2-4892-b8f5-614e27c7770f")]
    internal class DWSingleListItemWithImage<TObject> : DWViewHolder<TObject>
    {
        public TextView Title { get; private set; }
        public bool ApplyImageColorOverlay { get; set; }
        public DWImageView Image { get; private set; }

        /// <summary>
        /// These are overridden as auto-properties, so their storage lives in this class. The base
        /// constructor's assignment to View goes through this override.
        /// </summary>
        public override BaseView View { get; set; }
        public override TObject DataObject { get; set; }
        public override Object Tag { get; set; }

        public DWSingleListItemWithImage(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public DWSingleListItemWithImage() : this((Style)null)
        {
        }

        public DWSingleListItemWithImage(Style style) : base(style)
        {
        }

        public DWSingleListItemWithImage(BaseView instance) : this(instance, null)
        {
        }

        public DWSingleListItemWithImage(BaseView instance, Style style) : base(instance, style)
        {
            Title = instance.FindView<TextView>(Resource.Id.View_DWSingleImageTextCell_Title);
            Image = instance.FindView<DWImageView>(Resource.Id.View_DWSingleImageTextCell_Image);
        }

        public override void ApplyTheme()
        {
            var states = new List<KeyValuePair<int, int>>();
            // Selected and pressed entries are added only when the style defines
            // SelectionTextColor. The state-0 entry for all other states is added last, after
            // them.
            if (Style.HasColor("SelectionTextColor"))
            {
                states.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, (int)Style.Colors["SelectionTextColor"]));
                states.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, (int)Style.Colors["SelectionTextColor"]));
            }
            states.Add(new KeyValuePair<int, int>(0, (int)Style.TitleColor));
            Title.SetTextColor(ColorUtil.CreateColorStateList(states.ToArray()));
            Title.SetFont(Style);
        }

        public override void SetTitle(string value)
        {
            Title.SetNormalText(value);
        }

        public override void SetSubTitle(string value)
        {

        }

        public override void SetImage(string imageUrl)
        {
            // The overlay color is set before ImageUrl, so it is already on the image view when
            // the URL is assigned.
            if (ApplyImageColorOverlay)
            {
                Image.Color = Style.Colors["IconColor", "TextColor"];
            }
            Image.ImageUrl = imageUrl;
        }

        protected override void Dispose(bool disposing)
        {
            // The views are destroyed and their references cleared only on explicit disposal; the
            // finalizer path goes straight to the base.
            if (disposing)
            {
                Title.Destroy();
                Image.Destroy();
                View.Destroy();
                Tag = null;
                Title = null;
                Image = null;
                View = null;
            }
            base.Dispose(disposing);
        }
    }
}
