using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Net;
using Pelvedor.IoC;
using Pelvedor.Scripting.Internals;
using Pelvedor.Services;
using Pelvedor.Widgets.Login;
using MitaDex;
using Foundation;
using Pelvedor.Helpers;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    class AppCommands : ICommandMethodLibrary
    {
        private Settings settings;

        #region Properties

        /// <summary>
        /// Both public and non-public members marked as methods are exposed to scripts; see the
        /// internal navigation and GUI commands.
        /// </summary>
        public ExposureLevel LevelOfExposure { get { return ExposureLevel.PublicAndNonPublic; } }

        /// <summary>The name of the app</summary>
        [Obfuscation(Exclude = true)]
        public string Name { get { return AppData.MitaDex.DreamApp.Name; } }
        /// <summary>The name of the app</summary>
        [Obfuscation(Exclude = true)]
        public string AppName { get { return AppData.MitaDex.DreamApp.Name; } }
        /// <summary>The subtitle of the app</summary>
        [Obfuscation(Exclude = true)]
        public string SubTitle { get { return AppData.MitaDex.DreamApp.SubTitle; } }
        #endregion

        #region Initialization

        public void Initialize()
        {
        }
        #endregion

        #region Private methods

        private void InternalEmail(string address, string subject, string message)
        {
            var intent = IntentHelper.CreateMailIntent(address, subject, message, L.S["Send a mail"]);
            // A null intent means none could be built, and nothing is launched.
            if (intent == null) return;
            Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
        }

        private void InternalEmail(string address, string subject, string message, string bcc)
        {
            var intent = IntentHelper.CreateMailIntent(address, subject, message, L.S["Send a mail"], bcc);
            if (intent == null) return;
            Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
        }

        private void InternalPush(ApplicationItem applicationItemId)
        {
            Log.Debug("Script method 'InternalPush' not implemented for Android");
        }

        private void InternalOpenWebSite(string title, string url, bool openExternal, bool forceDesktop)
        {
	        UIManager.OpenUrl(url, null, !openExternal, true, true, false, false, true, title, forceDesktop);
        }

        private void InternalCall(string number)
        {
            var intent = IntentHelper.CreateDialIntent(number);
            if (intent == null) return;
            Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
        }

        private void InternalFindRoute(string latitude, string longitude)
        {
            // http://developer.android.com/guide/components/intents-common.html#Maps
            global::Android.Net.Uri uri = null;
            try
            {
                // Commas become dots so that decimal-comma coordinates parse, e.g. "55,6" becomes
                // "55.6". A null coordinate throws here, is caught, and leaves uri null.
                uri = global::Android.Net.Uri.Parse(String.Format("google.navigation:q={0},{1}", latitude.Replace(",", "."), longitude.Replace(",", ".")));
            }
            catch
            {
            }
            if (uri == null)
            {
                return;
            }
            var intent = new Intent(Intent.ActionView, uri);
            if (intent == null)
            {
                return;
            }
	        Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Removes all cache values for the webservice with the given name.
        /// </summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Flush(string webservice)
        {
            // An unknown webservice name is ignored without clearing any logins.
            var ws = AppData.MitaDex.DreamApp.GetWebserviceByName(webservice);
            if (ws == null)
            {
                return;
            }
            ws.ClearCache(false);
            // Stored webservice logins are cleared together with the cache.
            UserLoginController.RemoveWebserviceUserLogins();
        }


        /// <summary>Tweet a message to twitter</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Tweet(string tweet)
        {
            AppData.Services.IShareService.ShareWithTwitter(tweet, null);
        }
        
        /// <summary>Share a message on Facebook</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void FacebookShare(string message, string link, string imageUrl)
        {
            AppData.Services.IShareService.ShareWithFacebook(message, imageUrl, link);
        }

        /// <summary>This event is invoked when a mail has been send</summary>
        /// <remarks>There is no guarantee that email has been send</remarks>
        [Obfuscation(Exclude = true)]
        public event EventHandler<ResultEventArgs> MailSendCompleted;

        /// <summary>Opens an intent to send a mail </summary>
        /// <param name="address">The email address to send to, if empty string will the To be empty. Also supports email addresses with a display name</param>
        /// <param name="subject">The subject of the email</param>
        /// <param name="message">The message of the email, if this isn't string, it will be json encoded</param>
        [CompletedEvent("MailSendCompleted"), PelvedorMethod, Obfuscation(Exclude = true)]
        public void Email(string address, string subject, string message)
        {
            this.InternalEmail(address, subject, message);
            MailSendCompleted?.Invoke(this, new ResultEventArgs(null));
        }

        /// <summary>Opens an intent to send a mail </summary>
        /// <param name="address">The email address to send to, if empty string will the To be empty. Also supports email addresses with a display name</param>
        /// <param name="subject">The subject of the email</param>
        /// <param name="message">The message of the email, if this isn't string, it will be json encoded</param>
        /// <param name="bcc">Email(s) as blind carbon copy</param>
        [CompletedEvent("MailSendCompleted"), PelvedorMethod, Obfuscation(Exclude = true)]
        public void Email(string address, string subject, string message, string bcc)
        {
            this.InternalEmail(address, subject, message, bcc);
            MailSendCompleted?.Invoke(this, new ResultEventArgs(null));
        }

        /// <summary>Navigate to an item in the app</summary>
        /// <param name="applicationItemId">The GUID of an item in the app </param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Push(Guid applicationItemId)
        {
            var item = AppData.MitaDex.DreamApp.FindById(applicationItemId);
            this.InternalPush(item);
        }

        /// <summary>Opens the URL in the device default Internet browser</summary>
        /// <param name="website">A URL like "http://google.com"</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void OpenWebSite(string website)
        {
            // An empty title opens the page in the app, not externally, despite what the summary
            // says.
            OpenWebSite(string.Empty, website);
        }

        /// <summary>Opens the URL in the app</summary>
        /// <param name="title">The title of the screen the web is show on</param>
        /// <param name="url">URL of a website</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void OpenWebSite(string title, string url)
        {
            InternalOpenWebSite(title, url, false, false);
        }

        /// <summary>Opens the URL in the app</summary>
        /// <param name="title">The title of the screen the web is show on</param>
        /// <param name="url">URL of a website</param>
        /// <param name="openexternal">If true, will open in browser</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void OpenWebSite(string title, string url, bool openexternal)
        {
            InternalOpenWebSite(title, url, openexternal, false);
        }

        /// <summary>Opens the URL in the app</summary>
        /// <param name="title">The title of the screen the web is show on</param>
        /// <param name="url">URL of a website</param>
        /// <param name="openexternal">If true, will open in browser</param>
        /// <param name="forceDesktop">If true, the browser will be displayed to a desktop browser</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void OpenWebSite(string title, string url, bool openexternal, bool forceDesktop)
        {
            InternalOpenWebSite(title, url, openexternal, forceDesktop);
        }

        /// <summary>Dial a phone number</summary>
        /// <param name="number">Phone number</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Call(string number)
        {
            this.InternalCall(number);
        }

        /// <summary>Launch Google naviagtor to find a route to an address</summary>
        /// <param name="lat">The latitude of the destination. Notice: if there is a comma it will be replaced with a dot before using</param>
        /// <param name="longitude">The longitude of the destination. Notice: if there is a comma it will be replaced with a dot before using</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void FindRoute(string lat, string longitude)
        {
            if (!string.IsNullOrEmpty(lat))
            {
                lat = lat.Replace(",", ".");
            }
            if (!string.IsNullOrEmpty(longitude))
            {
                longitude = longitude.Replace(",", ".");
            }
            this.InternalFindRoute(lat, longitude);
        }

        /// <summary>Sets a variable to a specific value</summary>
        /// <param name="id">GUID or variable name</param>
        /// <param name="key">A gui control key or variable key</param>
        /// <param name="value">A value, it will string based on the type and string formatter of the widget</param>
        /// <remarks>This performs changes in-memory and will not survive any changes in the app</remarks>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Set(string id, string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // set variable with current variable id
            ApplicationItem item = string.IsNullOrEmpty(id) ? AppData.CurrentItem : null;

            if (item == null)
            {
                // try getting with guid
                item = Guid.Empty != MitaDex.Global.DBGuid(id) ? AppData.MitaDex.DreamApp.FindById(MitaDex.Global.DBGuid(id)) : null;

                // try getting with name
                if (item == null)
                {
                    item = AppData.MitaDex.DreamApp.FindByVariableName(id);
                }
            }

            if (item != null)
            {
                item[key] = value;
            }
        }

        /// <summary>
        /// See IndexWL
        /// </summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void SetAppItemProperty(string id, string key, string value)
        {
	        Set(id, key, value);
        }

        /// <summary>
        /// See IndexWL
        /// </summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void SetAppItemPropertie(Guid id, string key, string value)
        {
			Set(id.ToString(), key, value);
        }

        /// <summary>UrlEncode</summary>
        /// <param name="url">A string you want to encode, if null it will be converted to an empty string</param>
        /// <returns>A url encoded stringm, if url is null it'll returned as String.Empty</returns>
        /// <remarks>Using http://msdn.microsoft.com/en-us/library/system.web.httputility.urlencode.aspx</remarks>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public string UrlEncode(string url)
        {
            return System.Web.HttpUtility.UrlEncode(url ?? String.Empty);
        }

        /// <summary>UrlDecode</summary>
        /// <param name="url">A string you want to decode, if null it will be empty string</param>
        /// <returns>A url decoded stringm, if url is null it'll returned as String.Empty</returns>
        /// <remarks>Using http://msdn.microsoft.com/en-us/library/system.web.httputility.urldecode.aspx</remarks>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public string UrlDecode(string url)
        {
            return System.Web.HttpUtility.UrlDecode(url ?? String.Empty);
        }

        /// <summary>HtmlEncode</summary>
        /// <param name="html">A string you want to encode, if null it will be empty string</param>
        /// <returns>A Html encoded string, if html is null it'll returned as String.Empty</returns>
        /// <remarks>Using http://msdn.microsoft.com/en-us/library/system.web.httputility.htmlencode.aspx</remarks>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public string HtmlEncode(string html)
        {
            return System.Web.HttpUtility.HtmlEncode(html ?? String.Empty);
        }

        /// <summary>HtmlDecode</summary>
        /// <param name="html">A string you want to decode, if null it will be empty string</param>
        /// <returns>A Html decoded string, if html is null it'll returned as String.Empty</returns>
        /// <remarks>Using http://msdn.microsoft.com/en-us/library/system.web.httputility.htmldecode.aspx</remarks>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public string HtmlDecode(string html)
        {
            return System.Web.HttpUtility.HtmlDecode(html ?? String.Empty);
        }

        /// <summary> StripHtml.</summary>
        /// <param name="html">A string you want to remove html tags from, if null it will return empty string</param>
        /// <returns>A string with all html tags removed, if html is null an empty string is returned.</returns>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public string StripHtml(string html)
        {
            return (html ?? String.Empty).StripHtml();
        }

        /// <summary>The settings based in the app</summary>
        [ScriptProperty("Settings"), Obfuscation(Exclude = true)]
        internal Settings Settings
        {
            get { return settings ?? (settings = new Settings()); }
        }
        #endregion

        #region New methods

        /// <summary>A debug command, that writes the message to the log</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Debug(string msg)
        {
            Log.Info(msg);
        }

        /// <summary>Used to notify native code about an event, does nothing on this platform</summary>
        /// <param name="data">A string, or JObject that'll passed to native code for processing</param>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void Notify(object data)
        {
        }

        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void AddAttendeeAsContact(object input, string template)
        {
            var contactsService = ServiceLocator.Default.Resolve<IContactsService>();
            if (contactsService == null) return;

            var t = template;
            if (String.IsNullOrEmpty(t))
            {
                // Default template:
                // "contact.firstname={data:first-name}^contact.lastname={data:last-name}^". The
                // doubled braces survive Format as single braces.
                t = String.Format("{0}={{data:first-name}}^{1}={{data:last-name}}^", "contact.firstname", "contact.lastname");
            }

            // A list yields one contact text per element, all added in one call. Any other input
            // is templated as a single contact.
            if (input is List<CMSListContent>)
            {
                var list = new List<string>();
                foreach (var contactItem in (input as List<CMSListContent>))
                {
                    var template2 = new TextTemplate(t);
                    var result = template2.BuildText(contactItem);
                    list.Add(result);
                }
                contactsService.Add(list);
                return;
            }

            var template3 = new TextTemplate(t);
            var result2 = template3.BuildText(input);
            contactsService.Add(result2);
        }

        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void AddContact(string firstname, string lastname, string email, string phone)
        {
            var contactsService = ServiceLocator.Default.Resolve<IContactsService>();
            if (contactsService == null) return;

            // Builds "key=value^" pairs, e.g. "contact.firstname=Ann^contact.phonenumber=123^".
            // Empty fields are omitted, and nothing is added when all are empty.
            var result2 = "";

            if (!String.IsNullOrEmpty(firstname))
            {
                result2 += String.Format("{0}={1}^", "contact.firstname", firstname);
            }
            if (!String.IsNullOrEmpty(lastname))
            {
                result2 += String.Format("{0}={1}^", "contact.lastname", lastname);
            }
            if (!String.IsNullOrEmpty(email))
            {
                result2 += String.Format("{0}={1}^", "contact.emailaddress", email);
            }
            if (!String.IsNullOrEmpty(phone))
            {
                result2 += String.Format("{0}={1}^", "contact.phonenumber", phone);
            }

            if(!String.IsNullOrEmpty(result2))
                contactsService.Add(result2);
        }

        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void AddEvent(String eventName, String startDate, String endDate, String location, String url)
        {
            var calendarService = ServiceLocator.Default.Resolve<ICalendarService>();
            if (calendarService != null)
            {
                // Only non-empty fields are set, so the calendar service sees missing rather than
                // empty values.
                var data = new PropertyBag();
                if (!string.IsNullOrEmpty(eventName))
                {
                    data.Add("event.title", eventName);
                }
                if (!string.IsNullOrEmpty(startDate))
                {
                    data.Add("event.startdate", startDate);
                }
                if (!string.IsNullOrEmpty(endDate))
                {
                    data.Add("event.enddate", endDate);
                }
                if (!string.IsNullOrEmpty(location))
                {
                    data.Add("event.location", location);
                }
                if (!string.IsNullOrEmpty(url))
                {
                    data.Add("event.url", url);
                }

                calendarService.Add(data);
            }
        }

        /// <summary>Plays the list as an album from the selected track (the CMS music list's script)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void PlayTrackList(CMSList list, string urlField, string titleField, string tracknumberField, string imageField, string artistsField, CMSListContent selectedItem)
        {
            new Application().PlayAlbum(list, urlField, titleField, tracknumberField, imageField, artistsField, null, null, selectedItem);
        }

        /// <summary>Plays the list as an album from the selected track, each stream URL with the postfix (SoundCloud's script)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void PlayTrackList(CMSList list, CMSListContent selectedItem, string titleField, string urlField, string urlPostFix, string imageField)
        {
            new Application().PlayAlbum(list, urlField, titleField, null, imageField, null, null, urlPostFix, selectedItem);
        }

        /// <summary>Plays one track from its URL under its name (the Spotify track list's script)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void PlayMusic(string name, string url)
        {
            new Application().PlayMusic(name, url, null, null, null);
        }

        /// <summary>Plays one track from its URL (a web page's App.Audio.play)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void PlayMusic(string url)
        {
            new Application().PlayMusic(null, url, null, null, null);
        }

        /// <summary>Plays one track from its URL with its name, artist, artwork and purchase URL (a web page's App.Audio.playTrack)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void PlayMusic(string name, string url, string artist, string artwork, string purchaseUrl)
        {
            new Application().PlayMusic(name, url, artist, artwork, purchaseUrl);
        }

        /// <summary>Pauses the app's audio (a web page's App.Audio.pause)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void PauseAudio()
        {
            AppData.Services.IAudioService.Pause();
        }

        /// <summary>Stops the app's audio (a web page's App.Audio.stop)</summary>
        [PelvedorMethod, Obfuscation(Exclude = true)]
        public void StopAudio()
        {
            AppData.Services.IAudioService.Stop();
        }
		#endregion

	    #region Internals
	    #region Navigation

		/// <summary>Navigates to main menu</summary>
		[PelvedorMethod("GoHome")]
	    internal void GoHome()
	    {
		    if (AppData.CurrentItem.IsMainMenu())
		    {
			    // We are already at menu
			    return;
		    }
		    UIManager.NavigateTo(AppData.Services.IApplicationService.CurrentApplication.MainMenu.ServerId.Value);
		}

		/// <summary>Navigates back with one step</summary>
		[PelvedorMethod("GoBack")]
	    internal void GoBack()
        {
		    GoBack(1);
        }

		/// <summary>Navigates back with several steps</summary>
		/// <param name="steps">The number of parents to step up. Default is 1.</param>
		[PelvedorMethod("GoBack")]
	    internal void GoBack(int steps = 1)
		{
			var item = AppData.CurrentItem;
			// Steps are clamped to 0..100, e.g. -5 becomes 0 (no navigation) and 500 becomes 100.
			steps = Math.Min(Math.Max(0, steps), 100);
			if (steps < 1 || item == null)
			{
				// No magic here :)
				return;
			}
			// The walk stops at the first item without a parent, so it never navigates past the
			// root.
			for (int i = 0; i < steps; i++, item = item.Parent)
			{
				if (item.Parent == null)
				{
					// If we are at the "main menu" or if the item has no parent, stop here
					break;
				}			    
			}
		    UIManager.NavigateTo(item.GetServerId());
		}

		/// <summary>Goto an item</summary>
		/// <param name="item">The item to show</param>
		[PelvedorMethod("Goto")]
	    internal void Goto(ApplicationItem item)
	    {
		    UIManager.NavigateTo(item.ServerId.Value);
	    }
		#endregion

		#region GUI
		/// <summary>Show a message box that lives until user pressed a button</summary>
		[PelvedorMethod("ShowMessage")]
	    internal void ShowMessage(string message)
	    {
		    ShowMessage(string.Empty, message);
	    }

		/// <summary>Show a message box that lives until user pressed a button</summary>
		[PelvedorMethod("ShowMessage")]
		internal void ShowMessage(string title, string message)
	    {
		    var messageService = ServiceLocator.Default.Resolve<IMessageService>();
		    messageService?.ShowMessage(title, message, MessageType.Messagebox);
	    }

		/// <summary>Shows an message box that is gone after some time</summary>
		[PelvedorMethod("ShowAlert")]
	    internal void ShowAlert(string message)
	    {
		    // The default alert lasts 3000, in the unit the message service uses for timeout.
		    ShowAlert(string.Empty, message, 3000);
	    }

		/// <summary>Shows an message box that is gone after some time</summary>
		[PelvedorMethod("ShowAlert")]
		internal void ShowAlert(string title, string message, int timeout)
	    {
		    var messageService = ServiceLocator.Default.Resolve<IMessageService>();
		    messageService?.ShowMessage(title, message, MessageType.Alert, timeout);
	    }
	    #endregion
		#endregion
	}
}
