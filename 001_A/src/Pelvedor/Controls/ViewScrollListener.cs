/*
 * Base class that binds a view to its nearest ancestor implementing IScrollObservable and routes
 * that ancestor's OnDidScroll to the abstract DidScroll. Hooking runs when the view attaches to a
 * window and unhooking when it detaches. Dispose unhooks and removes the attach handlers. host is
 * non-null only while the subscription is in place.
 */
using System;
using Android.Views;

namespace Pelvedor.Controls
{
	internal abstract class ViewScrollListener : IDisposable
	{
		protected View host, view;

		public ViewScrollListener(View view)	
		{
			this.view = view;
			view.ViewAttachedToWindow += view_ViewAttachedToWindow;
			view.ViewDetachedFromWindow += view_ViewDetachedFromWindow;
		}

		void view_ViewDetachedFromWindow (object sender, View.ViewDetachedFromWindowEventArgs e)
		{
			UnHookHost();
		}

		void view_ViewAttachedToWindow (object sender, View.ViewAttachedToWindowEventArgs e)
		{
			HookHost ();
		}

		public void Dispose()
		{
			UnHookHost ();
			view.NotDestroyed<View>(v => v.ViewAttachedToWindow -= view_ViewAttachedToWindow);
			view.NotDestroyed<View>(v => v.ViewDetachedFromWindow -= view_ViewDetachedFromWindow);
		}
       

		public void HookHost()
		{
			// Already hooked; skipping avoids a second subscription.
			if (host == null)
			{
			    IViewParent virtualParent;

				if (view.IsDestroyed() || view.GetParent().IsDestroyed())
					return;

				// search for suitable interface between parents
				for (virtualParent = view.Parent; 
                    !(virtualParent is IScrollObservable) && virtualParent != null; 
                    virtualParent = virtualParent.Parent) { }

                // The search stops at the first observable ancestor. If that ancestor is not a
                // View, nothing is hooked.
                if (virtualParent is IScrollObservable && virtualParent is View)
					HookHost(virtualParent as View);
			}
		}


		public void UnHookHost()
		{
			if (host != null)
			{
				(host as IScrollObservable).OnDidScroll -= DidScroll;
				host = null;
			}
		}


        /// <summary>
        /// Subscribes first and then asks TryHookHost. On failure it undoes the subscription and
        /// retries on the view's next layout; on success it runs DidScroll at once to apply the
        /// starting position.
        /// </summary>
        private void HookHost(View newHost)
        {
            if (newHost != null)
            {

                host = newHost;
                (newHost as IScrollObservable).OnDidScroll += DidScroll;

                // check the host is looked out and this 
                if (!TryHookHost(newHost))
                {
                    // failed to hook host, undo
                    UnHookHost();

                    // try again when the host layout changes
                    view.OnLayout(HookHost, true);
                }
                else
                    DidScroll();

            }
        }

		/// <summary>
		/// By default any found host is accepted.
		/// </summary>
		protected virtual bool TryHookHost(View host) { return true; }
		
		public abstract void DidScroll();




	}
}
