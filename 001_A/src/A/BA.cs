// BA is the name that copies in this folder (the DataListController pieces XZJ.*, IHJ, MQJ, CFJ,
// LijstDetail_Fragment) give the builder of template views: Pelvedor.LayoutManager, its BuildView as TJ
// (Pelvedor/LayoutManager.Names.cs).
global using BA = Pelvedor.LayoutManager;
