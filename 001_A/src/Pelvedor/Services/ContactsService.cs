/*
 * Opens the system insert-or-edit contact screen prefilled from contact data, so the user confirms
 * the save there. Data arrives as a CMSListContent, as a PropertyBag, as a string parsed into a
 * PropertyBag, or as vCard text parsed with ZXing's ResultParser. Each path builds an
 * ActionInsertOrEdit intent typed as a single contact item and adds an extra only for each field
 * that has a value. It then starts that intent from the current activity. The vCard path first
 * checks the contacts permission and builds its intent inside the permission callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Provider;
using Pelvedor.IoC;
using MitaDex;
using ZXing;
using ZXing.Client.Result;

namespace Pelvedor.Services
{
	[IoC.ServiceRegistration(typeof(IContactsService), RegistrationType.Singleton)]
    [global::Android.Runtime.Preserve(AllMembers = true)]
	class ContactsService : IContactsService
	{
		public void Add(CMSListContent contact)
		{
            AddInternal (contact);
		}

		public void Add(string contact)
		{
            // PropertyBag.From splits the text using "^" and "=:" as separators, and the resulting
            // bag then follows the same path as a PropertyBag argument.
            Add (PropertyBag.From (contact, "^", "=:"));
		}

		public void Add(PropertyBag contact)
		{
            AddInternal (contact);
		}

		public void Add(CMSList contacts)
		{
		}

		public void Add(List<string> contacts)
		{
		}

		public void Add(List<PropertyBag> contacts)
		{
		}

        /// <summary>
        /// Maps the "contact.*" keys onto the extras the insert-or-edit screen reads. This method
        /// itself writes nothing to the contacts store; it only launches that screen.
        /// </summary>
        async void AddInternal(CMSListContent person)
        {
            // Values are read with "as string", so a non-string value counts as missing. The
            // first or last name must be non-empty, or nothing is opened.
            if (string.IsNullOrEmpty(person["contact.firstname"] as string) && string.IsNullOrEmpty(person["contact.lastname"] as string))
            {
                Log.Info("Your contact must have a first or lastname!");
                return;
            }

            Intent intent = new Intent(Intent.ActionInsertOrEdit);
            intent.SetType("vnd.android.cursor.item/contact");

            // Keeps only the non-empty name parts and joins them with single spaces. For example,
            // first "Jo", no middle name and last "Lee" give "Jo Lee". If the result is empty, no
            // name extra is set.
            var name = string.Join(" ", (new string[] { person["contact.firstname"] as string, person["contact.middlename"] as string, person["contact.lastname"] as string }).Where(x => !string.IsNullOrEmpty(x)));
            if(!string.IsNullOrEmpty(name))
                intent.PutExtra("name", name);

            if (!string.IsNullOrEmpty(person["contact.organization"] as string))
                intent.PutExtra("company", person["contact.organization"] as string);

            if (!string.IsNullOrEmpty(person["contact.phonenumber"] as string)) {
                // Numbers are split on commas and mapped by position. For example, "111,222" gives
                // phone "111" and secondary_phone "222". Entries after the third are dropped, and
                // values are not trimmed, so a space after a comma stays in the number.
                var phoneNumbers = (person["contact.phonenumber"] as string).Split (',');
                if (phoneNumbers.Length >= 3)
                    intent.PutExtra ("tertiary_phone", phoneNumbers [2]);
                if (phoneNumbers.Length >= 2)
                    intent.PutExtra ("secondary_phone", phoneNumbers [1]);
                if (phoneNumbers.Length >= 1)
                    intent.PutExtra ("phone", phoneNumbers [0]);
            }
            if (!string.IsNullOrEmpty(person["contact.emailaddress"] as string))
                intent.PutExtra("email", person["contact.emailaddress"] as string);

            if (!string.IsNullOrEmpty(person["contact.notes"] as string))
                intent.PutExtra("notes", person["contact.notes"] as string);

            // The current activity of the application instance is the launch context, so one must
            // be in the foreground.
            Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// Works like the CMSListContent overload, but the bag already returns strings, so no cast
        /// is needed. A missing name is logged at trace level instead of info.
        /// </summary>
        void AddInternal(PropertyBag person)
        {
            if (string.IsNullOrEmpty(person["contact.firstname"]) && string.IsNullOrEmpty(person["contact.lastname"]))
            {
                Log.Trace("Your contact must have a first or lastname!");
                return;
            }

            Intent intent = new Intent(Intent.ActionInsertOrEdit);
            intent.SetType("vnd.android.cursor.item/contact");

            var name = string.Join(" ", (new string[] { person["contact.firstname"], person["contact.middlename"], person["contact.lastname"] }).Where(x => !string.IsNullOrEmpty(x)));
            if (!string.IsNullOrEmpty(name))
                intent.PutExtra("name", name);

            if (!string.IsNullOrEmpty(person["contact.organization"]))
                intent.PutExtra("company", person["contact.organization"]);
            
            if (!string.IsNullOrEmpty(person["contact.phonenumber"])) {
                var phoneNumbers = person["contact.phonenumber"].Split (',');
                if (phoneNumbers.Length >= 3)
                    intent.PutExtra ("tertiary_phone", phoneNumbers [2]);
                if (phoneNumbers.Length >= 2)
                    intent.PutExtra ("secondary_phone", phoneNumbers [1]);
                if (phoneNumbers.Length >= 1)
                    intent.PutExtra ("phone", phoneNumbers [0]);
            }

            if (!string.IsNullOrEmpty(person["contact.emailaddress"]))
                intent.PutExtra("email", person["contact.emailaddress"]);

            if (!string.IsNullOrEmpty(person["contact.notes"]))
                intent.PutExtra("notes", person["contact.notes"]);

            Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
        }
			
        /// <summary>
        /// The text is wrapped in a ZXing Result marked as a QR code, so ResultParser can choose
        /// its address-book parser. Any other kind of result becomes null after the cast, and
        /// nothing is opened.
        /// </summary>
        public void AddFromVCard(string vcardData)
        {			
			PermissionsManager.CheckPermission (Permissions.Contacts, (result) => {
				// Stops without opening anything unless every requested contacts permission was
				// granted and the text is non-empty.
				if (!result.AllGranted || vcardData.IsNullOrEmpty ())
					return;

				var parsedResult = ResultParser.parseResult (new ZXing.Result (vcardData, vcardData.StringToByteArray(), null, BarcodeFormat.QR_CODE)) as AddressBookParsedResult;

				if (parsedResult == null)
					return;

				Intent intent = new Intent(Intent.ActionInsertOrEdit);
				intent.SetType("vnd.android.cursor.item/contact");

				var name = "";
				if (parsedResult.Names != null)
					name = string.Join(" ", (parsedResult.Names).Where(x => !string.IsNullOrEmpty(x)));

				// A nickname is added in brackets after the names. For example, names "Jo Lee" and
				// nickname "JJ" give "Jo Lee, [JJ]". When there are no names, the nickname alone
				// is used.
				if (parsedResult.Nicknames != null) {
					var nickName = string.Join(" ", (parsedResult.Nicknames).Where(x => !string.IsNullOrEmpty(x)));
					name = string.IsNullOrEmpty (name) ? nickName : string.Format ("{0}, [{1}]", name, nickName);
				}

				if (!string.IsNullOrEmpty(name))
					intent.PutExtra("name", name);
					
				if (!string.IsNullOrEmpty(parsedResult.Org))
					intent.PutExtra("company", parsedResult.Org);
					
				if (parsedResult.PhoneNumbers != null) {
					if (parsedResult.PhoneNumbers.Length >= 3)
						intent.PutExtra("tertiary_phone", parsedResult.PhoneNumbers [2]);
					if (parsedResult.PhoneNumbers.Length >= 2)
						intent.PutExtra("secondary_phone", parsedResult.PhoneNumbers [1]);
					if (parsedResult.PhoneNumbers.Length >= 1)
						intent.PutExtra("phone", parsedResult.PhoneNumbers [0]);
				}

				// Email addresses map by position like phone numbers: the first three go to email,
				// secondary_email and tertiary_email.
				if (parsedResult.Emails != null) {
					if (parsedResult.Emails.Length >= 3)
						intent.PutExtra("tertiary_email", parsedResult.Emails [2]);
					if (parsedResult.Emails.Length >= 2)
						intent.PutExtra("secondary_email", parsedResult.Emails [1]);
					if (parsedResult.Emails.Length >= 1)
						intent.PutExtra("email", parsedResult.Emails [0]);
				}
					
				if (!string.IsNullOrEmpty(parsedResult.Note))
					intent.PutExtra("notes", parsedResult.Note);
					
				if (parsedResult.Addresses != null) {
					// Only the first parsed address is passed, as the postal extra.
					intent.PutExtra ("postal", parsedResult.Addresses [0]);
				}

				// This path launches through UIManager instead of the current activity.
				UIManager.StartActivity (intent, null);
			});
        }       
    }
}
