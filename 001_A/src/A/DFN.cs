// DFN is the name that copies of the framework in this folder (ComponentModel, the CMS list filters) give to
// the relation between two CMS lists, Pelvedor.DataModel.AMForeignKey (the elements of CMSList.RelatedCmsLists).
global using DFN = Pelvedor.DataModel.AMForeignKey;
