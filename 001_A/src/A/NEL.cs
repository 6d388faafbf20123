// NEL is the name that copies of the framework in this folder give to a track's album (FEL.Album, as
// DWTrack.Album is a DWAlbum; the RSS album screen fills one): the alias makes both names one class.
global using NEL = Pelvedor.DWAlbum;
