// [WZ(AllMembers = true)] is what copies of the framework in this folder (AIK, EPK, KIK) write for
// [Preserve(AllMembers = true)]; the alias makes it the framework's Pelvedor.PreserveAttribute. WZ alone
// names other things in MQJ and NPF, so only the attribute name is joined.
global using WZAttribute = Pelvedor.PreserveAttribute;
