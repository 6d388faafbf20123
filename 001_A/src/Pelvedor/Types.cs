/*
 * Declares the request queue contract, whose Finished and Failed events use the two handler
 * delegates declared beside it, together with a generic value converter delegate, image size and
 * text alignment enums, and a file store interface with synchronous and async reads.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Android.App;
using Android.OS;
using Android.Widget;
using System.Collections.Concurrent;
using ZXing.Mobile;
using ZXing;
using ZXing.Common;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Pelvedor
{
	internal interface IRequestQueue
	{
		void Start(bool force = false);

		event QueueFinishedHandler Finished;

		event QueueFailedHandler Failed;

		void Stop();

		List<IDataRequest> GetPendingRequests();
	}

	internal delegate void QueueFinishedHandler(IRequestQueue sender);

	/// <summary>
	/// The exception arrives typed as object, and the IDataRequest involved is passed with it.
	/// </summary>
	internal delegate void QueueFailedHandler(IRequestQueue sender, object exceptionObject, IDataRequest request);



	internal delegate TResult ValueConverter<TResult>(object input);

	internal enum ImageSize
	{
		Original = 0,
		Thumbnail = 1,
		Small = 2,
		Medium = 3,
		Large = 4,
		FullScreen = 5
	}

	internal enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	internal interface IFileStore
	{
		void Write(string path, string content = null);

		string Read(string path, bool waitForFile = false, int timeout = 1000);

		Task<string> ReadAsync(string path);

		void Delete(string path);
	}
}
