using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.Views;
using Newtonsoft.Json.Linq;
namespace A
{
internal delegate byte[] RequestSerializer<TRequest>(TRequest input);
/// <summary>
/// Besides the deserialized result, the handler hands back a second byte array through the out
/// parameter. It also receives the request it belongs to, so the result can depend on it.
/// </summary>
internal delegate TResponse ResponseDeserializer<TRequest,TResponse>(byte[] input,AQX<TRequest> request,out byte[] compressed);
internal interface IValueReceiver<T>
{
void Receive(T value);
}
internal delegate string FieldFormatter(object fieldValue);
/// <summary>
/// Starts an operation and reports back later through the handler it is given, not through a return
/// value.
/// </summary>
internal delegate void AsyncRequestStarter<T>(RequestCompletedHandler<T> completedHandler);
internal delegate void SimpleCallback();
internal interface IModalPresenter
{
void Dismiss();
void Show(object content);
void Show(object content,System.Action onClosed);
void ShowChoice(string title,string message,string[] options,System.Action<int> onSelected=null,bool cancelable=false);
void ShowModal(LZG view);
void ShowModal(LZG view,Pelvedor.Services.ModalViewOptions options);
void ShowModal(object content);
void ShowModal(object content,Pelvedor.Services.ModalViewOptions options);
}
internal interface IPageViewProvider
{
int PageCount{get;}
int CurrentIndex{get;set;}
/// <summary>
/// The defaults let callers omit the container and the index. An index of -1 is the value used when
/// no position is given.
/// </summary>
ViewGroup CreatePage(ViewGroup container=null,int index=-1);
ViewGroup GetPage(int index);
ViewGroup RemovePage(int index);
/// <summary>
/// Returns a list of pages for an index, unlike GetPage, which returns a single page.
/// </summary>
List<ViewGroup> GetPages(int index);
}
internal struct NamedItemGroup
{
public string Name;
public List<WIM> Items;
}
internal interface IDataSetCache
{
void Save(System.Data.DataSet dataSet,GZG source,bool overwrite=true);
System.Data.DataSet LoadFromJson(GZG source,JToken json);
System.Data.DataSet LoadFromString(GZG source,string content);
System.Data.DataSet LoadFromXml(GZG source,System.Xml.Linq.XDocument document);
void Clear(GZG source);
System.Data.DataSet Load(GZG source);
System.Data.DataSet Load(GZG source,bool forceRefresh);
System.DateTime GetLastUpdated(GZG source);
string GetCacheKey(GZG source);
bool Exists(GZG source);
}
internal interface IDownloadTarget
{
string OutputPath{get;}
string Url{get;set;}
}
internal enum ScrollDirection
{
Horizontal,Vertical
}
internal interface IEventUnwirable
{
void DoUnwireEvents();
}
internal interface INotificationSource
{
event EventHandler<IRG> NotificationReceived;
}
internal interface ICommandScheduler
{
bool IsEnabled{get;set;}
string Identifier{get;set;}
Task InitializeAsync(Pelvedor.ApplicationInfo applicationInfo=null);
/// <summary>
/// Returns the Guid that identifies the command, for use with Cancel, Execute and Complete. The
/// kind defaults to CNG.Z.
/// </summary>
Guid Schedule(string name,DateTime dueTime,string argument,XTG command,CNG kind=CNG.Z);
/// <summary>
/// Overload that takes the identifier from the caller instead of returning a new one.
/// </summary>
Guid Schedule(Guid id,string name,DateTime dueTime,string argument,XTG command,CNG kind=CNG.Z);
void Cancel(Guid id);
void CancelByName(string name);
void RegisterLibrary(Type libraryType);
/// <summary>
/// Generic form of RegisterLibrary, limited by its constraint to types that implement
/// ICommandMethodLibrary.
/// </summary>
void RegisterLibrary<TLibrary>() where TLibrary:Pelvedor.ICommandMethodLibrary;
bool Execute(Guid id);
Task<bool> ExecuteAsync(Guid id);
bool Complete(Guid id);
Task<bool> CompleteAsync(Guid id);
bool ExecuteAll();
Task<bool> ExecuteAllAsync();
bool ExecutePending();
Task<bool> ExecutePendingAsync();
}
internal interface IRefreshable
{
event EventHandler Refreshed;
bool IsRefreshing{get;}
void Refresh();
}
internal interface IAudioPlayer:PY
{
LNG State{get;set;}
PY CurrentSource{get;}
IQG CurrentTrack{get;}
IQG NextTrack{get;}
string Title{get;}
string Artist{get;}
bool IsPlaying{get;}
bool IsPaused{get;}
bool CanPlayNext{get;}
bool CanPlayPrevious{get;}
bool IsBuffering{get;}
string StatusText{get;}
event EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;
void SetTrack(IQG track,LNG state);
void Play();
void Pause();
void Stop();
void Next();
void Previous();
}
internal interface IContextHolder
{
RHG Context{get;set;}
}
internal delegate void AsyncOperation<T>(Action<T,Exception> onCompleted);
internal delegate T ObjectConverter<T>(object input);
internal interface IRequestHandler:JTG
{
bool HandleRequest(string request,HttpListenerContext context);
bool HandleRequest(JToken request,HttpListenerContext context);
}
internal interface IResponseInfo
{
bool Success{get;}
string Message{get;}
int StatusCode{get;}
int ErrorCode{get;}
string Content{get;}
object GetValue(string key);
}
/// <summary>
/// Completion callback that carries the typed result, the raw output bytes and any exception
/// together.
/// </summary>
internal delegate void RequestCompletedHandler<T>(T result,byte[] output,Exception ex);
internal interface IDependencyContainer
{
bool EnableDependencyInjection{get;set;}
bool CanResolveAll(params System.Type[] types);
bool CanResolve(Type type);
bool CanResolve(Type type,object key);
bool IsRegistered(Type type);
bool IsRegistered(Type type,object key);
void AutoRegister();
void AutoRegister(System.Collections.Generic.IEnumerable<Type> types);
/// <summary>
/// The key tells apart several registrations of the same type. The overload with an owner also
/// records which object the registration belongs to.
/// </summary>
void RegisterInstance(Type type,object instance,object key);
void RegisterInstance(Type type,object instance,object key,object owner);
void RegisterInstance<T>(T instance,object key);
/// <summary>
/// The overwrite flag decides whether an existing registration for the same service and key may be
/// replaced.
/// </summary>
void Register(Type serviceType,Type implementationType,object key,Pelvedor.IoC.RegistrationType registrationType,bool overwrite,object owner);
void Register<TService,TImplementation>(object key,Pelvedor.IoC.RegistrationType registrationType) where TImplementation:TService;
void Register<TService,TImplementation>(object key,Pelvedor.IoC.RegistrationType registrationType,bool overwrite) where TImplementation:TService;
void Unregister(Type type);
void Unregister(Type type,object key);
object Resolve(Type type);
object Resolve(Type type,object key);
System.Collections.Generic.IEnumerable<object> ResolveAll(params System.Type[] types);
T Resolve<T>();
T Resolve<T>(object key);
}
internal delegate void UnhandledExceptionCallback(object exceptionObject);
internal enum MediaType
{
None,Image,Audio,Video,Document,Link
}
internal interface ISubscriptionManager
{
void Subscribe(YNG subscriber);
void Unsubscribe(YNG subscriber);
bool IsSubscribed(YNG subscriber);
bool IsSubscribed(object subscriber);
void Clear();
void Flush();
}
internal interface IListSource:NJ
{
System.Collections.IList Items{get;}
object SelectedItem{get;}
LZG GetDetail(object item);
}
internal static class Constants
{
internal static class StyleNames
{
internal const string SimpleBackgroundStyling="SimpleBackgroundStyling";
}
internal static class MediaKeys
{
internal const string Album="album";
}
internal static class HtmlTemplates
{
/// <summary>
/// Format string for string.Format: {0} is inserted into the head, for example a style block, and
/// {1} is the body markup placed inside the div with id "divid". Literal braces would have to be
/// doubled to survive formatting.
/// </summary>
internal const string ViewportPage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
/// <summary>
/// The CSS braces are doubled as {{ and }} so that string.Format emits single braces. A single
/// brace would make Format throw a FormatException. Images are capped at 98% of the page width, so
/// they scale with the view.
/// </summary>
internal const string FluidImagePage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
/// <summary>
/// Same layout as FluidImagePage, except images are capped at a fixed 298px instead of a percentage
/// of the width. {0} goes into the head and {1} into the div.
/// </summary>
internal const string FixedImagePage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
/// <summary>
/// Style block meant to fill the {0} slot of a page template. {0} is the text colour and {1} is the
/// link colour. {2} is extra CSS for body, p, div and a, {3} for b and strong, and {4} for h1.
/// Formatting needs five arguments, because an index past the argument list throws.
/// </summary>
internal const string TextStyle="<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
/// <summary>
/// {0} is the body text colour, {1} the link colour, {2} the body markup and {3} the value after
/// "border:1px solid:" in the img rule. Every index up to {3} must be supplied when formatting.
/// </summary>
internal const string StyledBodyPage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
}
internal static class FieldNames
{
internal const string ImageUrl="image_url";
}
}
internal interface IAccountService
{
System.Collections.ObjectModel.ReadOnlyCollection<Pelvedor.Services.ApplicationUserAccountLoginProvider> LoginProviders{get;}
ANG Login(string userName,string password);
Task<bool> LoginAsync(string token);
Task<ANG> LoginAsync(string userName,string password);
bool IsAuthorized(GH.AuthorizationLevel level);
/// <summary>
/// Set prompt to false to check authorization without asking the user.
/// </summary>
bool EnsureAuthorized(GH.AuthorizationLevel level,bool prompt=true);
Task<bool> EnsureAuthorizedAsync(GH.AuthorizationLevel level,bool prompt=true);
GH.u SignIn(string userName,string password);
Task<GH.u> SignInAsync(string userName,string password);
GH.u SignInWith(Pelvedor.Services.ApplicationUserAccountLoginProvider provider,LZG view);
Task<GH.u> SignInWithAsync(Pelvedor.Services.ApplicationUserAccountLoginProvider provider,LZG view);
GH.u GetCurrentUser();
Task<GH.u> GetCurrentUserAsync();
bool ResetPassword(string email);
Task<bool> ResetPasswordAsync(string email);
/// <summary>
/// The onError callback receives an integer and two strings describing the failure, alongside the
/// boolean result.
/// </summary>
bool Register(string userName,string password,string email,string firstName,string lastName,string phone,System.Action<int,string,string> onError);
Task<bool> RegisterAsync(string userName,string password,string email,string firstName,string lastName,string phone,System.Action<int,string,string> onError);
bool ActivateAccount(string code,System.Action<int,string,string> onError);
Task<bool> ActivateAccountAsync(string code,System.Action<int,string,string> onError);
}
internal enum SortOrder
{
Ascending,Descending
}
}
