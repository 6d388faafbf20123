/*
 * Declares shared contracts for the namespace: a generic item handler, feed items that build
 * themselves from an XML element, a tweet feed that loads, pages and raises loaded or failed
 * events, and a view binder. It also declares callback delegates for asynchronous loads and
 * download requests, and enums for resource kinds, scale modes and bitmap formats.
 */
using System;

namespace A
{
	internal interface IItemHandler<TItem>
	{
		void Handle(TItem item);
	}
	internal interface IFeedItem
	{
		string Title {get;set;}
		int Index {get;set;}
		string Link {get;set;}
		System.DateTime PublishDate {get;set;}
		string Description {get;set;}
		string ImageUrl {get;set;}
		IFeedItem Parse(System.Xml.Linq.XElement element);
	}
	internal interface ITwitterFeed
	{
		void Load(bool force=false);
		event Pelvedor.DidUpdateEventHandler Loaded;
		event Pelvedor.DidUpdateFailedEventHandler Failed;
		void LoadMore();
		System.Collections.Generic.List<ITweet>GetTweets();
	}
	internal enum ResourceKind:int
	{
		Size=0,
		Name=1
	}
	internal interface IViewBinder
	{
		void Bind(global::Android.Views.View view,IOH item);
	}
	/// <summary>
	/// The callback receives both a result and an exception, so a single handler covers success and
	/// failure.
	/// </summary>
	internal delegate void AsyncLoader<TResult>(Action<TResult,Exception>onCompleted);
	internal delegate void RequestCompletedHandler<TResult>(TResult result,byte[]output,Exception ex);
	internal delegate TRequest RequestFactory<TResult,TRequest>(string filepath,Pelvedor.Core.IDownloadRequest<TResult>request);
	internal delegate void ListChangedHandler();
	internal enum ScaleMode:int
	{
		Center=1,
		Crop=2,
		Fit=3
	}
	internal enum BitmapFormat:int
	{
		Argb8888=0,
		Argb4444=1,
		Alpha8=2,
		Rgb565=3,
		Hardware=4,
		Rgba1010102=5
		
	}
}
