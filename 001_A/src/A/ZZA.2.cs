using System;

namespace A
{
	/// <summary>
	/// The starter receives the handler that it must call once the request completes.
	/// </summary>
	internal delegate void RequestStarter<TResult>(RequestCompletedHandler<TResult>completedHandler);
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
	internal interface IVideo
	{
		string Title {get;}
		string PlayerUrl {get;}
		string UploadDate {get;}
		string PreviewImageUrl {get;}
		string LargeImgUri {get;}
		string Description {get;}
		/// <summary>
		/// Duration is nullable, so a video without a known length gives null instead of zero.
		/// </summary>
		TimeSpan?Duration {get;}
		int Views {get;}
		int Likes {get;}
		int DisLikes {get;}
		string GetVideoId();
	}
	internal interface ITwitterFeed
	{
		/// <summary>
		/// With force set to true, a load runs even when data is already present.
		/// </summary>
		void Load(bool force=false);
		event QTI Loaded;
		event YTI Failed;
		void LoadMore();
		/// <summary>
		/// GetTweets returns the tweets loaded so far; LoadMore adds further pages and raises
		/// Loaded or Failed.
		/// </summary>
		System.Collections.Generic.List<ITweet>GetTweets();
	}
	internal interface INavigator<TItem>
	{
		/// <summary>
		/// Next and Previous step relative to the given item, not necessarily to Current.
		/// </summary>
		TItem Next(TItem item);
		TItem Previous(TItem item);
		TItem Current {get;set;}
		int Count {get;}
		int Position {get;}
		void Reset();
	}
	internal enum ResourceKind:int
	{
		Size=0,
		Name=1
	}
	internal interface IViewBinder
	{
		void Bind(BPI view,IOH item);
	}
	internal interface IRequestHolder<TResult>
	{
		LVI<TResult>Request {get;set;}
	}
	internal interface IDataSource
	{
			PVI Request { get; set; }
		object DataObject {get;set;}
		bool CanRefresh {get;}
		DateTime LastUpdated {get;}
		event XJH DataLoaded;
		event XWH LoadFailed;
		event Action LoadStarted;
		event Action LoadFinished;
		void Load(bool force=false);
		/// <summary>
		/// TryGetItems returns false when the loaded data cannot be read as items of the requested
		/// type.
		/// </summary>
		bool TryGetItems<TItem>(out System.Collections.Generic.IList<TItem>items);
	}
	/// <summary>
	/// The callback receives either a result or an exception, so callers must check both.
	/// </summary>
	internal delegate void AsyncLoader<TResult>(Action<TResult,Exception>onCompleted);
	internal delegate TResult ObjectConverter<TResult>(object input);
	/// <summary>
	/// The output holds the raw response bytes next to the parsed result; ex is set when the
	/// request failed.
	/// </summary>
	internal delegate void RequestCompletedHandler<TResult>(TResult result,byte[]output,Exception ex);
	internal delegate TRequest RequestFactory<TResult,TRequest>(string filepath,LVI<TResult>request);
	internal delegate void ListChangedHandler();
	internal delegate System.Collections.Generic.IList<TItem>ItemSelector<TData,TItem>(TData dataObject);
	/// <summary>
	/// ScaleMode values start at 1, so the default value 0 matches no named mode.
	/// </summary>
	internal enum ScaleMode:int
	{
		Center=1,
		Crop=2,
		Fit=3
	}
	internal enum BitmapFormat:int
	{
		/// <summary>
		/// These values are ordinal codes, not byte sizes per pixel.
		/// </summary>
		Argb8888=0,
		Argb4444=1,
		Alpha8=2,
		Rgb565=3,
		Hardware=4,
		Rgba1010102=5
		
	}
	[ODI(AllMembers = true)]
	internal interface ITweet
	{
		long Id {get;}
		string Text {get;}
		string UserName {get;}
		string ScreenName {get;}
		string ProfileImageUrl {get;}
		string DisplayText {get;set;}
		string Source {get;}
		DateTime CreatedAt {get;}
		bool IsFavorited {get;set;}
		bool HasMedia {get;}
		Pelvedor.TwitterEntity Entities {get;}
		Pelvedor.TwitterExtendedEntity ExtendedEntities {get;}
		bool IsRetweet{get;}
		string RetweeterUserName { get; }
		string PermaLink { get; }
	}
}
