// ACN is what copies of the framework in this folder call Pelvedor.Core.Interfaces.ICustomTopImage: the marker of
// screens that place their own top image (KLL as MenuPaging, KAK as TabMenuFragment, NZN, REN, RssRadioPlayer).
global using ACN = Pelvedor.Core.Interfaces.ICustomTopImage;
