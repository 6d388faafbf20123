// GAN is the name that copies (CatalogDetailView, GenericMasterDetailView, KAN.2, LFA, NPF, DataListFragment and
// its piece, RAN) give the readers of dataset and setting values: MitaDex.Global, under the names in
// MitaDex/Global.Names.cs.
global using GAN = MitaDex.Global;
