using System;
using System.Collections.Generic;

namespace A
{
	internal enum LevelState
	{
		None = -1,
		Low = 1,
		Medium = 2,
		High = 3
	}

	internal interface IRefreshable
	{
		void Refresh ();
	}

	internal interface IAudioPlayerHost : DH
	{
		RZR Playback {
			get;
			set;
		}

		DH InnerHost {
			get;
		}

		AJR CurrentSource {
			get;
		}

		AJR NextSource {
			get;
		}

		string Title {
			get;
		}

		string Artist {
			get;
		}

		bool IsPlaying {
			get;
		}

		bool IsPaused {
			get;
		}

		bool IsBuffering {
			get;
		}

		bool CanGoNext {
			get;
		}

		bool CanGoPrevious {
			get;
		}

		string StatusText {
			get;
		}

		event EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;

		void Play (AJR source, RZR playback);

		void Pause ();

		void Resume ();

		void Stop ();

		void Next ();

		void Previous ();
	}

	internal interface IMessageDialog
	{
		void Show (string title, string message);

		void Show (string title, string message, QZR callback);

		void Show (string title, string message, int duration);

		void Show (string title, string message, QZR callback, int duration);

		void Show (string title, string message, Action<int> onSelected, params string[] options);
	}

	internal enum DisplayMode
	{
		Default = 0,
		Compact = 1,
		Full = 2
	}

	internal interface IQueryResult
	{
		bool Success {
			get;
		}

		string Message {
			get;
		}

		int Count {
			get;
		}

		int Total {
			get;
		}

		string Source {
			get;
		}

		object GetValue (string key);
	}

	internal delegate TResult FileLoader<TId, TResult> (string filepath, IDownloadTask<TId> request);

	internal interface ICommandLibraryRegistry
	{
		string Name {
			get;
		}

		Type CommandMethodAttributeType {
			get;
		}

		bool IsRegistered (string name);

		void ReportError (string name, Exception error);

		void RegisterAssembly (System.Reflection.Assembly assembly);

		void RegisterType (Type type);
	}

	internal enum Priority
	{
		Lowest = 0,
		Low = 1,
		Normal = 2,
		High = 3,
		Highest = 4
	}

	internal delegate void DownloadProgressHandler (SXY e);

	internal interface IDownloadRequest
	{
		string OutputPath {
			get;
		}

		string Url {
			get;
			set;
		}
	}

	internal interface IStepper<T>
	{
		T Next (T current);

		T Previous (T current);

		T Current {
			get;
			set;
		}

		int Index {
			get;
		}

		int Count {
			get;
		}

		void Reset ();
	}

	internal interface ITransitionAnimations
	{
		Com.NineOldAndroids.Animations.Animator ForwardIn {
			get;
		}

		Com.NineOldAndroids.Animations.Animator ForwardOut {
			get;
		}

		Com.NineOldAndroids.Animations.Animator BackwardIn {
			get;
		}

		Com.NineOldAndroids.Animations.Animator BackwardOut {
			get;
		}
	}

	internal interface IResultReceiver
	{
		void Receive (LLR result);
	}

	internal delegate void ExceptionHandler (object exceptionObject);

	internal interface ILocationService
	{
		bool IsEnabled {
			get;
		}

		TZR LastLocation {
			get;
		}

		event EventHandler<SAR> RegionEntered;

		event EventHandler<SAR> RegionExited;

		event EventHandler LocationUnavailable;

		event EventHandler<Android.Gms.Location.LocationEventArgs> LocationChanged;

		double DistanceTo (double latitude, double longitude);

		bool IsWithinRadius (double latitude, double longitude, double otherLatitude, double otherLongitude, double radius);

		bool IsNear (double latitude, double longitude);

		void AddRegion (double latitude, double longitude, double radius, string identifier);

		void RemoveRegion (string identifier);

		void StartUpdates ();

		void StopUpdates ();
	}

	internal delegate T InputConverter<T> (object input);

	internal delegate void AsyncOperation<T> (Action<T, Exception> onCompleted);

	internal delegate TResult CompressingDecoder<TId, TResult> (byte[] input, IDownloadTask<TId> request, out byte[] compressed);

	internal delegate byte[] ByteEncoder<T> (T input);

	internal enum ToggleState
	{
		Off = 0,
		On = 1
	}

	internal enum MediaKind
	{
		None = 0,
		Image = 1,
		Audio = 2,
		Video = 3,
		Document = 4,
		Link = 5
	}

	internal interface IApplicationUpdater
	{
		bool CanUpdate (System.Data.DataSet data, Pelvedor.ApplicationInfo application);

		bool ApplyUpdate (System.Data.DataSet data, Pelvedor.ApplicationInfo application);

		void Update (Pelvedor.ApplicationInfo application, Action completed);

		void GetUpdateInfo (Pelvedor.ApplicationInfo application, out IZY info);
	}

	internal interface IItemHandler<T>
	{
		void Handle (T item);
	}

	internal interface IDownloadTask<TId>
	{
		TId ID {
			get;
			set;
		}

		object Result {
			get;
			set;
		}

		string URL {
			get;
			set;
		}

		string OutputPath {
			get;
			set;
		}

		string FallBackOutputPath {
			get;
			set;
		}

		bool SaveEncrypted {
			get;
			set;
		}

		string EncryptionToken {
			get;
			set;
		}

		IDownloadTask<TId> ContinueWith {
			get;
			set;
		}

		Dictionary<string, object> Arguments {
			get;
			set;
		}

		System.Net.WebHeaderCollection WebHeaderCollection {
			get;
			set;
		}

		void Complete ();

		void Fail (Exception error);

		bool GetFlag (string key, bool fallback);

		T GetArgument<T> (string key, T fallback);
	}

	internal interface IContentSynchronizer
	{
		BAY Client {
			get;
			set;
		}

		void Initialize ();

		List<string> DownloadFiles (string path, Pelvedor.ProgressCallback progress = null, bool force = false);

		int Import (System.Data.DataSet data, Pelvedor.ApplicationInfo application);

		int Merge (System.Data.DataSet source, System.Data.DataSet target);

		void Refresh (Pelvedor.ApplicationInfo current, out Pelvedor.ApplicationInfo updated);
	}

	internal static class ContentConstants
	{
		internal static class Styling
		{
			internal const string BackgroundStylingName = "SimpleBackgroundStyling";
		}

		internal static class Fields
		{
			internal const string ImageUrl = "image_url";
		}

		internal static class MediaTypes
		{
			internal const string Album = "album";
		}

		internal static class Html
		{
			internal const string Document = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
			internal const string ResponsiveDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			internal const string FixedWidthDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			internal const string TextStyle = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
			internal const string PaddedDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}
	}

	internal interface IContextBinder
	{
		void Bind (MOY context, LLR result);
	}

	[SCY(AllMembers = true)]
	internal interface INotificationCenter
	{
		void Attach (MOY context);

		void Configure (LLR settings);

		void Start ();

		void Stop ();

		void Remove (WZR item);

		bool Allowed {
			get;
			set;
		}

		void Refresh ();

		void Clear ();

		List<WZR> Items {
			get;
		}

		event Action Changed;

		event Action<IEnumerable<WZR>> ItemsReceived;

		event Action<WZR> ItemReceived;
	}

	internal interface ITweetFeed
	{
		void Load (bool refresh = false);

		event YUY TweetsLoaded;

		event RUY LoadFailed;

		void Cancel ();

		List<ITweet> GetTweets ();
	}

	internal delegate void DownloadCompletedHandler<TId> (TId result, byte[] output, Exception ex);

	[TCY(AllMembers = true)]
	internal interface ITweet
	{
		long Id {
			get;
		}

		string Text {
			get;
		}

		string UserName {
			get;
		}

		string ScreenName {
			get;
		}

		string ProfileImageUrl {
			get;
		}

		string ImageUrl {
			get;
			set;
		}

		string Source {
			get;
		}

		DateTime CreatedAt {
			get;
		}

		bool IsExpanded {
			get;
			set;
		}

		bool HasMedia {
			get;
		}

		Pelvedor.TwitterEntity Entities {
			get;
		}

		Pelvedor.TwitterExtendedEntity ExtendedEntities {
			get;
		}

		bool IsRetweet {
			get;
		}

		string RetweeterUserName {
			get;
		}

		string PermaLink {
			get;
		}
	}

	internal interface ILocalNotificationScheduler
	{
		void Schedule (Guid id, string title, string message, DateTime fireDate, string sound, DGR repeat);

		void Schedule (Guid id, string message, DateTime fireDate, string sound, DGR repeat, IZR kind = IZR.C);

		void Cancel (Guid id);

		void Handle (Android.Content.Intent intent, bool launched);
	}

	internal interface ICmsCategorization
	{
		Pelvedor.CMSListContent Root {
			get;
		}

		event EventHandler<OBR> Changed;

		List<Pelvedor.CMSListContent> GetItems (WZY category, Pelvedor.CMSListContent parent);

		DOY GetFilter (Guid id);

		List<BZY> GetResults<T> (GOY<T> query) where T : Pelvedor.DataModel.AMObject;

		QZY GetSummary<T> (GOY<T> query) where T : Pelvedor.DataModel.AMObject;

		object GetValue (string field, Pelvedor.CMSListContent content);

		bool IsEmpty (object value);

		System.Collections.ObjectModel.ReadOnlyCollection<WZY> GetCategories (DOY filter);

		System.Collections.ObjectModel.ReadOnlyCollection<WZY> GetCategories<T> (GOY<T> query) where T : Pelvedor.DataModel.AMObject;

		System.Collections.ObjectModel.ReadOnlyCollection<WZY> GetSelectedCategories (DOY filter);

		System.Collections.ObjectModel.ReadOnlyCollection<WZY> GetSelectedCategories<T> (GOY<T> query) where T : Pelvedor.DataModel.AMObject;

		void ApplyFilter (DOY filter);

		void Select (Pelvedor.CMSListContent content);
	}

	internal interface ICommandScheduler
	{
		bool Enabled {
			get;
			set;
		}

		string Token {
			get;
			set;
		}

		Guid Schedule (string message, DateTime fireDate, string sound, DGR repeat, IZR kind = IZR.C);

		Guid Schedule (Guid id, string message, DateTime fireDate, string sound, DGR repeat, IZR kind = IZR.C);

		void Cancel (Guid id);

		void CancelAll (string group);

		void RegisterLibrary (Type libraryType);

		void RegisterLibrary<T> () where T : Pelvedor.ICommandMethodLibrary;

		bool Exists (Guid id);

		System.Threading.Tasks.Task<bool> ExistsAsync (Guid id);

		bool Execute (Guid id);

		System.Threading.Tasks.Task<bool> ExecuteAsync (Guid id);

		bool ExecuteAll ();

		System.Threading.Tasks.Task<bool> ExecuteAllAsync ();

		bool Clear ();

		System.Threading.Tasks.Task<bool> ClearAsync ();
	}

	[Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the back" +
		   "ground Activities")]
	internal interface IUserVisibilityAware
	{
		bool UserVisibleHint {
			get;
			set;
		}

		event EventHandler<Pelvedor.DataEventArgs<bool>> UserVisibleHintChanged;
	}

	internal delegate IList<TItem> ItemSelector<TSource, TItem> (TSource dataObject);

	internal interface IKeyValueStore
	{
		void Set (string key, string value = null);

		string Get (string key, bool wait = false, int timeout = 1000);

		System.Threading.Tasks.Task<string> GetAsync (string key);

		void Remove (string key);
	}

	internal static class StorageKeys
	{
		internal const string LegacyImagePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
		internal const string ApiImagePattern = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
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
		public const string LanguageV3 = "pelvedor.language.v3";
		public const string PreviewOpacity = "preview.opacity";
		public const string PreviewLogin = "preview.login";
		public const string PreviewAppCode = "preview.appcode";
		public const string DataListActiveItem = "datalist.activeitem";
		public const string DataListActiveList = "datalist.activelist";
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
		internal const double DefaultLatitude = 37.7577;
		internal const double DefaultLongitude = -122.4376;
	}

	internal delegate void DownloadStarter<TId> (DownloadCompletedHandler<TId> completedHandler);

	internal delegate string FieldFormatter (object fieldValue);

	internal interface IValidator
	{
		bool IsValid (object value);

		bool IsValid (string value);

		bool IsRequired (string name);

		bool IsVisible (string name);

		bool Validate (IV input);

		bool Validate (Pelvedor.DataModel.WSInputParameter parameter);
	}

	internal interface ISelectable
	{
		bool CanSelect {
			get;
		}

		bool IsSelected {
			get;
			set;
		}
	}

	internal enum DownloadState
	{
		Pending = 0,
		Running = 1,
		Finished = 2
	}

	internal delegate TResult FallbackProvider<TId, TResult> (TResult fallback, IDownloadTask<TId> request);

	internal interface IDownloadTaskOwner<TId>
	{
		IDownloadTask<TId> Request {
			get;
			set;
		}
	}

	internal delegate void DownloadErrorHandler (object exceptionObject, IDownloadRequest request);

	internal delegate TResult BytesDecoder<TId, TResult> (byte[] input, IDownloadTask<TId> request);

	internal interface IUserManager
	{
		bool IsLoggedIn ();

		Dictionary<string, object> GetValues (MOY context);

		bool IsRegistered ();

		object GetValue (string key, object fallback);

		object GetValue (string key, object fallback, MOY context);

		object GetValue (string key, object fallback, MOY context, C source);

		Pelvedor.DataModel.ApplicationUser GetCurrentUser ();

		Pelvedor.DataModel.ApplicationUser GetUser (Guid id);

		Dictionary<string, TZY> GetFields ();

		void Load ();

		void Save ();

		void Logout ();

		void SetValue (string key, object value);

		void SetValue (string key, object value, MOY context);

		void SetValue (string key, object value, MOY context, C source);

		void SetCurrentUser (Pelvedor.DataModel.ApplicationUser user);
	}

	internal interface ISearchBar
	{
		Android.Widget.LinearLayout Container {
			get;
		}

		Android.Widget.EditText Input {
			get;
		}

		Android.Widget.Button Button {
			get;
		}

		void OnTextChanged (object sender, Android.Text.TextChangedEventArgs e);

		void Clear ();
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute ("System.Web.Services", "4.0.30319.1")]
	internal delegate void WebServiceCompletedEventHandler (object sender, RPY e);

	internal interface IPageProvider
	{
		int Count {
			get;
		}

		int CurrentIndex {
			get;
			set;
		}

		Android.Views.ViewGroup CreatePage (Android.Views.ViewGroup container = null, int index = -1);

		Android.Views.ViewGroup GetPage (int index);

		Android.Views.ViewGroup RemovePage (int index);

		List<Android.Views.ViewGroup> GetPagesAround (int index);
	}

	internal enum Direction
	{
		Backward = -1,
		Forward = 1
	}

	internal delegate void SimpleCallback ();
}

namespace A
{
	internal sealed class MapLocationBinding : NNR
	{
		private readonly MQR longitude;

		private readonly MQR description;

		public MapLocationBinding (Pelvedor.Scripting.ControlProxy control, MQR latitude, MQR longitude, MQR description) : base (control, latitude)
		{
			this.longitude = longitude;
			this.description = description;
		}

		public override void Y (object dataContext)
		{
		}

		public override void C (object dataContext)
		{
			HL map = R.View as HL;
			if (map != null) {
				double? latitudeValue = LRR.jun (gam.C (dataContext));
				double? longitudeValue = LRR.jun (longitude.C (dataContext));
				if (latitudeValue.HasValue && longitudeValue.HasValue) {
					map.GS (latitudeValue.Value, longitudeValue.Value, EPR.C (LRR.juh (description.C (dataContext)), string.Empty), string.Empty, true);
				}
			}
		}
	}

	internal sealed class ActionBinding : NNR
	{
		private readonly Action<Pelvedor.Scripting.ControlProxy, object, bool> action;

		public ActionBinding (Pelvedor.Scripting.ControlProxy control, MQR value, Action<Pelvedor.Scripting.ControlProxy, object, bool> action) : base (control, value)
		{
			YXR.C (action);
			this.action = action;
		}

		public override void C (object dataContext)
		{
			action (R, gam.C (dataContext), false);
		}

		public override void Y (object dataContext)
		{
			action (R, gam.C (dataContext), true);
		}
	}
}
