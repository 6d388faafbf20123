// ZTK is the name that the pager adapters of this folder (FragmentPagerAdapter, ElementPagerAdapter) and BodyAnimator
// (a copy of ViewPagerTransitionHandler) give to the adapter that raises OnItem for each page's object: the alias makes
// it Pelvedor.Components.Interfaces.IItemAdapter.
global using ZTK = Pelvedor.Components.Interfaces.IItemAdapter;
