// [AEU(id)] is what the VK screens write for [AMLayoutID(id)], the view id of a property (YKU's wvContent,
// as FEF); the alias makes AEU the framework's Pelvedor.UI.AMLayoutIDAttribute.
global using AEU = Pelvedor.UI.AMLayoutIDAttribute;
