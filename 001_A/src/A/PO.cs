// [PO(AllMembers=true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes PO the framework's Pelvedor.PreserveAttribute.
global using PO = Pelvedor.PreserveAttribute;
