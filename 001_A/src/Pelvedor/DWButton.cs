using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MitaDex;
using Pelvedor.Helpers;

namespace Pelvedor
{
	/// <summary>
	/// Button in the app's style: the style's font, and, once ButtonType is set, the theme's button
	/// pictures for that kind of button (pressed, selected and normal), tinted with DefaultColor.
	/// Clicks are raised through OnClick (subclasses hook in by overriding HandleClickInternal).
	/// </summary>
	internal partial class DWButton : Button, ILayoutTemplateControl
	{
		DWButtonType buttonType = DWButtonType.None;
		EventHandler clicked;
		bool disposed;

		public DWButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public DWButton(Context context) : this(context, (Style)null)
		{
		}

		public DWButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(null);
		}

		public DWButton(Context context, Style style) : base(context)
		{
			Initialize(style);
		}

		public DWButton(Context context, IControlDataBinding binding, Style style) : base(context)
		{
			Binding = binding;
			Initialize(style);
		}

		public DWButton(Context context, DWButtonType buttonType, Style style) : base(context)
		{
			Initialize(style);
			ButtonType = buttonType;
		}

		public DWButton(Context context, DWButtonType buttonType, Style style, CacheMode cacheMode) : base(context)
		{
			CacheMode = cacheMode;
			Initialize(style);
			ButtonType = buttonType;
		}

		/// <summary>
		/// The theme's pictures for the kind of button when the theme has them, else the given
		/// picture.
		/// </summary>
		public DWButton(Context context, DWButtonType buttonType, Drawable image, Style style) : base(context)
		{
			Initialize(style);
			if (Style.HasCustomButton(buttonType, null) || image == null)
				ButtonType = buttonType;
			else
			{
				this.buttonType = buttonType;
				SetBackgroundDrawable(image);
			}
		}

		void Initialize(Style style)
		{
			Style = style ?? Style.FetchByContext(Context);
			this.SetFont(Style);
			base.Click += (sender, e) => HandleClickInternal(sender, e);
		}

		internal Style Style { get; set; }

		/// <summary>
		/// How the theme's button pictures are kept in the drawable cache.
		/// </summary>
		public CacheMode CacheMode { get; set; } = CacheMode.Lru;

		/// <summary>
		/// Any object the screen wants to keep with the button, e.g. the answer it stands for.
		/// </summary>
		public object DWTag { get; set; }

		public ButtonClickType ClickType { get; set; }

		/// <summary>
		/// Tint of the theme's button pictures; set it before ButtonType.
		/// </summary>
		public Color DefaultColor { get; set; }

		/// <summary>
		/// Setting it dresses the button in the theme's pictures for that kind of button (see
		/// UIHelpers.CreateButtonStateList); None leaves the background as it is.
		/// </summary>
		public DWButtonType ButtonType
		{
			get { return buttonType; }
			set
			{
				buttonType = value;
				if (value != DWButtonType.None && !MemoryUtils.IsDestroyed(this))
					SetDWStateList(UIHelpers.CreateButtonStateList(this, Style, value, DefaultColor));
			}
		}

		/// <summary>
		/// The state list as background; its pictures are registered for this button in the drawable
		/// cache, so they stay while it shows them.
		/// </summary>
		public void SetDWStateList(DWStateListDrawable stateList)
		{
			if (MemoryUtils.IsDestroyed(this))
				return;
			var old = Background;
			if (old != null && old != stateList)
				old.Release(this);
			SetBackgroundDrawable(stateList);
			if (stateList != null)
				DrawableCache.RegisterDrawable(stateList, this);
		}

		/// <summary>
		/// The app's picture as the button, in iconColor (the style's icon colour when default) on
		/// backgroundColor (none when default). A stateful icon shows itself half transparent while
		/// pressed or disabled.
		/// </summary>
		public void SetIcon(int resourceId, bool stateful, Color iconColor = default(Color), Color backgroundColor = default(Color))
		{
			var color = iconColor == default(Color) ? Style.IconColor : iconColor;
			var states = new DWStateListDrawable();
			if (stateful)
			{
				var faded = color.FromAlpha(0.5f);
				states.AddColoredResourceState(new[] { -global::Android.Resource.Attribute.StateEnabled }, resourceId, faded, backgroundColor);
				states.AddColoredResourceState(new[] { global::Android.Resource.Attribute.StatePressed }, resourceId, faded, backgroundColor);
			}
			states.AddColoredResourceState(new int[0], resourceId, color, backgroundColor);
			Text = string.Empty;
			SetDWStateList(states);
		}

		public void SetTypeface(Style style, TypefaceStyle typefaceStyle)
		{
			this.SetFont(style, typefaceStyle);
		}

		#region Clicks

		public event EventHandler OnClick
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		// The names other versions of the screens use for OnClick.
		public event EventHandler Clicked
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		public event EventHandler Tapped
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		public event EventHandler ButtonClick
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		public event EventHandler KHL
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		public event EventHandler QI
		{
			add { clicked += value; }
			remove { clicked -= value; }
		}

		/// <summary>
		/// Raises OnClick with the button as sender.
		/// </summary>
		protected virtual void HandleClickInternal(object sender, EventArgs e)
		{
			var handler = clicked;
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region ILayoutTemplateControl

		public IControlDataBinding Binding { get; set; }

		/// <summary>
		/// The bound value is the caption.
		/// </summary>
		public object Value
		{
			get { return Text; }
			set { Text = Global.DBString(value); }
		}

		public event Action OnDispose;

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
				clicked = null;
				OnDispose?.Invoke();
				OnDispose = null;
			}
			base.Dispose(disposing);
		}
	}
}
