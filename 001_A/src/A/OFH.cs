// OFH is the track of KFH (a copy of IAudioSource: ActiveTrack, TrackChanged, Play(track)) and of PCT (a copy of
// Services.IAudioService: NextTrack, PreviousTrack, Play(track, audioSource)): the alias makes OFH the framework's
// Pelvedor.DWTrack.
global using OFH = Pelvedor.DWTrack;
