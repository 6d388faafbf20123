// TRZ is the ZoomMode of ColumnLayoutSettings, a copy in this folder of Pelvedor.DWZoomOption: the alias makes TRZ
// the framework's ZoomMode.
global using TRZ = Pelvedor.ZoomMode;
