/*
 * Exposes app-level actions to scripts: mail, dialer, maps, web pages, social sharing, navigation
 * within the app item tree, item property updates, text encoding, contacts, calendar events and
 * on-screen messages. Most [Api] methods are thin wrappers. They either build an Android intent
 * and start it from the current activity, forward to Navigator or the host, or hand the work to an
 * activity found through ActivityTracker. When no such activity is tracked, the call does nothing.
 * Application data, the active item and the menu definition are read from AppState on each call.
 * IconFontProxy lets scripts read and write an icon view's index as a string value.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using System.Net.Http;

using Android.Content;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.Graphics.Drawables;
using Java.Lang;


namespace Pelvedor
{
	using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using System.Net.Http;

using global::Android.Content;
using global::Android.App;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Widget;
using global::Android.Graphics.Drawables;
/// <summary>
/// Preserve keeps every member of this class through linking.
/// </summary>
[Preserve(AllMembers = true)]
	internal class SystemMethodLibrary: ICommandMethodLibrary
	{
		/// <summary>
		/// Created on the first read of Settings and reused after that.
		/// </summary>
		private Pelvedor.Scripting.Settings m_AppSettings;

		///If set to "PublicAndNonPublic", the compiler calls should have access to
		///all type, members and variables. Use this for system libraries as the attribuets
		///that we want to point to in its local context may be private.
		public ExposureLevel LevelOfExposure {
			get {
				return ExposureLevel.PublicAndNonPublic;
			}
		}

		/// <summary>
		/// Name and AppName both return the same application name.
		/// </summary>
		public string Name {
			get {
				return AppState.MitaDex.Application.Name;
			}
		}
		public string AppName{
			get{
				return AppState.MitaDex.Application.Name;
			}
		}

		public string SubTitle {
			get{
				return AppState.MitaDex.Application.SubTitle;
			}
		}
		public void Initialize ()
		{
		}

    /// <summary>
    /// Open up the mail ap, composes a mail with subject, to and message
    /// </summary>
    private void SendMail (string address, string subject, string message)
    {
        // The factory may return null, in which case nothing is started. Otherwise the compose
        // screen is launched from the current activity, with no BCC and no URI attachment.
        Intent emailIntent = IntentFactory.EmailIntent(address, subject, message, Localization.Strings[60087.Lookup()], (string)null, (global::Android.Net.Uri)null);
        if (emailIntent!= null) ((Context)App.Current.CurrentActivity).StartActivity(emailIntent);
    }


    ///
    /// Open up the mail ap, composes a mail with subject, to and message, wih BCC
    ///
    /// 
    private void SendMail(string address, string subject, string message, string bcc)
    {
	    // Same as the three-argument overload, except the BCC list is passed through.
	    Intent emailIntent = IntentFactory.EmailIntent(address, subject, message, Localization.Strings[60087.Lookup()], bcc, (global::Android.Net.Uri)null);
        if (emailIntent!= null) ((Context)App.Current.CurrentActivity).StartActivity(emailIntent);
    }

    private void Push (ApplicationItem push)
    {
	    Logger.Debug(227433.Lookup());
    }

    private void GoTo(string title, string url, bool openexternal, bool forceDesktop)
    {
        // Every OpenWebSite overload ends here. openexternal is passed inverted as the third
        // argument to Navigator.OpenUrl, and the remaining flags are fixed.
        bool outparam = Navigator.OpenUrl(url, (Context)null, !openexternal, true, true, false, false, true, title, forceDesktop);
    }

    /// <summary>
    /// Open up the dialer with the given number
    /// </summary>
    /// <param name="number"></param>
    private void Dial (string number)
    {
	    // A null intent from the factory leaves the dialer unopened.
	    Intent dialer = IntentFactory.DialerIntent(number);
	    if (dialer != null){
		    ((Context)App.Current.CurrentActivity).StartActivity(dialer);
	    }
    }

    /// <summary>
    /// Open up a route to the given coordinates
    /// </summary>
    /// <param name="lat"></param>
    /// <param name="longitude"></param>
    private void ShowRoute (string lat, string longitude)
    {
        global::Android.Net.Uri geo = null;
        // A null coordinate makes Replace throw inside this try, as does a failed parse. Either
        // exception is swallowed and geo stays null, so the method returns without starting
        // anything.
        try{
            geo = global::Android.Net.Uri.Parse(string.Format(225452.Lookup(),
                lat.Replace(4046.Lookup(), 2643.Lookup()), longitude.Replace(4046.Lookup(), 2643.Lookup())));
        }
        catch {
        }

        if (geo == null)
            return;

        Intent mapCall = new Intent(20643.Lookup(), geo);
        if (mapCall != null)
            ((Context)App.Current.CurrentActivity).StartActivity(mapCall);
    }

	[Api]
	public void Flush(string webservice)
	{
		// The service name is matched ignoring case; an unknown name is silently ignored.
		var proxy = AppState.MitaDex.Application.FindWebService(webservice, StringComparison.OrdinalIgnoreCase);
		if(proxy == null)
			return;

		proxy.ClearCache(false);
	}

	[Api]
	public void Tweet(string tweet)
	{
		AppState.Host.Instance.ShareWithTwitter(tweet, null);
	}

	[Api]
	public void FacebookShare(string message, string link, string imageUrl)
	{
		// The host method takes the image URL before the link, so the arguments are reordered
		// here.
		AppState.Host.Instance.ShareWithFacebook(message, imageUrl, link);
	}
	
	public event EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs> MailSendCompleted;

	/// <summary>
	/// MailSendCompleted is raised right after the compose screen is launched, with a null result.
	/// It therefore carries no information about whether the mail was actually sent.
	/// </summary>
	[Pelvedor.Scripting.CompletedEvent("MailSendCompleted")]
	[Api]
	public void Email (string address, string subject, string message)
	{
	    SendMail(address, subject, message);
	    MailSendCompleted?.Invoke(this, new Pelvedor.Scripting.Internals.ResultEventArgs(null));
    }

	[Pelvedor.Scripting.CompletedEvent("MailSendCompleted")]
	[Api]
	public void Email (string address, string subject, string message, string bcc)
	{
	    SendMail(address, subject, message, bcc);
	    MailSendCompleted?.Invoke(this, new Pelvedor.Scripting.Internals.ResultEventArgs(null));
    }

	[Api]
	public void Push(Guid applicationItemId)
	{
		var msg = AppState.MitaDex.Application.FindItem(applicationItemId);
	    Push (msg);
	}

	[Api]
	public void OpenWebSite(string website)
	{
		// An empty title is used when only the address is given.
		this.OpenWebSite(string.Empty, website);
	}

	[Api]
	public void OpenWebSite(string title, string url)
	{
		this.GoTo(title, url, false, false);
	}

	[Api]
	public void OpenWebSite(string title, string url, bool openexternal)
	{
		this.GoTo(title, url, openexternal, false);
	}

	[Api]
	public void OpenWebSite(string title, string url, bool openexternal, bool forceDesktop)
	{
		this.GoTo(title, url, openexternal, forceDesktop);
	}

	[Api]
	public void Call(string number)
	{
		this.Dial(number);
	}

	[Api]
	public void FindRoute(string lat, string longitude)
	{
		// The replacement is applied here only to non-empty values. ShowRoute applies the same
		// replacement again and handles null values itself by returning early.
		if (!string.IsNullOrEmpty (lat))
			lat = lat.Replace (4046.Lookup(), 2643.Lookup());
		if (!string.IsNullOrEmpty (longitude))
			longitude = longitude.Replace (4046.Lookup(), 2643.Lookup());
		this.ShowRoute (lat, longitude);

	}

	[Api]
	public void Set(string id, string key, string value)
	{
		// An empty or null key makes the call a no-op.
		if (string.IsNullOrEmpty (key))
			return;

		// An empty id targets the active item. Otherwise the id is first tried as a Guid, then as
		// a plain string identifier. For example, "news" is not a Guid, so GuidFromStringOrEmpty
		// yields Guid.Empty and the string lookup is used.
		var item = string.IsNullOrEmpty (id) ? AppState.ActiveItem : null;

		if (item == null) {
			item = System.Guid.Empty != id.GuidFromStringOrEmpty() ? AppState.MitaDex.Application.FindItem (id.GuidFromStringOrEmpty ()) : null;
			if (item == null) {
				item = AppState.MitaDex.Application.FindItem (id, (ApplicationItem)null);

			}
		}
		// If no item was resolved, the value is dropped without any error.
		if (item != null) {
			item [key] = value;
		}
	}

	[Api]
	public void SetAppItemProperty(string id, string key, string value)
	{
		Set(id, key, value);
	}

	[Api]
	public void SetAppItemPropertie(Guid id, string key, string value)
	{
		// The Guid is turned into a string here and parsed back inside Set.
		Set(id.ToString(), key, value);
	}

	[Api]
	public string UrlEncode(string url)
	{
		// This and the three helpers below treat null as empty, so they return an empty string
		// rather than null.
		return HttpUtility.UrlEncode(url ?? string.Empty);
	}


	[Api]
	public string UrlDecode(string url)
	{
		return HttpUtility.UrlDecode(url ?? string.Empty);
	}


	[Api]
	public string HtmlEncode(string html)
	{
		return HttpUtility.HtmlEncode(html ?? string.Empty);
	}


	[Api]
	public string HtmlDecode(string html)
	{
		return HttpUtility.HtmlDecode(html ?? string.Empty);
	}


	[Api]
	public string StripHtml(string html)
	{
		return (html ?? string.Empty).StripHtmlTags();
	}

	[ApiProperty("Settings")]
	internal Pelvedor.Scripting.Settings Settings{
	get{
	    // The settings object is created on first access and the same instance is returned
	    // afterwards.
	    return m_AppSettings ?? (m_AppSettings = new Pelvedor.Scripting.Settings());
	}
	}

	[Api]
	public void Debug(string msg)
	{
		Logger.Info(msg);
	}

	[Api]
	public void Notify(object data)
	{

	}

    [Api]
    public void AddAttendeeAsContact (object input, string template)
    {
        // Nothing happens unless a ContactsActivity is currently tracked.
        ContactsActivity calActivity = ActivityTracker.Current.FindActivity<ContactsActivity>();
        if(calActivity == null)
            return;

        String tmpl = template;
        if (string.IsNullOrEmpty(tmpl))
        {
            // Used when the caller supplies no template.
            tmpl = string.Format(227546.Lookup(), 202825.Lookup(), 202860.Lookup());
        }
        // A list of CMSListContent yields one filled string per element, and these are sent
        // together. Any other input is filled once as a single object.
        if (input is List<Pelvedor.CMSListContent>)
        {
            List<string> inputstrings = new List<string>();
            foreach (var obj in input as List<Pelvedor.CMSListContent>)
            {
                // A fresh filler is built for each element.
                var filler = new TemplateFiller(tmpl);
                var inputstring = filler.FillWithObject(obj);
                inputstrings.Add(inputstring);
            }
            calActivity.AddContactMS(inputstrings);
        } 
        else
        {
            var filler2 = new TemplateFiller(tmpl);
            var inputstring2 = filler2.FillWithObject(input);
            calActivity.AddContactMS(inputstring2);
        }          
    }

     [Api]
     public void AddContact (string firstname, string lastname, string email, string phone)
    {
        ContactsActivity calActivity = ActivityTracker.Current.FindActivity<ContactsActivity>();
        if (calActivity == null){
            return;
        }
        
        // Each non-empty field appends one formatted fragment, in the order first name, last name,
        // email, phone. If all fields are empty, nothing is sent.
        String tmpl = "";
        if (!string.IsNullOrEmpty(firstname))
        {
            tmpl += string.Format(227641.Lookup(), 202825.Lookup(), firstname);
        }
        if (!string.IsNullOrEmpty(lastname))
        {
            tmpl += string.Format(227641.Lookup(), 202860.Lookup(), lastname);
        }
        if (!string.IsNullOrEmpty(email))
        {
            tmpl += string.Format(227641.Lookup(), 203308.Lookup(), email);
        }
        if (!string.IsNullOrEmpty(phone))
        {
            tmpl += string.Format(227641.Lookup(), 203209.Lookup(), phone);
        }
        if (!string.IsNullOrEmpty(tmpl))
        {
            calActivity.AddContactMS(tmpl);   
        }		
    }

     [Api]
     public void AddEvent (string eventName, string startDate, string endDate, string location, string url)
    {
        // Only non-empty fields are set on the event. The event is still added when every field is
        // empty, but only if a CalendarActivity is tracked.
        CalendarActivity calActivity = ActivityTracker.Current.FindActivity<CalendarActivity>();
        if (calActivity != null){
		    CalendarEvent calEvent = new CalendarEvent();
		    if (!string.IsNullOrEmpty(eventName)){
			    calEvent.Set (202435.Lookup(), eventName); 
		    }
		    if (!string.IsNullOrEmpty(startDate)){
			    calEvent.Set (202676.Lookup(), startDate); 
		    }
		    if (!string.IsNullOrEmpty(endDate)){
			    calEvent.Set (202726.Lookup(), endDate); 
		    }
		    if (!string.IsNullOrEmpty(location)){
			    calEvent.Set (202766.Lookup(), location); 
		    }
		    if (!string.IsNullOrEmpty(url)){
			    calEvent.Set (202652.Lookup(), url); 
		    }
        calActivity.AddEventMS(calEvent);
        }
    }


	[Api("GoHome")]
	internal void GoHome()
	{
		// If the active item is already home, no navigation happens.
		if (AppState.ActiveItem.IsHome())
			return;
		var home = AppState.Host.Instance.Definition.MainMenu.Id; 
		Navigator.Navigate (home.Value, true, false);
	}

	[Api("GoBack")]
	internal void GoBack()
	{
		GoBack (1);
	}

	[Api("GoBack")]
	internal void GoBack(int steps = 1)
	{
		var current = AppState.ActiveItem;
		// Steps are clamped to 0..100, and anything below 1 returns without navigating.
		steps = Math.Min(Math.Max(0, steps), 100);

		if (steps < 1 || current == null)
			return;

		int doSteps = 0;
		// The walk up through parents stops at the root. For example, with steps = 5 and the
		// active item two levels below the root, it takes two steps and navigates to the root.
		while (doSteps < steps && current.Parent != null) {
			current = current.Parent;
			doSteps++;
		}

		Navigator.Navigate(current.ItemId(), true, false);
	}

	[Api("Goto")]
	internal void Goto(ApplicationItem menu)
	{
		Navigator.Navigate(menu.Id.Value, true, false);
	}

    [Api("ShowMessage")]
	internal void ShowMessage(String message)
	{
		this.ShowMessage (string.Empty, message);
	}

	[Api("ShowMessage")]
	internal void ShowMessage(String title, String message) 
	{
	    // Needs a tracked ScripterActivity and shows the message with the long length.
	    ScripterActivity activity = ActivityTracker.Current.FindActivity<ScripterActivity>();
	    if (activity == null)
	        return;
        activity.ShowMessageOnScripterActivity(title, message, LengthType.Long);
	}

	[Api("ShowAlert")]
	internal void ShowAlert(String message) 
	{
		// Uses an empty title, the short length and a title bar duration of 3000.
		this.ShowAlert (string.Empty, message, 3000);
	}

	[Api("ShowAlert")]
	internal void ShowAlert(String title, String message, int titleBarDuration) 
	{
        ScripterActivity activity = ActivityTracker.Current.FindActivity<ScripterActivity>();
        if (activity == null)
            return;
        activity.ShowMessageOnScripterActivity(title, message, LengthType.Short, titleBarDuration);
	}
}

[Preserve(AllMembers = true)]
internal sealed class IconFontProxy: Pelvedor.Scripting.ControlProxy
	{
		public IconFontProxy(IconFontView icon): base(icon)
		{
		}

    public IconFontView Icon{
	    get{
		    return view as IconFontView;}
	}
    public override string Value
	{
		get
		{
		    // The getter formats IconIndex as a string. The setter parses the string as a double
		    // and narrows it to float, so "2.5" becomes 2.5f.
		    return Icon.IconIndex.ToStringValue();
		}
		set
		{
		    Icon.IconIndex = (float)value.ToDoubleValue();
		}
	}
}

}
