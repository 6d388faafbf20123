/*
 * Binds and styles list rows that show a title, a duration, two subscript texts and a thumbnail,
 * and registers a video widget that reuses those rows. The view manager looks up its child views
 * once from a widget frame and colours them from the theme in ApplyTheme. It then receives row
 * values through the Fill methods. InternalVideoWidget lets the base video widget fill each row
 * and then shrinks the thumbnail request.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Pelvedor;

namespace A
{
	sealed class ContentListWidgetViewManager<T> : DWSectionListWidgetViewManager<T>
	{		
		private LinearLayout _videoInformation;

		/// <summary>
		/// The Xamarin.Android runtime uses this handle-and-ownership form when it wraps an
		/// existing Java instance; it looks up no child views.
		/// </summary>
		public ContentListWidgetViewManager(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership)
			: base(ptr, ownership)
		{
		}

		public ContentListWidgetViewManager(Style theme)
			: base(theme)
		{
		}
					
		/// <summary>
		/// Child views are resolved once here. ApplyTheme and the Fill methods use these properties
		/// without null checks; only VideoInformation is checked.
		/// </summary>
		public ContentListWidgetViewManager (WidgetFrame wf, Style theme)
			: base (wf, theme)
		{
			TextViewTitle = wf.Find<TextView> (2131493072);
			TextViewDuration = wf.Find<TextView> (2131493286);
			TextViewPlacedAt = wf.Find<TextView> (2131493334);
			TextViewNumberOfViews = wf.Find<TextView>(2131493331);
			Image = wf.Find<DWImageView>(2131493332);			
			Image.RequestedDimensions = new System.Drawing.Size(250, 150);
			VideoInformation = wf.Find<LinearLayout>(2131493341);
		}
				
		public TextView TextViewTitle { get; private set; }
		public TextView TextViewDuration { get; private set; }
		public TextView TextViewPlacedAt { get; private set; }
		public TextView TextViewNumberOfViews { get; private set; }
		public DWImageView Image { get; private set; }
		public LinearLayout VideoInformation
		{
			get
			{
				return _videoInformation;
			}
			private set
			{
				_videoInformation = value;
			}
		}

        public override WidgetFrame View { get; set; }
		public override T DataObject { get; set; }
		public override object Tag { get; set; }

		public override void ApplyTheme ()
		{
			var statelist = new List<KeyValuePair<int , int>>();

			// The selected and pressed states get the active colour only when the theme defines
			// one. The zero-keyed default title colour is appended after them, so with no active
			// colour the list holds just that one entry.
			if (Theme.HasColor(StyleMapping.Active, true))
			{
				statelist.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StateSelected, (int) Theme.Colors[StyleMapping.Active]));
				statelist.Add(new KeyValuePair<int, int>(Android.Resource.Attribute.StatePressed, (int) Theme.Colors[StyleMapping.Active]));
			}

			statelist.Add(new KeyValuePair<int , int> (0, (int) Theme.TitleColor));

			TextViewTitle.SetTextColor (ColorStates.CreateFrom (statelist.ToArray ()));
			AndroidExtensions.SetStyle (TextViewTitle, Theme, TypefaceStyle.Bold, "");

			TextViewPlacedAt.SetTextColor (Theme.SubscriptColor);
			AndroidExtensions.SetStyle (TextViewPlacedAt, Theme, "");

			TextViewDuration.SetTextColor(Theme.SubscriptColor);
			AndroidExtensions.SetStyle (TextViewDuration, Theme, "");

			TextViewNumberOfViews.SetTextColor(Theme.SubscriptColor);
			AndroidExtensions.SetStyle (TextViewNumberOfViews, Theme, "");

			if (VideoInformation != null)
			{				
				// The more opaque of the margin and border colours wins. Margin alpha 0 and border
				// alpha 255 gives the border colour, and equal alphas also give the border because
				// the comparison is strict.
				var backgroundColor = Theme.Colors[StyleMapping.Margin];
				var borderColor = Theme.Colors[StyleMapping.Border];
				VideoInformation.SetBackgroundColor(backgroundColor.A > borderColor.A ? backgroundColor : borderColor);
			}
		}

		public override void FillTitle (string title)
		{
            AndroidExtensions.SetTextOrHide(TextViewTitle, title, true);
		}

		public override void FillDuration (string value)
		{
            AndroidExtensions.ShowTextOrHide(TextViewDuration, value, true);
		}

		public override void FillImage (string link)
		{			
			Image.ImageUrl = link;
		}
	}

	[WidgetRegistration("InternalVideo", 2, "rss")]
	sealed class InternalVideoWidget : VideoWidget
	{
		public InternalVideoWidget()
			: base(2130903178)
		{
		}
		
		public InternalVideoWidget(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
		
		/// <summary>
		/// Runs the base fill first and then replaces the thumbnail request with 120x120. This
		/// overrides any earlier size, such as the 250x150 set by the frame constructor.
		/// </summary>
		protected override void FillWidget(ContentListWidgetViewManager<VideoItem> manager)
		{
			base.FillWidget(manager);
			
			manager.Image.RequestedDimensions = new System.Drawing.Size(120, 120);
		}
	}
}
