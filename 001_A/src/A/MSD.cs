// MSD is the bag of IContentSharer's Share(MSD)/Share(List<MSD>) (IContentSharer is a copy of IContactsService, whose Add
// takes PropertyBag and List<PropertyBag>), of IUrlChangeHandler and IFilterHandler: the alias makes MSD Pelvedor.PropertyBag.
global using MSD = Pelvedor.PropertyBag;
