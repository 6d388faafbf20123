// DataFieldLink is this folder's name for the link from a column of one content list to a column of another
// (same constructor): Pelvedor.XForms.CMSListRelation, left out as a repeat of Pelvedor.DataModel.AMForeignKey,
// so the alias makes this name the built class.
global using DataFieldLink = Pelvedor.DataModel.AMForeignKey;
