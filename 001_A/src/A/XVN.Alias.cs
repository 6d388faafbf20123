// XVN is the name that CmsListDataSource, PUN, THN, ZHN, NZN, WUN and PV's list fragments give to the data container of
// a CMS list screen; A/XVN.cs, a repeat of that class, is left out, and the alias makes both names one class,
// Pelvedor.Widgets.DataList.DLDataContainer (QP Update, ZFN TryParseDataAsList, GFN DataAge, QIN GetResult,
// YIN/DataList CMSList, SIN ClearCache, LKL/NKL/VNL/QKL DidStartParsing/DidStartUpdating/UpdateCompleted/UpdateFailed).
global using XVN = Pelvedor.Widgets.DataList.DLDataContainer;
