/*
 * Radio button drawn entirely by hand as one segment of a segmented control. It paints a vertical
 * gradient chosen by the checked state, centred white text and a black stroked border. base.OnDraw
 * is not called, so no part of the stock radio button appears. OnSizeChanged keeps textX at half
 * the width.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Color = Android.Graphics.Color;
using Rect  = Android.Graphics.Rect;
using Paint = Android.Graphics.Paint;
using Android.Graphics;
using Android.Graphics.Drawables;

// ReSharper disable once CheckNamespace

namespace A
{
    sealed class SegmentButton : RadioButton
    {
        float textX;
        /// <summary>
        /// Label size in pixels as Paint.TextSize uses it, starting at 16; the next OnDraw applies
        /// it.
        /// </summary>
        float textSize;

        public SegmentButton(Context context) : base(context)
        {
            textSize = 16;
        }

        public SegmentButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.textSize = 16;
        }

        public float LabelTextSize 
        {
            get { return textSize; }
            set { textSize = value; }
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            var text = Text;
            var paint = new Paint
            {
                AntiAlias = true,
                TextSize = textSize,
                TextAlign = global::Android.Graphics.Paint.Align.Center
            };

            // The measured width of a string from OJK.N is added to half the height to place the
            // text baseline.
            float offset = paint.MeasureText(OJK.N(97186));

            if (Checked)
            {
                // Each colour constant is ORed with 0xFF000000 to fill its alpha byte, so the
                // gradient is opaque. Only the colour pair differs between the checked and
                // unchecked branches.
                var r = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new[] { Convert.ToInt32(14474460) | unchecked((int)0xFF000000), Convert.ToInt32(1118481) | unchecked((int)0xFF000000) });
                r.Bounds = new Rect(0, 0, Width, Height);
                r.Draw(canvas);
                paint.Color = Color.White;
            }
            else
            {
                var r = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new[] { Convert.ToInt32(10855845) | unchecked((int)0xFF000000), Convert.ToInt32(0) | unchecked((int)0xFF000000) });
                r.Bounds = new Rect(0, 0, Width, Height);
                r.Draw(canvas);
                paint.Color = Color.White;
            }

            var y = Height / 2 + offset;
            canvas.DrawText(text, textX, y, paint);


            Paint border = new Paint();
            border.Color = Color.Black;
            border.SetStyle(Android.Graphics.Paint.Style.Stroke);

            Rect canvasSize = new Rect(0, 0, Width, Height);

            // The border is drawn last, so it lies over the gradient and the text.
            canvas.DrawRect(canvasSize, border);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // With Align.Center, the x given to DrawText is the centre of the text, so a width of
            // 200 puts it at 100.
            textX = w * 0.5f;
        }
    }
}
