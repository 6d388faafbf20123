/*
 * Gives the scripting layer a library of commands. Methods marked DWPublic are the entry points.
 * Several forward to private lowercase helpers, which build an Android Intent and start it only
 * when one was produced. Other commands clear a web service cache, share to social services, add
 * contacts or calendar events through adapters, set properties on application items, and encode or
 * strip text with null treated as empty. Mail commands raise MailSendCompleted right after the
 * intent is started.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;


using System;
using System.Collections.Generic;
using System.Linq;


using Pelvedor.Scripting.Internals;


using Android.App;
using Android.Content;

using Android.Net;
using Pelvedor.Components.Animation.Transition;

using System.Web;

namespace Pelvedor.Scripting
{
    class DWScriptModule : ICommandMethodLibrary
    {
        private Settings m_Settings;

        #region private static methods

        void call(string telnr)
        {
            var intent = CLQ.N(telnr);
            if (intent != null)
                VN.EB.Y.StartActivity(intent);
        }

        void email(string receiver, string subject, string message, string bcc)
        {
            var intent = CLQ.Z(receiver, subject, message, L.S["rfc822"], bcc, null);
            if (intent != null)
                VN.EB.Y.StartActivity(intent);
        }

        void email(string receiver, string subject, string message)
        {

            var intent = CLQ.Z(receiver, subject, message, L.S["rfc822"], null, null);
            if (intent != null)
                VN.EB.Y.StartActivity(intent);
        }

        /// <summary>
        /// Builds a geo URI that uses the coordinates both as the point and as the labelled query,
        /// after turning decimal commas into dots. For example, "48,1" and "11,5" give
        /// geo:48.1,11.5?q=48.1,11.5(48.1,11.5). A null coordinate throws inside the try, so the
        /// method returns without starting anything.
        /// </summary>
        void findRoute(string lat, string lon)
        {

            global::Android.Net.Uri uri = null;
            try
            {
                uri = global::Android.Net.Uri.Parse(string.Format("geo:{0},{1}?q={0},{1}({0},{1})", lat.Replace(",", "."), lon.Replace(",", ".")));
            }
            catch
            {
            }
            if (uri == null)
                return;

             var intent = new Intent(Intent.ActionView, uri);
           
            if (intent != null)
                VN.EB.Y.StartActivity(intent);
        }

        /// <summary>
        /// openexternal is inverted before it is passed on as the third argument of OG.AQ.
        /// </summary>
        void open(string title, string url, bool openexternal)
        {
            OG.AQ(url, null, !openexternal, true, true, false, false, true, title);
        }

        /// <summary>
        /// Only logs; no navigation happens for the given item.
        /// </summary>
        void push(ApplicationItem content)
        {
            ERC.ZQ("Not implemented yet in scripting");
        }

        #endregion

        #region ICommandMethodLibrary Members
        public ExposureLevel LevelOfExposure
        {
            get { return ExposureLevel.PublicAndNonPublic; }
        }
        /// <summary>
        /// Name and AppName return the same value.
        /// </summary>
        public string Name
        {
            get { return CJC.MitaDex.BC.Name; }
        }

        public string AppName
        {
            get
            {
                return CJC.MitaDex.BC.Name;
            }
        }

        public string SubTitle
        {
            get
            {
                return CJC.MitaDex.BC.SubTitle;
            }
        }

        public void Initialize()
        {
            // intensionally nothing done here...
        }

        /// <summary>
        ///  Clears the cache of the specified webservice
        /// </summary>
        /// <param name="webservice"></param>
        [DWPublic]
        public void Flush(string webservice)
        {
            // The web service is found by name, ignoring case. An unknown name does nothing.
            LZC soutput = CJC.MitaDex.BC.LN(webservice, StringComparison.OrdinalIgnoreCase);
            if (soutput == null)
                return;

            soutput.ClearCache(false);
        }

        /// <summary>
        /// Sends a twitter message
        /// </summary>
        /// <param name="tweet"></param>
        [DWPublic]
        public void Tweet(string tweet)
        {
            CJC.KFC.D.ShareWithTwitter(tweet, null);
        }

        [DWPublic]
        public void FacebookShare(string message, string link, string imageUrl)
        {
            // The share call takes the image URL before the link, so the argument order differs
            // from this method's parameters.
            CJC.KFC.D.ShareWithFacebook(message, imageUrl, link);
        }

        public event EventHandler<ResultEventArgs> MailSendCompleted;

        [CompletedEvent("MailSendCompleted")]
        [DWPublic]
        public void Email(string address, string subject, string message)
        {
            email(address, subject, message);
            // Raised as soon as the mail intent has been started, with a null result, not when the
            // mail is actually sent. With no subscribers nothing is raised.
            MailSendCompleted?.Invoke(this, new ResultEventArgs(null));
        }

        [CompletedEvent("MailSendCompleted")]
        [DWPublic]
        public void Email(string address, string subject, string message, string bcc)
        {
            email(address, subject, message, bcc);
            MailSendCompleted?.Invoke(this, new ResultEventArgs(null));
        }

        [DWPublic]
        public void Push(Guid applicationItemId)
        {
            ApplicationItem ditem;
            // The item is passed on even when the lookup finds nothing; push only logs either way.
            ditem = CJC.MitaDex.BC.LN(applicationItemId);
            this.push(ditem);
        }

        [DWPublic]
        public void OpenWebSite(string website)
        {
            // Uses an empty title and opens inside the app, because the two-argument overload
            // passes openexternal false.
            this.OpenWebSite(string.Empty, website);
        }

        [DWPublic]
        public void OpenWebSite(string title, string url)
        {
            this.open(title, url, false);
        }

        [DWPublic]
        public void OpenWebSite(string title, string url, bool openexternal)
        {
            this.open(title, url, openexternal);
        }

        [DWPublic]
        public void Call(string number)
        {
            this.call(number);
        }

        [DWPublic]
        public void FindRoute(string lat, string longitude)
        {
            // Commas are replaced only in non-empty values. Null values reach findRoute unchanged
            // and end its attempt there.
            if (!string.IsNullOrEmpty(lat))
                lat = lat.Replace(",", ".");
            if (!string.IsNullOrEmpty(longitude))
                longitude = longitude.Replace(",", ".");


            this.findRoute(lat, longitude);
        }

        [DWPublic]
        public void SetAppItemPropertie(Guid id, string key, string value)
        {
            // An unknown id is ignored. Otherwise the value is written through the item's string
            // indexer.
            var dwitem = CJC.MitaDex.BC.LN(id);
            if (dwitem == null)
                return;
            dwitem[key] = value;
        }

        /// <summary>
        /// UrlEncode wrapper function
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [DWPublic]
        public string UrlEncode(string url)
        {
            // Null becomes an empty string, so null input returns "" rather than null. Spaces are
            // encoded as "+", so "a b" becomes "a+b".
            return HttpUtility.UrlEncode(url ?? string.Empty);
        }
        /// <summary>
        /// UrlDecode wrapper function
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [DWPublic]
        public string UrlDecode(string url)
        {
            return HttpUtility.UrlDecode(url ?? string.Empty);
        }

        /// <summary>
        /// HtmlEncode wrapper function
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        [DWPublic]
        public string HtmlEncode(string html)
        {
            return HttpUtility.HtmlEncode(html ?? string.Empty);
        }

        /// <summary>
        /// HtmlDecode wrapper function
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        [DWPublic]
        public string HtmlDecode(string html)
        {
            return HttpUtility.HtmlDecode(html ?? string.Empty);
        }

        /// <summary>
        /// Removes all HTML tags from a given piece of HTML Code
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        [DWPublic]
        public string StripHtml(string html)
        {
            return (html ?? string.Empty).RemoveHTML();
        }

        [DWWritableProperty("Settings")]
        internal Settings Settings
        {
            get
            {
                // Created on first access and reused after that.
                return this.m_Settings ?? (this.m_Settings = new Settings());
            }
        }

        [DWPublic]
        public void AddAttendeeAsContact(object input, string template)
        {
            // Without a registered adapter the call does nothing.
            IAddAttendeeAdapter addcontact = JRC.ct_.X<IAddAttendeeAdapter>();
            if (addcontact == null)
                return;

            // The default template maps first_name to FirstName, last_name to LastName, email to
            // Mobile and phone to PhoneNumber.
            if (string.IsNullOrEmpty(template))
                template = string.Format("{0}:FirstName,{1}:LastName,email:Mobile,phone:PhoneNumber", "first_name", "last_name");

            // Only a List<CMSListContent>, or a type derived from it, is split into one string per
            // item and handed over in a single AddAttendees call. Any other input, including other
            // collection types, is rendered as one object.
            if (input is List<CMSListContent>)
            {
                List<string> list = new List<string>();
                foreach (var item in input as List<CMSListContent>)
                {
                    Rendering.ModelChangeProperty modelChangeProperty = new Rendering.ModelChangeProperty(template);
                    //perform replacement
                    string stringToShow = modelChangeProperty.Change(item);
                    list.Add(stringToShow);
                }
                addcontact.AddAttendees(list);
            }
            else
            {
                Rendering.ModelChangeProperty modelChangeProperty = new Rendering.ModelChangeProperty(template);

                string stringToShow = modelChangeProperty.Change(input);
                addcontact.AddAttendees(stringToShow);
            }
        }

        [DWPublic]
        public void AddContact(string firstname, string lastname, string email, string phone)
        {
            IAddAttendeeAdapter addcontact = JRC.ct_.X<IAddAttendeeAdapter>();
            if (addcontact == null)
                return;

            //Add First Name
            string contact = "";
            // Each non-empty field adds a "key:value," pair in a fixed order, and the trailing
            // comma is kept. A first name "F" with phone "5" gives "first_name:F,phone:5,". When
            // all fields are empty, the adapter is not called.
            if (!string.IsNullOrEmpty(firstname))
            {
                contact += string.Format("{0}:{1},", "first_name", firstname);
            }
            if (!string.IsNullOrEmpty(lastname))
            {
                contact += string.Format("{0}:{1},", "last_name", lastname);
            }
            if (!string.IsNullOrEmpty(email))
            {
                contact += string.Format("{0}:{1},", "email", email);
            }
            if (!string.IsNullOrEmpty(phone))
            {
                contact += string.Format("{0}:{1},", "phone", phone);
            }
            if (!string.IsNullOrEmpty(contact))
            {
                addcontact.AddAttendees(contact);
            }
        }

        [DWPublic]
        public void AddEvent(string eventName, string startDate, string endDate, string location, string url)
        {
            IAddEventAdapter addevent = JRC.ct_.X<IAddEventAdapter>();
            if (addevent != null)
            {
                // Only non-empty values are stored, and the dates stay as the strings given. The
                // event is passed to the adapter even when every field was empty.
                MSC evnt = new MSC();
                if (!string.IsNullOrEmpty(eventName))
                {
                    evnt.Q(MGB.Q(124736), eventName);
                }
                if (!string.IsNullOrEmpty(startDate))
                {
                    evnt.Q(MGB.Q(124759), startDate);
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    evnt.Q(MGB.Q(124833), endDate);
                }
                if (!string.IsNullOrEmpty(location))
                {
                    evnt.Q(MGB.Q(124879), location);
                }
                if (!string.IsNullOrEmpty(url))
                {
                    evnt.Q(MGB.Q(124919), url);
                }
                addevent.AddEvents(evnt);
            }
        }

        #endregion
    }
}
