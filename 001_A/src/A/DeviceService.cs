/*
 * Shows Fragment views in RY wrappers hosted by the current FragmentActivity and tracks them so
 * they can later be found by view and dismissed, one at a time or all at once. YGQ is registered
 * as the singleton GGQ. Every show stores a weak reference in a static map keyed by the fragment's
 * Java handle. A one-shot close handler removes the entry again. TGQ copies device model, OS
 * release and locale country into YSC statics, stores string pairs in the default shared
 * preferences and reports screen size in portrait orientation.
 */
namespace A
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Hardware;
    using Android.Locations;
    using Android.OS;
    using Android.Preferences;
    using Android.Provider;
    using Android.Runtime;
    using PreserveAttribute = Android.Runtime.PreserveAttribute;
    using Android.Support.V4.App;
    using Pelvedor;
    using Pelvedor.IoC;
    using Pelvedor.Services;
    using Java.Util;
    using Org.Json;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Fragment = Android.Support.V4.App.Fragment;

    [Preserve(AllMembers = true)]
    [VRC(typeof(GGQ), RegistrationType.Singleton)]
    sealed class YGQ : GGQ
    {
        /// <summary>
        /// Shared by every YGQ instance. It is null until the first RegisterDialog call. Because
        /// entries are weak, a collected RY is read back as null rather than being kept alive here.
        /// </summary>
        private static Dictionary<IntPtr, WeakReference<RY>> openDialogs;

        public void I()
        {
            // Returns early when nothing has ever been registered or the map is empty.
            if (openDialogs == null || openDialogs.Select(entry => entry).Count() == 0)
                return;

            //dismiss any orphaned modal views
            IYC.Z(openDialogs.Values.Where(reference => reference != null).Select(reference =>
            {
                // The target may already be collected, so this can yield null; the dismiss
                // callback below skips nulls.
                RY target;
                reference.TryGetTarget(out target);
                return target;
            }), (RY dialog) =>
            {
                // A zero handle means the Java peer is gone, so Dismiss would fail on it.
                if (dialog != null && dialog.Handle != IntPtr.Zero)
                    dialog.Dismiss();
            });
            // Clears all entries after the sweep, including ones whose targets were already
            // collected.
            openDialogs.Clear();
        }

        public void U(ApplicationItem item)
        {
            this.U(item, default(ModalViewOptions));
        }

        public void U(ApplicationItem item, ModalViewOptions options)
        {
            IAC.Z(MGB.Q(153507), item);
            IAC.Z(MGB.Q(153538), options);
            // Converts the item into a view and reuses the object overload, so the same argument
            // checks run again there.
            this.U(OG.vq(Z: item), options);
        }

        public void U(object view)
        {
            this.U(view, default(ModalViewOptions));
        }

        public void U(object view, ModalViewOptions options)
        {
            IAC.Z(MGB.Q(153553), view);
            IAC.Z(MGB.Q(153538), options);

            // The view must be a support Fragment, because anything else becomes null here.
            this.ShowModal(view as Fragment, options);
        }

        private void ShowModal(Fragment fragment, ModalViewOptions options)
        {
            FragmentActivity activity;

            // The RY needs the activity's SupportFragmentManager, so a current activity that is
            // not a FragmentActivity is rejected.
            activity = VN.EB.Y as FragmentActivity;

            if (activity == null)
                throw new InvalidOperationException(MGB.Q(153590));

            EBQ.Z<EY>(fragment, (EY view) =>
            {
                SWC.Z(view.ApplicationItem, MGB.Q(153697), MGB.Q(153736));
            });
            RY dialog = new RY(fragment, activity.SupportFragmentManager);
            // Both Cancelable and HasCloseButton follow HideCloseButton; IsFullscreen is true for
            // every style except PopUp.
            dialog.Cancelable = !options.HideCloseButton;
            dialog.IsFullscreen = (options.ModalViewStyle == ModalViewStyle.PopUp) ? false : true;
            dialog.HasCloseButton = !options.HideCloseButton;

            // Declared first and assigned separately so the lambda can refer to itself and
            // unsubscribe. This makes the handler run only once per show.
            Action<RY> onClosed = null;
            onClosed = (RY closedDialog) =>
            {
                dialog.NB -= onClosed;

                EBQ.Z(options.OnClose, closedDialog, (Func<EventArgs>)null);
                this.UnregisterDialog(fragment, closedDialog);
            };
            dialog.NB += onClosed;

            // The instance returned by IIC is registered. Showing the same fragment again
            // overwrites the earlier entry under its handle.
            this.RegisterDialog(fragment, dialog.IIC(null));
        }

        public void J(string title, string message, string[] buttons, Action<int> onSelected = null, bool flag = false)
        {
            // A null title or message becomes an empty string; the buttons and callback are passed
            // on unchanged.
            CJ.Q(Z: title ?? string.Empty, Q: message ?? string.Empty, G: onSelected, C: buttons, bb: flag);
        }

        private void RegisterDialog(Fragment fragment, RY dialog)
        {
            if (openDialogs == null)
                openDialogs = new Dictionary<IntPtr, WeakReference<RY>>();//use the handle instead of the instance to prevent calling equals

            openDialogs[fragment.Handle] = new WeakReference<RY>(dialog);//keep a weak reference to the dialog
        }

        private void UnregisterDialog(Fragment fragment, RY dialog)
        {
            if (openDialogs != null)
            {
                // Removes the entry only while it still points at the closing instance. An older
                // RY closing after the same fragment was shown again therefore leaves the newer
                // entry in place.
                if (FindDialog(fragment) == dialog)//key value matches
                    openDialogs.Remove(fragment.Handle);
            }
        }

        private RY FindDialog(object view)
        {
            Fragment fragment = view as Fragment;

            return fragment.NotDisposed(O: (Fragment attached) =>
            {
                // Looks up the weak reference under the attached fragment's handle and unwraps it;
                // a collected target yields null.
                WeakReference<RY> reference = EBQ.Z<IntPtr, WeakReference<RY>>(openDialogs, attached.Handle);
                return EBQ.Z<WeakReference<RY>, RY>(reference, (WeakReference<RY> weak) =>
                {
                    RY target;
                    weak.TryGetTarget(out target);
                    return target;
                });
            });
        }

        public void T(object view)
        {
            try
            {
                // Any exception from the lookup or the dismissal goes to ERC.ZQ instead of
                // reaching the caller.
                this.FindDialog(view).NotDisposed(O: (RY dialog) =>
                {
                    dialog.DismissAllowingStateLoss();
                });
            }
            catch (Exception ex)
            {
                ERC.ZQ(ex);
            }
        }

        public void H(object view, System.Action onDismissed)
        {
            // onDismissed runs straight after T returns, whether or not an RY was found. It does
            // not wait for the close event.
            this.T(view);
            EBQ.Z(onDismissed);
        }
    }

    sealed class TGQ : IGQ
    {
        private ISharedPreferences preferences;

        public TGQ()
        {
            // Uses the PL.Y context's default shared preferences, which N and G read and write.
            if (preferences == null)
                this.preferences = PreferenceManager.GetDefaultSharedPreferences(PL.Y);
        }

        private string deviceId;
        public string DeviceID { get { return deviceId; } private set { deviceId = value; } }

        /// <summary>
        /// Any failure while reading build or locale data is passed to ERC.D, so YSC may be left
        /// partly filled.
        /// </summary>
        public void C()
        {
            try
            {
                YSC.DeviceName = Android.OS.Build.Model;
                YSC.PlatformOS = string.Concat(MGB.Q(154181), Android.OS.Build.VERSION.Release);
                YSC.Country = PL.Y.Resources.Configuration.Locale.Country;
                YSC.Language = L.Language;
                Console.WriteLine(YSC.Country);
                string country = YSC.Country;
                // VQ is false only for the three listed country values; any other country,
                // including an empty one, sets it true.
                if (country == MGB.Q(154198) || country == MGB.Q(154203) || country == MGB.Q(154208))
                {
                    YSC.VQ = false;
                }
                else
                {
                    YSC.VQ = true;
                }
            }
            catch (Exception ex)
            {
                ERC.D(MGB.Q(154213), ex);
            }
        }

        public void N(string key, string value)
        {
            // A null or empty key is ignored. A null value removes the key, and Commit writes
            // synchronously.
            if (string.IsNullOrEmpty(key))
                return;

            ISharedPreferencesEditor editor = this.preferences.Edit();
            if (value == null)
            {
                editor = editor.Remove(key);
            }
            else
            {
                editor = editor.PutString(key, value);
            }
            editor.Commit();
        }

        public string G(string key)
        {
            // A null or empty key yields null, while a key that is not stored yields an empty
            // string.
            if (string.IsNullOrEmpty(key))
                return null;

            return this.preferences.GetString(key, string.Empty);
        }

        public string G(string key, string defaultValue)
        {
            // A stored empty string and a missing key both fall back to defaultValue.
            string value = this.G(key);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            else
                return value;
        }

        /// <summary>
        /// W and Y both return the same Personal folder path.
        /// </summary>
        public string W
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }

        public string Y
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
        }

        /// <summary>
        /// Both outputs stay 0 if reading the configuration throws.
        /// </summary>
        public void V(out int portraitWidth, out int portraitHeight)
        {
            portraitHeight = 0;
            portraitWidth = 0;
            try
            {
                // In landscape the two pixel counts are swapped. For example, a 1920x1080
                // landscape display gives portraitWidth 1080 and portraitHeight 1920.
                if (PL.Y.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    portraitWidth = PL.Y.Resources.DisplayMetrics.HeightPixels;
                    portraitHeight = PL.Y.Resources.DisplayMetrics.WidthPixels;
                }
                else
                {
                    portraitHeight = PL.Y.Resources.DisplayMetrics.HeightPixels;
                    portraitWidth = PL.Y.Resources.DisplayMetrics.WidthPixels;
                }
            }
            catch (Exception ex)
            {
                ERC.D(MGB.Q(154300), ex);
            }
        }
    }
}
