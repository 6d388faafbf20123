using System;

namespace A
{
	/// <summary>
	/// One video of a video list, as the list and detail screens show it (DAU builds one from CMS
	/// list content).
	/// </summary>
	internal interface CAU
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
		string GetFormattedViews();
	}
}
