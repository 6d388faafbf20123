// Stand-in for Mono.Android's Android.Widget.Switch: a two-state toggle (a CompoundButton) that shows TextOn or
// TextOff on its thumb, drawn with a thumb and a track drawable.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
	public partial class Switch : CompoundButton
	{
		string textOn = string.Empty, textOff = string.Empty;
		Drawable thumbDrawable, trackDrawable;

		public Switch(Context context) : this(context, null)
		{
		}

		public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
			{
				textOn = attrs.GetAttributeValue(Android.Views.LayoutInflater.AndroidNamespace, "textOn") ?? textOn;
				textOff = attrs.GetAttributeValue(Android.Views.LayoutInflater.AndroidNamespace, "textOff") ?? textOff;
			}
		}

		public Switch(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string TextOn
		{
			get { return textOn; }
			set
			{
				textOn = value ?? string.Empty;
				RequestLayout();
			}
		}

		public string TextOff
		{
			get { return textOff; }
			set
			{
				textOff = value ?? string.Empty;
				RequestLayout();
			}
		}

		public Drawable ThumbDrawable
		{
			get { return thumbDrawable; }
			set
			{
				thumbDrawable = value;
				Invalidate();
			}
		}

		public Drawable TrackDrawable
		{
			get { return trackDrawable; }
			set
			{
				trackDrawable = value;
				Invalidate();
			}
		}
	}
}
