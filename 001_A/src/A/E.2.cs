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
	internal enum ToggleState
	{
		Off,
		On
	}

	internal interface IObjectConverter
	{
		object Convert(object value);
	}

	internal interface IListFilter
	{
		Func<CMSListContent, bool> Predicate { get; }

		bool IsActive { get; }

		HHR ListDefinition { get; }
	}

	internal delegate void LoadedHandler();

	internal interface IContentItem
	{
		Guid Id { get; }

		string Title { get; }

		string Image { get; }

		string Description { get; }

		DateTime? Date { get; }

		string Author { get; }

		string Link { get; }

		CMSListContent GetContent(string key);
	}
	
	internal enum ItemStatus
	{
		/// <summary>
		/// None is 0 and is the value of an unset ItemStatus field.
		/// </summary>
		None,
		Pending,
		Active,
		Completed,
		Failed
	}

	internal interface IValueValidator
	{
		bool Validate(object value);

		bool Validate(string value);

		bool ValidateFormat(string value);

		bool ValidateRequired(string value);

		bool ValidateField(WZ field);

		bool ValidateField(WSInputParameter parameter);
	}

	internal enum SortDirection
	{
		Ascending,
		Descending
	}

	internal delegate void AsyncOperation<T>(XGH<T> completedHandler);

	internal delegate string FieldFormatter(object fieldValue);

	internal interface IDataLoader
	{
		/// <summary>
		/// Default argument values are compiled into each call site. Changing the default of force
		/// only affects callers once they are recompiled.
		/// </summary>
		void Load(bool force = false);

		event KSH Loaded;

		event FSH LoadFailed;

		void Cancel();

		List<OSH> GetItems();
	}

	[VUH(AllMembers = true)]
	internal interface IItemSource<TItem> where TItem : VJR
	{
		List<TItem> Items { get; }

		void Load();

		event LoadedHandler Loaded;

		event KCR LoadFailed;
	}
	
	internal enum RepeatInterval
	{
		/// <summary>
		/// None is 0, so an unset RepeatInterval equals None. None is also the default repeat value
		/// in ICommandScheduler.Schedule.
		/// </summary>
		None,
		Second,
		Minute,
		Hour,
		Day,
		Week,
		Month,
		Year
	}
	
	internal enum LoadState
	{
		Idle,
		Loading,
		Loaded
	}
	
	internal enum Priority
	{
		/// <summary>
		/// Numbering starts at 1, so Lowest to Highest are 1 to 5. default(Priority), which is 0,
		/// names no member.
		/// </summary>
		Lowest = 1,
		Low,
		Normal,
		High,
		Highest
	}

	internal interface IIocContainer
	{
		bool EnableDependencyInjection { get; set; }

		bool CanResolveAll(params Type[] types);

		bool CanResolve(Type type);

		bool CanResolve(Type type, object key);

		bool IsRegistered(Type type);

		bool IsRegistered(Type type, object key);

		void Reset();

		void Reset(IEnumerable<Type> types);

		void RegisterInstance(Type type, object instance, object key);

		void RegisterInstance(Type type, object instance, object key, object owner);

		void RegisterInstance<T>(T instance, object key);

		void Register(Type interfaceType, Type implementationType, object key, RegistrationType registrationType, bool overwrite, object owner);

		/// <summary>
		/// The constraint checks at compile time that the implementation is assignable to the
		/// interface. The Type-based overload has no such check.
		/// </summary>
		void Register<TInterface, TImplementation>(object key, RegistrationType registrationType) where TImplementation : TInterface;

		void Register<TInterface, TImplementation>(object key, RegistrationType registrationType, bool overwrite) where TImplementation : TInterface;

		void Unregister(Type type);

		void Unregister(Type type, object key);

		object Resolve(Type type);

		object Resolve(Type type, object key);

		IEnumerable<object> ResolveAll(params Type[] types);

		T Resolve<T>();

		T Resolve<T>(object key);
	}

	/// <summary>
	/// The completion callback receives a result and an exception together in a single call.
	/// </summary>
	internal delegate void CallbackOperation<T>(Action<T, System.Exception> onCompleted);

	internal delegate T InputConverter<T>(object input);

	internal interface IUserAccountService
	{
		ReadOnlyCollection<ApplicationUserAccountLoginProvider> LoginProviders { get; }

		DPR Login(string username, string password);

		Task<bool> ValidateAsync(string token);

		Task<DPR> LoginAsync(string username, string password);

		bool IsAuthorized(RB.AuthorizationLevel level);

		/// <summary>
		/// showLogin defaults to true. Like any default argument, this value is fixed into callers
		/// at compile time.
		/// </summary>
		bool Authorize(RB.AuthorizationLevel level, bool showLogin = true);

		Task<bool> AuthorizeAsync(RB.AuthorizationLevel level, bool showLogin = true);

		RB.u SignIn(string username, string password);

		Task<RB.u> SignInAsync(string username, string password);

		RB.u SignIn(ApplicationUserAccountLoginProvider provider, AUR user);

		Task<RB.u> SignInAsync(ApplicationUserAccountLoginProvider provider, AUR user);

		RB.u SignOut();

		Task<RB.u> SignOutAsync();

		bool ResetPassword(string username);

		Task<bool> ResetPasswordAsync(string username);

		bool Register(string username, string password, string email, string firstName, string lastName, string phone, Action<int, string, string> onError);

		Task<bool> RegisterAsync(string username, string password, string email, string firstName, string lastName, string phone, Action<int, string, string> onError);

		bool ConfirmRegistration(string code, Action<int, string, string> onError);

		Task<bool> ConfirmRegistrationAsync(string code, Action<int, string, string> onError);
	}

	internal interface IRequestHolder<T>
	{
		TGH<T> Request { get; set; }
	}

	internal delegate TResult ResponseParser<TRequest, TResult>(byte[] input, TGH<TRequest> request);

	internal delegate void VoidCallback();

	internal enum ImageSize
	{
		/// <summary>
		/// Starts at 1 like Priority, so default(ImageSize), which is 0, matches no member.
		/// </summary>
		Small = 1,
		Medium,
		Large
	}

	internal delegate byte[] Serializer<T>(T input);

	/// <summary>
	/// The out parameter must be assigned on every return path, even when nothing is compressed.
	/// </summary>
	internal delegate TResult CompressingResponseParser<TRequest, TResult>(byte[] input, TGH<TRequest> request, out byte[] compressed);

	internal interface IUnwireEvents
	{
		void DoUnwireEvents();
	}

	internal delegate TResult FileResponseParser<TRequest, TResult>(string filepath, TGH<TRequest> request);

	internal static class ContentConstants
	{
		internal static class Album
		{
			/// <summary>
			/// Const values are copied into each referencing site at compile time.
			/// </summary>
			internal const string Key = "album";
		}

		internal static class ImageUrl
		{
			internal const string Key = "image_url";
		}

		internal static class HtmlTemplates
		{
			/// <summary>
			/// {0} is inserted into the head and {1} into the div with id "divid". This template
			/// holds no literal braces, so none need doubling.
			/// </summary>
			internal const string ViewportDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Takes the same two slots as ViewportDocument. Images are capped at 98% of the page
			/// width, so they shrink with the view. The doubled braces are literal CSS braces for
			/// String.Format.
			/// </summary>
			internal const string ResponsiveImageDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Identical to ResponsiveImageDocument except that images are capped at a fixed 298px.
			/// </summary>
			internal const string FixedImageDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// A String.Format pattern. {0} is the text colour for body, p and div, and {1} is the
			/// link colour. {2} adds extra declarations to body, p, div and a, {3} to b and strong,
			/// and {4} to h1. Braces are doubled because a single literal brace makes String.Format
			/// throw FormatException.
			/// </summary>
			internal const string TextStyle = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";

			/// <summary>
			/// {0} is the body text colour, {1} the link colour and {2} the body markup. {3} is
			/// inserted into the img border rule. The CSS braces are doubled so String.Format
			/// treats them as literals.
			/// </summary>
			internal const string PaddedDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}

		internal static class Styling
		{
			internal const string SimpleBackground = "SimpleBackgroundStyling";
		}
	}

	internal interface ISocialService
	{
		string Name { get; }

		bool IsAvailable { get; }

		bool IsLoggedIn { get; }

		bool CanPost { get; }

		void Share(string text);

		void Share(string text, string link);

		void Share(string text, Uri link);

		void Share(string text, string link, string image);

		void Share(string text, Uri link, string image);

		bool CanShare();

		void Like(HHR listDefinition, EventHandler<RPH> completed);

		void Like(CMSListContent content, EventHandler<RPH> completed);

		void Like(AUR user, EventHandler<RPH> completed);

		bool CanLike();

		void Comment(HHR listDefinition, string text, EventHandler<RPH> completed);

		void Comment(CMSListContent content, string text, EventHandler<RPH> completed);

		void Comment(AUR user, string text, EventHandler<RPH> completed);

		bool CanComment();
	}

	/// <summary>
	/// This is a mutable struct, so it is copied on assignment and setting a field on a copy leaves
	/// the stored value unchanged. A default instance has null strings, zero Type, Size and Order,
	/// and both flags false.
	/// </summary>
	internal struct ColumnDefinition
	{
		internal string Name;

		internal byte Type;

		internal int Size;

		internal string Format;

		internal int Order;

		internal bool IsRequired;

		internal bool IsKey;

		internal string DefaultValue;
	}

	internal delegate TResult FallbackProvider<TRequest, TResult>(TResult fallback, TGH<TRequest> request);
	
	internal enum Alignment
	{
		Left,
		Center,
		Right
	}

	internal interface IRefreshable
	{
		void Refresh();
	}

	internal enum ConnectionType
	{
		/// <summary>
		/// None is 0, so default(ConnectionType) is None.
		/// </summary>
		None,
		Wifi,
		Mobile,
		Ethernet,
		Other
	}

	internal interface INavigator<T>
	{
		T Next(T item);

		T Previous(T item);

		T Current { get; set; }

		int Count { get; }

		int Index { get; }

		void Reset();
	}

	internal interface IContentRepository
	{
		CMSListContent Root { get; }

		event EventHandler<KFR> ContentChanged;

		List<CMSListContent> GetContents(WPH field, CMSListContent parent);

		HHR GetListDefinition(Guid id);

		List<APH> GetFilters<T>(JUR<T> query) where T : Pelvedor.DataModel.AMObject;

		QPH GetSortOrder<T>(JUR<T> query) where T : Pelvedor.DataModel.AMObject;

		object GetValue(string fieldName, CMSListContent content);

		bool IsEmpty(object value);

		ReadOnlyCollection<WPH> GetFields(HHR listDefinition);

		ReadOnlyCollection<WPH> GetFields<T>(JUR<T> query) where T : Pelvedor.DataModel.AMObject;

		ReadOnlyCollection<WPH> GetVisibleFields(HHR listDefinition);

		ReadOnlyCollection<WPH> GetVisibleFields<T>(JUR<T> query) where T : Pelvedor.DataModel.AMObject;

		void Refresh(HHR listDefinition);

		void Refresh(CMSListContent content);
	}

	internal interface ICommandScheduler
	{
		bool IsEnabled { get; set; }

		string Token { get; set; }

		Task InitializeAsync(ApplicationInfo application = null);

		Guid Schedule(string command, DateTime time, string message, UZR data, RepeatInterval repeat = RepeatInterval.None);

		Guid Schedule(Guid id, string command, DateTime time, string message, UZR data, RepeatInterval repeat = RepeatInterval.None);

		void Cancel(Guid id);

		void Cancel(string command);

		void RegisterLibrary(Type libraryType);

		void RegisterLibrary<T>() where T : ICommandMethodLibrary;

		bool Execute(Guid id);

		Task<bool> ExecuteAsync(Guid id);

		bool Remove(Guid id);

		Task<bool> RemoveAsync(Guid id);

		bool ExecuteAll();

		Task<bool> ExecuteAllAsync();

		bool ClearAll();

		Task<bool> ClearAllAsync();
	}

	internal delegate IList<TChild> ChildSelector<TSource, TChild>(TSource dataObject);

	internal interface IExternalWebCaller
	{
		ExternalWebCallResult Execute(UYR call);

		Task<ExternalWebCallResult> ExecuteAsync(UYR call);

		/// <summary>
		/// Callers still compile but get a warning. Both callbacks are optional and default to
		/// null.
		/// </summary>
		[Obsolete("Please use ExecuteAsync instead")]
		void BeginExecute(UYR call, Action onSuccess = null, Action<System.Exception> onError = null);
	}

	internal interface IApplicationDataManager
	{
		Dictionary<string, ApplicationInfo> Applications { get; }

		ApplicationInfo CurrentApplication { get; }

		AUR CurrentUser { get; }

		DateTime NextUpdateCheck { get; set; }

		TimeSpan NextUpdateCheckInterval { get; set; }

		event EventHandler<OFR> UpdateAvailable;

		event EventHandler<BFR> UpdateCompleted;

		bool HasApplication(string applicationId);

		void ScheduleUpdate(FFR part);

		void ScheduleUpdate(FFR part, TimeSpan delay);

		void ScheduleUpdate(ApplicationInfo application, FFR part);

		void ScheduleUpdate(ApplicationInfo application, FFR part, TimeSpan delay);

		void ScheduleUpdate(string applicationId, FFR part);

		void ScheduleUpdate(string applicationId, FFR part, TimeSpan delay);

		void Invalidate(string applicationId);

		long GetVersion(FFR part);

		long GetVersion(FFR part, ApplicationInfo application);

		string GetPath(ApplicationInfo application, FFR part);

		void CheckForUpdates();

		void CheckForUpdates(bool force);

		void CheckForUpdates(Action completed);

		void CheckForUpdates(Action completed, bool force);

		void ImportData(DataSet data, ApplicationInfo application, out ApplicationInfo updatedApplication, ProgressCallback progress);

		void ClearCache();

		bool RemoveApplication(string applicationId);

		void SetCurrentApplication(ApplicationInfo application);

		void Invoke(Action<IApplicationDataManager> action);

		void Save();

		void Remove(ApplicationInfo application);

		void SetUser(AUR user);

		void SetUser(AUR user, bool save);
	}
}
