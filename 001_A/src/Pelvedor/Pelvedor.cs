/*
 * Gathers the shared vocabulary of the app runtime in one namespace: enums for devices,
 * environments, actions, audio, caching, commands and layout; delegate signatures for data source,
 * cache and conversion callbacks; string constants, including HTML and CSS format templates; and
 * interfaces for services, data sources, audio, ads, analytics and controls. Nothing here holds
 * state or runs logic, and each type is a contract that other classes implement or consume. Most
 * service calls return ADO.NET DataSet values. Several interfaces reach Android types through
 * fully qualified global names. Enum members take their numbers from declaration order unless
 * assigned, so inserting or reordering members shifts the values of those after them.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Members number from 0 in declaration order and None comes last at 7, so a zero or default
	/// value reads as iPad rather than None.
	/// </summary>
	internal enum AMDeviceSimulation
	{
		iPad,
		iPhone6Plus,
		iPhone6,
		iPhone5,
		iPhone4,
		Phone,
		Tablet10Inch,
		None
	}

	/// <summary>
	/// Development is 0, so a field of this type that is never set reads as Development.
	/// </summary>
	internal enum AMEnvironment
	{
		Development,
		Test,
		Accept,
		Production,
		Local,
		// The runtime as the server runs it (to render apps); this app is never in it.
		Server
	}

    /// <summary>
    /// None is 0, so a default ActionIcon equals None.
    /// </summary>
    public enum ActionIcon
    {
        None,
        Info,
        Filter,
        More,
        FavoriteActive,
        FavoriteInactive,
        Settings,
		Location,
		ToggleMenu,
		Check,
        Compose
    }

	internal enum ActionPosition
	{
		Auto,
		Action,
		Menu
	}

    /// <summary>
    /// AlwaysInBar, not Normal, is 0, so a default ActionPriority reads as AlwaysInBar.
    /// </summary>
    public enum ActionPriority
    {
        AlwaysInBar,
        Normal,
        AlwaysInMenu
    }

	internal enum ActionScope
	{
		Screen,
		Widget,
		Navigation,
		App,
		Designer,
		Static,
		Custom
	}

    /// <summary>
    /// Loading is 0, so an unset AudioState reads as Loading, not Stopped.
    /// </summary>
    public enum AudioState
    {
        Loading,
        Playing,
        Paused,
        Stopped,
        Released
    }

    /// <summary>
    /// Only some members are numbered, and each unnumbered one takes the previous value plus one:
    /// Bottom is 6, and StretchEdge, SlideHorizontal and Gyro are 16, 17 and 18. No member is 0, so
    /// default(BackgroundBehavior) matches none of them.
    /// </summary>
    internal enum BackgroundBehavior
    {
        ScaleToFill = 1,
        ScaleAspectFill = 3,
        Top = 5,
        Bottom,
        Tile = 13,
        StretchCenter = 15,
        StretchEdge,
        SlideHorizontal,
        Gyro
    }

	internal enum BarButtonPosition
	{
		Left,
		Right
	}

	internal enum ButtonClickType
	{
		Normal,
		AddToCart
	}

	internal enum CMSListState
	{
		Unkown,
		Loading,
		Invalid,
		Error,
		Done
	}

    public enum CacheMode
    {
        None,
        Persistent,
        Lru,
        Background
    }

	/// <summary>
	/// Unknown is 0, so a new or unset command state reads as Unknown.
	/// </summary>
	internal enum CommandState
	{
		Unknown,
		Unavailable,
		Pending,
		RaisedException,
		Finished
	}

	internal enum DWGuiZoomMode
	{
		/// <summary>
		/// What an unset setting reads as; the modes themselves are numbered from 1, so None is 2.
		/// </summary>
		Default = 0,
		MultiColumn = 1,
		None,
		Scale,
		MasterDetail,
		Popup,
		/// <summary>
		/// Counting on from MultiColumn at 1, Scale is 3, MasterDetail 4, Popup 5 and
		/// ScaleWithMinWidth 6.
		/// </summary>
		ScaleWithMinWidth
	}

	internal enum DWTableViewCellStyle
	{
		Single,
		SingleWithImage,
		Double,
		DoubleWithImage
	}

	/// <summary>
	/// These data source handlers receive the error as object rather than Exception, so a handler
	/// must test its type before it reads any exception members.
	/// </summary>
	internal delegate void DataSourceCacheErrorHandler(object exceptionObject);

	internal delegate void DataSourceParserFailedHandler(object exception);

	internal delegate void DataSourceUpdateCompletedEventHandler();

	internal delegate void DataSourceUpdateFailedEventHandler(object ex);

	internal delegate void DidUpdateEventHandler(ITwitterDataSource sender);

	/// <summary>
	/// Passes the failing request along with the sender, so a handler can read that request's Url
	/// and OutputPath.
	/// </summary>
	internal delegate void DidUpdateFailedEventHandler(ITwitterDataSource sender, object exceptionObject, IDataRequest request);

	/// <summary>
	/// compressed is an out parameter, so C# requires every implementation to assign it before
	/// returning, alongside the TData it converts from the input bytes.
	/// </summary>
	internal delegate TData DynamicConvertorDelegate<TKey, TData>(byte[] input, ICacheRequest<TKey> request, out byte[] compressed);

	/// <summary>
	/// Builds the data from a file path instead of a byte array, and takes the same request type as
	/// the other Dynamic delegates.
	/// </summary>
	internal delegate TData DynamicFromFileDelegate<TKey, TData>(string filepath, ICacheRequest<TKey> request);

	internal delegate TData DynamicObjectConverterDelegate<TData>(object input);

	internal delegate TData DynamicPreProcessorDelegate<TKey, TData>(byte[] input, ICacheRequest<TKey> request);

	/// <summary>
	/// Receives a fallback TData together with the request and returns the TData to use.
	/// </summary>
	internal delegate TData DynamicProcessFromFallbackDelegate<TKey, TData>(TData fallback, ICacheRequest<TKey> request);

	/// <summary>
	/// Groups string constants by purpose in nested static classes, so callers write names such as
	/// E.Templates.HtmlTemplate.
	/// </summary>
	internal static class E
	{
		internal static class Arguments
		{
			internal const string Album = "album";
		}

		internal static class CustomProperties
		{
			internal const string SimpleBackgroundStyling = "SimpleBackgroundStyling";
		}

		internal static class Extras
		{
			internal const string ImageUrl = "image_url";
		}

		/// <summary>
		/// Each template is a composite format string for string.Format. Numbered braces are slots,
		/// and doubled braces produce single literal braces, so every CSS rule must keep {{ and }}
		/// or formatting throws a FormatException.
		/// </summary>
		internal static class Templates
		{
			/// <summary>
			/// Slot 0 goes into the head after the viewport meta tag, and slot 1 into the body div
			/// with id divid.
			/// </summary>
			internal const string HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Has the same layout as HtmlTemplate but without the viewport tag, and adds a style
			/// block that breaks long words and caps images at 98% of the width.
			/// </summary>
			internal const string HtmlTemplateInformatieView = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Identical to HtmlTemplateInformatieView except that images are capped at a fixed
			/// 298px instead of a percentage.
			/// </summary>
			internal const string HtmlTemplateCmsDetailView = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Slot 0 is the text colour for body, p and div; slot 1 is the link colour; slot 2
			/// adds declarations to body, p, div and a; slot 3 to b and strong; and slot 4 to h1.
			/// string.Format therefore needs five arguments, and passing four throws a
			/// FormatException.
			/// </summary>
			internal const string CssTemplate = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";

			/// <summary>
			/// A full page with inline body styling: slot 0 is the text colour, slot 1 the link
			/// colour, slot 2 the content placed in the div, and slot 3 a value inside the img
			/// border rule.
			/// </summary>
			internal const string MenuHeaderHtml = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}
	}

    /// <summary>
    /// Its four members share names and numbers 0 to 3 with the first four of AMEnvironment, so a
    /// cast between the two keeps the name for those values only; Local and Server have no
    /// counterpart here.
    /// </summary>
    public enum EnvironmentNames
    {
        Development,
        Test,
        Accept,
        Production
    }

    internal enum ErrorCode
    {
        MailInvalidSetup,
        MailSendFailed,
        UnhandledException
    }

    /// <summary>
    /// Returned by ICommandMethodLibrary.LevelOfExposure. The members are 0, 1 and 2 with no Flags
    /// attribute, so Public | NonPublic gives 1, not PublicAndNonPublic.
    /// </summary>
    public enum ExposureLevel
    {
        Public,
        NonPublic,
        PublicAndNonPublic
    }

	/// <summary>
	/// Turns a TData result back into bytes, the opposite direction from the byte-to-TData Dynamic
	/// delegates.
	/// </summary>
	internal delegate byte[] ExternalResultToByteArray<TData>(TData input);

	public enum FlickrSearchOption
	{
		Album,
		SearchPhrase,
		Url,
		User
	}

	internal enum FontStyle
	{
		Regular,
		Bold,
		Italic
	}

	internal delegate void GetDataErrorHandler(object exceptionObject);

	internal interface IAMFilter
	{
		/// <summary>
		/// Function has the shape that LINQ's Where expects, so it can be passed straight to Where
		/// on a sequence of CMSListContent.
		/// </summary>
		Func<CMSListContent, bool> Function
		{
			get;
		}

		bool IsEmpty
		{
			get;
		}

		CMSList ListDefinition
		{
			get;
		}
	}

	/// <summary>
	/// Inherits UpdateFromApplicationItem from IAMUpdateable, so an implementer also accepts an
	/// ApplicationItem, the same type that MakeSiblingApplicationItem returns.
	/// </summary>
	internal interface IAMNextPrevious : IAMUpdateable
	{
		/// <summary>
		/// Uses the non-generic IList, so items come back as object and callers must cast them.
		/// </summary>
		System.Collections.IList CurrentCollection
		{
			get;
		}

		object CurrentItem
		{
			get;
		}
		ApplicationItem MakeSiblingApplicationItem(object newCurrentItem);
	}

	/// <summary>
	/// CurrentView is the only settable member; Count and Index can only be read.
	/// </summary>
	internal interface IAMSiblingNavigation<T>
	{
		int Count
		{
			get;
		}

		T CurrentView
		{
			get;
			set;
		}

		int Index
		{
			get;
		}

		T GetNextView(T current);
		T GetPreviousView(T current);
		void InitialLoad();
	}

	internal interface IAMUpdateable
	{
		void UpdateFromApplicationItem(ApplicationItem newItem);
	}

    /// <summary>
    /// The Obsolete attribute raises a warning with its message at each use; it is not marked as an
    /// error, so code that uses it still builds.
    /// </summary>
    [System.Obsolete("Android ActionBar")]
	internal interface IActionBarActivity
	{
		Controls.ActionBar.AMActionBar AMActionBar
		{
			get;
		}
	}

	/// <summary>
	/// Declares eight pairs of events, a present-tense and a past-tense name for each stage from
	/// Create through Destroy. All are plain EventHandler, so no stage passes data beyond sender
	/// and EventArgs.
	/// </summary>
	internal interface IActivityEvents
	{
        event EventHandler OnActivityCreate;
        event EventHandler OnActivityCreated;
        event EventHandler OnActivityPostCreate;
        event EventHandler OnActivityPostCreated;
        event EventHandler OnActivityStart;
        event EventHandler OnActivityStarted;
        event EventHandler OnActivityResume;
        event EventHandler OnActivityResumed;
        event EventHandler OnActivityPostResume;
        event EventHandler OnActivityPostResumed;
        event EventHandler OnActivityPause;
        event EventHandler OnActivityPaused;
        event EventHandler OnActivityStop;
        event EventHandler OnActivityStoped;
        event EventHandler OnActivityDestroy;
        event EventHandler OnActivityDestroyed;
	}

	/// <summary>
	/// Android types are written with global:: so they resolve from the root namespace, not against
	/// any Android name nested under Pelvedor. Both build methods return void and take an inject
	/// callback of View and Activity, so a built view can reach the caller through that callback.
	/// </summary>
	internal interface IAdProvider : IAdProviderBase
	{
		void BuildBanner(Action<global::Android.Views.View, global::Android.App.Activity> inject, global::Android.App.Activity host);
        void BuildAdCell(Action<global::Android.Views.View, global::Android.App.Activity> inject, global::Android.App.Activity host, object cell);
	}

	internal interface IAdProviderBase
	{
		string Name
		{
			get;
		}

        /// <summary>
        /// AdFailed carries a string rather than an exception, and AdReceived carries nothing.
        /// </summary>
        event Action<string> AdFailed;
        event Action AdReceived;

        void Initialize(PropertyBag settings);
		void Shutdown();
        void BuildInterstitial();
	}

	internal interface IAdService
	{
		int InitialOffset
		{
			get;
		}

		bool IsActive
		{
			get;
		}

		string Provider
		{
			get;
		}

		int Rotation
		{
			get;
		}

		string Slot
		{
			get;
		}

		object BuildDummyAd(string text);
	}

	internal interface IAnalytics
	{
		void EnterWidget(string name);
		void LeaveWidget();
		void Setup(PropertyBag settings);
		void Shutdown();
		void StartSession();
		void StopSession();
	}

	internal interface IApplicationItemProvider
	{
		ApplicationItem GetApplicationItem(int position);
	}

	internal interface IApplyDesignerTheme
	{
		void ApplyDesignerTheme();
	}

	internal interface IApplyTheme
	{
		void ApplyTheme();
	}


	/// <summary>
	/// Every query returns a DataSet, so results arrive as tables; Start, which takes a URL, is the
	/// only void method.
	/// </summary>
	internal interface IPelvedorService
	{
		event ProgressCallback Progress;
		event TransferProgressDelegate Transfer;

		DataSet GetApplicationContentUpdates(string drawingNumber, ulong modified);
		DataSet GetApplications(Guid userId, ulong modified, bool getAllApps);
		DataSet GetApplicationStructureUpdates(string drawingNumber, ulong modified);
		DataSet GetDesignerInfo(ulong modified);
		DataSet GetModifieds(string drawingNumber);
		/// <summary>
		/// The two overloads identify the user either by login token and id or by user Guid, and
		/// both also need a device code.
		/// </summary>
		DataSet Login(string loginToken, string loginId, string deviceCode);
		DataSet Login(Guid userId, string deviceCode);
		DataSet RequestApplicationUserAccountDeletion(Guid applicationUserAccountId);
		void Start(string url);
	}

	/// <summary>
	/// Most calls return a DataSet. SaveAnalytics returns a bool, and NotificationRegisterGeo,
	/// NotificationUpdateGeo, SaveLikes, SaveLogs and Start return nothing.
	/// </summary>
	internal interface IPelvedorUsageService
	{
		event ProgressCallback Progress;
		event TransferProgressDelegate Transfer;

		DataSet ChangePassword(Guid applicationId, string emailAddress, string oldPassword, string newPassword);
		/// <summary>
		/// validFrom and validUntill are nullable, so a missing date is passed as null; the
		/// campaign and usage types are plain ints.
		/// </summary>
		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);
		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);
		DataSet FinishRegisterUser(string verificationCode, Guid authorizationToken);
		DataSet GetAccountHistory(Guid customerApplicationUserId);
		DataSet GetCampaigns(Guid applicationItemId, ulong modified);
		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);
		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);
		DataSet GetRegisteredUsers(Guid applicationId);
		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);
		DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);
		DataSet Login(Guid applicationId, string userEmailAddress, string password);
		DataSet LogOff(Guid applicationId);
		DataSet NotificationGetCategories();
		DataSet NotificationGetMessages(ulong ticket);
		DataSet NotificationGetSubscriptions();
		/// <summary>
		/// Takes decimal coordinates, while NotificationUpdateGeo takes double, so a caller moving
		/// between the two must convert.
		/// </summary>
		void NotificationRegisterGeo(decimal latitude, decimal longitude);
		DataSet NotificationReadMessages(DataTable messages);
		DataSet NotificationRegister();
		DataSet NotificationSubscribeCategory(Guid categoryId);
		DataSet NotificationUnregister();
		DataSet NotificationUnsubscribeCategory(Guid categoryId);
		void NotificationUpdateGeo(double latitude, double longitude);
		bool SaveAnalytics(Guid applicationId, DataSet changes);
		void SaveLikes(Guid applicationId, DataSet changes);
		void SaveLogs(Guid applicationId, DataSet changes);
		DataSet SaveItemData(Guid widgetId, Guid applicationItemId, Guid surveyId, DataTable input);
		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
		/// <summary>
		/// This overload has no target user; the next one adds targetApplicationUserId, and
		/// sendDate is nullable in both.
		/// </summary>
		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);
		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);
		void Start(string url);
		DataSet RegisterDevice();
		/// <summary>
		/// The short overload leaves out password and phone number; the longer one takes both.
		/// </summary>
		DataSet RegisterUser(Guid applicationId, string userEmailAddress, string userFullName);
		DataSet RegisterUser(Guid applicationId, string userEmailAddress, string password, string userFullName, string phoneNumber);
		DataSet RegisterApplicationUserForExternalId(Guid applicationId, string externalId, int externalServiceId);
		DataSet RequestExportOfApplicationUsersByEmail(Guid applicationId);
		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);
		DataSet ResetPassword(Guid applicationId, string emailAddress);
		DataSet UpgradeUsingUpgradeCode(Guid applicationId, string upgradeCode, string emailAddress, string fullName);
		DataSet UpdateAccount(Guid customerApplicationUserId, int value);
		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);
		DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string phonenumber);
		DataSet VerifyAccount(Guid applicationId, string verificationCode, Guid verificationAuthorizationCode);
	}

	internal interface IAudioSource
	{
        DWAlbum ActiveAlbum {get;}
        DWTrack ActiveTrack {get;}
        
		AudioState State {get;}
        int Duration { get; }
        int CurrentPosition { get; }
        /// <summary>
        /// Volume has a setter on every source; SupportsVolume is a separate flag that callers can
        /// check before using it.
        /// </summary>
        float Volume { get; set; }
        bool SupportsVolume { get; }

        event Action<DWTrack> TrackChanged;
        event Action<DWAlbum> AlbumChanged;
        event EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;
        event EventHandler<AudioStateChangedEventArgs> StateChanged;
        event EventHandler Error;

        void Initialize();
        void Play();
        void Play(DWTrack track);
        /// <summary>
        /// A caller that omits track passes 0.
        /// </summary>
        void Play(DWAlbum album, int track = 0);
        void PlayOrPause();
        void Pause();
        void Next();
        void Previous();
        void Stop();
        void Seek(int position);
        void Release();
	}

    internal partial interface ICacheRequest<TKey>
    {
        String History { get; set; }
        void Mark(String action);
        TKey ID { get; set; }
        Object Result { get;set; }
        String URL { get; set; }
        String OutputPath { get; set; }
        String FallBackOutputPath { get; set; }

        Boolean SaveEncrypted { get; set; }
        String EncryptionToken { get; set; }

        /// <summary>
        /// Both events use CacheRequestCompletedEventArgs&lt;TKey&gt;, so failure handlers get the
        /// same argument type as completion handlers.
        /// </summary>
        event EventHandler<CacheRequestCompletedEventArgs<TKey>> RequestCompleted;
        event EventHandler<CacheRequestCompletedEventArgs<TKey>> RequestFailed;

        /// <summary>
        /// GetArgumentBool requires an explicit default, whereas GetArgument&lt;T&gt; can omit it.
        /// </summary>
        Boolean GetArgumentBool(String key,Boolean defaultValue);
        /// <summary>
        /// An omitted defaultValue is default(T): null for reference types and 0 for numeric types.
        /// </summary>
        T GetArgument<T>(String key, T defaultValue = default(T));


        /// <summary>
        /// Holds another request with the same key type.
        /// </summary>
        ICacheRequest<TKey> ContinueWith { get; set; }

        void FireCompleted();
        void FireFailed(Exception ex);

        Dictionary<String, Object> Arguments { get; set; }
        System.Net.WebHeaderCollection WebHeaderCollection { get; set; }
    }

	internal interface ICanLoadMoreData
	{
		/// <summary>
		/// A plain EventHandler carries no new value, so handlers re-read HasMoreData.
		/// </summary>
		event EventHandler HasMoreDataChanged;

		bool HasMoreData
		{
			get;
		}

		void LoadMoreData();
	}

    internal interface ICanUnwireEvents
    {
        void DoUnwireEvents();
    }

    public interface ICanvasTransformer
    {
        void TransformCanvas (global::Android.Graphics.Canvas canvas, float percentOpen);
    }

	internal interface ICommandHandler
	{
		Type CommandMethodAttributeType
		{
			get;
		}

		string Name
		{
			get;
		}

		bool HandleCommand(string command);
		void HandleError(string command, Exception error);
		void RegisterAssembly(System.Reflection.Assembly assembly);
		void RegisterCommandLibrary(Type commandLibraryType);
	}

	public interface ICommandMethodLibrary
	{
		ExposureLevel LevelOfExposure
		{
			get;
		}

		string Name
		{
			get;
		}

		void Initialize();
	}

	/// <summary>
	/// All five properties are read-write, including Type, which holds a System.Type.
	/// </summary>
	public interface IControlDataBinding
	{
		string Binding
		{
			get;
			set;
		}

		string Control
		{
			get;
			set;
		}

		bool IsRequired
		{
			get;
			set;
		}

		string Text
		{
			get;
			set;
		}

		Type Type
		{
			get;
			set;
		}
	}

	internal interface ICustomJSBrowser
	{
		/// <summary>
		/// The optional arguments default to waitForReply false and timeOutMilliseconds 1000, which
		/// is one second; the async variant takes only the script.
		/// </summary>
		string ExecuteScript(string script, bool waitForReply = false, int timeOutMilliseconds = 1000);
        System.Threading.Tasks.Task<string> ExecuteScriptAsync(string script);
        /// <summary>
        /// If mimetype is omitted, null is passed.
        /// </summary>
        void LoadPage(string content, string mimetype = null);
        void ShowAlert(string message);
	}

	internal interface IDataRequest
	{
		/// <summary>
		/// OutputPath can only be read, while Url can also be set.
		/// </summary>
		string OutputPath
		{
			get;
		}

		string Url
		{
			get;
			set;
		}
	}

	internal interface IDataSource
	{
		bool CanRefresh
		{
			get;
		}

		DateTime DataAge
		{
			get;
		}

		event Action DidStartParsing;

		event Action DidStartUpdating;

		/// <summary>
		/// UpdateCompleted takes no arguments and UpdateFailed takes an object, unlike the plain
		/// Action events above.
		/// </summary>
		event DataSourceUpdateCompletedEventHandler UpdateCompleted;

		event DataSourceUpdateFailedEventHandler UpdateFailed;
		object DataObject
		{
			get;
			set;
		}
		NetworkRequest Request
		{
			get;
			set;
		}

		/// <summary>
		/// The list comes back through an out parameter, which C# requires the method to assign on
		/// every return, next to the bool result.
		/// </summary>
		bool TryParseDataAsList<T>(out IList<T> list);
		/// <summary>
		/// Calling Update() without an argument passes forceRefresh as false.
		/// </summary>
		void Update(bool forceRefresh = false);
	}

	internal interface IMitaDexControl
	{
		IControlDataBinding Binding
		{
			get;
			set;
		}

		object Value
		{
			get;
			set;
		}

		/// <summary>
		/// Validate returns only a bool, whereas ValidateWithMessage returns a string; the three
		/// responder events carry no payload.
		/// </summary>
		bool BecomeDWResponder();
		bool ResignDWResponder();
		bool Validate();
		string ValidateWithMessage();

		event Action DidBecomeDWResponder;

		event Action DidResignDWResponder;

		event Action WillBecomeDWResponder;
	}

	internal interface IExternalEventService
	{
		void Register(ApplicationInfo app);
		void Unregister();
	}
}
