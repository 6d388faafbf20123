// XM is the name that copies in this folder (AppEngine, KXL, Layout, RKL, THN, REN, XLL, TEM, Misc,
// SectionedGridAdapter, JQL, XQL) give the app's theme: Pelvedor.Theme, whose members they call under the
// names in Pelvedor/Theme.Names.cs. (The interface XM of A.53ddfb5c's UTA is another thing.)
global using XM = Pelvedor.Theme;
