// HFH is the album of KFH, a copy in this folder of Pelvedor.IAudioSource (ActiveAlbum, AlbumChanged, Play(album,
// track)); the alias makes HFH the framework's DWAlbum (as NEL).
global using HFH = Pelvedor.DWAlbum;
