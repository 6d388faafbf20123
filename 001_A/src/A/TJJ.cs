/*
 * An abstract paged control that steps through a read-only list QLI, with SLI as the current item.
 * After VGI it adds previous and next buttons to the action bar when the list has at least two
 * items, and enables each button only when a neighbour exists. Each step moves SLI, passes the new
 * item to the parent's handler through FGI, refreshes the buttons and calls RWI. Subclasses
 * implement RWI, which also runs after RGI. The swipe handlers perform the same steps while swipe
 * gestures are enabled.
 */
namespace A
{
    using System;
    using System.Collections.ObjectModel;

	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Content;

	using Pelvedor;
	using Pelvedor.Controls.ActionBar;

    abstract class TJJ<TItem> : NO<TItem>
    {
		#region [ Properties ]
		internal abstract TItem SLI{get;set;}
		internal abstract ReadOnlyCollection<TItem> QLI{get;set;}
		#endregion
        
        #region [ Constructors ]
        /// <summary>
        /// The managed constructors enable swipes with direction EJJ.J. The JNI constructor leaves
        /// swipes disabled, as bool defaults to false.
        /// </summary>
        public TJJ () : base ()
        {
			IsSwipeGesturesEnabled = true;
			SwipeDirection = EJJ.J;
        }
        
        public TJJ (Int32 first, Int32 second) : base (first, second)
        {
			IsSwipeGesturesEnabled = true;
			SwipeDirection = EJJ.J;
        }
        
        public TJJ (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {  }
		#endregion

        #region [ Life Cycle ]
		protected abstract void RWI ();

		protected override void VGI ()
		{
			base.VGI ();
			BWI ();
		}
        
		/// <summary>
		/// Adding must come first: UpdateSegmentButtons returns early until AddSegmentButtons has
		/// stored actionBar.
		/// </summary>
		protected virtual void BWI ()
		{
			this.AddSegmentButtons ();
			this.UpdateSegmentButtons ();
		}

		protected override void RGI ()
		{
			base.RGI ();
			RWI ();
		}
        #endregion

        #region [ Swipe Gestures ]
        void SwipeToNext ()
		{
			// A swipe at the last item, or with swipes disabled, does nothing.
			if ((!IsSwipeGesturesEnabled || !JWI ()))
			{
				return;
			}
			var message = GMI.BJ (UXG.I (133338), new Object[0]);
			IWI ();
		}

		void SwipeToPrevious ()
		{
			if ((!IsSwipeGesturesEnabled || !GWI ()))
			{
				return;
			}
			var message = GMI.BJ (UXG.I (133395), new Object[0]);
			VWI ();
		}

		#endregion
		#region [ Set Segment Page Buttons ]
		void AddSegmentButtons ()
		{
			if (this.QLI != null)
			{
				// With zero or one item no buttons are added and actionBar is not set here.
				if (this.QLI.Count > 1)
				{
					var node = AMActionBar;
					if (node != null)
					{
						var button1 = node.AddPreviousButton (VWI);
						var button2 = node.AddNextButton (IWI);
						this.actionBar = node;
					}
				}
			}
		}

		void UpdateSegmentButtons ()
		{
			if (this.actionBar == null || this.QLI == null)
			{
				return;
			}
			// Example: with three items and SLI at index 0, SegmentPageUp is disabled and
			// SegmentPageDown is enabled.
			this.actionBar.SetEnabledNavigationButton (DWButtonType.SegmentPageUp, GWI ());
			this.actionBar.SetEnabledNavigationButton (DWButtonType.SegmentPageDown, JWI ());
		}
		#endregion
		#region [ Segment Manipulations ]
		internal virtual Boolean JWI ()
		{
			if (!aam ())
			{
				return false;
			}
			// IndexOf gives -1 when SLI is not in QLI. Example: with Count 3, index 1 gives true
			// and index 2 gives false.
			var state = this.QLI.IndexOf (this.SLI);
			if (state >= 0)
			{
				return state < this.QLI.Count - 1;
			}
			return false;
		}

		internal virtual void IWI ()
		{
			var header = aam ();
			if (!header)
			{
				return;
			}
			// IWI itself checks only aam. The button state and SwipeToNext check JWI before moving
			// to IndexOf + 1 through NCI.C.
			this.SLI = NCI.C<TItem> (this.QLI, this.QLI.IndexOf (this.SLI) + 1);
			this.OnSegmentChanged ();
		}

		internal virtual Boolean GWI ()
		{
			if (!aam ())
			{
				return false;
			}
			// Both index 0 and -1 give false.
			return this.QLI.IndexOf (this.SLI) > 0;
		}

		void OnSegmentChanged ()
		{
			// The order is parent handler first, then button states, then the RWI hook, all after
			// SLI has changed.
			var handler = HX.vk (ApplicationItem.Parent);
			if (handler != null)
			{
				handler.FGI (this.SLI);
			}
			this.UpdateSegmentButtons ();
			RWI ();
		}

		internal virtual void VWI ()
		{
			var header = aam ();
			if (!header)
			{
				return;
			}
			this.SLI = NCI.C<TItem> (this.QLI, this.QLI.IndexOf (this.SLI) - 1);
			this.OnSegmentChanged ();
		}
		#endregion
		#region [ Utilities ]
		/// <summary>
		/// Guards every navigation step: when SLI or QLI is null, both checks return false and both
		/// moves do nothing.
		/// </summary>
		protected bool aam ()
		{
			if (this.SLI == null || this.QLI == null)
			{
				return false;
			}
			return true;
		}
		#endregion
		#region [ Properties ]
		#region [ Item Manipulation ]
		Pelvedor.Controls.ActionBar.AMActionBar actionBar;
		internal Pelvedor.Controls.ActionBar.AMActionBar ah_ { get { return this.actionBar; } }
		#endregion
		#region [ SwipeGestures ]
		Boolean isSwipeGesturesEnabled;
		internal bool IsSwipeGesturesEnabled { get { return this.isSwipeGesturesEnabled; } set { this.isSwipeGesturesEnabled = value; } }
		private EJJ swipeDirection;
		internal EJJ SwipeDirection { get { return this.swipeDirection; } set { this.swipeDirection = value; } }
		#endregion
		const int SwipeThreshold = 120;
		float swipeStartX, swipeStartY;
		float swipeEndX;
		float swipeEndY;
		#endregion
    }
}
