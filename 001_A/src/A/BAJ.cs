// BAJ is the name that copies of the framework (DataListController, a DLController copy; ZVJ) give to
// IReplaceableApplicationItem, whose OnReplaceApplicationItem (their UGJ) asks the host to show another item; the
// alias makes both one interface.
global using BAJ = Pelvedor.IReplaceableApplicationItem;
