// IVideoData, what the video list and detail screens read of a video (title, player URL, upload date,
// pictures, description, duration, views, likes), is the framework's Pelvedor.IVideo; the alias makes both one interface.
global using IVideoData = Pelvedor.IVideo;
