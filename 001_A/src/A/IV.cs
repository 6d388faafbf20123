// IV is the name that the pager screens of this folder (FFJ, IconMenuPager, JIJ, WebSlideshowView) give the page
// change listener that reports the selected page: Pelvedor.Controls.FragmentPageChangeListener.
global using IV = Pelvedor.Controls.FragmentPageChangeListener;
