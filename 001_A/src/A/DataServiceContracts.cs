/*
 * Declares the contracts a data layer works through: small delegates and enums, interfaces for
 * loading data requests, user sign-in, CMS list content lookup and per-application cache
 * management, and string constants for content keys and HTML page wrappers. Nothing here holds
 * state or logic. Each interface only fixes the members an implementing class must supply, and the
 * HTML constants are composite format strings filled in with string.Format-style arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace A
{



	/// <summary>
	/// Carries no arguments, so a listener learns only that loading ended. IDataLoader's events use
	/// other delegate types, not this one.
	/// </summary>
	internal delegate void LoadedHandler();

	
	/// <summary>
	/// None is 0, so an unassigned ItemStatus field reads as None.
	/// </summary>
	internal enum ItemStatus
	{
		None,
		Pending,
		Active,
		Completed,
		Failed
	}





	/// <summary>
	/// Load returns void, so its outcome comes back only through the Loaded and LoadFailed events.
	/// The force flag defaults to false when omitted.
	/// </summary>
	internal interface IDataLoader
	{
		void Load(bool force = false);

		event QueueFinishedHandler Loaded;

		event QueueFailedHandler LoadFailed;

		void Cancel();

		/// <summary>
		/// Returns a List rather than a read-only view, so callers receive a mutable collection
		/// type.
		/// </summary>
		List<IDataRequest> GetItems();
	}

	
	
	
	/// <summary>
	/// Numbering starts at 1, so Low is 2, Normal 3, High 4 and Highest 5, and default(Priority) is
	/// 0, which matches no named member.
	/// </summary>
	internal enum Priority
	{
		Lowest = 1,
		Low,
		Normal,
		High,
		Highest
	}


	/// <summary>
	/// The operation is started by handing it a completion callback. That callback receives a
	/// result of type T together with an Exception argument.
	/// </summary>
	internal delegate void CallbackOperation<T>(Action<T, System.Exception> onCompleted);


	/// <summary>
	/// Most members come in pairs: a blocking call and a Task-returning Async twin with the same
	/// parameters.
	/// </summary>
	internal interface IUserAccountService
	{
		ReadOnlyCollection<ApplicationUserAccountLoginProvider> LoginProviders { get; }

		Pelvedor.Services.ApplicationUserAccountChangePasswordResult Login(string username, string password);

		Task<bool> ValidateAsync(string token);

		Task<Pelvedor.Services.ApplicationUserAccountChangePasswordResult> LoginAsync(string username, string password);

		bool IsAuthorized(Pelvedor.Environment.AuthorizationLevel level);

		/// <summary>
		/// Unlike IsAuthorized, this and AuthorizeAsync take a showLogin flag that defaults to
		/// true.
		/// </summary>
		bool Authorize(Pelvedor.Environment.AuthorizationLevel level, bool showLogin = true);

		Task<bool> AuthorizeAsync(Pelvedor.Environment.AuthorizationLevel level, bool showLogin = true);

		Pelvedor.Environment.LoginResult SignIn(string username, string password);

		Task<Pelvedor.Environment.LoginResult> SignInAsync(string username, string password);

		Pelvedor.Environment.LoginResult SignIn(ApplicationUserAccountLoginProvider provider, ApplicationItem user);

		Task<Pelvedor.Environment.LoginResult> SignInAsync(ApplicationUserAccountLoginProvider provider, ApplicationItem user);

		Pelvedor.Environment.LoginResult SignOut();

		Task<Pelvedor.Environment.LoginResult> SignOutAsync();

		bool ResetPassword(string username);

		Task<bool> ResetPasswordAsync(string username);

		/// <summary>
		/// Besides the bool result, errors are reported through onError, which receives an int and
		/// two strings.
		/// </summary>
		bool Register(string username, string password, string email, string firstName, string lastName, string phone, Action<int, string, string> onError);

		Task<bool> RegisterAsync(string username, string password, string email, string firstName, string lastName, string phone, Action<int, string, string> onError);

		bool ConfirmRegistration(string code, Action<int, string, string> onError);

		Task<bool> ConfirmRegistrationAsync(string code, Action<int, string, string> onError);
	}



	internal delegate void VoidCallback();

	/// <summary>
	/// Starts at 1, giving Small 1, Medium 2 and Large 3. A zero value has no name here.
	/// </summary>
	internal enum ImageSize
	{
		Small = 1,
		Medium,
		Large
	}



	internal interface IUnwireEvents
	{
		void DoUnwireEvents();
	}


	internal static class ContentConstants
	{
		internal static class Album
		{
			internal const string Key = "album";
		}

		internal static class ImageUrl
		{
			internal const string Key = "image_url";
		}

		internal static class HtmlTemplates
		{
			/// <summary>
			/// {0} is inserted inside head and {1} inside the body div. The template has no literal
			/// braces, so nothing in it is doubled.
			/// </summary>
			internal const string ViewportDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// {0} goes into head and {1} into the body div. The doubled braces become single CSS
			/// braces after formatting, and images are capped at 98% of the width.
			/// </summary>
			internal const string ResponsiveImageDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Same layout as ResponsiveImageDocument, but images are capped at a fixed 298px
			/// instead of a percentage.
			/// </summary>
			internal const string FixedImageDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Needs five arguments: {0} is the text colour, {1} the link colour, {2} extra rules
			/// for body, p, div and a, {3} rules for b and strong, and {4} rules for h1.
			/// </summary>
			internal const string TextStyle = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";

			/// <summary>
			/// Needs four arguments: {0} is the body colour, {1} the link colour, {2} the content
			/// placed in the div, and {3} is used in the img border rule.
			/// </summary>
			internal const string PaddedDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}

		internal static class Styling
		{
			internal const string SimpleBackground = "SimpleBackgroundStyling";
		}
	}



	


	/// <summary>
	/// None is 0 and is the default value.
	/// </summary>
	internal enum ConnectionType
	{
		None,
		Wifi,
		Mobile,
		Ethernet,
		Other
	}


	/// <summary>
	/// Each generic member is constrained to AMObject. GetFields and GetVisibleFields each come as
	/// a CMSList overload and a generic CMSList&lt;T&gt; overload.
	/// </summary>
	internal interface IContentRepository
	{
		CMSListContent Root { get; }

		event EventHandler<CMSListContentItemChangedEventArgs> ContentChanged;

		List<CMSListContent> GetContents(Pelvedor.DataModel.AMForeignKey field, CMSListContent parent);

		CMSList GetListDefinition(Guid id);

		List<Pelvedor.DataModel.AMDataField> GetFilters<T>(CMSList<T> query) where T : Pelvedor.DataModel.AMObject;

		Pelvedor.DataModel.AMDataTable GetSortOrder<T>(CMSList<T> query) where T : Pelvedor.DataModel.AMObject;

		object GetValue(string fieldName, CMSListContent content);

		bool IsEmpty(object value);

		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetFields(CMSList listDefinition);

		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetFields<T>(CMSList<T> query) where T : Pelvedor.DataModel.AMObject;

		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetVisibleFields(CMSList listDefinition);

		ReadOnlyCollection<Pelvedor.DataModel.AMForeignKey> GetVisibleFields<T>(CMSList<T> query) where T : Pelvedor.DataModel.AMObject;

		/// <summary>
		/// One overload refreshes a whole list definition and the other refreshes a single content
		/// item.
		/// </summary>
		void Refresh(CMSList listDefinition);

		void Refresh(CMSListContent content);
	}




	/// <summary>
	/// Applications are addressed three ways across the members: by string id, by ApplicationInfo,
	/// or with no application argument at all.
	/// </summary>
	internal interface IApplicationDataManager
	{
		Dictionary<string, ApplicationInfo> Applications { get; }

		ApplicationInfo CurrentApplication { get; }

		ApplicationItem CurrentUser { get; }

		DateTime NextUpdateCheck { get; set; }

		TimeSpan NextUpdateCheckInterval { get; set; }

		event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> UpdateAvailable;

		event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> UpdateCompleted;

		bool HasApplication(string applicationId);

		/// <summary>
		/// The six ScheduleUpdate overloads cover each way of naming an application, each with or
		/// without a delay.
		/// </summary>
		void ScheduleUpdate(Pelvedor.Services.ApplicationCacheType part);

		void ScheduleUpdate(Pelvedor.Services.ApplicationCacheType part, TimeSpan delay);

		void ScheduleUpdate(ApplicationInfo application, Pelvedor.Services.ApplicationCacheType part);

		void ScheduleUpdate(ApplicationInfo application, Pelvedor.Services.ApplicationCacheType part, TimeSpan delay);

		void ScheduleUpdate(string applicationId, Pelvedor.Services.ApplicationCacheType part);

		void ScheduleUpdate(string applicationId, Pelvedor.Services.ApplicationCacheType part, TimeSpan delay);

		void Invalidate(string applicationId);

		long GetVersion(Pelvedor.Services.ApplicationCacheType part);

		long GetVersion(Pelvedor.Services.ApplicationCacheType part, ApplicationInfo application);

		string GetPath(ApplicationInfo application, Pelvedor.Services.ApplicationCacheType part);

		void CheckForUpdates();

		void CheckForUpdates(bool force);

		void CheckForUpdates(Action completed);

		void CheckForUpdates(Action completed, bool force);

		/// <summary>
		/// The updated application is returned through the out parameter, and progress is reported
		/// through the callback.
		/// </summary>
		void ImportData(DataSet data, ApplicationInfo application, out ApplicationInfo updatedApplication, ProgressCallback progress);

		void ClearCache();

		bool RemoveApplication(string applicationId);

		void SetCurrentApplication(ApplicationInfo application);

		void Invoke(Action<IApplicationDataManager> action);

		void Save();

		void Remove(ApplicationInfo application);

		void SetUser(ApplicationItem user);

		/// <summary>
		/// This overload adds a save flag that the one-argument SetUser does not expose.
		/// </summary>
		void SetUser(ApplicationItem user, bool save);
	}
}
