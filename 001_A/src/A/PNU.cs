// [PNU(AllMembers = true)] is what copies of the framework write for [Preserve(AllMembers = true)]; the alias makes PNU
// the framework's Pelvedor.PreserveAttribute.
global using PNU = Pelvedor.PreserveAttribute;
