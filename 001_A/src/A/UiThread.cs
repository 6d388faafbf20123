// UiThread is the name that copies (AdminActivity, FacebookWall, LocationSelectionCell, LookupProvider,
// Pelvedor's PullToRefreshManager, VideoListFromChildsFragment, DetailTweetListFragment, GalleryFragment,
// Twitter/UserFragment) give the runner of actions on the UI thread: Pelvedor.MainThread (Run, Post, Invoke).
global using UiThread = Pelvedor.MainThread;
