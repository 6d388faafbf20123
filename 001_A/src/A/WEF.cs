// WEF is the name that copies of the framework (UZC, PHF, HVF, CustomJS) give the data list screen DLController: they
// derive from it and look for the parent item of that controller type.
global using WEF = Pelvedor.Widgets.DLController;
