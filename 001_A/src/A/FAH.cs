// FAH is the name that copies in this folder (OLT, DCT, DUT, VCT, CDT) give to Pelvedor.ApplicationItem; the alias
// makes both one class.
global using FAH = Pelvedor.ApplicationItem;
