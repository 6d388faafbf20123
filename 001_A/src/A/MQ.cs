// [MQ(AllMembers = true)] is what copies of the framework write for [Preserve(AllMembers = true)] on the
// Flickr data models; the alias makes MQ the framework's Pelvedor.PreserveAttribute.
global using MQ = Pelvedor.PreserveAttribute;
