// MW is the name that the list cells (EEN, NQL, FQL, TEM's CQL, Pelvedor.Droid.GNL) and the screens that build
// them (THN, KZN, Misc, ImageDetailFragment) give to the wrapper of a row's view, as VO elsewhere: the alias makes
// it Pelvedor.BaseView (MW.Y(view) is GetInstance, Y<T>(id) FindView).
global using MW = Pelvedor.BaseView;
