// QAJ is the name that copies (BFJ, HBJ, INJ, JIJ, MediaFotoController, OBJ, PhotoDataSourceProvider, RLJ;
// Pelvedor's ImageCache.2) give the framework's helpers Pelvedor.Util: its conversions as D and
// FindValidParent as H (Pelvedor/Util.Names.cs).
global using QAJ = Pelvedor.Util;
