// JWF is the name that BRF, HVF, Int_MoreD2 and ListRestriction give to a field of a CMS list (CMSList.DataFields);
// A/JWF.cs, a repeat of that class, is left out, and the alias makes both names one class,
// Pelvedor.DataModel.AMDataField.
global using JWF = Pelvedor.DataModel.AMDataField;
