/*
 * Turns app-supplied parameters into Android actions: CalendarEventLauncher fills an insert intent
 * from a parameter map and starts it, and LocalNotificationService schedules and cancels alarms
 * aimed at AlarmBroadcastReceiver. When such an alarm's bundle comes back to R, its entries decide
 * whether to hand a value to HX.vs, run substituted script text through the injected IBG, or show
 * a one-button dialog. Scheduling and cancelling must build matching PendingIntents from the same
 * message key so that V can find what G set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Pelvedor;
using Pelvedor.IoC;

namespace A
{
    [HHI(typeof(YWJ), RegistrationType.Singleton, null)]
    internal sealed class CalendarEventLauncher : YWJ
    {
        public CalendarEventLauncher()
        {
        }

        /// <summary>
        /// Delegates straight to AddCalendarEvent, which does all the work.
        /// </summary>
        public void J(NMI appTypeParameters)
        {
            this.AddCalendarEvent(appTypeParameters);
        }

        private void AddCalendarEvent(NMI appTypeParameters)
        {
            // A missing or empty value under this key stops the method before any intent is built,
            // so no activity is started; GMI.IJ is called instead.
            if (string.IsNullOrEmpty(appTypeParameters[UXG.I(124902)]))
            {
                GMI.IJ(UXG.I(149522));
                return;
            }
            Intent intent = new Intent(UXG.I(149581));
            Intent intent2 = intent.SetType(UXG.I(149634));
            if (!string.IsNullOrEmpty(appTypeParameters[UXG.I(124902)]))
            {
                Intent intent3 = intent.PutExtra(UXG.I(83940), appTypeParameters[UXG.I(124902)]);
            }
            // Runs when either part is present; each part is appended only when QGJ.G returns
            // false for it, and the separator goes between them only when both were appended, so
            // "A" and "B" give "A", separator, "B", while "B" alone gives just "B".
            if (!string.IsNullOrEmpty(appTypeParameters[UXG.I(149693)]) || !string.IsNullOrEmpty(appTypeParameters[UXG.I(125085)]))
            {
                string text = appTypeParameters[UXG.I(149693)];
                string text2 = appTypeParameters[UXG.I(125085)];
                string str = string.Empty;
                if (!QGJ.G(text2))
                {
                    str = text2;
                }
                if (!QGJ.G(text))
                {
                    if (str != string.Empty)
                    {
                        str += UXG.I(149716);
                    }
                    str += text;
                }
                Intent intent4 = intent.PutExtra(UXG.I(85085), str);
            }
            // VVI.ane yields a nullable DateTime; both null and DateTime.MinValue count as no
            // start time, and then no time extras are added at all.
            var dateTime = VVI.ane(appTypeParameters[UXG.I(124925)]);
            if (dateTime.HasValue && dateTime.Value != DateTime.MinValue)
            {
                var str2 = UXG.I(149721);
                var str3 = UXG.I(149740);
                Intent intent5 = intent.PutExtra(str2, NCI.app(dateTime.Value).Time);
                var dateTime4 = VVI.ane(appTypeParameters[UXG.I(124999)]);
                // A usable second time adds the str3 extra; without one, the extra under str2 is
                // written again with the start time and a boolean extra set to true is added.
                if (dateTime4.HasValue && dateTime4.Value != DateTime.MinValue)
                {
                    Intent intent6 = intent.PutExtra(str3, NCI.app(dateTime4.Value).Time);
                }
                else
                {
                    Intent intent7 = intent.PutExtra(str2, NCI.app(dateTime.Value).Time);
                    Intent intent8 = intent.PutExtra(UXG.I(149755), true);
                }
            }

            if (!string.IsNullOrEmpty(appTypeParameters[UXG.I(125045)]))
            {
                Intent intent9 = intent.PutExtra(UXG.I(149768), appTypeParameters[UXG.I(125045)]);
            }
            // The intent is started through NW.MG.X rather than the application context used by
            // the alarm code below.
            NW.MG.X.StartActivity(intent);
        }
    }

    [HHI(typeof(OWJ), RegistrationType.Singleton, null)]
    internal sealed class LocalNotificationService : OWJ
    {
        /// <summary>
        /// Receives finished script text from R through its N method.
        /// </summary>
        private readonly IBG jsInvoker;

        private LocalNotificationService()
        {
        }

        /// <summary>
        /// OQI.J is called with the argument before it is stored.
        /// </summary>
        public LocalNotificationService(IBG jsInvoker)
        {
            OQI.J(UXG.I(151064), jsInvoker);
            this.jsInvoker = jsInvoker;
        }

        /// <summary>
        /// Passes everything except subject on to the full overload, with JBG.J as the interval,
        /// the same default that overload declares.
        /// </summary>
        public void G(Guid messageKey, string subject, string title, DateTime firstTime, string location, FEI extras)
        {
            this.G(messageKey, title, firstTime, location, extras, JBG.J);
        }

        public void G(Guid messageKey, string title, DateTime firstTime, string location, FEI extras, JBG repeatInterval = JBG.J)
        {
            Context context = Android.App.Application.Context;
            // The intent names AlarmBroadcastReceiver explicitly, and V rebuilds exactly this
            // component to find the alarm again.
            Intent intent = new Intent(context, typeof(AlarmBroadcastReceiver));
            Intent intent2 = intent.PutExtra(UXG.I(91059), title);
            Intent intent3 = intent.PutExtra(UXG.I(83940), context.PackageManager.GetApplicationLabel(context.PackageManager.GetApplicationInfo(context.PackageName, 0)));
            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(UXG.I(150212));
            Intent intent4 = intent.PutExtra(UXG.I(150223), messageKey.ToString());
            if (extras != null)
            {
                // Each extra value is converted with VVI.amu; empty results are skipped, and an
                // exception for one entry goes to GMI.BJ while the loop continues, so a bad value
                // never stops the alarm from being set.
                using (IEnumerator<KeyValuePair<string, object>> enumerator = extras.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<string, object> current = enumerator.Current;
                        try
                        {
                            string text = VVI.amu(current.Value);
                            if (!string.IsNullOrEmpty(text))
                            {
                                Intent intent5 = intent.PutExtra(current.Key, text);
                            }
                        }
                        catch (Exception ex)
                        {
                            GMI gmi = GMI.BJ(ex);
                        }
                    }
                }
            }
            // The request code comes from messageKey.GetHashCode(), and UpdateCurrent replaces the
            // extras of an existing matching PendingIntent, so scheduling the same key again
            // overwrites the earlier alarm's data.
            PendingIntent broadcast = PendingIntent.GetBroadcast(context, messageKey.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);
            // Milliseconds since the Unix epoch in UTC, the unit AlarmManager expects; a firstTime
            // of 10 seconds past midnight UTC on 1 January 1970 gives 10000. A DateTime of
            // unspecified kind is treated as local by ToUniversalTime.
            long num = (long)(firstTime.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
            long num2 = 0L;
            // Only the listed intervals produce a period; JBG.V, for example, gives 3,600,000 ms.
            // Any other value leaves num2 at zero.
            switch (repeatInterval)
            {
                case JBG.I:
                    num2 += (long)TimeSpan.FromSeconds(1.0).TotalMilliseconds;
                    break;
                case JBG.G:
                    num2 += (long)TimeSpan.FromMinutes(1.0).TotalMilliseconds;
                    break;
                case JBG.V:
                    num2 += (long)TimeSpan.FromHours(1.0).TotalMilliseconds;
                    break;
                case JBG.R:
                    num2 += (long)TimeSpan.FromDays(1.0).TotalMilliseconds;
                    break;
                case JBG.W:
                    num2 += (long)TimeSpan.FromDays(7.0).TotalMilliseconds;
                    break;
            }
            // Zero means a single alarm; otherwise it repeats every num2 ms from num. RtcWakeup
            // fires at wall-clock time and wakes the device.
            if (num2 == 0L)
            {
                alarmManager.Set(AlarmType.RtcWakeup, num, broadcast);
                return;
            }
            alarmManager.SetRepeating(AlarmType.RtcWakeup, num, num2, broadcast);
        }

        public void V(Guid messageKey)
        {
            OQI.J(UXG.I(106637), messageKey);
            Context context = Android.App.Application.Context;
            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(UXG.I(150212));
            Intent intent = new Intent(context, typeof(AlarmBroadcastReceiver));
            // Android matches PendingIntents by component and request code but ignores extras, so
            // this bare intent with the same hash code finds the alarm G registered.
            PendingIntent broadcast = PendingIntent.GetBroadcast(context, messageKey.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);
            alarmManager.Cancel(broadcast);
        }

        public void R(Bundle bundle, bool hasBeenReceivedTogglePreviouslyApplicationRunning)
        {
            OQI.J(UXG.I(150270), bundle);
            // Keys are compared without regard to case, so the lookups below ignore the letter
            // case used by the sender.
            Dictionary<string, Java.Lang.Object> dictionary
                = this.ToDictionary(bundle, true);
            if (dictionary == null)
            {
                GMI.Q(UXG.I(150307));
                return;
            }
            // Without usable application info the value is only stored in LW.MG.MG; otherwise
            // HX.vs receives it if login is not required or the user already has Authorized level.
            if (dictionary.ContainsKey(UXG.I(150382)))
            {
                string text = VVI.amu(dictionary[UXG.I(150382)]);
                if (text != null)
                {
                    PRI pri = Pelvedor.IoC.ServiceLocator.Default.Resolve<PRI>();
                    Console.WriteLine(UXG.I(150417));
                    Pelvedor.ApplicationInfo applicationInfo = pri.QJ;
                    if (applicationInfo == null || ReferenceEquals(applicationInfo, Pelvedor.ApplicationInfo.Empty))
                    {
                        Console.WriteLine(UXG.I(150536));
                        LW.MG.MG = VVI.amr(((object) text).ToString());
                    }
                    else
                    {
                        Console.WriteLine(UXG.I(150655));
                        if (!applicationInfo.IsUserLoginRequired || CEI.WEI.O.C(BR.AuthorizationLevel.Authorized))
                        {
                            Console.WriteLine(UXG.I(150774));
                            HX.vs(text);
                        }
                    }
                }
            }
            // When this entry yields text, the method ends after handing the script to jsInvoker;
            // if it is absent, the else branch below may show a dialog instead.
            if (dictionary.ContainsKey(UXG.I(150897)))
            {
                string text = VVI.amu(dictionary[UXG.I(150897)]);
                if (text != null)
                {
                    string text2 = ((object) text).ToString();
                    if (text2.Contains(UXG.I(150912)))
                    {
                        // bool.ToString gives "True" or "False", capitalised, so the script
                        // receives exactly one of those two words.
                        text2 = text2.Replace(UXG.I(150912),
                            hasBeenReceivedTogglePreviouslyApplicationRunning.ToString());
                    }
                    if (text2.Contains(UXG.I(150925)) && dictionary.ContainsKey(UXG.I(91059)))
                    {
                        string text3 = VVI.amu(dictionary[UXG.I(91059)]);
                        if (text3 != null)
                        {
                            // The title is escaped before substitution so that its quotes or
                            // newlines cannot end the surrounding string literal.
                            text2 = text2.Replace(UXG.I(150925), EscapeForScriptLiteral(((object) text3).ToString()));
                        }
                    }
                    this.jsInvoker.N(text2);
                    return;
                }
            }
            else
            {
                if (dictionary.ContainsKey(UXG.I(91059)))
                {
                    string text = VVI.amu(dictionary[UXG.I(91059)]);
                    if (text != null)
                    {
                        Console.WriteLine(UXG.I(150938));
                        // Shows the application label as heading, the title as message and one
                        // button text taken from EZI.V; the callback ignores which button was
                        // pressed.
                        Pelvedor.IoC.ServiceLocator.Default.Resolve<CXJ>()
                            .Y(NW.MG.X.PackageManager.GetApplicationLabel(
                                NW.MG.X.PackageManager.GetApplicationInfo(NW.MG.X.PackageName,
                                    0)), text, new string[]
                            {
                                EZI.V[UXG.I(105097)]
                            }, delegate(int index)
                            {
                            }, false);
                    }
                }
            }
        }

        private static string EscapeForScriptLiteral(string value)
        {
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': builder.Append("\\\\"); break;
                    case '\'': builder.Append("\\'"); break;
                    case '"': builder.Append("\\\""); break;
                    case '`': builder.Append("\\`"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '<': builder.Append("\\u003C"); break;
                    case '>': builder.Append("\\u003E"); break;
                    // U+2028 and U+2029 end a line inside older JavaScript string literals, so
                    // they are written as escapes.
                    case '\u2028': builder.Append("\\u2028"); break;
                    case '\u2029': builder.Append("\\u2029"); break;
                    default: builder.Append(c); break;
                }
            }
            return builder.ToString();
        }

        private Dictionary<string, Java.Lang.Object> ToDictionary(Bundle bundle, bool ignoreCase)
        {
            OQI.J(UXG.I(151051), bundle);
            // With ignoreCase, keys that differ only in case collapse into one entry, and the
            // value read last wins.
            Dictionary<string, Java.Lang.Object> dictionary = ignoreCase
                ? new Dictionary<string, Java.Lang.Object>(StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, Java.Lang.Object>();
            // A null bundle yields an empty dictionary, never null.
            if (bundle != null)
            {
                using (IEnumerator<string> enumerator = (bundle.KeySet()).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        string current = enumerator.Current;
                        dictionary[current] = bundle.Get(current);
                    }
                }
            }
            return dictionary;
        }
    }
}
