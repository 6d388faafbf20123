/*
 * Audio contract exposing the active album and track, the state, duration and volume, events for
 * track and album changes, and control calls.
 */
using System;
using Pelvedor;
using Pelvedor.Services;

namespace A
{
    internal interface UCE
    {
        DWAlbum ActiveAlbum { get; }
        DWTrack ActiveTrack { get; }
        AudioState ZW { get; }
        int Duration { get; }
        int QW { get; }
        float Volume { get; set; }
        bool RW { get; }
        event Action<DWTrack> W;
        event Action<DWAlbum> V;
        event EventHandler<DurationChangedEventArgs> J;
        event EventHandler<AudioStateChangedEventArgs> Q;
        event EventHandler R;
        void PW();
        void LW();
        void LW(DWTrack I);
        /// <summary>
        /// The int after the album defaults to 0 when omitted.
        /// </summary>
        void LW(DWAlbum I, int W = 0);
        void AW();
        void NW();
        void XW();
        void UW();
        void BW();
        void CW(int I);
        void KV();
    }
}
