// ZJG is the name that Core's INavigator and IHostController (copies of A's ISessionNavigator and IContentPresenter,
// which take a PropertyBag beside a CMSListContent, a text and a CMSList) give to Pelvedor.PropertyBag; the alias
// makes both one class.
global using ZJG = Pelvedor.PropertyBag;
