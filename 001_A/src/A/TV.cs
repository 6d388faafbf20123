// [TV(AllMembers = true)] is what copies of the framework write for [Preserve(AllMembers = true)]; the alias makes TV
// the framework's Pelvedor.PreserveAttribute.
global using TV = Pelvedor.PreserveAttribute;
