/*
 * Decides which controller shows a photo widget and sets up its list rows. The choice is among
 * BWE, WidgetFoto2SliderControl and WidgetLijstControl, and it follows the item's layout setting.
 * PreInitializeWidget makes this choice before the widget is shown. When the first data source
 * matches certain widget values, it then overrides settings and the controller type. The click
 * handler repeats the same three-way choice for the tapped entry. It builds a child item with TK,
 * copies this item's settings and the entry's properties into it, and starts an activity for it.
 * Each row view gets a holder stored in its Tag. Its image gets a stroked white background each
 * time its DJ event fires.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{

    // layout
    [PW("foto2")]
    [PW("foto2", 1, "Lijst")]
    [PW("foto2", 2, "Polaroid")]
    [PW("foto2", 3, "Slideshow")]
    sealed partial class WidgetFoto2Control : KA<FQE>
    {
        VRE clusterContent;

        public WidgetFoto2Control(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        protected override void IIW()
        {
            base.IIW();

            ZSW();
        }

        /// <summary>
        /// Runs once per row view: it finds the three child views by resource id, colours both
        /// texts from the item's style, and stores the holder in the view's Tag. If an id is absent
        /// from the layout, FindViewById returns null and the SetTextColor calls throw.
        /// </summary>
        public override void QEW(ref View view)
        {
            var holder = new QB { Title = view.FindViewById<TextView>(2131493114), SubTitle = view.FindViewById<TextView>(2131493131), Image = view.FindViewById<Pelvedor.DWImageView>(2131493113) };
            holder.Title.SetTextColor(ApplicationItem.Style.TitleColor);
            holder.SubTitle.SetTextColor(ApplicationItem.Style.BodyColor);
            // The background is applied from the DJ event, so RoundRect measures the view when the
            // event fires. The stroke colour is FX.I applied to NK.BodyColor with 0.2f, and stroke
            // width 2 and padding 7 are passed through.
            holder.Image.DJ += (w, js, sk) =>
            {
                RoundRect((ImageView)holder.Image, FX.I(ApplicationItem.NK.BodyColor, 0.2f), 2, 7);
            };
            view.Tag = holder;
        }

        /// <summary>
        /// Gives the view a white GradientDrawable background sized to its current drawing rect,
        /// with a stroke of the given colour and width. It returns at once when
        /// AndroidExtensions.V(v) is true. A padding of 0 or less leaves the view's padding as it
        /// was.
        /// </summary>
        void RoundRect(ImageView v, Color strokeColor, int strokewidth = 1, int padding = 0)
        {
            if (Pelvedor.AndroidExtensions.V(v)) return;
            var rect = new Android.Graphics.Rect();
            v.GetDrawingRect(rect);

            var round = new GradientDrawable();
            round.SetColor(Android.Graphics.Color.White);
            // Before the view is laid out, its drawing rect is 0 by 0, so the drawable gets a zero
            // size.
            round.SetSize(rect.Width(), rect.Height());
            round.SetStroke(strokewidth, strokeColor);
            // or just set padding
            if (padding > 0)
            {
                v.SetPadding(padding, padding, padding, padding);
            }
            v.SetBackgroundDrawable(round);
            // force draw again
            v.Invalidate();
        }

        public override void EIW(object sender, AdapterView.ItemClickEventArgs args)
        {
            // A null entry at the clicked position ends the click without opening anything.
            var widget = TDW[args.Position];
            if (widget == null)
            {
                return;
            }

            MV.Y(HRV.W(71262) + ApplicationItem[HRV.W(66381)]);

            FQE alt = null;

            // One layout value picks BWE and another picks the slider. Any other value, including
            // null, falls back to WidgetLijstControl.
            string layout = ApplicationItem[HRV.W(66381)];
            if (layout == HRV.W(71293))
            {
                alt = widget.TK(widget.Caption, typeof(BWE), true);
            }
            else if (layout == HRV.W(71296))
            {
                alt = widget.TK(widget.Caption, typeof(WidgetFoto2SliderControl), true);
            }
            else
            {
                alt = widget.TK(widget.Caption, typeof(WidgetLijstControl), true);
            }

            if (alt != null)
            {
                // The new item takes this item's setting and Widget before CopyProperties copies
                // from the clicked entry.
                alt[HRV.W(25043)] = ApplicationItem[HRV.W(25043)];
                alt.Widget = ApplicationItem.Widget;
                var tmp = alt.CopyProperties(widget);

                if (widget.Widget == HRV.W(71299))
                {
                    alt[HRV.W(42889)] = HRV.W(71296);
                }

                // Entries matching this second widget value also get their controller forced to
                // the slider, overriding the layout-based choice above.
                if (widget.Widget == HRV.W(71346))
                {
                    alt[HRV.W(42889)] = HRV.W(15792);
                    alt.ControllerType = typeof(WidgetFoto2SliderControl);
                }

                StartActivity(HM.QE(((BB)this).TDW, alt));
            }
        }

        /// <summary>
        /// Maps a layout value by the same rules as the click handler. For example, null or any
        /// unrecognised value gives WidgetLijstControl.
        /// </summary>
        static Type GetControllerType(string type)
        {
            if (type == HRV.W(71293))
            {
                return typeof(BWE);
            }

            if (type == HRV.W(71296))
            {
                return typeof(WidgetFoto2SliderControl);
            }

            return typeof(WidgetLijstControl);
        }

        /// <summary>
        /// A null list gives false, and an empty list gives true. A single entry gives true only
        /// when its WidgetId equals one value, ignoring letter case. Two or more entries give
        /// false.
        /// </summary>
        static bool HasKnownDataSource(FQE item)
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
                if (item.DataSources.FirstOrDefault(x => string.Equals(x.WidgetId, HRV.W(518341), StringComparison.OrdinalIgnoreCase)) != null)
                {
                    return true;
                }
            }

            return false;
        }

        public static void PreInitializeWidget(FQE item)
        {
            // This default holds unless the single-source branch below replaces it.
            item[HRV.W(2995)] = HRV.W(13828);

            if (item.DataSources != null)
            {
                if (item.DataSources.Count == 1)
                {
                    // With exactly one source of this widget kind, the first result of amn for the
                    // item's TDW id decides. If that result has one element, the layout and mode
                    // settings are overwritten and that element becomes DataObject. Any non-null
                    // result sets the flag tested below.
                    if (item.DataSources.First().Widget == HRV.W(71401))
                    {
                        var c = ILE.MitaDex.YE.amn(WXE.TDW(item).Id).FirstOrDefault();
                        if (c != null)
                        {
                            if (c.Count == 1)
                            {
                                item[HRV.W(66381)] = HRV.W(71293);
                                item[HRV.W(2995)] = HRV.W(3026);
                                item.DataObject = c.FirstOrDefault();
                            }

                            item[HRV.W(71442)] = HRV.W(33130);
                        }
                    }
                }
            }

            // When the flag is set, the layout-based choice is skipped. Otherwise the controller
            // follows the layout setting, with false passed to HW.T as the default.
            if (!HW.T(item[HRV.W(71442)], false))
            {
                string layout = item[HRV.W(66381)];
                if (layout == HRV.W(71293))
                {
                    item.ControllerType = typeof(BWE);
                }
                else if (layout == HRV.W(71296))
                {
                    item.ControllerType = typeof(WidgetFoto2SliderControl);
                }
                else
                {
                    item.ControllerType = typeof(WidgetLijstControl);
                }
            }

            // Items without data sources stop here and keep the type chosen above.
            if (item.DataSources == null || item.DataSources.Count == 0)
                return;

            //as a favourite
            if (item.DataSources != null)
            {
                if (item.DataSources.Count > 0)
                {
                    // Favourite case: a setting is copied from the first source. With exactly one
                    // source, the controller is recomputed from the layout, so the layout type
                    // applies even when the flag skipped that step.
                    if (item.DataSources.First().Widget == HRV.W(71299))
                    {
                        item[HRV.W(42889)] = HRV.W(71296);
                        item[HRV.W(64897)] = item.DataSources.First()[HRV.W(64897)];

                        item.ControllerType = (item.DataSources.Count == 1) ? item.ControllerType = GetControllerType(item[HRV.W(66381)]) : item.ControllerType;
                    }
                }
            }

            //als streamer
            if (item.DataSources != null)
            {
                if (item.DataSources.Count == 1)
                {
                    // Streamer case: this runs last, so its forced slider controller wins over any
                    // earlier choice.
                    if (item.DataSources.First().Widget == HRV.W(71346))
                    {
                        item[HRV.W(42889)] = HRV.W(15792);
                        item[HRV.W(64897)] = item.DataSources.First()[HRV.W(64897)];

                        item[HRV.W(71463)] = HRV.W(15060);
                        item[HRV.W(65031)] = HRV.W(15060);
                        item.ControllerType = typeof(WidgetFoto2SliderControl);
                    }
                }
            }
        }
    }
}
