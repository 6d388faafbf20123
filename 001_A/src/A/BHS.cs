// BHS is the list definition of IListDefinitionProvider (a copy of IAMFilter) and IShortcutService's lists;
// the alias makes BHS the framework's Pelvedor.CMSList.
global using BHS = Pelvedor.CMSList;
