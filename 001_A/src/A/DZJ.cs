// DZJ is the name that copies of the framework give to ISplitMaster (DataListController a DLController copy,
// MQJ a DLListControl copy; their NWT is CanBeMaster, KWT IsMaster); the alias makes both one interface.
global using DZJ = Pelvedor.ISplitMaster;
