// PKR is the list definition of the filter copies in this folder (DDR.ListDefinition, as IAMFilter.ListDefinition)
// and of the content-repository copies; the alias makes PKR the framework's Pelvedor.CMSList.
global using PKR = Pelvedor.CMSList;
