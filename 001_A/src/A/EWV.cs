// [EWV(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes EWV the framework's Pelvedor.PreserveAttribute.
global using EWV = Pelvedor.PreserveAttribute;
