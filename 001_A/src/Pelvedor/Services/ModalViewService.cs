using System;
using System.Linq;
using System.Collections.Generic;
using Android.Runtime;
using ZXing.Mobile;
using Pelvedor.Collections;
using Delft.Am.Framework.Extension.Linq;
using Pelvedor.IoC;
using Pelvedor.Services;


using Pelvedor.UI.Android;
using Object = Java.Lang.Object;

using Android.Support.V4.App;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Pelvedor.Services
{
	[Preserve (AllMembers=true)]
	[ServiceExport(typeof(IModalViewService), RegistrationType.Singleton)]
	internal sealed class ModalViewService : IModalViewService
	{
		/// <summary>
		/// Keyed by the handle of the fragment a modal was shown from, so each fragment tracks at
		/// most one modal. A later Show from the same fragment replaces the entry. Weak references
		/// let a closed modal be collected while its entry remains.
		/// </summary>
		private static Dictionary<IntPtr, WeakReference<ModalViewFragment>> mModalViewFragment ;

		public ModalViewService() 
		{
		}

		#region IModalViewService members

		/// <summary>
		/// Hides all modal views.
		/// </summary>
		public void HideAll ()
		{
			// Return early when nothing was ever shown. The map is only created by the first Show.
			if (mModalViewFragment == null || mModalViewFragment.Count () == 0) {
				return;
			}
			// Get copy of values  & dismiss
			mModalViewFragment.Values
				.Where((r) => { return r != null; })
				.Select((r) => { ModalViewFragment tVal; r.TryGetTarget (out tVal); return tVal; })
				.ForEach ((r) =>{ if (r != null) { r.Dismiss(); } });

		   // Cleared after the dismiss calls so the map starts empty for the next Show.
		   mModalViewFragment.Clear ();
		}

		/// <summary>
		/// Presents the specified modal view.
		/// </summary>
		/// <param name="Context">The context.</param>
		public void Show (ActivityContext Context)
		{
			Show(Context, new ModalViewOptions());
		}
		
		/// <summary>
		/// Presents the specified modal view.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Options">Options for the modal view</param>
		public void Show (ActivityContext Context, ModalViewOptions Options)
		{
			Context.ExceptionIfNull ("Context");
			Options.ExceptionIfNull ("Options");
			
			// Only the fragment of the activity context is passed on.
			Show ((object)Context.Fragment, Options);
		}
		
		/// <summary>
		/// Presents the specified modal view.
		/// Optionally you can set the presentation and dismiss style
		/// for this modal view.
		/// </summary>
		/// <param name="Context">The context.</param>
		public void Show (object Context)
		{
			Show(Context, new ModalViewOptions());
		}
		
		/// <summary>
		/// Presents the specified modal view.
		/// Optionally you can set the presentation and dismiss style
		/// for this modal view.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Options">Options for the modal view</param>
		public void Show (object Context, Services.ModalViewOptions Options)
		{
			Context.ExceptionIfNull ("Context");
			Options.ExceptionIfNull ("Options");

			switch (Options.ModalViewStyle){
			case ModalViewStyle.CrossDisolve:
			case ModalViewStyle.CoverVertical:
			case ModalViewStyle.PopUp:
			case ModalViewStyle.FlipHorizontal:
				break;
			}
			
			Show (Context as Fragment, Options);
		}
		
		private void Show (Fragment fragment, ModalViewOptions Options)
		{
			// Modal views are presented on the currently visible activity, which must be a support
			// FragmentActivity.
			var tActivity = ControllerBase.Global.VisibleController as FragmentActivity;
			
			if (tActivity == null){
				throw new InvalidOperationException("No visible activity");
			}
			
			// Make sure we don't have a previously dismissed modal view.
			fragment.RemoveFromParent ();
			
			// Display the dialog
			var tFragment = new ModalViewFragment(Options) ;
			// Without a close button the modal also cannot be cancelled by the user, so only code
			// can dismiss it.
			tFragment.Cancelable = !Options.HideCloseButton;
			// Only PopUp is shown non-fullscreen. Every other style fills the screen.
			tFragment.IsFullscreen = Options.ModalViewStyle != ModalViewStyle.PopUp;
			tFragment.HasCloseButton = !Options.HideCloseButton;

			// Declared before it is assigned so the handler can unsubscribe itself. This makes
			// OnClose run at most once per modal.
			EventHandler listener = null;
			listener =  (sender, e) => {
				tFragment.Dismissed -= listener;
				
				// Get closed event
				Options.OnClose.Call(tFragment);
				// Dispose modal view from dictionary.
				Dismiss (fragment, tFragment);
			};
			tFragment.Dismissed += listener;

		   // The new modal is registered under the source fragment, replacing any earlier entry
		   // for that fragment.
		   Show (fragment, tFragment.Present (null));
		}


		/// <summary>
		/// Présent the Alert View
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="message">Messasge</param>
		/// <param name="buttons">Button titles</param>
		/// <param name="onTap">Callback when a button is tapped</param>
		/// <param name="isAlert">If true app will continue executing after this call.</param>
		public void Alert (string title, string message, string[] buttons, Action<int> onTap = null, bool isAlert = false)
		{
			// A null title or message is shown as empty text.
			DialogProvider.Message (title ?? string.Empty, message?? string.Empty, onTap, buttons, isAlert);
		}
		#endregion

		private void Show (Fragment fragment, ModalViewFragment controller)
		{
			if(mModalViewFragment == null){ 
				mModalViewFragment = new Dictionary<IntPtr, WeakReference<ModalViewFragment>>();
			}
			// Create reference to the control
			mModalViewFragment [fragment.Handle] = new WeakReference<ModalViewFragment> (controller);
		}

		/// <summary>
		/// Dismiss the specified modal view (if exist).
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="ModalView">The modalView to dismisss</param>
		private void Dismiss(Fragment Context, ModalViewFragment ModalView)
		{
			if(mModalViewFragment != null){
				// Make sure we are disposing the
				// one which was presented.
				if(ReferenceEquals (Get((object)Context), ModalView)){
					// Reached only when the entry still points to this modal, so a newer modal
					// shown from the same fragment stays tracked when an older one closes.
					var tResult = mModalViewFragment.Remove (Context.Handle);
				}
			}
		}

	    ModalViewFragment Get(object Context)
	    {
	        var aFragment = Context as Fragment;
	        return aFragment?.NotDisposed(_ =>
	        {
	            WeakReference<ModalViewFragment> tMV;
	            mModalViewFragment.TryGetValue(_.Handle, out tMV);
	            return tMV?.Let(a => {
	                    ModalViewFragment tTarget;
	                    a.TryGetTarget(out tTarget);
	                    return tTarget;
	                })
	                ?? null;
	        });
	    }

		/// <summary>
		/// Dismiss the specified modal view (if exist).
		/// </summary>
		/// <param name="Context"></param>
		public void Dismiss (object Context)
		{
		    try
			{
				// Dismissing while allowing state loss lets this run even after the activity has
				// saved its state. Errors are logged, not rethrown.
				Get(Context).NotDisposed(_ => { DismissAllowingStateLoss(_); });
			}
			catch (Exception E)
			{
				this.LERROR(E);
			}
		}

		public void DismissAndWait(object Context, Action Callback)
		{
			Dismiss(Context);

            // The callback runs as soon as the dismiss call returns.
            Callback.Call();
		}

		private static void Dismiss(ModalViewFragment _)
		{
			// A zero handle means the Java peer is gone, so the dismiss call is skipped.
			if( _.Handle != IntPtr.Zero)
			{
				_.Dismiss();
			}
		}

		private static void Open(PelvedorApplicationController _) {
			var aResult = AppController.Instance().OpenUpApplication(_.ApplicationItem, "Pelvedor","pelvedor://.Timeline");
		}

        private static ModalViewFragment Get(Fragment _)
        {
		    return mModalViewFragment[_.Handle]?.Let(a => {
		        ModalViewFragment tTarget;
		        a.TryGetTarget(out tTarget);
		        return tTarget;
		    }) 
                ?? null;
        }

	    private static void DismissAllowingStateLoss(ModalViewFragment _)
		{
			_.DismissAllowingStateLoss();
		}
	}
}
