// PB is the name that other copies (the framework's Spotify, GooglePlus and MusicSnippets controllers, CommentsProvider,
// SendCodeView) give to Pelvedor.Environment, as CG is for theirs: PB.DataProviderMethod and PB.AuthorizationLevel are
// its enums. The member PB of DWImageView (an image scale type) is another name.
global using PB = Pelvedor.Environment;
