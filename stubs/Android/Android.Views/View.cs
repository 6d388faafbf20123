// Stand-in for Mono.Android's Android.Views.View: a node of the in-memory view tree. Ids, tags, visibility, layout
// parameters, padding, frame, focus and listeners are kept and read back; clicks, long clicks, touches and keys
// reach the listeners and the C# events as on a device. There is no screen: drawing is done only when asked.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public partial class View : Java.Lang.Object
	{
		public const int NoId = -1;

		static int nextGeneratedId = 1;

		int id = NoId;
		ViewStates visibility = ViewStates.Visible;
		ViewGroup.LayoutParams layoutParameters;
		int paddingLeft, paddingTop, paddingRight, paddingBottom;
		int left, top, right, bottom;
		int measuredWidth, measuredHeight;
		int minimumWidth, minimumHeight;
		bool enabled = true, focused, selected, activated, pressed, clickable, longClickable;
		bool attached;
		float alpha = 1f;
		Dictionary<int, Java.Lang.Object> keyedTags;
		Drawable background;
		Color? backgroundColor;
		IOnClickListener onClickListener;
		EventHandler click;
		IOnLongClickListener onLongClickListener;
		EventHandler<LongClickEventArgs> longClick;
		IOnTouchListener onTouchListener;
		EventHandler<TouchEventArgs> touch;
		EventHandler<FocusChangeEventArgs> focusChange;
		EventHandler<KeyEventArgs> keyPress;
		ViewTreeObserver viewTreeObserver;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context)
		{
			ApplyAttributes(attrs);
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Context = Peer?.Context;
		}

		// A second wrapper, made over the handle of a view in the tree, acts on that view: on a device both are one Java
		// object, whose state (id, tags, children, visibility, frame, measure, listeners) they share.
		internal View Peer
		{
			get { return JavaObject as View; }
		}

		public Context Context { get; private set; }

		public virtual Resources Resources
		{
			get { return Context != null ? Context.Resources : null; }
		}

		// The attributes that every view takes from a layout file.
		void ApplyAttributes(IAttributeSet attrs)
		{
			if (attrs == null)
				return;
			int viewId = attrs.GetAttributeResourceValue(LayoutInflater.AndroidNamespace, "id", NoId);
			if (viewId != NoId)
				Id = viewId;
			string value = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "visibility");
			if (value == "invisible")
				Visibility = ViewStates.Invisible;
			else if (value == "gone")
				Visibility = ViewStates.Gone;
			string tag = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "tag");
			if (tag != null)
				Tag = new Java.Lang.String(tag);
			int padding = LayoutInflater.Dimension(attrs, "padding", -1);
			if (padding >= 0)
				SetPadding(padding, padding, padding, padding);
			SetPadding(LayoutInflater.Dimension(attrs, "paddingLeft", paddingLeft), LayoutInflater.Dimension(attrs, "paddingTop", paddingTop),
				LayoutInflater.Dimension(attrs, "paddingRight", paddingRight), LayoutInflater.Dimension(attrs, "paddingBottom", paddingBottom));
			enabled = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "enabled", true);
			clickable = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "clickable", clickable);
			string description = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "contentDescription");
			if (description != null)
				ContentDescription = description;
		}

		// Identity

		public virtual int Id
		{
			get { return Peer?.Id ?? id; }
			set { if (Peer != null) Peer.Id = value; else id = value; }
		}

		public static int GenerateViewId()
		{
			// Generated ids stay below the range of the app's own resource ids (0x7f......).
			return Interlocked.Increment(ref nextGeneratedId) & 0x00FFFFFF;
		}

		// The tag is kept on the Java side, which a second wrapper over this view shares.
		public virtual Java.Lang.Object Tag
		{
			get { return JavaObject is View view ? view.Tag : tag; }
			set { if (JavaObject is View view) view.Tag = value; else tag = value; }
		}
		Java.Lang.Object tag;

		public virtual Java.Lang.Object GetTag(int key)
		{
			if (Peer != null)
				return Peer.GetTag(key);
			Java.Lang.Object tag;
			return keyedTags != null && keyedTags.TryGetValue(key, out tag) ? tag : null;
		}

		public virtual void SetTag(int key, Java.Lang.Object tag)
		{
			if (Peer != null)
			{
				Peer.SetTag(key, tag);
				return;
			}
			if (keyedTags == null)
				keyedTags = new Dictionary<int, Java.Lang.Object>();
			keyedTags[key] = tag;
		}

		public virtual string ContentDescription
		{
			get { return Peer != null ? Peer.ContentDescription : contentDescription; }
			set { if (Peer != null) Peer.ContentDescription = value; else contentDescription = value; }
		}
		string contentDescription;

		// The tree

		public IViewParent Parent
		{
			get { return Peer != null ? Peer.Parent : parent; }
			internal set { parent = value; }
		}
		IViewParent parent;

		public virtual View RootView
		{
			get
			{
				View view = Peer ?? this;
				while (view.Parent is View)
					view = (View)view.Parent;
				return view;
			}
		}

		public View FindViewById(int id)
		{
			if (id == NoId)
				return null;
			if (JavaObject is View view)
				return view.FindViewById(id);
			return FindViewTraversal(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		protected internal virtual View FindViewTraversal(int id)
		{
			return this.id == id ? this : null;
		}

		protected internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag)
		{
			return Tag != null && Tag.Equals(tag) ? this : null;
		}

		public bool IsAttachedToWindow
		{
			get { return Peer?.IsAttachedToWindow ?? attached; }
		}

		internal void DispatchAttached(bool value)
		{
			if (attached == value)
				return;
			attached = value;
			if (value)
			{
				OnAttachedToWindow();
				viewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
			}
			else
			{
				OnDetachedFromWindow();
				viewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs(this));
			}

			ViewGroup group = this as ViewGroup;
			if (group != null)
				for (int i = 0; i < group.ChildCount; i++)
					group.GetChildAt(i).DispatchAttached(value);
		}

		protected virtual void OnFinishInflate()
		{
		}

		internal void FinishInflate()
		{
			OnFinishInflate();
		}

		protected virtual void OnAttachedToWindow()
		{
		}

		protected virtual void OnDetachedFromWindow()
		{
		}

		public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow
		{
			add { if (Peer != null) Peer.ViewAttachedToWindow += value; else viewAttachedToWindow += value; }
			remove { if (Peer != null) Peer.ViewAttachedToWindow -= value; else viewAttachedToWindow -= value; }
		}
		EventHandler<ViewAttachedToWindowEventArgs> viewAttachedToWindow;

		public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow
		{
			add { if (Peer != null) Peer.ViewDetachedFromWindow += value; else viewDetachedFromWindow += value; }
			remove { if (Peer != null) Peer.ViewDetachedFromWindow -= value; else viewDetachedFromWindow -= value; }
		}
		EventHandler<ViewDetachedFromWindowEventArgs> viewDetachedFromWindow;

		public virtual IBinder WindowToken
		{
			get { return IsAttachedToWindow ? RootWindowToken : null; }
		}

		internal IBinder RootWindowToken
		{
			get
			{
				View root = RootView;
				if (root.windowToken == null)
					root.windowToken = new Binder();
				return root.windowToken;
			}
		}

		IBinder windowToken;

		public ViewTreeObserver ViewTreeObserver
		{
			get
			{
				View root = RootView;
				if (root.viewTreeObserver == null)
					root.viewTreeObserver = new ViewTreeObserver();
				return root.viewTreeObserver;
			}
		}

		// State

		public virtual ViewStates Visibility
		{
			get { return Peer?.Visibility ?? visibility; }
			set
			{
				if (Peer != null)
				{
					Peer.Visibility = value;
					return;
				}
				if (visibility == value)
					return;
				visibility = value;
				OnVisibilityChanged(this, value);
				RequestLayout();
			}
		}

		protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility)
		{
		}

		public virtual bool IsShown
		{
			get
			{
				View view = Peer ?? this;
				while (view != null)
				{
					if (view.visibility != ViewStates.Visible)
						return false;
					view = view.Parent as View;
				}
				return true;
			}
		}

		public virtual bool Enabled
		{
			get { return Peer?.Enabled ?? enabled; }
			set
			{
				if (Peer != null)
				{
					Peer.Enabled = value;
					return;
				}
				enabled = value;
				Invalidate();
			}
		}

		public virtual bool Clickable
		{
			get { return Peer?.Clickable ?? clickable; }
			set { if (Peer != null) Peer.Clickable = value; else clickable = value; }
		}

		public virtual bool LongClickable
		{
			get { return Peer?.LongClickable ?? longClickable; }
			set { if (Peer != null) Peer.LongClickable = value; else longClickable = value; }
		}

		public virtual bool Selected
		{
			get { return JavaObject is View view ? view.Selected : selected; }
			set
			{
				if (JavaObject is View view)
					view.Selected = value;
				selected = value;
				Invalidate();
			}
		}

		public virtual bool Activated
		{
			get { return Peer?.Activated ?? activated; }
			set { if (Peer != null) Peer.Activated = value; else activated = value; }
		}

		public virtual bool Pressed
		{
			get { return Peer?.Pressed ?? pressed; }
			set { if (Peer != null) Peer.Pressed = value; else pressed = value; }
		}

		public virtual bool Focusable
		{
			get { return JavaObject is View view ? view.Focusable : focusable; }
			set { if (JavaObject is View view) view.Focusable = value; else focusable = value; }
		}
		bool focusable;

		public virtual bool FocusableInTouchMode
		{
			get { return Peer?.FocusableInTouchMode ?? focusableInTouchMode; }
			set { if (Peer != null) Peer.FocusableInTouchMode = value; else focusableInTouchMode = value; }
		}
		bool focusableInTouchMode;

		public virtual bool IsFocused
		{
			get { return Peer?.IsFocused ?? focused; }
		}

		public virtual bool HasFocus
		{
			get { return FindFocus() != null; }
		}

		public virtual View FindFocus()
		{
			if (Peer != null)
				return Peer.FindFocus();
			return focused ? this : null;
		}

		public bool RequestFocus()
		{
			return RequestFocus(FocusSearchDirection.Down);
		}

		public bool RequestFocus(FocusSearchDirection direction)
		{
			if (Peer != null)
				return Peer.RequestFocus(direction);
			if (!Focusable && !FocusableInTouchMode || visibility != ViewStates.Visible || !enabled)
				return false;
			View current = RootView.FindFocus();
			if (current == this)
				return true;
			if (current != null)
				current.SetFocused(false);
			SetFocused(true);
			return true;
		}

		// The next view that can take focus in the direction: the views of the window in tree order, the one after this
		// (Forward, Down, Right) or before it (Backward, Up, Left); null at the end.
		public View FocusSearch(FocusSearchDirection direction)
		{
			if (Peer != null)
				return Peer.FocusSearch(direction);
			var order = new System.Collections.Generic.List<View>();
			Collect(RootView, order);
			int index = order.IndexOf(this);
			bool back = direction == FocusSearchDirection.Backward || direction == FocusSearchDirection.Up || direction == FocusSearchDirection.Left;
			for (int i = index + (back ? -1 : 1); i >= 0 && i < order.Count; i += back ? -1 : 1)
			{
				var v = order[i];
				if (v != this && (v.Focusable || v.FocusableInTouchMode) && v.visibility == ViewStates.Visible && v.enabled)
					return v;
			}
			return null;
		}

		static void Collect(View view, System.Collections.Generic.List<View> order)
		{
			order.Add(view);
			var group = view as ViewGroup;
			if (group == null || view.visibility != ViewStates.Visible)
				return;
			for (int i = 0; i < group.ChildCount; i++)
				Collect(group.GetChildAt(i), order);
		}

		public virtual void ClearFocus()
		{
			if (Peer != null)
				Peer.ClearFocus();
			else
				SetFocused(false);
		}

		void SetFocused(bool value)
		{
			if (focused == value)
				return;
			focused = value;
			OnFocusChanged(value, FocusSearchDirection.Down, null);
			focusChange?.Invoke(this, new FocusChangeEventArgs(value));
		}

		protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
		{
		}

		// Layout parameters, padding and frame

		public virtual ViewGroup.LayoutParams LayoutParameters
		{
			get { return JavaObject is View view ? view.LayoutParameters : layoutParameters; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value", "Layout parameters cannot be null");
				if (JavaObject is View view)
					view.LayoutParameters = value;
				layoutParameters = value;
				RequestLayout();
			}
		}

		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
			if (Peer != null)
			{
				Peer.SetPadding(left, top, right, bottom);
				return;
			}
			paddingLeft = left;
			paddingTop = top;
			paddingRight = right;
			paddingBottom = bottom;
			RequestLayout();
		}

		public virtual int PaddingLeft { get { return Peer?.PaddingLeft ?? paddingLeft; } }
		public virtual int PaddingTop { get { return Peer?.PaddingTop ?? paddingTop; } }
		public virtual int PaddingRight { get { return Peer?.PaddingRight ?? paddingRight; } }
		public virtual int PaddingBottom { get { return Peer?.PaddingBottom ?? paddingBottom; } }

		public int Left
		{
			get { return Peer?.Left ?? left; }
			set { if (Peer != null) Peer.Left = value; else left = value; }
		}

		public int Top
		{
			get { return Peer?.Top ?? top; }
			set { if (Peer != null) Peer.Top = value; else top = value; }
		}

		public int Right
		{
			get { return Peer?.Right ?? right; }
			set { if (Peer != null) Peer.Right = value; else right = value; }
		}

		public int Bottom
		{
			get { return Peer?.Bottom ?? bottom; }
			set { if (Peer != null) Peer.Bottom = value; else bottom = value; }
		}

		public int Width
		{
			get { return Right - Left; }
		}

		public int Height
		{
			get { return Bottom - Top; }
		}

		public virtual float TranslationX
		{
			get { return Peer?.TranslationX ?? translationX; }
			set { if (Peer != null) Peer.TranslationX = value; else translationX = value; }
		}

		public virtual float TranslationY
		{
			get { return Peer?.TranslationY ?? translationY; }
			set { if (Peer != null) Peer.TranslationY = value; else translationY = value; }
		}
		float translationX, translationY;

		public float GetX()
		{
			return Left + TranslationX;
		}

		public void SetX(float x)
		{
			TranslationX = x - Left;
		}

		public float GetY()
		{
			return Top + TranslationY;
		}

		public void SetY(float y)
		{
			TranslationY = y - Top;
		}

		public virtual float Alpha
		{
			get { return Peer?.Alpha ?? alpha; }
			set
			{
				if (Peer != null)
				{
					Peer.Alpha = value;
					return;
				}
				alpha = value;
				Invalidate();
			}
		}

		public virtual float Rotation { get; set; }

		public virtual int ScrollX
		{
			get { return Peer?.ScrollX ?? scrollX; }
			set { if (Peer != null) Peer.ScrollX = value; else scrollX = value; }
		}

		public virtual int ScrollY
		{
			get { return Peer?.ScrollY ?? scrollY; }
			set { if (Peer != null) Peer.ScrollY = value; else scrollY = value; }
		}
		int scrollX, scrollY;

		public virtual void ScrollTo(int x, int y)
		{
			if (Peer != null)
			{
				Peer.ScrollTo(x, y);
				return;
			}
			if (ScrollX == x && ScrollY == y)
				return;
			int oldX = ScrollX, oldY = ScrollY;
			ScrollX = x;
			ScrollY = y;
			OnScrollChanged(x, y, oldX, oldY);
		}

		protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
		{
			ViewTreeObserver.DispatchScrollChanged();
		}

		public virtual int MinimumWidth
		{
			get { return Peer?.MinimumWidth ?? minimumWidth; }
			set { SetMinimumWidth(value); }
		}

		public virtual int MinimumHeight
		{
			get { return Peer?.MinimumHeight ?? minimumHeight; }
			set { SetMinimumHeight(value); }
		}

		public virtual void SetMinimumWidth(int minWidth)
		{
			if (Peer != null)
			{
				Peer.SetMinimumWidth(minWidth);
				return;
			}
			minimumWidth = minWidth;
			RequestLayout();
		}

		public virtual void SetMinimumHeight(int minHeight)
		{
			if (Peer != null)
			{
				Peer.SetMinimumHeight(minHeight);
				return;
			}
			minimumHeight = minHeight;
			RequestLayout();
		}

		protected virtual int SuggestedMinimumWidth
		{
			get { return minimumWidth; }
		}

		protected virtual int SuggestedMinimumHeight
		{
			get { return minimumHeight; }
		}

		public int MeasuredWidth
		{
			get { return Peer?.MeasuredWidth ?? measuredWidth; }
		}

		public int MeasuredHeight
		{
			get { return Peer?.MeasuredHeight ?? measuredHeight; }
		}

		public bool IsLayoutRequested
		{
			get { return Peer?.IsLayoutRequested ?? layoutRequested; }
			private set { layoutRequested = value; }
		}
		bool layoutRequested;

		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			if (Peer != null)
				Peer.Measure(widthMeasureSpec, heightMeasureSpec);
			else
				OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			this.measuredWidth = measuredWidth;
			this.measuredHeight = measuredHeight;
		}

		public static int GetDefaultSize(int size, int measureSpec)
		{
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.AtMost:
				case MeasureSpecMode.Exactly:
					return MeasureSpec.GetSize(measureSpec);
				default:
					return size;
			}
		}

		public static int ResolveSize(int size, int measureSpec)
		{
			int specSize = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.AtMost:
					return Math.Min(size, specSize);
				case MeasureSpecMode.Exactly:
					return specSize;
				default:
					return size;
			}
		}

		public void Layout(int l, int t, int r, int b)
		{
			if (Peer != null)
			{
				Peer.Layout(l, t, r, b);
				return;
			}
			int oldL = left, oldT = top, oldR = right, oldB = bottom;
			bool changed = l != left || t != top || r != right || b != bottom;
			left = l;
			top = t;
			right = r;
			bottom = b;
			if (changed)
				OnSizeChanged(r - l, b - t, oldR - oldL, oldB - oldT);
			// Views that the layout adds or moves do not ask for another layout, as on the device.
			inLayout = true;
			try
			{
				OnLayout(changed, l, t, r, b);
			}
			finally
			{
				inLayout = false;
			}

			IsLayoutRequested = false;
			if (changed)
				layoutChange?.Invoke(this, new LayoutChangeEventArgs(this, l, t, r, b, oldL, oldT, oldR, oldB));
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}

		public event EventHandler<LayoutChangeEventArgs> LayoutChange
		{
			add { if (Peer != null) Peer.LayoutChange += value; else layoutChange += value; }
			remove { if (Peer != null) Peer.LayoutChange -= value; else layoutChange -= value; }
		}
		EventHandler<LayoutChangeEventArgs> layoutChange;

		bool inLayout;

		// Marks only this view for layout on the next pass; the parent is not told.
		public virtual void ForceLayout()
		{
			if (Peer != null)
				Peer.ForceLayout();
			IsLayoutRequested = true;
		}

		public virtual void RequestLayout()
		{
			if (Peer != null)
			{
				Peer.RequestLayout();
				return;
			}
			if (inLayout)
				return;
			IsLayoutRequested = true;
			if (Parent != null)
			{
				if (!Parent.IsLayoutRequested)
					Parent.RequestLayout();
			}
			else if (attached)
				WindowManagerImpl.Instance.ScheduleTraversal(this);
		}

		public void Invalidate()
		{
			if (Peer != null)
				Peer.Invalidate();
			else
				Invalidated++;
		}

		public void Invalidate(Rect dirty)
		{
			Invalidate();
		}

		public void Invalidate(int l, int t, int r, int b)
		{
			Invalidate();
		}

		public virtual float ScaleX { get; set; } = 1f;

		public virtual float ScaleY { get; set; } = 1f;

		public virtual float RotationX { get; set; }

		public virtual float RotationY { get; set; }

		public virtual float PivotX { get; set; }

		public virtual float PivotY { get; set; }

		public virtual bool CanScrollVertically(int direction)
		{
			return direction < 0 && ScrollY > 0;
		}

		public void PostInvalidate()
		{
			Post(Invalidate);
		}

		public void PostInvalidateDelayed(long delayMilliseconds, int left, int top, int right, int bottom)
		{
			PostDelayed(() => Invalidate(left, top, right, bottom), delayMilliseconds);
		}

		// How often the view was asked to be drawn again; a screen that shows it reads this.
		internal int Invalidated { get; private set; }

		public void GetLocationOnScreen(int[] location)
		{
			GetLocationInWindow(location);
		}

		public void GetLocationInWindow(int[] location)
		{
			float x = 0, y = 0;
			View view = Peer ?? this;
			while (view != null)
			{
				x += view.left + view.TranslationX;
				y += view.top + view.TranslationY;
				View parent = view.Parent as View;
				if (parent != null)
				{
					x -= parent.ScrollX;
					y -= parent.ScrollY;
				}
				view = parent;
			}
			location[0] = (int)x;
			location[1] = (int)y;
		}

		// Hands touches in a wider area than a child's own to that child (see TouchDelegate).
		public TouchDelegate TouchDelegate { get; set; }

		// The view's bounds in its parent's coordinates.
		public void GetHitRect(Rect outRect)
		{
			outRect.Set(Left + (int)TranslationX, Top + (int)TranslationY, Left + (int)TranslationX + Width, Top + (int)TranslationY + Height);
		}

		public virtual void GetDrawingRect(Rect outRect)
		{
			outRect.Left = ScrollX;
			outRect.Top = ScrollY;
			outRect.Right = ScrollX + Width;
			outRect.Bottom = ScrollY + Height;
		}

		// Background and drawing

		public virtual Drawable Background
		{
			get { return JavaObject is View view ? view.Background : background; }
			set
			{
				if (JavaObject is View view)
					view.Background = value;
				background = value;
				backgroundColor = null;
				Invalidate();
			}
		}

		public void SetBackgroundDrawable(Drawable d)
		{
			Background = d;
		}

		public void SetBackgroundResource(int resid)
		{
			Background = resid == 0 ? null : Context.Resources.GetDrawable(resid);
		}

		public virtual void SetBackgroundColor(Color color)
		{
			if (JavaObject is View view)
				view.SetBackgroundColor(color);
			background = null;
			backgroundColor = color;
			Invalidate();
		}

		// The colour set by SetBackgroundColor, for a screen that draws the tree.
		internal Color? BackgroundColor
		{
			get { return JavaObject is View view ? view.BackgroundColor : backgroundColor; }
		}

		public virtual LayerType LayerType { get; private set; }

		public virtual void SetLayerType(LayerType layerType, Paint paint)
		{
			LayerType = layerType;
		}

		public bool DrawingCacheEnabled { get; set; }

		Bitmap drawingCache;

		// The view drawn into a bitmap of its size, kept until the cache is destroyed.
		public Bitmap DrawingCache
		{
			get
			{
				if (drawingCache == null)
					BuildDrawingCache();
				return drawingCache;
			}
		}

		public void BuildDrawingCache()
		{
			if (Width <= 0 || Height <= 0)
				return;
			drawingCache = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
			Draw(new Canvas(drawingCache));
		}

		public void DestroyDrawingCache()
		{
			drawingCache = null;
		}

		// The drawable state (pressed, selected, ...) is read by the drawables when drawn; asking again draws anew.
		public void RefreshDrawableState()
		{
			Invalidate();
		}

		// Draws the view over its siblings: last among its parent's children.
		public virtual void BringToFront()
		{
			ViewGroup parent = Parent as ViewGroup;
			if (parent != null)
				parent.BringChildToFront(Peer ?? this);
		}

		public virtual bool WillNotDraw { get; private set; }

		public void SetWillNotDraw(bool willNotDraw)
		{
			WillNotDraw = willNotDraw;
		}

		public virtual void Draw(Canvas canvas)
		{
			if (Peer != null)
			{
				Peer.Draw(canvas);
				return;
			}
			OnDraw(canvas);
			DispatchDraw(canvas);
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		protected virtual void DispatchDraw(Canvas canvas)
		{
		}

		public bool KeepScreenOn { get; set; }

		public virtual bool VerticalScrollBarEnabled { get; set; }

		public virtual ScrollbarStyles ScrollBarStyle { get; set; }

		public virtual OverScrollMode OverScrollMode { get; set; }

		public virtual StatusBarVisibility SystemUiVisibility { get; set; }

		public virtual TextAlignment TextAlignment { get; set; }

		public virtual LayoutDirection LayoutDirection { get; set; }

		public virtual ImportantForAccessibility ImportantForAccessibility { get; set; }

		public virtual int NextFocusDownId { get; set; }

		public virtual int NextFocusUpId { get; set; }

		public virtual int NextFocusLeftId { get; set; }

		public virtual int NextFocusRightId { get; set; }

		public virtual int NextFocusForwardId { get; set; }

		// Saved state: each view with an id keeps what OnSaveInstanceState gives under its id.

		protected virtual void DispatchSaveInstanceState(SparseArray container)
		{
			if (id == NoId || !SaveEnabled)
				return;
			IParcelable state = OnSaveInstanceState();
			if (state != null)
				container.Put(id, (Java.Lang.Object)state);
		}

		protected virtual void DispatchRestoreInstanceState(SparseArray container)
		{
			if (id == NoId)
				return;
			IParcelable state = container.Get(id) as IParcelable;
			if (state != null)
				OnRestoreInstanceState(state);
		}

		internal void DispatchSaveInstanceStateTo(SparseArray container)
		{
			DispatchSaveInstanceState(container);
		}

		internal void DispatchRestoreInstanceStateFrom(SparseArray container)
		{
			DispatchRestoreInstanceState(container);
		}

		public bool SaveEnabled { get; set; } = true;

		protected virtual IParcelable OnSaveInstanceState()
		{
			return AbsSavedState.EmptyState;
		}

		protected virtual void OnRestoreInstanceState(IParcelable state)
		{
			if (state != null && !(state is AbsSavedState))
				throw new ArgumentException("Wrong state class, expecting View State but received " + state.GetType() + " instead.");
		}

		// The state of a view class, above which the state of its subclass is kept.
		public class BaseSavedState : AbsSavedState
		{
			public BaseSavedState(IParcelable superState) : base(superState)
			{
			}

			public BaseSavedState(Parcel source) : base(source)
			{
			}
		}

		// Animation

		public Animations.Animation Animation { get; set; }

		public void StartAnimation(Animations.Animation animation)
		{
			if (Peer != null)
			{
				Peer.StartAnimation(animation);
				return;
			}
			Animation = animation;
			animation.Start(this);
		}

		public void ClearAnimation()
		{
			if (Animation != null)
				Animation.Cancel();
			Animation = null;
		}

		// Posted work goes to the main looper's queue, as on the device.

		public Handler Handler
		{
			get { return new Handler(Looper.MainLooper); }
		}

		public bool Post(Action action)
		{
			return Handler.Post(action);
		}

		public bool Post(Java.Lang.IRunnable action)
		{
			return Handler.Post(action.Run);
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			return Handler.PostDelayed(action, delayMillis);
		}

		public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis)
		{
			return Handler.PostDelayed(action.Run, delayMillis);
		}

		// Posted work of this runnable not yet run is dropped.
		public bool RemoveCallbacks(Java.Lang.IRunnable action)
		{
			Handler.RemoveCallbacks(action.Run);
			return true;
		}

		// Clicks

		// A second wrapper's handlers become the Java view's click listener and get the wrapper as sender, as the listener
		// that Xamarin makes for an event of a wrapper does.
		public event EventHandler Click
		{
			add
			{
				onClickListener = null;
				click += value;
				clickable = true;
				if (JavaObject is View view)
					view.SetOnClickListener(new ClickForwarder(this));
			}
			remove { click -= value; }
		}

		sealed class ClickForwarder : Java.Lang.Object, IOnClickListener
		{
			readonly View wrapper;

			internal ClickForwarder(View wrapper)
			{
				this.wrapper = wrapper;
			}

			public void OnClick(View v)
			{
				wrapper.click?.Invoke(wrapper, EventArgs.Empty);
			}
		}

		public void SetOnClickListener(IOnClickListener l)
		{
			if (JavaObject is View view)
				view.SetOnClickListener(l);
			click = null;
			onClickListener = l;
			if (l != null)
				clickable = true;
		}

		public virtual bool PerformClick()
		{
			if (JavaObject is View view)
				return view.PerformClick();
			if (onClickListener != null)
			{
				onClickListener.OnClick(this);
				return true;
			}
			if (click != null)
			{
				click(this, EventArgs.Empty);
				return true;
			}
			return false;
		}

		public event EventHandler<LongClickEventArgs> LongClick
		{
			add
			{
				onLongClickListener = null;
				longClick += value;
				longClickable = true;
				if (Peer != null)
					Peer.SetOnLongClickListener(new LongClickForwarder(this));
			}
			remove { longClick -= value; }
		}

		sealed class LongClickForwarder : Java.Lang.Object, IOnLongClickListener
		{
			readonly View wrapper;

			internal LongClickForwarder(View wrapper)
			{
				this.wrapper = wrapper;
			}

			public bool OnLongClick(View v)
			{
				var e = new LongClickEventArgs(true);
				wrapper.longClick?.Invoke(wrapper, e);
				return e.Handled;
			}
		}

		public void SetOnLongClickListener(IOnLongClickListener l)
		{
			if (Peer != null)
				Peer.SetOnLongClickListener(l);
			longClick = null;
			onLongClickListener = l;
			if (l != null)
				longClickable = true;
		}

		public virtual bool PerformLongClick()
		{
			if (Peer != null)
				return Peer.PerformLongClick();
			if (onLongClickListener != null)
				return onLongClickListener.OnLongClick(this);
			if (longClick != null)
			{
				LongClickEventArgs e = new LongClickEventArgs(true);
				longClick(this, e);
				return e.Handled;
			}
			return false;
		}

		// Touches and keys

		public event EventHandler<TouchEventArgs> Touch
		{
			add
			{
				onTouchListener = null;
				touch += value;
				if (Peer != null)
					Peer.SetOnTouchListener(new TouchForwarder(this));
			}
			remove { touch -= value; }
		}

		sealed class TouchForwarder : Java.Lang.Object, IOnTouchListener
		{
			readonly View wrapper;

			internal TouchForwarder(View wrapper)
			{
				this.wrapper = wrapper;
			}

			public bool OnTouch(View v, MotionEvent e)
			{
				var args = new TouchEventArgs(true, e);
				wrapper.touch?.Invoke(wrapper, args);
				return wrapper.touch != null && args.Handled;
			}
		}

		public void SetOnTouchListener(IOnTouchListener l)
		{
			if (Peer != null)
				Peer.SetOnTouchListener(l);
			touch = null;
			onTouchListener = l;
		}

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Peer != null)
				return Peer.DispatchTouchEvent(e);
			if (enabled && onTouchListener != null && onTouchListener.OnTouch(this, e))
				return true;
			if (enabled && touch != null)
			{
				TouchEventArgs args = new TouchEventArgs(true, e);
				touch(this, args);
				if (args.Handled)
					return true;
			}
			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (enabled && TouchDelegate != null && TouchDelegate.OnTouchEvent(e))
				return true;
			if (!clickable && !longClickable)
				return false;
			if (!enabled)
				return true;
			switch (e.Action)
			{
				case MotionEventActions.Down:
					pressed = true;
					if ((Focusable && FocusableInTouchMode) && !focused)
						RequestFocus();
					if (longClickable)
						PostLongPress(() => pressed, PerformLongClick);
					break;
				case MotionEventActions.Up:
					if (pressed && !EndLongPress())
						PerformClick();
					pressed = false;
					break;
				case MotionEventActions.Cancel:
					EndLongPress();
					pressed = false;
					break;
			}
			return true;
		}

		/// <summary>How long a finger stays down before the press is a long press, as on a device (500 ms).</summary>
		internal const int LongPressTimeout = 500;

		Action longPress;
		bool longPressed;

		// A finger that stays down for the long-press timeout long-presses: the check runs then, if the press still holds.
		internal void PostLongPress(Func<bool> holds, Func<bool> perform)
		{
			longPressed = false;
			longPress = () =>
			{
				longPress = null;
				if (holds())
					longPressed = perform();
			};
			PostDelayed(longPress, LongPressTimeout);
		}

		// Ends the press: true when it was a long press (the finger lifting then clicks nothing).
		internal bool EndLongPress()
		{
			if (longPress != null)
				Handler.RemoveCallbacks(longPress);
			longPress = null;
			bool was = longPressed;
			longPressed = false;
			return was;
		}

		public event EventHandler<KeyEventArgs> KeyPress
		{
			add { if (Peer != null) Peer.KeyPress += value; else keyPress += value; }
			remove { if (Peer != null) Peer.KeyPress -= value; else keyPress -= value; }
		}

		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			if (Peer != null)
				return Peer.DispatchKeyEvent(e);
			if (keyPress != null)
			{
				KeyEventArgs args = new KeyEventArgs(true, e.KeyCode, e);
				keyPress(this, args);
				if (args.Handled)
					return true;
			}
			return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
		}

		// A key before the input method sees it (the back key while the soft keyboard is up).
		public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public event EventHandler<FocusChangeEventArgs> FocusChange
		{
			add { if (Peer != null) Peer.FocusChange += value; else focusChange += value; }
			remove { if (Peer != null) Peer.FocusChange -= value; else focusChange -= value; }
		}

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnLongClickListener : IJavaObject
		{
			bool OnLongClick(View v);
		}

		public interface IOnTouchListener : IJavaObject
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }
			public MotionEvent Event { get; private set; }
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus)
			{
				HasFocus = hasFocus;
			}

			public bool HasFocus { get; private set; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
			{
				Handled = handled;
				KeyCode = keyCode;
				Event = e;
			}

			public bool Handled { get; set; }
			public Keycode KeyCode { get; private set; }
			public KeyEvent Event { get; private set; }
		}

		public class LayoutChangeEventArgs : EventArgs
		{
			public LayoutChangeEventArgs(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
			{
				V = v;
				Left = left;
				Top = top;
				Right = right;
				Bottom = bottom;
				OldLeft = oldLeft;
				OldTop = oldTop;
				OldRight = oldRight;
				OldBottom = oldBottom;
			}

			public View V { get; private set; }
			public int Left { get; private set; }
			public int Top { get; private set; }
			public int Right { get; private set; }
			public int Bottom { get; private set; }
			public int OldLeft { get; private set; }
			public int OldTop { get; private set; }
			public int OldRight { get; private set; }
			public int OldBottom { get; private set; }
		}

		public class ViewAttachedToWindowEventArgs : EventArgs
		{
			public ViewAttachedToWindowEventArgs(View attachedView)
			{
				AttachedView = attachedView;
			}

			public View AttachedView { get; private set; }
		}

		public class ViewDetachedFromWindowEventArgs : EventArgs
		{
			public ViewDetachedFromWindowEventArgs(View detachedView)
			{
				DetachedView = detachedView;
			}

			public View DetachedView { get; private set; }
		}

		// A measure spec packs a mode into the top two bits and a size into the rest, as on the device.
		public static class MeasureSpec
		{
			const int ModeShift = 30;
			const int ModeMask = 0x3 << ModeShift;

			public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
			{
				return (size & ~ModeMask) | ((int)mode & ModeMask);
			}

			public static MeasureSpecMode GetMode(int measureSpec)
			{
				return (MeasureSpecMode)(measureSpec & ModeMask);
			}

			public static int GetSize(int measureSpec)
			{
				return measureSpec & ~ModeMask;
			}
		}
	}
}
