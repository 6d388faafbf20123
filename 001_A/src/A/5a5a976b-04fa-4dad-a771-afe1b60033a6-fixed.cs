/*
 * Bridges app services to Android. ContactService turns a contact (a CMS list item, an A.MSC
 * record, or scanned text that ZXing parses as address-book data) into an Intent with an action, a
 * MIME type and extras, then starts it. MessageService passes its message overloads on to A.CJ.Q
 * or to a dialog with buttons. NotificationScheduler schedules and cancels AlarmManager broadcasts
 * to Pelvedor.AlarmBroadcastReceiver, and in G acts on the link, URL or message values in a bundle
 * it is given. Each class is registered with A.VRC as a singleton for its interface. Scheduling
 * and cancelling use the same request code, id.GetHashCode(), so N(Guid) must get the Guid that C
 * was given.
 */
namespace A
{
    using System;

}
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Android.Runtime.Preserve(AllMembers = true)]
    [A.VRC(typeof(A.FNQ), Pelvedor.IoC.RegistrationType.Singleton)]
    internal  sealed class ContactService
        : A.FNQ
    {
		public void C (Pelvedor.CMSListContent contact)
		{
			this.AddContact (contact);
		}

		public void C (string query)
		{
			// Builds an A.MSC from the query and two fixed strings via A.MSC.Q, then follows the
			// A.MSC path.
			C (A.MSC.Q (query, A.MGB.Q (149650), A.MGB.Q (88969)));
		}

		public void C (A.MSC contact)
		{
			this.AddContact (contact);
		}

		public void C (A.CQC contact)
		{
		}

		public void C (List<string> contacts)
		{
		}

		public void C (List<A.MSC> contacts)
		{
		}

		public ContactService ()
		{
		}

		/// <summary>
		/// Requires non-empty values under the first and last of the three name keys; otherwise it
		/// reports through A.ERC.CQ and starts nothing. Each field is read with 'as string', so a
		/// value that is not a string counts as empty.
		/// </summary>
		private async void AddContact (Pelvedor.CMSListContent contact)
		{
			if (string.IsNullOrEmpty(contact [A.MGB.Q (133579)] as string) ||
				string.IsNullOrEmpty(contact [A.MGB.Q (133614)] as string)) {
				A.ERC.CQ(A.MGB.Q(149653));
				return;
			}

			var intent = new global::Android.Content.Intent (A.MGB.Q (149740));
			intent.SetType (A.MGB.Q (149813));

			// Joins the three fields in order and drops null or empty ones, so {"Ann", "", "Lee"}
			// gives Ann, separator, Lee with no doubled separator. The joined extra is set only
			// when the result is non-empty.
			string[] nameParts = new[] { contact [A.MGB.Q (133579)] as string, contact [A.MGB.Q (149876)] as string, contact [A.MGB.Q (133614)] as string };
			var separator = A.MGB.Q (140414);
			var name = string.Join (separator, nameParts.Where (part => !string.IsNullOrEmpty (part)));
			if (!string.IsNullOrEmpty (name)) 
				intent.PutExtra (A.MGB.Q (85636), name);

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (149913)] as string)) 
				intent.PutExtra (A.MGB.Q (149954), contact [A.MGB.Q (149913)] as string);

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (133705)] as string)) {
				// Splits on commas and maps at most the first three entries to three separate
				// extras: "111,222,333,444" sets 333, 222 and 111 and drops 444. Entries are not
				// trimmed, so a space after a comma stays in the value.
				var phones = (contact [A.MGB.Q (133705)] as string).Split (new char [] { ',' });
				if (phones.Length >= 3)
					intent.PutExtra (A.MGB.Q (149969), phones [2]);
				if (phones.Length >= 2)
					intent.PutExtra (A.MGB.Q (149998), phones [1]);
				if (phones.Length >= 1)
					intent.PutExtra (A.MGB.Q (83544), phones [0]);
			}

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (133664)] as string))
				intent.PutExtra (A.MGB.Q (83436), contact [A.MGB.Q (133664)] as string);

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (150029)] as string))
				intent.PutExtra (A.MGB.Q (150056), contact [A.MGB.Q (150029)] as string);

			// Started from the activity held at A.VN.EB.Y.
			A.VN.EB.Y.StartActivity (intent);
		}

		/// <summary>
		/// Same mapping as the CMS overload, but the A.MSC indexer already yields strings, so no
		/// casts are needed.
		/// </summary>
		private void AddContact (A.MSC contact)
		{
			if (string.IsNullOrEmpty(contact [A.MGB.Q (133579)]) ||
				string.IsNullOrEmpty(contact [A.MGB.Q (133614)])) {
				A.ERC.CQ(A.MGB.Q(149653));
				return;
			}

			var intent = new global::Android.Content.Intent (A.MGB.Q (149740));
			intent.SetType (A.MGB.Q (149813));

			string[] nameParts = new[] { contact [A.MGB.Q (133579)], contact [A.MGB.Q (149876)], contact [A.MGB.Q (133614)] };
			var separator = A.MGB.Q (140414);
			var name = string.Join (separator, nameParts.Where (part => !string.IsNullOrEmpty (part)));
			if (!string.IsNullOrEmpty (name)) 
				intent.PutExtra (A.MGB.Q (85636), name);

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (149913)])) 
				intent.PutExtra (A.MGB.Q (149954), contact [A.MGB.Q (149913)]);

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (133705)])) {
				var phones = contact [A.MGB.Q (133705)].Split (new char [] { ',' });
				if (phones.Length >= 3)
					intent.PutExtra (A.MGB.Q (149969), phones [2]);
				if (phones.Length >= 2)
					intent.PutExtra (A.MGB.Q (149998), phones [1]);
				if (phones.Length >= 1)
					intent.PutExtra (A.MGB.Q (83544), phones [0]);
			}

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (133664)]))
				intent.PutExtra (A.MGB.Q (83436), contact [A.MGB.Q (133664)]);

			if (!string.IsNullOrEmpty (contact [A.MGB.Q (150029)]))
				intent.PutExtra (A.MGB.Q (150056), contact [A.MGB.Q (150029)]);

			A.VN.EB.Y.StartActivity (intent);
		}

		public void N (string contactData)
		{
			// All the work happens in the permission callback; if the contacts permission is not
			// fully granted, nothing is shown.
			Pelvedor.PermissionsManager.CheckPermission(Pelvedor.Permissions.Contacts, result => {
				if (!result.AllGranted)
					return;
				if (A.EBQ.C (contactData))
					return;
				// Wraps the raw text as a QR_CODE result so ZXing's ResultParser can pick a parser
				// by content; the raw bytes come from A.KWC.apl and no result points are given.
				// Text that does not parse to address-book data stops here.
				var barcode = new ZXing.Result (contactData, A.KWC.apl (contactData), null, ZXing.BarcodeFormat.QR_CODE);
				var parsed = ZXing.Client.Result.ResultParser.parseResult (barcode) as ZXing.Client.Result.AddressBookParsedResult;
				if (parsed == null)
					return;
				var intent = new global::Android.Content.Intent (A.MGB.Q (149740));
				intent.SetType (A.MGB.Q (149813));
				var name = "";
				if (parsed.Names != null) {
					var separator = A.MGB.Q (140414);
					string[] names = parsed.Names;
					name = string.Join (separator, names.Where (part => !string.IsNullOrEmpty (part)));
				}
				if (parsed.Nicknames != null) {
					var separator = A.MGB.Q (140414);
					string[] nicknames = parsed.Nicknames;
					var nickname = string.Join (separator, nicknames.Where (part => !string.IsNullOrEmpty (part)));
					// When both names and nicknames exist, they are combined through the format
					// string from A.MGB.Q(587194), with the name as {0} and the nickname as {1};
					// if only one exists, it is used alone.
					name = string.IsNullOrEmpty (name) ? nickname : string.Format (A.MGB.Q (587194), name, nickname);
				}
				if (!string.IsNullOrEmpty (name))
					intent.PutExtra (A.MGB.Q (85636), name);
				if (!string.IsNullOrEmpty (parsed.Org))
					intent.PutExtra (A.MGB.Q (149954), parsed.Org);
				if (parsed.PhoneNumbers != null) {
					// As with the comma-split phone list, only the first three numbers and the
					// first three emails are used, each in its own extra.
					if (parsed.PhoneNumbers.Length >= 3)
						intent.PutExtra (A.MGB.Q (149969), parsed.PhoneNumbers [2]);
					if (parsed.PhoneNumbers.Length >= 2)
						intent.PutExtra (A.MGB.Q (149998), parsed.PhoneNumbers [1]);
					if (parsed.PhoneNumbers.Length >= 1)
						intent.PutExtra (A.MGB.Q (83544), parsed.PhoneNumbers [0]);
				}
				if (parsed.Emails != null) {
					if (parsed.Emails.Length >= 3)
						intent.PutExtra (A.MGB.Q (587215), parsed.Emails [2]);
					if (parsed.Emails.Length >= 2)
						intent.PutExtra (A.MGB.Q (587244), parsed.Emails [1]);
					if (parsed.Emails.Length >= 1)
						intent.PutExtra (A.MGB.Q (83436), parsed.Emails [0]);
				}
				if (!string.IsNullOrEmpty (parsed.Note))
					intent.PutExtra (A.MGB.Q (150056), parsed.Note);
				// Only the first address is passed on.
				if (parsed.Addresses != null)
					intent.PutExtra (A.MGB.Q (516575), parsed.Addresses [0]);
				// Started through A.OG.AQ with a null context, not through the activity that
				// AddContact uses.
				A.OG.AQ (intent, (global::Android.Content.Context) null);
			}, null);
		}
    }
}
namespace A
{
    using System;

    [A.OZQ(AllMembers = true)]
    [A.VRC(typeof(A.SNQ), Pelvedor.IoC.RegistrationType.Singleton)]
    internal  sealed class MessageService
        : A.SNQ
    {
		public MessageService ()
		{
		}

		/// <summary>
		/// The shorter overloads fill in A.UKC.C and 2000 as defaults, and all of them reach the
		/// four-argument version.
		/// </summary>
		public void Z (string title, string message)
		{
			this.Z (title, message, A.UKC.C);
		}

		public void Z (string title, string message, A.UKC kind)
		{
			this.Z (title, message, kind, 2000);
		}

		public void Z (string title, string message, int duration)
		{
			this.Z (title, message, A.UKC.C, duration);
		}

		public void Z (string title, string message, A.UKC kind, int duration)
		{
			// Only the title and message are passed on to A.CJ.Q.
			A.CJ.Q (title, message);
		}

		public void Z (string title, string message, Action<int> callback, params string[] buttons)
		{
			// Resolves the dialog service from the container at A.JRC.ct_ on every call and hands
			// the buttons and callback to J unchanged.
			var dialog = A.JRC.ct_.X<A.GGQ>();
			dialog.J (title, message, buttons, callback, false);
		}
    }
}
namespace A
{
    using System;
    using System.Collections.Generic;
    using Android.App;

    [A.VRC(typeof(A.RNQ), Pelvedor.IoC.RegistrationType.Singleton)]
    internal  sealed class NotificationScheduler
        : A.RNQ
    {
		private readonly A.RKC urlHandler;

		private NotificationScheduler ()
		{
		}
		/// <summary>
		/// The handler given here receives the final URL that G builds.
		/// </summary>
		public NotificationScheduler (A.RKC urlHandler)
		{
			A.IAC.Z(A.MGB.Q(150919), urlHandler);
			this.urlHandler = urlHandler;
		}

		public void C (Guid id, string title, string message, DateTime triggerTime, string tag, A.LJC extras)
		{
			this.C (id, message, triggerTime, tag, extras, A.OKC.Z);
		}

		public void C (Guid id, string message, DateTime triggerTime, string tag, A.LJC extras, A.OKC repeat = A.OKC.Z)
        {
            var context = Android.App.Application.Context;
            var intent = new Android.Content.Intent (context, typeof (Pelvedor.AlarmBroadcastReceiver));
            intent.PutExtra (A.MGB.Q (91059), message);
            // Adds the application label as an extra, next to the message and the id.
            intent.PutExtra (A.MGB.Q (83931), context.PackageManager.GetApplicationLabel (context.PackageManager.GetApplicationInfo (context.PackageName, 0)));
            var alarmManager = (AlarmManager) context.GetSystemService (A.MGB.Q (150067));
            intent.PutExtra (A.MGB.Q (150078), id.ToString());

            // Each extra value is converted by A.CMC.amv; null or empty results are skipped. An
            // entry that throws is logged via A.ERC.ZQ and the remaining entries are still
            // processed.
            if (extras != null) {
                foreach (var e in extras) {
                    try {
                        var value = A.CMC.amv (e.Value);
                        if (!string.IsNullOrEmpty (value)) {
                            intent.PutExtra (e.Key, value);
                        }
                    } catch (Exception ex) {
                        A.ERC.ZQ (ex);
                    }
                }
            }

            // The request code is id.GetHashCode() and the flag is UpdateCurrent, so scheduling
            // the same Guid again updates the extras of the existing PendingIntent instead of
            // creating a second one.
            var pendingIntent = PendingIntent.GetBroadcast (context, id.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);

            // Converts to Unix milliseconds, the time base of AlarmManager's RTC alarms; a trigger
            // one second after the epoch in UTC gives 1000.
            var sinceEpoch = triggerTime.ToUniversalTime () - new DateTime (1970, 1, 1);
            var triggerMillis = (long) sinceEpoch.TotalMilliseconds;
            var interval = 0L;
            // Repeat values without a case, including the default A.OKC.Z, leave interval at 0.
            // For example, A.OKC.N gives 3,600,000 ms and A.OKC.W gives 604,800,000 ms.
            switch (repeat) {
                case A.OKC.Q:
                    interval += (long) TimeSpan.FromSeconds (1).TotalMilliseconds;
                    break;
                case A.OKC.C:
                    interval += (long) TimeSpan.FromMinutes (1).TotalMilliseconds;
                    break;
                case A.OKC.N:
                    interval += (long) TimeSpan.FromHours (1).TotalMilliseconds;
                    break;
                case A.OKC.G:
                    interval += (long) TimeSpan.FromDays (1).TotalMilliseconds;
                    break;
                case A.OKC.W:
                    interval += (long) TimeSpan.FromDays (7).TotalMilliseconds;
                    break;
            }

            // A zero interval sets a single RtcWakeup alarm; any other value sets a repeating
            // alarm that starts at triggerMillis.
            if (interval == 0)
                alarmManager.Set(AlarmType.RtcWakeup, triggerMillis, pendingIntent);
            else
                alarmManager.SetRepeating(AlarmType.RtcWakeup, triggerMillis, interval, pendingIntent);
        }

        public void N (Guid id)
        {
            var argumentName = A.MGB.Q (106777);
            A.IAC.Z(argumentName, id);

            var context = Android.App.Application.Context;
            var alarmManager = (AlarmManager) context.GetSystemService (A.MGB.Q (150067));
            var intent = new Android.Content.Intent (context, typeof (Pelvedor.AlarmBroadcastReceiver));
            // Android matches PendingIntents by request code and the intent's component, not by
            // its extras, so this bare intent with the same id.GetHashCode() finds the alarm that
            // C set.
            var pendingIntent = PendingIntent.GetBroadcast (context, id.GetHashCode(), intent, PendingIntentFlags.UpdateCurrent);
            alarmManager.Cancel (pendingIntent);
        }

		/// <summary>
		/// Keys are looked up case-insensitively. The link branch does not return, so one bundle
		/// can trigger both link and URL handling. A message dialog is shown only when there is no
		/// URL key.
		/// </summary>
		public void G (Android.OS.Bundle bundle, bool flag)
        {
            A.IAC.Z(A.MGB.Q(150125), bundle);

            var values = this.ToDictionary(bundle, true);
            if (values == null) {
                A.ERC.X(A.MGB.Q(150162));
                return;
            }

            if (values.ContainsKey (A.MGB.Q (150237))) {
                var link = A.CMC.amv (values [A.MGB.Q (150237)]);
                if (link != null) {
                    var applicationService = A.JRC.ct_.X<A.RLC>();

                    System.Console.WriteLine(A.MGB.Q(150272));
                    var appInfo = applicationService.AQ;
                    if (appInfo == null || (object) appInfo == (object) Pelvedor.ApplicationInfo.Empty) {

                        System.Console.WriteLine(A.MGB.Q(150391));

                        // When A.RLC.AQ is null or is the Empty instance, the converted link is
                        // assigned to A.LN.EB.EB instead of being opened.
                        A.LN.EB.EB = A.CMC.ams ((object) link);
                    } else {

                        System.Console.WriteLine(A.MGB.Q(150510));
                        
                        // Otherwise the link is opened via A.OG.vt, but only if login is not
                        // required or the Authorized level check passes.
                        if (!appInfo.IsUserLoginRequired || A.CJC.KFC.D.I (A.QL.AuthorizationLevel.Authorized))
                        {
                            System.Console.WriteLine(A.MGB.Q(150629));
                            A.OG.vt(link);
                        }
                    }
                }
            }

            if (values.ContainsKey (A.MGB.Q (150752))) {
                var urlValue = A.CMC.amv (values [A.MGB.Q (150752)]);
                if (urlValue != null) {
                    var url = urlValue;
                    // Replaces two placeholder tokens: the first with flag.ToString(), which is
                    // "True" or "False", and the second with the message value when one is
                    // present. Without a message, the second token stays in the URL.
                    if (url.Contains (A.MGB.Q (150767)))
                        url = url.Replace (A.MGB.Q (150767), flag.ToString ());
                    if (url.Contains (A.MGB.Q (150780))) {
                        if (values.ContainsKey (A.MGB.Q (91059))) {
                            var messageValue = A.CMC.amv (values [A.MGB.Q (91059)]);
                            if (messageValue != null) {
                                url = url.Replace(A.MGB.Q(150780), messageValue);
                            }
                        }
                    }
                    this.urlHandler.T(url);
                    return;
                }
            } else if (values.ContainsKey (A.MGB.Q (91059))) {
                var message = A.CMC.amv (values [A.MGB.Q (91059)]);
                if (message != null) {

                    System.Console.WriteLine(A.MGB.Q(150793));
                    
                    A.JRC.ct_.X<A.GGQ>();
                    var activity = A.VN.EB.Y;
                    var appLabel = activity.PackageManager.GetApplicationLabel (activity.PackageManager.GetApplicationInfo (activity.PackageName, 0));
                    var dialog = A.JRC.ct_.X<A.GGQ>();
                    // A single button whose label comes from L.S; the callback ignores the choice.
                    var buttons = new[] { L.S [A.MGB.Q (105237)] };
                    dialog.J (appLabel, message, buttons, _ => {}, false);
                }
            }
        }

		/// <summary>
		/// Copies every bundle key into a new dictionary. With ignoreCase, keys that differ only in
		/// case collapse into one, and the one that comes later from KeySet wins. A null bundle
		/// yields an empty dictionary.
		/// </summary>
		private Dictionary<string, Java.Lang.Object> ToDictionary (Android.OS.Bundle bundle, bool ignoreCase)
		{
			A.IAC.Z(A.MGB.Q(150906), bundle);
			var result = ignoreCase 
				? new Dictionary<string,Java.Lang.Object>(StringComparer.OrdinalIgnoreCase)
				: new Dictionary<string,Java.Lang.Object>();

			if (bundle != null) {
				foreach (var key in bundle.KeySet ()) {
					result [key] = bundle.Get (key);
				}
			}
			return result;
		}
    }
}
