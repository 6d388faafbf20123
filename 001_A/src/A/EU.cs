// [EU(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes EU the framework's Pelvedor.PreserveAttribute.
global using EU = Pelvedor.PreserveAttribute;
