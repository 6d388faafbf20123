// HSA is the name that copies of the framework in this folder give to Pelvedor.CMSList (a list fragment's
// ListDefinition, a value of the app's CmsData); the alias makes both names one class.
global using HSA = Pelvedor.CMSList;
