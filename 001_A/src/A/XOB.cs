// XOB is the ZoomMode of VOB, a copy in this folder of Pelvedor.DWZoomOption: the alias makes XOB the framework's
// ZoomMode.
global using XOB = Pelvedor.ZoomMode;
