using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	interface IInitializable
	{
		string Name { get; }

		void Initialize(KBE context);

		void Start();
		event System.Action<string> MessageReceived;
		event System.Action Finished;
		void Stop();
	}

	interface IContentLoader
	{
		string Path
		{
			get;
		}

		bool IsInitialized
		{
			get;
		}

		bool IsCompact
		{
			get;
		}

		bool IsLoaded
		{
			get;
		}

		/// <summary>
		/// With both a string and a Uri basePath overload, a call passing a bare null literal as
		/// basePath is ambiguous and won't compile; cast the null to pick one.
		/// </summary>
		void Initialize(string name);

		/// <summary>
		/// Инициализировать. В <paramref name="basePath" /> указывается путь к базовому ресурсу
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="basePath">The base path.</param>
		void Initialize(string name, string basePath);

		/// <summary>
		/// Инициализировать. В <paramref name="basePath" /> указывается путь к базовому ресурсу
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="basePath">The base path.</param>
		void Initialize(string name, Uri basePath);

		/// <summary>
		/// Инициализировать. В <paramref name="basePath" /> указывается путь к базовому ресурсу
		/// В <paramref name="iconPath" /> указывается путь к иконке компавктного варианта приложения
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="basePath">The base path.</param>
		/// <param name="iconPath">The icon path.</param>
		void Initialize(string name, string basePath, string iconPath);

		/// <summary>
		/// Инициализировать. В <paramref name="basePath" /> указывается путь к базовому ресурсу
		/// В <paramref name="iconPath" /> указывается путь к иконке компавктного варианта приложения
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="basePath">The base path.</param>
		/// <param name="iconPath">The icon path.</param>
		void Initialize(string name, Uri basePath, string iconPath);

		bool IsReady();

		/// <summary>
		/// Each content type has its own overload, so a null content argument also needs a cast to
		/// choose one.
		/// </summary>
		void Open(Pelvedor.CMSList content, EventHandler<Pelvedor.CompletedEventArgs> callback);

		void Open(Pelvedor.CMSListContent content, EventHandler<Pelvedor.CompletedEventArgs> callback);

		void Open(Pelvedor.ApplicationItem content, EventHandler<Pelvedor.CompletedEventArgs> callback);

		bool IsNamedReady();

		void OpenNamed(Pelvedor.CMSList content, string name, EventHandler<Pelvedor.CompletedEventArgs> callback);

		void OpenNamed(Pelvedor.CMSListContent content, string name, EventHandler<Pelvedor.CompletedEventArgs> callback);

		void OpenNamed(Pelvedor.ApplicationItem content, string name, EventHandler<Pelvedor.CompletedEventArgs> callback);

		bool IsCompleted();
	}


	interface IApplicationManager
	{
		/// <summary>
		/// Keys are unique strings, so each id maps to at most one ApplicationInfo.
		/// </summary>
		Dictionary<string,Pelvedor.ApplicationInfo> Applications
		{
			get;
		}

		Pelvedor.ApplicationInfo CurrentApplication
		{
			get;
		}

		DateTime NextUpdateCheck { get; set; }
		TimeSpan NextUpdateCheckInterval { get; set; }

		Pelvedor.ApplicationItem CurrentApplicationItem { get; }

		event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> UpdateAvailable;

		event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> StateChanged;

		bool IsInstalled(string applicationId);

		void ScheduleUpdate(Pelvedor.Services.ApplicationCacheType mode);

		void ScheduleUpdate(Pelvedor.Services.ApplicationCacheType mode, TimeSpan delay);

		void ScheduleUpdate(Pelvedor.ApplicationInfo application, Pelvedor.Services.ApplicationCacheType mode);


		void ScheduleUpdate(Pelvedor.ApplicationInfo application, Pelvedor.Services.ApplicationCacheType mode, TimeSpan delay);

		void ScheduleUpdate(string applicationId, Pelvedor.Services.ApplicationCacheType mode);

		void ScheduleUpdate(string applicationId, Pelvedor.Services.ApplicationCacheType mode, TimeSpan delay);

		void Remove(string applicationId);

		long GetUpdateSize(Pelvedor.Services.ApplicationCacheType mode);

		long GetUpdateSize(Pelvedor.Services.ApplicationCacheType mode, Pelvedor.ApplicationInfo application);

		string GetUpdatePath(Pelvedor.ApplicationInfo application, Pelvedor.Services.ApplicationCacheType mode);

		void Refresh();

		void Refresh(bool force);

		void Refresh(System.Action completed);

		void Refresh(System.Action completed, bool force);

		/// <summary>
		/// Result comes back through an out parameter, so every implementation must assign it on
		/// each path that returns normally.
		/// </summary>
		void Import(System.Data.DataSet data, Pelvedor.ApplicationInfo application, out Pelvedor.ApplicationInfo result, Pelvedor.ProgressCallback progress);

		void Save();


		bool Exists(string applicationId);

		void Select(Pelvedor.ApplicationInfo application);

		/// <summary>
		/// Hands the manager itself to the delegate, so the caller's code runs against this
		/// instance.
		/// </summary>
		void Execute(Action<IApplicationManager> action);

		void Clear();

		void Prepare(Pelvedor.ApplicationInfo application);

		void Open(Pelvedor.ApplicationItem applicationItem);

		void Open(Pelvedor.ApplicationItem applicationItem, bool force);
	}

	/// <summary>
	/// Install is pinned to 1, so default(MissingItemAction), which is 0, matches no named member
	/// and can't be told apart from an unset value by name.
	/// </summary>
	enum MissingItemAction
	{
		/// <summary>
		/// The found not existing item for install.
		/// </summary>
		Install = 1,
		/// <summary>
		///  The found not existing item for update only.
		/// </summary>
		UpdateOnly,
		/// <summary>
		///  The to do not exist action.
		/// </summary>
		Ignore
	}

	interface IAnimatable<T>
	{
		event EventHandler<Pelvedor.DataEventArgs<T>> AnimationStarting;

		event EventHandler<Pelvedor.DataEventArgs<T>> AnimationStarted;

		event EventHandler<Pelvedor.DataEventArgs<T>> AnimationEnding;

		event EventHandler<Pelvedor.DataEventArgs<T>> AnimationEnded;

		event EventHandler<Pelvedor.DataEventArgs<T>> AnimationCancelled;

		/// <summary>
		/// Maps an item to the Android view to animate, so implementations depend on it being set
		/// before they animate.
		/// </summary>
		Func<T, Android.Views.View> AnimationViewDelegate { get; set; }


		string AnimationId { get; }

		/// <summary>
		/// For a reference T, omitting item passes null, and for a value T it passes its zero
		/// value. Implementations must treat that as "no specific item".
		/// </summary>
		void Show(T item = default(T),string animationId=null);

		void Hide(T item = default(T), string animationId = null);

		/// <summary>
		/// When T is string, a call with two strings binds here rather than to the animationId
		/// overload, because C# prefers the candidate that omits no optional parameters.
		/// </summary>
		void Swap(T from=default(T), T to= default(T));

		void Swap(string animationId, T from = default(T),T to= default(T));
	}

	/// <summary>
	/// The TV attribute is applied to every member of this interface through AllMembers.
	/// </summary>
	[Pelvedor.Preserve(AllMembers = true)]
	interface IItemMonitor
	{
		void Attach(Pelvedor.ApplicationItem applicationItem);

		void Initialize(KBE context);

		void Start();

		void Stop();

		void Remove(Pelvedor.Services.ShakeInfo item);

		bool Allowed { get;set; }

		void Enable();

		void Refresh();

		List<Pelvedor.Services.ShakeInfo> Items { get; }


		event Action Cleared;
		event Action<IEnumerable<Pelvedor.Services.ShakeInfo>> ItemsChanged;
		event Action<Pelvedor.Services.ShakeInfo> ItemChanged;
	}

	// ===============================================================================
	//  MEMORY MANAGEMENT
	// ===============================================================================

	interface IObjectCache
	{

		bool IsAvailable();
		/// <summary>
		/// With System imported, Object here is System.Object, so cached values are untyped and
		/// callers must cast them.
		/// </summary>
		Dictionary<string, Object> GetCache(Pelvedor.ApplicationItem applicationItem);
		bool IsDirty();
		/// <summary>
		/// Gets the cacheObject from current application
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns></returns>
		Object GetObject(string key, Object defaultValue);
		Object GetObject(string key, Object defaultValue, Pelvedor.ApplicationItem applicationItem);
		/// <summary>
		/// The extra scope argument is the scope the value is read from. The shorter overloads take no
		/// scope.
		/// </summary>
		Object GetObject(string key, Object defaultValue, Pelvedor.ApplicationItem applicationItem, CoffeeEncryption scope);

		Pelvedor.DataModel.ApplicationUser GetUser();
		Pelvedor.DataModel.ApplicationUser GetUser(Guid id);

		Dictionary<string, Pelvedor.DataModel.AMUserSetting> GetEntries();

		void Clear();

		void Save();

		void Load();

		void SetObject(string key, Object value);
		void SetObject(string key, Object value, Pelvedor.ApplicationItem applicationItem);

		/// <summary>
		/// Mirrors the scoped GetObject overload, so a value written with one scope is meant to be
		/// read back with the same scope.
		/// </summary>
		void SetObject(string key, Object value, Pelvedor.ApplicationItem applicationItem, CoffeeEncryption scope);

		void SetUser(Pelvedor.DataModel.ApplicationUser user);
	}
}
