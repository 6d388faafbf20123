// IL is the name that copies of the framework (ContentItem, CustomerCardController, ETU, SpotifyController,
// SpotifyTrackListController, YoutubeVideoController, ContentLockWidget, ...) give to Pelvedor.Environment, the holder
// of the shared enums (AuthorizationLevel, DataProviderMethod, DataListView); the alias makes both one class, as CG.
global using IL = Pelvedor.Environment;
