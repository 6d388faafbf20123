// BTI is the name that copies of the framework in this folder give to Pelvedor.CMSList (a list fragment's
// ListDefinition, the content list a music player turns into tracks); the alias makes both names one class.
global using BTI = Pelvedor.CMSList;
