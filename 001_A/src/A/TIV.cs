/*
 * Read-only contract for a media entry's title, URLs, upload date, description, nullable Duration
 * and int view, like and dislike counts, plus II returning a string.
 */
using System;

namespace A {
  internal interface TIV {
    string Title { get;}

    string PlayerUrl { get;}

    string UploadDate { get;}

    string PreviewImageUrl { get;}

    string LargeImgUri { get;}

    string Description { get;}

    TimeSpan? Duration { get;}

    int Views { get;}

    int Likes { get;}

    int DisLikes { get;}
    string II();
  }
}
