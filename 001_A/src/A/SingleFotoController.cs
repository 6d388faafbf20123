/*
 * Lists photo albums and, on a tap, opens the chosen album in a new activity whose controller
 * depends on the display type: "lijst" and unknown types use MediaFotoController, "polaroid" uses
 * FFJ and "slideshow" uses BFJ. PreInitializeWidget prepares an item before display. It switches a
 * single "media" source holding a one-entry album to a polaroid view, chooses the controller from
 * "type", and then lets a "foto_carrousel" or "foto_polaroid" data source override type and
 * controller. HAT repeats the same mapping for the child item it creates, copying the parent's
 * "texts" and widget. EAT builds each list cell and gives its image a bordered white background
 * whenever the image raises OZ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Pelvedor;

namespace A
{
    [FLJ("foto2")]
    [FLJ("foto2", 1, "Lijst")]
    [FLJ("foto2", 2, "Polaroid")]
    [FLJ("foto2", 3, "Slideshow")]
    internal sealed class SingleFotoController : FO<XGT>
    {
        private CJT selectedAlbum;

        public SingleFotoController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void NUT()
        {
            base.NUT();
            RWT();
        }


        /// <summary>
        /// The holder is created once per cell layout and kept in its Tag; the OZ handler calls
        /// RoundImage with a 2-pixel stroke, 7-pixel padding and a border colour from DCJ.T applied
        /// to the body colour with 0.2.
        /// </summary>
        public override void EAT(ref View itemLayout)
        {
            EJJ itemViewHolder = new EJJ();
            itemViewHolder.Title = itemLayout.FindViewById<TextView>(2131427560);
            itemViewHolder.SubTitle = itemLayout.FindViewById<TextView>(2131427577);
            itemViewHolder.Image = itemLayout.FindViewById<DWImageView>(2131427559);
            itemViewHolder.Title.SetTextColor(ApplicationItem.DP.TitleColor);
            itemViewHolder.SubTitle.SetTextColor(ApplicationItem.DP.BodyColor);
            itemViewHolder.Image.OZ += delegate (object sender, bool loaded, Drawable drawable)
            {
                this.RoundImage((ImageView)itemViewHolder.Image, DCJ.T(this.ApplicationItem.DP.BodyColor, 0.2f), 2, 7);
            };
            itemLayout.Tag = itemViewHolder;
        }

        /// <summary>
        /// Builds a white background the size of the view's drawing rectangle with a border of
        /// width borderWith; padding by border on every side insets the image so the white and the
        /// border show around it. Nothing is drawn when AndroidExtensions.H(view) is true.
        /// </summary>
        private void RoundImage(ImageView view, Android.Graphics.Color borderColor, int borderWith = 1, int border = 0)
        {
            if (AndroidExtensions.H(view))
            {
                return;
            }
            Rect viewRects = new Rect();
            view.GetDrawingRect(viewRects);
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor(Android.Graphics.Color.White.ToArgb());
            gradientDrawable.SetSize(viewRects.Width(), viewRects.Height());
            gradientDrawable.SetStroke(borderWith, borderColor);
            if (border > 0)
            {
                view.SetPadding(border, border, border, border);
            }
            view.SetBackgroundDrawable(gradientDrawable);
            view.Invalidate();
        }


        public override void HAT(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped entry is looked up by list position; a null entry ignores the tap.
            XGT item = YKT[e.Position];
            if (item == null)
            {
                return;
            }
            PET.JJ("single foto " + ApplicationItem["type"], new object[0]);
            XGT dataSources = null;
            // The controller comes from this list's own "type", not from the tapped item's.
            switch (ApplicationItem["type"])
            {
                case "lijst":
                    PET.TJ("single foto", new object[0]);
                    dataSources = item.CreateChild(item.Caption, typeof(MediaFotoController), true, null, new KeyValuePair<string, string>[] { });
                    break;
                case "polaroid":
                    dataSources = item.CreateChild(item.Caption, typeof(FFJ), true, null, new KeyValuePair<string, string>[] { });
                    break;
                case "slideshow":
                    dataSources = item.CreateChild(item.Caption, typeof(BFJ), true, null, new KeyValuePair<string, string>[] { });
                    break;
                default:
                    dataSources = item.CreateChild(item.Caption, typeof(MediaFotoController), true, null, new KeyValuePair<string, string>[] { });
                    break;
            }
            if (dataSources != null)
            {
                dataSources["texts"] = ApplicationItem["texts"];
                dataSources.Widget = ApplicationItem.Widget;
                // Properties of the tapped item are copied onto the child after "texts" and Widget
                // are set; the widget checks below run after the copy.
                var itemRed = dataSources.CopyProperties(item);
                // Tapped items with widget "foto_carrousel" open as a slideshow; "foto_polaroid"
                // ones get type "lijst" with BFJ as controller instead of the MediaFotoController
                // that "lijst" maps to in the switch.
                if (item.Widget == "foto_carrousel")
                {
                    dataSources["type"] = "slideshow";
                }
                if (item.Widget == "foto_polaroid")
                {
                    dataSources["type"] = "lijst";
                    dataSources.ControllerType = typeof(BFJ);
                }
                StartActivity(UIManager.CreateIntent(((PN)this).Context, dataSources));
            }
        }

        /// <summary>
        /// Same mapping as the switch statements in HAT and PreInitializeWidget, with
        /// MediaFotoController for any other value.
        /// </summary>
        private static System.Type GetControllerType(string type)
        {
            switch (type)
            {
                case "lijst":
                    return typeof(MediaFotoController);
                case "polaroid":
                    return typeof(FFJ);
                case "slideshow":
                    return typeof(BFJ);
                default:
                    return typeof(MediaFotoController);
            }
        }

        /// <summary>
        /// Null data sources give false and an empty list gives true; a single source gives true
        /// only when its WidgetId equals "cms_internal", ignoring case, and two or more sources
        /// give false.
        /// </summary>
        private static bool IsInternalOnly(XGT item)
        {
            if (item.DataSources == null)
            {
                return false;
            }
            if (item.DataSources.Count == 0)
            {
                return true;
            }
            if (item.DataSources.Count == 1)
            {
                if (item.DataSources.FirstOrDefault(dataSource => string.Equals(dataSource.WidgetId, "cms_internal", StringComparison.OrdinalIgnoreCase)) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public static void PreInitializeWidget(XGT item)
        {
            // Every item starts as "ListFormView"; only the one-entry album case below changes it
            // to "SingleFotoView", which MediaFotoController turns into 4 grid columns.
            item["widgetClassName"] = "ListFormView";
            if (item.DataSources != null)
            {
                if (item.DataSources.Count == 1)
                {
                    if (item.DataSources.First().Widget == "media")
                    {
                        // Used only for a single "media" data source; an album with exactly one
                        // entry becomes a polaroid showing that entry, and any album found sets
                        // "albumId".
                        CJT album = MRT.MitaDex.UT.akl(KVT.YKT(item).Id).FirstOrDefault();
                        if (album != null)
                        {
                            if (album.Count == 1)
                            {
                                item["type"] = "polaroid";
                                item["widgetClassName"] = "SingleFotoView";
                                var media = album.FirstOrDefault<CMSListContent>();
                                item.DataObject = media;
                            }
                            item["albumId"] = "CMS Internal";
                        }
                    }
                }
            }
            // When item["albumId"].N(false) is false the controller is chosen from "type";
            // otherwise ControllerType is left as it was.
            if (!item["albumId"].N(false))
            {
                switch (item["type"])
                {
                    case "lijst":
                        PET.TJ("single foto", new object[0]);
                        item.ControllerType = typeof(MediaFotoController);
                        break;
                    case "polaroid":
                        item.ControllerType = typeof(FFJ);
                        break;
                    case "slideshow":
                        item.ControllerType = typeof(BFJ);
                        break;
                    default:
                        item.ControllerType = typeof(MediaFotoController);
                        break;
                }
                PET.JJ("SingleFotoView", new object[] { item["type"] });
            }
            PET.JJ("albumId {0}", new object[] { item["albumId"] });
            // Items with no data sources stop here, so the two overrides below need at least one
            // source.
            if (item.DataSources == null || item.DataSources.Count == 0)
            {
                return;
            }
            if (item.DataSources != null)
            {
                if (item.DataSources.Count > 0)
                {
                    if (item.DataSources.First().Widget == "foto_carrousel")
                    {
                        item["type"] = "slideshow";
                        item["texts"] = item.DataSources.First()["texts"];
                        // "type" was just set to "slideshow", so with exactly one data source the
                        // controller becomes BFJ; with more sources it stays as chosen above.
                        item.ControllerType = item.DataSources.Count != 1 ? item.ControllerType : item.ControllerType = GetControllerType(item["type"]);
                    }
                }
            }
            if (item.DataSources != null)
            {
                if (item.DataSources.Count == 1)
                {
                    // Only a single "foto_polaroid" source applies this: it forces every
                    // display-mode key to "lijst" and sets BFJ as the controller.
                    if (item.DataSources.First().Widget == "foto_polaroid")
                    {
                        item["type"] = "lijst";
                        item["texts"] = item.DataSources.First()["texts"];
                        item["displayMode"] = "lijst";
                        item["defaultdisplaymode"] = "lijst";
                        item.ControllerType = typeof(BFJ);
                    }
                }
            }
        }
    }
}
