/*
 * Ties a target view to the nearest ancestor that implements INotifyDidScroll, so subclasses can
 * react in ScrollViewScrolled. When the target attaches to the window, the parent chain is
 * searched and OnDidScroll is subscribed. Then AttachedTo lets the subclass accept the attachment.
 * If it refuses, the subscription is removed and AttachTo is retried on the view thread. Detaching
 * from the window unsubscribes, and Dispose also removes the window handlers.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Pelvedor
{
	abstract class StickHeader : IDisposable
	{
		protected View scrollView;
		protected View targetView;

		public StickHeader(View targetView)
		{
			this.targetView = targetView;
			targetView.ViewAttachedToWindow += OnViewAttachedToWindow;
			targetView.ViewDetachedFromWindow += OnViewDetachedFromWindow;
		}


		void OnViewDetachedFromWindow(object sender, View.ViewDetachedFromWindowEventArgs e)
		{
			DetachFrom();
		}


		void OnViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
		{
			AttachTo();
		}


		public void Dispose()
		{
			DetachFrom();

			this.targetView.NotDestroyed(UnbindFromWindow);
			this.targetView.NotDestroyed(UnbindDetachedFromWindow);
		}


		public void AttachTo()
		{
			// At most one scroll view is bound at a time, and repeated calls do nothing.
			if (this.scrollView != null)
			{
				return;
			}

			if (this.targetView.IsDetachedFromWindow() || this.targetView.GetParent().IsDetachedFromWindow())
			{
				return;
			}

			var parent = this.targetView.Parent;
			// Stops at the first ancestor implementing INotifyDidScroll, or at null past the root.
			while (!(parent is INotifyDidScroll) && parent != null)
			{
				parent = parent.Parent;
			}

			if (parent is INotifyDidScroll && parent is View)
			{
				AttachTo(parent as View);
			}
		}


		public void DetachFrom()
		{
			if (this.scrollView != null)
			{
				(this.scrollView as INotifyDidScroll).OnDidScroll -= ScrollViewScrolled;
				this.scrollView = null;
			}
		}


		/// <summary>
		/// Attachs to scroll view.
		/// </summary>
		/// <param name="scrollView">Scroll view.</param>
		void AttachTo(View scrollView)
		{
			if (scrollView != null)
			{
				this.scrollView = scrollView;

				// Register to receive notifications of target ScrollView.
				(scrollView as INotifyDidScroll).OnDidScroll += ScrollViewScrolled;
				// A subclass returns false when it cannot use the scroll view yet, for example
				// before both views are measured.
				if (!AttachedTo(scrollView))
				{
					DetachFrom();
					this.targetView.SwitchToViewThread(AttachTo, true);
				}
				else
				{
					// Runs once right away so the subclass applies the current scroll position
					// without waiting for a scroll.
					ScrollViewScrolled();
				}
			}
		}


		protected virtual bool AttachedTo(View view)
		{
			return true;
		}

		void UnbindFromWindow(View targetView)
		{
			targetView.ViewAttachedToWindow -= this.OnViewAttachedToWindow;
		}

		void UnbindDetachedFromWindow(View targetView)
		{
			targetView.ViewDetachedFromWindow -= this.OnViewDetachedFromWindow;
		}

		public abstract void ScrollViewScrolled();



	}
}
