/*
 * Builds menu cells from a layout template and arranges them in a grid of rows and columns. OQL
 * inflates the ImageCell layout for each item and hands the view to a new CQL. CQL styles the
 * title, hint, icon, image, text panel and button from the shared MenuLayoutData and Style, then
 * binds the item's caption, hint and image. OQL keeps every created CQL in a list whose positions
 * serve as selection indexes. Its grid builder wraps cells into horizontal rows stacked in a
 * vertical LinearLayout. A cell's button tracks touches to toggle the selected state and starts
 * the activity for its item on a tap; disposing OQL disposes each cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Pelvedor;

using View = Android.Views.View;

namespace A
{
    internal sealed class CQL : System.IDisposable
    {
        MW cellView;
        TextView titleView;
        TextView hintView;
        Button button;
        DWImageView imageView;
        LinearLayout panel;
        DWImageView iconView;

        MenuLayoutData template;
        System.GenericWeakReference<Context> contextRef;

        GPL item;
        Rect touchRect;
        /// <summary>
        /// Set while the finger is outside touchRect during a Move; Up starts the click only when
        /// it is false.
        /// </summary>
        bool touchMoved;

        DWStateListDrawable imageDrawable;
        DWStateListDrawable iconDrawable;

        Pelvedor.Style style;

        public MW CellView
        {
            get { return cellView; }
        }

        public TextView TitleView
        {
            get { return titleView; }
        }

        public Pelvedor.Style Style
        {
            get { return style; }
            protected set { style = value; }
        }

        /// <summary>
        /// With a null template the constructor returns at once and leaves every view field null,
        /// so the object is usable only with a non-null template.
        /// </summary>
        internal CQL(Context context, Pelvedor.Style style, MenuLayoutData template, MW view, bool background = true)
        {
            if (template == null)
                return;

            PEL.Q(style);
            Style = style;

            contextRef = new System.GenericWeakReference<Context>(context);
            cellView = view;
            this.template = template;

            // Max keeps a zero or fractional column count from dividing by less than one. For
            // example, 2 columns give 320 / 2 = 160 before XM.Z, and 0 columns give 320.
            var pageWidth = XM.Z(320f / System.Math.Max(1f, template.Columns));

            titleView = view.FindView<TextView>(Resource.Id.ImageCell_Title);
            if (!AndroidExtensions.aje(titleView))
            {
                // A MaxLinesTitle of 0 keeps the layout's own line limit; exactly 1 also makes the
                // title single-line.
                if (template.MaxLinesTitle != 0)
                    titleView.SetMaxLines(template.MaxLinesTitle);

                titleView.SetSingleLine(template.MaxLinesTitle == 1);
                titleView.SetIncludeFontPadding(false);
                titleView.SetTextColor(style.TitleColor);
            }

            hintView = view.FindView<TextView>(Resource.Id.ImageCell_Hint);
            if (!AndroidExtensions.aje(hintView))
            {
                hintView.SetIncludeFontPadding(false);
                hintView.SetTextColor(style.SubTitleColor);
                AndroidExtensions.T(hintView, style, "");
            }

            iconView = view.FindView<DWImageView>(Resource.Id.ImageCell_Icon);
            imageView = view.FindView<DWImageView>(Resource.Id.ImageCell_Image);
            panel = view.FindView<LinearLayout>(Resource.Id.ImageCell_Panel);

            if (!AndroidExtensions.aje(titleView))
            {
                // FontSize 0 hides the title with Invisible, which still keeps its space in the
                // layout, instead of Gone.
                if (template.FontSize == 0)
                {
                    titleView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    titleView.Visibility = ViewStates.Visible;
                    titleView.TextSize = (float)template.TextSizeForAndroid;
                }

                if (template.boldFont) 
                    titleView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
                
                AndroidExtensions.T(titleView, style, "");
            }

            // The selected color is BlendColor of the title color with a marker color. It is
            // listed before the state-0 entry, which carries the plain title color.
            var tc = new List<KeyValuePair<int, int>>();
            tc.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int)BlendColor(style.TitleColor, style.C("MarkerColor", UG.Q(style.TitleColor, 0.35f)))));
            tc.Add(new KeyValuePair<int, int>(0, (int)style.TitleColor));
            AndroidExtensions.NotDestroyed(titleView, x => x.SetTextColor(UG.Q(tc.ToArray())));

            if (!AndroidExtensions.aje(iconView))
            {
                // The icon height is wrap-content (-2) for dynamic row heights and match-parent
                // (-1) otherwise.
                IU.T(iconView, template.IconPadding, template.IconAlignment, new FrameLayout.LayoutParams(-1, template.DynamicRowHeight ? -2 : -1));
                if (template.DynamicRowHeight)
                {
                    // This writes to the template, and OQL passes the same template to all its
                    // cells. Later cells, and the MaxSize width below, see the replaced
                    // IconPadding, while IU.T above received the original one.
                    template.IconPadding = DWPadding.av_;
                    iconView.ImageScaleType = DWImageView.ES.N;
                }
            }

            // The image is skipped when both ids are empty. With only a normal id, that id is set
            // as the URL; with a pressed id, a state drawable switches to the pressed image while
            // the view is selected.
            if (!string.IsNullOrEmpty(template.itemImageId) || !string.IsNullOrEmpty(template.itemImagePressedId))
            {
                if (!AndroidExtensions.aje(imageView))
                {

                    IU.T(imageView, template.ItemImagePadding, template.ItemImageAlignment, new FrameLayout.LayoutParams(-1, -1));

                    if (string.IsNullOrEmpty(template.itemImagePressedId))
                    {
                        imageView.ImageUrl = template.itemImageId;
                    }
                    else
                    {
                        imageDrawable = new DWStateListDrawable();

                        // The background parameter acts as an image-size limit. Only when it is
                        // set, and only for aspect fill or fit, is the width capped at the page
                        // width less the horizontal padding, for example 160 - 8 - 8 = 144.
                        if (background)
                        {
                            if (template.ItemImageAlignment == DWAlignment.ScaleAspectFill || template.ItemImageAlignment == DWAlignment.ScaleAspectFit)
                                imageDrawable.MaxSize = new System.Drawing.Size(pageWidth - template.ItemImagePadding.Left - template.ItemImagePadding.Right, 1);
                        }

                        imageDrawable.AddState(imageView, Android.Resource.Attribute.StateSelected, template.itemImagePressedId, default(Android.Graphics.Color), default(Android.Graphics.Color), CacheMode.Lru, default(Android.Graphics.Color));
                        imageDrawable.AddState(imageView, 0, template.itemImageId, default(Android.Graphics.Color), default(Android.Graphics.Color), CacheMode.Lru, default(Android.Graphics.Color));

                        imageView.TQN(imageDrawable);
                    }
                }
            }

            // Whichever of image or icon is raised here still stays below the text panel, which is
            // raised afterwards.
            if (template.IconOnderop)
            {
                AndroidExtensions.NotDestroyed(imageView, _ => _.BringToFront()); // background
            }
            else
            {
                AndroidExtensions.NotDestroyed(iconView, _ => _.BringToFront()); // foreground
            }

            if (!AndroidExtensions.aje(panel))
            {
                panel.LayoutParameters = IU.T(new FrameLayout.LayoutParams(-1, -2), template.TextPadding, template.TextAlignment, GravityFlags.Left | GravityFlags.CenterVertical);
                panel.BringToFront();

                // Hide takes the text panel out of the layout entirely.
                if (template.TextAlignment == DWAlignment.Hide)
                    panel.Visibility = ViewStates.Gone;
            }
            
            // The same gravity, derived from TextAlignment with left and vertically centered as
            // the fallback, is applied to both title and hint.
            var gfH = IU.T(template.TextAlignment, GravityFlags.Left | GravityFlags.CenterVertical);

            var gfT = AndroidExtensions.NotDestroyed(titleView, _ => _.Gravity = gfH);
            var gfHV = AndroidExtensions.NotDestroyed(hintView, _ => _.Gravity = gfH);

            // Only Touch is wired here; Click handlers on the button and the cell view are added
            // in Bind, once an item exists.
            button = view.FindView<Button>(Resource.Id.ImageCell_Button);
            if (!AndroidExtensions.aje(button))
            {
                button.Touch += OnButtonTouch;
            }

            // Image menus set the icon directly in Bind, so this state drawable is built only for
            // the other menu type. Its width is capped the same way as the item image.
            if (!template.IsImageMenu)
            {
                iconDrawable = new DWStateListDrawable();

                if (background)
                {
                    if (template.IconAlignment == DWAlignment.ScaleAspectFill || template.IconAlignment == DWAlignment.ScaleAspectFit)
                        iconDrawable.MaxSize = new System.Drawing.Size(pageWidth - template.IconPadding.Left - template.IconPadding.Right, 1);
                }
            }
        }

        /// <summary>
        /// The two alphas are combined as 1 - (1 - fa)(1 - ba), scaled by 256 and clamped to 255.
        /// An opaque foreground gives 256, clamped to 255; alpha 128 on a transparent background
        /// gives about 0.502 * 256 = 128. The weight passed to UG.Q is (255 - background alpha) /
        /// 255: 1 for a transparent background, 0 for an opaque one.
        /// </summary>
        internal static Android.Graphics.Color BlendColor(Android.Graphics.Color foreground, Android.Graphics.Color background)
        {
            // premultiplied alpha version:
            float alpha_ = (1.0f - (1.0f - foreground.A / 255.0f) * (1.0f - background.A / 255.0f));
            int alpha = System.Math.Min(255, (int)(alpha_ * 256));

            return UG.Q(background, foreground, (255 - background.A) / 255.0f, alpha);
        }

        /// <summary>
        /// Undoes the Touch and Click wiring from the constructor and Bind, including the cell
        /// view's Click, so the cell no longer reacts or opens anything. OQL calls it right after
        /// Bind for standalone cells. It needs the button and hint views, so it must run before
        /// Dispose.
        /// </summary>
        public void DetachButton()
        {
            button.Touch -= OnButtonTouch;
            button.Click -= OnClick;

            cellView.Click -= OnClick;

            // fix and prevent memory leak
            var ximg = button.RemoveFromParent();
            var ximg2 = hintView.RemoveFromParent();
        }

        public void Select()
        {
            // Exceptions here are caught and passed to YK.G, while Deselect lets them propagate.
            try
            {
                imageView.Selected = true;
                titleView.Selected = true;
                iconView.Selected = true;

                // The button's selected state matters only for image menus, whose button
                // background is the state drawable set in Bind.
                if (template.IsImageMenu)
                {
                    button.Selected = true;
                }
            }
            catch (System.Exception ex)
            {
                YK.G(ex);
            }   
        }

        public void Deselect()
        {
            imageView.Selected = false;
            titleView.Selected = false;
            iconView.Selected = false;

            if (template.IsImageMenu)
            {
                button.Selected = false;
            }
        }

        /// <summary>
        /// Down selects. Move selects or deselects depending on whether the finger is inside the
        /// Down bounds. Up deselects and clicks unless the last Move was outside, so dragging out
        /// and back in still counts as a tap.
        /// </summary>
        void OnButtonTouch(object sender, View.TouchEventArgs e)
        {
            var view = (View)sender;

            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    {
                        // Stored in parent coordinates; Move adds the button's Left and Top to the
                        // event coordinates before the test.
                        touchRect = new Rect(view.Left, view.Top, view.Right, view.Bottom);
                        touchMoved = false;

                        Select();

                        break;
                    }
                case MotionEventActions.Up:
                    {
                        Deselect();

                        if (!touchMoved)
                        {
                            OnClick(this, EventArgs.Empty);
                        }

                        break;
                    }
                // Cancel only drops the highlight; no click follows.
                case MotionEventActions.Cancel:
                    {
                        Deselect();

                        break;
                    }
                case MotionEventActions.Move:
                    {
                        if (touchRect.Contains(view.Left + (int)e.Event.GetX(), view.Top + (int)e.Event.GetY()))
                        {
                            Select();
                            touchMoved = false;
                        }
                        else
                        {
                            Deselect();
                            touchMoved = true;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Must run before any click has an effect, because OnClick does nothing until item is set.
        /// The item id is stored as text in the Tag of both the button and the cell view.
        /// </summary>
        public void Bind(GPL cellItem, Android.Graphics.Color color)
        {
            item = cellItem;

            button.Tag = (Java.Lang.Object)cellItem.Id.ToString();
            button.Click += OnClick;

            cellView.Tag = (Java.Lang.Object)cellItem.Id.ToString();
            cellView.Click += OnClick;

            // A Gone icon view receives no image at all.
            if (iconView.Visibility != ViewStates.Gone)
            {
                if (!template.IsImageMenu)
                {
                    // set image and highlight color
                    var color2 = JM.EN.Y.I(cellItem.Image) ? BlendColor(Style.IconColor, color) : color;
                    iconDrawable.AddState(iconView, Android.Resource.Attribute.StateSelected, cellItem.Image, default(Android.Graphics.Color), color2, CacheMode.Persistent, default(Android.Graphics.Color));
                    iconDrawable.AddState(iconView, 0, cellItem.Image, Style.IconColor, default(Android.Graphics.Color), CacheMode.Persistent, default(Android.Graphics.Color));

                    iconView.TQN(iconDrawable);
                }
                else
                {
                    // For image menus the selection color is the button background in the selected
                    // state only. No other state is added, so the unselected button draws no
                    // background from this drawable.
                    var stateDrawable = new Android.Graphics.Drawables.StateListDrawable();
                    stateDrawable.AddState(new int[] { Android.Resource.Attribute.StateSelected }, new Android.Graphics.Drawables.ColorDrawable(color));
                    button.SetBackgroundDrawable(stateDrawable);

                    iconView.ImageUrl = cellItem.Image;
                }
            }

            var caption = AndroidExtensions.ajh(titleView, cellItem.Caption, false);
            var hint = AndroidExtensions.ajh(hintView, cellItem.Hint ?? string.Empty, false);

            // Null and empty hints both collapse the hint view, so it takes no space.
            hintView.Visibility = string.IsNullOrEmpty(cellItem.Hint) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Starts the activity that UIManager builds for the bound item, using the Context held in
        /// the reference; before Bind this does nothing.
        /// </summary>
        void OnClick(object sender, System.EventArgs args)
        {
            if (item != null)
            {
                var intent = UIManager.CreateIntent(contextRef.TypedTarget, item);
                contextRef.TypedTarget.StartActivity(intent);
            }
        }

        /// <summary>
        /// Unhooks the handlers and releases both state drawables, then nulls every view, the item
        /// and the context reference, so the cell cannot be used afterwards. OQL disposes each of
        /// its cells this way.
        /// </summary>
        public void Dispose()
        {
            if (!AndroidExtensions.T((Java.Lang.Object)imageDrawable))
            {
                AndroidExtensions.T((Android.Graphics.Drawables.Drawable)imageDrawable, imageView);
                imageDrawable = null;
            }

            if (!AndroidExtensions.T((Java.Lang.Object)iconDrawable))
            {
                AndroidExtensions.T((Android.Graphics.Drawables.Drawable)iconDrawable, iconView);
                iconDrawable = null;
            }

            AndroidExtensions.NotDisposed(cellView, _ => _.Click -= OnClick);

            AndroidExtensions.NotDisposed(button, _ =>
                {
                    _.Touch -= OnButtonTouch;
                    _.Click -= OnClick;
                    AndroidExtensions.C(_);
                });

            if (contextRef != null) contextRef.Target = null;
            
            AndroidExtensions.C(cellView);
            AndroidExtensions.C(titleView);
            AndroidExtensions.C(hintView);
            AndroidExtensions.C(button);
            AndroidExtensions.C(imageView);
            AndroidExtensions.C(panel);
            AndroidExtensions.C(iconView);

            cellView = null;
            titleView = null;
            hintView = null;
            button = null;
            imageView = null;
            panel = null;
            iconView = null;
            item = null;

            contextRef = null;
        }
    }

    internal sealed class OQL : System.IDisposable
    {
        LayoutInflater inflater;
        MenuLayoutData template;
        System.GenericWeakReference<Context> contextRef;

        List<CQL> cells;
        /// <summary>
        /// Position in cells of the currently selected cell, or -1 when none is selected.
        /// </summary>
        int selectedIndex;
        Pelvedor.Style style;
        /// <summary>
        /// Selection color passed to every Bind. The standalone-cell builder replaces it when asked
        /// for a background, and the new value then also applies to later cells.
        /// </summary>
        Android.Graphics.Color marker;
        bool disposed;

        public OQL(Context context, Pelvedor.Style cellStyle, MenuLayoutData cellTemplate)
        {
            cells = new List<CQL>();
            selectedIndex = -1;

            PEL.Q(cellStyle);
            style = cellStyle;
            marker = cellStyle.C(OJK.N(65377), cellStyle.C("MarkerColor", UG.Q(cellStyle.TitleColor, 0.35f)));

            contextRef = new System.GenericWeakReference<Context>(context);
            template = cellTemplate;

            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
        }

        /// <summary>
        /// A null item still produces an inflated, empty view, which pads incomplete grid rows, but
        /// it gets no CQL. Positions in cells therefore count only real items: a row of item, null,
        /// item yields cells 0 and 1.
        /// </summary>
        public MW C(ViewGroup parent, GPL item)
        {
            var view = MW.GetInstance(inflater.Inflate(Resource.Layout.ImageCell, parent, false));

            // only add cell if item is available
            if (item != null)
            {
                // needed to change the cell value
                var imageCell = new CQL(contextRef.TypedTarget, style, template, view, true);
                cells.Add(imageCell);
                imageCell.Bind(item, marker);
            }

            return view;
        }

        /// <summary>
        /// Selecting the current index does nothing; otherwise the previous cell is deselected
        /// first. tag must be below cells.Count, or the list indexer throws.
        /// </summary>
        public void C(int tag)
        {
            if (tag != selectedIndex)
            {
                if (selectedIndex >= 0)
                {
                    cells[selectedIndex].Deselect();
                }

                cells[tag].Select();
                selectedIndex = tag;
            }
        }

        /// <summary>
        /// Builds a standalone cell with no parent and a style background color. DetachButton runs
        /// after Bind, so this cell's view keeps neither button nor hint and opens nothing on
        /// click.
        /// </summary>
        public MW C(GPL item, bool background = false, bool limitImageSize = true)
        {
            var view = MW.GetInstance(inflater.Inflate(Resource.Layout.ImageCell, null, false));
            view.SetBackgroundColor(style.C[OJK.N(19516)]);

            // only add cell if item is available
            if (item != null)
            {
                // needed to change the cell value
                if (background)
                {
                    var markerColor = style.C("MarkerColor", UG.Q(style.TitleColor, 0.35f));
                    marker = style.C(OJK.N(65377), markerColor);
                }

                var imageCell = new CQL(contextRef.TypedTarget, style, template, view, limitImageSize);
                cells.Add(imageCell);
                imageCell.Bind(item, marker);
                imageCell.DetachButton();

                // With background, the title colors are replaced so the selected state uses
                // selectedColor instead of the blended color the constructor set.
                if (background)
                {
                    var selectedColor = style.C("MarkerColor", UG.Q(style.TitleColor, 0.35f));
                    var tc = new List<KeyValuePair<int, int>>();
                    tc.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int)selectedColor));
                    tc.Add(new KeyValuePair<int, int>(0, (int)style.TitleColor));
                    imageCell.TitleView.SetTextColor(UG.Q(tc.ToArray()));
                }
            }

            return view;
        }

        /// <summary>
        /// items holds every item from this row onward, and only the first column entries are used.
        /// Each cell gets weight 1 against a WeightSum equal to the column count, so cells share
        /// the width equally. Positions past the end get empty cells: with 7 items in 3 columns,
        /// the last row is item 7 followed by two empty cells.
        /// </summary>
        View CreateRow(ViewGroup parent, System.Collections.Generic.IEnumerable<GPL> items, int column)
        {
            if (column <= 1)
            {
                return C(parent, items.FirstOrDefault());
            }
            else
            {
                LinearLayout row = new LinearLayout(contextRef.TypedTarget);
                row.SetClipChildren(false);
                row.WeightSum = column;
                row.Orientation = Android.Widget.Orientation.Horizontal;
                
                for (var col = 0; col < column; ++col)
                {
                    var item = col < items.Count() ? items.ElementAt(col) : null;
                    var glp = new LinearLayout.LayoutParams(-1, template.DynamicRowHeight ? -2 : -1, 1.0f);
                    var _i = C(row, item).RemoveFromParent();

                    if (!AndroidExtensions.aje(_i))
                        AndroidExtensions.NotDestroyed(row, _ => _.AddView(_i, glp));
                }

                return row;
            }
        }

        internal LinearLayout C(List<GPL> items, bool centerIfLowerThanScrollAreaHeight = false)
        {
            // Returns null without a template.
            if (template == null
                || AndroidExtensions.T((Java.Lang.Object)contextRef.TypedTarget))
                return null;

            var itemsPerLine = (int)template.Columns;
            // A positive row count sets the lines; otherwise they are derived from the items,
            // rounded up, e.g. 7 items in 3 columns give 3 lines.
            var lines = template.Rows > 0 ? template.Rows : (items.Count - 1) / itemsPerLine + 1;
            var vt = template.CellHeight;

            var view = new LinearLayout(contextRef.TypedTarget);
            view.SetClipChildren(false);
            view.Orientation = Android.Widget.Orientation.Vertical;

            // Without fixed or dynamic row heights, the container fills its parent and each row
            // gets weight 1 against a WeightSum of lines, so rows share the height evenly.
            if (!template.DynamicRowHeight && vt == 0)
            {
                // fill the whole space, for first auto-sized
                view.WeightSum = lines;
                view.LayoutParameters = new ViewGroup.LayoutParams(-1, -1);
            }
            else
            {
                view.LayoutParameters = new ViewGroup.LayoutParams(-1, -2);
            }
            
            // This turns false when a line finds no items. With Rows 4, 7 items and 3 columns, the
            // fourth line is empty. With Rows 0 and no items, (0 - 1) / 3 + 1 is 1 because integer
            // division truncates toward zero, and that single line is empty too.
            var itemsCompleted = true;

            for (var line = 0; line < lines; ++line)
            {
                var lineItems = items.Skip(line * itemsPerLine);
                if (lineItems.Count() > 0)
                {
                    var root = CreateRow(view, lineItems, itemsPerLine);

                    // item has fixed height
                    if (template.DynamicRowHeight)
                        root.LayoutParameters = new LinearLayout.LayoutParams(-1, -2);
                    else if (vt == 0)
                        root.LayoutParameters = new LinearLayout.LayoutParams(-1, -1, 1.0f);
                    else
                        root.LayoutParameters = new LinearLayout.LayoutParams(-1, vt);

                    var _i = root.RemoveFromParent();

                    if (!AndroidExtensions.aje(_i))
                        AndroidExtensions.NotDestroyed(view, _ => _.AddView(_i));
                }
                else
                {
                    // there are empty entries
                    itemsCompleted = false;
                }
            }

            var center = IU.T(template.GlobalAlignment, GravityFlags.Center);
            // When lines are missing and the caller asks for it, vertical centering gives way to
            // Top while horizontal centering stays, so Center becomes CenterHorizontal | Top.
            if (!itemsCompleted && centerIfLowerThanScrollAreaHeight && (center & GravityFlags.CenterVertical) != 0)
            {
                // remove center flag but keep center horizontal
                center = (center ^ GravityFlags.CenterVertical) | GravityFlags.Top;
            }

            view.SetGravity(center);

            return view;
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing, and the finalizer passes false, which
        /// releases nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!this.disposed)
                {
                    this.disposed = true;

                    if (this.cells != null)
                    {
                        // Each cell releases its own views and handlers. cells, contextRef,
                        // inflater and template are then null, so no builder method may be called
                        // afterwards.
                        this.cells.ForEach(_ => _.Dispose());
                        this.cells = null;
                    }

                    if (this.contextRef != null)
                    {
                        this.contextRef.Target = null;
                        this.contextRef = null;
                    }

                    inflater = null;
                    template = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        ~OQL()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }
    }
}
