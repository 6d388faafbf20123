// [ESK(AllMembers = true)] is what copies of the framework in this folder write for [Preserve(AllMembers = true)];
// the alias makes ESK the framework's Pelvedor.PreserveAttribute.
global using ESK = Pelvedor.PreserveAttribute;
