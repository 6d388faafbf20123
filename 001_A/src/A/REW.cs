/*
 * Read-only media details: URLs, a title, the upload date as text, an optional duration, and view,
 * like and dislike counts.
 */
using System;
namespace A {
	internal interface REW {
		String Title { get; }
        String PlayerUrl { get; }
		String UploadDate { get; }
        String PreviewImageUrl { get; }
        String LargeImgUri { get; }
        String Description { get; }
		TimeSpan? Duration { get; }
        int Views { get; }
        int Likes { get; }
        int DisLikes { get; }
        String EE();
    }
}
