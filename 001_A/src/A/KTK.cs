// KTK is the name that copies of the framework in this folder give to the data list screen,
// Pelvedor.Widgets.DLController (the base of the list screens; the copy of DataManager's favourites and
// population rules tests typeof(KTK).IsAssignableFrom where the framework tests DLController).
global using KTK = Pelvedor.Widgets.DLController;
