// HX is the name that copies in this folder (A.UTJ, BQJ.2, DBJ, PlatformServices, RUJ, TJJ, UserProfileWidget,
// text-classification--ZZI; Pelvedor's AccountHistoryController) give the navigation manager: Pelvedor.UIManager,
// whose members they call under the names in Pelvedor/UIManager.Names.cs.
global using HX = Pelvedor.UIManager;
