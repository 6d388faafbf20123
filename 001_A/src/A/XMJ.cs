// XMJ is the name that copies of the framework give to DLControl, one view of a data list (list, map, ...)
// that DataListController (a DLController copy) switches between; the alias makes both one class.
global using XMJ = Pelvedor.Widgets.DataList.DLControl;
