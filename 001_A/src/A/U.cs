/*
 * Declares the contracts, callback signatures, enums and constant strings that the rest of the
 * program codes against. Nothing here has a body, so all behavior lives in the implementing
 * classes. The interfaces cover separate roles: data loading and caching, downloads,
 * authentication, user web-service calls, audio playback, script hosting, social sharing, input
 * controls and animated transitions. Many members pass an IYX context or an HVX item between
 * caller and implementer. Keys and UrlArguments gather compile-time strings, two
 * regular-expression patterns and a default coordinate pair. Each enum pins explicit numeric
 * values.
 */
namespace A {
    internal interface IItemAction {
        void Execute(HVX item, IYX context);
    }
    internal interface IIdentifiable {
        string Key { get; }
    }
    internal interface ILifecycleAware {
        void OnResume();
        void OnPause();
        void OnDestroy();
    }
    /// <summary>
    /// The default for force is bound at the call site from the static type the caller uses. A call
    /// made through this interface therefore passes false, even if an implementing class declares a
    /// different default.
    /// </summary>
    internal interface IDownloadQueue {
        void Refresh(bool force = false);
        event CCX Completed;
        event DownloadFailedHandler Failed;
        void Cancel();
        System.Collections.Generic.List<DCX> GetItems();
    }
    /// <summary>
    /// Extends IItemHost, so every implementer must also provide SetApplicationItem(HVX). Items and
    /// SelectedItem are untyped, and GetApplicationItem is the only member here that hands back an
    /// HVX.
    /// </summary>
    internal interface IItemCollectionHost : IItemHost {
        System.Collections.IList Items { get; }
        object SelectedItem { get; }
        HVX GetApplicationItem(object item);
    }
    internal interface IInputParameterControl {
        bool IsRequired { get; set; }
        string DataType { get; set; }
        Pelvedor.DataModel.WSInputParameter ParameterBinding { get; set; }
        void Bind();
        bool Validate();
        /// <summary>
        /// The out form must assign errorMessage on every path that returns normally, as C#
        /// requires of out parameters, including paths where validation succeeds.
        /// </summary>
        bool Validate(out string errorMessage);
        void Reset();
        object GetValue();
    }
    /// <summary>
    /// Handlers get the queue itself as sender, the failure as a plain object rather than
    /// Exception, and the request that failed. A handler must type-test exceptionObject before
    /// treating it as an exception.
    /// </summary>
    internal delegate void DownloadFailedHandler(IDownloadQueue sender, object exceptionObject, IDownloadRequest request);
    /// <summary>
    /// Portrait is 0, so an unassigned field or default(ScreenOrientation) reads as Portrait.
    /// </summary>
    internal enum ScreenOrientation { Portrait = 0, Landscape = 1 }
    /// <summary>
    /// The error arrives as object, so subscribers cast or pattern-match before using it.
    /// </summary>
    internal delegate void UnhandledErrorHandler(object exceptionObject);
    internal interface IAppEnvironment {
        bool IsTablet { get; }
        string Platform { get; }
        int ScreenWidth { get; }
        int ScreenHeight { get; }
        string Version { get; }
        object GetSetting(string key);
    }
    /// <summary>
    /// None is 0 and is the value of any unset CacheMode.
    /// </summary>
    internal enum CacheMode { None = 0, Memory = 1, Disk = 2 }
    internal interface IAuthenticationProvider {
        string ProviderName { get; }
        void Login(IYX context);
        void Logout();
        /// <summary>
        /// LoggedIn hands subscribers a string, while LoggedOut carries no data. Login also takes
        /// the IYX context, but Logout takes nothing.
        /// </summary>
        event System.Action<string> LoggedIn;
        event System.Action LoggedOut;
        void Cancel();
    }
    /// <summary>
    /// List is 0, so an uninitialized LayoutMode means List.
    /// </summary>
    internal enum LayoutMode { List = 0, Grid = 1 }
    internal interface IScriptHost {
        void Execute(string script, string callback = null);
        /// <summary>
        /// The default wait is false and the default timeout is 1000, and this signature fixes no
        /// unit for that timeout. EvaluateAsync returns a Task&lt;string&gt; instead of blocking
        /// for the string.
        /// </summary>
        string Evaluate(string script, bool wait = false, int timeout = 1000);
        System.Threading.Tasks.Task<string> EvaluateAsync(string script);
        void LoadScript(string url);
    }
    /// <summary>
    /// Same input as Deserializer plus an out array. Every implementation must assign compressed
    /// before returning normally, even where it has nothing to put there.
    /// </summary>
    internal delegate TResult CompressingDeserializer<TId, TResult>(byte[] input, IRequest<TId> request, out byte[] compressed);
    internal interface IDataCache {
        /// <summary>
        /// merge defaults to true at any call through this interface, by the same call-site binding
        /// rule as other optional parameters.
        /// </summary>
        void Save(System.Data.DataSet data, DID source, bool merge = true);
        /// <summary>
        /// The three Load overloads are chosen by the static type of the second argument: a JSON
        /// token, a string or an XML document. An untyped null literal needs a cast to select one.
        /// </summary>
        System.Data.DataSet Load(DID source, Newtonsoft.Json.Linq.JToken json);
        System.Data.DataSet Load(DID source, string text);
        System.Data.DataSet Load(DID source, System.Xml.Linq.XDocument document);
        void Clear(DID source);
        System.Data.DataSet Get(DID source);
        System.Data.DataSet Get(DID source, bool includeExpired);
        System.DateTime GetLastModified(DID source);
        string GetPath(DID source);
        bool Exists(DID source);
    }
    /// <summary>
    /// Values run 0 to 5 with no gaps, and Cms is the default.
    /// </summary>
    internal enum DataSourceType { Cms = 0, Rss = 1, Json = 2, Xml = 3, WebService = 4, Spreadsheet = 5 }
    internal interface IDataProvider {
        EGX Request { get; set; }
        object DataObject { get; set; }
        bool CanRefresh { get; }
        System.DateTime LastUpdated { get; }
        event CQX DataLoaded;
        event BPX LoadFailed;
        event System.Action LoadStarted;
        event System.Action LoadFinished;
        /// <summary>
        /// force defaults to false for calls through this interface.
        /// </summary>
        void Refresh(bool force = false);
        /// <summary>
        /// The caller chooses T. An implementation must still assign items when it returns false,
        /// because it is an out parameter.
        /// </summary>
        bool TryGetItems<T>(out System.Collections.Generic.IList<T> items);
    }
    /// <summary>
    /// The public const members are capped at internal access by this internal class. Every const
    /// value is compiled into each place that reads it.
    /// </summary>
    internal static class Keys {
        /// <summary>
        /// Matches src="/Images/?applicationId= followed by any 36 characters, which are not
        /// checked as a GUID, then either &amp;amp; or a raw &amp;, then imageId=. The named group
        /// id captures an 8-4-4-4-12 run of lowercase letters and digits. For example, with
        /// imageId=1234abcd-0000-1111-2222-333344445555 the id group holds that 36-character value.
        /// Uppercase ids match only if the regex runs with IgnoreCase. The pattern stops after the
        /// id, so it matches a prefix of the attribute.
        /// </summary>
        internal const string ImageUrlPattern = @"src=""(/Images/\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// After src=" the greedy .* can span quotes on the same line. It then backtracks to an
        /// /api/Image/ segment, then one segment without a slash, then the id group in the same
        /// 8-4-4-4-12 form. When a line holds several such attributes, one match starts at the
        /// first src=" and its id group holds the last id.
        /// </summary>
        internal const string ApiImageUrlPattern = @"src=""(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        public const string SystemImage = "system.image";
        public const string SystemDocuments = "system.documents";
        public const string SystemUpdate = "system.update";
        public const string SystemUsage = "system.usage";
        public const string SystemWebDesigner = "system.webdesigner";
        public const string SystemOAuth = "system.oauth";
        public const string SystemDownload = "system.download";
        public const string SystemLiveView = "system.liveview";
        public const string SystemServiceProvider = "system.serviceprovider";
        public const string SystemLiveService = "system.liveservice";
        public const string SystemHttpsApiV1 = "system.https.api.v1";
        public const string Device = "pelvedor.device";
        public const string Language = "pelvedor.language.v3";
        public const string PreviewOpacity = "preview.opacity";
        public const string PreviewLogin = "preview.login";
        public const string PreviewAppCode = "preview.appcode";
        public const string DataListActiveItem = "datalist.activeitem";
        public const string DataListActiveList = "datalist.activelist";
        /// <summary>
        /// A composite format string: string.Format(ActiveItemIdFormat, "news") produces
        /// "news.ActiveItemId".
        /// </summary>
        public const string ActiveItemIdFormat = "{0}.ActiveItemId";
        public const string DataListTemplate = "datalist.template";
        public const string AllowOpenInBrowser = "pelvedor.browser.AllowOpenInBrowser";
        internal const string LinkedInUserId = "LinkedInUserId";
        internal const string LinkedInUserName = "LinkedInUserName";
        internal const string LinkedInUserProfileImageUrl = "LinkedInUserProfileImageUrl";
        internal const string DidUserRegister = "DidUserRegister";
        internal const string LinkedInUserProfile = "LinkedInUserProfile";
        internal const string QrScanFilter = "__qr_scan_filter";
        public const string FilterFields = "FilterFields";
        public const string FilterOperators = "FilterOperators";
        public const string FilterValues = "FilterValues";
        public const string ShakeTargetId = "ShakeTargetId";
        public const string ShakeTargetField = "ShakeTargetField";
        public const string EenIsGeen = "EenIsGeen";
        public const string EenIsGeenInitiator = "EenIsGeen.Initiator";
        internal const string TargetUserIdentifier = "TargetUserIdentifier";
        internal const string DidRegisterForExternalId = "DidRegisterForExternalId";
        internal const string ContactFirstName = "contact.firstname";
        internal const string ContactMiddleName = "contact.middlename";
        internal const string ContactLastName = "contact.lastname";
        internal const string ContactOrganization = "contact.organization";
        internal const string ContactDepartment = "contact.department";
        internal const string ContactPhoneNumber = "contact.phonenumber";
        internal const string ContactEmailAddress = "contact.emailaddress";
        internal const string ContactWebsite = "contact.website";
        internal const string ContactNotes = "contact.notes";
        internal const string EventTitle = "event.title";
        internal const string EventNotes = "event.notes";
        internal const string EventStartDate = "event.startdate";
        internal const string EventEndDate = "event.enddate";
        internal const string EventLocation = "event.location";
        internal const string EventUrl = "event.url";
        internal const string PushNotificationMessage = "pushnotification.message";
        internal const string PushNotificationApplicationItemId = "pushnotification.applicationitemid";
        /// <summary>
        /// Stored as double. IUserService.SetLocation takes decimal, and C# has no implicit
        /// double-to-decimal conversion, so passing these values there needs an explicit cast.
        /// UpdateLocation takes double directly.
        /// </summary>
        internal const double DefaultLatitude = 37.7577;
        internal const double DefaultLongitude = -122.4376;
    }
    /// <summary>
    /// The values have gaps; 2, 4 and 7 to 12 are unnamed. A cast such as (FieldType)2 still
    /// compiles, and Enum.IsDefined returns false for it, so a switch over this enum needs a
    /// default branch. There is no member with value 0, so default(FieldType) is also unnamed.
    /// </summary>
    internal enum FieldType { Text = 1, Number = 3, Date = 5, Time = 6, Email = 13, Phone = 15, Url = 16, Image = 17, Location = 18 }
    internal static class UrlArguments {
        /// <summary>
        /// A constant string name for a URL argument.
        /// </summary>
        internal const string Url = "__url";
    }
    /// <summary>
    /// LoggedOut is 0, so an uninitialized state reads as logged out.
    /// </summary>
    internal enum LoginState { LoggedOut = 0, LoggedIn = 1 }
    internal interface IViewAuthenticationProvider : IAuthenticationProvider {
        /// <summary>
        /// Both methods take the activity and an onShow callback that receives a View and an
        /// Activity. ShowProfile adds an untyped state object.
        /// </summary>
        void ShowLogin(System.Action<Android.Views.View, Android.App.Activity> onShow, Android.App.Activity activity);
        void ShowProfile(System.Action<Android.Views.View, Android.App.Activity> onShow, Android.App.Activity activity, object state);
    }
    internal interface IApplicationItemOwner {
        /// <summary>
        /// Readable and writable, whereas IItemHost below exposes only a setter method, so an item
        /// given to an IItemHost cannot be read back through that interface.
        /// </summary>
        HVX ApplicationItem { get; set; }
    }
    internal interface IItemHost {
        void SetApplicationItem(HVX item);
    }
    internal interface ISocialShare {
        string Name { get; }
        bool IsAvailable { get; }
        bool IsAuthenticated { get; }
        bool IsEnabled { get; }
        void Share(string text);
        void Share(string text, string url);
        /// <summary>
        /// Because url overloads exist for both string and Uri, Share(text, null) does not compile
        /// until null is cast to one of them. The same holds for the image overloads.
        /// </summary>
        void Share(string text, System.Uri url);
        void Share(string text, string url, string image);
        void Share(string text, System.Uri url, string image);
        bool CanShare();
        /// <summary>
        /// Like and Comment are overloaded by item type, and each reports through an
        /// EventHandler&lt;OVX&gt;. Here too, a null item must be cast to pick an overload.
        /// </summary>
        void Like(Pelvedor.CMSList item, System.EventHandler<OVX> completed);
        void Like(Pelvedor.CMSListContent item, System.EventHandler<OVX> completed);
        void Like(HVX item, System.EventHandler<OVX> completed);
        bool CanLike();
        void Comment(Pelvedor.CMSList item, string comment, System.EventHandler<OVX> completed);
        void Comment(Pelvedor.CMSListContent item, string comment, System.EventHandler<OVX> completed);
        void Comment(HVX item, string comment, System.EventHandler<OVX> completed);
        bool CanComment();
    }
    /// <summary>
    /// Values rise from Lowest (0) to Highest (4), so numeric comparison follows rank, and Lowest
    /// is the default.
    /// </summary>
    internal enum RequestPriority { Lowest = 0, Low = 1, Normal = 2, High = 3, Highest = 4 }
    /// <summary>
    /// None is 0 and is the default for an unset transition.
    /// </summary>
    internal enum TransitionType { None = 0, Fade = 1, SlideLeft = 2, SlideRight = 3, SlideUp = 4, SlideDown = 5 }
    internal interface ISubscriptionManager {
        void Subscribe(UJD subscriber);
        void Unsubscribe(UJD subscriber);
        bool IsSubscribed(UJD subscriber);
        /// <summary>
        /// The IsSubscribed overload is picked at compile time from the argument's static type. A
        /// UJD-typed variable binds to the first overload, and anything typed as object binds to
        /// this one, even if it holds a UJD.
        /// </summary>
        bool IsSubscribed(object subscriber);
        void Start();
        void Stop();
    }
    internal interface IUserService {
        void SetEndpoint(string url);
        /// <summary>
        /// Only TrySubmitData reports an outcome as a bool; SubmitData and QueueData return
        /// nothing.
        /// </summary>
        bool TrySubmitData(System.Guid applicationItemId, System.Data.DataSet data);
        void SubmitData(System.Guid applicationItemId, System.Data.DataSet data);
        void QueueData(System.Guid applicationItemId, System.Data.DataSet data);
        System.Data.DataSet SubmitTable(System.Guid applicationId, System.Guid applicationItemId, System.Guid applicationUserId, System.Data.DataTable table);
        event TransferProgressDelegate TransferProgress;
        event Pelvedor.ProgressCallback Progress;
        /// <summary>
        /// SetLocation takes decimal coordinates, while UpdateLocation below takes double.
        /// </summary>
        void SetLocation(decimal latitude, decimal longitude);
        System.Data.DataSet GetNotifications();
        System.Data.DataSet GetSubscriptions();
        System.Data.DataSet Subscribe(System.Guid categoryId);
        System.Data.DataSet Unsubscribe(System.Guid categoryId);
        void UpdateLocation(double latitude, double longitude);
        System.Data.DataSet NotificationGetCategories();
        System.Data.DataSet GetNotificationSettings();
        System.Data.DataSet UpdateNotificationSettings(System.Data.DataTable settings);
        System.Data.DataSet GetNotificationUpdates(ulong modified);
        System.Data.DataSet GetUser();
        System.Data.DataSet RegisterUser(System.Guid applicationId, string name, string email, string password, string agegroup);
        System.Data.DataSet RegisterUser(System.Guid applicationId, string name, string email, string password, string agegroup, string phonenumber, string externalId);
        System.Data.DataSet Login(System.Guid applicationId, string email, string password);
        System.Data.DataSet Logout(System.Guid applicationId);
        System.Data.DataSet RegisterExternalUser(System.Guid applicationId, string externalId, System.Guid applicationUserId);
        System.Data.DataSet ChangePassword(System.Guid applicationId, string email, string oldPassword, string newPassword);
        System.Data.DataSet ResetPassword(System.Guid applicationId, string email);
        System.Data.DataSet UpdateProfile(System.Guid applicationId, string name, string email, string agegroup);
        System.Data.DataSet VerifyUser(string token, System.Guid applicationId);
        System.Data.DataSet GetRegisteredUsers(System.Guid applicationId);
        /// <summary>
        /// Both ids are nullable, so either can be passed as null.
        /// </summary>
        System.Data.DataSet GetUserInfo(System.Nullable<System.Guid> customerId, System.Nullable<System.Guid> customerAccountId);
        System.Data.DataSet GetUserAccountInfo(System.Guid applicationId, System.Guid applicationUserId);
        System.Data.DataSet UpdateUserInfo(System.Guid applicationId, System.Guid applicationUserId, System.Guid applicationUserAccountId, string name, string email, string agegroup, string phonenumber);
        System.Data.DataSet UpdateAuthorizationLevel(System.Guid targetApplicationUserId, int authorizationLevel);
        System.Data.DataSet UpdateAccount(System.Guid customerApplicationUserId, int value);
        System.Data.DataSet CreateCampaign(System.Guid applicationItemId, string name, System.Guid imageId, int campagneType, string campagneValue, string condition, System.Nullable<System.DateTimeOffset> validFrom, System.Nullable<System.DateTimeOffset> validUntill, int usageType, int usageCount);
        System.Data.DataSet GetCampaigns(System.Guid applicationItemId, ulong modified);
        System.Data.DataSet RedeemCampaign(System.Guid loyaltyCardApplicationItemId, System.Guid campaignId, System.Guid customerApplicationUserId);
        System.Data.DataSet GetAccountHistory(System.Guid customerApplicationUserId);
        System.Data.DataSet SubmitRating(System.Guid applicationItemId, string itemKey, int rating);
        System.Data.DataSet GetChats(System.Guid applicationId, System.Nullable<System.Guid> applicationItemId, string userIdentifier, ulong modified);
        System.Data.DataSet GetChatMessages(System.Guid applicationId, System.Nullable<System.Guid> applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
        System.Data.DataSet SendChatMessage(System.Guid applicationId, System.Nullable<System.Guid> applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
        System.Data.DataSet SendPushMessage(System.Guid applicationId, string message, System.Nullable<System.DateTimeOffset> sendDate);
        System.Data.DataSet SendPushMessage(System.Guid applicationId, System.Guid targetApplicationUserId, string message, System.Nullable<System.DateTimeOffset> sendDate);
        System.Data.DataSet GetPushMessages(System.Guid applicationId, System.Guid applicationUserId, ulong modified);
        System.Data.DataSet DeletePushMessage(System.Guid applicationId, System.Guid pushMessageId);
        System.Data.DataSet GetRatings(System.Guid applicationItemId);
    }
    /// <summary>
    /// Never is 0 and is the default.
    /// </summary>
    internal enum RefreshMode { Never = 0, OnStart = 1, Always = 2 }
    internal interface IInputControl {
        Pelvedor.IControlDataBinding Binding { get; set; }
        object Value { get; set; }
        bool HasValue();
        bool IsValid();
        bool IsRequired();
        string GetErrorMessage();
        /// <summary>
        /// The three events carry no arguments, so a handler reads Value or calls HasValue and
        /// IsValid on the control itself.
        /// </summary>
        event System.Action ValueChanged;
        event System.Action FocusGained;
        event System.Action FocusLost;
    }
    /// <summary>
    /// The five lifecycle events carry the item in DataEventArgs&lt;T&gt;. AnimationViewDelegate
    /// maps an item to the Android View to animate. Omitted item arguments become default(T), which
    /// is null for reference types and zero for value types, so an omitted item looks the same as
    /// an explicit default.
    /// </summary>
    internal interface IAnimatedTransition<T> {
        event System.EventHandler<Pelvedor.DataEventArgs<T>> AnimationStarting;
        event System.EventHandler<Pelvedor.DataEventArgs<T>> AnimationStarted;
        event System.EventHandler<Pelvedor.DataEventArgs<T>> AnimationEnding;
        event System.EventHandler<Pelvedor.DataEventArgs<T>> AnimationEnded;
        event System.EventHandler<Pelvedor.DataEventArgs<T>> AnimationCancelled;
        System.Func<T, Android.Views.View> AnimationViewDelegate { get; set; }
        string AnimationId { get; }
        void Show(T item = default(T), string animationId = null);
        void Hide(T item = default(T), string animationId = null);
        void Transition(T from = default(T), T to = default(T));
        void Transition(string animationId, T from = default(T), T to = default(T));
    }
    internal interface ICommandHandler {
        string Name { get; }
        /// <summary>
        /// Exposed as a System.Type. Registration is done either by a whole assembly or by a single
        /// type.
        /// </summary>
        System.Type CommandMethodAttributeType { get; }
        bool CanHandle(string command);
        void HandleError(string command, System.Exception exception);
        void Register(System.Reflection.Assembly assembly);
        void Register(System.Type type);
    }
    internal interface IAudioPlayer {
        BTX ActiveAlbum { get; }
        ITX ActiveTrack { get; }
        Pelvedor.AudioState State { get; }
        int Duration { get; }
        int Position { get; }
        float Volume { get; set; }
        bool IsPlaying { get; }
        event System.Action<ITX> TrackChanged;
        event System.Action<BTX> AlbumChanged;
        event System.EventHandler<Pelvedor.DurationChangedEventArgs> DurationChanged;
        event System.EventHandler<Pelvedor.AudioStateChangedEventArgs> StateChanged;
        event System.EventHandler PlaybackCompleted;
        void Initialize();
        void Play();
        void Play(ITX track);
        /// <summary>
        /// trackIndex defaults to 0 for calls through this interface. Duration, Position and Seek
        /// use plain ints whose unit this interface does not state.
        /// </summary>
        void Play(BTX album, int trackIndex = 0);
        void Pause();
        void Stop();
        void Next();
        void Previous();
        void TogglePlayPause();
        void Seek(int position);
        void Release();
    }
    /// <summary>
    /// Turns raw bytes into TResult, with the request passed in alongside the bytes.
    /// CompressingDeserializer above has the same shape plus an out array.
    /// </summary>
    internal delegate TResult Deserializer<TId, TResult>(byte[] input, IRequest<TId> request);
    internal interface IContextInitializer {
        void Initialize(IYX context);
    }
    internal interface IResettable {
        void Reset();
    }
    /// <summary>
    /// The interface declares Attach and Detach, which take and release the IYX context, but it
    /// does not enforce any call order among these methods.
    /// </summary>
    internal interface IPageLifecycle {
        void Attach(IYX context);
        void Show();
        void Hide();
        void Reload();
        void Navigate(string url);
        void Detach();
    }
    /// <summary>
    /// Values start at 1, so default(StarRating) is 0, which is not a named member.
    /// </summary>
    internal enum StarRating { One = 1, Two = 2, Three = 3, Four = 4, Five = 5 }
    internal interface ILoadable {
        /// <summary>
        /// Subscribers get a plain EventHandler with no payload and can check IsLoaded to see
        /// whether Load has already finished.
        /// </summary>
        event System.EventHandler Loaded;
        bool IsLoaded { get; }
        void Load();
    }
}
