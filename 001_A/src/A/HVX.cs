// HVX is the name that copies of the framework in this folder give to Pelvedor.ApplicationItem (items with
// Order and Caption, the locked item of a content lock, the target of a navigation).
global using HVX = Pelvedor.ApplicationItem;
