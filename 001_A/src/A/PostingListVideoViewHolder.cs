/*
 * Binds one row of a video posting list. The constructor that takes a view fetches the title,
 * duration, placement-time and view-count text views, an image view and an information layout from
 * that view once, and keeps them in properties. CB then colors and styles those views from LE. ME,
 * NE and OE push title text, duration text and an image URL into the same views. The handle-only
 * and style-only constructors fetch nothing, so they leave every view property null.
 */
namespace A
{
	using System.Collections.Generic;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Color = Android.Graphics.Color;

	internal sealed class PostingListVideoViewHolder<T> : LV<T> where T : JRB.LIB
	{
		private Android.Widget.TextView textViewTitle;

		private Android.Widget.TextView textViewDuration;

		private Android.Widget.TextView textViewPlacedAt;

		private Android.Widget.TextView textViewNumberOfViews;

		private Pelvedor.DWImageView image;

		private Android.Widget.LinearLayout videoInformation;

		private UW view;

		/// <summary>
		/// DataObject, Tag and View are backed by plain fields and add no logic of their own.
		/// </summary>
		private T dataObject;

		private object tag;

		public Android.Widget.TextView TextViewTitle
		{
			get
			{
				return this.textViewTitle;
			}
			private set
			{
				this.textViewTitle = value;
			}
		}

		public Android.Widget.TextView TextViewDuration
		{
			get
			{
				return this.textViewDuration;
			}
			private set
			{
				this.textViewDuration = value;
			}
		}

		public Android.Widget.TextView TextViewPlacedAt
		{
			get
			{
				return this.textViewPlacedAt;
			}
			private set
			{
				this.textViewPlacedAt = value;
			}
		}

		public Android.Widget.TextView TextViewNumberOfViews
		{
			get
			{
				return this.textViewNumberOfViews;
			}
			private set
			{
				this.textViewNumberOfViews = value;
			}
		}

		public Pelvedor.DWImageView Image
		{
			get
			{
				return this.image;
			}
			private set
			{
				this.image = value;
			}
		}

		public Android.Widget.LinearLayout VideoInformation
		{
			get
			{
				return this.videoInformation;
			}
			private set
			{
				this.videoInformation = value;
			}
		}

		public override UW View
		{
			get
			{
				return this.view;
			}
			set
			{
				this.view = value;
			}
		}
		public override T DataObject
		{
			get
			{
				return this.dataObject;
			}
			set
			{
				this.dataObject = value;
			}
		}
		public override object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		/// <summary>
		/// This is the Xamarin constructor that wraps an existing Java object, and it looks up no
		/// child views.
		/// </summary>
		public PostingListVideoViewHolder(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public PostingListVideoViewHolder(Pelvedor.Style style) : base(style)
		{
		}

		public PostingListVideoViewHolder(UW view, Pelvedor.Style style) : base(view, style)
		{
			this.TextViewTitle = view.A<Android.Widget.TextView>(2131427520);
			this.TextViewDuration = view.A<Android.Widget.TextView>(2131427726);
			this.TextViewPlacedAt = view.A<Android.Widget.TextView>(2131427773);
			this.TextViewNumberOfViews = view.A<Android.Widget.TextView>(2131427770);
			this.Image = view.A<Pelvedor.DWImageView>(2131427771);
			// The requested size is fixed here, before OE ever assigns an ImageUrl, and it stays
			// 250 by 150 for every URL.
			this.Image.RequestedDimensions = new global::System.Drawing.Size(250, 150);
			this.VideoInformation = view.A<Android.Widget.LinearLayout>(2131427780);
		}

		public override void CB()
		{
		    // These are pairs of state attribute and color. The selected and pressed pairs share
		    // one LE.A entry and are added only when LE.B accepts that key. They always come
		    // before the key-0 pair that carries LE.TitleColor.
		    var list = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<int, int>>();
		    if (LE.B(ZCD.A(64222), true))
			{
				list.Add(new global::System.Collections.Generic.KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, (int) LE.A[ZCD.A(64222)]));
				list.Add(new global::System.Collections.Generic.KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, (int) LE.A[ZCD.A(64222)]));
			}
			list.Add(new global::System.Collections.Generic.KeyValuePair<int, int>(0, (int) LE.TitleColor));
			TextViewTitle.SetTextColor(JBB.A(list.ToArray()));
			Pelvedor.AndroidExtensions.A(TextViewTitle, LE, Android.Graphics.TypefaceStyle.Bold, "");
			TextViewPlacedAt.SetTextColor(LE.SubscriptColor);
			Pelvedor.AndroidExtensions.A(TextViewPlacedAt, LE, "");
			TextViewDuration.SetTextColor(LE.SubscriptColor);
			Pelvedor.AndroidExtensions.A(TextViewDuration, LE, "");
			TextViewNumberOfViews.SetTextColor(LE.SubscriptColor);
			Pelvedor.AndroidExtensions.A(TextViewNumberOfViews, LE, "");
			// Only VideoInformation is null-checked; the four text views are used directly.
			if (this.VideoInformation != null)
			{
			    var @color = LE.A[ZCD.A(103253)];
			    var color2 = LE.A[ZCD.A(103192)];
			    // Picks whichever color has the higher alpha, and color2 wins ties. For example,
			    // alphas 200 and 128 give @color, while 128 and 128 give color2.
			    this.VideoInformation.SetBackgroundColor((@color.A > color2.A) ? @color : color2);
			}
		}
		public override void ME(string text)
		{
			Pelvedor.AndroidExtensions.B(this.TextViewTitle, text, true);
		}
		public override void NE(string text)
		{
			Pelvedor.AndroidExtensions.jfb(this.TextViewDuration, text, true);
		}
		public override void OE(string url)
		{
			this.Image.ImageUrl = url;
		}
	}
}
