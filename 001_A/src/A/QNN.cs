/*
 * Handles push-notification registration on Android: it saves a sender value and checks Google
 * Play services, starts the registration service, reads a cached registration id that is dropped
 * when the app version changes, and saves a new token. The registration id and the app version it
 * was saved with are kept together in the private SharedPreferences file returned by asb, so asa
 * can detect an upgrade. The token and sender values are also written through MOL.ML.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;


namespace A
{
    internal static class QNN
    {
        const string PreferencesName = "com.google.android.gcm";
        const string PropertyAppVersion = "appVersion";
        const string PropertyRegistrationId = "regId";

        internal static bool J(Context context, string value)
        {
            // The value is committed before the Play services check, so it is saved even when the
            // method returns false; the result reflects only availability.
            var editor = asb(context).Edit();
            editor.PutString(OJK.N(189525), value);
            editor.Commit();
            return IsPlayServicesAvailable();
        }
        internal static void J(Context context)
        {
            var intent = new Intent(context, typeof(Pelvedor.GCM.RegistrationIntentService));
            // Below API 26 the service starts normally. From 26 on, a normal start is used only
            // when the app is not exempt from battery optimizations, and a foreground start is
            // used otherwise, including when no PowerManager is returned.
            bool startNormally = (int)Build.VERSION.SdkInt < 26;
            if (!startNormally)
            {
                var powerManager = (PowerManager)context.GetSystemService(OJK.N(58252));
                if (powerManager != null) startNormally = !powerManager.IsIgnoringBatteryOptimizations(BJ.Y.PackageName);
            }
            if (startNormally)
            {
                try
                {
                    context.StartService(intent);
                }
                catch (Java.Lang.IllegalStateException)
                {
                    // If the system refuses the background start, the same intent is started as a
                    // foreground service instead.
                    YK.QL(OJK.N(189358), new object[0]);
                    context.StartForegroundService(intent);
                }
            }
            else
            {
                context.StartForegroundService(intent);
            }
        }
        internal static string asa(Context context)
        {
            var preferences = asb(context);
            string registrationId = preferences.GetString(OJK.N(189700), "");
            // int.MinValue marks that no version was ever stored, so an id without a version is
            // returned unchanged.
            int storedVersion = preferences.GetInt(OJK.N(189711), int.MinValue);
            int currentVersion = GetAppVersion(context);
            // A stored version that differs from the running one, for example 12 against 13,
            // clears the saved id and makes this call return an empty string.
            if (storedVersion != int.MinValue && storedVersion != currentVersion)
            {
                YK.QL(OJK.N(189732), new object[] { storedVersion, currentVersion });
                ClearRegistrationId(context);
                registrationId = string.Empty;
            }
            return registrationId;
        }
        static bool IsPlayServicesAvailable()
        {
            var availability = GoogleApiAvailability.Instance;
            int result = availability.IsGooglePlayServicesAvailable(Android.App.Application.Context);
            // Any result other than Success returns false; resolvable errors pass the code to YK.H
            // and the others call YK.QL.
            if (result != ConnectionResult.Success)
            {
                if (availability.IsUserResolvableError(result))
                {
                    YK.H(OJK.N(189857), new object[] { result });
                }
                else
                {
                    YK.QL(OJK.N(189936), new object[0]);
                }
                return false;
            }
            return true;
        }
        internal static ISharedPreferences asb(Context context) => context.GetSharedPreferences(OJK.N(189995), FileCreationMode.Private);
        /// <summary>
        /// Clearing stores an empty id together with the current version, so the next asa call does
        /// not clear it again.
        /// </summary>
        static string ClearRegistrationId(Context context) => StoreRegistrationId(context, "");
        /// <summary>
        /// Returns the id being replaced; the new id and the current version are committed
        /// together, then the previous id is passed to MOL.ML under the same key that J(string,
        /// string) uses for the token.
        /// </summary>
        static string StoreRegistrationId(Context context, string registrationId)
        {
            var preferences = asb(context);
            string previousId = preferences.GetString(OJK.N(189700), "");
            int version = GetAppVersion(context);
            YK.QL(OJK.N(190040) + version, new object[0]);
            var editor = preferences.Edit();
            editor.PutString(OJK.N(189700), registrationId);
            editor.PutInt(OJK.N(189711), version);
            editor.Commit();
            MOL.ML(OJK.N(60002), previousId);
            return previousId;
        }
        static int GetAppVersion(Context context)
        {
            // Any failure reading package info is rethrown as InvalidOperationException, which
            // reaches callers of asa and StoreRegistrationId.
            try
            {
                var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                return packageInfo.VersionCode;
            }
            catch
            {
                throw new InvalidOperationException(OJK.N(190115));
            }
        }
        /// <summary>
        /// Saves the sender id and token, then queues one of two calls depending on NotificationsEnabled.
        /// Exceptions are logged only, never rethrown.
        /// </summary>
        internal static void J(string token, string senderId)
        {
            YK.QL(OJK.N(190168), new object[] { token });
			try
			{
				YK.V(OJK.N(190207), new object[] { token, Pelvedor.DataModel.AMUser.Current.Id });

                MOL.ML(OJK.N(189525), senderId);
                MOL.ML(OJK.N(60002), token);
                if (Pelvedor.AppData.Services.INotificationService.NotificationsEnabled)
                {
                    // The token is passed to the task as its state and cast back to string inside
                    // the delegate.
                    Pelvedor.AppData.MitaDex.StartTask(new Pelvedor.BootLoader.WorkActionDelegate((progress, state) => UBL.MitaDex.JN((string)state)), token, (Action)null, 1, 0);
                }
                else
                    Pelvedor.AppData.MitaDex.StartTask(new Pelvedor.BootLoader.WorkActionDelegate((progress, state) => Pelvedor.AppData.Services.INotificationService.DisablePushNotifications()), null, (Action)null, 1, 0);
            }
			catch (Exception ex)
			{
				YK.QL(ex.Message, new object[0]);
			}
        }
    }
}
