// BMN is the name that copies of the framework in this folder (UBL.ZBL's service list, RKL, and the player copies
// AudioPlayerOverlay, RssRadioPlayer and RssMediaAlbum) give to the audio service: the alias makes both names one
// interface, Pelvedor.Services.IAudioService. Their member names (RN Play, X Error, ...) are not given here.
global using BMN = Pelvedor.Services.IAudioService;
