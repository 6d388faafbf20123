/*
 * Declares a read-only video with texts and URLs, a nullable duration and int view, like and
 * dislike counts. GetVideoId returns its id.
 */
using System;
using Java.Interop;
using Android.OS;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace A
{
	#region Interface
	internal interface IYoutubeVideo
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

			string GetVideoId(); 
		}
	#endregion
}
