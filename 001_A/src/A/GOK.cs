// GOK is the name that a copy of the framework's extension methods (A/IMI.cs) gives to the relation between
// two CMS lists, Pelvedor.DataModel.AMForeignKey (the elements of CMSList.RelatedCmsLists).
global using GOK = Pelvedor.DataModel.AMForeignKey;
