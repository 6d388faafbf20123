/*
 * Opens the device's contact editor prefilled with a new contact, by building an Android insert
 * intent for raw contacts. The data comes from one of three sources: a CMSListContent, an
 * ItemOrDefaultFields, or scanned text that ZXing parses into an AddressBookParsedResult. Each
 * builder first asks PermissionsManager for contacts permission and does all its work inside the
 * callback, so no intent is built unless every requested permission is granted. The Present
 * overloads hand their input to these builders; the phone-number overload first wraps the number
 * as ItemOrDefaultFields.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Provider;
using Pelvedor.IoC;
using ZXing;
using ZXing.Client.Result;

namespace Pelvedor
{
    /// <summary>
    /// Android IoC Provider
    /// </summary>
    [Instance(typeof(WebpageIoCProvider), RegistrationType.Singleton, null)]
    [global::Android.Runtime.Preserve(AllMembers = true)]
    internal sealed class AndroidIoCProvider : WebpageIoCProvider
    {

        public AndroidIoCProvider()
        { }

        public void Present(CMSListContent fields)
        {
            // The builder reads each value as an object and casts it with "as string", so a value
            // that is not a string counts as missing.
            AddContactFromCMSListContent(fields);
        }

        public void Present(string tel)
        {
            // The number is stored under the PhoneNumbers key, and the result goes through the
            // same required-field check as any other ItemOrDefaultFields.
            Present(ItemOrDefaultFields.Create(tel, CMSListContentKey.PhoneNumbers, ContactConfiguration));
        }
        public void Present(ItemOrDefaultFields fields)
        {
            AddContactFromFields(fields);
        }
        public void Present(GeographicLocation location)
        {
        }

        public void Present(List<string> values)
        {
        }

        public void Present(List<ItemOrDefaultFields> fieldsList)
        {
        }


        /// <summary>
        /// Adds a contact to the device address book
        /// </summary>
        /// <param name="fields">Contact fields to save</param>
        private async void AddContactFromCMSListContent(CMSListContent fields)
        {
            // The check runs the lambda with the permission result, so building and starting the
            // intent happens after the method has already returned.
            PermissionsManager.CheckPermission(Permissions.Contacts, result =>
            {
                if (!result.AllGranted)
                {
                    Logger.Warning("Could not open the contact application because the application has no permission");
                    return;
                }

                // test contract fields
                if (string.IsNullOrEmpty(fields["first_name"] as string) || string.IsNullOrEmpty(fields["email_address"] as string))
                {
                    // A contact needs both a first name and an email; every other field is
                    // optional and is added only when non-empty.
                    Logger.Warning("Vcard validation failed.\n\nNo email address or firstname.");
                    return;
                }

                // prepare contract fields
                Intent intent = new Intent(Intent.ActionInsert);
                // Setting the raw-contacts content type with ActionInsert makes the intent open
                // the contact insert screen, not a generic chooser.
                intent.SetType(ContactsContract.RawContacts.ContentType);

                string[] values = { fields["first_name"] as string, fields["last_name"] as string, fields["email_address"] as string };
                var name = string.Join(" ", values.Where(s => !string.IsNullOrEmpty(s)));

                if (!string.IsNullOrEmpty(name))
                    intent.PutExtra(ContactsContract.Intents.Insert.Name, name);

                if (!string.IsNullOrEmpty(fields["company"] as string))
                    intent.PutExtra(ContactsContract.Intents.Insert.Company, fields["company"] as string);

                if (!string.IsNullOrEmpty(fields["phone_numbers"] as string))
                {
                    // The list is split on commas without trimming, so "111, 222" gives "111" and
                    // " 222". Only the first three entries are used, one per phone extra, and any
                    // further numbers are ignored.
                    var phoneNumbers = (fields["phone_numbers"] as string).Split(',');
                    if (phoneNumbers.Length >= 3)
                        intent.PutExtra(ContactsContract.Intents.Insert.TertiaryPhone, phoneNumbers[2]);

                    if (phoneNumbers.Length >= 2)
                        intent.PutExtra(ContactsContract.Intents.Insert.SecondaryPhone, phoneNumbers[1]);

                    if (phoneNumbers.Length >= 1)
                        intent.PutExtra(ContactsContract.Intents.Insert.Phone, phoneNumbers[0]);
                }

                if (!string.IsNullOrEmpty(fields["email_address"] as string))
                    intent.PutExtra(ContactsContract.Intents.Insert.Email, fields["email_address"] as string);

                // The free-text address goes into the Notes extra, not a postal address extra.
                if (!string.IsNullOrEmpty(fields["address"] as string))
                    intent.PutExtra(ContactsContract.Intents.Insert.Notes, fields["address"] as string);

                ((Context)ActivityTracker.Instance.CurrentActivity).StartActivity(intent);
            }, null);
        }

        /// <summary>
        /// Same steps as the CMSListContent builder, except that the indexer already returns
        /// strings, so no casts are needed.
        /// </summary>
        private void AddContactFromFields(ItemOrDefaultFields fields)
        {
            PermissionsManager.CheckPermission(Permissions.Contacts, result =>
            {
                if (!result.AllGranted)
                {
                    Logger.Warning("Could not open the contact application because the application has no permission");
                    return;
                }

                // test contract fields
                if (string.IsNullOrEmpty(fields["first_name"]) || string.IsNullOrEmpty(fields["email_address"]))
                {
                    // As above, both the first name and the email must be non-empty before any
                    // intent is built.
                    Logger.Warning("Vcard validation failed.\n\nNo email address or firstname.");
                    return;
                }

                // prepare contract fields
                Intent intent = new Intent(Intent.ActionInsert);
                intent.SetType(ContactsContract.RawContacts.ContentType);

                string[] values = { fields["first_name"], fields["last_name"], fields["email_address"] };
                var name = string.Join(" ", values.Where(s => !string.IsNullOrEmpty(s)));

                if (!string.IsNullOrEmpty(name))
                    intent.PutExtra(ContactsContract.Intents.Insert.Name, name);

                if (!string.IsNullOrEmpty(fields["company"]))
                    intent.PutExtra(ContactsContract.Intents.Insert.Company, fields["company"]);

                if (!string.IsNullOrEmpty(fields["phone_numbers"]))
                {
                    // The same comma split applies: no trimming, and at most three numbers are
                    // used.
                    var phoneNumbers = fields["phone_numbers"].Split(',');
                    if (phoneNumbers.Length >= 3)
                        intent.PutExtra(ContactsContract.Intents.Insert.TertiaryPhone, phoneNumbers[2]);

                    if (phoneNumbers.Length >= 2)
                        intent.PutExtra(ContactsContract.Intents.Insert.SecondaryPhone, phoneNumbers[1]);

                    if (phoneNumbers.Length >= 1)
                        intent.PutExtra(ContactsContract.Intents.Insert.Phone, phoneNumbers[0]);
                }

                if (!string.IsNullOrEmpty(fields["email_address"]))
                    intent.PutExtra(ContactsContract.Intents.Insert.Email, fields["email_address"]);

                if (!string.IsNullOrEmpty(fields["address"]))
                    intent.PutExtra(ContactsContract.Intents.Insert.Notes, fields["address"]);

                ((Context)ActivityTracker.Instance.CurrentActivity).StartActivity(intent);
            }, null);
        }

        /// <summary>
        /// Adds a contact to the device address book from scanned vCard text
        /// </summary>
        /// <param name="text">Scanned text</param>
        public void AddContactFromBarcode(string text)
        {
            // Unlike the field-based builders, this path returns silently, with no log, when
            // permission is denied or the text is blank.
            PermissionsManager.CheckPermission(Permissions.Contacts, permissionResult =>
            {
                if (!permissionResult.AllGranted || text.IsNullOrWhiteSpace())
                    return;

                // The raw text is wrapped in a ZXing Result labelled QR_CODE, with no result
                // points, so that ResultParser can classify its content.
                var result = new ZXing.Result(text, StringHelper.GetBytes(text), null, BarcodeFormat.QR_CODE);

                // Text that does not parse as address-book data, such as a plain URL, ends the
                // call without opening anything.
                if (!(ResultParser.parseResult(result) is AddressBookParsedResult contactResult))
                    return;


                // prepare contract fields
                Intent intent = new Intent(Intent.ActionInsert);
                intent.SetType(ContactsContract.RawContacts.ContentType);

                var name = "";
                if (contactResult.Names != null)
                {
                    string[] names = contactResult.Names;
                    name = string.Join(" ", names.Where(s => !string.IsNullOrEmpty(s)));
                }

                if (contactResult.Nicknames != null)
                {
                    string[] names = contactResult.Nicknames;
                    var nickname = string.Join(" ", names.Where(s => !string.IsNullOrEmpty(s)));
                    // Nicknames are appended in parentheses to any name. Names ["Ana","Li"] with
                    // nickname ["Annie"] give "Ana Li (Annie)". With no names, the result is just
                    // "Annie".
                    name = string.IsNullOrEmpty(name) ? nickname : string.Format("{0} ({1})", name, nickname);
                }

                if (!string.IsNullOrEmpty(name))
                    intent.PutExtra(ContactsContract.Intents.Insert.Name, name);

                if (!string.IsNullOrEmpty(contactResult.Org))
                    intent.PutExtra(ContactsContract.Intents.Insert.Company, contactResult.Org);

                // Each of the first three parsed numbers goes to its own extra key, so the order
                // of the PutExtra calls does not matter.
                if (contactResult.PhoneNumbers != null)
                {
                    if (contactResult.PhoneNumbers.Length >= 3)
                        intent.PutExtra(ContactsContract.Intents.Insert.TertiaryPhone, contactResult.PhoneNumbers[2]);

                    if (contactResult.PhoneNumbers.Length >= 2)
                        intent.PutExtra(ContactsContract.Intents.Insert.SecondaryPhone, contactResult.PhoneNumbers[1]);

                    if (contactResult.PhoneNumbers.Length >= 1)
                        intent.PutExtra(ContactsContract.Intents.Insert.Phone, contactResult.PhoneNumbers[0]);
                }

                // Up to three emails are passed here, while the field-based builders pass a single
                // email.
                if (contactResult.Emails != null)
                {
                    if (contactResult.Emails.Length >= 3)
                        intent.PutExtra(ContactsContract.Intents.Insert.TertiaryEmail, contactResult.Emails[2]);

                    if (contactResult.Emails.Length >= 2)
                        intent.PutExtra(ContactsContract.Intents.Insert.SecondaryEmail, contactResult.Emails[1]);

                    if (contactResult.Emails.Length >= 1)
                        intent.PutExtra(ContactsContract.Intents.Insert.Email, contactResult.Emails[0]);
                }

                if (!string.IsNullOrEmpty(contactResult.Note))
                    intent.PutExtra(ContactsContract.Intents.Insert.Notes, contactResult.Note);

                // Only the first parsed address is placed in the postal address extra.
                if (contactResult.Addresses != null)
                    intent.PutExtra(ContactsContract.Intents.Insert.PostalAddress, contactResult.Addresses[0]);

                // The intent is started through MobilEngine.OpenApplication, whereas the other
                // builders call StartActivity directly on the tracked current activity.
                MobilEngine.OpenApplication(intent, null);
            }, null);
        }

    }
}
