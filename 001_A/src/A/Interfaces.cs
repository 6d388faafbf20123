/*
 * Declares the shared contracts and constants used across the app, with no behavior of its own.
 * The delegates cover turning cached response bytes into a typed result and starting an
 * asynchronous request. The interfaces cover showing modal content, raising notifications,
 * refreshing, holding an Android context, reading a response's outcome and exposing a selectable
 * item list. The HTML templates are composite format strings for string.Format, so each doubled
 * brace becomes one literal brace in the output.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Android.Views;
using Newtonsoft.Json.Linq;
namespace A
{
/// <summary>
/// Besides returning the typed response, the deserializer hands a byte array back through the out
/// parameter, so every implementation must assign it before returning.
/// </summary>
internal delegate TResponse ResponseDeserializer<TRequest,TResponse>(byte[] input,Pelvedor.ICacheRequest<TRequest> request,out byte[] compressed);
internal interface IValueReceiver<T>
{
void Receive(T value);
}
/// <summary>
/// The starter receives the handler it should invoke once the request finishes.
/// </summary>
internal delegate void AsyncRequestStarter<T>(RequestCompletedHandler<T> completedHandler);
internal interface IModalPresenter
{
void Dismiss();
void Show(object content);
void Show(object content,System.Action onClosed);
/// <summary>
/// Callers that omit the last two arguments get a null callback and a non-cancelable choice.
/// </summary>
void ShowChoice(string title,string message,string[] options,System.Action<int> onSelected=null,bool cancelable=false);
void ShowModal(Pelvedor.ApplicationItem view);
void ShowModal(Pelvedor.ApplicationItem view,Pelvedor.Services.ModalViewOptions options);
void ShowModal(object content);
void ShowModal(object content,Pelvedor.Services.ModalViewOptions options);
}
internal interface INotificationSource
{
event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> NotificationReceived;
}
internal interface IRefreshable
{
event EventHandler Refreshed;
bool IsRefreshing{get;}
void Refresh();
}
internal interface IContextHolder
{
global::Android.Content.Context Context{get;set;}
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
internal enum MediaType
{
None,Image,Audio,Video,Document,Link
}
internal interface IListSource:Pelvedor.IAMUpdateable
{
System.Collections.IList Items{get;}
object SelectedItem{get;}
Pelvedor.ApplicationItem GetDetail(object item);
}
internal static partial class Constants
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
/// Argument {0} is inserted into the head and {1} into the div body.
/// </summary>
internal const string ViewportPage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
/// <summary>
/// Differs from FixedImagePage only in capping images at 98% width instead of a fixed 298 pixels.
/// </summary>
internal const string FluidImagePage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
internal const string FixedImagePage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
/// <summary>
/// {0} is the text color and {1} the link color; {2} adds declarations to body, p, div and a; {3}
/// adds to b and strong; {4} adds to h1.
/// </summary>
internal const string TextStyle="<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
/// <summary>
/// {0} colors the body text, {1} colors links, {2} is the div content and {3} is placed in the
/// image border rule.
/// </summary>
internal const string StyledBodyPage="<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
}
internal static class FieldNames
{
internal const string ImageUrl="image_url";
}
}
}
