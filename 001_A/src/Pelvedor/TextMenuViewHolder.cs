/*
 * View holder for a menu row of an ApplicationItem, showing a title and an icon. ApplyTheme picks
 * the row color: the style's SelectionColor for items the data object reports as HighlightItem, or
 * the title color otherwise. It stores that color in a field, which SetImage then uses to tint the
 * icon. ApplyTheme therefore has to run, with DataObject set, before SetImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;

namespace Pelvedor
{
	internal class TextMenuViewHolder : Java.Lang.Object, IViewHolder<ApplicationItem>
	{
		Style _style;
		/// <summary>
		/// This stays default(Color) until ApplyTheme runs with a non-null DataObject. An icon set
		/// before that gets the default color in its normal state.
		/// </summary>
		Color clr;

		public TextView Title { get; private set; }
		public DWImageView Image { get; private set; }
		public BaseView View { get; set; }
		public ApplicationItem DataObject { get; set; }
		public Object Tag { get; set; }

		public Style Style
		{
			get
			{
				return _style ?? Style.FetchByContext(View != null ? View.Context : null);
			}
			set
			{
				_style = value;
			}
		}

		public TextMenuViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public TextMenuViewHolder()
		{
		}


		public TextMenuViewHolder(Style style)
		{
			Style = style;
		}

		public TextMenuViewHolder(BaseView instance) : this(instance, null)
		{
		}

		public TextMenuViewHolder(BaseView instance, Style style)
		{
			View = instance;
			Style = style ?? Style.FetchByContext(instance.Context);
			Title = instance.FindView<TextView>(Resource.Id.View_DWSingleImageTextCell_Title);
			Image = View.FindView<DWImageView>(Resource.Id.ImageViewTitle);
		}

		public void SetTitle(string value)
		{
			Title.SetNormalText(value);
		}

		public void SetSubTitle(string value)
		{
		}

		public void SetImage(string imageUrl)
		{
			DWStateListDrawable activatedState = new DWStateListDrawable();
			if (Style.HasColor("SelectionTextColor"))
			{
				// The selected and pressed icon states use SelectionTextColor and are added before
				// the state-0 entry that covers every other state.
				activatedState.AddState(View, global::Android.Resource.Attribute.StateSelected, imageUrl, Style.Colors["SelectionTextColor"], default(Color));
				activatedState.AddState(View, global::Android.Resource.Attribute.StatePressed, imageUrl, Style.Colors["SelectionTextColor"], default(Color));
			}
			activatedState.AddState(View, 0, imageUrl, clr, default(Color));

			Image.SetImage(activatedState);
		}

		public void ApplyTheme()
		{
			// Without a data object, neither the title color nor the stored icon color is updated.
			if (DataObject != null)
			{
				var states = new List<KeyValuePair<int, int>>();
				if (Theme.HasColor("SelectionTextColor"))
				{
					states.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, (int)Style.Colors["SelectionTextColor"]));
					states.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, (int)Style.Colors["SelectionTextColor"]));
				}

				string modifier, titleColor;
				if (DataObject.BackgroundThemeAppItem("HighlightItem", out modifier, out titleColor))
				{
					// For highlighted items, the SelectionColor lookup is passed TitleColor as its
					// fallback.
					clr = Style.ColorWithFallback("SelectionColor", Style.TitleColor);
				}
				else
				{
					clr = Style.TitleColor;
				}

				states.Add(new KeyValuePair<int, int>(0, (int)clr));
				Title.SetTextColor(ColorUtil.CreateColorStateList(states.ToArray()));
				Title.SetFont(Style);
			}
		}

		public void ApplyDesignerTheme()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Title.Destroy();
				Image.Destroy();
				View.Destroy();
				Title = null;
				Image = null;
				View = null;
			}
			base.Dispose(disposing);
		}

		public void Cleanup()
		{
		}
	}
}
