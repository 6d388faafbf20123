// DV is the base of KPF (A/Video.cs), a copy in this folder of Services.IAudioService (Play(track, audioSource),
// Source, NextTrack, PreviousTrack, ShareMessage, AlbumArtUrl, the Is... states): the alias makes DV the framework's
// IAudioSource, which IAudioService extends.
global using DV = Pelvedor.IAudioSource;
