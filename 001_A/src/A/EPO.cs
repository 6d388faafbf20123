// [EPO(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes EPO the framework's Pelvedor.PreserveAttribute.
global using EPO = Pelvedor.PreserveAttribute;
