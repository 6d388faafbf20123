// One video of a video list (ZIK builds one from CMS list content): the framework's Pelvedor.IVideo.
global using BIK = Pelvedor.IVideo;
