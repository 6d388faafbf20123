// CJT is the name that copies of the framework in this folder give to Pelvedor.CMSList, a content list with its
// definition (the album of a photo screen, the tables of a web service, the field look-up's list); the alias
// makes both names one class.
global using CJT = Pelvedor.CMSList;
