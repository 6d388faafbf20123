/*
 * Draws a row of star images for a numeric rating and lets the user change it by touch. Initialize
 * tints three star bitmaps with colours from the current style, creates one weighted image view
 * per star and sets the starting rating. Touches are mapped to whole or half-star values, clamped
 * to the allowed range, and stored through the Rating setter. That setter copies the value into
 * Value, pushes it to any bound input parameter and redraws the stars. Setting ParameterBinding
 * works the other way, reading the bound value into the rating.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Graphics.Drawables;
using MitaDex;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Color = Android.Graphics.Color;
using PointF = System.Drawing.PointF;

namespace Pelvedor
{
    class DWRatingControl : DWLinearLayout, IInputControl
    {
        /// <summary>
        /// Left and right margins, in pixels, applied to each star view.
        /// </summary>
        const int kDefaultLeftMargin = 5;
        const int kDefaultMidMargin = 5;
        float _rating;
        float _maxRating = 5;
        Drawable notSelectedStar;
        Drawable selectedStar;
        Drawable halfSelectedStar;
        Size kDefaultMinStarSize = new Size(5, 5);
        Size minStarSize;
        /// <summary>
        /// Touch results are clamped to minAllowedRating..maxAllowedRating, which Initialize sets
        /// to 1 and 5.
        /// </summary>
        float minAllowedRating;
        float maxAllowedRating;
        List<DWImageView> starViews;
        bool isEditable = true;
        private WSInputParameter parameterBinding;
        public DWRatingControl(Context context) : base(context)
        {
            SetOrientation(Orientation.Horizontal);
            Initialize();
        }

        public DWRatingControl(Context context, IControlDataBinding binding, Style style) : base(context, binding, style)
        {
            Initialize();
        }

        public DWRatingControl(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        void Initialize()
        {
            this.GenerateId();

            // Full and half stars take the text colour and the empty star takes the background
            // colour at 0.7 alpha.
            CreateHalfSelectedStar(AppData.CurrentItem.Style.Colors["ControlTextColor"]);
            CreateSelectedStar(AppData.CurrentItem.Style.Colors["ControlTextColor"]);
            CreateNotSelectedStar(AppData.CurrentItem.Style.Colors["ControlBackgroundColor"].FromAlpha(0.7f));

            starViews = new List<DWImageView>();
            minStarSize = kDefaultMinStarSize;
            minAllowedRating = 1;
            maxAllowedRating = _maxRating;
            // This first set fills in Value before any star view exists; the binding is still null
            // so Bind does nothing, and SetupView redraws once the views are added.
            Rating = minAllowedRating;
            HalfStarsEnabled = true;

            SetupView();
        }

        internal void CreateHalfSelectedStar(Color color)
        {
            // Disposes any previous tinted drawable before replacing it, so the star can be
            // retinted by calling this again.
            if (!halfSelectedStar.IsDisposed()){
                halfSelectedStar.Dispose();
                halfSelectedStar = null;
            }

            var texture = (ImageHandler.GetResourceDrawable(Resource.Drawable.BT_Rating_On50x50) as BitmapDrawable).Bitmap;
            halfSelectedStar = new DWBitmapDrawable(texture.Copy()).SetColor(color, useAlpha: false);
        }

        internal void CreateSelectedStar(Color color)
        {
            if (!selectedStar.IsDisposed()){
                selectedStar.Dispose();
                selectedStar = null;
            }

            var texture = (ImageHandler.GetResourceDrawable(Resource.Drawable.BT_Rating_On) as BitmapDrawable).Bitmap;
            selectedStar = new DWBitmapDrawable(texture.Copy()).SetColor(color, useAlpha: false);
        }

        internal void CreateNotSelectedStar(Color color)
        {
           if (!notSelectedStar.IsDisposed()){
                notSelectedStar.Dispose();
                notSelectedStar = null;
            }
            var texture = (ImageHandler.GetResourceDrawable(Resource.Drawable.BT_Rating_Off) as BitmapDrawable).Bitmap;
            notSelectedStar = new DWBitmapDrawable(texture.Copy()).SetColor(color, useAlpha: false);
        }

        void SetupView()
        {
            for (int i = 0; i < _maxRating; i++){
                DWImageView star = new DWImageView(Context);
                // Each star fills its cell with weight 1, so the stars share the row width equally
                // after margins.
                var starParams = new LayoutParams(-1, -1);
                starParams.Weight = 1;
                starParams.SetMargins(kDefaultLeftMargin, 0, kDefaultMidMargin, 0);
                star.LayoutParameters = starParams;

                starViews.Add(star);
                AddView(star);
            }
            RefreshStars();
        }

        void CleanUp()
        {
            if (!notSelectedStar.IsDisposed()){
                notSelectedStar.Dispose();
                notSelectedStar = null;
            }

            if (!selectedStar.IsDisposed()){
                selectedStar.Dispose();
                selectedStar = null;
            }

            if (!halfSelectedStar.IsDisposed()){
                halfSelectedStar.Dispose();
                halfSelectedStar = null;
            }

            if (starViews != null){
                starViews.Clear();
                starViews = null;
            }
        }

        /// <summary>
        /// Every touch action, moves included, re-evaluates the rating, so dragging across the row
        /// updates it continuously; returning true keeps the gesture coming to this view.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            HandleTouchAtLocation(new PointF(e.GetX(), e.GetY()));
            return true;
        }

        void HandleTouchAtLocation(PointF touchLocation)
        {
            if (!IsEditable) return;

            float newRating = 0;
            // Scans from the rightmost star leftwards and stops at the first star the touch lies
            // to the right of. With half stars each star is split into thirds: for star index 2 at
            // x=100 with width 60 the chunk is 20, so x>140 gives 3, x>120 gives 2.5 and x>100
            // gives 2.
            for (int i = starViews.Count - 1; i >= 0; i--){
                DWImageView star = starViews[i];
                if (HalfStarsEnabled){
                    int starWidthChunks = star.Width / 3;
                    if (touchLocation.X > star.GetX() + starWidthChunks * 2){
                        newRating = (i + 1);
                        break;
                    }else if (touchLocation.X > star.GetX() + starWidthChunks){
                        newRating = (i + 0.5f);
                        break;
                    }else if (touchLocation.X > star.GetX()){
                        newRating = i;
                        break;
                    }
                }else{
                    if (touchLocation.X > star.GetX()){
                        newRating = (i + 1);
                        break;
                    }
                }
            }

            // A touch left of every star leaves 0, which the lower clamp raises to
            // minAllowedRating.
            newRating = System.Math.Max(minAllowedRating, newRating);
            newRating = System.Math.Min(maxAllowedRating, newRating);

            Rating = newRating;
        }

        Drawable MergeImage(Drawable image1, Drawable image2)
        {
            return new LayerDrawable(new[] { image1, image2 });
        }

        internal bool HalfStarsEnabled { get; set; }

        internal bool IsEditable
        {
            get
            {
                return isEditable;
            }

            set
            {
                isEditable = value;
            }
        }

        internal float Rating
        {
            get
            {
                return _rating;
            }

            // The setter does not clamp; a value set in code goes straight to Value, the binding
            // and the display.
            set
            {
                _rating = value;
                Value = _rating;
                Bind();
                RefreshStars();
            }
        }

        internal int MaxRating { set { SetMaxRating(value); } }

        /// <summary>
        /// Rounds only for display: with half stars 3.3 becomes round(6.6)/2 = 3.5 and 3.2 becomes
        /// 3.0; without them 3.5 becomes 4, because midpoints round away from zero.
        /// </summary>
        float GetNormalizedRating()
        {
            float rating = _rating;
            if (HalfStarsEnabled)
                rating = (float)System.Math.Round(rating * 2, MidpointRounding.AwayFromZero) / 2;
            else
                rating = (float)System.Math.Round((double)rating, MidpointRounding.AwayFromZero);

            return rating;
        }

        public bool IsRequired
        {
            get;
            set;
        }

        public string DataType
        {
            get;
            set;
        }

        public WSInputParameter ParameterBinding
        {
            get
            {
                return parameterBinding;
            }
            set
            {
                parameterBinding = value;
                // Normalises the type name, for example "xsd:Double" becomes "double"; a null type
                // becomes an empty string.
                DataType = (value.DataType ?? string.Empty).ToLower().Replace("xsd:", string.Empty);
                UpdateControlFromBinding();
            }
        }

        public void Bind()
        {
            // Writes the current Value to the bound parameter; without a binding nothing is
            // written.
            if (ParameterBinding != null)
            {
                Validate();
                ParameterBinding.SetValue(GetValue(), false);
            }
        }

        public bool Validate()
        {
            return true;
        }

        public bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;
            return Validate();
        }

        public object GetValue()
        {
            return Value;
        }

        public void Reset()
        {
            Rating = 0;
        }

        /// <summary>
        /// Picks each star's image from the rounded rating: for 2.5, stars 0 and 1 are full, star 2
        /// gets a new layered empty-plus-half drawable, and stars 3 and 4 are empty.
        /// </summary>
        void RefreshStars()
        {
            var rating = GetNormalizedRating();
            for (int i = 0; i < starViews.Count; i++){
                DWImageView star = starViews[i];
                if (rating >= (i + 1))
                    star.SetImage(selectedStar);
                else if (rating > i)
                    star.SetImage(MergeImage(notSelectedStar, halfSelectedStar));
                else
                    star.SetImage(notSelectedStar);

                star.Invalidate();
            }
        }

        void SetMaxRating(int maxRating)
        {
            // The allowed maximum follows the new star count only while it still equals the old
            // count.
            if (maxAllowedRating == _maxRating) maxAllowedRating = maxRating;
            _maxRating = maxRating;

            // Existing star views are detached and rebuilt, so after this call the number of stars
            // matches the new maximum.
            for (int i = 0; i < starViews.Count; i++)
                starViews[i].RemoveFromParent();

            starViews.Clear();
            SetupView();

            this.Invalidate();
            RefreshStars();
        }

        /// <summary>
        /// Reads the bound parameter's value when bound, otherwise the current Value, converts it
        /// with DBDouble and applies it as the rating, which writes it back through Bind.
        /// </summary>
        private void UpdateControlFromBinding()
        {
            Double lValue = 0;
            if (ParameterBinding != null)
                lValue = MitaDex.Global.DBDouble(ParameterBinding.GetValue());
            else
                lValue = MitaDex.Global.DBDouble(GetValue());

            this.Value = lValue;
            this.Rating = (float)lValue;
        }
    }
}
