/*
 * Extends NXI with audio-source details: a settable POV, a nested NXI SV, two further DWTracks,
 * string and boolean read-only flags, a current-audio-source-changed event and extra parameterless
 * controls.
 */
using System;

namespace A {
  internal interface QOV: NXI {
    POV BV { get; set;}

    NXI SV { get;}

    Pelvedor.DWTrack GV { get;}

    Pelvedor.DWTrack FV { get;}

    string SB { get;}

    string JV { get;}

    bool WV { get;}

    bool AV { get;}

    bool PV { get;}

    bool QV { get;}

    bool IB { get;}

    string EB { get;}

    event EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> I;
    /// <summary>
    /// Adds a POV-taking overload beside the three HV overloads inherited from NXI.
    /// </summary>
    void HV(Pelvedor.DWTrack I,POV V);
    void VB();
    void BB();
    void CV();
    void KV();
    void DV();
  }
}
