// [WEU(id)] is what the VK screens write for [AMRootID(id)], the view of a screen's layout that holds its
// content (as LEF); the alias makes WEU the framework's Pelvedor.UI.AMRootIDAttribute.
global using WEU = Pelvedor.UI.AMRootIDAttribute;
