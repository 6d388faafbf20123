// JBV is the name that copies of the framework in this folder give to Pelvedor.CMSList (the ListDefinition
// of a list fragment, the list a CMS service reads and refreshes); the alias makes both names one class.
global using JBV = Pelvedor.CMSList;
