/*
 * Defines the visual shell of a music player. Parameterless Action events report button presses,
 * OnSeek reports a float position, and player state flows back in through properties. Many of
 * these properties are write-only, so a caller that needs the current title, times, track count or
 * image URLs must keep them itself. Only the enabled and state flags, Seek and Buffering can be
 * read back. Implementations must also support disposal.
 */
using System;

namespace Pelvedor.Controls.AudioPlayback
{
    internal interface IMusicPlayerSkin : IDisposable
    {
        event Action OnPrevious;
        event Action OnNext;
        event Action OnPlay;
        event Action OnPause;
        event Action OnClose;
        event Action OnShow;
        event Action<float> OnSeek;
        event Action OnShare;
        event Action OnBuy;
        event Action OnLike;

        global::Android.Views.View View { get; }

        global::Android.Widget.ImageButton ShowButton { get; }

        bool IsPlaying { get; set; }

        bool IsLoading { get; set; }

        bool PlayEnabled { get; set; }

        bool PreviousEnabled { get; set; }

        bool NextEnabled { get; set; }

        bool ShareEnabled { get; set; }

        bool BuyEnabled { get; set; }

        bool LikeEnabled { get; set; }

        string BackgroundImageUrl { set; }

        string AlbumArtUrl { set; }

        float Seek { get; set; }

        TimeSpan PlayTime { set; }

        TimeSpan Duration { set; }

        string TrackCount { set; }

        float Buffering { get; set; }

        string Title { set; }

        string SubTitle { set; }

        string Artist { set; }
    }
}
