// NZG is the name that Core's INavigator, IExternalCall and IContentRepository (copies of ISessionNavigator,
// ISocialProvider and A's IContentRepository, whose Find(Guid) is GetListDefinition) give to Pelvedor.CMSList;
// the alias makes both one class.
global using NZG = Pelvedor.CMSList;
