// GTL is the track of KPF (A/Video.cs), a copy of Services.IAudioService (Play(track, audioSource), NextTrack,
// PreviousTrack): the alias makes GTL the framework's Pelvedor.DWTrack (as OFH).
global using GTL = Pelvedor.DWTrack;
