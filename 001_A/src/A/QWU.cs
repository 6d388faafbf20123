/*
 * Draws a scanner overlay. It masks the bands above and below a fixed framing rectangle, centers
 * white text in each band, and shows either a result bitmap inside the frame or a pulsing
 * horizontal laser line. While no bitmap is set, each OnDraw advances the laser alpha and
 * schedules a redraw of the frame area 80 ms later, so the overlay animates itself until
 * UU(Bitmap) supplies a result. The static UU pair keeps one shared copy of the latest byte array
 * under a lock, apart from any instance. UU(ResultPoint) gathers points into a capped list.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using ZXing;

namespace A
{
    internal sealed class QWU : View
    {
        private const long FrameDelay = 80L;
        private const int BitmapAlpha = 160;
        private const int MaxResultPoints = 20;
        private const int InvalidateMargin = 6;
        private Paint paint;
        private Bitmap resultBitmap;
        private Color maskColor;
        private Color resultColor;
        private Color frameColor;
        private Color laserColor;
        private Color resultPointColor;
        private int scannerAlphaIndex;
        private List<ResultPoint> possibleResultPoints;
        private string topText;
        private string bottomText;
        /// <summary>
        /// The alpha rises from 0 to 255 and falls back over 8 frames. At 80 ms per frame, one full
        /// pulse takes 640 ms.
        /// </summary>
        private int[] scannerAlphas = new int[] { 0, 64, 128, 192, 255, 192, 128, 64 };

        public QWU(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public QWU(Context context) : base(context)
        {
            paint = new Paint(PaintFlags.AntiAlias);
            maskColor = Color.Gray;
            resultColor = Color.Red;
            frameColor = Color.Black;
            laserColor = Color.Red;
            resultPointColor = Color.LightCoral;
            scannerAlphaIndex = 0;
            // The capacity of 5 is only an initial size; the list grows up to the cap enforced in
            // UU(ResultPoint).
            possibleResultPoints = new List<ResultPoint>(5);
            SetBackgroundColor(Color.Transparent);
        }

        /// <summary>
        /// Static, so the lock and the buffer are shared by every instance.
        /// </summary>
        private static object bufferLock = new object();
        private static byte[] buffer = null;

        /// <summary>
        /// Returns the shared array itself, not a copy, so a caller sees later calls to UU(byte[])
        /// overwrite its contents.
        /// </summary>
        public static byte[] UU()
        {
            lock (bufferLock)
            {
                return buffer;
            }
        }

        public static void UU(byte[] data)
        {
            // Null input is ignored and leaves the previous buffer in place.
            if (data == null)
            {
                return;
            }

            lock (bufferLock)
            {
                // The buffer is reallocated only when the length changes. Two 100-byte inputs in a
                // row reuse the same array and overwrite it in place.
                if (buffer == null || buffer.Length != data.Length)
                {
                    buffer = new byte[data.Length];
                }

                data.CopyTo(buffer, 0);
            }
        }

        private Android.Graphics.Rect GetFramingRect()
        {
            // Fixed pixel coordinates from 10,10 to 200,200, independent of screen density and
            // view size.
            return new Android.Graphics.Rect(10, 10, 200, 200);
        }

        public string TopText
        {
            get { return topText; }
            set { topText = value; }
        }

        public string BottomText
        {
            get { return bottomText; }
            set { bottomText = value; }
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Density scales the text size. At density 2.0, the 16f text size becomes 32 px.
            float a = Context.Resources.DisplayMetrics.Density;
            var b = GetFramingRect();

            if (b == null)
            {
                return;
            }

            int c = canvas.Width;
            int d = canvas.Height;

            // The mask is red once a result bitmap exists and gray before. Alpha is set after
            // Color because assigning Color also replaces the alpha.
            paint.Color = (resultBitmap != null) ? resultColor : maskColor;
            paint.Alpha = 100;

            // Only the bands above and below the frame are masked. With this frame, these are rows
            // 0 to 10 and rows 201 to the canvas height.
            canvas.DrawRect(0f, 0f, c, b.Top, paint);
            canvas.DrawRect(0f, b.Bottom + 1, c, d, paint);

            // Draw top text                        

            var topPaint = new TextPaint();
            topPaint.Color = Color.White;
            topPaint.TextSize = 16f*a;

            var topLayout = new StaticLayout(TopText, topPaint, canvas.Width, global::Android.Text.Layout.Alignment.AlignCenter,
                1f, 0.0f, false);
            // Save and Restore keep the translation from shifting the drawing that follows.
            int topState = canvas.Save();
            var topbounds = new Rect();
            // TopText must be set before drawing, since its Length is read here.
            topPaint.GetTextBounds(TopText, 0, TopText.Length, topbounds);
            canvas.Translate(0.0f, b.Top/2 - topLayout.Height/2);
            topLayout.Draw(canvas);
            canvas.Restore();

            // Draw bottom text        

            var botText = new StaticLayout(BottomText, topPaint, canvas.Width, global::Android.Text.Layout.Alignment.AlignCenter,
                1f, 0.0f, false);

            int bottomState = canvas.Save();
            var botbounds = new Rect();
            // BottomText, like TopText, must be non-null when the view draws.
            topPaint.GetTextBounds(BottomText, 0, BottomText.Length, botbounds);
            // Centers the text in the band below the frame. With Bottom 200, a canvas height of
            // 800 and a 40 px layout, the offset is 200 + 300 - 20 = 480.
            canvas.Translate(0.0f, b.Bottom + (canvas.Height - b.Bottom)/2 - botText.Height/2);
            botText.Draw(canvas);
            canvas.Restore();

            if (resultBitmap != null)
            {
                paint.Alpha = BitmapAlpha;
                // The bitmap is scaled to fill the frame rectangle and drawn at alpha 160.
                canvas.DrawBitmap(resultBitmap, null, new RectF(b.Left, b.Top, b.Right, b.Bottom), paint);
            }
            else
            {
                paint.Color = frameColor;
                paint.Color = laserColor;
                paint.Alpha = scannerAlphas[scannerAlphaIndex];

                // The index wraps modulo 8, so the pulse repeats indefinitely.
                scannerAlphaIndex = (scannerAlphaIndex + 1)%scannerAlphas.Length;

                int middle = b.Height()/2 + b.Top;
                // A 3 px line spans the full width at the frame's middle. With Top 10 and Height
                // 190, middle is 105, so the line covers 104 to 107.
                canvas.DrawRect(0f, middle - 1, c, middle + 2, paint);


                // Only the frame plus a 6 px margin is invalidated, 80 ms later. No redraw is
                // posted once a result bitmap exists, so the laser then stops.
                PostInvalidateDelayed(FrameDelay,
                    b.Left - InvalidateMargin,
                    b.Top - InvalidateMargin,
                    b.Right + InvalidateMargin,
                    b.Bottom + InvalidateMargin);
            }

            base.OnDraw(canvas);
        }

        public void UU(Bitmap bitmap)
        {
            resultBitmap = bitmap;
            // Invalidate draws the bitmap branch on the next pass.
            Invalidate();
        }

        public void UU(ZXing.ResultPoint point)
        {
            List<ResultPoint> a = possibleResultPoints;
            // The list itself serves as the lock, guarding concurrent additions.
            lock (a)
            {
                a.Add(point);
                int b = a.Count;

                // When the count exceeds 20, the oldest entries are removed down to 10. At 21
                // points, 11 are removed and 10 remain.
                if (b > MaxResultPoints)
                {
                    a.RemoveRange(0, b - 10);
                }
            }
        }
    }
}
