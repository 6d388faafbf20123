// BW is the name that VNL, KZN, PUN and LayoutFragment (copies of the framework's fragments) give to their base
// class: the alias makes both names one class, Pelvedor.BaseFragment.
global using BW = Pelvedor.BaseFragment;
