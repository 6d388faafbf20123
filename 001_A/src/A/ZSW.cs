// [ZSW(id)] is what some copies (GJE, PolymorphicDataItems, RedemptionFragment, RewardFragment) write for
// [AMLayoutID(id)], the view id of a property; the alias makes ZSW the framework's Pelvedor.UI.AMLayoutIDAttribute.
global using ZSW = Pelvedor.UI.AMLayoutIDAttribute;
