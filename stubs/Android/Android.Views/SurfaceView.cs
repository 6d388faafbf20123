// Stand-in for Mono.Android's Android.Views.SurfaceView: a view whose content another producer draws (video,
// camera). There is no such producer here; the view takes its place in the tree.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public partial class SurfaceView : View
	{
		public SurfaceView(Context context) : base(context)
		{
		}

		public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public SurfaceView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		SurfaceHolder holder;

		public ISurfaceHolder Holder
		{
			get { return holder ?? (holder = new SurfaceHolder()); }
		}

		// The pixel format asked of the surface, for the host.
		internal Format Format
		{
			get { return holder != null ? holder.Format : Format.Opaque; }
		}

		sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
		{
			public Format Format { get; private set; } = Format.Opaque;

			public void SetFormat(Format format)
			{
				Format = format;
			}
		}

		public bool ZOrderOnTop { get; private set; }

		public void SetZOrderOnTop(bool onTop)
		{
			ZOrderOnTop = onTop;
		}
	}
}
