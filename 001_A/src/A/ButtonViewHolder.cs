/*
 * Wraps the views of one button cell inside a KX layout and takes them through construction,
 * binding and disposal. The constructor takes the child views from the layout by resource id and
 * styles them from the Style and the BIZ widget settings. Bind then attaches an SXH item's
 * caption, hint, image and click handlers. The touch handler shares mButtonItem, mHitRect and
 * mIsButtonFamilyPressed with Bind, so a press lights the views through illuminate and clears them
 * through extinguish, and lifting the finger opens the bound item's activity unless the pointer
 * left the button. Dispose removes the handlers, calls G on each view and nulls the fields.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Size = System.Drawing.Size;

namespace A
{
    internal sealed class ButtonViewHolder : IDisposable
    {
        private KX mLayout;
        private TextView mCaptionView;
        private TextView mHintView;
        private Button mBackingButton;
        private DWImageView mImageView;
        private LinearLayout mTextLayout;
        private DWImageView mSelectorView;
        private BIZ mButtonWidget;
        /// <summary>
        /// backingButtonSelected reads TypedTarget from this to start an activity, and Dispose
        /// clears its Target before dropping it.
        /// </summary>
        private GenericWeakReference<Context> contextReference;
        /// <summary>
        /// Null until Bind runs; backingButtonSelected does nothing while it is null.
        /// </summary>
        private SXH mButtonItem;
        private Rect mHitRect;
        /// <summary>
        /// Becomes true once a Move leaves the hit rect during the current press; an Up while it is
        /// true skips the selection.
        /// </summary>
        private bool mIsButtonFamilyPressed = false;
        /// <summary>
        /// Created only when the widget's C flag is false; Bind uses it for the image view's two
        /// state images.
        /// </summary>
        private QN mImageRequestBuilder;
        /// <summary>
        /// Created only when iay is non-empty and the selector view passes the jlj check; otherwise
        /// it stays null.
        /// </summary>
        private QN mButtonRequestBuilder;

        internal ButtonViewHolder(Context context, Style applicationStyle, BIZ buttonWidget, KX layout, bool forPager = true)
        {
            // With a null widget the constructor returns at once, leaving Style, every view field
            // and the context reference null.
            if(buttonWidget == null)
            {
                return;
            }

            GIZ.H(applicationStyle);
            this.Style = applicationStyle;

            this.contextReference = new GenericWeakReference<Context>(context);
            this.mLayout = layout;
            this.mButtonWidget = buttonWidget;

            // Divides 320 by the widget's H, with values below 1 counted as 1: H = 2 passes 160 to
            // EB.H, H = 0 or 0.5 passes 320. The result caps the widths of the image requests
            // built below.
            int maxImageWidth = EB.H(320f / Math.Max(1f, this.mButtonWidget.H));

            this.mCaptionView = layout.H<TextView>(2131427545);
            if (!this.mCaptionView.jlj())
            {
                // A MaxLinesTitle of 0 keeps the view's own line limit, 1 makes the caption
                // single-line, and any other value allows wrapping up to that count.
                if (this.mButtonWidget.MaxLinesTitle != 0)
                {
                    this.mCaptionView.SetMaxLines(this.mButtonWidget.MaxLinesTitle);
                }
                this.mCaptionView.SetSingleLine(this.mButtonWidget.MaxLinesTitle == 1);
                this.mCaptionView.SetIncludeFontPadding(false);
                this.mCaptionView.SetTextColor(applicationStyle.TitleColor);
            }
            this.mHintView = layout.H<TextView>(2131427546);
            if (!this.mHintView.jlj())
            {
                this.mHintView.SetIncludeFontPadding(false);
                this.mHintView.SetTextColor(applicationStyle.SubTitleColor);
                AndroidExtensions.H(this.mHintView, applicationStyle, "");
            }
            this.mSelectorView = layout.H<DWImageView>(2131427651);
            this.mImageView = layout.H<DWImageView>(2131427578);
            this.mTextLayout = layout.H<LinearLayout>(2131427652);
            if (!this.mCaptionView.jlj())
            {
                // A zero ibj hides the caption with Invisible rather than Gone, so it still takes
                // up layout space.
                if (this.mButtonWidget.ibj == 0)
                {
                    this.mCaptionView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    this.mCaptionView.Visibility = ViewStates.Visible;
                    this.mCaptionView.TextSize = (float)this.mButtonWidget.Z;
                }

                if (this.mButtonWidget.ibi)
                {
                    this.mCaptionView.SetTypeface(Typeface.DefaultBold, Android.Graphics.TypefaceStyle.Bold);
                }

                AndroidExtensions.H(this.mCaptionView, applicationStyle, "");
            }

            // The first entry, keyed 0x10100a1, mixes TitleColor through ColorCombine with the
            // colour applicationStyle.H returns when given AJH.H(TitleColor, 0.35f) as its second
            // argument; the second entry, keyed 0, is plain TitleColor.
            var captColors = new List<KeyValuePair<int, int>>();
            captColors.Add(new KeyValuePair<int, int>(0x10100a1, (int)ColorCombine(applicationStyle.TitleColor, applicationStyle.H(YWC.H(85539), AJH.H(applicationStyle.TitleColor, 0.35f)))));
            captColors.Add(new KeyValuePair<int, int>(0, (int)applicationStyle.TitleColor));

            this.mCaptionView.NotDestroyed(view => view.SetTextColor(AJH.H(captColors.ToArray())));

            if (!this.mImageView.jlj())
            {
                // Width -1 is MatchParent; the height is WrapContent (-2) when Z is set and
                // MatchParent otherwise.
                AWH.H(this.mImageView, this.mButtonWidget.ibb, this.mButtonWidget.ibg, new FrameLayout.LayoutParams(-1, this.mButtonWidget.Z?-2:-1));
                if (this.mButtonWidget.Z)
                {
                    // This replaces ibb after AWH.H has already used the old padding, and it
                    // changes the shared widget object. The MaxSize computation at the end of the
                    // constructor therefore subtracts the co_ padding, and any later holder given
                    // the same BIZ instance also sees co_.
                    this.mButtonWidget.ibb = DWPadding.co_;
                    this.mImageView.ImageScaleType = DWImageView.DM.Z;
                }
            }
            // The selector is set up when at least one of iax and iay is non-empty. iax alone
            // becomes a plain ImageUrl, while a non-empty iay builds a two-state request with iay
            // for 0x10100a1 and iax for 0.
            if (!(String.IsNullOrEmpty(this.mButtonWidget.iax) && String.IsNullOrEmpty(this.mButtonWidget.iay)))
            {
                if (!this.mSelectorView.jlj())
                {
                    AWH.H(this.mSelectorView, this.mButtonWidget.iaz, this.mButtonWidget.ibe, new FrameLayout.LayoutParams(-1, -1));
                    if (String.IsNullOrEmpty(this.mButtonWidget.iay))
                    {
                        this.mSelectorView.ImageUrl = this.mButtonWidget.iax;
                    }
                    else
                    {
                        this.mButtonRequestBuilder = new QN();
                        if (forPager)
                        {
                            // Example: a maxImageWidth of 300 with iaz padding of 12 left and 8
                            // right gives a request of 280 by 1. This applies only for the pager
                            // and for aspect scaling.
                            if (this.mButtonWidget.ibe == DWAlignment.ScaleAspectFill || this.mButtonWidget.ibe == DWAlignment.ScaleAspectFit)
                            {
                                this.mButtonRequestBuilder.MaxSize = new Size(maxImageWidth - this.mButtonWidget.iaz.Left - this.mButtonWidget.iaz.Right, 1); // height is determined automatically by DWImageView due to the specified ScaleAspect.
                            }
                        }
                        this.mButtonRequestBuilder.H(this.mSelectorView, 0x10100a1, this.mButtonWidget.iay, default(Color), default(Color), CacheMode.Lru, default(Color));
                        this.mButtonRequestBuilder.H(this.mSelectorView, 0, this.mButtonWidget.iax, default(Color), default(Color), CacheMode.Lru, default(Color));
                        this.mSelectorView.EJ(this.mButtonRequestBuilder);
                    }
                }
            }

            // J decides whether the selector or the image comes to the front. Each BringToFront
            // moves a view to the top of its parent's children, so the later call on the text
            // layout puts it above both when they share a parent.
            if (this.mButtonWidget.J)
            {
                this.mSelectorView.NotDestroyed(v => v.BringToFront());
            }
            else
            {
                this.mImageView.NotDestroyed(v => v.BringToFront());
            }

            if (!this.mTextLayout.jlj())
            {
                this.mTextLayout.LayoutParameters = AWH.H(new FrameLayout.LayoutParams(-1, -2), this.mButtonWidget.iba, this.mButtonWidget.ibf, GravityFlags.Left | GravityFlags.CenterVertical);
                this.mTextLayout.BringToFront();

                // A Hide alignment removes the whole text block with Gone, so it takes no space.
                if (this.mButtonWidget.ibf == DWAlignment.Hide)
                {
                    this.mTextLayout.Visibility = ViewStates.Gone;
                }
            }

            // The same gravity, taken from ibf with left and vertically centred as the second
            // argument, goes to both text views.
            var textGravity = AWH.H(this.mButtonWidget.ibf, GravityFlags.Left | GravityFlags.CenterVertical);

            this.mCaptionView.NotDestroyed(view => view.Gravity = textGravity);
            this.mHintView.NotDestroyed(view => view.Gravity = textGravity);

            this.mBackingButton = layout.H<Button>(2131427653);
            if (!this.mBackingButton.jlj()) // !destroyed
            {
                // Only Touch is wired here; the Click handlers are added in Bind, once there is an
                // item to open.
                this.mBackingButton.Touch += backingButtonTouched;
            }

            // With C set, Bind uses a StateListDrawable and a plain ImageUrl instead, so no image
            // request builder is created.
            if (!this.mButtonWidget.C)
            {
                this.mImageRequestBuilder = new QN();
                if (forPager)
                {
                    if (this.mButtonWidget.ibg == DWAlignment.ScaleAspectFill || this.mButtonWidget.ibg == DWAlignment.ScaleAspectFit)
                    {
                        this.mImageRequestBuilder.MaxSize = new Size(maxImageWidth - this.mButtonWidget.ibb.Left - this.mButtonWidget.ibb.Right, 1); // height is determined automatically by DWImageView due to the specified ScaleAspect.
                    }
                }
            }
        }

        public KX Layout { get { return mLayout; } }
        public TextView CaptionView { get { return mCaptionView; } }
        public Style Style { get; protected set; }

        /// <summary>
        /// Alpha follows 1 - (1 - a1)(1 - a2). Two half-opaque colours (A = 128) give about 0.752,
        /// and times 256 that is 192. An opaque c1 gives 1.0, which times 256 is 256, and Min
        /// clamps it to 255. The third argument weights by how transparent c2 is: 0 for an opaque
        /// c2 and 1 for a fully transparent one.
        /// </summary>
        internal static Color ColorCombine(Color c1, Color c2)
        {
            float a = (1 - (1 - ((float)c1.A) / 255) * (1 - ((float)c2.A) / 255));
            int alpha = System.Math.Min(255, (int)(a * 256));

            return AJH.H(c2, c1, (255 - c2.A) / 255F, alpha);
        }

        /// <summary>
        /// Removes the same three handlers Dispose removes and takes the backing button and hint
        /// view out of their parents, but leaves every field set.
        /// </summary>
        public void Destroy()
        {
            this.mBackingButton.Touch -= backingButtonTouched;
            this.mBackingButton.Click -= backingButtonSelected;
            this.mLayout.Click -= backingButtonSelected;
            var backButton = this.mBackingButton.RemoveFromParent();
            var hint = this.mHintView.RemoveFromParent();
        }

        /// <summary>
        /// The backing button is marked only when C is set, which is the case where Bind gives it a
        /// state drawable. Any exception goes to YYZ.H instead of leaving the touch handler.
        /// </summary>
        public void illuminate()
        {
            try
            {
                this.mSelectorView.Selected = true;
                this.mCaptionView.Selected = true;
                this.mImageView.Selected = true;
                if (this.mButtonWidget.C)
                {
                    this.mBackingButton.Selected = true;
                }
            }
            catch (System.Exception ex)
            {
                YYZ.H(ex);
            }
        }

        /// <summary>
        /// Clears the Selected flag on the same views that illuminate sets.
        /// </summary>
        public void extinguish()
        {
            this.mSelectorView.Selected = false;
            this.mCaptionView.Selected = false;
            this.mImageView.Selected = false;
            if (this.mButtonWidget.C)
            {
                this.mBackingButton.Selected = false;
            }
        }

        /// <summary>
        /// Example: on a 200 by 80 button, Down and then a Move to (250, 40) falls outside the hit
        /// rect, so the views go dark and the flag is set, and the Up then skips selection. Moving
        /// back to (100, 40) before the Up clears the flag, and the press counts again.
        /// </summary>
        private void backingButtonTouched(Object sender, View.TouchEventArgs e)
        {
            var view = (View)sender;
            var touchEvent = e.Event;
            var action = touchEvent.Action;
            if (action == MotionEventActions.Down)
            {
                // The hit rect is in view-local coordinates, matching the event's X and Y used by
                // the Move check below.
                this.mHitRect = new Rect(0, 0, view.Width, view.Height);
                this.mIsButtonFamilyPressed = false;
                this.illuminate();
            }
            else if (action == MotionEventActions.Up)
            {
                this.extinguish();
                if (!this.mIsButtonFamilyPressed)
                {
                    // Passes this as the sender; backingButtonSelected does not read either
                    // argument.
                    this.backingButtonSelected(this, EventArgs.Empty);
                }
            }
            else if (action == MotionEventActions.Cancel)
            {
                // A cancelled gesture only clears the highlight and never selects.
                this.extinguish();
            }
            else if (action == MotionEventActions.Move)
            {
                if (this.mHitRect.Contains((int)e.Event.GetX(), (int)e.Event.GetY()))
                {
                    this.illuminate();
                    this.mIsButtonFamilyPressed = false;
                }
                else
                {
                    this.extinguish();
                    this.mIsButtonFamilyPressed = true;
                }
            }
        }

        /// <summary>
        /// Stores item for backingButtonSelected and subscribes that handler to Click on both the
        /// backing button and the layout, tagging each with the item id as a string.
        /// </summary>
        public void Bind(SXH item, Color borderColor)
        {
            this.mButtonItem = item;
            this.mBackingButton.Tag = item.Id.ToString();
            this.mBackingButton.Click += backingButtonSelected;

            this.mLayout.Tag = item.Id.ToString();
            this.mLayout.Click += backingButtonSelected;

            // Skipped when the image view is Gone, so no image request is made for it.
            if (this.mImageView.Visibility != ViewStates.Gone)
            {
                if (!this.mButtonWidget.C)
                {
                    // When TB.U.H.H accepts the image, the selected tint is IconColor combined
                    // with borderColor; otherwise it is borderColor alone.
                    var selectedColor = TB.U.H.H(item.Image) ? ColorCombine(Style.IconColor, borderColor) : borderColor;

                    // The 0x10100a1 request gets the selected tint as its fifth argument, and the
                    // 0 request gets IconColor as its fourth. Both use Persistent caching, unlike
                    // the selector's Lru requests.
                    this.mImageRequestBuilder.H(this.mImageView, 0x10100a1, item.Image, default(Color), selectedColor, CacheMode.Persistent, default(Color));
                    this.mImageRequestBuilder.H(this.mImageView, 0, item.Image, Style.IconColor, default(Color), CacheMode.Persistent, default(Color));
                    this.mImageView.EJ(this.mImageRequestBuilder);
                }
                else
                {
                    // Here the backing button carries the highlight: borderColor is registered
                    // only for 0x10100a1, and other states get no drawable.
                    var st = new StateListDrawable();
                    st.AddState(new int[] {0x10100a1}, new ColorDrawable(borderColor));
                    this.mBackingButton.SetBackgroundDrawable(st);

                    this.mImageView.ImageUrl = item.Image;
                }
            }

            var caption = mCaptionView.jln(item.Caption, false);
            var hint = mHintView.jln(item.Hint ?? String.Empty, false);
            // The hint view is Gone whenever Hint is null or empty; in the null case jln has
            // already been given an empty string.
            mHintView.Visibility = !String.IsNullOrEmpty(item.Hint) ? ViewStates.Visible : ViewStates.Gone;
        }

        void backingButtonSelected(Object sender, EventArgs e)
        {
            // Before Bind this does nothing; after it, NQ.H builds an intent for the bound item,
            // which is started from the referenced Context.
            if (this.mButtonItem != null)
            {
                this.contextReference.TypedTarget.StartActivity(NQ.H(this.contextReference.TypedTarget, this.mButtonItem));
            }
        }

        public void Dispose()
        {
            // Each request builder is handed to AndroidExtensions.H with its view and nulled only
            // when the check on it returns false.
            if (!AndroidExtensions.H((Java.Lang.Object)this.mButtonRequestBuilder))
            {
                AndroidExtensions.H((Drawable)this.mButtonRequestBuilder, this.mSelectorView);
                this.mButtonRequestBuilder = null;
            }
            if (!AndroidExtensions.H((Java.Lang.Object)this.mImageRequestBuilder))
            {
                AndroidExtensions.H((Drawable)this.mImageRequestBuilder, this.mImageView);
                this.mImageRequestBuilder = null;
            }

            // The handlers are removed before G runs and before the fields are nulled, because
            // these lambdas need the live views.
            this.mLayout.NotDisposed(l => this.DetachLayout(l));

            this.mBackingButton.NotDisposed(bb => this.ReleaseBackingButton(bb));

            if (this.contextReference != null)
            {
                this.contextReference.Target = null;
            }
            this.mLayout.G();
            this.mCaptionView.G();
            this.mHintView.G();
            this.mBackingButton.G();

            this.mSelectorView.G();
            this.mTextLayout.G();
            this.mImageView.G();

            this.mLayout = null;
            this.mCaptionView = null;
            this.mHintView = null;
            this.mBackingButton = null;

            this.mSelectorView = null;
            this.mTextLayout = null;
            this.mImageView = null;

            this.mButtonItem = null;
            this.contextReference = null;
        }

        private void DetachLayout(KX view)
        {
            view.Click -= this.backingButtonSelected;
        }

        private void ReleaseBackingButton(Button view)
        {
            view.Touch -= this.backingButtonTouched;
            view.Click -= this.backingButtonSelected;
            view.G();
        }
    }
}
