/*
 * Declares read-only video metadata: title, URLs, date, images, description, view and like counts,
 * and a nullable Duration.
 */
using System;

namespace A
{
	internal interface IVideoInfo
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

		string GetEmbedUrl();
	}
}
