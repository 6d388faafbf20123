// [TU(AllMembers=true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes TU the framework's Pelvedor.PreserveAttribute.
global using TU = Pelvedor.PreserveAttribute;
