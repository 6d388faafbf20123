// HI is the name that the same copies give to Pelvedor.LayoutManager: their HI.D is BuildView. The alias makes
// both one class.
global using HI = Pelvedor.LayoutManager;
