// KZS is the name that copies of the framework in this folder (InternalPageHandlers, CompositeDataPageHandler,
// IBrowserView, IAccountService.3) give to its application item; the alias makes both names one class,
// Pelvedor.ApplicationItem.
global using KZS = Pelvedor.ApplicationItem;
