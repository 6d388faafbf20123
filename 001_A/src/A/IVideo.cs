/*
 * Read-only video metadata with an optional duration, counts, and a URL from GetUrl; declared
 * without a modifier, so it is internal by default.
 */
using System;

namespace A
{
    interface IVideo
    {
        String Title { get; }

        String PlayerUrl { get; }

        String UploadDate { get; }

        String PreviewImageUrl { get; }

        String LargeImgUri { get; }

        String Description { get; }

        Nullable<TimeSpan> Duration { get; }

        int Views { get; }

        int Likes { get; }

        int DisLikes { get; }

        String GetUrl();
    }
}
