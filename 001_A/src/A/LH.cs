// LH is the name that copies of the framework in this folder give to an object that is handed its application
// item (the app-config copy QLJ, an activity that ApplicationItemScope holds, a modal view's content): the alias
// makes both names one interface, Pelvedor.ISupportsApplicationItem (as EYL).
global using LH = Pelvedor.ISupportsApplicationItem;
