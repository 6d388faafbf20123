// [RZQ(AllMembers=true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes RZQ the framework's Pelvedor.PreserveAttribute.
global using RZQ = Pelvedor.PreserveAttribute;
