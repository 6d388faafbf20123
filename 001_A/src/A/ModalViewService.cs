/*
 * Shows content as modal VH dialogs on the current FragmentActivity and tracks them by fragment
 * handle. Items first pass through UIManager.CreateForm. Every R overload ends in ShowFragment,
 * which builds the dialog, attaches a close handler that runs once, and registers it. A close
 * raises OnClose and unregisters the dialog. N dismisses the dialog of one piece of content, and H
 * dismisses the live ones and clears the map.
 */
using System;
using Pelvedor.IoC;
using Android.Content;
using Android.Webkit;
using Android.OS;
using System.Collections;
using System.Collections.Generic;
using System.Linq;  
using Pelvedor;
using Pelvedor.Services;
using Java.Lang;
using Android.Support.V4.App;
namespace A
{  
    /// <summary>
    /// Shows content in modal dialogs and keeps track of the open dialogs.
    /// </summary>
    [VFT(typeof(HWJ), RegistrationType.Singleton)]
    [Android.Runtime.Preserve(AllMembers = true)]
    internal sealed partial class ModalViewService : HWJ  
    {
        /// <summary>
        /// Static, so all instances share it. It is created on first registration and holds weak
        /// references, keyed by fragment.Handle.
        /// </summary>
        private static Dictionary<System.IntPtr, System.WeakReference<VH>> dialogs = null;

        public ModalViewService()
            : base()
        {
        }

        /// <summary>
        /// Dismisses all dialogs.
        /// </summary>
        
        public void H()
        {
            if(dialogs == null || System.Linq.Enumerable.Count(dialogs) == 0)
                return;
            System.Collections.Generic.Dictionary<System.IntPtr, System.WeakReference<VH>>.ValueCollection references = dialogs.Values;
            System.Collections.Generic.IEnumerable<System.WeakReference<VH>> alive = System.Linq.Enumerable.Where<System.WeakReference<VH>>(references, new System.Func<System.WeakReference<VH>, bool>(I));
            System.Collections.Generic.IEnumerable<VH> open = System.Linq.Enumerable.Select<System.WeakReference<VH>, VH>(alive, new System.Func<System.WeakReference<VH>, VH>(adx));
            EHT.G<VH>(open, new System.Action<VH>(DismissDialog));
            // Removes every entry, whether or not its dialog was dismissed.
            dialogs.Clear();
        }
        
        /// <summary>
        /// Display the specific content via an modal view.
        /// </summary>
        /// <param name="item">Item to display.</param>
        
        public void R(XGT item)
        {
            R(item, default(Pelvedor.Services.ModalViewOptions));
        }

        /// <summary>
        /// Display the specific content via an modal view.
        /// </summary>
        /// <param name="item">Item to display.</param>
        /// <param name="options">Modal View Options.</param>

        public void R(XGT item, Pelvedor.Services.ModalViewOptions options)
        {
            LST.G(BWU.J(153931), (object)item);
            LST.G(BWU.J(153962), (object)options);
            // The item is turned into content by UIManager.CreateForm before it is shown as a fragment.
            R((object)UIManager.CreateForm(item), options);
        }
        
        /// <summary>
        /// Display the specific content via an modal view.
        /// </summary>
        /// <param name="content">Content to display.</param>
        
        public void R(object content)
        {
            R(content, default(Pelvedor.Services.ModalViewOptions));
        }
        
        /// <summary>
        /// Display the specific content via an modal view.
        /// </summary>
        /// <param name="content">Content to display.</param>
        /// <param name="options">Modal View Options.</param>
        
        public void R(object content, Pelvedor.Services.ModalViewOptions options)
        {
            LST.G(BWU.J(153977), content);
            LST.G(BWU.J(153962), (object)options);
            // Content that is not a support Fragment reaches ShowFragment as null.
            ShowFragment(content as Android.Support.V4.App.Fragment, options);
        }
        
        /// <summary>
        /// Throws InvalidOperationException before any dialog is created unless QP.IU.W is a
        /// FragmentActivity.
        /// </summary>
        private void ShowFragment(Android.Support.V4.App.Fragment fragment, Pelvedor.Services.ModalViewOptions options)
        {
            Android.Support.V4.App.FragmentActivity activity = QP.IU.W as Android.Support.V4.App.FragmentActivity;
            if(activity == null)
                throw new System.InvalidOperationException(BWU.J(154014));
            // Only fragments that are LH get ConfigureModalItem applied.
            Pelvedor.AndroidExtensions.Is<LH>((object)fragment, new System.Action<LH>(ConfigureModalItem));
            VH dialog = new VH(fragment, activity.SupportFragmentManager);
            // HideCloseButton controls both cancelling and the close button, and every style
            // except PopUp is fullscreen. For example, PopUp with HideCloseButton true gives a
            // non-cancelable dialog with no close button that is not fullscreen.
            dialog.Cancelable = !options.HideCloseButton;
            dialog.IsFullscreen = options.ModalViewStyle != ModalViewStyle.PopUp;
            dialog.HasCloseButton = !options.HideCloseButton;
            // Declared before assignment so the lambda can detach itself, which limits it to one
            // run per dialog. It calls OnClose first and unregisters afterwards.
            System.Action<VH> onClosed = null;
            onClosed = closed =>
            {
                dialog.WU -= onClosed;
                SystemExtensions.Dispatch(options.OnClose, (object)closed, (System.Func<System.EventArgs>)null);
                UnregisterDialog(fragment, closed);
            };
            dialog.WU += onClosed;
            // The VH that YKT returns is what gets registered under the fragment's handle.
            RegisterDialog(fragment, dialog.YKT((Android.Support.V4.App.FragmentManager)null));
        }

        /// <summary>
        /// Displays a dialog.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="content">Content.</param>
        /// <param name="buttons">Buttons.</param>
        /// <param name="onResult">On result.</param>
        /// <param name="option">Option.</param>
        /// <remarks>
        /// Don't use this function. Use IPromptService instead.
        /// </remarks>
        
        public void X(string title, string content, string[] buttons, System.Action<int> onResult = null, bool option = false)
        {
            // Null title and null content become empty strings before DR.J is called.
            string text = title;
            if(title == null)
            {
                text = string.Empty;
            }
            DR.J(text, content ?? string.Empty, onResult, buttons, option);
        }

        /// <summary>
        /// A second registration for the same fragment handle replaces the first entry.
        /// </summary>
        private void RegisterDialog(Android.Support.V4.App.Fragment fragment, VH dialog)
        {
            if(dialogs == null)
                dialogs = new System.Collections.Generic.Dictionary<System.IntPtr, System.WeakReference<VH>>();
            dialogs[fragment.Handle] = new System.WeakReference<VH>(dialog);
        }
        
        /// <summary>
        /// Removes the entry only if it holds this same dialog object, so closing an older dialog
        /// leaves a newer one registered for that fragment.
        /// </summary>
        private void UnregisterDialog(Android.Support.V4.App.Fragment fragment, VH dialog)
        {
            if(dialogs != null)
            {
                if((object)FindDialog(fragment) == (object)dialog)
                {
                    dialogs.Remove(fragment.Handle);
                }
            }
        }
        
        /// <summary>
        /// Content that is not a Fragment is looked up as a null fragment.
        /// </summary>
        private VH FindDialog(object content)
        {
            Android.Support.V4.App.Fragment fragment = content as Android.Support.V4.App.Fragment;
            return Pelvedor.AndroidExtensions.NotDisposed<Android.Support.V4.App.Fragment, VH>(fragment, new System.Func<Android.Support.V4.App.Fragment, VH>(LookupDialog));
        }
        
        /// <summary>
        /// PET.GJ logs any exception and it is not rethrown.
        /// </summary>
        public void N(object content)
        {
            try
            {
                VH dialog = FindDialog(content);
                Pelvedor.AndroidExtensions.NotDisposed<VH>(dialog, new System.Action<VH>(DismissAllowingStateLoss));
            }
            catch (System.Exception ex)
            {
                PET.GJ(ex);
            }
        }
        
        /// <summary>
        /// onDismissed runs as soon as N returns, whether a dialog was found, dismissed or failed.
        /// </summary>
        public void Q(object content, System.Action onDismissed)
        {
            N(content);
            SystemExtensions.Dispatch(onDismissed);
        }
        
        private static void DismissDialog(VH dialog)
        {
            // Dialogs whose Handle is IntPtr.Zero are skipped.
            if(dialog.Handle != System.IntPtr.Zero)
                dialog.Dismiss();
        }
        
        private static void ConfigureModalItem(LH content)
        {
            THT.G(content.ApplicationItem, BWU.J(154121), (object)BWU.J(154160));
        }
        
        private static VH LookupDialog(Android.Support.V4.App.Fragment fragment)
        {
            // A handle with no entry yields null from GetOrDefault before the Y projection.
            System.WeakReference<VH> reference = DataExtensions.GetOrDefault<System.IntPtr, System.WeakReference<VH>>((System.Collections.Generic.IDictionary<System.IntPtr, System.WeakReference<VH>>)dialogs, fragment.Handle);
            return Pelvedor.AndroidExtensions.NotNull<System.WeakReference<VH>, VH>(reference, new System.Func<System.WeakReference<VH>, VH>(Y));
        }
        
        private static void DismissAllowingStateLoss(VH dialog)
        {
            dialog.DismissAllowingStateLoss();
        }
    }
}
