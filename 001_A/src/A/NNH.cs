// NNH is the item bound that a copy in this folder of the gallery contract (IGallery: items, load, changed, failed)
// gives to A.IGalleryItem; the alias makes both one interface.
global using NNH = A.IGalleryItem;
