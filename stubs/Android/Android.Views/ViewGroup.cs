// Stand-in for Mono.Android's Android.Views.ViewGroup: a view with children, kept in order with their layout
// parameters; touches go to the child under the point, as on a device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public abstract partial class ViewGroup : View, IViewParent, IViewManager
	{
		readonly List<View> children = new List<View>();
		bool disallowIntercept;
		View touchTarget;

		protected ViewGroup(Context context) : base(context)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (attrs != null)
			{
				ClipChildren = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "clipChildren", true);
				ClipToPadding = attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "clipToPadding", true);
			}
		}

		protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
		{
		}

		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// The group in the tree that a second wrapper over it acts on (see View.Peer).
		ViewGroup Group
		{
			get { return Peer as ViewGroup; }
		}

		public bool ClipChildren { get; set; } = true;

		public void SetClipChildren(bool clipChildren)
		{
			ClipChildren = clipChildren;
		}

		public bool ClipToPadding { get; set; } = true;

		public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

		// Children

		public int ChildCount
		{
			get { return Group?.ChildCount ?? children.Count; }
		}

		public View GetChildAt(int index)
		{
			if (Group != null)
				return Group.GetChildAt(index);
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public int IndexOfChild(View child)
		{
			if (Group != null)
				return Group.IndexOfChild(child);
			return children.IndexOf(child?.JavaObject as View ?? child);
		}

		public virtual void AddView(View child)
		{
			AddView(child, -1);
		}

		public virtual void AddView(View child, int index)
		{
			if (Group != null)
			{
				Group.AddView(child, index);
				return;
			}
			if (child == null)
				throw new ArgumentException("Cannot add a null child view to a ViewGroup");
			LayoutParams parameters = child.LayoutParameters;
			if (parameters == null)
			{
				parameters = GenerateDefaultLayoutParams();
				if (parameters == null)
					throw new ArgumentException("generateDefaultLayoutParams() cannot return null");
			}
			AddView(child, index, parameters);
		}

		public virtual void AddView(View child, int width, int height)
		{
			if (Group != null)
			{
				Group.AddView(child, width, height);
				return;
			}
			LayoutParams parameters = GenerateDefaultLayoutParams();
			parameters.Width = width;
			parameters.Height = height;
			AddView(child, -1, parameters);
		}

		public virtual void AddView(View child, LayoutParams @params)
		{
			AddView(child, -1, @params);
		}

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (Group != null)
			{
				Group.AddView(child, index, @params);
				return;
			}
			// A second wrapper over a view adds that view, as on a device where both are one Java object.
			if (child?.JavaObject is View view)
				child = view;
			if (child == null)
				throw new ArgumentException("Cannot add a null child view to a ViewGroup");
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			if (!CheckLayoutParams(@params))
				@params = GenerateLayoutParams(@params);
			child.LayoutParameters = @params;
			if (index < 0 || index > children.Count)
				index = children.Count;
			children.Insert(index, child);
			child.Parent = this;
			RequestLayout();
			Invalidate();
			OnViewAdded(child);
			if (IsAttachedToWindow)
				child.DispatchAttached(true);
		}

		protected bool AddViewInLayout(View child, int index, LayoutParams @params)
		{
			AddView(child, index, @params);
			return true;
		}

		public virtual void RemoveView(View view)
		{
			if (Group != null)
			{
				Group.RemoveView(view);
				return;
			}
			if (view?.JavaObject is View java)
				view = java;
			int index = children.IndexOf(view);
			if (index >= 0)
				RemoveViewAt(index);
		}

		public virtual void RemoveViewAt(int index)
		{
			if (Group != null)
			{
				Group.RemoveViewAt(index);
				return;
			}
			View child = children[index];
			if (touchTarget == child)
				touchTarget = null;
			if (child.FindFocus() != null)
				child.FindFocus().ClearFocus();
			children.RemoveAt(index);
			child.Parent = null;
			if (child.IsAttachedToWindow)
				child.DispatchAttached(false);
			RequestLayout();
			Invalidate();
			OnViewRemoved(child);
		}

		public virtual void RemoveAllViews()
		{
			if (Group != null)
			{
				Group.RemoveAllViews();
				return;
			}
			for (int i = children.Count - 1; i >= 0; i--)
				RemoveViewAt(i);
		}

		public void BringChildToFront(View child)
		{
			if (Group != null)
			{
				Group.BringChildToFront(child);
				return;
			}
			child = child?.Peer ?? child;
			int index = children.IndexOf(child);
			if (index < 0)
				return;
			children.RemoveAt(index);
			children.Add(child);
			RequestLayout();
			Invalidate();
		}

		public virtual void UpdateViewLayout(View view, LayoutParams @params)
		{
			if (Group != null)
			{
				Group.UpdateViewLayout(view, @params);
				return;
			}
			view = view.Peer ?? view;
			if (!CheckLayoutParams(@params))
				throw new ArgumentException("Invalid LayoutParams supplied to " + this);
			if (view.Parent != this)
				throw new ArgumentException("Given view not a child of " + this);
			view.LayoutParameters = @params;
		}

		public virtual void OnViewAdded(View child)
		{
		}

		public virtual void OnViewRemoved(View child)
		{
		}

		protected internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (View child in children)
			{
				View found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}

		protected internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
		{
			View found = base.FindViewWithTagTraversal(tag);
			for (int i = 0; found == null && i < children.Count; i++)
				found = children[i].FindViewWithTagTraversal(tag);
			return found;
		}

		public override View FindFocus()
		{
			if (Group != null)
				return Group.FindFocus();
			if (IsFocused)
				return this;
			foreach (View child in children)
			{
				View focus = child.FindFocus();
				if (focus != null)
					return focus;
			}
			return null;
		}

		public override void ClearFocus()
		{
			base.ClearFocus();
			if (Group == null)
				foreach (View child in children)
				child.ClearFocus();
		}

		public virtual void RequestChildFocus(View child, View focused)
		{
		}

		// Saved state

		protected override void DispatchSaveInstanceState(SparseArray container)
		{
			base.DispatchSaveInstanceState(container);
			foreach (View child in children)
				child.DispatchSaveInstanceStateTo(container);
		}

		protected override void DispatchRestoreInstanceState(SparseArray container)
		{
			base.DispatchRestoreInstanceState(container);
			foreach (View child in children)
				child.DispatchRestoreInstanceStateFrom(container);
		}

		protected void DispatchFreezeSelfOnly(SparseArray container)
		{
			base.DispatchSaveInstanceState(container);
		}

		protected void DispatchThawSelfOnly(SparseArray container)
		{
			base.DispatchRestoreInstanceState(container);
		}

		// Layout parameters

		protected virtual LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			return new LayoutParams(Context, attrs);
		}

		protected virtual LayoutParams GenerateLayoutParams(LayoutParams p)
		{
			return p;
		}

		protected virtual bool CheckLayoutParams(LayoutParams p)
		{
			return p != null;
		}

		// Measuring and laying out children

		public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
		{
			MeasureSpecMode specMode = MeasureSpec.GetMode(spec);
			int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
			if (childDimension >= 0)
				return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
			if (childDimension == LayoutParams.MatchParent)
				return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, specMode);
			return specMode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
		}

		protected virtual void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
		{
			LayoutParams lp = child.LayoutParameters;
			child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight, lp.Width),
				GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom, lp.Height));
		}

		protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
		{
			MarginLayoutParams lp = child.LayoutParameters as MarginLayoutParams;
			if (lp == null)
			{
				MeasureChild(child, parentWidthMeasureSpec, parentHeightMeasureSpec);
				return;
			}
			child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + lp.LeftMargin + lp.RightMargin + widthUsed, lp.Width),
				GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + lp.TopMargin + lp.BottomMargin + heightUsed, lp.Height));
		}

		protected void MeasureChildren(int widthMeasureSpec, int heightMeasureSpec)
		{
			foreach (View child in children.ToArray())
				if (child.Visibility != ViewStates.Gone)
					MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
		}

		// Without a layout rule of its own a group measures its children and takes the largest of them (those there as it starts:
		// a child added meanwhile waits for the next pass, as on a device).
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = 0, height = 0;
			foreach (View child in children.ToArray())
			{
				if (child.Visibility == ViewStates.Gone)
					continue;
				MeasureChildWithMargins(child, widthMeasureSpec, 0, heightMeasureSpec, 0);
				MarginLayoutParams lp = child.LayoutParameters as MarginLayoutParams;
				width = Math.Max(width, child.MeasuredWidth + (lp != null ? lp.LeftMargin + lp.RightMargin : 0));
				height = Math.Max(height, child.MeasuredHeight + (lp != null ? lp.TopMargin + lp.BottomMargin : 0));
			}
			width = Math.Max(width + PaddingLeft + PaddingRight, SuggestedMinimumWidth);
			height = Math.Max(height + PaddingTop + PaddingBottom, SuggestedMinimumHeight);
			SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (View child in children.ToArray())
			{
				if (child.Visibility == ViewStates.Gone)
					continue;
				MarginLayoutParams lp = child.LayoutParameters as MarginLayoutParams;
				int x = PaddingLeft + (lp != null ? lp.LeftMargin : 0);
				int y = PaddingTop + (lp != null ? lp.TopMargin : 0);
				child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
			}
		}

		public bool ChildrenDrawingOrderEnabled { get; set; }

		// The child drawn at step i; in the order of the children unless the group says otherwise.
		protected virtual int GetChildDrawingOrder(int childCount, int i)
		{
			return i;
		}

		protected override void DispatchDraw(Canvas canvas)
		{
			int count = children.Count;
			for (int i = 0; i < count; i++)
			{
				View child = children[ChildrenDrawingOrderEnabled ? GetChildDrawingOrder(count, i) : i];
				if (child.Visibility == ViewStates.Visible)
					DrawChild(canvas, child, Environment.TickCount64);
			}
		}

		protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime)
		{
			child.Draw(canvas);
			return false;
		}

		// Touches

		public virtual bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return false;
		}

		public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
			if (Group != null)
			{
				Group.RequestDisallowInterceptTouchEvent(disallowIntercept);
				return;
			}
			this.disallowIntercept = disallowIntercept;
			if (Parent != null)
				Parent.RequestDisallowInterceptTouchEvent(disallowIntercept);
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			if (Group != null)
				return Group.DispatchTouchEvent(e);
			if (e.Action == MotionEventActions.Down)
			{
				touchTarget = null;
				disallowIntercept = false;
			}
			bool intercepted = !disallowIntercept && OnInterceptTouchEvent(e);
			if (intercepted)
			{
				if (touchTarget != null)
				{
					MotionEvent cancel = MotionEvent.Obtain(e);
					cancel.Action = MotionEventActions.Cancel;
					DispatchToChild(touchTarget, cancel);
					touchTarget = null;
				}
				return base.DispatchTouchEvent(e);
			}
			if (e.Action == MotionEventActions.Down)
			{
				for (int i = children.Count - 1; i >= 0; i--)
				{
					View child = children[i];
					if (child.Visibility != ViewStates.Visible || !IsUnder(child, e))
						continue;
					if (DispatchToChild(child, e))
					{
						touchTarget = child;
						return true;
					}
				}
				return base.DispatchTouchEvent(e);
			}
			if (touchTarget != null)
			{
				View target = touchTarget;
				if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
					touchTarget = null;
				return DispatchToChild(target, e);
			}
			return base.DispatchTouchEvent(e);
		}

		bool IsUnder(View child, MotionEvent e)
		{
			float x = e.GetX() + ScrollX - child.Left - child.TranslationX;
			float y = e.GetY() + ScrollY - child.Top - child.TranslationY;
			return x >= 0 && y >= 0 && x < child.Width && y < child.Height;
		}

		bool DispatchToChild(View child, MotionEvent e)
		{
			MotionEvent local = MotionEvent.Obtain(e);
			local.OffsetLocation(ScrollX - child.Left - child.TranslationX, ScrollY - child.Top - child.TranslationY);
			return child.DispatchTouchEvent(local);
		}

		// The width and height a child asks of its parent: a size in pixels, MatchParent or WrapContent.
		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public LayoutParams(LayoutParams source)
			{
				Width = source.Width;
				Height = source.Height;
			}

			public LayoutParams(Context c, IAttributeSet attrs)
			{
				Width = LayoutInflater.LayoutDimension(attrs, "layout_width");
				Height = LayoutInflater.LayoutDimension(attrs, "layout_height");
			}

			protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		// Layout parameters with margins around the child.
		public partial class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public MarginLayoutParams(LayoutParams source) : base(source)
			{
				MarginLayoutParams margins = source as MarginLayoutParams;
				if (margins != null)
					SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
			}

			public MarginLayoutParams(MarginLayoutParams source) : this((LayoutParams)source)
			{
			}

			public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
			{
				int margin = LayoutInflater.Dimension(attrs, "layout_margin", 0);
				LeftMargin = LayoutInflater.Dimension(attrs, "layout_marginLeft", LayoutInflater.Dimension(attrs, "layout_marginStart", margin));
				TopMargin = LayoutInflater.Dimension(attrs, "layout_marginTop", margin);
				RightMargin = LayoutInflater.Dimension(attrs, "layout_marginRight", LayoutInflater.Dimension(attrs, "layout_marginEnd", margin));
				BottomMargin = LayoutInflater.Dimension(attrs, "layout_marginBottom", margin);
			}

			protected MarginLayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}
}
