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


	internal delegate void DownloadProgressHandler (SXY e);




	internal interface IResultReceiver
	{
		void Receive (LLR result);
	}









	internal interface IApplicationUpdater
	{
		bool CanUpdate (System.Data.DataSet data, Pelvedor.ApplicationInfo application);

		bool ApplyUpdate (System.Data.DataSet data, Pelvedor.ApplicationInfo application);

		void Update (Pelvedor.ApplicationInfo application, Action completed);

		void GetUpdateInfo (Pelvedor.ApplicationInfo application, out IZY info);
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


	internal interface IContextBinder
	{
		void Bind (MOY context, LLR result);
	}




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





	internal enum DownloadState
	{
		Pending = 0,
		Running = 1,
		Finished = 2
	}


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
			MapView map = R.View as MapView;
			if (map != null) {
				double? latitudeValue = LRR.jun (gam.C (dataContext));
				double? longitudeValue = LRR.jun (longitude.C (dataContext));
				if (latitudeValue.HasValue && longitudeValue.HasValue) {
					map.AddMarker (latitudeValue.Value, longitudeValue.Value, EPR.C (LRR.juh (description.C (dataContext)), string.Empty), string.Empty, true);
				}
			}
		}
	}

}
