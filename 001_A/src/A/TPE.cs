using Android.Content;
using Android.OS;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Newtonsoft.Json;
using A;

namespace A
{
    /// <summary>
    /// Schedules and cancels alarm notifications and handles the data passed in when a notification is opened.
    /// </summary>
    [DXL(typeof(XPE), Pelvedor.IoC.RegistrationType.Singleton, null)]
    sealed class TPE : XPE
    {
        /// <summary>
        /// Set once by the public constructor; V hands screen stack strings to its Y method.
        /// </summary>
        private readonly YZL ScreenStackManager;

        private TPE() { }

        public TPE(YZL screenStackManager)
        {
            CJL.H(GPO.O(150500), screenStackManager);
            ScreenStackManager = screenStackManager;
        }

        /// <summary>
        /// Setup an alarm notification - only require by the code base that implements this.
        /// </summary>
        public void I(Guid id, string name, string message, DateTime triggerTime, string contentTitle, ZFL values)
        {
            // The name argument is not passed on, and the repeat is always QZL.H.
            I(id, message, triggerTime, contentTitle, values, QZL.H);
        }

        /// <summary>
        /// Set an alarm off - only required by the code base that implements this interface.
        /// </summary>
        public void I(Guid id, string message, DateTime triggerTime, string contentTitle, ZFL values, QZL repeat = QZL.H)
        {
            var context = Android.App.Application.Context;
            var intent = new Intent(context, typeof(AlarmBroadcastReceiver));

            intent.PutExtra(GPO.O(91278), message);
            intent.PutExtra(GPO.O(84150), context.PackageManager.GetApplicationLabel(context.PackageManager.GetApplicationInfo(context.PackageName, 0)));

            var alarmManager = (Android.App.AlarmManager)context.GetSystemService(GPO.O(149648));

            intent.PutExtra(GPO.O(149659), id.ToString());

            // Each value is converted with GOL.amv and empty results are skipped. An exception on
            // one pair goes to QXL.HE, so the remaining pairs are still added.
            if (values != null)
                foreach (var pair in values)
                {
                    try
                    {
                        var text = GOL.amv(pair.Value);
                        if (!string.IsNullOrEmpty(text))
                            intent.PutExtra(pair.Key, text);
                    }
                    catch (Exception ex)
                    {
                        QXL.HE(ex);
                    }
                }

            // The request code is id.GetHashCode(). With UpdateCurrent, scheduling the same id
            // again updates the existing pending intent's extras and replaces its alarm. Two Guids
            // with equal hash codes share one pending intent.
            var pendingIntent = Android.App.PendingIntent.GetBroadcast(context, id.GetHashCode(), intent, Android.App.PendingIntentFlags.UpdateCurrent);

            // RtcWakeup takes wall-clock milliseconds since the Unix epoch. The subtraction
            // ignores DateTime.Kind, so the UTC trigger time is measured from the epoch; e.g. a
            // trigger ten seconds after the epoch gives 10000.
            var epoch = new DateTime(1970, 1, 1);

            var sinceEpoch = triggerTime.ToUniversalTime() - epoch;
            long triggerAt = (long)sinceEpoch.TotalMilliseconds;
            long repeatMs = 0;
            QZL interval = repeat;
            switch (interval)
            {
                case QZL.O:
                    repeatMs += (long)TimeSpan.FromSeconds(1f).TotalMilliseconds;
                    break;
                case QZL.I:
                    repeatMs += (long)TimeSpan.FromMinutes(1f).TotalMilliseconds;
                    break;
                case QZL.D:
                    repeatMs += (long)TimeSpan.FromHours(1f).TotalMilliseconds;
                    break;
                case QZL.V:
                    repeatMs += (long)TimeSpan.FromDays(1f).TotalMilliseconds;
                    break;
                case QZL.C:
                    repeatMs += (long)TimeSpan.FromDays(7f).TotalMilliseconds;
                    break;
                case QZL.W:
                    break;
                case QZL.N:
                    break;
            }

            // A zero interval schedules a single alarm; any other value repeats at that interval
            // from triggerAt.
            if (repeatMs == 0)
            {
                alarmManager.Set(Android.App.AlarmType.RtcWakeup, triggerAt, pendingIntent);
            }
            else
            {
                alarmManager.SetRepeating(Android.App.AlarmType.RtcWakeup, triggerAt, repeatMs, pendingIntent);
            }
        }

        /// <summary>
        /// Cancel all alarms given the habitId or id
        /// </summary>
        /// <param name="id"></param>
        public void D(Guid id)
        {
            // Matching needs only the same receiver component and request code; extras play no
            // part in the match, so none are added.
            CJL.H(GPO.O(106996), id);
            var context = Android.App.Application.Context;
            var alarmManager = (Android.App.AlarmManager)context.GetSystemService(GPO.O(149648));
            var intent = new Intent(context, typeof(AlarmBroadcastReceiver));
            var pendingIntent = Android.App.PendingIntent.GetBroadcast(context, id.GetHashCode(), intent, Android.App.PendingIntentFlags.UpdateCurrent);
            alarmManager.Cancel(pendingIntent);
        }

        /// <summary>
        /// Instantiate we are passing in a key value pair object that potentially consists of the command data that we need to run.
        /// </summary>
        /// <param name="bundle"></param>
        /// <param name="isOneSignal"></param>
        public void V(Android.OS.Bundle bundle, bool isOneSignal)
        {
            CJL.H(GPO.O(149706), bundle);

            // Case-insensitive keys let the lookups below match entries whatever their case in the
            // bundle.
            var data = this.ToDictionary(bundle, true);

            if (data == null)
            {
                QXL.Z(GPO.O(149743));
                return;
            }

            if (data.ContainsKey(GPO.O(149818)))
            {
                // The link is acted on only when GOL.amv yields a string.
                var link = GOL.amv(data[GPO.O(149818)]) as string;

                if (link != null)
                {
                    var library = Pelvedor.IoC.ServiceLocator.Default.Resolve<FML>();
                    Console.WriteLine(GPO.O(149853));
                    
                    var appInfo = library.JE;
                    
                    // Before app info is available (null or ApplicationInfo.Empty), the parsed
                    // link is stored in DP.RO.RO instead of being opened.
                    if (appInfo == null || appInfo == Pelvedor.ApplicationInfo.Empty) 
                    {
                        Console.WriteLine(GPO.O(149972));

                        DP.RO.RO = GOL.ams(link.ToString());
                    }
                    else
                    {
                        Console.WriteLine(GPO.O(150091));
                        // Otherwise the link is opened through AV.vx only when login is not
                        // required or the TFL.XFL.G.Q check with Authorized returns true; in any
                        // other case it is dropped.
                        if (appInfo.IsUserLoginRequired == false || TFL.XFL.G.Q(OM.AuthorizationLevel.Authorized))
                        {
                            Console.WriteLine(GPO.O(150210));

                            AV.vx(link);
                        }
                    }
                }
            }

            // The message dialog below is the else of this key check, so a bundle with a screen
            // stack entry never shows the dialog, even when that entry is not a string.
            if (data.ContainsKey(GPO.O(150333)))
            {
                var screens = GOL.amv(data[GPO.O(150333)]) as string;

                if (screens != null)
                {
                    var stack = screens.ToString();

                    // One placeholder becomes isOneSignal as "True" or "False", and the other
                    // becomes the message text, but only if the data has a message entry that is a
                    // string.
                    if (stack.Contains(GPO.O(150348)))
                        stack = stack.Replace(GPO.O(150348), isOneSignal.ToString());

                    if (stack.Contains(GPO.O(150361)) && data.ContainsKey(GPO.O(91278)))
                    {
                        var message = GOL.amv(data[GPO.O(91278)]) as string;
                        if (message != null)
                            stack = stack.Replace(GPO.O(150361), message.ToString());
                    }

                    // Returns right after handing over the stack, so nothing else in the bundle is
                    // processed.
                    ScreenStackManager.Y(stack);
                    return;
                }
            }
            else if (data.ContainsKey(GPO.O(91278)))
            {
                var message = GOL.amv(data[GPO.O(91278)]) as string;

                if (message != null)
                {
                    Console.WriteLine(GPO.O(150374));

                    var activity = SP.RO.W;
                    var label = activity.PackageManager.GetApplicationLabel(activity.PackageManager.GetApplicationInfo(activity.PackageName, 0));
                    var dialogService = Pelvedor.IoC.ServiceLocator.Default.Resolve<VVE>();
                    
                    // The dialog is titled with the app label, has one button whose text comes
                    // from DCL.D, and uses an empty callback.
                    dialogService.X(label, message, new [] { DCL.D[GPO.O(105456)] }, _ => { }, false);
                }
            }
        }

        /// <summary>
        /// Copies every bundle key with its raw Java value, and a null bundle gives an empty
        /// dictionary. With ignoreCase, keys that differ only in case collapse into one entry, and
        /// the last one read wins.
        /// </summary>
        Dictionary<string, Java.Lang.Object> ToDictionary(Android.OS.Bundle bundle, bool ignoreCase)
        {
            CJL.H(GPO.O(150487), bundle);

            Dictionary<string, Java.Lang.Object> result = ignoreCase ? new Dictionary<string, Java.Lang.Object>(StringComparer.OrdinalIgnoreCase) : new Dictionary<string, Java.Lang.Object>();

            if (bundle != null)
                foreach (var key in bundle.KeySet())
                    result[key] = bundle.Get(key);

            return result;
        }

    }

}
