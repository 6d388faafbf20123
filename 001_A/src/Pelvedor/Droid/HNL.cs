/*
 * Draws an overlay for a camera preview. OnDraw shades the bands above and below a fixed framing
 * rectangle, centres TopText in the upper band and BottomText in the lower band, and then draws
 * one of two things. If a result bitmap is set, it is drawn into the rectangle. Otherwise a
 * full-width line is drawn whose alpha steps through scannerAlpha, and a redraw is rescheduled
 * every AnimationDelay. LL(Bitmap) switches between these two modes. The static LL overloads keep
 * a lock-guarded copy of the latest frame bytes that every instance shares, and LL(ResultPoint)
 * appends to a lock-guarded list that is trimmed once it grows past MaxResultPoints.
 */
namespace Pelvedor.Droid {
  using System;
  using System.Collections.Generic;
  using global::Android.Content;
  using global::Android.Graphics;
  using global::Android.Runtime;
  using global::Android.Util;
  using global::Android.Views;
  using ZXing;
  using Pelvedor.Droid;

  /**
  * This view is overlaid on top of the camera preview. It adds the viewfinder rectangle and partial
  * transparency outside it, as well as the laser scanner animation.
  */
  internal sealed class HNL: global::Android.Views.View {
    /// <summary>
    /// The delay in milliseconds passed to PostInvalidateDelayed between animation steps.
    /// </summary>
    const long AnimationDelay = 80L;
    /// <summary>
    /// The alpha out of 255 used when drawing the result bitmap.
    /// </summary>
    const int CurrentPointOpacity = 160;

    const int MaxResultPoints = 20;
    const int PointSize = 6;

    private Paint framePaint;
    private Bitmap resultBitmap;
    private Color maskColor;
    private Color resultColor;
    private Color frameColor;
    private Color laserColor;
    private Color resultPointColor;

    /// <summary>
    /// The alpha ramps from 0 to 255 and back, one step per drawn frame. At 80 ms per step, one
    /// full cycle of 8 steps takes about 640 ms.
    /// </summary>
    int[] scannerAlpha = {
      0,
      64,
      128,
      192,
      255,
      192,
      128,
      64
    };

    /// <summary>
    /// Indexes scannerAlpha; it advances and wraps on each frame that draws the line.
    /// </summary>
    private int scannerAlphaIndex = 0;
    private List<ZXing.ResultPoint> possibleResultPoints;
    private string topText = null;
    private string bottomText = null;

    public HNL(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership): base(handle, ownership) {}

    public HNL(Context  context): base(context) {
      this.framePaint = new Paint(PaintFlags.AntiAlias);
      this.maskColor = Color.Gray;
      this.resultColor = Color.Red;
      this.frameColor = Color.Black;
      this.laserColor = Color.Red;
      this.resultPointColor = Color.LightCoral;
      this.scannerAlphaIndex = 0;
      this.possibleResultPoints = new List<ZXing.ResultPoint>(5);
      // The transparent background lets the preview show through everywhere OnDraw does not paint.
      SetBackgroundColor(Color.Transparent);
    }

    /// <summary>
    /// Static, so the lock and the frame buffer are shared by every instance in the process.
    /// </summary>
    static object frameLock = new object();

    static byte[] frameBuffer = null;

    /// <summary>
    /// The lock guards only the read of the reference. The array returned is the shared buffer that
    /// LL(byte[]) later overwrites in place.
    /// </summary>
    public static byte[] LL() {
      lock (frameLock) {
        return frameBuffer;
      }
    }

    /// <summary>
    /// Null input is ignored and the previous frame is kept. The buffer is reallocated only when
    /// the length changes, so frames of the same size reuse one array.
    /// </summary>
    public static void LL(byte[] data) {
      if (data == null) {
        return;
      }
      lock (HNL.frameLock) {
        if (frameBuffer == null || frameBuffer.Length != data.Length) {
          frameBuffer = new byte[data.Length];
        }

        data.CopyTo(frameBuffer,0);
      }
    }

    /// <summary>
    /// The fixed rectangle runs from left 10, top 10 to right 200, bottom 200, in pixels that are
    /// not scaled by density.
    /// </summary>
    Rect GetFramingRect() {
      return new global::Android.Graphics.Rect(10, 10, 200, 200);
    }

    public string TopText {
      get {return  this.topText;}
      set {this.topText = value;}
    }

    public string BottomText {
      get {return this.bottomText;}
      set {this.bottomText = value;}
    }

    protected override void OnDraw(Canvas canvas) {
      float density = this.Context.Resources.DisplayMetrics.Density;
      Rect r = GetFramingRect();

      if (r == null) {
        return;
      }

      int width = canvas.Width;
      int height = canvas.Height;

      // The mask is resultColor while a result bitmap is set and maskColor otherwise, drawn at
      // alpha 100 of 255.
      framePaint.Color = resultBitmap != null ? resultColor : maskColor;
      framePaint.Alpha = 100;
      // Only the bands above and below are shaded. With the fixed rectangle these are rows 0 to 10
      // and rows 201 to the canvas height.
      canvas.DrawRect(0, 0, width, r.Top, framePaint);
      canvas.DrawRect(0, r.Bottom + 1, width, height, framePaint);

      // The text size is 16 scaled by density, so a density of 2 gives 32 px.
      var paint = new global::Android.Text.TextPaint {
        Color = global::Android.Graphics.Color.White,
        TextSize = 16 * density
      };

      // TopText and BottomText must be set before the first draw, because their Length is read
      // below.
      var layout = new global::Android.Text.StaticLayout(TopText, paint, canvas.Width, global::Android.Text.Layout.Alignment.AlignCenter, 1, 0, false);

      int savedCanvasState = canvas.Save();

      var topBounds = new global::Android.Graphics.Rect();
      paint.GetTextBounds(TopText, 0, TopText.Length, topBounds);

      // Centres the text in the band above the rectangle using integer division. With r.Top 10 and
      // a layout height of 40, the offset is 5 - 20 = -15.
      canvas.Translate(0, r.Top/2 - layout.Height/2);
      layout.Draw(canvas);
      // Restore undoes the translation so later drawing uses the original origin.
      canvas.Restore();

      var bottomLayout = new global::Android.Text.StaticLayout(BottomText, paint, canvas.Width, global::Android.Text.Layout.Alignment.AlignCenter, 1, 0, false);
      int cState = canvas.Save();
      var bottomBounds = new global::Android.Graphics.Rect();
      paint.GetTextBounds(BottomText, 0, BottomText.Length, bottomBounds);

      // Centres the text in the band below. With a canvas height of 800, r.Bottom 200 and a layout
      // height of 40, the offset is 200 + 300 - 20 = 480.
      canvas.Translate(0, r.Bottom + (canvas.Height - r.Bottom)/2- bottomLayout.Height/2);

      bottomLayout.Draw(canvas);
      canvas.Restore();

      if (resultBitmap != null) {
        framePaint.Alpha = HNL.CurrentPointOpacity;
        // The bitmap is scaled to fill the framing rectangle.
        canvas.DrawBitmap(resultBitmap, null, new global::Android.Graphics.RectF(r.Left, r.Top, r.Right, r.Bottom), framePaint);
      } else {
        framePaint.Color = frameColor;
        framePaint.Color = laserColor;
        framePaint.Alpha = scannerAlpha[scannerAlphaIndex];
        scannerAlphaIndex = (scannerAlphaIndex + 1) % scannerAlpha.Length;
        // With the fixed rectangle, middle is 190 / 2 + 10 = 105, so the line covers rows 104 to
        // 107.
        int middle = r.Height() / 2 + r.Top;
        canvas.DrawRect(0, middle - 1, width, middle + 2, framePaint);

        // Only the framing rectangle plus a 6 px margin is marked for redraw. The animation keeps
        // running for as long as no bitmap is set.
        PostInvalidateDelayed(HNL.AnimationDelay, r.Left - 6, r.Top - 6,  r.Right + 6, r.Bottom + 6);
      }

      base.OnDraw(canvas);
    }

    /// <summary>
    /// A non-null bitmap stops the line animation on the next draw, and null brings the animation
    /// back.
    /// </summary>
    public void LL(global::Android.Graphics.Bitmap bitmap) {
      this.resultBitmap = bitmap;
      Invalidate();
    }

    /// <summary>
    /// Locks on the list itself. Once there are 21 points, the oldest 11 are removed and the newest
    /// 10 are kept.
    /// </summary>
    public void LL(ZXing.ResultPoint point) {
      var points = this.possibleResultPoints;
      lock (points) {
        points.Add(point);
        int size = points.Count;

        if (size > MaxResultPoints) {
          points.RemoveRange(0, size - 10);
        }
      }
    }
  }
}
