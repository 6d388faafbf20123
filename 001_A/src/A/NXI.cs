/*
 * Declares an audio contract built on Pelvedor's DWAlbum, DWTrack and AudioState. It exposes the
 * read-only active album, track and state, an Int32 Duration and a settable float Volume. It
 * raises events for a track, an album, duration changes and audio-state changes, and its controls
 * take nothing, a track, an album or an int.
 */
using System;
using Pelvedor;

namespace A {
  internal interface NXI {
    DWAlbum ActiveAlbum { get;}

    DWTrack ActiveTrack { get;}

    Pelvedor.AudioState OV { get;}

    Int32 Duration { get;}

    Int32 MV { get;}

    float Volume { get; set;}

    bool TV { get;}

    event Action<DWTrack> V;

    event Action<DWAlbum> G;

    event EventHandler<Pelvedor.DurationChangedEventArgs> T;

    event EventHandler<Pelvedor.AudioStateChangedEventArgs> J;

    event EventHandler O;
    void YV();
    void HV();
    void HV(DWTrack I);
    /// <summary>
    /// The album overload's int V defaults to 0 at call sites that go through this interface.
    /// </summary>
    void HV(DWAlbum I,int V= 0);
    void UV();
    void RV();
    void LV();
    void NV();
    void ZV();
    void XV(int I);
    void GB();
  }
}
