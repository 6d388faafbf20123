// FOJ is this folder's name for the link from a column of one content list to a column of another (same
// five-argument constructor): A/FOJ.cs, left out as a repeat of Pelvedor.DataModel.AMForeignKey, so the alias
// makes this name the built class (A/AMDataField's FindField keeps its path in a List<FOJ>).
global using FOJ = Pelvedor.DataModel.AMForeignKey;
