// DataFieldLink is this folder's name for Pelvedor.XForms.CMSListRelation, the link from a column of one
// content list to a column of another (same constructor); the alias makes both names one class.
global using DataFieldLink = Pelvedor.XForms.CMSListRelation;
