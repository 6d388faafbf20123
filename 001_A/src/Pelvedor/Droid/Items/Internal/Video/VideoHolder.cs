/*
 * Holds the views of one video row, then fills and themes them. The view constructor looks up the
 * title, duration, placed-at, view-count, image and information-panel views from the RA and gives
 * the image a default 250 by 150 request; the other two constructors set none of these fields.
 * ApplyTheme builds a colour list for the title from the Style, gives the other texts the
 * subscript colour and a typeface filter, and picks the panel's background. OnText, OnSubText and
 * OnImage then write the title, duration and image URL into those views, so they rely on the view
 * constructor having run.
 */
using A;

namespace Pelvedor.Droid.Items.Internal.Video
{
    using global::Android.Widget;
    using System.Collections.Generic;
    using System.Drawing;

    internal sealed class VideoHolder<TDataObject> : PN<TDataObject>
    {
        private TextView textViewTitle;
        private TextView textViewDuration;
        private TextView textViewPlacedAt;
        private TextView textViewNumberOfViews;
        private DWImageView image;
        private LinearLayout videoInformation;

        /// <summary>
        /// Backing fields for the View, DataObject and Tag overrides.
        /// </summary>
        private RA view;
        private TDataObject dataObject;
        private object tag;

        public VideoHolder(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public VideoHolder(Pelvedor.Style style) : base(style) { }

        public VideoHolder(RA view, Pelvedor.Style style) : base(view, style)
        {
            this.TextViewTitle = view.D<TextView>(2131493072);

            this.TextViewDuration = view.D<TextView>(2131493286);

            this.TextViewPlacedAt = view.D<TextView>(2131493334);

            this.TextViewNumberOfViews = view.D<TextView>(2131493331);

            this.Image = view.D<DWImageView>(2131493332);
            // Default request for the image; InternalVideoActivity.OnCreateManager later sets 120
            // by 120 on the holders it receives.
            this.Image.RequestedDimensions = new Size(250, 150);

            this.VideoInformation = view.D<LinearLayout>(2131493341);
        }

        public TextView TextViewTitle
        {
            get { return this.textViewTitle; }
            private set { textViewTitle = value; }
        }

        public TextView TextViewDuration
        {
            get { return this.textViewDuration; }
            private set { this.textViewDuration = value; }
        }

        public TextView TextViewPlacedAt
        {
            get { return this.textViewPlacedAt; }
            private set { this.textViewPlacedAt = value; }
        }

        public TextView TextViewNumberOfViews
        {
            get { return this.textViewNumberOfViews; }
            private set { this.textViewNumberOfViews = value; }
        }

        public DWImageView Image
        {
            get { return this.image; }
            private set { this.image = value; }
        }

        public LinearLayout VideoInformation
        {
            get { return this.videoInformation; }
            private set { this.videoInformation = value; }
        }

        public override RA View
        {
            get { return this.view; }
            set { this.view = value; }
        }

        public override TDataObject DataObject
        {
            get { return this.dataObject; }
            set { this.dataObject = value; }
        }

        public override object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public override void ApplyTheme()
        {
            // Key and colour pairs handed to FX.I, whose result becomes the title's text colour.
            var pairs = new List<KeyValuePair<int, int>>();

            // When Style.T reports true for this parameter key, the same parameter colour is added
            // under two state keys, so the list ends up with either one or three entries.
            if (Style.T(HRV.W(16237), true))
            {
                pairs.Add(new KeyValuePair<int, int>(16842913, (int)Style.Parameters[HRV.W(16237)]));
                pairs.Add(new KeyValuePair<int, int>(16842919, (int)Style.Parameters[HRV.W(16237)]));
            }

            // The key-0 entry carrying TitleColor is always appended last. Example: with the
            // parameter present the array is [16842913→p, 16842919→p, 0→TitleColor]; without it,
            // just [0→TitleColor].
            pairs.Add(new KeyValuePair<int, int>(0, (int)Style.TitleColor));

            this.TextViewTitle.SetTextColor(FX.I(pairs.ToArray()));

            AndroidExtensions.ApplyTypefaceFilter(this.TextViewTitle, Style, global::Android.Graphics.TypefaceStyle.Bold, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));

            // Placed-at, duration and view-count texts share SubscriptColor and the same typeface
            // filter call, while the title alone is passed the Bold style.
            this.TextViewPlacedAt.SetTextColor(Style.SubscriptColor);
            AndroidExtensions.ApplyTypefaceFilter(this.TextViewPlacedAt, Style, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));

            this.TextViewDuration.SetTextColor(Style.SubscriptColor);
            AndroidExtensions.ApplyTypefaceFilter(this.TextViewDuration, Style, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));

            this.TextViewNumberOfViews.SetTextColor(Style.SubscriptColor);
            AndroidExtensions.ApplyTypefaceFilter(this.TextViewNumberOfViews, Style, vzb.Wma(@"◀㽺㡺㕺㑺㡺㑺㳺㙺㰺㔺㔺㡺㰺ⴺ㽺㑺㢺", 28));

            // The panel step is skipped when the lookup in the constructor returned null.
            if (this.VideoInformation != null)
            {
                global::Android.Graphics.Color secondaryBackgroundColor = Style.Parameters[HRV.W(38283)], tertiaryBackgroundColor = Style.Parameters[HRV.W(33954)];

                // Uses whichever of the two parameter colours is more opaque, and the tertiary one
                // wins on equal alpha. Example: secondary alpha 0 and tertiary alpha 255 gives
                // tertiary; both at 200 also gives tertiary.
                this.VideoInformation.SetBackgroundColor(secondaryBackgroundColor.A > tertiaryBackgroundColor.A ? secondaryBackgroundColor : tertiaryBackgroundColor);
            }
        }

        public override void OnText(string value)
        {
            // No callback in this holder writes the placed-at or view-count texts; only the title
            // and duration receive text here.
            AndroidExtensions.J(this.TextViewTitle, value, true);
        }

        public override void OnSubText(string value)
        {
            // Sub text goes into the duration view.
            AndroidExtensions.ajh(this.TextViewDuration, value, true);
        }

        public override void OnImage(string value)
        {
            // Only the URL is set here; the dimensions come from the earlier RequestedDimensions
            // assignment.
            this.Image.ImageUrl = value;
        }
    }
}
