/*
 * Contracts for the app's services: context handling, subscriptions, DataSet storage, HTTP
 * commands, data providers with load events, user settings, feed items, styling, synchronization,
 * dependency injection, validation, dialogs, conversion and update checks. Several signatures name
 * their types through the using aliases below, so retargeting an alias changes every member that
 * uses it. Nothing here is implemented; implementations and callers meet only through these member
 * lists.
 */
using A;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Xml.Linq;

using Newtonsoft.Json.Linq;

using Pelvedor.DataModel;
using Pelvedor.IoC;

// The names below are those of the A/ copies of these interfaces, which are built: IDataSetCache takes an AMWebservice,
// A.IDataSource's Request is a NetworkRequest, A.IInputValidator validates an IInputControl, A.IApplicationSynchronizer's
// Client is an A.IDataServiceClient, IApplicationParameters' scope is a CoffeeEncryption, IAlertPresenter's is a
// MessageType, IApplicationDataProcessor's status an AMDeploymentInfo, INavigationHandler's context a PropertyBag.
using DataSource = Pelvedor.DataModel.AMWebservice;
using ServiceRequest = Pelvedor.NetworkRequest;
using InputField = Pelvedor.IInputControl;
using SyncClient = A.IDataServiceClient;
using ValueOrigin = global::CoffeeEncryption;
using DialogCallback = Pelvedor.Services.MessageType;
using UpdateDetails = Pelvedor.DataModel.AMDeploymentInfo;
using ScreenContext = Pelvedor.PropertyBag;
// IPresenterHost is A/IList, whose Presenter YZW is IShakerService (A/EQW, a ShakerService copy, registers as YZW).
using Presenter = Pelvedor.Services.IShakerService;

namespace Pelvedor
{
	/// <summary>
	/// Handle takes its context as a PropertyBag, through the ScreenContext alias.
	/// </summary>
	internal interface IContextHandler
	{
		void Handle(ValueScope scope, ScreenContext context);
	}

	internal interface IPresenterHost
	{
		/// <summary>
		/// Settable, so whoever holds the host can replace its IShakerService presenter after
		/// construction.
		/// </summary>
		Presenter Presenter { get; set; }
	}

	internal interface ISubscriptionRegistry
	{
		void Add(Subscription subscription);
		void Remove(Subscription subscription);
		bool Contains(Subscription subscription);
		/// <summary>
		/// Overload choice follows the static type: a Subscription-typed argument binds to
		/// Contains(Subscription), while the same object passed as object binds here.
		/// </summary>
		bool Contains(object target);
		void Clear();
		void NotifyAll();
	}

	internal interface IDataSetStore
	{
		/// <summary>
		/// Optional-parameter defaults are fixed at the call site from the static type, so calls
		/// through this interface always pass true when overwrite is omitted, whatever default an
		/// implementation declares.
		/// </summary>
		void Save(DataSet dataSet, DataSource source, bool overwrite = true);
		DataSet FromJson(DataSource source, JToken json);
		DataSet FromString(DataSource source, string content);
		DataSet FromXml(DataSource source, XDocument document);
		void Delete(DataSource source);
		DataSet Load(DataSource source);
		/// <summary>
		/// The one-argument Load leaves the cache choice to the implementation; this overload makes
		/// it explicit.
		/// </summary>
		DataSet Load(DataSource source, bool useCache);
		DateTime GetLastModified(DataSource source);
		string GetPath(DataSource source);
		bool Exists(DataSource source);
	}


	/// <summary>
	/// Adds two Execute overloads to ICommandHandler: a raw string command or a parsed JToken, both
	/// with the HttpListenerContext of the incoming request.
	/// </summary>
	internal interface IHttpCommandHandler : ICommandHandler
	{
		bool Execute(string command, System.Net.HttpListenerContext context);
		bool Execute(JToken command, System.Net.HttpListenerContext context);
	}

	internal interface IDataProvider
	{
		/// <summary>
		/// Typed as NetworkRequest through the ServiceRequest alias.
		/// </summary>
		ServiceRequest Request { get; set; }
		object DataObject { get; set; }
		bool CanRefresh { get; }
		DateTime LastUpdated { get; }
		event DataLoadedHandler DataLoaded;
		event LoadFailedHandler LoadFailed;
		event Action LoadStarted;
		event Action LoadCompleted;
		/// <summary>
		/// Calls through the interface pass false when force is omitted, since the default is
		/// applied where the call is compiled.
		/// </summary>
		void Refresh(bool force = false);
		/// <summary>
		/// As an out parameter, items must be assigned by every implementation before returning,
		/// even when the method returns false.
		/// </summary>
		bool TryGetItems<T>(out IList<T> items);
	}

	internal interface IUserSettingsManager
	{
		bool IsLoaded();
		Dictionary<string, object> GetValues(ValueScope scope);
		bool HasUser();
		object GetValue(string key, object defaultValue);
		object GetValue(string key, object defaultValue, ValueScope scope);
		/// <summary>
		/// Each overload adds one argument: scope, then an origin whose type is the global
		/// CoffeeEncryption through the ValueOrigin alias.
		/// </summary>
		object GetValue(string key, object defaultValue, ValueScope scope, ValueOrigin origin);
		ApplicationUser GetCurrentUser();
		ApplicationUser GetUser(Guid userId);
		/// <summary>
		/// Unlike GetValues, which yields plain objects for one scope, this returns StoredValue
		/// entries.
		/// </summary>
		Dictionary<string, StoredValue> GetAll();
		void Load();
		void Save();
		void Clear();
		void SetValue(string key, object value);
		void SetValue(string key, object value, ValueScope scope);
		void SetValue(string key, object value, ValueScope scope, ValueOrigin origin);
		void SetCurrentUser(ApplicationUser user);
	}

	internal interface IFeedItem
	{
		string Id { get; set; }
		int Index { get; set; }
		string Title { get; set; }
		DateTime Date { get; set; }
		string Description { get; set; }
		string Link { get; set; }
		/// <summary>
		/// An instance method, so callers need an existing IFeedItem to parse an XElement into a
		/// new one.
		/// </summary>
		IFeedItem Parse(XElement element);
	}

	internal interface IScreenContextAware
	{
		void Attach(ScreenContext context);
	}

	internal interface IStyleable
	{
		void ApplyStyle(Pelvedor.Style style);
	}

	internal interface IApplicationSynchronizer
	{
		SyncClient Client { get; set; }
		void Reset();
		/// <summary>
		/// Progress defaults to null and overwrite to false when omitted through the interface.
		/// </summary>
		List<string> DownloadFiles(string path, Pelvedor.ProgressCallback progress = null, bool overwrite = false);
		int Import(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		int Merge(DataSet source, DataSet target);
		/// <summary>
		/// The refreshed info comes back through the out parameter.
		/// </summary>
		void Refresh(Pelvedor.ApplicationInfo current, out Pelvedor.ApplicationInfo updated);
	}

	internal interface IDependencyContainer
	{
		bool EnableDependencyInjection { get; set; }
		/// <summary>
		/// Takes params Type[], so it can be called with a list, an array or no types at all.
		/// </summary>
		bool AreRegistered(params Type[] types);
		bool IsRegistered(Type type);
		bool IsRegistered(Type type, object key);
		bool CanResolve(Type type);
		bool CanResolve(Type type, object key);
		void RegisterTypes();
		void RegisterTypes(IEnumerable<Type> types);
		void RegisterInstance(Type type, object instance, object key);
		void RegisterInstance(Type type, object instance, object key, object owner);
		void RegisterInstance<T>(T instance, object key);
		/// <summary>
		/// The generic overloads below constrain TImplementation to TService, so a mismatched pair
		/// fails at compile time instead of at registration.
		/// </summary>
		void Register(Type serviceType, Type implementationType, object key, RegistrationType registrationType, bool replace, object owner);
		void Register<TService, TImplementation>(object key, RegistrationType registrationType) where TImplementation : TService;
		void Register<TService, TImplementation>(object key, RegistrationType registrationType, bool replace) where TImplementation : TService;
		void Unregister(Type type);
		void Unregister(Type type, object key);
		object Resolve(Type type);
		object Resolve(Type type, object key);
		IEnumerable<object> ResolveAll(params Type[] types);
		T Resolve<T>();
		T Resolve<T>(object key);
	}

	internal interface IReceiver<T>
	{
		void Receive(T value);
	}

	internal interface ITransitionAnimations
	{
		/// <summary>
		/// Get-only, so implementations fix all four animators themselves.
		/// </summary>
		Com.NineOldAndroids.Animations.Animator ForwardIn { get; }
		Com.NineOldAndroids.Animations.Animator ForwardOut { get; }
		Com.NineOldAndroids.Animations.Animator BackwardIn { get; }
		Com.NineOldAndroids.Animations.Animator BackwardOut { get; }
	}

	internal interface IInputValidator
	{
		bool IsValid(object value);
		bool IsValid(string value);
		bool IsRequiredFilled(string value);
		bool IsWellFormed(string value);
		/// <summary>
		/// A bare null argument matches both the string and InputField overloads, so it needs a
		/// cast to compile.
		/// </summary>
		bool IsValid(InputField field);
		bool IsValid(WSInputParameter parameter);
	}

	internal interface IMessageDialog
	{
		void Show(string title, string message);
		void Show(string title, string message, DialogCallback callback);
		void Show(string title, string message, int duration);
		void Show(string title, string message, DialogCallback callback, int duration);
		/// <summary>
		/// Options come last as params, so choices can be listed inline after the callback.
		/// </summary>
		void Show(string title, string message, Action<int> onSelected, params string[] options);
	}

	internal interface IObjectConverter
	{
		object Convert(object value);
	}

	internal interface IUpdateChecker
	{
		/// <summary>
		/// Update reports completion through onCompleted, while GetUpdateDetails returns its
		/// AMDeploymentInfo through an out parameter.
		/// </summary>
		bool IsUpdateAvailable(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		bool IsUpdateRequired(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		void Update(Pelvedor.ApplicationInfo applicationInfo, Action onCompleted);
		void GetUpdateDetails(Pelvedor.ApplicationInfo applicationInfo, out UpdateDetails details);
	}
}
