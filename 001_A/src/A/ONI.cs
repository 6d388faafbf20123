// ONI is the name that copies of the framework (YoutubeVideoController, SpotifyTrackListController, Scripting's FOI,
// Method, WRIo, gazzo_) give to a web service of the app: the alias makes both names one class,
// Pelvedor.DataModel.AMWebservice. Their factory ONI.BV is named in place FromDefinitionForApplicationItem, as
// VideoListController's Setup*Webservice call it.
global using ONI = Pelvedor.DataModel.AMWebservice;
