/*
 * Turns contact-style data into an Android intent, fills the intent with extras and starts an
 * activity with it; the intent's action and MIME type come from OJK.N lookups. CMSListContent and
 * FOL input each go to a matching SendToBackground overload, and both overloads read the same
 * field keys and write the same extras. Q(string) first wraps its text in a FOL. N(string) first
 * checks the contacts permission, then parses the text with ZXing into an address-book result and
 * maps that result onto the same extra keys. The JNN attribute ties the class to RMN with
 * singleton registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Provider;
using Android.Runtime;
using PreserveAttribute = Android.Runtime.PreserveAttribute;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using ZXing.Client.Result;
using ZPermissions = Pelvedor.Permissions;


namespace A
{
    [Preserve(AllMembers = true)]
    [JNN(typeof(RMN), RegistrationType.Singleton, null)]
    internal sealed class CAN : RMN
    {
        public CAN() : base()
        {
        }

        public void Q(CMSListContent content)
        {
            SendToBackground(content);
        }

        public void Q(string text)
        {
            // Builds a FOL from the text and two OJK.N values through FOL.N, then passes it to
            // Q(FOL), so plain text is mapped by the same field-reading code as structured input.
            Q(FOL.N(text, OJK.N(202822), OJK.N(104105)));
        }

        public void Q(FOL content)
        {
            SendToBackground(content);
        }

        public void Q(LJL data)
        {
        }

        public void Q(List<string> values)
        {
        }

        public void Q(List<FOL> values)
        {
        }

        /// <summary>
        /// Adds a new contact to address book
        /// </summary>
        /// <param name="content">contact fields to add</param>
        private async void SendToBackground(CMSListContent content)
        {
            // The 202825 and 202860 fields must both be non-empty strings. A missing value or a
            // non-string value becomes null through the as cast, and then the method only logs
            // through YK.QL and starts nothing.
            if (string.IsNullOrEmpty(content[OJK.N(202825)]as string) || string.IsNullOrEmpty(content[OJK.N(202860)]as string))
            {
                YK.QL(OJK.N(202893));
                return;
            }

            Intent intent = new Intent(OJK.N(202980));
            intent.SetType(OJK.N(203053));
            // Joins the 202825, 203116 and 202860 parts in that order with the OJK.N(3159)
            // separator and skips empty parts; for the parts "Ann", "" and "Lee", only "Ann" and
            // "Lee" are joined.
            var name = string.Join(OJK.N(3159), new string[] { content[OJK.N(202825)]as string, content[OJK.N(203116)]as string, content[OJK.N(202860)]as string }.Where(s => !string.IsNullOrEmpty(s)));
            if (!string.IsNullOrEmpty(name))
            {
                intent.PutExtra(OJK.N(18023), name);
            }
            if (!string.IsNullOrEmpty(content[OJK.N(203153)] as string))
            {
                intent.PutExtra(OJK.N(203194), content[OJK.N(203153)] as string);
            }

            if (!string.IsNullOrEmpty(content[OJK.N(203209)] as string))
            {
                // The phone field is split on commas without trimming, so "111, 222" gives "111"
                // and " 222". The first three entries go to three separate extras and any further
                // entries are dropped.
                string[] phones = (content[OJK.N(203209)] as string).Split(',');

                if (phones.Length >= 3)
                {
                    intent.PutExtra(OJK.N(203248), phones[2]);
                }

                if (phones.Length >= 2)
                {
                    intent.PutExtra(OJK.N(203277), phones[1]);
                }

                if (phones.Length >= 1)
                {
                    intent.PutExtra(OJK.N(15949), phones[0]);
                }
            }
            // The 203308 field goes to extra 15841, which is the same extra that N fills with the
            // first vCard email.
            if (!string.IsNullOrEmpty(content[OJK.N(203308)] as string))
            {
                intent.PutExtra(OJK.N(15841), content[OJK.N(203308)] as string);
            }

            if (!string.IsNullOrEmpty(content[OJK.N(203349)] as string))
            {
                intent.PutExtra(OJK.N(203376), content[OJK.N(203349)] as string);
            }

            ((Context)JM.EN.Y).StartActivity(intent);
        }

        /// <summary>
        /// Adds a new contact to address book
        /// </summary>
        /// <param name="text">text contents to add</param>
        public void N(string text)
        {
            // The callback returns without doing anything unless the permission result reports
            // AllGranted and WG.T(text) is false.
            PermissionsManager.CheckPermission(ZPermissions.Contacts, m =>
            {
                if (!m.AllGranted || WG.T(text))
                {
                    return;
                }

                // Wraps the text in a ZXing Result tagged as a QR code, with raw bytes from
                // GSL.aot, so ResultParser can choose a parser by content. Any result that is not
                // an AddressBookParsedResult becomes null through the as cast and ends the
                // callback.
                AddressBookParsedResult vcard = ResultParser.parseResult(new ZXing.Result(text, GSL.aot(text), null, ZXing.BarcodeFormat.QR_CODE)) as AddressBookParsedResult;
                if (vcard == null)
                {
                    return;
                }

                Intent intent = new Intent(OJK.N(202980));
                intent.SetType(OJK.N(203053));

                string name = "";
                if (vcard.Names != null)
                {
                    name = string.Join(OJK.N(3159), vcard.Names.Where(s => !string.IsNullOrEmpty(s)));
                }
                if (vcard.Nicknames != null)
                {
                    string nicknames = string.Join(OJK.N(3159), vcard.Nicknames.Where(s => !string.IsNullOrEmpty(s)));
                    // Nicknames are joined the same way as names. If names were found, both
                    // strings go through the OJK.N(570105) format with the names as the first
                    // argument; for example, "Ann Lee" and "Annie" become one string. Otherwise
                    // the nicknames alone become the name.
                    name = string.IsNullOrEmpty(name) ? nicknames : string.Format(OJK.N(570105), name, nicknames);
                }
                if (!string.IsNullOrEmpty(name))
                {
                    intent.PutExtra(OJK.N(18023), name);
                }

                if (!string.IsNullOrEmpty(vcard.Org))
                {
                    intent.PutExtra(OJK.N(203194), vcard.Org);
                }

                if (vcard.PhoneNumbers != null)
                {
                    // Phone numbers and emails use the same three-slot pattern as
                    // SendToBackground: indexes 0, 1 and 2 each go to a fixed extra and later
                    // entries are ignored.
                    if (vcard.PhoneNumbers.Length >= 3)
                    {
                        intent.PutExtra(OJK.N(203248), vcard.PhoneNumbers[2]);
                    }
                    if (vcard.PhoneNumbers.Length >= 2)
                    {
                        intent.PutExtra(OJK.N(203277), vcard.PhoneNumbers[1]);
                    }
                    if (vcard.PhoneNumbers.Length >= 1)
                    {
                        intent.PutExtra(OJK.N(15949), vcard.PhoneNumbers[0]);
                    }
                }

                if (vcard.Emails != null)
                {
                    if (vcard.Emails.Length >= 3)
                    {
                        intent.PutExtra(OJK.N(570126), vcard.Emails[2]);
                    }
                    if (vcard.Emails.Length >= 2)
                    {
                        intent.PutExtra(OJK.N(570155), vcard.Emails[1]);
                    }
                    if (vcard.Emails.Length >= 1)
                    {
                        intent.PutExtra(OJK.N(15841), vcard.Emails[0]);
                    }
                }

                if (!string.IsNullOrEmpty(vcard.Note))
                {
                    intent.PutExtra(OJK.N(203376), vcard.Note);
                }

                if (vcard.Addresses != null)
                {
                    // Only the first address is passed on.
                    intent.PutExtra(OJK.N(258661), vcard.Addresses[0]);
                }

                // SendToBackground casts JM.EN.Y to Context to start its activity, but this path
                // starts the activity through UIManager.StartActivity.
                UIManager.StartActivity(intent, null);
            }, null);
        }
        #region private methods

        /// <summary>
        /// Mirrors the CMSListContent overload field for field. It differs only in its input type
        /// and in logging through YK.V when a required name part is missing.
        /// </summary>
        private void SendToBackground(FOL email)
        {
            if (string.IsNullOrEmpty(email[OJK.N(202825)] as string) || string.IsNullOrEmpty(email[OJK.N(202860)] as string))
            {
                YK.V(OJK.N(202893));
                return;
            }

            Intent intent = new Intent(OJK.N(202980));
            intent.SetType(OJK.N(203053));
            var name =
                string.Join(OJK.N(3159), new string[] { email[OJK.N(202825)] as string, email[OJK.N(203116)] as string, email[OJK.N(202860)] as string }
                    .Where(s => !string.IsNullOrEmpty(s)));
            if (!string.IsNullOrEmpty(name))
            {
                intent.PutExtra(OJK.N(18023), name);
            }
            if (!string.IsNullOrEmpty(email[OJK.N(203153)] as string))
            {
                intent.PutExtra(OJK.N(203194), email[OJK.N(203153)] as string);
            }

            if (!string.IsNullOrEmpty(email[OJK.N(203209)] as string))
            {
                string[] phones = (email[OJK.N(203209)] as string).Split(',');

                if (phones.Length >= 3)
                {
                    intent.PutExtra(OJK.N(203248), phones[2]);
                }

                if (phones.Length >= 2)
                {
                    intent.PutExtra(OJK.N(203277), phones[1]);
                }

                if (phones.Length >= 1)
                {
                    intent.PutExtra(OJK.N(15949), phones[0]);
                }
            }
            if (!string.IsNullOrEmpty(email[OJK.N(203308)] as string))
            {
                intent.PutExtra(OJK.N(15841), email[OJK.N(203308)] as string);
            }

            if (!string.IsNullOrEmpty(email[OJK.N(203349)] as string))
            {
                intent.PutExtra(OJK.N(203376), email[OJK.N(203349)] as string);
            }

            ((Context)JM.EN.Y).StartActivity(intent);
        }

        #endregion
    }
}
