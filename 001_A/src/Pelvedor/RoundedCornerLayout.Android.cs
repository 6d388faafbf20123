#region Using Directives

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using Java.Interop;
using static Android.Graphics.Paint;

#endregion

namespace Pelvedor
{
    /// <summary>
    /// Layout that arbitrarily clips its contents via an alpha mask 
    /// (hence allows to create interesting "voided" designs)
    /// </summary>
    internal class RoundedCornerLayout : FrameLayout, ILayoutTemplateControl
    {
        /// <summary>
        /// Created on the first draw and reused until it is disposed, recycled or the canvas size
        /// changes.
        /// </summary>
        Bitmap maskBitmap;
        Paint paint;
        Paint maskPaint;
        float cornerRadius;
        ILayoutTemplateControl control;
        Color borderColor;
        int borderWidth;
        Paint borderPaint;
        #region Constructors

        internal RoundedCornerLayout(Context context, ILayoutTemplateControl control, float cornerRadius = 0f, Color borderColor = default, int borderWidth = 0) : base(context)
        {
            Init(context, null, 0, control, cornerRadius, borderColor, borderWidth);
        }

        internal RoundedCornerLayout(Context context, IAttributeSet attrs, float cornerRadius = 0f, Color borderColor = default, int borderWidth = 0) : base(context, attrs)
        {
            Init(context, attrs, 0, control, cornerRadius, borderColor, borderWidth);
        }

        internal RoundedCornerLayout(Context context, IAttributeSet attrs, int defStyle, ILayoutTemplateControl control, float cornerRadius = 0f, Color borderColor = default, int borderWidth = 0) : base(context, attrs, defStyle)
        {
            Init(context, attrs, defStyle, control, cornerRadius, borderColor, borderWidth);
        }

        void Init(Context context, IAttributeSet attrs, int defStyle, ILayoutTemplateControl control, float cornerRadius, Color borderColor, int borderWidth)
        {
            this.control = control;
            this.cornerRadius = cornerRadius;
            this.borderColor = borderColor;
            this.borderWidth = borderWidth;
            (control as global::Android.Views.View).AddTo (this);
            
            // Forwards disposal of the wrapped control to subscribers of this layout. A layout made
            // from an attribute set wraps no control.
            if (control != null)
                control.OnDispose += () => OnDispose.Dispatch();

            // Create a paint to draw the alpha mask
            this.paint = new Paint(PaintFlags.AntiAlias);

            this.maskPaint = new Paint(PaintFlags.AntiAlias | PaintFlags.Dither);
            // With Clear, every pixel where the mask is opaque is erased from the destination.
            maskPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));

            // A border is drawn only for a colour that is neither default nor transparent.
            // Otherwise borderPaint stays null.
            if(borderColor != default(Color) && borderColor != Color.Transparent)
            {
                borderPaint = new Paint(PaintFlags.AntiAlias);
                borderPaint.SetStyle(Paint.Style.Stroke);
                borderPaint.Color = borderColor;
                borderPaint.StrokeWidth = borderWidth;
            }
            // Allow overdraw
            SetWillNotDraw(false);
        }

        void RoundedCornerLayout_LayoutChange(object sender, LayoutChangeEventArgs e)
        {
            // Force a redraw of the mask bitmap
            PostInvalidate();
        }

        #endregion

        #region Methods

        public override void Draw(Canvas canvas)
        {
            // A zero-sized canvas is skipped, because a bitmap cannot be created with zero width
            // or height.
            if(canvas.Height <= 0 || canvas.Width <= 0)
            {
                return;
            }
            // Create a bitmap with the same size as this view
            Bitmap bitmap = Bitmap.CreateBitmap(canvas.Width, canvas.Height, Bitmap.Config.Argb8888);
            // Content is drawn offscreen first, so the mask erases only this view's pixels and not
            // what already lies on the real canvas.
            Canvas offscreenCanvas = new Canvas(bitmap);

            // Draw this view's content on the offscreen bitmap
            base.Draw(offscreenCanvas);

            // Create the mask bitmap if it doesn't exist yet
            if(maskBitmap == null || maskBitmap.IsDisposed() || maskBitmap.IsRecycled || maskBitmap.Width != canvas.Width || maskBitmap.Height != canvas.Height) 
            {
                // The mask is sized to the current canvas.
                maskBitmap = CreateMask(canvas.Width, canvas.Height);
            }

            // Draw the mask on the offscreen bitmap in clear the area not to be drawn (outside the mask)
            offscreenCanvas.DrawBitmap(maskBitmap, 0, 0, maskPaint);

            // Draw the masked bitmap on the canvas
            canvas.DrawBitmap(bitmap, 0, 0, paint);

            // draw a border
            if(borderPaint != null)
            {
                // The stroke is centred on the bounds, so about half of borderWidth falls outside
                // the view and is cut off.
                canvas.DrawRoundRect (new RectF (0, 0, offscreenCanvas.Width, offscreenCanvas.Height), cornerRadius, cornerRadius, borderPaint);
            }
        }

        Bitmap CreateMask(int width, int height)
        {
            // Create a bitmap for the mask
            Bitmap maskBitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Alpha8);
            Canvas offscreenCanvasForMask = new Canvas(maskBitmap);

            // Create a paint to render the mask bitmap
            Paint maskPaint = new Paint(PaintFlags.AntiAlias);
            // Only alpha matters in an Alpha8 bitmap. White makes the rectangle fully opaque.
            maskPaint.Color = Color.White;

            //paint<->mask is visible only where the mask bitmap is opaque

            // Draw a white square roundRect to the mask bitmap to allow the whole canvas to be drawn
            offscreenCanvasForMask.DrawRect(0, 0, width, height, maskPaint);

            // Replace the color with Clear wherever the rounded rect has to be drawn to make it invisible
            maskPaint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));
            // Afterwards the mask is opaque only in the corner areas outside the rounded
            // rectangle. Those are the pixels that maskPaint clears in Draw.
            offscreenCanvasForMask.DrawRoundRect(new RectF(0, 0, width, height), cornerRadius, cornerRadius, maskPaint);

            return maskBitmap;
        }

        #endregion
        /// <summary>
        /// Binding and Value pass straight through to the wrapped control.
        /// </summary>
        public IControlDataBinding Binding
        {
            get
            {
                return this.control.Binding;
            }
            set
            {
                this.control.Binding = value;
            }
        }

        public object Value
        {
            get
            {
                return this.control.Value;
            }
            set
            {
                this.control.Value = value;
            }
        }

        public event Action OnDispose;
    }
}
