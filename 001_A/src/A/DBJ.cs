/*
 * Holds an application item and a menu-visibility flag for a widget and pushes the flag to its
 * host activity. Setting the item rebuilds Intent through HX.QJ, using the host activity or
 * NW.MG.X as the context. A change of KLI raises QZ, and NNI copies the flag to the host activity
 * when that activity implements EBJ. NNI also runs before base.TLI returns its result and before
 * base.DLI.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Diagnostics;
	using System.Xml.Serialization;
	
	using Android.App;
	using Activity = Android.App.Activity;
	using Android.OS;
	using Android.Content;
	using Android.Runtime;
	using Android.Views;
	using Android.Views.Accessibility;
	using Android.Support.V4.App;
	
	using Pelvedor;
	using Pelvedor.Core.Navigation;

	[Obsolete("All Widgets are Fragments")]
	class DBJ : YBJ, EBJ, KC
	{
		#region [ Properties ]
		/// <summary>
		/// Kept as a WeakReference so the widget does not keep the context alive; HostContext
		/// replaces it through QGJ.G.
		/// </summary>
		WeakReference<Context> contextReference;
		ApplicationItem applicationItem;
		EventHandler<DataEventArgs<Boolean>> menuVisibilityChanged;
		Boolean isMenuVisible;
		#endregion
		
		#region [ Constructors ]
		public DBJ(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {  }
		
		public DBJ() {  }
		
		public DBJ(ActivityLoader loader) : base(loader) {  }
		
		/// <summary>
		/// Both arguments may be null; a null item goes through the setter's else branch, which
		/// clears Intent.
		/// </summary>
		public DBJ(ApplicationItem item = null, Context context = null, ActivityLoader loader = null) : base(loader)
		{
			HostContext = context;
			ApplicationItem = item;
		}
		#endregion
		
		#region [ YBJ ]
		public virtual ApplicationItem ApplicationItem
		{
			get { return applicationItem; }
			set
			{
				if (value != null)
				{
					// Assigning the same item again leaves Intent untouched. The comparison is
					// against the stored VGJ.J(value) result, not against the object that was
					// passed in.
					if (applicationItem != value)
					{
						applicationItem = VGJ.J(value);
						Context context = HostActivity;
						// When HostActivity is null, NW.MG.X is used as the context for building
						// the Intent.
						Intent = HX.QJ (context ?? NW.MG.X, value);
					}
				}
				else
				{
					applicationItem = null;
					Intent = null;
				}
			}
		}
		#endregion

		#region [ Properties ]

		internal Context HostContext { set { contextReference = QGJ.G<Context>(contextReference, value); } }
		/// <summary>
		/// Worked out from BackgroundActivity on each read rather than from the stored context.
		/// </summary>
		internal Activity HostActivity { get { return QGJ.J<BackgroundActivity, Activity>(BackgroundActivity, x => x.Activity); } }
		#endregion

		#region [ Event Handlers ]

		public event EventHandler<DataEventArgs<Boolean>> QZ
		{
			add
			{
				EventHandler<DataEventArgs<Boolean>> current = menuVisibilityChanged;
				EventHandler<DataEventArgs<Boolean>> temp;
				// Lock-free add: combine with a snapshot and publish it with CompareExchange. If
				// another thread changed the field in the meantime, the newer value comes back and
				// the loop retries, so no concurrent subscription is lost.
				do
				{
					temp = current;
					EventHandler<DataEventArgs<Boolean>> toCall = (EventHandler<DataEventArgs<Boolean>>)Delegate.Combine (temp, value);
					current = Interlocked.CompareExchange (ref menuVisibilityChanged, toCall, temp);
				} while (current != temp);
			}
			remove
			{
				EventHandler<DataEventArgs<Boolean>> current = menuVisibilityChanged;
				EventHandler<DataEventArgs<Boolean>> temp;
				// Same retry loop as add, using Delegate.Remove.
				do
				{
					temp = current;
					EventHandler<DataEventArgs<Boolean>> toCall = (EventHandler<DataEventArgs<Boolean>>)Delegate.Remove (temp, value);
					current = Interlocked.CompareExchange (ref menuVisibilityChanged, toCall, temp);
				} while (current != temp);
			}
		}
		#endregion
		
		#region [ EBJ ]
		public virtual Boolean KLI
		{
			get { return isMenuVisible; }
			set
			{
				// QZ is raised only on a real change. NNI below still runs on every set, so the
				// host activity is re-synced even when the value is unchanged.
				if (isMenuVisible != value)
				{
					isMenuVisible = value;
					QGJ.J<DataEventArgs<Boolean>> (menuVisibilityChanged, this, () => new DataEventArgs<Boolean> (value));
				}
				var back = NNI (null);
			}
		}
		#endregion
		
		#region [ Methods ]
		/// <summary>
		/// With a null argument, the flag goes to HostActivity and the widget's own
		/// BackgroundActivity is returned. Otherwise the flag goes to background.Activity and
		/// background itself is returned.
		/// </summary>
		protected BackgroundActivity NNI (BackgroundActivity background = null)
		{
			var activity = background == null ? HostActivity : background.Activity;
			if (activity is EBJ)
			{
				(activity as EBJ).KLI = KLI;
			}
			return background ?? BackgroundActivity;
		}
		
		public override void SetMenuVisibility (Boolean menuVisible)
		{
			base.SetMenuVisibility (menuVisible);
			// Runs after the base call, so QZ subscribers and the host activity see the value the
			// fragment now holds.
			KLI = menuVisible;
		}
		
		protected override BackgroundActivity TLI ()
		{
			return NNI (base.TLI ());
		}
		
		internal override void DLI ()
		{
			var activity = NNI (null);
			base.DLI ();
		}
		#endregion
	}
}
