/*
 * Shows and dismisses modal views and alert dialogs using Android support fragments. A controller
 * fragment is wrapped in a ModalFragment and shown on the current FragmentActivity. Each shown
 * modal is recorded in a static table, keyed by the controller fragment's handle and held only
 * through a weak reference. The close handler removes that entry, and DismissModalView finds the
 * modal through the same key. CloseAllAlertMessages dismisses the tracked modals that are still
 * reachable and then empties the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Pelvedor;
using Pelvedor.Components.Fragments;
using Android.Runtime;
using Android.Preferences;
using Java.Lang;
using Android.Widget;
using Pelvedor.Components;
using Pelvedor.IoC;
using Android.Support.V4.App;

namespace Pelvedor.Services
{
    [IoC.ServiceRegistration(typeof(IUIService), RegistrationType.Singleton, null)]
	[Preserve(AllMembers = true)]
    internal class UIService : IUIService
    {
        #region Modals

        /// <summary>
        /// Static, so the table is shared by every instance. It stays null until RegisterModal
        /// shows the first modal. Weak references let a modal be collected while it is still listed
        /// here.
        /// </summary>
        private static Dictionary<IntPtr, WeakReference<ModalFragment>> _modals;

        public void CloseAllAlertMessages()
        {
            if (_modals == null || _modals.Count() == 0)
                return;

            _modals.Values
                .Where(weakref => weakref.IsActive())
                .Select(weakref => weakref.GetTarget())
                .ForEach(m =>
                {
                    // A zero handle means the modal's Java peer is gone, so Dismiss is skipped for
                    // it.
                    if (m.Handle != IntPtr.Zero)
                        m.Dismiss();
                });

            // The table is emptied even of entries the loop skipped, such as collected or
            // handle-less modals.
            _modals.Clear();
        }

        #region IUIService implemntation

        /// <summary>
        /// Shows modal form for the specified control
        /// </summary>
        /// <param name="applicationItem"></param>
        public void ShowModalView(ApplicationItem applicationItem)
        {
            ShowModalView(applicationItem, new ModalViewOptions());
        }

        /// <summary>
        /// Shows modal form for the specified control with the given options.
        /// </summary>
        /// <param name="applicationItem"></param>
        /// <param name="options"></param>
        public void ShowModalView(ApplicationItem applicationItem, ModalViewOptions options)
        {
            Arg.NotNull("applicationItem", applicationItem);
            Arg.NotNull("options", options);
            // The form created from the item is passed to another ShowModalView overload with the
            // same options.
            ShowModalView(UIManager.CreateForm(applicationItem), options);
        }

        /// <summary>
        /// Shows modal form for the specified controller instance.
        /// </summary>
        /// <param name="controllerInstance"></param>
        public void ShowModalView(object controllerInstance)
        {
            ShowModalView(controllerInstance, new ModalViewOptions());
        }

        /// <summary>
        /// Shows modal form for the specified controller instance with the given options.
        /// </summary>
        /// <param name="controllerInstance"></param>
        public void ShowModalView(object controllerInstance, ModalViewOptions options)
        {
            Arg.NotNull("controllerInstance", controllerInstance);
            Arg.NotNull("options", options);
            ShowModalFragment(controllerInstance as Fragment, options);
        }

        private void ShowModalFragment(Fragment fragment, ModalViewOptions options)
        {
            var activity = Runtime.ApplicationInstance.CurrentActivity as FragmentActivity;
            if (activity == null)
                throw new System.InvalidOperationException("There is no context available to show the modal view.");

            (fragment as ISupportsApplicationItem).Is(f => f.ApplicationItem.AddArgument("AMPresentationStyle", "modal"));

            var modal = new ModalFragment(fragment, activity.SupportFragmentManager);

            // If HideCloseButton is true, the modal can be neither cancelled nor closed with a
            // button. If it is false, both are allowed.
            modal.Cancelable = !options.HideCloseButton;
            // Only the PopUp style gives a non-fullscreen dialog; every other style is fullscreen.
            modal.IsFullscreen = options.ModalViewStyle != ModalViewStyle.PopUp;
            modal.HasCloseButton = !options.HideCloseButton;

            // The handler is declared before it is assigned so the lambda can unsubscribe itself,
            // which makes it run once per modal.
            Action<ModalFragment> OnClose = null;

            OnClose = (m) =>
            {
                modal.OnClose -= OnClose;

                // The caller's close callback receives the closed modal and null.
                options.OnClose.Dispatch(m, null);

                // The entry is removed only if it still refers to this modal, so a newer modal for
                // the same fragment stays tracked.
                UnregisterModal(fragment, m);
            };

            modal.OnClose += OnClose;

            // The modal returned by Show is the one recorded, replacing any earlier entry for this
            // fragment's handle.
            this.RegisterModal(fragment, modal.Show(null));
        }

        /// <summary>
        /// This shows an alert message dialog to the user.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="buttons"></param>
        /// <param name="onButtonClickHandler"></param>
        /// <param name="cancelable"></param>
        public void ShowAlertMessage(string title, string message, string[] buttons, Action<int> onButtonClickHandler = null, bool cancelable = false)
        {
            // Null title or message becomes an empty string before the dialog is built.
            DWAlertView.Show(title ?? string.Empty, message ?? string.Empty, onButtonClickHandler, buttons, cancelable);
        }

        #endregion

        private void RegisterModal(Fragment controllerInstance, ModalFragment modal)
        {
            if (_modals == null)
            {
                _modals = new Dictionary<IntPtr, WeakReference<ModalFragment>>();
            }

            // Keying by handle means a second modal for the same controller overwrites the first
            // entry.
            _modals[controllerInstance.Handle] = new WeakReference<ModalFragment>(modal);
        }

        private void UnregisterModal(Fragment controllerInstance, ModalFragment modal)
        {
            // The comparison is by reference against the modal currently stored for the fragment.
            if (_modals != null && GetModalView(controllerInstance) == modal)
            {
                _modals.Remove(controllerInstance.Handle);
            }
        }

        private ModalFragment GetModalView(object controllerInstance)
        {
            return (controllerInstance as Fragment)
                .NotDisposed(f =>
                    _modals
                    .GetOrDefault(f.Handle)
                        .NotNull(weakRef => weakRef.GetTarget()));
        }

        /// <summary>
        /// Dismisses the modal view which the given controller instance is attached to.
        /// </summary>
        /// <param name="controllerInstance"></param>
        public void DismissModalView(object controllerInstance)
        {
            try
            {
                GetModalView(controllerInstance)
                        .NotDisposed(m =>
                        {
                            // DismissAllowingStateLoss still dismisses after the activity has
                            // saved its state.
                            m.DismissAllowingStateLoss();
                        });
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged at debug level and swallowed, so callers never see a
                // failed dismiss.
                System.Log.Debug(ex);
            }
        }

        /// <summary>
        /// Dismisses the modal view and then dispatches the callback.
        /// </summary>
        /// <param name="controllerInstance"></param>
        public void DismissModalViewWithCallback(object controllerInstance, Action callback)
        {
            // The callback is dispatched after DismissModalView returns, including when the
            // dismiss failed and was only logged.
            this.DismissModalView(controllerInstance);
            callback.Dispatch();
        }

        #endregion
    }
}
