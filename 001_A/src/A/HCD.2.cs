using System;
using System.Collections.Generic;

namespace A
{
	#region Named type definitions
	#region Delegates
	/// <summary>
	/// Given the fallback value and the request, returns the result to use when a download cannot
	/// supply one.
	/// </summary>
	internal delegate TResult DownloadFallbackHandler<TId, TResult>(TResult fallback, IDownloadRequest<TId> request);
	internal delegate void DownloadStartHandler<TId>(JTB<TId> completedHandler);
	internal delegate System.Collections.Generic.IList<TItem> ItemListSelector<TData, TItem>(TData dataObject);
	/// <summary>
	/// Turns the downloaded bytes of a request into its typed result.
	/// </summary>
	internal delegate TResult DownloadProcessor<TId, TResult>(byte[] input, IDownloadRequest<TId> request);
	/// <summary>
	/// Like DownloadProcessor, but also hands back a compressed copy of the input through the out
	/// parameter.
	/// </summary>
	internal delegate TResult CompressingDownloadProcessor<TId, TResult>(byte[] input, IDownloadRequest<TId> request, out byte[] compressed);
	#endregion
	#region Enumerations
	/// <summary>
	/// Only the listed codes are defined; other integers cast to this type carry no name.
	/// </summary>
	internal enum ElementCode : int {
		Value1 = 1, Value3 = 3, Value5 = 5, Value6 = 6, Value13 = 13, Value15 = 15, Value16 = 16, Value17 = 17, Value18 = 18
	}
	#endregion
	#region Interfaces
	internal interface ISequenceNavigator<T> {
		T Next (T current);
		T Previous (T current);
		T Current {get;set;}
		int Count {get;}
		int Position {get;}
		void Reset ();
	}
	/// <summary>
	/// ContinueWith links a follow-up request, so requests can form a chain.
	/// </summary>
	internal interface IDownloadRequest<TId> {
		TId ID {get;set;}
		object Result {get;set;}
		string URL {get;set;}
		string OutputPath {get;set;}
		string FallBackOutputPath {get;set;}
		bool SaveEncrypted {get;set;}
		string EncryptionToken {get;set;}
		IDownloadRequest<TId> ContinueWith {get;set;}
		System.Collections.Generic.Dictionary<string, object> Arguments {get;set;}
		System.Net.WebHeaderCollection WebHeaderCollection {get;set;}
		void Complete ();
		void Fail (System.Exception error);
		/// <summary>
		/// Returns defaultValue when the flag is absent, letting callers read optional settings
		/// without checks.
		/// </summary>
		bool GetFlag (string name, bool defaultValue);
		T GetArgument<T>(string name, T defaultValue);
	}
	internal interface IDownloadRequestHolder<TId> {
		IDownloadRequest<TId> Request {get;set;}

	}
	[QX(AllMembers = true)]
	internal interface IItemSource<TItem> where TItem : FSC {
		System.Collections.Generic.List<TItem> Items {get;}
		void Reload ();
		event QNC Changed;
		event RNC Reloaded;
	}
	#endregion
	#endregion
}
