/*
 * Declares the interfaces and enums that the app's parts share: item views, drawable sources, form
 * inputs, a remote application service, command modules, data sources, download targets and item
 * binders. Each interface holds only member signatures, so all behaviour comes from the types that
 * implement them. Most service and data calls exchange ADO.NET DataSet and DataTable objects, and
 * Android types appear directly in the view and drawable contracts.
 */
namespace A
{
    using Pelvedor.Core;
    using Pelvedor.DataModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;





    /// <summary>
    /// Read-only view of one item: name, position, count and text, plus keyed lookup through
    /// GetValue, which returns an untyped object the caller must cast.
    /// </summary>
    interface IItemInfo
    {
        bool IsValid { get; }

        string Name { get; }

        int Index { get; }

        int Count { get; }

        string Text { get; }

        object GetValue(string key);
    }

    /// <summary>
    /// Exposes two int values and an Android Drawable for an enabled and a disabled look; Refresh
    /// is the one member that asks the source to update them.
    /// </summary>
    interface IDrawableSource
    {
        int Drawable { get; }

        int DrawableDisabled { get; }

        Android.Graphics.Drawables.Drawable ImageDrawable { get; }

        void Refresh();
    }


    /// <summary>
    /// Values are explicit and not contiguous, so numbers stored elsewhere must match these
    /// exactly. Casting an unlisted int such as 2 to ContentKind gives an undefined value rather
    /// than an error.
    /// </summary>
    enum ContentKind
    {
        Text = 1,
        Image = 3,
        Video = 5,
        Audio = 6,
        Map = 13,
        Web = 15,
        Form = 16,
        List = 17,
        Detail = 18,
    }

    interface IItemEventSource
    {
        /// <summary>
        /// Event data pairs an int key with a Java object, so handlers receive Android-side objects
        /// directly.
        /// </summary>
        event EventHandler<Pelvedor.KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
    }

    interface IActivityViewRunner : OCI
    {
        void Run(Action<Android.Views.View, Android.App.Activity> action, Android.App.Activity activity);

        /// <summary>
        /// Same as the overload above, plus an extra state object passed along with the call.
        /// </summary>
        void Run(Action<Android.Views.View, Android.App.Activity> action, Android.App.Activity activity, object state);
    }

    /// <summary>
    /// None is 0, so an unset Alignment field or a default value reads as None.
    /// </summary>
    enum Alignment
    {
        None = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Justify = 4,
    }

    interface IFormInput
    {
        bool IsRequired { get; set; }

        string DataType { get; set; }

        WSInputParameter ParameterBinding { get; set; }

        void Bind();

        bool Validate();

        /// <summary>
        /// Unlike the parameterless overload, this one also hands back an error message through the
        /// out parameter.
        /// </summary>
        bool Validate(out string errorMessage);

        void Reset();

        object GetValue();
    }

    /// <summary>
    /// Remote application API. Most members return a DataSet; SetEndpoint, the save, delete and
    /// position calls return nothing, and HasChanges returns a bool.
    /// </summary>
    interface IAppService
    {
        void SetEndpoint(string url);

        bool HasChanges(Guid applicationId, DataSet data);

        void SaveData(Guid applicationId, DataSet data);

        void DeleteData(Guid applicationId, DataSet data);

        DataSet SubmitForm(Guid applicationId, Guid applicationItemId, Guid formId, DataTable values);

        event TransferProgressDelegate TransferProgress;

        event Pelvedor.ProgressCallback Progress;

        /// <summary>
        /// Takes decimal coordinates, while SetLocation below takes double.
        /// </summary>
        void UpdatePosition(decimal latitude, decimal longitude);

        DataSet GetApplications();

        DataSet GetSettings();

        DataSet GetApplication(Guid applicationId);

        DataSet GetApplicationItems(Guid applicationId);

        void SetLocation(double latitude, double longitude);

        DataSet NotificationGetCategories();

        DataSet GetNotifications();

        DataSet SaveNotificationSettings(DataTable settings);

        /// <summary>
        /// GetChanges, GetCampaigns, GetChats, GetChatMessages and GetPushMessages each take a
        /// ulong modified argument.
        /// </summary>
        DataSet GetChanges(ulong modified);

        DataSet GetCategories();

        DataSet Register(Guid applicationId, string userName, string password);

        DataSet Register(Guid applicationId, string userName, string password, string name, string email);

        DataSet Login(Guid applicationId, string userName, string password);

        DataSet Logout(Guid applicationId);

        DataSet LinkAccount(Guid applicationId, string userName, Guid accountId);

        DataSet ChangePassword(Guid applicationId, string userName, string oldPassword, string newPassword);

        DataSet ResetPassword(Guid applicationId, string userName);

        DataSet Authenticate(Guid applicationId, string provider, string userName, string token);

        DataSet ActivateAccount(string code, Guid applicationId);

        DataSet GetRegisteredUsers(Guid applicationId);

        /// <summary>
        /// Both ids are nullable, so either one can be left out of the call.
        /// </summary>
        DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);

        DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);

        DataSet UpdateUserInfo(Guid applicationId, Guid applicationUserId, Guid applicationUserAccountId, string name, string email, string phonenumber);

        DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);

        DataSet UpdateAccount(Guid customerApplicationUserId, int value);

        /// <summary>
        /// Both validity bounds are nullable, so a campaign can be created without a start or an
        /// end.
        /// </summary>
        DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);

        DataSet GetCampaigns(Guid applicationItemId, ulong modified);

        DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);

        DataSet GetAccountHistory(Guid customerApplicationUserId);

        DataSet RateItem(Guid applicationItemId, string userIdentifier, int rating);

        DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);

        DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);

        DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);

        DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);

        DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);

        DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);

        DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);

        DataSet GetItemData(Guid applicationItemId);
    }



    /// <summary>
    /// Groups command handling: CanHandle tests a command name, the Register methods add an
    /// assembly or a single type, and HandleError receives the failing command with its exception.
    /// </summary>
    interface ICommandModule
    {
        string Name { get; }

        Type CommandMethodAttributeType { get; }

        bool CanHandle(string command);

        void HandleError(string command, Exception error);

        void RegisterAssembly(Assembly assembly);

        void RegisterType(Type type);
    }

    interface ITransitionAnimator
    {
        void Animate(Pelvedor.Components.Animation.Transition.TransitionInfo info);
    }

    interface IPageHolder
    {
        PWI Page { get; set; }
    }

    enum ScrollDirection
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = 3,
    }

    /// <summary>
    /// Loads data for a NetworkRequest and reports progress through the LoadStarted, LoadFinished,
    /// DataChanged and Error events.
    /// </summary>
    interface IDataSource
    {
        Pelvedor.NetworkRequest Request { get; set; }

        object DataObject { get; set; }

        bool CanRefresh { get; }

        DateTime LastUpdated { get; }

        event SHI DataChanged;

        event ErrorHandler Error;

        event Action LoadStarted;

        event Action LoadFinished;

        /// <summary>
        /// The default false is compiled into each caller, so changing it here affects only callers
        /// that are recompiled.
        /// </summary>
        void Load(bool force = false);

        /// <summary>
        /// Follows the Try pattern: it returns false instead of throwing when the items cannot be
        /// given as IList of T.
        /// </summary>
        bool TryGetItems<T>(out IList<T> items);
    }

    interface IDownloadTarget
    {
        /// <summary>
        /// OutputPath is read-only, while Url can be set by callers.
        /// </summary>
        string OutputPath { get; }

        string Url { get; set; }
    }

    interface IItemBinder
    {
        void Bind(Pelvedor.ApplicationItem item, Pelvedor.PropertyBag context);
    }

}
