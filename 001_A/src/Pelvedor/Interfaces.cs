/*
 * Shared contracts for fragments, input controls, media, photos, feeds, social sharing, search,
 * data refresh, settings and view holders. Many of them pair methods that start work with events
 * that report the outcome. IPhotoSource and ITwitterDataSource expose Update together with
 * completion and failure events, and ISupportsDataTask receives three task notifications.
 * ISocialProvider pairs each Share, Like and Comment call with a Supports flag and a Can check.
 * Several interfaces take Android Views as arguments, which ties their implementations to that
 * platform.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Lifecycle notifications named after Android fragment callbacks, mostly in before-and-after
    /// pairs such as Create and Created. ViewCreated, ViewStateRestored, ActivityCreated and
    /// VisibilityChanged have no partner. All of them use plain EventHandler, so no data travels
    /// with them.
    /// </summary>
    internal interface IFragmentEvents
    {
        event EventHandler OnFragmentCreate;
        event EventHandler OnFragmentCreated;
        event EventHandler OnFragmentStart;
        event EventHandler OnFragmentStarted;
        event EventHandler OnFragmentResume;
        event EventHandler OnFragmentResumed;
        event EventHandler OnFragmentPause;
        event EventHandler OnFragmentPaused;
        event EventHandler OnFragmentStop;
        event EventHandler OnFragmentStoped;
        event EventHandler OnFragmentDestroy;
        event EventHandler OnFragmentDestroyed;
        event EventHandler OnFragmentViewCreated;
        event EventHandler OnFragmentViewStateRestored;
        event EventHandler OnFragmentDestroyView;
        event EventHandler OnFragmentDestroyedView;
        event EventHandler OnFragmentAttach;
        event EventHandler OnFragmentAttached;
        event EventHandler OnFragmentDetach;
        event EventHandler OnFragmentDetached;
        event EventHandler OnFragmentActivityCreated;
        event EventHandler OnFragmentVisibilityChanged;
    }

    /// <summary>
    /// A bindable form input. ParameterBinding links it to a web-service input parameter, and
    /// IsRequired and DataType describe it. The out overload of Validate also yields an error
    /// message string.
    /// </summary>
    internal interface IInputControl
    {
        bool IsRequired { get; set; }

        string DataType { get; set; }

        Pelvedor.DataModel.WSInputParameter ParameterBinding { get; set; }

        void Bind();

        bool Validate();

        bool Validate(out string errorMessage);

        void Reset();

        object GetValue();
    }

    internal interface IJavaScriptModule
    {
        string ModulePath { get; }
    }

    /// <summary>
    /// A layout-template control that holds an untyped Value and a data binding; OnDispose is a
    /// plain Action.
    /// </summary>
    internal interface ILayoutTemplateControl
    {
        IControlDataBinding Binding { get; set; }

        object Value { get; set; }

        event Action OnDispose;
    }

    /// <summary>
    /// Holds a Drawable array and tracks views through paired Register and Release calls.
    /// </summary>
    internal interface IMultiDrawable
    {
        global::Android.Graphics.Drawables.Drawable[] Drawables { get; }

        void Register(global::Android.Views.View view);

        void Release(global::Android.Views.View view);
    }

    /// <summary>
    /// ShowTrackTitle and Description are write-only, while IsDisplayed can only be read. Show,
    /// Hide and Remove are separate calls.
    /// </summary>
    internal interface IMusicPlayer
    {
        bool ShowTrackTitle { set; }

        string Description { set; }

        bool IsDisplayed { get; }

        void Show();

        void Hide();

        void Remove();
    }

    internal interface INavigationActivity
    {
        void FinishScreen();
    }

    internal interface INetworkRequest
    {
        NetworkRequest Request { get; set; }
    }

    /// <summary>
    /// Each of the four listener interfaces declares one parameterless callback, split into open,
    /// opened, close and closed.
    /// </summary>
    public interface IOnCloseListener
    {
        void OnClose();
    }

    public interface IOnClosedListener
    {
        void OnClosed();
    }

    public interface IOnOpenListener
    {
        void OnOpen();
    }

    public interface IOnOpenedListener
    {
        void OnOpened();
    }

    /// <summary>
    /// Page scroll callbacks that receive the position, a float offset and an int pixel offset, and
    /// a separate callback for page selection.
    /// </summary>
    public interface IOnPageChangeListener
    {
        void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

        void OnPageSelected(int position);
    }

    internal interface IPaging
    {
        bool PagingEnabled { get; set; }
    }

    /// <summary>
    /// Preserve with AllMembers asks the Xamarin linker to keep every member, including members
    /// reached only through reflection.
    /// </summary>
    [Foundation.Preserve(AllMembers = true)]
    internal interface IPhoto
    {
        string ImageUrl { get; set; }

        string ThumbUrl { get; set; }

        string Caption { get; set; }

        string InternalGuid { get; set; }
    }

    /// <summary>
    /// Constraining TPhoto to IPhoto lets a source return its own photo type. Update is paired with
    /// UpdateCompleted, which takes no arguments, and with UpdateFailed.
    /// </summary>
    [Foundation.Preserve(AllMembers = true)]
    internal interface IPhotoSource<TPhoto> where TPhoto : IPhoto
    {
        List<TPhoto> Photos { get; }

        void Update();

        event PhotoSourceUpdatedEventHandler UpdateCompleted;

        event DataSourceUpdateFailedEventHandler UpdateFailed;
    }

    /// <summary>
    /// Playlist data with settable fields. Parse takes an XElement and returns an IPlayList instead
    /// of void.
    /// </summary>
    internal interface IPlayList
    {
        string Description { get; set; }

        int NumberOfVideos { get; set; }

        string PlayListUrl { get; set; }

        DateTime PublicationDate { get; set; }

        string Title { get; set; }

        string ThumbnailUrl { get; set; }

        IPlayList Parse(XElement element);
    }

    /// <summary>
    /// A read-only feed item. PublishDateTime is nullable, and ToCmsItem converts the item given a
    /// base URL string.
    /// </summary>
    internal interface IRSSItem
    {
        Guid Id { get; }

        string Name { get; }

        string Image { get; }

        string Description { get; }

        DateTime? PublishDateTime { get; }

        string Url { get; }

        string AudioUrl { get; }

        CMSListContent ToCmsItem(string baseUrl);
    }

    internal interface IReplaceableApplicationItem
    {
        event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> OnReplaceApplicationItem;
    }

    /// <summary>
    /// Release and Restore each take the View they act on; IsRestorable is read-only.
    /// </summary>
    public interface IRestorable
    {
        bool IsRestorable { get; }

        void Release(global::Android.Views.View view);

        void Restore(global::Android.Views.View view);
    }

    internal interface IScrollObservable
    {
        event Action OnDidScroll;
    }

    /// <summary>
    /// A capability flag and a Can check sit beside each kind of action. Share has five overloads
    /// that take the URL as a string or a Uri, with or without an image id. Like and Comment each
    /// accept a CMSList, a CMSListContent or an ApplicationItem and report back through an
    /// EventHandler&lt;CompletedEventArgs&gt;.
    /// </summary>
    internal interface ISocialProvider
    {
        string ProviderName { get; }

        bool SupportsSharing { get; }

        bool SupportsLike { get; }

        bool SupportsComments { get; }

        void Share(string text);

        void Share(string text, string url);

        void Share(string text, Uri url);

        void Share(string text, string url, string imageId);

        void Share(string text, Uri url, string imageId);

        bool CanShare();

        void Like(CMSList cmsList, EventHandler<CompletedEventArgs> onCompleted);

        void Like(CMSListContent contentItem, EventHandler<CompletedEventArgs> onCompleted);

        void Like(ApplicationItem applicationItem, EventHandler<CompletedEventArgs> onCompleted);

        bool CanLike();

        void Comment(CMSList cmsList, string comment, EventHandler<CompletedEventArgs> onCompleted);

        void Comment(CMSListContent contentItem, string comment, EventHandler<CompletedEventArgs> onCompleted);

        void Comment(ApplicationItem applicationItem, string comment, EventHandler<CompletedEventArgs> onCompleted);

        bool CanComment();
    }

    /// <summary>
    /// CanBeMaster is read-only, while IsMaster can be set.
    /// </summary>
    internal interface ISplitMaster
    {
        bool CanBeMaster { get; }

        bool IsMaster { get; set; }
    }


    /// <summary>
    /// HandleSearch has the signature of an EventHandler&lt;TextChangedEventArgs&gt;, so it can be
    /// attached directly to EditText.TextChanged.
    /// </summary>
    internal interface ISupportSearch
    {
        global::Android.Widget.LinearLayout SearchBar { get; }

        global::Android.Widget.EditText EditTextBox { get; }

        global::Android.Widget.Button ButtonCancel { get; }

        void HandleSearch(object sender, global::Android.Text.TextChangedEventArgs e);

        void WireSearchButton();
    }

    internal interface ISupportsApplicationItem
    {
        ApplicationItem ApplicationItem { get; set; }
    }

    /// <summary>
    /// Exposes a settable cache request keyed by TKey.
    /// </summary>
    internal interface ISupportsCacheRequest<TKey>
    {
        ICacheRequest<TKey> CacheRequest { get; set; }
    }

    /// <summary>
    /// Three parameterless notifications for a data task: initialized, started and completed.
    /// </summary>
    internal interface ISupportsDataTask
    {
        void DataTaskInitialized();

        void DataTaskStarted();

        void DataTaskCompleted();
    }

    /// <summary>
    /// Receives a target ApplicationItem along with a PropertyBag of changes.
    /// </summary>
    internal interface ISupportsLiveUpdate
    {
        void PerformUpdate(ApplicationItem target, PropertyBag changes);
    }

    internal interface ISupportsRefresh
    {
        void RefreshData();

        void RebindData();
    }

    internal interface ISupportsServiceProvider
    {
        ServiceProvider ServiceProvider { get; set; }
    }

    /// <summary>
    /// Settings are string name/value pairs, and the two-argument LoadSetting takes a fallback
    /// value. ScreenResolution returns width and height through out parameters, and Startup is a
    /// separate call.
    /// </summary>
    internal interface ISystemInfoProvider
    {
        void Startup();

        void SaveSetting(string name, string value);

        string LoadSetting(string name);

        string LoadSetting(string name, string defaultValue);

        string DeviceID { get; }

        string CacheFolder { get; }

        string DataFolder { get; }

        void ScreenResolution(out int width, out int height);
    }

    /// <summary>
    /// Maps an int position to a title string.
    /// </summary>
    public interface ITitleProvider
    {
        string GetTitle(int position);
    }

    [MonoTouch.Foundation.Preserve(AllMembers = true)]
    internal interface ITweet
    {
        long ID { get; }

        string UserIcon { get; }

        string UserRealNameLabel { get; }

        string UserNameLabel { get; }

        string TwitterBericht { get; }

        string RefurnishedTwitterBericht { get; set; }

        string Text { get; }

        DateTime Datum { get; }

        bool Favorited { get; set; }

        bool CanFavorite { get; }

        TwitterEntity Entitie { get; }

        TwitterExtendedEntity ExtendedEntities { get; }

        bool IsRetweet { get; }

        string RetweeterUserName { get; }

        string PermaLink { get; }
    }

    /// <summary>
    /// Update takes an optional forceUpdate that is false when omitted. Completion and failure are
    /// reported as separate events, and Tweets is a method that returns a List of ITweet.
    /// </summary>
    internal interface ITwitterDataSource
    {
        void Update(bool forceUpdate = false);

        event DidUpdateEventHandler OnUpdateCompleted;

        event DidUpdateFailedEventHandler OnUpdateFailed;

        void RefreshData();

        List<ITweet> Tweets();
    }

    /// <summary>
    /// Receives the TKey of the entry whose URL data changed.
    /// </summary>
    internal interface IUrlDataUpdated<TKey>
    {
        void UrlDataUpdated(TKey id);
    }

    /// <summary>
    /// A control for one question. The question, its type and its answer options are set in,
    /// GetAnswers reads answers back, and Next is a parameterless step.
    /// </summary>
    internal interface IVTQuestionTypeControl
    {
        VTQuestionType QuestionType { get; set; }

        VTQuestion Question { get; set; }

        List<VTAnswerOption> AnswerOptions { get; set; }

        IEnumerable<VTAnswer> GetAnswers();

        void Next();
    }

    /// <summary>
    /// Read-only video metadata. Duration is nullable, UploadDate is a string, and FormattedViews
    /// is a method rather than a property.
    /// </summary>
    internal interface IVideo
    {
        string Title { get; }

        string PlayerUrl { get; }

        string UploadDate { get; }

        string PreviewImageUrl { get; }

        string LargeImgUri { get; }

        string Description { get; }

        TimeSpan? Duration { get; }

        int Views { get; }

        int Likes { get; }

        int DisLikes { get; }

        string FormattedViews();
    }

    /// <summary>
    /// Base view holder with an untyped Tag and a BaseView; theming comes from IApplyTheme.
    /// </summary>
    internal interface IViewHolder : IApplyTheme
    {
        object Tag { get; set; }

        BaseView View { get; set; }
    }

    /// <summary>
    /// Adds a typed DataObject, a Style, setters for title, subtitle and image URL, and Cleanup.
    /// </summary>
    internal interface IViewHolder<TObject> : IViewHolder, IApplyTheme
    {
        TObject DataObject { get; set; }

        Style Style { get; set; }

        void SetTitle(string value);

        void SetSubTitle(string value);

        void SetImage(string imageUrl);

        void Cleanup();
    }

    /// <summary>
    /// Obsolete, so use raises warnings only. Visibility is a bool with a change event that carries
    /// a bool in DataEventArgs.
    /// </summary>
    [Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
    internal interface IVisibility
    {
        bool Visible { get; set; }

        event EventHandler<DataEventArgs<bool>> OnVisibilityChanged;
    }

    /// <summary>
    /// Extends ICommandHandler with two HandleCommand overloads, one for a string command and one
    /// for a Json.NET JToken. Each is given the HttpListenerContext and returns a bool.
    /// </summary>
    internal interface IWebCommandHandler : ICommandHandler
    {
        bool HandleCommand(string command, HttpListenerContext context);

        bool HandleCommand(JToken jsonObject, HttpListenerContext context);
    }
}
