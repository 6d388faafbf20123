// [MDF(AllMembers=true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes MDF the framework's Pelvedor.PreserveAttribute.
global using MDF = Pelvedor.PreserveAttribute;
