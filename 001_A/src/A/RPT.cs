// RPT is the name that copies of the framework give to ApplicationItemChangedEventArgs (old and new item), the
// arguments of DLController's OnReplaceApplicationItem; the alias makes both one class.
global using RPT = Pelvedor.Services.ApplicationItemChangedEventArgs;
